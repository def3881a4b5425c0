using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Expression;
using GEst.Processes.UI;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Drug marking documents as the storages send and get them through the marking service's stand-in
    /// (Mdlp.exe), which checks them against its registry of marked goods (its seed: packs of paracetamol owned by the
    /// seed's storages).</summary>
    public class MarkDocumentsTests : IDisposable
    {
        public MarkDocumentsTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            // The registry as its seed has it (what earlier runs' documents changed forgotten), the storages marking.
            ResetRegistry();
            SetMark(true);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        public void Dispose()
        {
            SetMark(false);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        /// <summary>The marking service's registry as its seed has it: what earlier tests' documents changed, and those it
        /// has not processed yet (it processes a document when it is first asked about), forgotten.</summary>
        internal static void ResetRegistry()
        {
            foreach (var kind in new[] { "sgtins", "containers", "documents" })
            {
                var folder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mdlp-data", kind);
                if (System.IO.Directory.Exists(folder))
                    System.IO.Directory.Delete(folder, true);
            }
        }

        internal static void SetMark(bool mark)
        {
            foreach (var id in new[] { InvoiceTests.MainStorage, TransferTests.SecondStorage })
            {
                var storage = STORAGE.GetInstance(id, new Apartment());
                storage.Mark.Value = mark;
                storage.Save();
            }
        }

        /// <summary>A pack of the marking service's seed (GTIN of paracetamol and serial STOR00000000n).</summary>
        internal static string Sgtin(int n) => "04607001234562STOR" + n.ToString("D9");

        /// <summary>The contract abbreviation "ОМС-М", financed by the payment type "ОМС (МДЛП)" (code 9004), whose source
        /// of financing in marking (MarkType) is 4.</summary>
        private static SUPPLIER_CONTRACT_ABR MarkedAbr()
        {
            var abr = SUPPLIER_CONTRACT_ABR.GetInstance("ОМС-М") ?? SUPPLIER_CONTRACT_ABR.GetInstance();
            if (abr.IsNew)
            {
                abr.Abr.Value = "ОМС-М";
                abr.PaymentType = PAYMENT_TYPE.GetInstance(9004) ?? PAYMENT_TYPE.GetInstance();
                abr.PaymentType.Code.Value = 9004;
                abr.PaymentType.Name.Value = "ОМС (МДЛП)";
                abr.PaymentType.MarkType.Value = 4;
                abr.Save();
            }
            return abr;
        }

        /// <summary>A posted receipt on the current storage of one box a code, on a contract the marking documents name
        /// (a supply contract, 1, financed as "ОМС-М": its source in marking 4).</summary>
        private static STORAGE_INVOICE_ADD Stock(params string[] sgtins)
        {
            var receipt = InvoiceTests.Receipt(sgtins.Select(s => 1m).ToArray());
            receipt.SupplierContract.ContractType.Value = 1;
            ((GEst.Common.Fields.ChoiceField)receipt.SupplierContract.Fields["MdlpPaymentType"]).Value = 4;
            receipt.SupplierContract.SupplierContractAbr = MarkedAbr();
            receipt.SupplierContract.Save();
            receipt.MarkSchemes = MARK_SCHEMES.GetInstance(601, receipt.Apartment);
            var items = receipt.InvoiceItems.Cast<INVOICE_ITEM>().ToList();
            for (int i = 0; i < sgtins.Length; i++)
            {
                items[i].GTINSerialNumber.Value = sgtins[i];
                items[i].SupplierContractAbr = receipt.SupplierContract.SupplierContractAbr;
            }
            receipt.Save();
            new Process("SpendInvoiceProcess", receipt).Run();
            return receipt;
        }

        /// <summary>Runs action, choosing the test certificate when signing in to marking asks for one and answering
        /// "Да" to a question; other windows are closed and their texts given.</summary>
        internal static List<string> Signing(Action action, Func<Form, bool> onModal = null) => ClosingModals(action, window =>
        {
            if (onModal != null && onModal(window))
                return true;
            if (window is SelectCertificateForm)
            {
                ChooseTestCertificate(window);
                return true;
            }
            if (!All(window).OfType<Button>().Any(b => b.Text == "&Да" || b.Text == "Да" || b.Text == "&Yes" || b.Text == "Yes"))
                return false;
            window.DialogResult = DialogResult.Yes;
            window.Close();
            return true;
        });

        /// <summary>The posted receipt opened again, its acceptance sent with "Подписать и отправить в МДЛП" and its status
        /// asked in the documents list: accepted (4), and pack n then the main storage's. Gives the document sent.</summary>
        private static string SendAcceptance(VCLib.Client.MainForm mainForm, STORAGE_INVOICE_ADD receipt, int n)
        {
            var form = Open<InvoiceAddForm>(STORAGE_INVOICE_ADD.GetInstance(receipt.PrimaryKey, new Apartment()), StorageClientModule.Context);
            var messages = Signing(() => Invoke(form, "MarkButton_Click"));
            Assert.True(new[] { "Сообщение" }.SequenceEqual(messages.Select(m => m.Split(':')[0])), string.Join(" | ", messages));
            var sent = STORAGE_INVOICE_ADD.GetInstance(receipt.PrimaryKey, new Apartment()).GetAttribute(STORAGE_INVOICE.sipOutMarkMessage) as MARK_MESSAGE;
            Assert.Single(FromDocumentsList(mainForm, sent, "Получить статус документа в МДЛП"));
            Assert.Equal(4, MARK_MESSAGE.GetInstance(sent.MarkMessageID.Value, new Apartment()).MarkStatus.Value);
            Assert.Contains("\"c6000000-0000-4000-8000-000000000001\"", System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mdlp-data", "sgtins", Sgtin(n) + ".json")));
            return sent.Message.Value;
        }

        /// <summary>A button's click handler of an invoice form.</summary>
        private static void Invoke(StorageInvoiceHeaderForm form, string handler) =>
            typeof(StorageInvoiceHeaderForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });

        /// <summary>The transfer of the codes' boxes from the main storage to the second one, made in its form (number,
        /// contract, which gives it its payment type; receiver; its marking scheme the receiver's on the storage card:
        /// 415), filled from the marked remains, posted and sent to marking with the form's button "Подписать и
        /// отправить в МДЛП". Gives the transfer and its outgoing document.</summary>
        private static (INVOICE_WRITE_OFF_BETWEEN_STORAGE transfer, MARK_MESSAGE sent, List<string> messages) SendTransfer(STORAGE_INVOICE_ADD receipt)
        {
            var transfer = INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance();
            var (form, preview) = InvoiceLinesTests.NewInvoice<InvoiceBetweenStorageForm>(transfer, receipt.SupplierContract);
            var receiverName = ((STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)TransferTests.SecondStorage)).Name.Value;
            Find<GEst.UI.VCLibLinkBox>(form, "ConsumerVCLibLinkBox").Pick(receiverName);
            // The scheme is the receiver's as the storage card gives it (the registrar's box set and cleared).
            var rv = Find<CheckBox>(form, "RVCheckBox");
            rv.Checked = true;
            rv.Checked = false;
            // Its source of financing in marking as the form shows it: its payment type's.
            Assert.Equal("_4", Find<Control>(form, "MdlpPayTypeTextBox").Text);
            Assert.Equal(415, transfer.MarkSchemes.Code.Value);
            // "Заполнить из остатков", marked goods ("Да").
            Assert.Empty(Signing(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "FillItemsLinkLabel"))));
            InvoiceLinesTests.Spend(form, "Провести накладную");
            // Opened again (its marking tab is there for an invoice of a marking storage).
            FormsHost.Close(form, true);
            form = Open<InvoiceBetweenStorageForm>(INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance(transfer.PrimaryKey, new Apartment()), StorageClientModule.Context);
            // The button is on the tab "МДЛП документы", not the one shown: its handler, as its click runs it.
            Assert.True(Find<Button>(form, "MarkButton").Enabled);
            var messages = Signing(() => Invoke(form, "MarkButton_Click"));
            transfer = INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance(transfer.PrimaryKey, new Apartment());
            return (transfer, transfer.GetAttribute(STORAGE_INVOICE.sipOutMarkMessage) as MARK_MESSAGE, messages);
        }

        /// <summary>The receiver (the second storage made current): toolbar "Документы МДЛП", incoming documents asked
        /// for; the transfer's notification (601) is among them. Gives the form and the notification.</summary>
        private static (DocumentsForm documents, MARK_MESSAGE notification) Receive(VCLib.Client.MainForm mainForm, INVOICE_WRITE_OFF_BETWEEN_STORAGE transfer)
        {
            TransferTests.SetCurrentStorage(TransferTests.SecondStorage);
            var documents = OpenDocuments(mainForm);
            Assert.Empty(Signing(() => Find<Button>(documents, "DocsButton").PerformClick()));
            var notification = Notification(transfer);
            Assert.Equal(601, notification.Schema.Code.Value);
            return (documents, notification);
        }

        /// <summary>Toolbar "Документы МДЛП": the documents form it opens.</summary>
        private static DocumentsForm OpenDocuments(VCLib.Client.MainForm mainForm)
        {
            mainForm.ToolBars["ТулбарДляСклада"].Items.Cast<ToolStripItem>().Single(i => i.Text == "Документы МДЛП").PerformClick();
            return FormsHost.OpenForms.Select(o => o.form).OfType<DocumentsForm>().Single();
        }

        /// <summary>The second storage's downloaded incoming copy of the transfer's document.</summary>
        private static MARK_MESSAGE Notification(INVOICE_WRITE_OFF_BETWEEN_STORAGE transfer) =>
            new Query(MARK_MESSAGE.EntityName, new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand("c6000000-0000-4000-8000-000000000002")))
                .Run().Cast<MARK_MESSAGE>().Single(m => m.MessageType.Value == 1 && m.Message.Value.Contains("<doc_num>" + transfer.Number.Value + "</doc_num>"));

        /// <summary>Складской учет › Маркировка › "Документы в МДЛП", the message in it: runs a command of its context
        /// menu, with onModal for the windows it opens; gives the other windows' texts.</summary>
        private static List<string> FromDocumentsList(VCLib.Client.MainForm mainForm, MARK_MESSAGE message, string command, Func<Form, bool> onModal = null)
        {
            mainForm.Commands.GetCollection("Складской учет").GetCollection("Маркировка").Single(c => c.Name == "Документы в МДЛП").Execute();
            var list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Last(w => w.Parameters.Caption == "Документы в МДЛП");
            // An open list is brought up as it is: read again, as F5 does.
            list.List.RefreshList(false, false);
            list.List.ListView.SelectedItems.Clear();
            list.List.GoToObject(message);
            return Signing(() => list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().Single(c => c.Name == command)), onModal);
        }

        [Fact]
        public void ATransfersMoveDocumentIsAcceptedAndArrivesAtTheOtherStorageWhichMakesItsReceiptFromIt()
        {
            var receipt = Stock(Sgtin(1));
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var (transfer, sent, messages) = SendTransfer(receipt);
                    Assert.True(new[] { "Сообщение" }.SequenceEqual(messages.Select(m => m.Split(':')[0])), string.Join(" | ", messages));
                    Assert.NotNull(sent);
                    Assert.Equal(1, sent.Status.Value);
                    // Sent with the source of financing of its payment type (no value set on the invoice itself).
                    Assert.Equal(4, sent.PaymentType.Value);
                    Assert.Contains("<source>4</source>", sent.Message.Value);

                    // The notification downloaded, opened from "Документы в МДЛП" ("Открыть документ": XmlViewForm); in
                    // DocumentsForm "Создать накладную" makes the receipt from it (the transfer's own receipt).
                    var (documents, notification) = Receive(mainForm, transfer);
                    Assert.Contains("<move_order_notification action_id=\"601\">", Assert.Single(FromDocumentsList(mainForm, notification, "Открыть документ")));
                    var list = All(documents).OfType<GEst.UI.StandardListForm>().Single();
                    list.GoToObject(notification);
                    Assert.Empty(Signing(() => Find<Button>(documents, "CreateObjButton").PerformClick()));
                    var made = INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance(transfer.PrimaryKey, new Apartment()).StorageInvoiceAdd;
                    Assert.NotNull(made);
                    Assert.Equal(TransferTests.SecondStorage, made.Storage.StorageID.Value);
                    Assert.Equal(Sgtin(1), Assert.Single(made.InvoiceItems.Cast<INVOICE_ITEM>()).GTINSerialNumber.Value);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        /// <summary>Toolbar "Документы МДЛП" asked with the form's fields: the outgoing documents from today on (those
        /// made today are dated at its midnight); the incoming ones of the sender chosen in its box, one record asked for
        /// and the rest loaded page by page (its cyclic loading), then listed up to today.</summary>
        [Fact]
        public void TheDocumentsFormAsksForTheChosenSendersDocumentsPageByPageAndListsBothDaysOfItsDates()
        {
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var transfers = new[] { 1, 2 }.Select(n => SendTransfer(Stock(Sgtin(n)))).ToList();
                    foreach (var (_, message, _) in transfers)
                        Assert.Single(FromDocumentsList(mainForm, message, "Получить статус документа в МДЛП"));
                    DocumentsForm documents = null;
                    Func<MARK_MESSAGE, bool> listed = message =>
                    {
                        var list = All(documents).OfType<GEst.UI.StandardListForm>().Single();
                        list.ClearSelection();
                        list.GoToObject(message);
                        return list.GetSelectedObjects(false).Count() == 1;
                    };

                    documents = OpenDocuments(mainForm);
                    Find<ComboBox>(documents, "RequestTypeСomboBox").SelectedIndex = 1;
                    var start = Find<DateTimePicker>(documents, "StartDateDateTimePicker");
                    start.Value = DateTime.Today;
                    start.Checked = true;
                    Signing(() => Find<Button>(documents, "DocsButton").PerformClick());
                    Assert.All(transfers, t => Assert.True(listed(t.sent)));
                    FormsHost.Close(documents, true);

                    TransferTests.SetCurrentStorage(TransferTests.SecondStorage);
                    documents = OpenDocuments(mainForm);
                    Find<GEst.UI.LinkBox>(documents, "SenderLinkBox").SelectedObject = STORAGE.GetInstance(InvoiceTests.MainStorage, new Apartment());
                    Find<TextBox>(documents, "CountNumBox").Text = "1";
                    // Shown with the administration module, which the platform's stand-in does not have.
                    Find<CheckBox>(documents, "CyclicLoadingCheckBox").Checked = true;
                    Assert.Empty(Signing(() => Find<Button>(documents, "DocsButton").PerformClick()));
                    Assert.Equal("2", Find<TextBox>(documents, "TotalRecordsTextBox").Text);
                    var notifications = transfers.Select(t => Notification(t.transfer)).ToList();
                    var end = Find<DateTimePicker>(documents, "EndDateDateTimePicker");
                    end.Value = DateTime.Now;
                    end.Checked = true;
                    Signing(() => Find<Button>(documents, "DocsButton").PerformClick());
                    Assert.All(notifications, message => Assert.True(listed(message)));
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void ADocumentWithACodeTheSenderDoesNotOwnGetsAnErrorTicketShownFromTheDocumentsListAndIsDeleted()
        {
            // The second storage's pack, wrongly on the main storage's stock.
            var receipt = Stock(Sgtin(3));
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var (transfer, sent, _) = SendTransfer(receipt);
                    Assert.Equal(1, sent.Status.Value);

                    // "Документы в МДЛП": the document's status, then its ticket.
                    Assert.StartsWith("Информация о статусе документа:", Assert.Single(FromDocumentsList(mainForm, sent, "Получить статус документа в МДЛП")));
                    var refused = MARK_MESSAGE.GetInstance(sent.MarkMessageID.Value, new Apartment());
                    // 6: FAILED_RESULT_READY ("Ошибка обработки, ответ подготовлен").
                    Assert.Equal(6, refused.MarkStatus.Value);
                    var ticket = Assert.Single(FromDocumentsList(mainForm, sent, "Получить квитанцию"));
                    Assert.Contains("<operation_result>Rejected</operation_result>", ticket);
                    Assert.Contains("<error_desc>Код принадлежит другому участнику</error_desc>", ticket);
                    Assert.Contains("<object_id>" + Sgtin(3) + "</object_id>", ticket);
                    Assert.True(refused.TiketError.Value);

                    // The message with an error ticket deleted from the transfer form (opened again) on its tab "МДЛП
                    // документы", menu "Удалить".
                    FormsHost.Close(FormsHost.OpenForms.Select(o => o.form).OfType<InvoiceBetweenStorageForm>().Single(), true);
                    var form = Open<InvoiceBetweenStorageForm>(INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance(transfer.PrimaryKey, new Apartment()), StorageClientModule.Context);
                    var documents = Find<GEst.UI.VCLibListView>(form, "MarkDocsListView");
                    var tab = (TabPage)documents.Parent;
                    ((TabControl)tab.Parent).SelectedTab = tab;
                    documents.Items.Cast<ListViewItem>().Single(i => ((BaseObject)i.Tag).PrimaryKey.Equals(sent.PrimaryKey)).Selected = true;
                    Assert.Empty(ClosingModals(() => documents.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Удалить").PerformClick()));
                    Assert.Empty(new Query(MARK_MESSAGE.EntityName, new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(sent.MarkMessageID.Value))).Run());
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void ASentDocumentCancelledBeforeTheServiceProcessedItIsNotProcessed()
        {
            var receipt = Stock(Sgtin(2));
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var (_, sent, _) = SendTransfer(receipt);
                    // The cancel the program runs when a large document's upload fails (CancelSendDocument).
                    var cancel = new Process("CancelSendDocument", sent);
                    cancel.Run();
                    Assert.Equal(3, MARK_MESSAGE.GetInstance(sent.MarkMessageID.Value, new Apartment()).Status.Value);
                    Assert.False(System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mdlp-data", "documents", sent.IdDoc.Value + ".json")));
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void TheReceiverRefusesAnIncomingMoveFromTheDocumentsListAndTheRefusalIsAccepted()
        {
            var receipt = Stock(Sgtin(5));
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var (transfer, _, _) = SendTransfer(receipt);
                    var (_, notification) = Receive(mainForm, transfer);

                    // "Документы в МДЛП": "Отказ получателя от приемки лекарственных препаратов", its reason in DeleteReasonForm.
                    var messages = FromDocumentsList(mainForm, notification, "Отказ получателя от приемки лекарственных препаратов", window =>
                    {
                        if (!(window is DeleteReasonForm reason)) return false;
                        reason.ReasonTextBox.Text = "Товар поврежден";
                        reason.DialogResult = DialogResult.OK;
                        reason.Close();
                        return true;
                    });
                    Assert.True(new[] { "Сообщение" }.SequenceEqual(messages.Select(m => m.Split(':')[0])), string.Join(" | ", messages));
                    var refusal = MARK_MESSAGE.GetInstance(notification.MarkMessageID.Value, new Apartment()).MarkMessage;
                    Assert.Equal(252, refusal.Schema.Code.Value);
                    Assert.Single(FromDocumentsList(mainForm, refusal, "Получить статус документа в МДЛП"));
                    refusal = MARK_MESSAGE.GetInstance(refusal.MarkMessageID.Value, new Apartment());
                    // 4: PROCESSED_DOCUMENT; the ticket without errors.
                    Assert.Equal(4, refusal.MarkStatus.Value);
                    Assert.False(refusal.TiketError.Value);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AReceiptTypedOnItsPrefillTabIsPostedWithScheme416AndItsAcceptanceIsAccepted()
        {
            // A supplier with its place in marking, whose packs the marking service's seed holds (21 to 23), on a supply
            // contract with a position of paracetamol, financed as "ОМС-М".
            var supplier = GOODS_SUPPLIER.GetInstance();
            supplier.Name.Value = "Поставщик " + Guid.NewGuid().ToString("N").Substring(0, 6);
            supplier.MarkID.Value = "c6000000-0000-4000-8000-0000000000a1";
            supplier.Save();
            var contract = InvoiceLinesTests.ContractWithPosition();
            contract.GoodsSupplier = supplier;
            contract.ContractType.Value = 1;
            contract.SupplierContractAbr = MarkedAbr();
            contract.Save();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var receipt = STORAGE_INVOICE_ADD.GetInstance();
                    var (form, _) = InvoiceLinesTests.NewInvoice<InvoiceAddForm>(receipt, contract);
                    // Tab "Предзаполнение": typed by hand (not "Сканер"), mode "Добавить", the packs' series and expiry, each
                    // code typed and added.
                    var prefill = Find<TabPage>(form, "HelpTabPage");
                    ((TabControl)prefill.Parent).SelectedTab = prefill;
                    Find<CheckBox>(form, "ScannerCheckBox").Checked = false;
                    Find<CheckBox>(form, "AddCheckBox").Checked = true;
                    Assert.Equal("Добавить", Find<Button>(form, "FindButton").Text);
                    Find<TextBox>(form, "SerialTextBox").Text = "S-1";
                    var expiry = Find<DateTimePicker>(form, "ExpirationDateVCLibDateBox");
                    expiry.Checked = true;
                    expiry.Value = new DateTime(2030, 1, 1);
                    foreach (var n in new[] { 21, 22, 23 })
                    {
                        Find<TextBox>(form, "MarkTextBox").Text = Sgtin(n);
                        Assert.Empty(ClosingModals(() => Find<Button>(form, "FindButton").PerformClick()));
                    }
                    // The first marked line set the scheme, which its box shows.
                    Assert.Equal("Приемка на склад (обратный порядок)", Find<GEst.UI.VCLibLinkBox>(form, "SchemaLinkBox").Text);
                    InvoiceLinesTests.Spend(form, "Провести накладную");
                    receipt = STORAGE_INVOICE_ADD.GetInstance(receipt.PrimaryKey, new Apartment());
                    Assert.Equal(416, receipt.MarkSchemes.Code.Value);
                    Assert.Equal(3, receipt.InvoiceItems.Count);

                    // Its acceptance sent with "Подписать и отправить в МДЛП" and accepted: the packs are the storage's.
                    Assert.Contains("<receive_order action_id=\"416\">", SendAcceptance(mainForm, receipt, 23));
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AReceiptMadeFromTheSuppliersNotificationIsUnpackedCheckedAndAccepted()
        {
            // A supply contract with the seed's supplier (its place in marking: the sender of the marking service's seeded
            // notification of a container of packs 24 and 25 to the main storage), its position and itself financed as
            // "ОМС-М" (source 4).
            var contract = InvoiceLinesTests.ContractWithPosition();
            contract.GoodsSupplier = GOODS_SUPPLIER.GetInstance(new Guid("c9000000-0000-4000-8000-000000000001"), contract.Apartment);
            contract.ContractType.Value = 1;
            ((GEst.Common.Fields.ChoiceField)contract.Fields["MdlpPaymentType"]).Value = 4;
            contract.SupplierContractAbr = MarkedAbr();
            contract.ContractElementss.Cast<CONTRACT_ELEMENTS>().Single().SupplierContractAbr = contract.SupplierContractAbr;
            contract.Save();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // Toolbar "Документы МДЛП", incoming documents asked for: the notification is among them; "Создать
                    // накладную" (the contract chosen in "Выберите договор") makes the receipt and opens it.
                    var documents = OpenDocuments(mainForm);
                    Assert.Empty(Signing(() => Find<Button>(documents, "DocsButton").PerformClick()));
                    var notification = new Query(MARK_MESSAGE.EntityName, new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand("c6000000-0000-4000-8000-000000000001")))
                        .Run().Cast<MARK_MESSAGE>().Single(m => m.MessageType.Value == 1 && System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mdlp-data", "documents", m.IdDoc.Value + ".json")));
                    All(documents).OfType<GEst.UI.StandardListForm>().Single().GoToObject(notification);
                    Assert.Empty(Signing(() => Find<Button>(documents, "CreateObjButton").PerformClick(), window => FormsTests.Choose(window, "Выберите договор", contract)));
                    var form = FormsHost.OpenForms.Select(o => o.form).OfType<InvoiceAddForm>().Single();
                    var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");
                    var receipt = (STORAGE_INVOICE_ADD)form.Data;
                    Assert.Equal(601, receipt.MarkSchemes.Code.Value);

                    // Tab "SSCC": the container filled in its form, its composition asked and unpacked.
                    Find<TabControl>(preview, "MainTabControl").SelectedTab = Find<TabPage>(preview, "SSCCTabPage");
                    var containers = Find<GEst.UI.VCLibListView>(preview, "SSCCPreparatListView");
                    containers.SelectedObject = containers.Items.Cast<ListViewItem>().Select(i => i.Tag).OfType<SHIPPING_CONTAINER>().Single(c => c.SSCC.Value == "146070012345600024");
                    MarkRegistryTests.FillAndUnpack(preview);
                    Assert.Equal(new[] { Sgtin(24), Sgtin(25) }, preview.ItemsIniList.Values.Select(i => i.Sgtin).OrderBy(c => c).ToArray());

                    // The lines are checked against the register (the container's composition), the container against the
                    // document it came from; the incoming marking button, the document being the receipt's, offers to open it
                    // ("Да": shown in XmlViewForm).
                    Assert.All(preview.ItemsIniList.Values, i => Assert.True(i.MarkCheck));
                    string asked = null;
                    Assert.Empty(Signing(() => Invoke(form, "IncomMarkButton_Click"), window =>
                    {
                        asked = MessageText(window) ?? asked;
                        return false;
                    }));
                    Assert.Equal("Документ уже был получен! Открыть его?", asked);
                    var viewer = FormsHost.OpenForms.Select(o => o.form).OfType<XmlViewForm>().Single();
                    Assert.Contains("<sscc>146070012345600024</sscc>", string.Join(" ", All(viewer).Select(c => c.Text)));
                    var checkedContainer = STORAGE_INVOICE_ADD.GetInstance(receipt.PrimaryKey, new Apartment()).ShippingContainers.Cast<SHIPPING_CONTAINER>().Single();
                    Assert.True(checkedContainer.MarkCheck.Value);

                    // Posted, and accepted with "Подписать и отправить в МДЛП" (701): the packs are the storage's.
                    InvoiceLinesTests.Spend(form, "Провести накладную");
                    Assert.Contains("<accept action_id=\"701\">", SendAcceptance(mainForm, receipt, 25));
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AWithdrawalOfAWriteOffIsAcceptedAndItsCodesReturnedToCirculation()
        {
            var receipt = Stock(Sgtin(1));
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The write-off made in its form (reason "Списание из клиники на исследования", scheme 552
                    // "Вывод из оборота"), filled from the marked remains, posted, and its withdrawal sent.
                    var writeOff = INVOICE_WRITE_OFF.GetInstance();
                    var (form, preview) = InvoiceLinesTests.NewInvoice<InvoiceWriteOffForm>(writeOff, receipt.SupplierContract);
                    var reason = Find<GEst.UI.DbcComboBoxTbl>(form, "ReasonDbcComboBoxTbl");
                    reason.SelectedIndex = reason.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Списание из клиники на исследования");
                    Find<GEst.UI.VCLibLinkBox>(form, "SchemaLinkBox").Pick("Вывод из оборота");
                    Assert.Equal(552, writeOff.MarkSchemes.Code.Value);
                    Assert.Empty(Signing(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "FillItemsLinkLabel"))));
                    InvoiceLinesTests.Spend(form, "Провести накладную");
                    form = Open<InvoiceWriteOffForm>(INVOICE_WRITE_OFF.GetInstance(writeOff.PrimaryKey, new Apartment()), StorageClientModule.Context);
                    var messages = Signing(() => Invoke(form, "MarkButton_Click"));
                    Assert.True(new[] { "Сообщение" }.SequenceEqual(messages.Select(m => m.Split(':')[0])), string.Join(" | ", messages));
                    var withdrawal = INVOICE_WRITE_OFF.GetInstance(writeOff.PrimaryKey, new Apartment()).GetAttribute(STORAGE_INVOICE.sipOutMarkMessage) as MARK_MESSAGE;
                    Assert.Single(FromDocumentsList(mainForm, withdrawal, "Получить статус документа в МДЛП"));
                    Assert.Equal(4, MARK_MESSAGE.GetInstance(withdrawal.MarkMessageID.Value, new Apartment()).MarkStatus.Value);
                    Assert.Contains("\"withdrawn\"", System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mdlp-data", "sgtins", Sgtin(1) + ".json")));

                    // "Отменить списание" (ReintroductionDrugProcess; offered in the list context "CancelWriteOff", which
                    // nothing opens): its withdrawal reason preset from the write-off's in SelectWithdrawalReasonForm.
                    messages = Signing(() => new Process("ReintroductionDrugProcess", withdrawal).Run(), window =>
                    {
                        var select = All(window).OfType<SelectWithdrawalReasonForm>().SingleOrDefault();
                        if (select == null) return false;
                        Assert.Equal(3, select.WithdrawalReasonComboBox.SelectedIndex);
                        PressOk(window);
                        return true;
                    });
                    Assert.True(new[] { "Сообщение" }.SequenceEqual(messages.Select(m => m.Split(':')[0])), string.Join(" | ", messages));
                    var returned = new Query(MARK_MESSAGE.EntityName, new Criterion(new Path(MARK_MESSAGE.siaObjId), new ConstOperand(writeOff.InvoiceID.Value)))
                        .Run().Cast<MARK_MESSAGE>().Single(m => m.Schema != null && m.Schema.Code.Value == 391);
                    Assert.Single(FromDocumentsList(mainForm, returned, "Получить статус документа в МДЛП"));
                    Assert.Equal(4, MARK_MESSAGE.GetInstance(returned.MarkMessageID.Value, new Apartment()).MarkStatus.Value);
                    Assert.Contains("\"in_circulation\"", System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mdlp-data", "sgtins", Sgtin(1) + ".json")));
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }
    }
}
