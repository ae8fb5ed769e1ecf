/*
 * Tests the Lordario creditor invoice process: totals per document, the creditor name and
 * description shown per invoice, removal of attachments marked Delete, the cascade when an invoice
 * is deleted, and the creditor refresh. Each test starts from TestData.NewStore, writes rows
 * through one process's session and commits them. It then opens the document again with a task
 * from TestData.Task and asserts on what that process reads. Attachments are temporary files, so
 * the asserts check the disk as well as the rows.
 */
using System.IO;
using System.Linq;
using DevExpress.Xpo;
using UniFlow.Business.XPO.Lordario;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using Xunit;
using CreditorInvoiceProcess = UniFlow.Business.Processes.Lordario.CreditorInvoice;

namespace UniFlow.Business.Tests
{
    public class LordarioTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so every test runs on its own TestData.NewStore.
        /// </summary>
        public LordarioTests()
        {
            TestData.NewStore();
        }

        static CreditorInvoiceProcess Open(int processId, int taskId)
        {
            // setupData takes the task id first and the process id second, the reverse of this
            // helper's parameters.
            CreditorInvoiceProcess process = new CreditorInvoiceProcess();
            process.setupData(taskId, processId);
            return process;
        }

        static CreditorInvoice Invoice(CreditorInvoiceProcess process, int processId, Creditor creditor, params double[] amounts)
        {
            CreditorInvoice invoice = new CreditorInvoice(process.session) { Document = process.session.GetObjectByKey<DocumentProcess>(processId), Creditor = creditor, Description = "Typed" };
            foreach (double amount in amounts)
                invoice.LineDetails.Add(new CreditorInvoiceDetail(process.session) { Amount = amount });
            process.AddLine(invoice);
            return invoice;
        }

        static Creditor NewCreditor(Session session, string code, string name)
        {
            Creditor creditor = new Creditor(session) { UVCode = code, Name = name };
            creditor.Save();
            return creditor;
        }

        [Fact]
        public void CreditorInvoiceTotalsTheDetailsOfItsDocument()
        {
            int processId = TestData.Document();
            // A second document whose invoice of 1000 must not count in processId's total.
            int otherId = TestData.Document();
            CreditorInvoiceProcess process = Open(processId, 0);
            CreditorInvoice invoice = Invoice(process, processId, NewCreditor(process.session, "C001", "Acme"), 100);
            // This detail goes through InvoiceDetail rather than LineDetails, yet the Acme invoice
            // is expected to show 2 in both collections. The total is 100 + 20 + 5 = 125, and the
            // invoice with no creditor and no details adds nothing.
            invoice.InvoiceDetail.Add(new CreditorInvoiceDetail(process.session) { Amount = 20 });
            Invoice(process, processId, NewCreditor(process.session, "UNK", "Once Off Creditor"), 5);
            Invoice(process, processId, null);
            Assert.Equal(125, process.getTotal());
            process.session.CommitChanges();
            CreditorInvoiceProcess other = Open(otherId, 0);
            Invoice(other, otherId, null, 1000);
            other.session.CommitChanges();

            CreditorInvoiceProcess opened = Open(processId, TestData.Task());

            Assert.Equal(125, opened.getTotal());
            CreditorInvoice acme = opened.GetLines().Single(l => l.CreditorName == "Acme");
            Assert.Equal(2, acme.InvoiceDetail.Count);
            Assert.Equal(2, acme.LineDetails.Count);
            // No creditor gives an empty name, and UNK shows its stored name "Once Off Creditor"
            // since no CreditorDesc is typed here.
            Assert.Equal(new[] { "", "Acme", "Once Off Creditor" }, opened.GetLines().Select(l => l.CreditorName).OrderBy(n => n));
            // Every invoice was typed "Typed", yet CreditorDesc is expected to be "Acme" for the
            // known creditor and the typed Description for the UNK and empty invoices.
            Assert.Equal(new[] { "Acme", "Typed", "Typed" }, opened.GetLines().Select(l => l.CreditorDesc).OrderBy(n => n));
        }

