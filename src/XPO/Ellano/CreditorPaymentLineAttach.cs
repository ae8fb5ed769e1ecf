/*
 * Stores an attachment belonging to a creditor payment line, in the TrnCRBLineAttach table. It
 * extends Attachment with a Line reference, which is the other end of
 * CreditorPaymentLine.Attachments.
 */
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Utilities;

namespace UniFlow.Business.XPO.Ellano
{
    [PersistentAttribute("TrnCRBLineAttach")]
    public class CreditorPaymentLineAttach : Attachment
    {
        protected CreditorPaymentLine cbLine = null;

        public CreditorPaymentLineAttach()
        {
        }
        public CreditorPaymentLineAttach(Session session) : base(session) { }


        /// <summary>
        /// The association name must match the one on CreditorPaymentLine.Attachments for XPO to
        /// pair the two ends.
        /// </summary>
        [PersistentAttribute("LineId"), Association("Line-Attach")]
        public CreditorPaymentLine Line
        {
            get { return cbLine; }
            set { SetPropertyValue<CreditorPaymentLine>("Line", ref cbLine, value);  }
        }

    }
}
