/*
 * Stores one dated, described amount under a creditor payment line, in the TrnCRBLineDetail table.
 * CreditorPaymentLine.Amount adds up these amounts, and the line's DeleteObject deletes these rows
 * before deleting the line.
 */
using System;
using DevExpress.Xpo;
using WorkflowEngine.Converters;

namespace UniFlow.Business.XPO.Ellano
{
    [PersistentAttribute("TrnCRBLineDetail")]
    public class CreditorPaymentLineDetail : XPLiteObject
    {
        int id = 0;
        CreditorPaymentLine creditorLine = null;
        DateTime? date = null;
        string description = null;
        double amount = 0;

        public CreditorPaymentLineDetail()
        {
        }
        public CreditorPaymentLineDetail(Session session) : base(session) { }

        /// <summary>
        /// Key(true) lets XPO generate the id on insert.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        /// <summary>
        /// The other end of CreditorPaymentLine.LineDetails, stored in column TrnCRBLineId.
        /// </summary>
        [PersistentAttribute("TrnCRBLineId"), Association("CRBLine-Detail")]
        public CreditorPaymentLine CreditorLine
        {
            get { return creditorLine; }
            set { SetPropertyValue<CreditorPaymentLine>("CreditorLine", ref creditorLine, value); }
        }

        /// <summary>
        /// The date may be null, and NullableValueConverter handles how it is stored.
        /// </summary>
        [ValueConverter(typeof(NullableValueConverter<DateTime>))]
        public DateTime? Date
        {
            get { return date; }
            set { SetPropertyValue<DateTime?>("Date", ref date, value); }
        }

        /// <summary>
        /// Size(-1) gives the column no length limit.
        /// </summary>
        [Size(-1)]
        public string Description
        {
            get { return description; }
            set { SetPropertyValue<string>("Description", ref description, value); }
        }

        public double Amount
        {
            get { return amount; }
            set { SetPropertyValue<double>("Amount", ref amount, value); }
        }
    }
}
