/*
 * Drives the STOR client the way a user would, through its main form's menus, list windows and
 * data forms, then checks both what the screens show and what was stored. Each test first takes a
 * snapshot of the open forms, opens what it needs, and in finally closes its lists and every form
 * opened since that snapshot. Modal windows are handled in ClosingModals callbacks: a callback
 * recognises the window it is given, fills it (often through BeginInvoke, so a nested picker can
 * open as a modal window of its own) and answers true or false. The messages gathered must be
 * empty unless a refusal is expected. Receipts, contracts and goods keys come from InvoiceTests,
 * and stored results are read back through an Apartment rather than taken from the forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using PHARM.Entities;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Contracts (job 6), supplier applications' sums (job 12), the payment dictionaries (job 5) and the
    /// inventory count (job 13), as the user does them: from the menus, through the lists, forms and their buttons.</summary>
    public class ContractsDictionariesCountTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with the schema's entity
        /// types registered on the host's client and InvoiceTests.MainStorage as the current
        /// storage.
        /// </summary>
        public ContractsDictionariesCountTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        /// <summary>
        /// Key of the goods item that AddPosition expects the contract's goods picker to leave out;
        /// it is only looked for, never chosen.
        /// </summary>
        private static readonly Guid Syringe = new Guid("b6000000-0000-4000-8000-000000000003");

        /// <summary>
        /// Flattens a command tree depth first, each collection before its children: a root R
        /// holding A, which holds B, gives R, A, B. This lets the inventory test find a menu by
        /// name at any depth.
        /// </summary>
        private static IEnumerable<CommandCollection> AllCollections(CommandCollection c) => new[] { c }.Concat(c.Collections.SelectMany(AllCollections));

        /// <summary>"Добавить" a position in the contract's form: its form, modal; paracetamol chosen in the picker's list,
        /// amount at price typed, then OK. Gives the messages shown, whether the position's form was shown, and whether
        /// the picker offered the syringe.</summary>
        private static (List<string>, bool, bool) AddPosition(SupplierContractForm form, string amount, string price)
        {
            // syringeOffered starts true, so if the goods picker never opens, the caller's check
            // that the syringe was not offered fails instead of passing unseen. filled marks the
            // element form's first sight, and done marks that its values were typed and OK was
            // pressed.
            bool filled = false, done = false, syringeOffered = true;
            var messages = ClosingModals(() => Find<GEst.UI.DbcListView2>(form, "PreparatListView").AddObject(), window =>
            {
                // Moving to the syringe and then asking for the selection tells whether the list
                // holds it. Only after that is the cursor moved to paracetamol, so paracetamol is
                // what "Выбрать" takes; the picker counts as answered only if it closed with OK.
                if (window is GEst.UI.ListWindow goods && goods.Parameters.Entity == BILL_OF_GOODS._Entity)
                {
                    goods.List.GoToObject(BILL_OF_GOODS.GetInstance(Syringe));
                    syringeOffered = goods.List.GetSelectedObjects(false).Count > 0;
                    goods.List.GoToObject(BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol));
                    All(goods).OfType<Button>().Single(b => b.Text == "Выбрать").PerformClick();
                    return goods.DialogResult == DialogResult.OK;
                }
                // Any other window that holds no element form is answered false.
                var elementForm = window.Controls.OfType<ContractElementsForm>().SingleOrDefault();
                if (elementForm == null) return false;
                // The element form seen again: the answer is true while the typing is still
                // pending, and after that only if its window closed with OK, so an OK the form
                // refused is answered false.
                if (filled) return !done || window.DialogResult == DialogResult.OK;
                filled = true;
                // Typed after this tick: the picker's list is a modal window of its own.
                window.BeginInvoke(new Action(() =>
                {
                    // Picking with no text leads to the goods picker handled in the first branch;
                    // amount and price are typed after it has been answered.
                    Find<GEst.UI.VCLibLinkBox>(elementForm, "BillOfGoodsVCLibLinkBox").Pick(null);
                    Type(Find<GEst.UI.STORNumBox>(elementForm, "AmountSTORNumBox"), amount);
                    Type(Find<GEst.UI.STORNumBox>(elementForm, "PriceSTORNumBox"), price);
                    // done is set before OK is pressed, so when the window comes back to the
                    // callback, its DialogResult decides the answer.
                    done = true;
                    PressOk(window);
                }));
                return true;
            });
            return (messages, filled, syringeOffered);
        }

        [Fact]
        public void AContractPositionTakesItsGoodsFromThePickerAndWhatCameOfItOnAPostedReceipt()
        {
            // A receipt of 2 + 2 boxes on its own contract. It stays unposted until the second
            // half of the test, so the position's balance is at first the full 4.
            var receipt = InvoiceTests.Receipt(2, 2);
            var contract = receipt.SupplierContract;
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                // The contract's form is found as the one form not in this snapshot, and finally
                // closes only what the test opened.
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                var list = OpenList(mainForm, "Договоры");
                try
                {
                    // The contract opened from Складской учет › "Договоры".
                    list.List.GoToObject(contract);
                    // Opening the contract must raise no message box and bring up exactly one new
                    // form.
                    var open = OpenCommand(list);
                    Assert.Empty(ClosingModals(() => list.List.ExecCommand(open)));
                    var form = Assert.IsType<SupplierContractForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var shown = (SUPPLIER_CONTRACT)form.Data;

                    // "Добавить" a position: its form, modal; the goods chosen in the picker's list (goods with an
                    // active MNN: not the syringe), 4 boxes at 250, then OK.
                    var (messages, filled, syringeOffered) = AddPosition(form, "4", "250");
                    Assert.True(filled, "ContractElementsForm was not shown");
                    Assert.Empty(messages);
                    Assert.False(syringeOffered, "the picker offers goods without an MNN");
                    // 4 boxes at 250 give a sum of 4 × 250 = 1000; the package type comes out as a
                    // box, though the form was given only goods, amount and price.
                    var element = Assert.Single(shown.ContractElementss.Cast<CONTRACT_ELEMENTS>());
                    Assert.Equal(InvoiceTests.Paracetamol, element.BillOfGoods?.BillOfGoodsID.Value);
                    Assert.Equal(InvoiceTests.Box, element.PackageType?.PackageTypeID.Value);
                    Assert.Equal(1000, element.Sum.Value);
                    Assert.True(form.DoSave(), "the contract was not saved");

                    // The contract shows its positions' quantity and sum; its position's row the goods, 4 boxes at 250,
                    // all 4 still to come.
                    Assert.Equal("4", Find<GEst.UI.DbcNumBox>(form, "AmountNumBox").Text);
                    Assert.Equal("1000", Find<GEst.UI.DbcTextBox>(form, "TotalSumTextBox").Text);
                    var positions = Find<GEst.UI.DbcListView2>(form, "PreparatListView");
                    // Cells are found by the header text of their column, not by position, so
                    // reordering the columns does not break the check; a Balance of 4 is the whole
                    // amount with nothing received yet.
                    var columns = positions.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToList();
                    var shownRow = Assert.Single(positions.Items.Cast<ListViewItem>());
                    Assert.Equal(new[] { element.BillOfGoods.DisplayName, "4", "250", "1000", "4" },
                        new[] { "BillOfGoods", "Amount", "Price", "Sum", "Balance" }.Select(c => shownRow.SubItems[columns.IndexOf(c)].Text));

                    // The contract's receipt (2 + 2 boxes) posted: the position's goods came, none is left to come, and
                    // its row turns green.
                    using (TestHost.Instance.Server.Enter())
                        new Process("SpendInvoiceProcess", receipt).Run();
                    // The receipt was posted just above by running SpendInvoiceProcess inside
                    // Server.Enter(), not through the UI; the refresh makes the form show its
                    // result.
                    form.DoRefresh();
                    // The element is read again from the form's data after the refresh, not kept
                    // from before it.
                    element = (CONTRACT_ELEMENTS)((SUPPLIER_CONTRACT)form.Data).ContractElementss[0];
                    // ComeGoods is 4 = 2 + 2 boxes received, Return is 0, and Balance is 4 − 4 =
                    // 0.
                    Assert.Equal(4m, element.GetAttribute(CONTRACT_ELEMENTS.siaComeGoods));
                    Assert.Equal(0m, element.GetAttribute(CONTRACT_ELEMENTS.siaReturn));
                    Assert.Equal(0m, element.GetAttribute(CONTRACT_ELEMENTS.siaBalance));
                    var row = Assert.Single(Find<GEst.UI.DbcListView2>(form, "PreparatListView").Items.Cast<ListViewItem>());
                    Assert.Equal(System.Drawing.Color.Green, row.ForeColor);
                    Assert.Equal(new[] { "4", "0" }, new[] { "ComeGoods", "Balance" }.Select(c => row.SubItems[columns.IndexOf(c)].Text));
                }
                finally
                {
                    list.Close();
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void ANewContractWrittenWithItsFirstPositionIsStoredWithItsNumberTrimmed()
        {
            // A fresh contract, numbered with a random six-character suffix, gives an abbreviation
            // to pick; the suffix keeps numbers distinct between runs.
            var abr = InvoiceTests.Contract("ГК-" + Guid.NewGuid().ToString("N").Substring(0, 6)).SupplierContractAbr;
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                var list = OpenList(mainForm, "Договоры");
                try
                {
                    // "Новый": the number typed with trailing blanks, the abbreviation "ОМС" picked (in the list where the
                    // text names more than one); the first position's OK writes the new contract with it, then the
                    // contract's own OK.
                    Assert.Empty(ClosingModals(() => New(list)));
                    var form = Assert.IsType<SupplierContractForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var number = "D-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    // The two trailing blanks are ones the stored number must not keep.
                    Type(Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox"), number + "  ");
                    // The abbreviation's text is given to the link box. A list window that opens
                    // is answered by moving to this abbreviation and pressing "Выбрать"; any other
                    // window is answered false.
                    Assert.Empty(ClosingModals(() => Find<GEst.UI.VCLibLinkBox>(form, "AbrDbcLinkBox").Pick(abr.Abr.Value), window =>
                    {
                        if (!(window is GEst.UI.ListWindow abrs)) return false;
                        abrs.List.GoToObject(abr);
                        All(abrs).OfType<Button>().Single(b => b.Text == "Выбрать").PerformClick();
                        return true;
                    }));
                    // Only the messages are checked here, not whether the element form was shown.
                    Assert.Empty(AddPosition(form, "1", "10").Item1);
                    Assert.True(form.DoSave(), "the contract was not saved");
                    var key = ((SUPPLIER_CONTRACT)form.Data).SupplierContractID.Value;
                    // Read through a new Apartment, so this is the number as stored, not the
                    // form's object: the typed number without its two blanks.
                    Assert.Equal(number, SUPPLIER_CONTRACT.GetInstance(key, new Apartment()).Number.Value);
                }
                finally
                {
                    list.Close();
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void ASupplierApplicationShowsTheSumsOfItsItems()
        {
            // A contract with one position: paracetamol at 100 a box.
            var contract = InvoiceTests.Contract("ГК-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            // The position is made and saved in the data layer, without the contract's form: 10
            // boxes at 100, so each application item's price is 100.
            var position = (CONTRACT_ELEMENTS)contract.ContractElementss.AddNewChild();
            position.BillOfGoods = BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol, contract.Apartment);
            position.PackageType = PACKAGE_TYPE.GetInstance(InvoiceTests.Box, contract.Apartment);
            position.SupplierContractAbr = contract.SupplierContractAbr;
            position.Amount.Value = 10;
            position.Price.Value = 100;
            contract.Save();

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                var list = OpenList(mainForm, "Заявки поставщику");
                try
                {
                    // "Новый" in the list: the application's form, its number typed.
                    New(list);
                    var form = Assert.IsType<SupplierApplicationForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    // The number is set through Text, not typed.
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = "З-" + Guid.NewGuid().ToString("N").Substring(0, 6);

                    // Two items, each added in its form (modal): the contract picked by number, its position chosen in
                    // the positions' list (goods and price come from it), the amount typed, OK.
                    foreach (var amount in new[] { "2", "3" })
                    {
                        // The same handshake as in AddPosition: filled marks the item form's first
                        // sight, and done marks that contract, position and amount were entered
                        // and OK was pressed.
                        bool filled = false, done = false;
                        var messages = ClosingModals(() => Find<Button>(form, "AddButton").PerformClick(), window =>
                        {
                            // The list of contract positions: the position saved above is chosen,
                            // so the item's goods and price come from it.
                            if (window is GEst.UI.ListWindow positions && positions.Parameters.Entity == CONTRACT_ELEMENTS._Entity)
                            {
                                positions.List.GoToObject(position);
                                All(positions).OfType<Button>().Single(b => b.Text == "Выбрать").PerformClick();
                                return positions.DialogResult == DialogResult.OK;
                            }
                            var itemForm = window.Controls.OfType<SupplierApplicationItemsForm>().SingleOrDefault();
                            if (itemForm == null) return false;
                            if (filled) return !done || window.DialogResult == DialogResult.OK;
                            filled = true;
                            window.BeginInvoke(new Action(() =>
                            {
                                // The contract is picked by its number; the position's link box,
                                // picked with no text, then brings up the positions' list answered
                                // in the first branch.
                                Find<GEst.UI.VCLibLinkBox>(itemForm, "ContractVCLibLinkBox").Pick(contract.Number.Value);
                                Find<GEst.UI.LinkBox>(itemForm, "ElementsLinkBox").Pick(null);
                                Type(Find<GEst.UI.STORNumBox>(itemForm, "AmountSTORNumBox"), amount);
                                done = true;
                                PressOk(window);
                            }));
                            return true;
                        });
                        Assert.True(filled, "SupplierApplicationItemsForm was not shown");
                        Assert.Empty(messages);
                    }

                    // Saved: the items' sums (amount * price) and the application's sum and amount are shown.
                    Assert.True(form.DoSave(), "the application was not saved");
                    var items = Find<GEst.UI.VCLibListView>(form, "ItemsListView").Items.Cast<ListViewItem>();
                    // The item sums are 2 × 100 = 200 and 3 × 100 = 300, read from the fifth
                    // sub-item and sorted as text so the row order does not matter; the
                    // application holds 2 + 3 = 5 boxes for 500.
                    Assert.Equal(new[] { "200", "300" }, items.Select(i => i.SubItems[4].Text).OrderBy(t => t).ToArray());
                    Assert.Equal("500", Find<GEst.UI.DbcNumBox>(form, "SumDbcNumBox").Text);
                    Assert.Equal("5", Find<GEst.UI.DbcNumBox>(form, "AmountDbcNumBox").Text);
                }
                finally
                {
                    list.Close();
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void APaymentTypeAnAbbreviationAndAContractGroupAreCreatedFromTheirLists()
        {
            var suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            // Random.Next excludes its upper bound, so the code is a six-digit number from 100000
            // to 999998; the payment type is later read back by it.
            var code = new Random().Next(100000, 999999);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                var lists = new List<Form>();
                try
                {
                    // Справочники › Виды оплаты › "Источники финансирования", "Новый": the form opens editable (the
                    // feature EditStorDictionary is on); code and name typed, then OK.
                    var list = OpenList(mainForm, "Источники финансирования");
                    lists.Add(list);
                    New(list);
                    var paymentForm = Assert.IsType<PaymentTypeForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    Type(Find<GEst.UI.DbcNumBox>(paymentForm, "CodeDbcNumBox"), code.ToString());
                    Type(Find<GEst.UI.DbcTextBox>(paymentForm, "NameDbcTextBox"), "Бюджет " + suffix);
                    // OK is pressed on the window that holds the payment form, and no message may
                    // come of it.
                    Assert.Empty(ClosingModals(() => PressOk(FormsHost.WindowOf(paymentForm))));
                    // Read by its code through a new Apartment; IsNew being false is what the test
                    // takes as stored.
                    Assert.False(PAYMENT_TYPE.GetInstance(code, new Apartment()).IsNew, "the payment type was not saved");

                    // "Аббревиатура договора" and "Группировка договоров", "Новый": each in its form (modal), typed
                    // (the abbreviation financed by the new payment type) and made with "Создать".
                    foreach (var (caption, entity) in new[] { ("Аббревиатура договора", SUPPLIER_CONTRACT_ABR._Entity), ("Группировка договоров", SUPPLIER_CONTRACT_GROUP._Entity) })
                    {
                        // Each caption is paired with the entity whose object is read back once
                        // its form is done.
                        list = OpenList(mainForm, caption);
                        lists.Add(list);
                        bool filled = false;
                        var messages = ClosingModals(() => New(list), window =>
                        {
                            // Only an abbreviation or contract group form is handled; any other
                            // window is answered false.
                            var form = window.Controls.OfType<STORDataForm>().SingleOrDefault(f => f is SupplierContractAbrForm || f is SupplierContractGroupForm);
                            if (form == null) return false;
                            if (filled) return false; // still open after "Создать": closed, its texts told
                            filled = true;
                            var abrForm = form as SupplierContractAbrForm;
                            // The text is the caption's first three letters plus the suffix, "Абб"
                            // + suffix for the abbreviation and "Гру" + suffix for the group; the
                            // same text is later the key the object is read back by.
                            Type(Find<GEst.UI.DbcTextBox>(form, abrForm != null ? "AbrDbcTextBox" : "AliasDbcTextBox"), caption.Substring(0, 3) + suffix);
                            // Only the abbreviation has a payment type: the one made above, picked
                            // by its name.
                            if (abrForm != null)
                                Find<GEst.UI.VCLibLinkBox>(form, "PaymentTypeVCLibLinkBox").Pick("Бюджет " + suffix);
                            Find<Button>(form, "CreateButton").PerformClick();
                            return true;
                        });
                        Assert.True(filled, caption + ": no form was shown");
                        Assert.Empty(messages);
                        // Read back through Apartment.Default by the typed text. For the
                        // abbreviation, its payment type must be the one with the random code.
                        var created = Apartment.Default.GetInstance(entity, caption.Substring(0, 3) + suffix);
                        Assert.False(created.IsNew, caption + ": not saved");
                        if (created is SUPPLIER_CONTRACT_ABR abr)
                            Assert.Equal(code, abr.PaymentType?.Code.Value);
                    }
                }
                finally
                {
                    // Every list opened is kept in lists, so all of them are closed even when an
                    // assertion fails partway through.
                    foreach (var l in lists) l.Close();
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void AContractGroupWithAnEmptyNameIsRefused()
        {
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                var list = OpenList(mainForm, "Группировка договоров");
                try
                {
                    // "Новый", the name left empty, "Создать": refused with the data form's message; the form stays
                    // open (closed by the timer after the click, its texts told).
                    int step = 0;
                    // step is 0 until the form is seen, 1 while the click is pending and 2 once
                    // "Создать" has been clicked. The callback answers true until then and false
                    // afterwards, so the refused form, still open, is closed and its texts
                    // gathered.
                    var messages = ClosingModals(() => New(list), window =>
                    {
                        var form = window.Controls.OfType<SupplierContractGroupForm>().SingleOrDefault();
                        if (form == null) return false;
                        if (step == 0)
                        {
                            step = 1;
                            window.BeginInvoke(new Action(() => { Find<Button>(form, "CreateButton").PerformClick(); step = 2; }));
                        }
                        return step < 2;
                    });
                    // step 2 proves that the form was seen and the click made.
                    Assert.True(step == 2, "no form was shown");
                    // One message must carry the refusal and another the form's own texts (its
                    // "Создать" button), and none may name an exception.
                    Assert.Contains(messages, m => m.Contains("Данные не сохранены") && m.Contains("Не заполнено поле"));
                    Assert.Contains(messages, m => m.Contains("Создать"));
                    Assert.DoesNotContain(messages, m => m.Contains("Exception"));
                }
                finally
                {
                    list.Close();
                    CloseFormsOpenedSince(before);
                }
            }
        }

        /// <summary>A row of a list as the screen shows it: how many of its pixels are dark (its text drawn).</summary>
        private static int DarkPixels(ListView list, ListViewItem row)
        {
            // Pending paint messages run first, so the screen shows the row as it is drawn now.
            Application.DoEvents();
            // The row's bounds in screen coordinates, clipped to the primary screen; the row must
            // be visible there for any of its pixels to count.
            var bounds = System.Drawing.Rectangle.Intersect(list.RectangleToScreen(row.Bounds), Screen.PrimaryScreen.Bounds);
            using (var shot = new System.Drawing.Bitmap(bounds.Width, bounds.Height))
            {
                using (var g = System.Drawing.Graphics.FromImage(shot))
                    g.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
                // GetBrightness gives HSL lightness from 0 to 1, and a pixel below 0.4 counts as
                // dark, so a row drawn only in light colours gives 0.
                int dark = 0;
                for (int x = 0; x < shot.Width; x++)
                    for (int y = 0; y < shot.Height; y++)
                        if (shot.GetPixel(x, y).GetBrightness() < 0.4) dark++;
                return dark;
            }
        }

        [Fact]
        public void AnInventoryCountIsEnteredForItsElementsAndHeldIntoASurplusReceiptAndAShortageWriteOff()
        {
            // The stock: a posted receipt of 2 and 3 boxes (two remains, series S-2 and S-3) on its own contract.
            var receipt = InvoiceTests.Receipt(2, 3);
            // Posted at once: the stock the count starts from.
            using (TestHost.Instance.Server.Enter())
                new Process("SpendInvoiceProcess", receipt).Run();
            var contract = receipt.SupplierContract;

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                // list stays null until the menu opens it, hence list?.Close() in finally.
                GEst.UI.ListWindow list = null;
                try
                {
                    // Документы инвентаризации › "Открытые", "Новый": the number typed, the contract picked (the form
                    // saves the document), "Получить остатки со склада".
                    AllCollections(mainForm.Commands).Single(c => c.Name == "Документы инвентаризации").Single(c => c.Name == "Открытые").Execute();
                    // The list window is found among the application's open forms by the entity it
                    // lists.
                    list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == INVENTORY_DOCUMENT._Entity);
                    New(list);
                    var form = Assert.IsType<InventoryDocumentForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var document = (INVENTORY_DOCUMENT)form.Data;
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = "ИНВ-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    Assert.Empty(ClosingModals(() => Find<GEst.UI.VCLibLinkBox>(form, "ContractLinkBox").Pick(contract.Number.Value)));
                    Assert.Empty(ClosingModals(() => Find<Button>(form, "RemainsButton").PerformClick()));
                    var status = Find<GEst.UI.DbcComboBoxTbl>(form, "StatusComboBoxTbl");
                    Assert.Equal("Создан", status.Text);

                    // The elements' list shows its rows; each element opened from it (its activation) in
                    // InventoryElementsForm: "Добавить остатки", then counted one box short for S-2 and one over for S-3.
                    var elements = Find<GEst.UI.DbcListView2>(form, "PreparatListView");
                    // Each row's Tag holds its object: two rows, one for each remains.
                    var listed = elements.Items.Cast<ListViewItem>().Select(r => (BaseObject)r.Tag).ToList();
                    Assert.Equal(2, listed.Count);
                    foreach (var element in listed)
                    {
                        elements.SelectedObject = element;
                        // The selected row must show drawn pixels on the screen.
                        Assert.True(DarkPixels(elements, elements.SelectedItems[0]) > 0, "the element's row is not drawn");
                        // A fresh snapshot, so the element's form is the one new form after
                        // opening it.
                        var shown = FormsHost.OpenForms.Select(o => o.form).ToList();
                        Assert.Empty(ClosingModals(() => elements.OpenObject()));
                        var elementForm = Assert.IsType<InventoryElementsForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(shown)));
                        // The link label's private click handler is called through reflection, by
                        // name, with event args holding no link; if the handler is renamed,
                        // GetMethod gives null and the test fails.
                        typeof(InventoryElementsForm).GetMethod("FindRemainsLinkLabel_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(elementForm, new object[] { Find<LinkLabel>(elementForm, "FindRemainsLinkLabel"), new LinkLabelLinkClickedEventArgs(null) });
                        var grid = Find<GEst.UI.DbcDataGridView>(elementForm, "RemainsDbcDataGridView");
                        foreach (DataGridViewRow gridRow in grid.Rows)
                        {
                            var counted = (INVENTORY_ELEMENTS_REMAINS)gridRow.Tag;
                            // Column 1 holds the count. S-2 is counted 1, a box short of its 2,
                            // and the other remains 4, a box over its 3.
                            grid.CurrentCell = gridRow.Cells[1];
                            Assert.True(grid.BeginEdit(true), "the count cell cannot be edited");
                            Assert.IsType<GEst.UI.STORNumBox>(grid.EditingControl).Text = counted.Remains.Series.Value == "S-2" ? "1" : "4";
                            Assert.True(grid.EndEdit(), "the count was not taken");
                        }
                        Assert.True(elementForm.DoSave(), "the element was not saved");
                        // The element's form is closed and the document's form refreshed before
                        // the next element.
                        FormsHost.Close(elementForm, true);
                        form.DoRefresh();
                    }

                    // The form's button, twice: closed ("Закрыт"), then held ("Проведен") into a receipt of the surplus
                    // and a write-off of the shortage, one box each.
                    var hold = Find<Button>(form, "SetInventarisationButton");
                    Assert.Empty(ClosingModals(() => hold.PerformClick()));
                    Assert.Equal("Закрыт", status.Text);
                    Assert.Empty(ClosingModals(() => hold.PerformClick()));
                    Assert.Equal("Проведен", status.Text);
                    // Read through a new Apartment: the held document's invoices are one surplus
                    // receipt and one write-off, each with a single item of 1 box (4 − 3 over, 2 −
                    // 1 short).
                    var invoices = INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment()).StorageInvoices.Cast<STORAGE_INVOICE>().ToList();
                    var surplus = Assert.Single(invoices.OfType<STORAGE_INVOICE_ADD>());
                    var shortage = Assert.Single(invoices.OfType<INVOICE_WRITE_OFF>());
                    Assert.Equal(1, Assert.Single(surplus.InvoiceItems.Cast<INVOICE_ITEM>()).Amount.Value);
                    Assert.Equal(1, Assert.Single(shortage.InvoiceItems.Cast<INVOICE_ITEM>()).Amount.Value);
                }
                finally
                {
                    list?.Close();
                    CloseFormsOpenedSince(before);
                }
            }
        }
    }
}
