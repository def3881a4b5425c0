/*
 * Drives the program's forms through their real menus and buttons to check registrator messages.
 * It changes a message's ID from the sending form, and creates, sends, queries and cancels a
 * write-off's message from its invoice form. It also checks that a sender removed from the list is
 * refused until it registers again. Each test records the open forms before it starts and closes
 * every form opened since in its finally block, while ClosingModals closes modal dialogs and
 * returns their texts for comparison. Messages and invoices come from RegistratorTests helpers,
 * and the constructor sets the current storage to the main storage before any test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>The rest of job 22: a registrator message's commands where the program shows them besides "Документы в РВ".</summary>
    public class RegistratorMessageTests : IClassFixture<RegistratorProgram>
    {
        public RegistratorMessageTests(RegistratorProgram registrator)
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        /// <summary>Clicks the menu item of the control's context menu, opened as a right click opens it.</summary>
        private static void ClickMenu(Control control, string item)
        {
            var menu = control.ContextMenuStrip;
            // The menu is shown first so its items behave as after a right click; closing it in
            // finally keeps it from staying open when no item, or more than one item, has the text
            // and Single throws.
            menu.Show(control, Point.Empty);
            try
            {
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
            }
            finally
            {
                menu.Close();
            }
        }

        [Fact]
        public void AMessagesIdIsChangedFromTheSendingFormsMenu()
        {
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var invoice = RegistratorTests.MedicalUseInvoice();
                var message = RegistratorTests.CreateMessage(invoice);
                // Snapshot of the open forms, so the form the command opens is found by difference
                // and everything opened later is closed by CloseFormsOpenedSince.
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // Настройки › "Отправка сообщений на РВ": the message's menu, "Изменить ID сообщения".
                    mainForm.Commands.GetCollection("Настройки").Single(c => c.Name == "Отправка сообщений на РВ").Execute();
                    // Exactly one new form must have appeared, and it must be the sending form.
                    var form = Assert.IsType<SendToRvDocumentForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var messages = Find<ListView>(form, "MessagesListView");
                    // Selects the row whose Tag equals the message just created; Single fails if
                    // the list shows it zero or several times.
                    messages.Items.Cast<ListViewItem>().Single(i => ((REGISTRATOR_MESSAGE)i.Tag).Equals(message)).Selected = true;
                    // Changing the ID must raise no modal dialog.
                    Assert.Empty(ClosingModals(() => ClickMenu(messages, "Изменить ID сообщения")));

                    var changed = RegistratorTests.MessageOf(invoice.PrimaryKey);
                    // The reloaded message must have a new request ID, and the stored request JSON
                    // must carry that same ID as a string under rvRequestId.
                    Assert.NotEqual(message.MdlpRequestId.Value, changed.MdlpRequestId.Value);
                    Assert.Equal(changed.MdlpRequestId.Value.ToString(), (string)Newtonsoft.Json.Linq.JObject.Parse(changed.Request.Value)["rvRequestId"]);
                }
                finally
                {
                    // Cancelled ("Отменить"): no draft left for a later test's send timer.
                    ClosingModals(() => new Process("UndoSendMessageToRvProcess", RegistratorTests.MessageOf(invoice.PrimaryKey)).Run());
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void AWriteOffsMessageIsCreatedSentAndCancelledFromItsInvoiceForm()
        {
            // The main storage marks its goods and writes them off through its registrator (write-off type 2), for this test.
            var storage = (STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)InvoiceTests.MainStorage);
            storage.Mark.Value = true;
            storage.WriteOffType.Value = 2;
            storage.Save();
            // A write-off with reason 1, filled in by the MarkedInvoice helper so it can be
            // marked.
            var writeOff = INVOICE_WRITE_OFF.GetInstance();
            writeOff.Reason.Value = 1;
            RegistratorTests.MarkedInvoice(writeOff);
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // "РВ" checked (the scheme of the registrator's report, 10531), the marking button makes the invoice's
                    // message and says only so.
                    var form = Open<InvoiceWriteOffForm>(writeOff, StorageClientModule.Context);
                    Find<CheckBox>(form, "RVCheckBox").Checked = true;
                    Assert.Equal(10531, writeOff.MarkSchemes.Code.Value);
                    var shown = ClosingModals(() => Find<Button>(form, "MarkButton").PerformClick());
                    // Only the text before the first colon of each shown dialog is compared, so
                    // the rest of that text may vary.
                    Assert.Equal(new[] { "Сообщение" }, shown.Select(m => m.Split(':')[0]).ToArray());
                    FormsHost.Close(form, true);

                    // Opened again: its "РВ документы" tab lists the message, sent, asked and cancelled from the tab's menu.
                    form = Open<InvoiceWriteOffForm>(BaseObject.GetInstance(INVOICE_WRITE_OFF.EntityName, writeOff.PrimaryKey), StorageClientModule.Context);
                    var messages = Find<GEst.UI.VCLibListView>(form, "RVListView");
                    messages.SelectedObject = RegistratorTests.MessageOf(writeOff.PrimaryKey);
                    Assert.Empty(ClosingModals(() => ClickMenu(messages, "Отправить")));
                    // After sending, the status is WaitingForProcessing; the status query must
                    // raise no dialog, and cancelling must raise exactly one and leave the status
                    // Cancel.
                    Assert.Equal((int)MdlpMessageStatus.WaitingForProcessing, RegistratorTests.MessageOf(writeOff.PrimaryKey).Status.Value);
                    Assert.Empty(ClosingModals(() => ClickMenu(messages, "Запросить статус")));
                    Assert.Equal("Отмена документа в РВ!", Assert.Single(ClosingModals(() => ClickMenu(messages, "Отменить"))).Split(':')[0]);
                    Assert.Equal((int)MdlpMessageStatus.Cancel, RegistratorTests.MessageOf(writeOff.PrimaryKey).Status.Value);
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                    // The marking flag and write-off type are restored even when an assertion
                    // fails, since other tests use the same seeded storage.
                    storage.Mark.Value = false;
                    storage.WriteOffType.Value = 0;
                    storage.Save();
                }
            }
        }

        [Fact]
        public void ASenderTakenOffTheListIsRefusedUntilItRegistersAgain()
        {
            // The seeded registrator, loaded in its own new Apartment.
            var registrator = WRITE_OFF_REGISTRATORS_DICTIONARY.GetInstance(RegistratorTests.SeededRegistrator, new Apartment());
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var message = RegistratorTests.CreateMessage(RegistratorTests.MedicalUseInvoice());
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                // Stays null until the sending form opens, so finally presses StopButton only when
                // the form exists and the button is enabled.
                var form = (SendToRvDocumentForm)null;
                try
                {
                    // The user holds the registrator, as during a timers' run, and is taken off the senders' list with "Удалить".
                    new Process("StartClientThreadRVProcess", registrator).Run();
                    // Collects what the manage form showed: each sender row as its first two
                    // columns joined by a comma, then the row count after Delete.
                    var senders = new System.Collections.Generic.List<string>();
                    // The callback returns false for a modal without the senders' list form, and
                    // true once it has deleted the first row and closed the form; no dialog text
                    // may be returned.
                    Assert.Empty(ClosingModals(() => new Process("ManageRVUserProcess").Run(), f =>
                    {
                        var list = All(f).OfType<SendToRvManageFormForm>().SingleOrDefault();
                        if (list == null) return false;
                        var rows = Find<ListView>(list, "SendersListView");
                        senders.AddRange(rows.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + ", " + i.SubItems[1].Text));
                        rows.Items[0].Selected = true;
                        Find<Button>(list, "DeleteButton").PerformClick();
                        senders.Add(rows.Items.Count.ToString());
                        f.Close();
                        return true;
                    }));
                    // One sender row before Delete, none after it.
                    Assert.Equal(new[] { "Регистратор выбытия, admin", "0" }, senders);
                    var canSend = new Process("CanSendRVMessageProcess", registrator);
                    // Run returns results keyed by the process; the removed user must not be
                    // allowed to send.
                    Assert.False((bool)canSend.Run()[canSend]);

                    // Настройки › "Отправка сообщений на РВ" › "Запустить": registered again, the waiting message is sent and answered (its codes unknown to the registry).
                    mainForm.Commands.GetCollection("Настройки").Single(c => c.Name == "Отправка сообщений на РВ").Execute();
                    form = Assert.IsType<SendToRvDocumentForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    RegistratorTests.StartSending(form);
                    Assert.Equal((int)MdlpMessageStatus.ProcessedWithErrors, RegistratorTests.MessageOf(message.ObjId.Value).Status.Value);
                }
                finally
                {
                    if (form != null && Find<Button>(form, "StopButton").Enabled) Find<Button>(form, "StopButton").PerformClick();
                    // Releases the registrator taken at the start in every case, so later tests do
                    // not find it held.
                    new Process("StopClientThreadRVProcess", null).Run();
                    CloseFormsOpenedSince(before);
                }
            }
        }
    }
}
