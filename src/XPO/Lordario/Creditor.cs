/*
 * Extends Company with a UV code and keeps creditors in step with the CR.MF file on a UV server.
 * RefreshCreditors connects, reads every record id, and updates or creates the matching creditor
 * by code. It also adds the once-off creditor UNK if that creditor is missing. GetCreditors and
 * GetCreditor load and look up creditors by code, and the refresh uses GetCreditor to avoid
 * creating duplicates.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Engines;
using WorkflowEngine.Utilities;
using System.Data.Odbc;
using IBMU2.UODOTNET;
using UniFlow.Business.Objects.Ellano;

namespace UniFlow.Business.XPO.Lordario
{
    [PersistentAttribute("TrnCreditor")]
    public class Creditor : Company
    {
        string uvCode = null;

        public Creditor() : base() { }
        public Creditor(Session session) : base(session) { }

        /// <summary>
        /// Copies every record id in CR.MF into a Creditor, matched on UVCode, with Name from
        /// attribute 1, and makes sure the UNK creditor exists. Progress runs 10, 15, 20, then 20
        /// to 90 across the records, then 92.
        /// </summary>
        public static void RefreshCreditors(Session session, ProgressObject progressObject)
        {
            UVConnectionObject uv = null;
            UniSelectList uvList = null;
            try
            {
                // A null progressObject skips every progress report through the ?. operator.
                progressObject?.updateProgress(10, "Connecting to Universe...");
                // The user and password come from company parameters. The finally block below
                // closes this connection.
                uv = new UVConnectionObject("uvserver.example", null, ParamEngine.getCompanyParameter(session, "UVUser"), ParamEngine.getCompanyParameter(session, "UVPassword"), "OUG");
                uv.openFile1("CR.MF", false);

                progressObject?.updateProgress(15, "Selecting Records in CR.MF...");
                uvList = uv.uvSession.CreateUniSelectList(0);
                uvList.Select(uv.uvFile);
                // Loads all record ids of CR.MF at once. An empty file gives zero records, and the
                // loop does not run.
                string[] codes = uvList.ReadListAsStringArray();

                progressObject?.updateProgress(20, codes.Length + " Records Found, Processing...");
                for (int i = 0; i < codes.Length; i++)
                {
                    // Maps record i of n onto 20 to 90. For example, n = 200: i = 100 gives 55,
                    // and i = 199 gives 89.65, which rounds to 90.
                    progressObject?.updateProgress(Convert.ToInt32(70 * ((double)i / codes.Length) + 20), "Processing Creditor " + codes[i] + "...");
                    uv.readRecord1(codes[i]);
                    // Reusing the existing creditor makes a rerun update names instead of adding
                    // duplicate rows.
                    Creditor creditor = GetCreditor(session, codes[i]) ?? new Creditor(session) { UVCode = codes[i] };
                    creditor.Name = uv.uvRecord.Extract(1).ToString();
                    creditor.Save();
                }

                if (GetCreditor(session, "UNK") == null)
                {
                    // UNK is the code that CreditorPaymentLine and CreditorInvoice check to show
                    // free text instead of a creditor name.
                    new Creditor(session) { Name = "Once Off Creditor", UVCode = "UNK" }.Save();
                }
                progressObject?.updateProgress(92, "Complete, Refreshing...");
            }
            finally
            {
                // Runs even when a step throws, so the list and the connection are released either
                // way.
                if (uvList != null)
                    uvList.Dispose();
                if (uv != null)
                    uv.disconnect();
            }
        }

        public static XPCollection<Creditor> GetCreditors(Session session)
        {
            // The null criteria loads all creditors, sorted by UVCode descending.
            return new XPCollection<Creditor>(session, null, 
                        new SortProperty("UVCode", DevExpress.Xpo.DB.SortingDirection.Descending));
        }

        public static Creditor GetCreditor(Session session, string uvCode)
        {
            XPCollection<Creditor> creditors = GetCreditors(session);
            if (creditors.Count > 0)
            {
                // Filters the loaded creditors in memory by equal UVCode, and returns the first
                // match or null.
                BinaryOperator filter = new BinaryOperator("UVCode", uvCode);
                XPCollection<Creditor> matches = new XPCollection<Creditor>(session, creditors, filter);
                if (matches.Count > 0)
                {
                    return matches[0];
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
