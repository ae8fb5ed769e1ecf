/*
 * Stores one line of a creditor invoice in the TrnCRInvoiceDetail table, with a description,
 * amount, taxable flag, GL account and notes. The Invoice reference is the other end of
 * CreditorInvoice.InvoiceDetail. Values are kept in XPO's property store by name.
 */
using DevExpress.Xpo;

namespace UniFlow.Business.XPO.Lordario
{
    [PersistentAttribute("TrnCRInvoiceDetail")]
    public class CreditorInvoiceDetail : XPObject
    {
        public CreditorInvoiceDetail()
        {
        }
        public CreditorInvoiceDetail(Session session) : base(session) { }

        /// <summary>
        /// Stored in column InvoiceId, and paired with CreditorInvoice.InvoiceDetail through the
        /// "Invoice-Detail" name.
        /// </summary>
        [PersistentAttribute("InvoiceId"), Association("Invoice-Detail")]
        public CreditorInvoice Invoice
        {
            get { return GetPropertyValue<CreditorInvoice>("Invoice"); }
            set { SetPropertyValue<CreditorInvoice>("Invoice", value); }
        }

        [Size(-1)]
        public string Description
        {
            get { return GetPropertyValue<string>("Description"); }
            set { SetPropertyValue<string>("Description", value); }
        }

        public double Amount
        {
            get { return GetPropertyValue<double>("Amount"); }
            set { SetPropertyValue<double>("Amount", value); }
        }

        /// <summary>
        /// A flag for each line. The amount is kept as entered.
        /// </summary>
        public bool Taxable
        {
            get { return GetPropertyValue<bool>("Taxable"); }
            set { SetPropertyValue<bool>("Taxable", value); }
        }

        public string GLAccount
        {
            get { return GetPropertyValue<string>("GLAccount"); }
            set { SetPropertyValue<string>("GLAccount", value); }
        }

        [Size(-1)]
        public string Notes
        {
            get { return GetPropertyValue<string>("Notes"); }
            set { SetPropertyValue<string>("Notes", value); }
        }

        /// <summary>
        /// NonPersistent, so this flag lives only in memory for the loaded object and is never
        /// written to the table.
        /// </summary>
        [NonPersistent]
        public bool NewRecord
        {
            get { return GetPropertyValue<bool>("NewRecord"); }
            set { SetPropertyValue<bool>("NewRecord", value); }
        }
    }
}
