/*
 * Maps one creditor invoice line to the database through XPO property storage. It links to its
 * document, carries invoice fields such as number, payment date, charge type and tax flag, and
 * owns two aggregated collections, the detail lines and the attachments. Amount is derived from
 * the details, and DeleteObject removes attachments, details and then the invoice itself.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using WorkflowEngine.WorkflowObjects;
using WorkflowEngine.Converters;
using WorkflowEngine.Utilities;
using System.ComponentModel;

namespace UniFlow.Business.XPO.Lordario
{
    public partial class CreditorInvoice : XPObject
    {
        /// <summary>
        /// Stored in the DocumentId column; the process class loads lines by filtering on this
        /// property.
        /// </summary>
        [Persistent("DocumentId")]
        public DocumentProcess Document
        {
            get { return GetPropertyValue<DocumentProcess>("Document"); }
            set { SetPropertyValue<DocumentProcess>("Document", value); }
        }

        [NonPersistent]
        public string CreditorName
        {
            get
            {
                // With no creditor set this returns an empty string rather than null.
                if (Creditor == null)
                    return String.Empty;
                return Creditor.Name;
            }
        }

        public string InvoiceNumber
        {
            get { return GetPropertyValue<string>("InvoiceNumber"); }
            set { SetPropertyValue<string>("InvoiceNumber", value); }
        }

        public DateTime PaymentDate
        {
            get { return GetPropertyValue<DateTime>("PaymentDate"); }
            set { SetPropertyValue<DateTime>("PaymentDate", value); }
        }

        public string ChargeTypeId
        {
            // The value sits under the key "TypeId", not under the property's own name.
            get { return GetPropertyValue<string>("TypeId"); }
            set { SetPropertyValue<string>("TypeId", value); }
        }

        public bool Taxable
        {
            get { return GetPropertyValue<bool>("Taxable"); }
            set { SetPropertyValue<bool>("Taxable", value); }
        }

        [ValueConverter(typeof(EnumValueConverter<ChargeTypeEnum>))]
        public ChargeTypeEnum ChargeType
        {
            get
            {
                return GetPropertyValue<ChargeTypeEnum>("ChargeType");
            }
            set { SetPropertyValue<ChargeTypeEnum>("ChargeType", value); }
        }

        public string Info
        {
            get { return GetPropertyValue<String>("Info"); }
            set { SetPropertyValue<String>("Info", value); }
        }

        [NonPersistent]
        public double Amount
        {
            get
            {
                // Computed on each read from the detail lines, so it is 0 when there are none and
                // is not saved.
                return LineDetails.Sum(detail => detail.Amount);
            }
        }

        [NonPersistent]
        public bool NewRecord
        {
            // Kept in the property store during the session but, being NonPersistent, never
            // written to the database.
            get { return GetPropertyValue<bool>("NewRecord"); }
            set { SetPropertyValue<bool>("NewRecord", value); }
        }


        [Association("Invoice-Detail"), Aggregated]
        public XPCollection<CreditorInvoiceDetail> LineDetails => GetCollection<CreditorInvoiceDetail>("LineDetails");


        [Association("Invoice-Attach"), Aggregated]
        public XPCollection<CreditorInvoiceAttach> Attachments => GetCollection<CreditorInvoiceAttach>("Attachments");


        public void DeleteObject()
        {

            // The collections are copied to lists first so deleting items cannot change what the
            // loops walk over.
            List<CreditorInvoiceAttach> attachments = Attachments.ToList();
            for (int n = 0; n < attachments.Count; n++)
            {
                // deleteAttachment is called with no progress object or folder before each
                // attachment record is deleted.
                attachments[n].deleteAttachment(null, null);
                attachments[n].Delete();
            }
            List<CreditorInvoiceDetail> lineDetails = LineDetails.ToList();
            for (int n = 0; n < lineDetails.Count; n++)
            {
                lineDetails[n].Delete();
            }
            // The invoice is deleted last, after its attachments and details.
            Delete();
        }

        public enum ChargeTypeEnum
        {
            Agent = 0,

            Property = 1
        }
    }
}
