/*
 * Tests the Ellano leave form, staff profiles, leave balances, creditor payments and the creditor
 * refresh, each starting from TestData.NewStore. Most tests build rows through one object's
 * session and commit them. They then construct a new object for the same process id with a task
 * from TestData.Task and assert on what it reads. Attachments are real temporary files, so the
 * asserts check the files on disk as well as the rows that remain.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.Xpo;
using UniFlow.Business.Processes.Ellano;
using UniFlow.Business.XPO.Ellano;
using UniFlow.Business.XPO.Ellano.InfoObjects;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using Xunit;

namespace UniFlow.Business.Tests
{
    public class EllanoTests
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for every test, so each test gets its own
        /// TestData.NewStore call before it runs.
        /// </summary>
        public EllanoTests()
        {
            TestData.NewStore();
        }

        /// <summary>
        /// Builds a leave day in the form's own session, tied to that session's DocumentProcess for
        /// processId, so committing form.session stores the day with the form's other changes; only
        /// the type, amount and optional info vary between calls.
        /// </summary>
        static LeaveDay Day(LeaveForm form, int processId, LeaveDay.leaveType type, double amount, string info = null)
        {
            DocumentProcess document = form.session.GetObjectByKey<DocumentProcess>(processId);
            return new LeaveDay(form.session) { Document = document, LeaveType = type, LeaveDate = new DateTime(2026, 3, 2), LeaveAmount = amount, LeaveInfo = info };
        }

        [Fact]
        public void LeaveFormKeepsTheDaysOfItsOwnDocument()
        {
            // The day added under otherId further down must not appear when processId is opened
            // again, so the form is expected to keep only its own document's days.
            int processId = TestData.Document("7");
            int otherId = TestData.Document("8");
            LeaveForm form = new LeaveForm(processId, 0);
            form.AddLeaveDay(Day(form, processId, LeaveDay.leaveType.Sick, 1, "doctor"));
            form.AddLeaveDay(Day(form, processId, LeaveDay.leaveType.Annual, 0.5));
            form.session.CommitChanges();
            LeaveForm other = new LeaveForm(otherId, 0);
            other.AddLeaveDay(Day(other, otherId, LeaveDay.leaveType.Sick, 1));
            other.session.CommitChanges();

            // The asserts run on a newly constructed form opened with a task, not on the form that
            // added the days.
            LeaveForm opened = new LeaveForm(processId, TestData.Task());

            Assert.Equal(2, opened.getLeaveDays(LeaveDay.leaveType.All).Count);
            LeaveDay sick = Assert.Single(opened.getLeaveDays(LeaveDay.leaveType.Sick));
            // The subject detail is expected to be the type name, a colon and the info; the annual
            // day has no info and expects "Annual" alone.
            Assert.Equal("Sick:doctor", sick.AppointSubjectDetail);
            Assert.Equal(7, sick.AppointResource);
            // An amount of 1 is expected to give "Full-Day", and the annual day's 0.5 gives "Half
            // Day".
            Assert.Equal("Full-Day", sick.Duration);
            LeaveDay annual = Assert.Single(opened.getLeaveDays(LeaveDay.leaveType.Annual));
            Assert.Equal("Annual", annual.AppointSubjectDetail);
            Assert.Equal("Half Day", annual.Duration);
            Assert.Empty(opened.getLeaveDays(LeaveDay.leaveType.Other));
        }

        [Fact]
        public void LeaveFormAddsThroughTheCollectionOfAllDays()
        {
            int processId = TestData.Document("7");
            LeaveForm form = new LeaveForm(processId, 0);
            // The day goes into the collection returned for All, with no commit, yet the Other
            // filter sees it, so the filtered lists are expected to follow that collection.
            form.getLeaveDays(LeaveDay.leaveType.All).Add(Day(form, processId, LeaveDay.leaveType.Other, 0.25));

            LeaveDay day = Assert.Single(form.getLeaveDays(LeaveDay.leaveType.Other));
            // An amount of 0.25 is neither a full nor a half day, so an empty duration is
            // expected.
            Assert.Equal(string.Empty, day.Duration);
        }

        [Fact]
        public void StaffProfileIsFoundByLoginCodeWithItsLeaveInfo()
        {
            UnitOfWork session = new UnitOfWork();
            new StaffMember(session) { Name = "Ann", LoginCode = "ann", LeaveInfo = new StaffLeaveInfo("20|5|15|10|3|4|1") };
            new StaffMember(session) { Name = "Bob", LoginCode = "bob" };
            // Two members share the login "bob"; getProfile is expected to give null for that
            // duplicated code as well as for an unknown one, and to give a profile only when
            // exactly one member matches.
            new StaffMember(session) { Name = "Bob Two", LoginCode = "bob" };
            session.CommitChanges();

            // A second UnitOfWork does not share the first one's objects, so Ann and her LeaveInfo
            // are read back from the store; this shows the info survives storage as the same
            // pipe-separated text.
            UnitOfWork opened = new UnitOfWork();
            StaffMember ann = StaffMember.getProfile(opened, "ann");

            Assert.Equal("Ann", ann.Name);
            Assert.Equal("20|5|15|10|3|4|1", ann.LeaveInfo.ToString());
            Assert.Null(StaffMember.getProfile(opened, "nobody"));
            Assert.Null(StaffMember.getProfile(opened, "bob"));
        }

        [Fact]
        public void StaffLeaveInfoGivesTheRemainingDays()
        {
            // For this text the expected remaining days are annual 12, sick -3 and other 3; the
            // sick result is below zero, so no clamp at zero is expected.
            StaffLeaveInfo info = new StaffLeaveInfo("20|5|12|10|13|4|1");
            Assert.Equal(12, info.GetAnnualRemaining());
            Assert.Equal(-3, info.GetSickRemaining());
            Assert.Equal(3, info.GetOtherRemaining());
            // An empty text is accepted and gives 0, while a text with only two fields is expected
            // to throw.
            Assert.Equal(0, new StaffLeaveInfo(string.Empty).GetSickRemaining());
            Assert.ThrowsAny<Exception>(() => new StaffLeaveInfo("20|5"));
        }

        /// <summary>
        /// Save queues the creditor in the given session. On a UnitOfWork it is written at
        /// CommitChanges; on a plain Session, as in the last test, it is written at once, which
        /// lets getCreditor find it straight after.
        /// </summary>
        static Creditor NewCreditor(Session session, string code, string name)
        {
            Creditor creditor = new Creditor(session) { UVCode = code, Name = name };
            creditor.Save();
            return creditor;
        }

        /// <summary>
        /// Builds a line with one detail per amount and adds it through AddLine. The tests expect
        /// the line's Amount to be the sum of its details; for example, the delete test finds the
        /// 10 and 20 line by its Amount of 30.
        /// </summary>
        static CreditorPaymentLine Line(CreditorsPayment payment, int processId, Creditor creditor, CreditorPaymentLine.statusType status, params double[] amounts)
        {
            CreditorPaymentLine line = new CreditorPaymentLine(payment.session) { Document = payment.session.GetObjectByKey<DocumentProcess>(processId), Creditor = creditor, Status = status };
            foreach (double amount in amounts)
                line.LineDetails.Add(new CreditorPaymentLineDetail(payment.session) { Amount = amount });
            payment.AddLine(line);
            return line;
        }

        [Fact]
        public void CreditorPaymentTotalsItsLinesByStatus()
        {
            int processId = TestData.Document();
            CreditorsPayment payment = new CreditorsPayment(processId, 0);
            Creditor unknown = NewCreditor(payment.session, "UNK", "Once Off Creditor");
            // UNK is the once-off creditor, so this line's shown name is expected to be its typed
            // CreditorDesc, "Plumber"; the line with no creditor expects an empty name.
            Line(payment, processId, unknown, CreditorPaymentLine.statusType.Accepted, 100, 50).CreditorDesc = "Plumber";
            Line(payment, processId, NewCreditor(payment.session, "C001", "Acme"), CreditorPaymentLine.statusType.Rejected, 30);
            Line(payment, processId, null, CreditorPaymentLine.statusType.Accepted);
            // Accepted is 100 + 50, plus nothing from the empty accepted line, giving 150 even
            // before the commit; the rejected 30 brings All to 180, and Loaded is 0 since no line
            // has that status.
            Assert.Equal(150, payment.getTotal(CreditorPaymentLine.statusType.Accepted));
            payment.session.CommitChanges();

            CreditorsPayment opened = new CreditorsPayment(processId, TestData.Task());

            Assert.Equal(180, opened.getTotal(CreditorPaymentLine.statusType.All));
            Assert.Equal(150, opened.getTotal(CreditorPaymentLine.statusType.Accepted));
            Assert.Equal(30, opened.getTotal(CreditorPaymentLine.statusType.Rejected));
            Assert.Equal(0, opened.getTotal(CreditorPaymentLine.statusType.Loaded));
            Assert.Equal(new[] { "", "Acme", "Plumber" }, opened.GetLines().Select(l => l.CreditorName).OrderBy(n => n));
        }

        static CreditorPaymentLineAttach Attach(CreditorPaymentLine line, Attachment.uploadStatus status)
        {
            // Path.GetTempFileName creates an empty file on disk, so File.Exists can tell whose
            // files were removed.
            string file = Path.GetTempFileName();
            CreditorPaymentLineAttach attach = new CreditorPaymentLineAttach(line.Session) { FileName = file, Status = status };
            line.Attachments.Add(attach);
            return attach;
        }

        [Fact]
        public void CreditorPaymentRemovesOnlyTheAttachmentsMarkedDelete()
        {
            int processId = TestData.Document();
            CreditorsPayment payment = new CreditorsPayment(processId, 0);
            CreditorPaymentLine line = Line(payment, processId, null, CreditorPaymentLine.statusType.Loaded, 10);
            string marked = Attach(line, Attachment.uploadStatus.Delete).FileName;
            // Two Delete entries sit side by side. If removing the first from the collection being
            // walked made the loop skip the second, the file named by next would remain and the
            // assert would fail.
            string next = Attach(line, Attachment.uploadStatus.Delete).FileName;
            string kept = Attach(line, Attachment.uploadStatus.Uploaded).FileName;
            payment.session.CommitChanges();

            CreditorsPayment opened = new CreditorsPayment(processId, TestData.Task());
            // A null progress object is passed, and the removal is expected to run without one.
            opened.commitAttachments(null);
            opened.session.CommitChanges();

            Assert.False(File.Exists(marked));
            Assert.False(File.Exists(next));
            Assert.True(File.Exists(kept));
            // A fresh UnitOfWork with loading enabled reads every attachment row in the store, so
            // only the kept one may be left.
            CreditorPaymentLineAttach left = Assert.Single(new XPCollection<CreditorPaymentLineAttach>(new UnitOfWork(), true));
            Assert.Equal(kept, left.FileName);
        }

        [Fact]
        public void DeletedPaymentLineTakesItsDetailsAndAttachments()
        {
            int processId = TestData.Document();
            CreditorsPayment payment = new CreditorsPayment(processId, 0);
            CreditorPaymentLine line = Line(payment, processId, null, CreditorPaymentLine.statusType.Loaded, 10, 20);
            string file = Attach(line, Attachment.uploadStatus.Uploaded).FileName;
            Line(payment, processId, null, CreditorPaymentLine.statusType.Loaded, 5);
            payment.session.CommitChanges();

            CreditorsPayment opened = new CreditorsPayment(processId, TestData.Task());
            // Deleting the line with Amount 30 is expected to remove its two details, its
            // attachment row and that attachment's file; the line of 5 and its single detail
            // remain.
            opened.GetLines().Single(l => l.Amount == 30).DeleteObject();
            opened.session.CommitChanges();

            UnitOfWork session = new UnitOfWork();
            Assert.False(File.Exists(file));
            Assert.Single(new XPCollection<CreditorPaymentLine>(session, true));
            Assert.Single(new XPCollection<CreditorPaymentLineDetail>(session, true));
            Assert.Empty(new XPCollection<CreditorPaymentLineAttach>(session, true));
        }

        [Fact]
        public void RefreshCreditorsCopiesCRMFAndUpdatesOnRerun()
        {
            TestData.UVRecord("OUG", "CR.MF", "C001", "Acme", "Cape Town");
            TestData.UVRecord("OUG", "CR.MF", "C002", "Beta");
            Progress progress = new Progress();

            // Only the first run gets a progress object, so Steps holds the six percentages of one
            // run; the second run passes null and must not fail on it.
            Creditor.refreshCreditors(new Session(), progress);
            TestData.UVRecord("OUG", "CR.MF", "C001", "Acme Ltd");
            Creditor.refreshCreditors(new Session(), null);

            Assert.Equal(new[] { 10, 15, 20, 20, 55, 92 }, progress.Steps);
            Session session = new Session();
            // After two runs there are exactly three codes, so the rerun updated C001 in place
            // instead of adding a row. The refresh also supplies UNK as "Once Off Creditor", and
            // getCreditors is expected in the order C001, C002, UNK.
            Assert.Equal(new[] { "C001", "C002", "UNK" }, Creditor.getCreditors(session).Select(c => c.UVCode));
            Assert.Equal("Acme Ltd", Creditor.getCreditor(session, "C001").Name);
            Assert.Equal("Once Off Creditor", Creditor.getCreditor(session, "UNK").Name);
        }

        [Fact]
        public void GetCreditorGivesNullWithoutAMatch()
        {
            // Null is expected both on an empty store and when the only creditor has another code.
            Session session = new Session();
            Assert.Null(Creditor.getCreditor(session, "C001"));
            NewCreditor(session, "C002", "Beta");
            Assert.Null(Creditor.getCreditor(session, "C001"));
        }
    }
}
