/*
 * Stores a creditor invoice in the TrnCRInvoice table, with a creditor, description, dates,
 * amounts, tax and payment fields, notes, status and audit fields. Values are kept in XPO's
 * property store by name, with no backing fields. CreditorDesc picks a display name from the
 * creditor or the description. InvoiceDetail links the invoice to its CreditorInvoiceDetail rows.
 */
using System;
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Utilities;

namespace UniFlow.Business.XPO.Lordario
{
    [PersistentAttribute("TrnCRInvoice")]
    public partial class CreditorInvoice : XPObject
    {
        /// <summary>
        /// Without a session, the object is attached to XPO's default session.
        /// </summary>
        public CreditorInvoice()
        {
        }
        public CreditorInvoice(Session session) : base(session) { }

        /// <summary>
        /// Size(256) sets the column length. Here the property name and the column name are the
        /// same.
        /// </summary>
        [Size(256)]
        [PersistentAttribute("Number")]
        public string Number
        {
            // Each get and set uses the property name as the store key, so the string must match
            // the property name exactly.
            get { return GetPropertyValue<string>("Number"); }
            set { SetPropertyValue<string>("Number", value); }
        }

        [PersistentAttribute("CreditorId")]
        public Creditor Creditor
        {
            get { return GetPropertyValue<Creditor>("Creditor"); }
            set { SetPropertyValue<Creditor>("Creditor", value); }
        }

        [PersistentAttribute("CreditorDesc")]
        [NonPersistent]
        public string CreditorDesc
        {
            get
            {
                // With no creditor, or with the once-off creditor UNK, the free-text Description
                // is shown. Otherwise the creditor's name is shown.
                if (Creditor == null)
                {
                    return Description;
                }
                else
                {
                    if (Creditor.UVCode.Equals("UNK"))
                    {
                        return Description;
                    }
                    else
                    {
                        return Creditor.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Size(-1) gives an unlimited text column.
        /// </summary>
        [Size(-1)]
        [PersistentAttribute("Description")]
        public string Description
        {
            get { return GetPropertyValue<string>("Description"); }
            set { SetPropertyValue<string>("Description", value); }
        }

        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime Date
        {
            get { return GetPropertyValue<DateTime>("Date"); }
            set { SetPropertyValue<DateTime>("Date", value); }
        }

        public double NetAmount
        {
            get { return GetPropertyValue<double>("NetAmount"); }
            set { SetPropertyValue<double>("NetAmount", value); }
        }

        /// <summary>
        /// The none-taxable, taxable and tax-rate amounts are stored as separate values set by
        /// callers.
        /// </summary>
        public double NoneTaxableAmount
        {
            get { return GetPropertyValue<double>("NoneTaxableAmount"); }
            set { SetPropertyValue<double>("NoneTaxableAmount", value); }
        }

        [Size(64)]
        public string GLAccount
        {
            get { return GetPropertyValue<string>("GLAccount"); }
            set { SetPropertyValue<string>("GLAccount", value); }
        }

        public double TaxableAmount
        {
            get { return GetPropertyValue<double>("TaxableAmount"); }
            set { SetPropertyValue<double>("TaxableAmount", value); }
        }

        public double TaxRate
        {
            get { return GetPropertyValue<double>("TaxRate"); }
            set { SetPropertyValue<double>("TaxRate", value); }
        }

        [Size(64)]
        public string TaxAccount
        {
            get { return GetPropertyValue<string>("TaxAccount"); }
            set { SetPropertyValue<string>("TaxAccount", value); }
        }

        [Size(256)]
        public string TaxReference
        {
            get { return GetPropertyValue<string>("TaxReference"); }
            set { SetPropertyValue<string>("TaxReference", value); }
        }

        [Size(64)]
        public string PaymentRef
        {
            get { return GetPropertyValue<string>("PaymentRef"); }
            set { SetPropertyValue<string>("PaymentRef", value); }
        }

        [Size(64)]
        public string PaymentAccount
        {
            get { return GetPropertyValue<string>("PaymentAccount"); }
            set { SetPropertyValue<string>("PaymentAccount", value); }
        }

        [Size(-1)]
        public string Notes
        {
            get { return GetPropertyValue<string>("Notes"); }
            set { SetPropertyValue<string>("Notes", value); }
        }

        /// <summary>
        /// A plain integer status.
        /// </summary>
        [PersistentAttribute("Status")]
        public int Status
        {
            get { return GetPropertyValue<int>("Status"); }
            set { SetPropertyValue<int>("Status", value); }
        }

        /// <summary>
        /// Marked with UpdatedAuditInfo, as is LastUpdateDate below.
        /// </summary>
        [PersistentAttribute("LastUpdatedBy"), UpdatedAuditInfo]
        public string LastUpdatedBy
        {
            get { return GetPropertyValue<string>("LastUpdatedBy"); }
            set { SetPropertyValue<string>("LastUpdatedBy", value); }
        }

        [PersistentAttribute("LastUpdateDate"), UpdatedAuditInfo]
        public DateTime LastUpdateDate
        {
            get { return GetPropertyValue<DateTime>("LastUpdateDate"); }
            set { SetPropertyValue<DateTime>("LastUpdateDate", value); }
        }

        /// <summary>
        /// Pairs with CreditorInvoiceDetail.Invoice through the "Invoice-Detail" name. The details
        /// are not marked Aggregated.
        /// </summary>
        [Association("Invoice-Detail")]
        public XPCollection<CreditorInvoiceDetail> InvoiceDetail
        {
            get { return GetCollection<CreditorInvoiceDetail>("InvoiceDetail"); }
        }

    }
}
