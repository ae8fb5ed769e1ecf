/*
 * Persists a user linked to one property, with a type chosen from a company list parameter.
 */
using System;
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;

namespace UniFlow.Business.XPO.Sydarex
{
    [Persistent("TrnUVPropUser")]
    public class UVPropertyUser : User
    {

        protected UVProperty property;
        private CompanyListParam contactType;

        public UVPropertyUser() { }
        public UVPropertyUser(Session session) : base(session) { }


        /// <summary>
        /// Despite the Id in its name, this holds the property object itself; it is the reference
        /// end of the Property-User association.
        /// </summary>
        [Association("Property-User")]
        public UVProperty PropertyId
        {
            get
            {
                return property;
            }
            set
            {
                SetPropertyValue<UVProperty>("PropertyId", ref property, value);
            }

        }

        public CompanyListParam Type
        {
            get
            {
                return contactType;
            }
            set
            {
                SetPropertyValue<CompanyListParam>("Type", ref contactType, value);
            }
        }

    }

}
