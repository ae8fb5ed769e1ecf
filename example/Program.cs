/*
 * Exercises the UniFlow processes against an in-memory XPO store in a fixed order. One unit of
 * work seeds the shared rows and is committed, and only then is the document's Id read and the
 * creditor lists refreshed. Each process (leave, creditor payment, Lordario creditor invoice,
 * lease take-on) is then built for that document with task 0. It is given new objects in its own
 * session and committed through that session, then built again with the seeded task's Id so the
 * console shows what came back. Every object added to a process points to rows fetched through
 * that process's own session, never to the setup objects themselves.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using UniFlow.Business.Objects.Sydarex;
using UniFlow.Business.Processes.Ellano;
using UniFlow.Business.Processes.Sydarex;
using UniFlow.Business.XPO.Ellano;
using UniFlow.Business.XPO.Lordario;
using UniFlow.Business.XPO.Sydarex;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using InvoiceProcess = UniFlow.Business.Processes.Lordario.CreditorInvoice;
using LordarioCreditor = UniFlow.Business.XPO.Lordario.Creditor;

namespace UniFlow.Example
{
    /// <summary>
    /// Does the engine's part by hand: keeps a document, a task, line types, lists and the UVHost
    /// parameter in a new store, opens each process class, commits, opens the task again and
    /// prints what came back; the UniVerse data comes from the folder that UV_DATA_DIR names.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Sessions take their store from XpoDefault.DataLayer when they are created, so it is
            // replaced before the first UnitOfWork, and every session made later in Main shares
            // this one store.
            XpoDefault.DataLayer = new SimpleDataLayer(new InMemoryDataStore());
            UnitOfWork setup = new UnitOfWork();
            DocumentProcess document = new DocumentProcess(setup) { AddInfo = "3" };
            DocumentTask task = new DocumentTask(setup) { Step = new WorkflowStep(setup) { No = 1 } };
            ListParam rent = new ListParam(setup) { Description = "Rent", AddInfo = "LTORentControl|Objects.Sydarex.LTORent" };
            ListParam parking = new ListParam(setup) { Description = "Parking", AddInfo = "LTOParkingControl|Objects.Sydarex.LTOParking" };
            // Each row is list name, code, description and AddInfo. The AddInfo of a place is the
            // code of the place above it, so CPT points to WC, WC points to ZA, and ZA points to
            // none.
            string[][] entries =
            {
                new[] { "City", "CPT", "Cape Town", "WC" }, new[] { "Province", "WC", "Western Cape", "ZA" },
                new[] { "Country", "ZA", "South Africa", null }, new[] { "PropContactType", "1", "Centre Manager", null },
                new[] { "CompanyParameter", "UVHost", "localhost", null }
            };
            // An object built on a UnitOfWork joins it in its constructor and is written by its
            // CommitChanges, so nothing here needs to keep a reference to the new rows.
            foreach (string[] entry in entries)
                new CompanyListParam(setup) { ListName = entry[0], Code = entry[1], Description = entry[2], AddInfo = entry[3] };
            setup.CommitChanges();
            // Read only after the commit; every process below is opened on this number.
            int id = document.Id;

            // Both creditor lists are refreshed before any payment or invoice line looks up a
            // creditor by code.
            UniFlow.Business.XPO.Ellano.Creditor.refreshCreditors(new Session(), null);
            LordarioCreditor.RefreshCreditors(new Session(), null);
            Session creditors = new Session();
            Console.WriteLine("Ellano creditors: " + string.Join(", ", UniFlow.Business.XPO.Ellano.Creditor.getCreditors(creditors).Select(c => c.UVCode + " " + c.Name)));
            Console.WriteLine("Lordario creditors: " + string.Join(", ", LordarioCreditor.GetCreditors(creditors).Select(c => c.UVCode + " " + c.Name)));

            LeaveForm leave = new LeaveForm(id, 0);
            // The document is fetched again through leave.session because a reference must point
            // to an object of the same session, and the setup object belongs to another one.
            DocumentProcess leaveDocument = leave.session.GetObjectByKey<DocumentProcess>(id);
            leave.AddLeaveDay(new LeaveDay(leave.session) { Document = leaveDocument, LeaveType = LeaveDay.leaveType.Annual, LeaveDate = new DateTime(2026, 12, 21), LeaveAmount = 1 });
            leave.AddLeaveDay(new LeaveDay(leave.session) { Document = leaveDocument, LeaveType = LeaveDay.leaveType.Sick, LeaveDate = new DateTime(2026, 12, 22), LeaveAmount = 0.5, LeaveInfo = "doctor" });
            leave.session.CommitChanges();
            leave = new LeaveForm(id, task.Id);
            foreach (LeaveDay.leaveType type in new[] { LeaveDay.leaveType.Annual, LeaveDay.leaveType.Sick })
                Console.WriteLine("Leave " + type + ": " + string.Join(", ", leave.getLeaveDays(type).Select(d => d.LeaveDate.ToString("yyyy-MM-dd") + " " + d.AppointSubjectDetail + " " + d.Duration)));

            CreditorsPayment payment = new CreditorsPayment(id, 0);
            foreach (string code in new[] { "C001", "UNK" })
            {
                // C001 is Accepted at 1200 and UNK is left Loaded at 350, so the getTotal calls
                // below for All and for Accepted are given lines of both statuses.
                CreditorPaymentLine line = new CreditorPaymentLine(payment.session) { Document = payment.session.GetObjectByKey<DocumentProcess>(id), Creditor = UniFlow.Business.XPO.Ellano.Creditor.getCreditor(payment.session, code), CreditorDesc = "Window cleaner", Status = code == "UNK" ? CreditorPaymentLine.statusType.Loaded : CreditorPaymentLine.statusType.Accepted };
                line.LineDetails.Add(new CreditorPaymentLineDetail(payment.session) { Amount = code == "UNK" ? 350 : 1200 });
                payment.AddLine(line);
            }
            payment.session.CommitChanges();
            payment = new CreditorsPayment(id, task.Id);
            Console.WriteLine("Payment lines: " + string.Join(", ", payment.GetLines().Select(l => l.CreditorName + " " + l.Amount)));
            Console.WriteLine("Payment total: " + payment.getTotal(CreditorPaymentLine.statusType.All) + ", accepted " + payment.getTotal(CreditorPaymentLine.statusType.Accepted));

            // setupData takes the task first and the document second, the reverse of the
            // constructors of the other processes.
            InvoiceProcess invoices = new InvoiceProcess();
            invoices.setupData(0, id);
            // Written out in full because the alias InvoiceProcess gives the process class the
            // same simple name, CreditorInvoice.
            UniFlow.Business.XPO.Lordario.CreditorInvoice invoice = new UniFlow.Business.XPO.Lordario.CreditorInvoice(invoices.session) { Document = invoices.session.GetObjectByKey<DocumentProcess>(id), Creditor = LordarioCreditor.GetCreditor(invoices.session, "C002"), Number = "INV-88" };
            invoice.LineDetails.Add(new CreditorInvoiceDetail(invoices.session) { Description = "Wiring", Amount = 800 });
            invoice.LineDetails.Add(new CreditorInvoiceDetail(invoices.session) { Description = "Call-out", Amount = 150 });
            invoices.AddLine(invoice);
            invoices.session.CommitChanges();
            // A new process object is set up with the task's Id rather than reusing the first one
            // and its session.
            invoices = new InvoiceProcess();
            invoices.setupData(task.Id, id);
            Console.WriteLine("Invoices: " + string.Join(", ", invoices.GetLines().Select(l => l.Number + " " + l.CreditorDesc + " " + l.Amount)) + "; total " + invoices.getTotal());

            LeaseTakeOn lease = new LeaseTakeOn(id, 0);
            UVUnit unit = new UVUnit(lease.session);
            unit.GetUnitInfo("SYD", "P100*U12");
            lease.mainObject.Document = lease.session.GetObjectByKey<DocumentProcess>(id);
            lease.mainObject.Unit = unit;
            lease.mainObject.CommencementDate = new DateTime(2027, 1, 31);
            lease.mainObject.Period = 13;
            // The list types are fetched again by Id through lease.session, since rent and parking
            // belong to the setup unit of work.
            LTO_FinLine rentLine = new LTO_FinLine(lease.session) { Type = lease.session.GetObjectByKey<ListParam>(rent.Id), Amount = 15000 };
            ((LTORent)rentLine.DataObject).Escalation = 8;
            LTO_FinLine parkingLine = new LTO_FinLine(lease.session) { Type = lease.session.GetObjectByKey<ListParam>(parking.Id), Amount = 900 };
            ((LTOParking)parkingLine.DataObject).NoBays = 2;
            lease.mainObject.FinLines.Add(rentLine);
            lease.mainObject.FinLines.Add(parkingLine);
            lease.session.CommitChanges();
            lease = new LeaseTakeOn(id, task.Id);
            // The ?. leaves the expiry blank instead of throwing when ExpiryDate is null.
            Console.WriteLine("Lease of unit " + lease.mainObject.Unit + " expires " + lease.mainObject.ExpiryDate?.ToString("yyyy-MM-dd"));
            foreach (LTO_FinLine line in lease.mainObject.FinLines)
                Console.WriteLine("  " + line.Description + " " + line.Amount + ": " + line.DataInfo);

            UVProperty property = lease.mainObject.Unit.Property;
            Address address = property.Address;
            Console.WriteLine("Unit " + lease.mainObject.Unit + ": " + lease.mainObject.Unit.Area + " m2 " + lease.mainObject.Unit.UnitType + ", stand " + lease.mainObject.Unit.StandNumber);
            // Line breaks in AddressLines become commas so the property prints on one line.
            Console.WriteLine("Property " + property + " " + property.Name + " of " + property.OwnerCompany.Name + " (reg " + property.OwnerCompany.CompanyRegNo + ", tax " + property.OwnerCompany.TaxRegNo + "), " + address.AddressLines.Replace("\n", ", ") + ", " + address.City + " " + address.Province + " " + address.Country);
            foreach (UVPropertyUser user in property.Users)
                Console.WriteLine("  " + user.Name + " (" + user.Designation + ") " + user.Email + " " + user.LoginCode + " cell " + user.GetPhone(Phone.phoneType.EC_PHONE_CELLPHONE)?.Number);
        }
    }
}
