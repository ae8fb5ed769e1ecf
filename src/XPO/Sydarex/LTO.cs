/*
 * Persists a lease record keyed by the document process it belongs to. It holds the leased unit,
 * the lessee, a commencement date and a period in months, along with owned financial lines and a
 * computed expiry date.
 */
using System;
using DevExpress.Xpo;
using WorkflowEngine.WorkflowObjects;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.XPO.Sydarex
{
    [Persistent("TrnLTO")]
    public class LTO : XPLiteObject
    {
        DocumentProcess docProcess;
        public UVUnit unit;
        public Contact lessee;

        private DateTime commencementDate;
        private int period;
       
        public LTO() {}
        public LTO(Session session) : base(session) { }

        /// <summary>
        /// Key(false) means XPO does not generate the key, so each LTO must be given its
        /// DocumentProcess before saving; the key is stored in the DocumentId column.
        /// </summary>
        [Key(false)]
        [Persistent("DocumentId")]
        public DocumentProcess Document
        {
            get
            {
                return docProcess;
            }
            set
            {
                SetPropertyValue<DocumentProcess>("Document", ref docProcess, value);
            }
        }

        /// <summary>
        /// Aggregated, so the financial lines are treated as part of this object and are deleted
        /// with it.
        /// </summary>
        [Aggregated]
        [Association("LTO-FinLine")]
        public XPCollection<LTO_FinLine> FinLines
        {
            get
            {
                return GetCollection<LTO_FinLine>("FinLines");
            }
        }

        public UVUnit Unit
        {
            get
            {
                return unit;
            }
            set
            {
                SetPropertyValue<UVUnit>("Unit", ref unit, value);
            }
        }

        public Contact Lessee
        {
            get
            {
                return lessee;
            }
            set
            {
                SetPropertyValue<Contact>("Lessee", ref lessee, value);
            }
        }

        public DateTime CommencementDate
        {
            get
            {
                return commencementDate;
            }
            set
            {
                SetPropertyValue<DateTime>("CommencementDate", ref commencementDate, value);
            }
        }

        public Int32 Period
        {
            get
            {
                return period;
            }
            set
            {
                SetPropertyValue<Int32>("Period", ref period, value);
            }
        }

        /// <summary>
        /// Not stored; it is computed on each read. A period of zero or less gives null. Otherwise
        /// AddMonths clamps to the end of the month, so a 31 January commencement with a period of
        /// 1 gives 28 or 29 February.
        /// </summary>
        [NonPersistent]
        public DateTime? ExpiryDate
        {
            get
            {
                if (period <= 0)
                    return null;

                return this.commencementDate.AddMonths(this.period);
            }

        }


    }

}
