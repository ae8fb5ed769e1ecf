/*
 * Stores one creditor payment line in the TrnCRBLine table. It links to a document process and a
 * creditor, has amount details and attachments as aggregated child collections, and has a status.
 * The amount and the display name are computed from related objects. DeleteObject removes children
 * before the line itself.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using WorkflowEngine.Converters;
using WorkflowEngine.Utilities;
using UniFlow.Business.XPO.Lordario;

namespace UniFlow.Business.XPO.Ellano
{
    [PersistentAttribute("TrnCRBLine")]
    public class CreditorPaymentLine : XPLiteObject
    {
        /// <summary>
        /// Loaded, Accepted and Rejected are the states a line can take. All has the value 99.
        /// </summary>
        public enum statusType
        {
            All = 99,
            Loaded = 0,
            Accepted = 1,
            Rejected = 2
        }

        int id = 0;
        DocumentProcess docProcess = null;
        Creditor creditor = null;
        string creditorDesc = null;
        /// <summary>
        /// New lines start as Loaded.
        /// </summary>
        statusType status = statusType.Loaded;
        string info = null;

        public CreditorPaymentLine()
        { }
        public CreditorPaymentLine(Session session) : base(session) { }

        [NonPersistent]
        public string CreditorName
        {
            get
            {
                // With no creditor the name is empty. The UNK creditor stands for a once-off
                // creditor, so its free-text description is shown instead of its name.
                if (creditor == null)
                {
                    return string.Empty;
                }
                else if (creditor.UVCode.Equals("UNK"))
                {
                    return creditorDesc;
                }
                else
                {
                    return creditor.Name;
                }
            }
        }

        [NonPersistent]
        public int StatusValue
        {
            get
            {
                // Gives the status as an integer through GetEnumInt, for example 1 for Accepted.
                return DisplayFunctions.GetEnumInt<statusType>(status);
            }
        }

        [NonPersistent]
        public double Amount
        {
            get
            {
                double totald = 0;
                // Sums the detail amounts each time the property is read. For example, details of
                // 100 and 25.5 give 125.5, and no details give 0.
                foreach (CreditorPaymentLineDetail det in this.LineDetails)
                {
                    totald += det.Amount;
                }

                return totald;
            }
        }

        /// <summary>
        /// Key(true) lets XPO generate the id when the row is inserted.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        [PersistentAttribute("DocumentId")]
        public DocumentProcess Document
        {
            get { return docProcess; }
            set { SetPropertyValue<DocumentProcess>("Document", ref docProcess, value); }
        }

        [PersistentAttribute("CreditorId")]
        public Creditor Creditor
        {
            get { return creditor; }
            set { SetPropertyValue<Creditor>("Creditor", ref creditor, value); }
        }

        public string CreditorDesc
        {
            get { return creditorDesc; }
            set { SetPropertyValue<string>("CreditorDesc", ref creditorDesc, value); }
        }

        /// <summary>
        /// The enum is stored through EnumValueConverter.
        /// </summary>
        [ValueConverter(typeof(EnumValueConverter<statusType>))]
        public statusType Status
        {
            get { return status; }
            set { SetPropertyValue<statusType>("Status", ref status, value); }
        }

        public string Info
        {
            get { return info; }
            set { SetPropertyValue<string>("Info", ref info, value); }
        }

        /// <summary>
        /// Pairs with CreditorPaymentLineDetail.CreditorLine through the association name.
        /// Aggregated marks the details as owned by this line.
        /// </summary>
        [Association("CRBLine-Detail"), Aggregated]
        public XPCollection<CreditorPaymentLineDetail> LineDetails
        {
            get { return GetCollection<CreditorPaymentLineDetail>("LineDetails"); }
        }

        /// <summary>
        /// Pairs with CreditorPaymentLineAttach.Line through the "Line-Attach" name.
        /// </summary>
        [Association("Line-Attach"), Aggregated]
        public XPCollection<CreditorPaymentLineAttach> Attachments
        {
            get { return GetCollection<CreditorPaymentLineAttach>("Attachments"); }
        }

        /// <summary>
        /// Children go first: each attachment's content is removed through deleteAttachment, then
        /// its row, then the details, then the line itself. Each list is copied first, since a
        /// deleted child leaves its collection.
        /// </summary>
        public void DeleteObject()
        {
            // Delete the attachments
            foreach (CreditorPaymentLineAttach attach in Attachments.ToList())
            {
                attach.deleteAttachment(null, null);
                attach.Delete();
            }

            // Delete the line details
            foreach (CreditorPaymentLineDetail detail in LineDetails.ToList())
            {
                detail.Delete();
            }

            this.Delete();
        }
    }
}
