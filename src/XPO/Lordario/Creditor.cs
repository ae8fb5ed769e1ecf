using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Utilities;
using WorkflowEngine.XMLObjects;
using System.Data.Odbc;

namespace UniFlow.Business.XPO.Lordario
{
    /// <summary>
    /// A company identified by its external UVCode. The code UNK marks an unknown creditor whose
    /// name comes from free text.
    /// </summary>
    [PersistentAttribute("TrnCreditor")]
    public class Creditor : Company
    {
        string uvCode = null;

        public Creditor() : base() { }
        public Creditor(Session session) : base(session) { }

        public static void RefreshCreditors(Session session, ProgressObject progressObject)
        {
            
        }

        /// <summary>
        /// Returns every creditor, sorted by UVCode in descending order.
        /// </summary>
        public static XPCollection<Creditor> GetCreditors(Session session)
        {
            XPCollection<Creditor> credCol = new XPCollection<Creditor>(session, null, 
                        new SortProperty("UVCode", DevExpress.Xpo.DB.SortingDirection.Descending));
            return credCol;
        }

        /// <summary>
        /// Returns the first creditor with the given code, or null when none exists or the table is
        /// empty.
        /// </summary>
        public static Creditor GetCreditor(Session session, string uvCode)
        {
            XPCollection<Creditor> xc = GetCreditors(session);
            if (xc.Count > 0)
            {
                BinaryOperator filter = new BinaryOperator("UVCode", uvCode);
                XPCollection<Creditor> xQry = new XPCollection<Creditor>(session, xc, filter);
                if (xQry.Count > 0)
                {
                    return xQry[0];
                }
                else
                    return null;
            }
            else
                return null;
        }

        public string UVCode
        {
            get { return uvCode; }
            set { SetPropertyValue<string>("UVCode", ref uvCode, value); }
        }

    }
}
