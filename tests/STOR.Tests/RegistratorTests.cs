using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Common.UI;
using GEst.Expression;
using GEst.Processes.UI;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Job 22 as a user does it: the disposal registrator (РВ, the stand-in stubs/Registrator, started here as
    /// start.sh starts it) asked from the registrators' list, and the senders registered for it.</summary>
    public class RegistratorTests : IClassFixture<RegistratorProgram>
    {
        internal static readonly Guid SeededRegistrator = new Guid("c7000000-0000-4000-8000-000000000001");

        public RegistratorTests(RegistratorProgram registrator)
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        /// <summary>The registrators' list (the module's context "Mark"), in a window of its own.</summary>
        private static GEst.UI.ListWindow Registrators()
        {
            OpenListProcess.Run(new StandardListFormParameters { Entity = WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName, Caption = "Регистраторы выбытия", Context = "Mark" }, false);
            return Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName);
        }

        /// <summary>Runs the list's command on its selected object; gives the windows shown (but those onWindow takes), each with its texts (a
        /// message box's own text too: it is no control's).</summary>
        internal static List<string> Run(GEst.UI.ListWindow list, string command, Func<Form, bool> onWindow = null)
        {
            var shown = new List<string>();
            ClosingModals(() => list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().Single(c => c.Name == command)), window =>
            {
                if (onWindow != null && onWindow(window)) return true;
                shown.Add(window.Text + ": " + MessageText(window)
                    + string.Join(" ", All(window).Select(c => c.Text)));
                window.Close();
                return true;
            });
            return shown;
        }

        [Fact]
        public void TheRegistratorsStateSettingsAndDeviceInfoAreShownByItsCommands()
        {
            using (TestHost.Instance.CreateMainForm())
            {
                var list = Registrators();
                try
                {
                    list.List.GoToObject(WRITE_OFF_REGISTRATORS_DICTIONARY.GetInstance(SeededRegistrator, new Apartment()));
                    Assert.Contains("\"READY\"", Assert.Single(Run(list, "Запросить статус")));
                    Assert.Contains("\"port\": 8092", Assert.Single(Run(list, "Запросить настройки")));
                    Assert.Contains("\"deviceId\": \"RV-0001\"", Assert.Single(Run(list, "Запросить информацию об устройстве")));
                }
                finally
                {
                    list.Close();
                }
            }
        }

        [Fact]
        public void ARegistratorEnteredWithAWrongPasswordIsRefused()
        {
            using (TestHost.Instance.CreateMainForm())
            {
                var list = Registrators();
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    New(list);
                    var form = Assert.IsType<WriteOffRegistratorsDictionaryForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var entered = (WRITE_OFF_REGISTRATORS_DICTIONARY)form.Data;
                    InvoiceLinesTests.Type(form, "NameDbcTextBox", "РВ " + Guid.NewGuid().ToString("N").Substring(0, 8));
                    InvoiceLinesTests.Type(form, "AdressDbcTextBox", "localhost");
                    InvoiceLinesTests.Type(form, "PortSTORNumBox", "8092");
                    InvoiceLinesTests.Type(form, "LoginTextBox", "rv");
                    InvoiceLinesTests.Type(form, "PasswordTextBox", "not-the-password");
                    Assert.True(form.DoSave());
                    FormsHost.Close(form, true);

                    list.List.RefreshList(true, true);
                    list.List.GoToObject(entered);
                    Assert.Contains("(401) Unauthorized", Assert.Single(Run(list, "Запросить статус")));
                }
                finally
                {
                    list.Close();
                    CloseFormsOpenedSince(before);
                }
            }
        }

        /// <summary>A medical-use invoice of two marked boxes from the main storage's stock, as the schema that
        /// writes these invoices makes it (no STOR form enters one).</summary>
        internal static STORAGE_INVOICE_FOR_MEDICAL_USE MedicalUseInvoice() => MarkedInvoice(STORAGE_INVOICE_FOR_MEDICAL_USE.GetInstance());

        /// <summary>The new invoice with two marked boxes from the main storage's stock, saved.</summary>
        internal static T MarkedInvoice<T>(T invoice) where T : STORAGE_INVOICE
        {
            var receipt = InvoiceTests.Receipt(1, 2);
            new Process("SpendInvoiceProcess", receipt).Run();
            invoice.Number.Value = "МП-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            invoice.Date.Value = DateTime.Today;
            foreach (REMAINS remains in new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(receipt))).Run())
            {
                var item = (INVOICE_ITEM)invoice.InvoiceItems.AddNewChild();
                item.BillOfGoods = remains.BillOfGoods;
                item.PackageType = remains.PackageType;
                item.Remains = remains;
                item.Amount.Value = 1;
                item.RecalculateItem();
                item.GTINSerialNumber.Value = "04601234567890" + Guid.NewGuid().ToString("N").Substring(0, 13);
                item.Barcode.Value = "01" + item.GTINSerialNumber.Value.Substring(0, 14) + "21" + item.GTINSerialNumber.Value.Substring(14) + (char)29 + "91EE06" + (char)29 + "92abc";
            }
            invoice.Save();
            return invoice;
        }

        internal static REGISTRATOR_MESSAGE MessageOf(object invoiceKey) =>
            new Query(REGISTRATOR_MESSAGE.EntityName, new Criterion(new Path(REGISTRATOR_MESSAGE.siaObjId), new ConstOperand(invoiceKey))).Run().Cast<REGISTRATOR_MESSAGE>().Single();

        /// <summary>"Создать сообщение в РВ" on the invoice in its list: the message opens in its form and is kept with OK.</summary>
        internal static REGISTRATOR_MESSAGE CreateMessage(STORAGE_INVOICE_FOR_MEDICAL_USE invoice)
        {
            OpenListProcess.Run(new StandardListFormParameters { Entity = STORAGE_INVOICE_FOR_MEDICAL_USE.EntityName, Context = "CreateNewRvMessage" }, false);
            var invoices = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == STORAGE_INVOICE_FOR_MEDICAL_USE.EntityName);
            invoices.List.GoToObject(invoice);
            Assert.Empty(Run(invoices, "Создать сообщение в РВ", f =>
            {
                if (!All(f).OfType<RegistratorMessageForm>().Any()) return false;
                f.BeginInvoke(new Action(() => All(f).OfType<Button>().Single(b => b.Text == "OK").PerformClick()));
                return true;
            }));
            invoices.Close();
            return MessageOf(invoice.PrimaryKey);
        }

        [Fact]
        public void AMessageForAMedicalUseInvoiceIsCreatedSentAndCancelled()
        {
            var invoice = MedicalUseInvoice();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var message = CreateMessage(invoice);
                    Assert.Equal((int)MdlpMessageStatus.Draft, message.Status.Value);
                    var request = Newtonsoft.Json.Linq.JObject.Parse(message.Request.Value)["request"];
                    Assert.Equal("registerMarksByRequisites", (string)request["type"]);
                    Assert.Equal(2, request["marks"].Count());

                    // Складской учет › Маркировка › "Документы в РВ": sent, asked (the registrator finds its codes unknown to the registry), cancelled.
                    mainForm.Commands.GetCollection("Складской учет").GetCollection("Маркировка").Single(c => c.Name == "Документы в РВ").Execute();
                    var list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == REGISTRATOR_MESSAGE.EntityName);
                    list.List.GoToObject(message);
                    Assert.Empty(Run(list, "Отправить"));
                    Assert.Equal((int)MdlpMessageStatus.WaitingForProcessing, MessageOf(invoice.PrimaryKey).Status.Value);
                    Assert.Empty(Run(list, "Запросить статус"));
                    Assert.Equal((int)MdlpMessageStatus.ProcessedWithErrors, MessageOf(invoice.PrimaryKey).Status.Value);
                    Assert.Equal("Отмена документа в РВ!", Assert.Single(Run(list, "Отменить")).Split(':')[0]);
                    Assert.Equal((int)MdlpMessageStatus.Cancel, MessageOf(invoice.PrimaryKey).Status.Value);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        /// <summary>"Запустить" in "Отправка сообщений на РВ", with as many messages a run as its box takes: the messages other
        /// tests or runs left waiting (the oldest go first) are sent and asked in the same run.</summary>
        internal static void StartSending(SendToRvDocumentForm form)
        {
            var count = Find<NumericUpDown>(form, "CountNumericUpDown");
            count.Value = count.Maximum;
            Assert.Empty(ClosingModals(() => Find<Button>(form, "StartButton").PerformClick()));
        }

        [Fact]
        public void TheStoragesRegistratorIsSentToByTheTimersOfItsSenderAndLeftFreeAfterEachRun()
        {
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var message = CreateMessage(MedicalUseInvoice());
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                var form = (SendToRvDocumentForm)null;
                try
                {
                    // Настройки › "Отправка сообщений на РВ": the storage's unsent messages; "Запустить" registers the user as the
                    // registrator's sender (StartClientThreadRVProcess), and the timers' first run, allowed (CanSendRVMessageProcess),
                    // sends the waiting messages, asks their status (their codes unknown to the registry) and then leaves the registrator free
                    // (StopClientThreadRVProcess).
                    mainForm.Commands.GetCollection("Настройки").Single(c => c.Name == "Отправка сообщений на РВ").Execute();
                    form = Assert.IsType<SendToRvDocumentForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    Assert.Contains(Find<ListView>(form, "MessagesListView").Items.Cast<ListViewItem>(), i => ((REGISTRATOR_MESSAGE)i.Tag).Equals(message));
                    StartSending(form);
                    Assert.Equal("Автоматическая отправка запущена", Find<Label>(form, "AutoStateLabel").Text);
                    var sent = MessageOf(message.ObjId.Value);
                    Assert.Equal((int)MdlpMessageStatus.ProcessedWithErrors, sent.Status.Value);
                    Assert.False(sent.SendDateTime.IsNull);

                    // The users working with registrators (ManageRVUserProcess): nobody holds it between the timers' runs.
                    int senders = -1;
                    Assert.Empty(ClosingModals(() => new Process("ManageRVUserProcess").Run(), f =>
                    {
                        var list = All(f).OfType<SendToRvManageFormForm>().SingleOrDefault();
                        if (list == null) return false;
                        senders = Find<ListView>(list, "SendersListView").Items.Count;
                        f.Close();
                        return true;
                    }));
                    Assert.Equal(0, senders);

                    Find<Button>(form, "StopButton").PerformClick();
                    Assert.Equal("Автоматическая отправка остановлена", Find<Label>(form, "AutoStateLabel").Text);
                }
                finally
                {
                    if (form != null && Find<Button>(form, "StopButton").Enabled) Find<Button>(form, "StopButton").PerformClick();
                    CloseFormsOpenedSince(before);
                }
            }
        }
    }

    /// <summary>The registrator's program, started for the tests as start.sh starts it and ended after them (one
    /// already listening on its port, as under start.sh, is used as it is).</summary>
    public sealed class RegistratorProgram : IDisposable
    {
        private readonly System.Diagnostics.Process program;

        public RegistratorProgram()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory.Replace(System.IO.Path.Combine("tests", "STOR.Tests"), System.IO.Path.Combine("stubs", "Registrator"));
            program = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(directory, "Registrator.exe") + "\"") { UseShellExecute = false });
            for (int i = 0; i < 100; i++, Thread.Sleep(200))
            {
                try { using (new TcpClient("127.0.0.1", 8092)) return; }
                catch (SocketException) { }
            }
            throw new InvalidOperationException("the registrator's program does not listen on 8092");
        }

        public void Dispose()
        {
            // Gone before the next tests' program takes the port.
            if (!program.HasExited) program.Kill();
            program.WaitForExit();
        }
    }
}
