/*
 * Stores an attachment belonging to a creditor invoice, in the TrnCRInvoiceAttach table. It
 * extends Attachment with an Invoice reference on the "Invoice-Attach" association, stored in
 * column InvoiceId.
 */
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Utilities;
using UniFlow.Business.XPO.Ellano;

namespace UniFlow.Business.XPO.Lordario
{
    [PersistentAttribute("TrnCRInvoiceAttach")]
    public class CreditorInvoiceAttach : Attachment
    {
        protected CreditorPaymentLine cbLine = null;

        public CreditorInvoiceAttach()
        {
        }
        public CreditorInvoiceAttach(Session session) : base(session) { }

        [PersistentAttribute("InvoiceId"), Association("Invoice-Attach")]
        public CreditorInvoice Invoice
        {
            // The value is kept in XPO's store under the name "Invoice", which must match the
            // property name.
            get { return GetPropertyValue<CreditorInvoice>("Invoice"); }
            set { SetPropertyValue<CreditorInvoice>("Invoice", value); }
        }

    }
}
