/*
 * Runs invoice work through the invoice forms' own controls. Lines are added, opened with Enter,
 * deleted with Delete and filled from contracts or remains; invoices are posted and cancelled with
 * their spend button. Private event handlers and the protected OnLinkClicked are invoked by
 * reflection, so each step goes through the code a click or key press reaches. Line forms and
 * message boxes are handled by ClosingModals, and each test closes the forms it opened in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Expression;
using GEst.Processes.UI;
using PHARM.Entities;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Jobs 7 to 10 as a user does them: invoice lines added, opened, deleted and filled with the invoice preview's
    /// own controls, then posted with the form's spend button.</summary>
    public class InvoiceLinesTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with the entity types
        /// registered and the main storage current.
        /// </summary>
        public InvoiceLinesTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        internal static void Click(LinkLabel link)
        {
            // A disabled link is refused, since a user could not click it; OnLinkClicked is then
            // called with the link's first link area, as a click on it would.
            Assert.True(link.Enabled, link.Name + " is disabled");
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>Runs action; the line form it opens modally is filled by fill and closed with OK; other windows
        /// (message boxes) are closed and their texts given.</summary>
        internal static List<string> WithLineForm(Action action, Action<InvoiceItemForm> fill) => ClosingModals(action, Filling(fill));

        /// <summary>
        /// Finds the named control anywhere under form and types text into it through Ui.Type.
        /// </summary>
        internal static void Type(Control form, string name, string text) => Ui.Type(Find<Control>(form, name), text);

        /// <summary>Posts (or cancels) an invoice with its form's spend button; only the button's closing message shows.</summary>
        internal static void Spend(StorageInvoiceHeaderForm form, string expected)
        {
            // The button's text tells whether pressing it posts or cancels, so the expected action
            // is checked before pressing.
            Assert.Equal(expected, Find<Button>(form, "SpendButton").Text);
            // Only the caption before the first colon is compared, and exactly one window,
            // "Обработка накладной", may appear.
            Assert.Equal(new[] { "Обработка накладной" }, PressSpend(form).Select(m => m.Split(':')[0]).ToArray());
        }

        /// <summary>The form's spend button pressed; the texts of the windows it showed.</summary>
        internal static List<string> PressSpend(StorageInvoiceHeaderForm form) =>
            ClosingModals(() => typeof(StorageInvoiceHeaderForm).GetMethod("SpendButton_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { Find<Button>(form, "SpendButton"), EventArgs.Empty }));

        /// <summary>
        /// Runs open and returns the one form it added to FormsHost, asserting its type; no new
        /// form or several new forms fail the test.
        /// </summary>
        private static T Opened<T>(Action open) where T : class
        {
            var before = FormsHost.OpenForms.Select(o => o.form).ToList();
            open();
            return Assert.IsType<T>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
        }

        /// <summary>A saved state-services contract with one position: paracetamol in boxes at 100, financed as the contract.</summary>
        internal static SUPPLIER_CONTRACT ContractWithPosition()
        {
            // The contract number carries eight GUID hex digits so each call makes a distinct
            // contract.
            var contract = InvoiceTests.Contract("ГК-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            contract.TypeOfContract.Value = 1;
            // The position is added as a child of the contract; its goods and package are looked
            // up in the contract's Apartment.
            var position = (CONTRACT_ELEMENTS)contract.ContractElementss.AddNewChild();
            position.BillOfGoods = BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol, contract.Apartment);
            position.PackageType = PACKAGE_TYPE.GetInstance(InvoiceTests.Box, contract.Apartment);
            position.SupplierContractAbr = contract.SupplierContractAbr;
            // The position holds 10 boxes at 100 each.
            position.Amount.Value = 10;
            position.Price.Value = 100;
            contract.Save();
            return contract;
        }

        [Fact]
        public void AReceiptWithLinesEnteredByHandIsPostedShownInItsListAndCancelled()
        {
            var contract = ContractWithPosition();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var invoice = STORAGE_INVOICE_ADD.GetInstance();
                    var form = Open<InvoiceAddForm>(invoice, StorageClientModule.Context);
                    var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");
                    // The contract's number is reused as the invoice number.
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = contract.Number.Value;
                    // Pick chooses the contract in the link box by its number.
                    Find<GEst.UI.VCLibLinkBox>(form, "Contract1VCLibLinkBox").Pick(contract.Number.Value);

                    // Three lines added with "Добавить" (the invoice is saved first), each given the contract's position
                    // (its goods, price and source of payment) and typed into its line form.
                    foreach (var amount in new[] { "2", "3", "7" })
                        Assert.Empty(WithLineForm(() => Click(Find<LinkLabel>(preview, "AddItemLinkLabel")), line =>
                        {
                            // The contract fill button is pressed first, then the goods are picked
                            // from the contract's positions.
                            Find<Button>(line, "GKFillButton").PerformClick();
                            Find<GEst.UI.LinkBox>(line, "ElementsLinkBox").Pick("Парацетамол");
                            Type(line, "AmountSTORNumBox", amount);
                            Type(line, "SerialTextBox", "S-" + amount);
                            Type(line, "ExpirationDateVCLibDateBox", "01.01.2030");
                        }));
                    // Adding a line saved the invoice, so it is no longer new.
                    Assert.False(invoice.IsNew);
                    // Lines are numbered 1, 2 and 3 in the order they were added.
                    Assert.Equal(new[] { 1, 2, 3 }, preview.ItemsIniList.Values.Select(i => i.OrdinalNumber).OrderBy(n => n).ToArray());

                    // The third line selected and deleted with Delete (the question answered "Да").
                    var items = Find<ListView>(preview, "ItemsView");
                    // The line with amount 7 is the third one added.
                    var third = preview.ItemsIniList.Values.Single(i => i.Amount == 7);
                    // The view is virtual, so its index is found by looking for the item whose Tag
                    // is that line.
                    items.SelectedIndices.Add(Enumerable.Range(0, items.VirtualListSize).Single(i => ((ListViewItem)items.Items[i]).Tag == third));
                    // The Delete key goes to the private KeyDown handler; the callback answers its
                    // confirmation Yes and closes it.
                    ClosingModals(() => typeof(StorageInvoicePreviewForm).GetMethod("ItemsView_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(preview, new object[] { items, new KeyEventArgs(Keys.Delete) }), f => { f.DialogResult = DialogResult.Yes; f.Close(); return true; });
                    // Only the lines of amounts 2 and 3 remain.
                    Assert.Equal(new decimal[] { 2, 3 }, preview.ItemsIniList.Values.Select(i => i.Amount).OrderBy(a => a).ToArray());

                    Spend(form, "Провести накладную");
                    // Posting makes remains for the two lines left, read back by
                    // InvoiceTests.RemainsOf.
                    Assert.Equal(new decimal[] { 40, 60 }, InvoiceTests.RemainsOf(invoice));

                    // Приход › "Проведенные": the preview under the list shows the posted invoice and opens its grouped rows.
                    mainForm.Commands.GetCollection("Складской учет").GetCollection("Накладные").GetCollection("Приход")
                        .Single(c => c.Name == "Проведенные").Execute();
                    // The "Проведенные" list is found among Application.OpenForms by entity and
                    // caption; going to the invoice fills the grouped preview under the list.
                    var list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == STORAGE_INVOICE_ADD._Entity && w.Parameters.Caption == "Проведенные");
                    list.List.GoToObject(invoice);
                    var grouped = All(list).OfType<StorageInvoiceGroupedItemForm>().Single();
                    // The grouped preview shows the posted state and two rows.
                    Assert.Equal("Проведенный", Find<Control>(grouped, "StateDbcLabel").Text);
                    var rows = Find<GEst.UI.DbcListView>(grouped, "ItemsListView");
                    Assert.Equal(2, rows.Items.Count);
                    rows.Items[0].Selected = true;
                    var shown = new List<object>();
                    // Opening the first row shows a window holding a GroupedInvoiceItemForm; the
                    // callback collects it and closes the window.
                    ClosingModals(() => rows.OpenObject(), f => { shown.AddRange(All(f).OfType<GroupedInvoiceItemForm>()); f.Close(); return true; });
                    Assert.Single(shown);

                    // Job 11: the toolbar's "Товарные запасы" (OpenRemains) lists the receipt's remains.
                    mainForm.Commands.GetCollection("ТулбарДляСклада").OfType<ProcessCommand>().Single(c => c.Name == "Товарные запасы").Execute();
                    // The toolbar command opens an OpenRemainsForm, whose single StandardListForm
                    // holds the remains rows.
                    var remains = All(FormsHost.OpenForms.Select(o => o.form).OfType<OpenRemainsForm>().Single()).OfType<GEst.UI.StandardListForm>().Single();
                    foreach (ListViewItem row in remains.ListView.Items)
                        row.Selected = true;
                    // Selecting every row lets GetSelectedObjects return all listed remains; each
                    // remains row of the invoice, found by a direct query, must be among them.
                    var listed = remains.GetSelectedObjects(false).Cast<REMAINS>().Select(r => r.PrimaryKey).ToList();
                    Assert.All(new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(invoice))).Run().Cast<REMAINS>(),
                        r => Assert.Contains(r.PrimaryKey, listed));

                    // Opened again from the list (posting closed its form) and cancelled with the same button: the remains go.
                    var open = OpenCommand(list);
                    // The same button now reads "Отменить проводку", and pressing it removes the
                    // invoice's remains.
                    Spend(Opened<InvoiceAddForm>(() => list.List.ExecCommand(open)), "Отменить проводку");
                    Assert.Empty(InvoiceTests.RemainsOf(invoice));
                }
                finally
                {
                    // Forms opened since the list was taken are closed through CloseAll.
                    CloseAll(before);
                }
            }
        }

        /// <summary>The preview's line at index opened with Enter, its line form filled by fill and closed with OK.</summary>
        internal static List<string> OpenLine(StorageInvoicePreviewForm preview, int index, Action<InvoiceItemForm> fill)
        {
            // index is the row position in ItemsView; Enter sent to the private KeyDown handler
            // opens that line's form modally, and fill edits it before OK.
            var items = Find<ListView>(preview, "ItemsView");
            items.SelectedIndices.Add(index);
            return WithLineForm(() => typeof(StorageInvoicePreviewForm).GetMethod("ItemsView_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(preview, new object[] { items, new KeyEventArgs(Keys.Return) }), fill);
        }

        [Fact]
        public void AReceiptIsFilledFromItsContractsPositionsItsLineGivenItsAmountAndListedWithItsTotals()
        {
            var contract = ContractWithPosition();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var invoice = STORAGE_INVOICE_ADD.GetInstance();
                    var form = Open<InvoiceAddForm>(invoice, StorageClientModule.Context);
                    var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = contract.Number.Value;
                    Find<GEst.UI.VCLibLinkBox>(form, "Contract1VCLibLinkBox").Pick(contract.Number.Value);
                    // With a contract picked, the fill link offers to fill from the contract.
                    var fill = Find<LinkLabel>(preview, "FillItemsLinkLabel");
                    Assert.Equal("Заполнить из договора", fill.Text);
                    // Filling shows no message and gives one paracetamol line at the contract
                    // price of 100.
                    Assert.Empty(ClosingModals(() => Click(fill)));
                    var line = Assert.Single(preview.ItemsIniList.Values);
                    Assert.Equal("Парацетамол", line.BgName);
                    Assert.Equal(100, line.Price);

                    // The line (filled with no amount) opened and given 4 boxes: its sum is 4 at the contract's 100.
                    string sumShown = null;
                    // sumShown is read inside the line form right after the amount is typed, so 4
                    // × 100 = 400 must be computed by the form before OK.
                    Assert.Empty(OpenLine(preview, 0, l => { Type(l, "AmountSTORNumBox", "4"); sumShown = Find<GEst.UI.STORNumBox>(l, "SumSTORNumBox").Text; }));
                    Assert.Equal("400", sumShown);
                    // After OK the preview's line holds the same sum, 400.
                    Assert.Equal(400, Assert.Single(preview.ItemsIniList.Values).Sum);

                    // Приход › "Непроведенные": the invoice's row shows its quantity and sum.
                    mainForm.Commands.GetCollection("Складской учет").GetCollection("Накладные").GetCollection("Приход")
                        .Single(c => c.Name == "Непроведенные").Execute();
                    var list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == STORAGE_INVOICE_ADD._Entity && w.Parameters.Caption == "Непроведенные");
                    list.List.GoToObject(invoice);
                    // Cells are read by the index of the columns whose headers are TotalAmount and
                    // TotalSum.
                    var columns = list.List.ListView.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToList();
                    // GoToObject leaves exactly this invoice's row selected.
                    var row = Assert.Single(list.List.ListView.SelectedItems.Cast<ListViewItem>());
                    Assert.Equal(new[] { "4", "400" }, new[] { "TotalAmount", "TotalSum" }.Select(c => row.SubItems[columns.IndexOf(c)].Text));
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AReceiptIsSavedWithNoNumber()
        {
            var contract = ContractWithPosition();
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var invoice = STORAGE_INVOICE_ADD.GetInstance();
                    var form = Open<InvoiceAddForm>(invoice, StorageClientModule.Context);
                    // Only the contract is picked; the number box is left empty.
                    Find<GEst.UI.VCLibLinkBox>(form, "Contract1VCLibLinkBox").Pick(contract.Number.Value);
                    var saved = false;
                    // The save must show no message and succeed, and the invoice is then no longer
                    // new.
                    Assert.Empty(ClosingModals(() => saved = form.DoSave()));
                    Assert.True(saved, "the receipt was not saved");
                    Assert.False(invoice.IsNew);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        /// <summary>A new invoice of the form's kind on the main storage, its number typed and its contract picked.</summary>
        internal static (T form, StorageInvoicePreviewForm preview) NewInvoice<T>(STORAGE_INVOICE invoice, SUPPLIER_CONTRACT contract) where T : StorageInvoiceHeaderForm
        {
            var form = Open<T>(invoice, StorageClientModule.Context);
            // A number of "Н-" and six GUID hex digits keeps each invoice distinct; the preview is
            // returned with the form for the line work.
            Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = "Н-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Find<GEst.UI.VCLibLinkBox>(form, "Contract1VCLibLinkBox").Pick(contract.Number.Value);
            return (form, Find<StorageInvoicePreviewForm>(form, "SiPreviewForm"));
        }

        /// <summary>"Заполнить из остатков", its question answered "Нет" (goods without marking).</summary>
        private static void FillFromRemains(StorageInvoicePreviewForm preview)
        {
            var fill = Find<LinkLabel>(preview, "FillItemsLinkLabel");
            Assert.Equal("Заполнить из остатков", fill.Text);
            var asked = ClosingModals(() => Click(fill));
            // Exactly one question appears, captioned "Заполнение накладной" before its first
            // colon.
            Assert.Equal("Заполнение накладной", Assert.Single(asked).Split(':')[0]);
        }

        [Fact]
        public void ATransferIsFilledFromRemainsPostedAndReceivedOnTheOtherStorage()
        {
            // A receipt is made and posted so the main storage has remains to transfer.
            var receipt = InvoiceTests.Receipt(3);
            new Process("SpendInvoiceProcess", receipt).Run();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var transfer = INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance();
                    var (form, preview) = NewInvoice<InvoiceBetweenStorageForm>(transfer, receipt.SupplierContract);
                    // The receiving storage is picked as the consumer by the name read from the
                    // second storage's record.
                    var receiverName = ((STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)TransferTests.SecondStorage)).Name.Value;
                    Find<GEst.UI.VCLibLinkBox>(form, "ConsumerVCLibLinkBox").Pick(receiverName);
                    FillFromRemains(preview);
                    var row = Assert.Single(preview.ItemsIniList.Values);
                    // Filling from remains takes the whole remaining amount, 3.
                    Assert.Equal(3, row.Amount);

                    // The line opened (Enter) and one box of the three kept.
                    Assert.Empty(OpenLine(preview, 0, line => Type(line, "AmountSTORNumBox", "1")));
                    // After the line form's OK, the preview line holds amount 1.
                    Assert.Equal(1, Assert.Single(preview.ItemsIniList.Values).Amount);

                    Spend(form, "Провести накладную");
                    // The receipt's single remains row reads 40 once the transfer is posted.
                    Assert.Equal(40, InventoryTests.RemainsOf(receipt).Single().Amount.Value);
                    // The transfer form is closed before the current storage is switched.
                    FormsHost.Close(form, true);

                    // The receiver's "Прием из другого склада": opening the transfer makes the incoming receipt.
                    TransferTests.SetCurrentStorage(TransferTests.SecondStorage);
                    // With the second storage current, its incoming list shows the transfer;
                    // opening it must show no message and open one receipt form, whose data is the
                    // new incoming receipt.
                    var list = OpenList(mainForm, "Прием из другого склада");
                    list.List.GoToObject(transfer);
                    var open = OpenCommand(list);
                    var incomingForm = Opened<InvoiceAddForm>(() => Assert.Empty(ClosingModals(() => list.List.ExecCommand(open))));
                    var incoming = (STORAGE_INVOICE_ADD)((GEst.UI.Common.IForm)incomingForm).Data;
                    Spend(incomingForm, "Провести накладную");
                    var received = InventoryTests.RemainsOf(incoming).Single();
                    // Posting the incoming receipt gives one remains row of 20, on the second
                    // storage.
                    Assert.Equal(20, received.Amount.Value);
                    Assert.Equal(TransferTests.SecondStorage, received.Storage.StorageID.Value);
                }
                finally
                {
                    CloseAll(before);
                    // Restored even on failure, for tests that do not set the storage themselves.
                    TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
                }
            }
        }

        [Fact]
        public void AWriteOffWithItsReasonIsFilledFromRemainsAndPosted()
        {
            var receipt = InvoiceTests.Receipt(2);
            new Process("SpendInvoiceProcess", receipt).Run();
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var writeOff = INVOICE_WRITE_OFF.GetInstance();
                    var (form, preview) = NewInvoice<InvoiceWriteOffForm>(writeOff, receipt.SupplierContract);
                    var reason = Find<GEst.UI.DbcComboBoxTbl>(form, "ReasonDbcComboBoxTbl");
                    // Choosing the second entry of the reason combo sets the write-off's Reason.
                    reason.SelectedIndex = 1;
                    Assert.False(writeOff.Reason.IsNull);
                    FillFromRemains(preview);
                    // The fill takes the whole remaining amount, 2.
                    Assert.Equal(2, Assert.Single(preview.ItemsIniList.Values).Amount);
                    Spend(form, "Провести накладную");
                    // Posting writes everything off, leaving 0.
                    Assert.Equal(0, InventoryTests.RemainsOf(receipt).Single().Amount.Value);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AWriteOffOfMoreThanTheRemainsIsRefusedWithTheProceduresMessage()
        {
            var receipt = InvoiceTests.Receipt(2);
            new Process("SpendInvoiceProcess", receipt).Run();
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // Filled from the remains (2 boxes), its line given 5, then "Провести накладную": the stored
                    // procedure's refusal is shown as its message alone, and nothing is written off.
                    var (form, preview) = NewInvoice<InvoiceWriteOffForm>(INVOICE_WRITE_OFF.GetInstance(), receipt.SupplierContract);
                    Find<GEst.UI.DbcComboBoxTbl>(form, "ReasonDbcComboBoxTbl").SelectedIndex = 1;
                    FillFromRemains(preview);
                    // The line is given 5, more than the 2 filled from remains.
                    Assert.Empty(OpenLine(preview, 0, line => Type(line, "AmountSTORNumBox", "5")));
                    // PressSpend is used rather than Spend because the single window shown here is
                    // the refusal, not the processing message.
                    var message = Assert.Single(PressSpend(form));
                    Assert.StartsWith("Сообщение: Недостаточно остатка", message);
                    // The window carries only the procedure's text, with no exception details.
                    Assert.DoesNotContain("Exception", message);
                    // The receipt's remains stay at 40, as before the attempt.
                    Assert.Equal(40, InventoryTests.RemainsOf(receipt).Single().Amount.Value);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void ADestructionInvoiceIsPostedAndItsActMadeFromItsButton()
        {
            var receipt = InvoiceTests.Receipt(1);
            new Process("SpendInvoiceProcess", receipt).Run();
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var invoice = INVOICE_OF_DESTRUCTION.GetInstance();
                    var (form, preview) = NewInvoice<InvoiceOfDestructionForm>(invoice, receipt.SupplierContract);
                    // The destruction storage may be one the invoice's storage supplies (the seed's "Аптечный пункт").
                    Assert.Empty(ClosingModals(() => Find<GEst.UI.VCLibLinkBox>(form, "DestructionStorageVCLibLinkBox").Pick("Аптечный пункт")));
                    Assert.Equal(TransferTests.SecondStorage, invoice.DestructionStorage?.PrimaryKey);

                    // A line added by hand gets its destruction info from the module; the line itself is filled from remains.
                    Assert.Empty(WithLineForm(() => Click(Find<LinkLabel>(preview, "AddItemLinkLabel")), line =>
                    {
                        // The new line's data already carries DestructionItemInfo when its form
                        // opens.
                        Assert.NotNull(((INVOICE_ITEM)line.Data).DestructionItemInfo);
                        Find<GEst.UI.VCLibLinkBox>(line, "BillOfGoodsVCLibLinkBox").Pick("Парацетамол");
                        Find<GEst.UI.VCLibLinkBox>(line, "ProductFormLinkBox").Pick("уп.");
                        Type(line, "AmountSTORNumBox", "1");
                        // The second entry is chosen in both destruction combos.
                        Find<GEst.UI.DbcComboBoxTbl>(line, "DestructionTypeComboBox").SelectedIndex = 1;
                        Find<GEst.UI.DbcComboBoxTbl>(line, "DestructionReasonComboBox").SelectedIndex = 1;
                    }));
                    // The added line is read by its id through a new Apartment, so the check sees
                    // a fresh read rather than the objects the forms hold.
                    var added = (INVOICE_ITEM)new Apartment().GetInstance(INVOICE_ITEM.EntityName, Assert.Single(preview.ItemsIniList.Values).InviceItemId);
                    Assert.False(added.DestructionItemInfo.DestructionType.IsNull);

                    // The line filled from remains carries its destruction info: opened (Enter), given basis and reason.
                    FillFromRemains(preview);
                    // After the fill the preview holds one line, of amount 1.
                    var filled = Assert.Single(preview.ItemsIniList.Values);
                    Assert.Equal(1, filled.Amount);
                    Assert.Empty(OpenLine(preview, 0, line =>
                    {
                        Find<GEst.UI.DbcComboBoxTbl>(line, "DestructionTypeComboBox").SelectedIndex = 1;
                        Find<GEst.UI.DbcComboBoxTbl>(line, "DestructionReasonComboBox").SelectedIndex = 2;
                    }));
                    // Read back through a new Apartment, the line's destruction info holds type 1
                    // and reason 2, the indexes chosen.
                    var info = ((INVOICE_ITEM)new Apartment().GetInstance(INVOICE_ITEM.EntityName, filled.InviceItemId)).DestructionItemInfo;
                    Assert.Equal(new[] { 1, 2 }, new[] { info.DestructionType.Value, info.DestructionReason.Value });
                    Spend(form, "Провести накладную");
                    // Posting destroys the whole remaining amount, leaving 0.
                    Assert.Equal(0, InventoryTests.RemainsOf(receipt).Single().Amount.Value);

                    // "Акт уничтожения" in the posted invoice opened again (posting closed its form): the act form opens and
                    // its act is saved with OK.
                    form = Open<InvoiceOfDestructionForm>(INVOICE_OF_DESTRUCTION.GetInstance(invoice.PrimaryKey, new Apartment()), StorageClientModule.Context);
                    var act = Find<Button>(form, "DestructionActButton");
                    // Records each act form seen, so the callback fills an act form only once; a
                    // window already seen is still reported as handled.
                    var acts = new List<ActOfDestructionForm>();
                    ClosingModals(() => typeof(InvoiceOfDestructionForm).GetMethod("DestructionActButton_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { act, EventArgs.Empty }), f =>
                    {
                        // Windows without an ActOfDestructionForm give false and are not handled
                        // here.
                        var actForm = All(f).OfType<ActOfDestructionForm>().SingleOrDefault();
                        if (actForm == null || acts.Contains(actForm)) return actForm != null;
                        acts.Add(actForm);
                        // BeginInvoke queues the filling on the window's message loop, so it runs
                        // once the act window is showing modally rather than inside this callback.
                        f.BeginInvoke(new Action(() =>
                        {
                            Type(actForm, "ActNumberDbcTextBox", "А-1");
                            Type(actForm, "ActDateVCLibDateBox", DateTime.Today.ToString("dd.MM.yyyy"));
                            Find<GEst.UI.DbcComboBoxTbl>(actForm, "DestructionMethodDbcComboBoxTbl").SelectedIndex = 1;
                            // OK saves the act and closes its window.
                            All(f).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        }));
                        return true;
                    });
                    // Exactly one act form must have appeared.
                    Assert.Single(acts);
                    // Reloaded through a new Apartment, the invoice must link its act, and the
                    // form's delete-act button must be enabled.
                    Assert.NotNull(INVOICE_OF_DESTRUCTION.GetInstance(invoice.PrimaryKey, new Apartment()).ActOfDestruction);
                    Assert.True(Find<Button>(form, "DeleteActButton").Enabled);
                }
                finally
                {
                    // Closes every form opened since the list was taken, including the reopened
                    // invoice form.
                    CloseAll(before);
                }
            }
        }
    }
}