        static string Attach(CreditorInvoice invoice, Attachment.uploadStatus status)
        {
            // Path.GetTempFileName creates an empty file, so File.Exists shows which attachment
            // files were removed.
            CreditorInvoiceAttach attach = new CreditorInvoiceAttach(invoice.Session) { FileName = Path.GetTempFileName(), Status = status };
            invoice.Attachments.Add(attach);
            return attach.FileName;
        }

        [Fact]
        public void CreditorInvoiceRemovesOnlyTheAttachmentsMarkedDelete()
        {
            int processId = TestData.Document();
            CreditorInvoiceProcess process = Open(processId, 0);
            CreditorInvoice invoice = Invoice(process, processId, null, 10);
            string marked = Attach(invoice, Attachment.uploadStatus.Delete);
            string kept = Attach(invoice, Attachment.uploadStatus.Uploaded);
            process.session.CommitChanges();

            CreditorInvoiceProcess opened = Open(processId, TestData.Task());
            // A null progress object is passed, and the removal is expected to run without one.
            opened.commitAttachments(null);
            opened.session.CommitChanges();

            Assert.False(File.Exists(marked));
            Assert.True(File.Exists(kept));
            // A fresh UnitOfWork with loading enabled reads every attachment row, so only the kept
            // one may remain.
            Assert.Equal(kept, Assert.Single(new XPCollection<CreditorInvoiceAttach>(new UnitOfWork(), true)).FileName);
        }

        [Fact]
        public void DeletedInvoiceTakesItsDetailsAndAttachments()
        {
            int processId = TestData.Document();
            CreditorInvoiceProcess process = Open(processId, 0);
            CreditorInvoice invoice = Invoice(process, processId, null, 10, 20);
            string file = Attach(invoice, Attachment.uploadStatus.Uploaded);
            Invoice(process, processId, null, 5);
            process.session.CommitChanges();

            CreditorInvoiceProcess opened = Open(processId, TestData.Task());
            // Deleting the invoice with Amount 30 is expected to remove its two details, its
            // attachment row and that file; the invoice of 5 and its detail stay.
            opened.GetLines().Single(l => l.Amount == 30).DeleteObject();
            opened.session.CommitChanges();

            UnitOfWork session = new UnitOfWork();
            Assert.False(File.Exists(file));
            Assert.Single(new XPCollection<CreditorInvoice>(session, true));
            Assert.Single(new XPCollection<CreditorInvoiceDetail>(session, true));
            Assert.Empty(new XPCollection<CreditorInvoiceAttach>(session, true));
        }

        [Fact]
        public void RefreshCreditorsCopiesCRMFAndUpdatesOnRerun()
        {
            TestData.UVRecord("OUG", "CR.MF", "C001", "Acme");
            TestData.UVRecord("OUG", "CR.MF", "C002", "Beta");
            Progress progress = new Progress();

            // Only the first run records progress, so Steps holds six percentages; the second run
            // passes null.
            Creditor.RefreshCreditors(new Session(), progress);
            TestData.UVRecord("OUG", "CR.MF", "C002", "Beta Ltd");
            Creditor.RefreshCreditors(new Session(), null);

            Assert.Equal(new[] { 10, 15, 20, 20, 55, 92 }, progress.Steps);
            Session session = new Session();
            // The codes are expected as UNK, C002, C001, the reverse of their sort order, and the
            // rerun changes C002 in place without adding a row.
            Assert.Equal(new[] { "UNK", "C002", "C001" }, Creditor.GetCreditors(session).Select(c => c.UVCode));
            Assert.Equal("Beta Ltd", Creditor.GetCreditor(session, "C002").Name);
            Assert.Equal("Once Off Creditor", Creditor.GetCreditor(session, "UNK").Name);
        }

        [Fact]
        public void GetCreditorGivesNullWithoutAMatch()
        {
            // Null is expected both on an empty store and when the only creditor has another code.
            Session session = new Session();
            Assert.Null(Creditor.GetCreditor(session, "C001"));
            NewCreditor(session, "C002", "Beta");
            Assert.Null(Creditor.GetCreditor(session, "C001"));
        }
    }
}
