/*
 * Represents a property record kept in the TrnUVProp table and fills it from a multi-valued array
 * returned by a U2 subroutine. ParseInfo copies the name, builds or updates the owner company and
 * address, maps city, province and country text to list codes where it can, and creates or updates
 * one user, with phones, per entry of the contact field. getPropertyUser picks a user by
 * contact-type list entry, and UVUnit sets the portfolio and key before calling ParseInfo.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using WorkflowEngine.SystemObjects;
using IBMU2.UODOTNET;
using WorkflowEngine.Engines;
using WorkflowEngine.Utilities;

namespace UniFlow.Business.XPO.Sydarex
{
    [Persistent("TrnUVProp")]
    public class UVProperty : XPLiteObject
    {
        private int id;
        private string uvKey;
        private string portfolio;
        private Company company;
        private string name;
        private Address address;

        public UVProperty()
        {
        }

        public UVProperty(Session session) : base(session) { }

        public UVPropertyUser getPropertyUser(int type)
        {
            // Looks up the "PropContactType" list entry whose code is the type number as text,
            // then filters Users to that entry; it returns the first match, or null when the entry
            // or any matching user is missing.
            CompanyListParam typeObj = ParamEngine.getCompanyListObject(this.Session, "PropContactType", Convert.ToString(type));
            if (typeObj == null)
                return null;
            BinaryOperator opCriteria = new BinaryOperator("Type", typeObj, BinaryOperatorType.Equal);
            XPCollection<UVPropertyUser> filteredUsers = new XPCollection<UVPropertyUser>(this.Session, Users, opCriteria);
            if (filteredUsers.Count > 0)
                return filteredUsers[0];
            return null;
        }

        public void ParseInfo(UniDynArray array)
        {
            // Field 1 is the name; field 4 holds the company, value 1 the name, 2 the registration
            // number and 3 the tax number.
            this.name = array.Extract(1).StringValue;
            // An existing company or address is updated in place; a new one is made only when none
            // is linked.
            if (company == null)
                company = new Company(this.Session);
            company.CompanyRegNo = array.Extract(4, 2).StringValue;
            company.TaxRegNo = array.Extract(4, 3).StringValue;
            company.Name = array.Extract(4, 1).StringValue;
            if (address == null)
                address = new Address(this.Session);
            // Values 1 and 2 of field 2 become two address lines joined by a newline; values 4, 5
            // and 6 hold city, province and country text.
            address.AddressLines = array.Extract(2, 1).StringValue + "\n" + array.Extract(2, 2).StringValue;
            String city = array.Extract(2, 4).StringValue;
            // A city found in the list gives province and country through each entry's AddInfo;
            // a missing entry leaves the ones after it empty.
            CompanyListParam cityList = ParamEngine.getCompanyListObjectDesc(this.Session, "City", city);
            if (cityList != null)
            {
                address.City = cityList.Code;
                CompanyListParam provinceList = ParamEngine.getCompanyListObject(this.Session, "Province", cityList.AddInfo);
                address.Province = provinceList?.Code;
                CompanyListParam countryList = provinceList == null ? null : ParamEngine.getCompanyListObject(this.Session, "Country", provinceList.AddInfo);
                address.Country = countryList?.Code;
            }
            else
            {
                // When the city text matches no list entry it is kept as raw text, and province
                // and then country are tried by description in turn, each falling back to its raw
                // text.
                address.City = city;
                CompanyListParam provinceList = ParamEngine.getCompanyListObjectDesc(this.Session, "Province", array.Extract(2, 5).StringValue);
                if (provinceList != null)
                {
                    address.Province = provinceList.Code;
                    CompanyListParam countryList = ParamEngine.getCompanyListObject(this.Session, "Country", provinceList.AddInfo);
                    address.Country = countryList?.Code;
                }
                else
                {
                    address.Province = array.Extract(2, 5).StringValue;
                    CompanyListParam countryList = ParamEngine.getCompanyListObjectDesc(this.Session, "Country", array.Extract(2, 6).StringValue);
                    if (countryList != null)
                    {
                        address.Country = countryList.Code;
                    }
                    else
                    {
                        address.Country = array.Extract(2, 6).StringValue;
                    }
                }
            }
            address.Contact = company;

            // Existing users are viewed as contacts so Contact.GetContact can match on name and
            // designation.
            XPCollection<Contact> contacts = new XPCollection<Contact>(this.Session, Users);
            // Dcount gives the number of values in field 3, one per contact; n + 1 turns the
            // zero-based loop into U2's one-based value index, so two contacts read values 1 and
            // 2.
            for (int n = 0; n < array.Dcount(3); n++)
            {
                String contactName = array.Extract(3, (n + 1), 1).StringValue;
                String designation = array.Extract(3, (n + 1), 2).StringValue;
                Contact existingContact = Contact.GetContact(contactName, designation, contacts);
                UVPropertyUser propUser;
                if (existingContact != null)
                {
                    // A match is reloaded as a UVPropertyUser using the contact's Id as key.
                    propUser = this.Session.GetObjectByKey<UVPropertyUser>(existingContact.Id);
                }
                else
                {
                    propUser = new UVPropertyUser(this.Session);
                    propUser.PropertyId = this;
                }
                propUser.Name = contactName;
                propUser.Designation = designation;
                // Subvalue 7 is the login code and is only overwritten when not empty, while the
                // email in subvalue 6 is always copied, even when empty.
                if (!array.Extract(3, (n + 1), 7).StringValue.Equals(String.Empty))
                {
                    propUser.LoginCode = array.Extract(3, (n + 1), 7).StringValue;
                }
                propUser.Email = array.Extract(3, (n + 1), 6).StringValue;
                Phone phone;
                // Subvalues 3, 4 and 5 hold cell, fax and second office numbers; each is applied
                // only when present, reusing the user's phone of that type or creating one.
                if (!array.Extract(3, (n + 1), 3).StringValue.Equals(String.Empty))
                {
                    phone = propUser.GetPhone(Phone.phoneType.EC_PHONE_CELLPHONE);
                    if (phone == null)
                        phone = new Phone(this.Session);
                    phone.Contact = propUser;
                    phone.PhoneType = Phone.phoneType.EC_PHONE_CELLPHONE;
                    phone.Number = array.Extract(3, (n + 1), 3).StringValue;
                }
                if (!array.Extract(3, (n + 1), 4).StringValue.Equals(String.Empty))
                {
                    phone = propUser.GetPhone(Phone.phoneType.EC_PHONE_FAX);
                    if (phone == null)
                        phone = new Phone(this.Session);
                    phone.Contact = propUser;
                    phone.PhoneType = Phone.phoneType.EC_PHONE_FAX;
                    phone.Number = array.Extract(3, (n + 1), 4).StringValue;
                }
                if (!array.Extract(3, (n + 1), 5).StringValue.Equals(String.Empty))
                {
                    phone = propUser.GetPhone(Phone.phoneType.EC_PHONE_OFFICE_2);
                    if (phone == null)
                        phone = new Phone(this.Session);
                    phone.Contact = propUser;
                    phone.PhoneType = Phone.phoneType.EC_PHONE_OFFICE_2;
                    phone.Number = array.Extract(3, (n + 1), 5).StringValue;
                }
            }
        }

        [Key(true)]
        public int Id { get => id; set => SetPropertyValue("Id", ref id, value); }
        public string UVKey { get => uvKey; set => SetPropertyValue("UVKey", ref uvKey, value); }
        public override string ToString()
        {
            // The property key is the part of the unit key before its star.
            if (uvKey == null)
                return String.Empty;
            else
                return uvKey;
        }

        public string Porfolio { get => portfolio; set => SetPropertyValue("Porfolio", ref portfolio, value); }
        public Company OwnerCompany { get => company; set => SetPropertyValue("OwnerCompany", ref company, value); }
        public string Name { get => name; set => SetPropertyValue("Name", ref name, value); }
        public Address Address { get => address; set => SetPropertyValue("Address", ref address, value); }

        /// <summary>
        /// Aggregated, so the users are deleted along with the property.
        /// </summary>
        [Association("Property-User"), Aggregated]
        public XPCollection<UVPropertyUser> Users
        {
            get { return GetCollection<UVPropertyUser>("Users"); }
        }
    }
}
