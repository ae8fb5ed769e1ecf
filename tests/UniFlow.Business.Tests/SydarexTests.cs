/*
 * Tests the Sydarex lease take-on objects and the UniVerse unit loader against an in-memory store
 * that is replaced before each test. Leases are built through NewLease, committed on their own
 * session, then reopened by constructing LeaseTakeOn again with the same process id and a task id,
 * so each check reads what was persisted. Charge lines get their settings object from the AddInfo
 * text of their line type, and the settings classes are also round-tripped on their own through
 * reflection. Unit and property data come from UniVerse records written as files by
 * TestData.UVRecord, loaded by GetUnitInfo and read back in a fresh UnitOfWork.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using UniFlow.Business.Objects.Sydarex;
using UniFlow.Business.Processes.Sydarex;
using UniFlow.Business.XPO.Sydarex;
using WorkflowEngine.InfoObjects;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using Xunit;

namespace UniFlow.Business.Tests
{
    public class SydarexTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty store and
        /// with UV_DATA_DIR cleared, which makes UVRecord create a new temporary folder.
        /// </summary>
        public SydarexTests()
        {
            TestData.NewStore();
        }

        /// <summary>
        /// Passing task id 0 creates a new lease for an existing process. The commencement date is
        /// the last day of January, so the month-end case of the expiry date can be checked.
        /// </summary>
        static LeaseTakeOn NewLease(int processId, int period)
        {
            LeaseTakeOn lease = new LeaseTakeOn(processId, 0);
            // The process is fetched through the lease's own session, so both objects are
            // committed together.
            lease.mainObject.Document = lease.session.GetObjectByKey<DocumentProcess>(processId);
            lease.mainObject.Unit = new UVUnit(lease.session) { UVKey = "P1*U7" };
            lease.mainObject.CommencementDate = new DateTime(2025, 1, 31);
            lease.mainObject.Period = period;
            return lease;
        }

        [Fact]
        public void LeaseTakeOnIsSavedAndOpenedByItsProcess()
        {
            int processId = TestData.Document();
            LeaseTakeOn lease = NewLease(processId, 1);
            // Lessee is already present on a new lease, but its name starts out null.
            Assert.Null(lease.mainObject.Lessee.Name);
            lease.mainObject.Lessee.Name = "Tenant";
            lease.session.CommitChanges();

            // A task id here reopens the saved lease. TestData.Task gives that task a step
            // numbered 2.
            LeaseTakeOn opened = new LeaseTakeOn(processId, TestData.Task());

            Assert.Equal("Tenant", opened.mainObject.Lessee.Name);
            Assert.Equal("U7", opened.mainObject.Unit.ToString());
            // A commencement date of 31 January plus a period of 1 is expected to give 28
            // February, so the month step lands on the end of the shorter month.
            Assert.Equal(new DateTime(2025, 2, 28), opened.mainObject.ExpiryDate);
            Assert.Equal("Finance", opened.calcApproveDestination(opened.task, new WorkflowStepApprove { Destination = "Finance" }));
            // With a period of 0, no expiry date is set.
            Assert.Null(NewLease(TestData.Document(), 0).mainObject.ExpiryDate);
        }

        static ListParam LineType(Session session, string description, string addInfo)
        {
            // AddInfo holds the user control and the settings class, separated by '|'. The control
            // comes before the bar and the class follows it.
            ListParam type = new ListParam(session) { Description = description, AddInfo = addInfo };
            type.Save();
            return type;
        }

        [Fact]
        public void ChargeLineSettingsAreSavedAsXmlAndRebuilt()
        {
            int processId = TestData.Document();
            LeaseTakeOn lease = NewLease(processId, 12);
            // The class part of AddInfo makes the line create an LTORent as its DataObject.
            LTO_FinLine line = new LTO_FinLine(lease.session) { Amount = 1000, Type = LineType(lease.session, "Rent", "RentControl|Objects.Sydarex.LTORent") };
            lease.mainObject.FinLines.Add(line);
            ((LTORent)line.DataObject).RentType = 1;
            ((LTORent)line.DataObject).Escalation = 8;
            lease.session.CommitChanges();

            // Assert.Single also checks that exactly one line was saved.
            LTO_FinLine opened = Assert.Single(new LeaseTakeOn(processId, TestData.Task()).mainObject.FinLines);

            Assert.IsType<LTORent>(opened.DataObject);
            // Rent type 1 and an escalation of 8 are expected to produce this text, and ToString
            // returns the same value.
            Assert.Equal("Rate per M2 - Escalation (8 %)", opened.DataInfo);
            Assert.Equal(opened.DataInfo, opened.ToString());
            Assert.Equal("RentControl", opened.UserControl);
            Assert.Equal("Rent", opened.Description);
            Assert.Equal(1000, opened.Amount);
        }

        [Fact]
        public void ChargeLineWithoutAClassOrTypeBuildsNoSettingsAndLoadsAgain()
        {
            UnitOfWork session = new UnitOfWork();
            // Nothing follows '|', so no settings object is created and DataInfo is empty rather
            // than null.
            LTO_FinLine line = new LTO_FinLine(session) { Type = LineType(session, "Deposit", "DepositControl|") };
            // A line with no type gives an empty Description, not null.
            LTO_FinLine untyped = new LTO_FinLine(session) { Type = null };
            Assert.Null(line.DataObject);
            Assert.Equal(string.Empty, line.DataInfo);
            Assert.Equal(string.Empty, untyped.Description);
            session.CommitChanges();

            // A second UnitOfWork reads from the store rather than from the objects the first
            // session already holds.
            UnitOfWork opened = new UnitOfWork();
            Assert.Equal("Deposit", opened.GetObjectByKey<LTO_FinLine>(line.Id).Description);
            Assert.Null(opened.GetObjectByKey<LTO_FinLine>(untyped.Id).DataObject);
        }

        [Theory]
        [InlineData("LTORent", "", "Fixed Amount")]
        [InlineData("LTOAssRate", "<data><type>0</type></data>", "Rate per M2")]
        [InlineData("LTOAssRate", "<data><type>3</type></data>", "Pro-Rata")]
        [InlineData("LTOElectric", "<data><type>0</type></data>", "Seperately Metered")]
        [InlineData("LTOWater", "<data><type>1</type></data>", "Pro-Rata")]
        [InlineData("LTOSecurity", "<data><type>1</type></data>", "Pro-Rata")]
        [InlineData("LTORefuse", "<data></data>", "Fixed Amount")]
        [InlineData("LTOSewerage", "<data><type>2</type></data>", "Linked to Water")]
        [InlineData("LTOSewerage", "<data><type>5</type></data>", "")]
        [InlineData("LTOOPS", "<data><type>2</type><escalation>6</escalation></data>", "Pro-Rata - Escalation (6 %)")]
        [InlineData("LTOMerchant", "<data><type>1</type><escalation>5</escalation><escalatemonth>3</escalatemonth></data>", "Non-Standard Rate - Escalation (5 % Every March)")]
        [InlineData("LTOParking", "<data><noBays>4</noBays><escalation>0</escalation></data>", "Parking Bays:4")]
        [InlineData("LTOStoreRoom", "<data><area>12</area><escalation>7</escalation></data>", "Total Area 12m2 - Escalation (7 %)")]
        public void SettingsReadTheirXmlAndWriteItBack(string name, string xml, string description)
        {
            // Each settings class is found by name in the assembly that holds LTORent. Every class
            // takes its XML in the constructor and writes it back with GetXML.
            Type type = typeof(LTORent).Assembly.GetType("UniFlow.Business.Objects.Sydarex." + name);
            object settings = Activator.CreateInstance(type, xml);
            string written = (string)type.GetMethod("GetXML").Invoke(settings, null);

            Assert.Equal(description, settings.ToString());
            // The written XML must rebuild to the same description. This covers missing tags,
            // empty XML and a type with no text, such as sewerage type 5.
            Assert.Equal(description, Activator.CreateInstance(type, written).ToString());
        }

        /// <summary>
        /// The City entry's AddInfo holds its province code and the Province entry's AddInfo holds
        /// its country code. These links let an address resolve to codes.
        /// </summary>
        static void PropertyLists()
        {
            TestData.ListEntry("CompanyParameter", "UVHost", "localhost");
            TestData.ListEntry("City", "CPT", "Cape Town", "WC");
            TestData.ListEntry("Province", "WC", "Western Cape", "ZA");
            TestData.ListEntry("Country", "ZA", "South Africa");
            TestData.ListEntry("PropContactType", "1", "Owner");
            TestData.ListEntry("PropContactType", "2", "Agent");
        }

        static void UnitRecord(string key, string address, string users)
        {
            // The record's fields are the property name, the address, the users, the owner (name,
            // registration number and tax number), the area, the unit type and the stand number.
            TestData.UVRecord("SYD", "SY.UPINFO.UNIFLOW", key, "Sunset Plaza", address, users, "Sunset Holdings]2001/123456/07]4123456789", "125.5", "Retail", "ERF 42");
        }

        /// <summary>
        /// Users are separated by ']' and each user's sub-values by '\'. The sub-values are name,
        /// designation, cellphone, fax, second office phone, email and login code. Jane leaves the
        /// phones and login empty.
        /// </summary>
        const string Users = @"John Smith\Manager\0821234567\0211234567\0217654321\john@example.com\jsmith]Jane Doe\Agent\\\\jane@example.com\";

        /// <summary>
        /// The unit is loaded and committed in one session, then fetched from a new session, so the
        /// assertions see only what was stored.
        /// </summary>
        static UVUnit LoadUnit(string key)
        {
            UnitOfWork session = new UnitOfWork();
            UVUnit unit = new UVUnit(session);
            unit.GetUnitInfo("SYD", key);
            session.CommitChanges();
            return new UnitOfWork().GetObjectByKey<UVUnit>(unit.Id);
        }

        [Fact]
        public void UnitAndPropertyAreLoadedFromUniVerse()
        {
            PropertyLists();
            // The empty address values are dropped, and the two street lines are joined with a new
            // line. "Cape Town" matches the City list, which yields CPT, and through it WC and ZA.
            UnitRecord("P1*U7", "1 Main Rd]Suite 2]]Cape Town]]", Users);

            UVUnit unit = LoadUnit("P1*U7");

            Assert.Equal(125.5, unit.Area);
            Assert.Equal("Retail", unit.UnitType);
            Assert.Equal("ERF 42", unit.StandNumber);
            Assert.Equal("U7", unit.ToString());
            UVProperty property = unit.Property;
            Assert.Equal("Sunset Plaza", property.Name);
            Assert.Equal("P1", property.ToString());
            Assert.Equal("SYD", property.Porfolio);
            Assert.Equal(new[] { "Sunset Holdings", "2001/123456/07", "4123456789" }, new[] { property.OwnerCompany.Name, property.OwnerCompany.CompanyRegNo, property.OwnerCompany.TaxRegNo });
            Assert.Equal(new[] { "1 Main Rd\nSuite 2", "CPT", "WC", "ZA" }, new[] { property.Address.AddressLines, property.Address.City, property.Address.Province, property.Address.Country });
            // The address contact is expected to be the same owner company object, not a copy.
            Assert.Same(property.OwnerCompany, property.Address.Contact);
            UVPropertyUser john = property.Users.Single(u => u.Name == "John Smith");
            Assert.Equal(new[] { "Manager", "john@example.com", "jsmith" }, new[] { john.Designation, john.Email, john.LoginCode });
            Assert.Equal("0821234567", john.GetPhone(Phone.phoneType.EC_PHONE_CELLPHONE).Number);
            Assert.Equal("0211234567", john.GetPhone(Phone.phoneType.EC_PHONE_FAX).Number);
            Assert.Equal("0217654321", john.GetPhone(Phone.phoneType.EC_PHONE_OFFICE_2).Number);
            UVPropertyUser jane = property.Users.Single(u => u.Name == "Jane Doe");
            // An empty cellphone value creates no phone.
            Assert.Null(jane.GetPhone(Phone.phoneType.EC_PHONE_CELLPHONE));
        }

        [Fact]
        public void LoadingAgainUpdatesUsersAndPhonesWithoutCopies()
        {
            PropertyLists();
            UnitRecord("P1*U7", "1 Main Rd]]]Cape Town]]", Users);
            UVUnit unit = LoadUnit("P1*U7");
            // The second load changes John's cellphone and blanks his login code.
            UnitRecord("P1*U7", "1 Main Rd]]]Cape Town]]", Users.Replace("0821234567", "0830000000").Replace("jsmith", ""));

            // The reload runs on the unit's existing session, so it updates the objects already
            // loaded.
            unit.GetUnitInfo("SYD", "P1*U7");
            ((UnitOfWork)unit.Session).CommitChanges();

            UnitOfWork session = new UnitOfWork();
            // Two users and John's three phones remain, because Jane has none. A second load must
            // update these rows instead of adding new ones.
            Assert.Equal(2, new XPCollection<UVPropertyUser>(session, true).Count);
            Assert.Equal(3, new XPCollection<Phone>(session, true).Count);
            UVPropertyUser john = new XPCollection<UVPropertyUser>(session, true).Single(u => u.Name == "John Smith");
            Assert.Equal("0830000000", john.GetPhone(Phone.phoneType.EC_PHONE_CELLPHONE).Number);
            // A blank login code in the new record keeps the stored one.
            Assert.Equal("jsmith", john.LoginCode);
        }

        /// <summary>
        /// A city missing from the list is kept as text. Its province is then matched by
        /// description, as "Western Cape" is to WC, and the country follows from that province's
        /// AddInfo even when the record names another country. When no list matches, the text is
        /// kept.
        /// </summary>
        [Theory]
        [InlineData("Paarl]Western Cape]Elsewhere", "Paarl", "WC", "ZA")]
        [InlineData("Paarl]Gauteng]South Africa", "Paarl", "Gauteng", "ZA")]
        [InlineData("Gaborone]South-East]Botswana", "Gaborone", "South-East", "Botswana")]
        public void AddressOutsideTheCityListUsesTheOtherLists(string place, string city, string province, string country)
        {
            PropertyLists();
            UnitRecord("P2*U1", "1 Main Rd]]]" + place, Users);

            Address address = LoadUnit("P2*U1").Property.Address;

            Assert.Equal(new[] { city, province, country }, new[] { address.City, address.Province, address.Country });
        }

        [Fact]
        public void UniVerseErrorsAreRaised()
        {
            PropertyLists();
            // A record whose first field is "ERROR" makes the loader raise its second field as the
            // message.
            TestData.UVRecord("SYD", "SY.UPINFO.UNIFLOW", "P9*U9", "ERROR", "Unit P9*U9 not found");

            Exception error = Assert.ThrowsAny<Exception>(() => new UVUnit(new UnitOfWork()).GetUnitInfo("SYD", "P9*U9"));
            Assert.Equal("Unit P9*U9 not found", error.Message);
            // No records were written for this account, and the test expects a connection error.
            error = Assert.ThrowsAny<Exception>(() => new UVUnit(new UnitOfWork()).GetUnitInfo("NOACCOUNT", "P9*U9"));
            Assert.Equal("Unable to establish a connection to the UV Server", error.Message);
        }

        [Fact]
        public void PropertyUserIsFoundByContactType()
        {
            PropertyLists();
            UnitRecord("P1*U7", "1 Main Rd]]]Cape Town]]", Users);
            UVProperty property = LoadUnit("P1*U7").Property;
            // Jane is given the Agent contact type, whose code is 2.
            property.Users.Single(u => u.Name == "Jane Doe").Type = new XPCollection<CompanyListParam>(property.Session, true).Single(p => p.Description == "Agent");

            Assert.Equal("Jane Doe", property.getPropertyUser(2).Name);
            // No user has the Owner type, and code 9 is not in the list, so both return null.
            Assert.Null(property.getPropertyUser(1));
            Assert.Null(property.getPropertyUser(9));
        }
    }
}
