/*
 * Extends Contact with company registration, tax registration and trading-name fields, stored in
 * the TrnCompany table. Each setter goes through SetPropertyValue so that XPO tracks the change.
 * Creditor builds on this class.
 */
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.XPO
{
    [PersistentAttribute("TrnCompany")]
    public class Company : Contact
    {
        string companyReg = null;
        string taxReg = null;
        string tradingAs = null;

        /// <summary>
        /// Without a session, the object is attached to XPO's default session.
        /// </summary>
        public Company()
        {
        }
        public Company(Session session) : base(session) { }

        public string CompanyRegNo
        {
            get { return companyReg; }
            // The name string must match the property name for XPO change tracking.
            set { SetPropertyValue<string>("CompanyRegNo", ref companyReg, value); }
        }

        public string TaxRegNo
        {
            get { return taxReg; }
            set { SetPropertyValue<string>("TaxRegNo", ref taxReg, value); }
        }

        public string TradingAs
        {
            get { return tradingAs; }
            set { SetPropertyValue<string>("TradingAs", ref tradingAs, value); }
        }
    }
}
