/*
 * Groups the creditor invoice lines of one workflow document. setupData loads the lines tied to
 * the process, or starts an empty collection for a new one; getTotal adds up each line's Amount,
 * itself the sum of that line's details, and commitAttachments hands each line's attachments to
 * Attachment.DeleteAttachments after the base commit.
 */
using System.Linq;
using WorkflowEngine.WorkflowObjects;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Utilities;
using DevExpress.Xpo;
using WorkflowEngine.Engines;
using WorkflowEngine.InfoObjects;
using UniFlow.Business.Objects.Ellano;
using UniFlow.Business.XPO.Sydarex;
using UniFlow.Business.XPO.Lordario;
using DevExpress.Data.Filtering;
using UniFlow.Business.XPO.Ellano;

namespace UniFlow.Business.Processes.Lordario
{
    public class CreditorInvoice : WorkflowClassBase
    {
        /// <summary>
        /// Null until setupData runs, so AddLine, GetLines, getTotal and commitAttachments need it
        /// called first.
        /// </summary>
        private XPCollection<XPO.Lordario.CreditorInvoice> Lines;

        public void AddLine(XPO.Lordario.CreditorInvoice line)
        {
            Lines.Add(line);
        }

        public XPCollection<XPO.Lordario.CreditorInvoice> GetLines()
        {
            return Lines;
        }

        public double getTotal()
        {
            // An empty collection sums to 0; two lines whose details total 100 and 50 give 150.
            return Lines.Sum(line => line.Amount);
        }

        public override void setupData(int taskId, int processId)
        {
            base.setupData(taskId, processId);
            if (taskId > 0)
            {
                BinaryOperator bnOperator = new BinaryOperator("Document", processId, BinaryOperatorType.Equal);
                Lines = new XPCollection<XPO.Lordario.CreditorInvoice>(session, bnOperator);
            }
            else
            {
                Lines = new XPCollection<XPO.Lordario.CreditorInvoice>(session, false);
            }
        }

        public override void commitAttachments(ProgressObject progressObject)
        {
            base.commitAttachments(progressObject);
            foreach (XPO.Lordario.CreditorInvoice line in Lines)
            {
                // Clearing the filter lets the count and the delete pass see all of a line's
                // attachments.
                line.Attachments.Filter = null;
                if (line.Attachments.Count != 0)
                {
                    Attachment.DeleteAttachments<CreditorInvoiceAttach>(line.Attachments, progressObject);
                }
            }
        }

    }
}
