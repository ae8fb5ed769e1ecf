/*
 * Mirrors the creditor master file into persisted Creditor objects. refreshCreditors selects every
 * key in that file, reads each record, and creates or updates the Creditor with that code. It then
 * makes sure a once-off creditor with code "UNK" exists. getCreditors and getCreditor provide the
 * lookups this upsert relies on, and progress goes to an optional ProgressObject.
 */
using System;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Engines;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace UniFlow.Business.XPO.Ellano
{
    using Objects.Ellano;
    using Business.XPO.Ellano.InfoObjects;
    using IBMU2.UODOTNET;
    

    [Persistent("TrnCreditor")]
    public class Creditor : Company
    {

        private string uvCode;

        public Creditor() { }
        public Creditor(Session session) : base(session) { }

        /// <summary>
        /// Opens its own connection to a fixed host using the login from company parameters, and
        /// always disconnects in finally. Errors are not caught here and reach the caller.
        /// </summary>
        public static void refreshCreditors(Session session, ProgressObject progressObject)
        {
            UVConnectionObject uv = null;
            UniSelectList uvList = null;

            try
            {
                if (progressObject != null)
                    progressObject.updateProgress(10, "Connecting to Universe...");

                uv = new UVConnectionObject("uvserver.example", null, ParamEngine.getCompanyParameter(session, "UVUser"), ParamEngine.getCompanyParameter(session, "UVPassword"), "OUG");
                uv.openFile1("CR.MF", false);

                if (progressObject != null)
                    progressObject.updateProgress(15, "Selecting Records in CR.MF...");

                // A select list on slot 1's file yields every record key in CR.MF as a string
                // array.
                uvList = uv.uvSession.CreateUniSelectList(0);
                uvList.Select(uv.uvFile);
                string[] creditorCodes = uvList.ReadListAsStringArray();

                if (progressObject != null)
                    progressObject.updateProgress(20, creditorCodes.Length + " Records Found, Processing...");

                for (int i = 0; i < creditorCodes.Length; i++)
                {
                    string creditorCode = creditorCodes[i];

                    if (progressObject != null)
                    {
                        // Spreads the loop across 20 to 90 percent. With 200 codes, i = 50 gives
                        // 70 * 0.25 = 17.5, and adding 20 gives 37.5, which Convert.ToInt32
                        // reports as 38 by rounding to even. An empty list never enters the loop,
                        // so there is no division by zero.
                        double percent = 70 * ((double)i / creditorCodes.Length);
                        progressObject.updateProgress(Convert.ToInt32(percent+20), "Processing Creditor "+creditorCode+"...");
                    }

                    uv.readRecord1(creditorCode);

                    // Upsert by code: an existing creditor keeps its identity and only has Name
                    // refreshed from field 1 of the record just read.
                    Creditor creditor = getCreditor(session, creditorCode);
                    if (creditor == null)
                    {
                        creditor = new Creditor(session);
                        creditor.UVCode = creditorCode;
                    }
                    creditor.Name = uv.uvRecord.Extract(1).ToString();

                    creditor.Save();

                }

                // Runs after the loop, so a CR.MF record keyed UNK would already have created this
                // creditor with its record's name, and the default name is then not applied.
                Creditor onceOffCreditor = getCreditor(session, "UNK");
                if (onceOffCreditor == null)
                {
                    onceOffCreditor = new Creditor(session);
                    onceOffCreditor.Name = "Once Off Creditor";
                    onceOffCreditor.UVCode = "UNK";
                    onceOffCreditor.Save();
                }

                if (progressObject != null)
                    progressObject.updateProgress(92, "Complete, Refreshing...");

            }
            finally
            {
                if (uvList != null)
                    uvList.Dispose();

                if (uv != null)
                    uv.disconnect();
            }
        }

        public static XPCollection<Creditor> getCreditors(Session session)
        {
            return new XPCollection<Creditor>(session, null, new SortProperty("UVCode", DevExpress.Xpo.DB.SortingDirection.Ascending));
        }

        /// <summary>
        /// Loads all creditors sorted by code and narrows them with an equality filter on UVCode.
        /// Returns the first match, or null when there are no creditors or none with that code.
        /// </summary>
        public static Creditor getCreditor(Session session, string uvCode)
        {
            XPCollection<Creditor> creditors = getCreditors(session);
            if (creditors.Count > 0)
            {
                BinaryOperator filter = new BinaryOperator("UVCode", uvCode, BinaryOperatorType.Equal);
                XPCollection<Creditor> collection = new XPCollection<Creditor>(session, creditors, filter);

                if (collection.Count > 0)
                    return collection[0];
            }
            return null;
        }

        public string UVCode
        {
            get
            {
                return uvCode;
            }
            set
            {
                SetPropertyValue<string>("UVCode", ref uvCode, value);
            }
        }


    }

}
