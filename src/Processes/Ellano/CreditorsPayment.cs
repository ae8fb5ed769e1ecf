/*
 * Holds the creditor payment lines that belong to one workflow document and works on them as a
 * group. setupData either loads the lines linked to the process or starts an empty collection, and
 * the other members act on that one Lines collection. getTotal sums line amounts, optionally for
 * one status, and commitAttachments walks every line to handle its flagged attachments after the
 * base class has committed its own.
 */
using System.Collections.Generic;
using System.Linq;
using WorkflowEngine.InfoObjects;
using UniFlow.Business.XPO.Ellano;
using WorkflowEngine.WorkflowObjects;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Engines;
using WorkflowEngine.Utilities;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace UniFlow.Business.Processes.Ellano
{
    public class CreditorsPayment : WorkflowClassBase
    {
        /// <summary>
        /// Null until setupData runs, so AddLine, GetLines, getTotal and commitAttachments need it
        /// called first.
        /// </summary>
        private XPCollection<CreditorPaymentLine> Lines;

        public void AddLine(CreditorPaymentLine line)
        {
            Lines.Add(line);
        }

        public XPCollection<CreditorPaymentLine> GetLines()
        {
            return Lines;
        }

        public double getTotal(CreditorPaymentLine.statusType statusType)
        {
            XPCollection<CreditorPaymentLine> filteredLines;
            // Any status but All narrows the lines to those whose Status equals the enum's integer
            // value; All sums every line as it is.
            if (statusType != CreditorPaymentLine.statusType.All)
            {
                int statusTypeVal = DisplayFunctions.GetEnumInt<CreditorPaymentLine.statusType>(statusType);
                BinaryOperator bnOperator = new BinaryOperator("Status", statusTypeVal, BinaryOperatorType.Equal);
                filteredLines = new XPCollection<CreditorPaymentLine>(this.session, Lines, bnOperator);
            }
            else
            {
                filteredLines = this.Lines;
            }
            double retTotal = 0;
            foreach (CreditorPaymentLine line in filteredLines)
            {
                retTotal += line.Amount;
            }
            return retTotal;
        }

        public CreditorsPayment(int processId, int taskId)
        {
            setupData(taskId, processId);
        }

        public override void setupData(int taskId, int processId)
        {
            base.setupData(taskId, processId);
            // A positive task id means an existing document, so its lines are loaded by Document
            // equal to processId; otherwise a new, empty collection is made with loading turned
            // off.
            if (taskId > 0)
            {
                BinaryOperator bnOperator = new BinaryOperator("Document", processId, BinaryOperatorType.Equal);
                Lines = new XPCollection<CreditorPaymentLine>(session, bnOperator);
            }
            else
            {
                Lines = new XPCollection<CreditorPaymentLine>(session, false);
            }
        }

        public override void commitAttachments(ProgressObject progressObject)
        {
            base.commitAttachments(progressObject);
            foreach (CreditorPaymentLine line in Lines)
            {
                // Clearing the filter makes Count and the delete pass see every attachment, not a
                // subset left by an earlier filter.
                line.Attachments.Filter = null;
                if (line.Attachments.Count != 0)
                {
                    DeleteLineAttachments(line, progressObject);
                }
            }
        }

        public void DeleteLineAttachments(CreditorPaymentLine line, ProgressObject progressObject)
        {
            if (line.Attachments.Count == 0)
                return;
            for (int n = 0; n < line.Attachments.Count; n++)
            {
                CreditorPaymentLineAttach attach = line.Attachments[n];
                // The two checks run in turn, so an attachment whose status reads UploadingDelete
                // after the upload step is handled in the same pass.
                if (attach.Status == Attachment.uploadStatus.Delete)
                {
                    attach.uploadAttachment(progressObject, "Uploads");
                }
                if (attach.Status == Attachment.uploadStatus.UploadingDelete)
                {
                    attach.deleteAttachment(progressObject, "Uploads");
                    attach.Delete();
                    line.Attachments.Remove(attach);
                    // Removing the item shifts the later ones down by one, so the index steps back
                    // to visit the attachment that moved into slot n.
                    n--;
                }
            }
        }
    }
}
