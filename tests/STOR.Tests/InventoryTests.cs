using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Client.Holders;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Expression;
using GEst.Processes.UI;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>
    /// Inventory (job 13) and period closing (job 14) on the main storage, as the user does them: through the
    /// client modules, their forms and the forms' buttons.
    /// </summary>
    public class InventoryTests
    {
        public InventoryTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(InvoiceTests.MainStorage));
            parameters.SendLocalParametersToServer(true);
        }

        internal static REMAINS[] RemainsOf(STORAGE_INVOICE_ADD invoice) =>
            new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(invoice)))
                .Run().Cast<REMAINS>().ToArray();

        /// <summary>The open form (non-modal) showing an object of that class, as the shell shows it.</summary>
        private static T Shown<T>(Func<T, bool> match = null) where T : class
        {
            var found = FormsHost.OpenForms.Where(o => o.form is T t && (match == null || match(t))).ToList();
            Assert.True(found.Count == 1, typeof(T).Name + ": " + found.Count + " forms open");
            Assert.True(found[0].window.Visible, typeof(T).Name + ": the window is not shown");
            return (T)found[0].form;
        }

        /// <summary>A click on an enabled, shown button (its Click handlers run).</summary>
        private static void Click(Button button)
        {
            Assert.True(button.Enabled && button.Visible, button.Name + " is not enabled or not shown");
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void HoldingACountBelowTheRestWritesTheShortageOff()
        {
            // A posted receipt of 2 boxes (40 pieces) on its own contract.
            STORAGE_INVOICE_ADD receipt;
            REMAINS remains;
            using (TestHost.Instance.Server.Enter())
            {
                receipt = InvoiceTests.Receipt(2);
                new Process("SpendInvoiceProcess", receipt).Run();
                remains = RemainsOf(receipt).Single();
                Assert.Equal(40, remains.Amount.Value);
            }
            var contract = SUPPLIER_CONTRACT.GetInstance(receipt.SupplierContract.PrimaryKey, new Apartment());

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var opened = new List<object>();
                try
                {
                    // A new document of the list "Документы инвентаризации", opened in its form: the current
                    // storage and today are filled in.
                    var document = INVENTORY_DOCUMENT.GetInstance();
                    OpenFormProcess.Run(document, false, StorageClientModule.Context);
                    var form = Shown<InventoryDocumentForm>(f => ReferenceEquals(f.Data, document));
                    opened.Add(form);
                    Assert.Equal(InvoiceTests.MainStorage, document.Storage?.StorageID.Value);
                    Assert.Equal(DateTime.Today, document.Date.Value);

                    // The number typed, the contract picked by its number (the form saves the document then).
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = "ИНВ-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    var messages = ClosingModals(() => Find<GEst.UI.VCLibLinkBox>(form, "ContractLinkBox").Pick(contract.Number.Value));
                    Assert.Empty(messages);
                    Assert.Equal(contract.PrimaryKey, document.SupplierContract?.PrimaryKey);
                    Assert.False(document.IsNew, "the document was not saved when its contract was picked");

                    // "Получить остатки со склада": the document is filled from the rest on day.
                    messages = ClosingModals(() => Click(Find<Button>(form, "RemainsButton")));
                    Assert.Empty(messages);
                    var data = (INVENTORY_DOCUMENT)form.Data;
                    var element = data.InventoryElementss.Cast<INVENTORY_ELEMENTS>().Single();
                    Assert.Equal(2, element.AccountingNumberPrice.Value);
                    Assert.Equal(2, element.ActualAmount.Value);

                    // The element opened from the document's list, in InventoryElementsForm.
                    var list = Find<GEst.UI.DbcListView2>(form, "PreparatListView");
                    list.SelectedObject = element;
                    Assert.Same(element, list.SelectedObject);
                    messages = ClosingModals(() => list.OpenObject());
                    Assert.Empty(messages);
                    var elementForm = Shown<InventoryElementsForm>();
                    opened.Add(elementForm);
                    var counted = (INVENTORY_ELEMENTS)elementForm.Data;
                    Assert.Equal(element.PrimaryKey, counted.PrimaryKey);

                    // "Добавить остатки": the remains of the element, at their rest on day (2 boxes).
                    var addRemains = Find<LinkLabel>(elementForm, "FindRemainsLinkLabel");
                    Assert.True(addRemains.Enabled && addRemains.Visible, "\"Добавить остатки\" is not offered");
                    typeof(InventoryElementsForm).GetMethod("FindRemainsLinkLabel_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(elementForm, new object[] { addRemains, new LinkLabelLinkClickedEventArgs(null) });
                    var row = counted.InventoryElementsRemainss.Cast<INVENTORY_ELEMENTS_REMAINS>().Single();
                    Assert.Equal(remains.PrimaryKey, row.Remains?.PrimaryKey);
                    Assert.Equal(2, row.Amount.Value);

                    // Counted: 1 box found instead of 2, typed into the row's "Кол-во" cell.
                    var grid = Find<GEst.UI.DbcDataGridView>(elementForm, "RemainsDbcDataGridView");
                    Assert.Equal(1, grid.Rows.Count);
                    grid.CurrentCell = grid.Rows[0].Cells[1];
                    Assert.True(grid.BeginEdit(true), "the count cell cannot be edited");
                    var box = Assert.IsType<GEst.UI.STORNumBox>(grid.EditingControl);
                    box.Text = "1";
                    Assert.True(grid.EndEdit(), "the count was not taken");
                    Assert.Equal(1, row.SpecifiedQuantity.Value);
                    Assert.Equal(1, row.Amount.Value);
                    Assert.Equal(1, counted.ActualAmount.Value);

                    // The element saved and closed, the document shown again.
                    Assert.True(elementForm.DoSave(), "the element was not saved");
                    var stored = INVENTORY_ELEMENTS.GetInstance(element.PrimaryKey, new Apartment());
                    Assert.Equal(1, stored.ActualAmount.Value);
                    Assert.Equal(1, stored.InventoryElementsRemainss.Count);
                    FormsHost.Close(elementForm, true);
                    opened.Remove(elementForm);
                    form.DoRefresh();
                    data = (INVENTORY_DOCUMENT)form.Data;
                    Assert.Equal(1, data.InventoryElementss.Cast<INVENTORY_ELEMENTS>().Single().ActualAmount.Value);

                    // The form's button, twice: Builded -> Formed, then Formed -> Held with a shortage write-off of 1 box.
                    var hold = Find<Button>(form, "SetInventarisationButton");
                    messages = ClosingModals(() => Click(hold));
                    Assert.Empty(messages);
                    Assert.Equal((int)StatesInventoryDocument.Formed, INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment()).Status.Value);
                    Assert.Equal("Провести инвентаризацию", hold.Text);
                    messages = ClosingModals(() => Click(hold));
                    Assert.Empty(messages);

                    var held = INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment());
                    Assert.Equal((int)StatesInventoryDocument.Held, held.Status.Value);
                    var writeOff = Assert.IsAssignableFrom<INVOICE_WRITE_OFF>(held.StorageInvoices.Cast<STORAGE_INVOICE>().Single());
                    Assert.Equal((int)REASON_FOR_INVOICE_WRITE_OFF.InventoryDocument, writeOff.Reason.Value);
                    var item = writeOff.InvoiceItems.Cast<INVOICE_ITEM>().Single();
                    Assert.Equal(1, item.Amount.Value);

                    // Posting the write-off takes the shortage (1 box, 20 pieces) from the remains.
                    using (TestHost.Instance.Server.Enter())
                        new Process("SpendInvoiceProcess", writeOff).Run();
                    Assert.Equal(20, REMAINS.GetInstance(remains.PrimaryKey, new Apartment()).Amount.Value);
                }
                finally
                {
                    foreach (var f in opened)
                        if (FormsHost.OpenForms.Any(o => ReferenceEquals(o.form, f)))
                            FormsHost.Close(f, true);
                }
            }
        }

        [Fact]
        public void AnInventoryDocumentListsItsElementsWithTheirSumsAndOpensOneRightAfterTheFill()
        {
            // A posted receipt of 2 and 3 boxes at 100 on its own contract.
            var receipt = InvoiceTests.Receipt(2, 3);
            using (TestHost.Instance.Server.Enter())
                new Process("SpendInvoiceProcess", receipt).Run();
            var contract = SUPPLIER_CONTRACT.GetInstance(receipt.SupplierContract.PrimaryKey, new Apartment());

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // A new document: its number typed, its contract picked, "Получить остатки со склада".
                    var form = Open<InventoryDocumentForm>(INVENTORY_DOCUMENT.GetInstance(), StorageClientModule.Context);
                    Type(Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox"), "ИНВ-" + Guid.NewGuid().ToString("N").Substring(0, 6));
                    Assert.Empty(ClosingModals(() => Find<GEst.UI.VCLibLinkBox>(form, "ContractLinkBox").Pick(contract.Number.Value)));
                    Assert.Empty(ClosingModals(() => Click(Find<Button>(form, "RemainsButton"))));

                    // The elements' rows show the goods, series, counts, price and sum; the document its sum.
                    var list = Find<GEst.UI.DbcListView2>(form, "PreparatListView");
                    var columns = list.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToList();
                    string Cell(ListViewItem item, string column) => item.SubItems[columns.IndexOf(column)].Text;
                    Assert.Equal(2, list.Items.Count);
                    var row = list.Items.Cast<ListViewItem>().Single(i => Cell(i, "Series") == "S-3");
                    Assert.Equal(InvoiceTests.Paracetamol, ((INVENTORY_ELEMENTS)row.Tag).BillOfGoods.BillOfGoodsID.Value);
                    Assert.Equal(((INVENTORY_ELEMENTS)row.Tag).BillOfGoods.DisplayName, Cell(row, "BillOfGoods"));
                    Assert.Equal(new[] { "3", "3", "100", "300" }, new[] { "AccountingNumberPrice", "ActualAmount", "Price", "Sum" }.Select(c => Cell(row, c)));
                    Assert.Equal("500", Find<GEst.UI.STORNumBox>(form, "SumSTORNumBox").Text);

                    // That row chosen and activated at once: its element in InventoryElementsForm.
                    row.Selected = true;
                    var shown = FormsHost.OpenForms.Select(o => o.form).ToList();
                    Assert.Empty(ClosingModals(() => typeof(ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty })));
                    var elementForm = Assert.IsType<InventoryElementsForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(shown)));
                    Assert.Equal(((BaseObject)row.Tag).PrimaryKey, ((BaseObject)elementForm.Data).PrimaryKey);
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void APlusScanDeletedFromAMarkedLineIsRecordedWhenScannedAgain()
        {
            // Two posted boxes of one series, one with a pack code; then marking on the storage.
            string Code(string s) => "04607001234562STOR" + s + Guid.NewGuid().ToString("N").Substring(0, 8);
            var receipt = InvoiceTests.Receipt(1, 1);
            var pack = receipt.InvoiceItems.Cast<INVOICE_ITEM>().First().GTINSerialNumber.Value = Code("X");
            receipt.Save();
            using (TestHost.Instance.Server.Enter())
                new Process("SpendInvoiceProcess", receipt).Run();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    MarkDocumentsTests.SetMark(true);
                    // A document on the contract and "ОМС", filled (1 box counted, the pack to scan); its line opened on
                    // "Маркированный товар", codes typed by hand and found; rows selected and deleted with Delete.
                    var form = Open<InventoryDocumentForm>(INVENTORY_DOCUMENT.GetInstance(), StorageClientModule.Context);
                    Type(Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox"), "ИНВ-" + Guid.NewGuid().ToString("N").Substring(0, 6));
                    Assert.Empty(ClosingModals(() => Find<GEst.UI.VCLibLinkBox>(form, "ContractLinkBox").Pick(receipt.Number.Value)));
                    Assert.Empty(ClosingModals(() => Find<GEst.UI.VCLibLinkBox>(form, "AbrDbcLinkBox").Pick("ОМС")));
                    Assert.Empty(ClosingModals(() => Click(Find<Button>(form, "RemainsButton"))));
                    var list = Find<GEst.UI.DbcListView2>(form, "PreparatListView");
                    list.SelectedObject = ((INVENTORY_DOCUMENT)form.Data).InventoryElementss.Cast<INVENTORY_ELEMENTS>().Single();
                    Assert.Empty(ClosingModals(() => list.OpenObject()));
                    var line = Shown<InventoryElementsForm>();
                    var counted = (INVENTORY_ELEMENTS)line.Data;
                    Find<TabControl>(line, "TabControl").SelectedTab = Find<TabPage>(line, "MarkTabPage");
                    Find<CheckBox>(line, "ScannerCheckBox").Checked = false;
                    var scanned = Find<ListView>(line, "ScannedItemsListView");
                    void Scan(string c) { Type(Find<TextBox>(line, "MarkTextBox"), c); Assert.Empty(ClosingModals(() => Click(Find<Button>(line, "FindButton")))); }
                    List<string> Delete(params string[] codes)
                    {
                        foreach (ListViewItem i in scanned.Items) i.Selected = codes.Contains(i.SubItems[2].Text);
                        return ClosingModals(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scanned, new object[] { new KeyEventArgs(Keys.Delete) }));
                    }

                    // An unknown code: a plus row of 1 box; deleted, then found again: recorded again.
                    var code = Code("Y");
                    Scan(code);
                    Assert.Empty(Delete(code));
                    Assert.Equal(1, counted.ActualAmount.Value);
                    Scan(code);
                    Assert.Single(scanned.Items.Cast<ListViewItem>(), i => i.SubItems[2].Text == code);
                    Assert.Equal(2, counted.ActualAmount.Value);
                    // The pack found (its row now after the plus row): deleting both is refused, the total kept.
                    Scan(pack);
                    Assert.Contains("Удаление разрешено только", Assert.Single(Delete(code, pack)));
                    Assert.Equal(3, counted.ActualAmount.Value);
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                    MarkDocumentsTests.SetMark(false);
                }
            }
        }

        [Fact]
        public void ClosingAPeriodFromTheToolbarSavesItWithItsCreateDate()
        {
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                // "Закрытие периода" on the storage toolbar (ClosePeriod): a new PERIOD_CLOSING in PeriodClosingForm,
                // shown modally; the dates are typed and the window's OK pressed (the timer does it inside the dialog).
                var command = mainForm.ToolBars.Values.SelectMany(b => b.Items.OfType<ToolStripButton>())
                    .Single(i => i.Text == "Закрытие периода");
                PERIOD_CLOSING period = null;
                bool filled = false;
                var messages = ClosingModals(() => command.PerformClick(), window =>
                {
                    var closingForm = window.Controls.OfType<PeriodClosingForm>().SingleOrDefault();
                    if (closingForm == null) return false;
                    // Once filled, the window is left to close with OK; still open otherwise (not saved), it is cancelled.
                    if (filled) return window.DialogResult == DialogResult.OK;
                    filled = true;
                    period = (PERIOD_CLOSING)closingForm.Data;
                    Find<GEst.UI.VCLibDateBox>(closingForm, "CloseDateBox").Text = "31.01.2026";
                    Find<GEst.UI.VCLibDateBox>(closingForm, "ActualDateBox").Text = "20.01.2026";
                    window.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == "OK").PerformClick();
                    return true;
                });
                Assert.True(filled, "PeriodClosingForm was not shown");
                Assert.Empty(messages);
                Assert.NotNull(period);
                Assert.Equal(InvoiceTests.MainStorage, period.Storage?.StorageID.Value);
                Assert.False(period.IsNew, "the period closing was not saved");

                var saved = PERIOD_CLOSING.GetInstance(period.PrimaryKey, new Apartment());
                Assert.Equal(DateTime.Today, saved.CreateDate.Value);
                Assert.Equal(new DateTime(2026, 1, 31), saved.CloseDate.Value);
                Assert.Equal(new DateTime(2026, 1, 20), saved.ActualDate.Value);
                Assert.Equal("admin", saved.Users.UserName.Value);
                Assert.Equal(InvoiceTests.MainStorage, saved.Storage.StorageID.Value);
            }
        }
    }
}
