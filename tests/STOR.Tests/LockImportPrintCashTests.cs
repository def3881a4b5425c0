/*
 * Drives the storage program's client the way a user would: toolbar items and command menus are
 * run, buttons are clicked, text is typed into boxes and grid cells. ClosingModals runs each
 * action with handlers for the dialogs it raises and returns message texts, which the tests mostly
 * require to be empty. Each UI test registers the object types, makes the main storage current,
 * creates the main form and lists the forms already open. Its finally block closes every form
 * opened since, so a failed assertion leaves no window behind. Data comes from the InvoiceTests
 * helpers and is read back through new Apartment instances to check what was stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Processes.UI;
using STOR.Client;
using STOR.Entities;
using GEst.Expression;
using Path = GEst.Expression.Path;
using VCLib.Client.KkmIntegration;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>As a user does them: the storage lock on its card, the import windows, printed forms, the cash
    /// desk and a storage application's grid.</summary>
    public class LockImportPrintCashTests
    {
        /// <summary>
        /// Control.OnClick is protected, so reflection calls it to fire a control's click handling
        /// on controls such as a CheckBox, which has no PerformClick.
        /// </summary>
        private static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>Answers "Да" to the question of the message box with that caption.</summary>
        private static Func<Form, bool> Yes(string caption) => window =>
        {
            if (window.Text != caption) return false;
            window.DialogResult = DialogResult.Yes;
            return true;
        };

        /// <summary>
        /// Looks the main storage up through a new Apartment on every call and gives its stored
        /// Locked flag.
        /// </summary>
        private static bool Locked() => STORAGE.GetInstance(InvoiceTests.MainStorage, new Apartment()).Locked.Value;

        [Fact]
        public void TheStorageIsLockedAndUnlockedFromItsCard()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                // Forms open before the test; a form opened by a click is later found as the
                // single one missing from this list.
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    mainForm.ToolBars["ТулбарДляСклада"].Items.Cast<ToolStripItem>().Single(i => i.Text == "Склад").PerformClick();
                    // Exactly one new form must appear, and it must be the storage card.
                    var form = Assert.IsType<StorageForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var lockBox = Find<CheckBox>(form, "LockCheckBox");
                    Assert.False(Locked());

                    // Each click raises a confirmation with this caption; answering Yes applies
                    // the change, and the empty result shows that no other message came. The
                    // second click below must bring both the stored flag and the checkbox back.
                    Assert.Empty(ClosingModals(() => Click(lockBox), Yes("Изменение состояния склада!")));
                    Assert.True(Locked());
                    Assert.True(lockBox.Checked);

                    Assert.Empty(ClosingModals(() => Click(lockBox), Yes("Изменение состояния склада!")));
                    Assert.False(Locked());
                    Assert.False(lockBox.Checked);
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                    // If an assertion failed between the two clicks, the storage may still be
                    // locked; running LockStorage once more releases it.
                    if (Locked()) new Process("LockStorage", STORAGE.GetInstance(InvoiceTests.MainStorage, new Apartment())).Run();
                }
            }
        }

        [Fact]
        public void TheImportWindowsCloseWithOKAndCancel()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The contracts window is closed with OK and the invoices window with
                    // "Отмена"; in both cases the window must be disposed and no new form left
                    // open.
                    foreach (var (menu, button) in new[] { ("Загрузка гос. контрактов", "OK"), ("Загрузка накладных", "Отмена") })
                    {
                        mainForm.Commands.GetCollection("Импорт-Экспорт").First(c => c.Name == menu).Execute();
                        var form = Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before));
                        // The hosting window is where the buttons are searched and whose disposal
                        // is then checked.
                        var window = FormsHost.WindowOf(form);
                        Assert.Empty(ClosingModals(() => All(window).OfType<Button>().Single(b => b.Text == button).PerformClick()));
                        Assert.True(window.IsDisposed, menu + ": the window stays open after " + button);
                        Assert.Empty(FormsHost.OpenForms.Select(o => o.form).Except(before));
                    }
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void AnInventoryDocumentIsPrintedAndItsFileOpenedOrNamed()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var document = INVENTORY_DOCUMENT.GetInstance();
                    var form = Open<InventoryDocumentForm>(document, StorageClientModule.Context);
                    // A random number, so the printed text can only match this document.
                    var number = "ИНВ-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = number;
                    Assert.Empty(ClosingModals(() => All(FormsHost.WindowOf(form)).OfType<Button>().Single(b => b.Text == "Сохранить").PerformClick()));
                    // The document counts as saved once it is no longer new.
                    Assert.False(document.IsNew, "the document was not saved");

                    // The print is expected at a file in the temp directory named by the
                    // document's primary key; any earlier file is deleted first so the read shows
                    // this print only.
                    var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "InventoryDocument-" + document.PrimaryKeyAsString + ".html");
                    File.Delete(file);
                    var messages = ClosingModals(() => Click(Find<Button>(form, "PrintButton")));
                    // Decoded first, so the number's Cyrillic text matches even if the HTML writes
                    // characters as entities.
                    var printed = System.Net.WebUtility.HtmlDecode(File.ReadAllText(file));
                    Assert.Contains(number, printed);
                    // Its date written as a date.
                    Assert.Contains("<td>" + document.Date.Value.ToString("dd.MM.yyyy") + "</td>", printed);
                    // A date written with its default time part would contain "0:00:00", so its
                    // absence shows only the day was printed.
                    Assert.DoesNotContain("0:00:00", printed);
                    // Opened by the system's program for HTML files, or (where there is none) the file is named in a message.
                    Assert.True(messages.Count == 0 || messages.Single().StartsWith("Отчёт:"), string.Join("; ", messages));
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                }
            }
        }

        /// <summary>A cash register of the main storage, linked to the current post.</summary>
        private static KKM_SETTINGS Register(string name)
        {
            // A new register on the local storage with one post link to the current post.
            var register = KKM_SETTINGS.GetInstance();
            register.KkmName.Value = name;
            register.Storage = LocalConfiguration.Storage;
            var link = (KKM_POST_LINK)register.KkmPostLinks.AddNewChild();
            link.Post = LocalConfiguration.CurrentPost;
            register.Save();
            return register;
        }

        /// <summary>The register chosen in KkmSelectForm, where the payment form asks which one.</summary>
        private static Func<Form, bool> Choose(KKM_SETTINGS register) => window =>
        {
            var select = window.Controls.OfType<KkmSelectForm>().SingleOrDefault();
            if (select == null) return false;
            var list = Find<ListView>(select, "KkmListView");
            list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().Single(i => ((BaseObject)i.Tag).Equals(register)).Selected = true;
            All(window).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            return true;
        };

        [Fact]
        public void AMixedPaymentKeepsItsCashPartAndShowsItsCardPart()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // A unique name keeps this register apart from those saved by other tests and
                    // runs.
                    var register = Register("Касса 3-" + Guid.NewGuid().ToString("N").Substring(0, 6));
                    var payment = PAYMENT.GetInstance();
                    payment.StorageInvoice = InvoiceTests.Receipt(1);
                    payment.Cost.Value = 400;

                    // "Смешанная": 150 typed as the cash part; the card part follows, and the payment is saved so.
                    PaymentForm form = null;
                    // Opening the form raises the register choice, so the form is assigned inside
                    // the action passed to ClosingModals.
                    Assert.Empty(ClosingModals(() => form = Open<PaymentForm>(payment, StorageClientModule.Context), Choose(register)));
                    Click(Find<Button>(form, "MixPayButton"));
                    // With a cost of 400, typing 150 as cash leaves 400 − 150 = 250, which the
                    // card box must show.
                    Type(Find<GEst.UI.STORNumBox>(form, "CashCostSTORNumBox"), "150");
                    Assert.Equal("250", Find<GEst.UI.STORNumBox>(form, "CardMoneyNumBox").Text);
                    Assert.Empty(ClosingModals(() => All(FormsHost.WindowOf(form)).OfType<Button>().Single(b => b.Text == "Сохранить").PerformClick()));

                    // Read back through a new Apartment, so the saved type, cash part and card
                    // part are checked rather than the open form's values.
                    var stored = PAYMENT.GetInstance(payment.PrimaryKey, new Apartment());
                    Assert.Equal((int)PAYMENT.PaymentTypeRec.MixPayment, stored.PaymentType.Value);
                    Assert.Equal(150, stored.CashCost.Value);
                    Assert.Equal(250m, stored.GetAttribute(PAYMENT.siaCardMoney));
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void APaymentIsPaidWithACheckOnTheChosenRegisterAndTheShiftClosedThere()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // One suffix shared by both register names and the sale number of this run.
                    var key = Guid.NewGuid().ToString("N").Substring(0, 6);
                    // A second register on the same post makes the payment form ask which to use;
                    // this first one is never chosen.
                    Register("Касса 1-" + key);
                    var chosen = Register("Касса 2-" + key);

                    // The selling program's part: a posted sale (a write-off of one box from stock, at 150 a box)
                    // and a new payment of it, opened in its form through the module.
                    var receipt = InvoiceTests.Receipt(2);
                    new Process("SpendInvoiceProcess", receipt).Run();
                    // Posting the two-box receipt must yield exactly one remains row, which the
                    // sale writes off from.
                    var remains = new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(receipt))).Run().Cast<REMAINS>().Single();
                    var sale = INVOICE_WRITE_OFF.GetInstance();
                    sale.Number.Value = "ПР-" + key;
                    var line = (INVOICE_ITEM)sale.InvoiceItems.AddNewChild();
                    line.Amount.Value = 1;
                    line.PackageType = PHARM.Entities.PACKAGE_TYPE.GetInstance(InvoiceTests.Box, sale.Apartment);
                    // The line is filled from the remains before its amount of one box and its
                    // selling price of 150 are used to recalculate it.
                    INVOICE_ITEM.FillInvoisItem(line, remains);
                    line.Remains = remains;
                    line.SellingPrice.Value = 150;
                    line.RecalculateItem();
                    sale.Save();
                    new Process("SpendInvoiceProcess", sale).Run();

                    var payment = PAYMENT.GetInstance();
                    payment.StorageInvoice = sale;
                    // Cost 150 matches one box at the selling price of 150.
                    payment.Cost.Value = 150;

                    // Two registers: KkmSelectForm asks which one, and the second is chosen.
                    PaymentForm form = null;
                    Assert.Empty(ClosingModals(() => form = Open<PaymentForm>(payment, StorageClientModule.Context), Choose(chosen)));
                    // Choosing in KkmSelectForm must set the payment's register to the chosen one.
                    Assert.Equal(chosen.PrimaryKey, payment.KkmSettings?.PrimaryKey);

                    // "Провести оплату": saved first (asked), the check registered, the state shown as registered.
                    string shown = null;
                    // The "Оплата" question is answered Yes, so the payment is saved before
                    // sending. While the "Ответ от ккм" answer is still open, the button text and
                    // the state box text are captured, and the answer is then closed with OK.
                    var messages = ClosingModals(() => Click(Find<Button>(form, "MakePaymentButton")), window =>
                    {
                        if (window.Text == "Оплата") { window.DialogResult = DialogResult.Yes; return true; }
                        if (window.Text != "Ответ от ккм") return false;
                        shown = Find<Button>(form, "MakePaymentButton").Text + ", " + Find<Control>(form, "StateDbcComboBoxTbl").Text;
                        window.DialogResult = DialogResult.OK;
                        return true;
                    });
                    Assert.Empty(messages);
                    Assert.Equal("Обработана, Готов", shown);
                    Assert.Equal((int)PaymentStates.Completed, PAYMENT.GetInstance(payment.PrimaryKey, new Apartment()).State.Value);
                    // Asks the chosen register for the operation under the payment's id; it must
                    // hold one check with one line of quantity 1 and amount 150.
                    var check = KkmClient.GetInstance(chosen, "", "").GetStatusOperationFromKkmServer(payment.PaymentID.Value).Data.Checks.Single();
                    Assert.Equal(1, check.Registers.Single().Quantity);
                    Assert.Equal(150, check.Registers.Single().Amount);

                    // A payment whose check went out (state 1, saved before the send) but whose answer never came: its
                    // form's "Запросить статус квитанции" asks the register, which has the check, and it is registered.
                    var sent = PAYMENT.GetInstance();
                    sent.StorageInvoice = InvoiceTests.Receipt(1);
                    sent.Cost.Value = 100;
                    sent.KkmSettings = chosen;
                    sent.State.Value = 1;
                    sent.Save();
                    // The check is sent straight through KkmClient, not through the form, so the
                    // register has a check whose answer the saved state-1 payment never received.
                    KkmClient.GetInstance(chosen, "", "").SendRegisterCheckCommandToKkmServer(new PaymentInfo { IdCommand = sent.PaymentID.Value,
                        registerContainers = { new RegisterContainer { Register = new Register { Quantity = 1, Price = 100, Amount = 100 } } } });
                    // For a payment in state 1 the form's payment button turns into the status
                    // query.
                    var query = Find<Button>(Open<PaymentForm>(sent, StorageClientModule.Context), "MakePaymentButton");
                    Assert.Equal("Запросить статус квитанции", query.Text);
                    // The query must give exactly this one message and store the payment as
                    // Completed.
                    Assert.Equal("Ответ от ккм: Чек успешно зарегистрирован OK", Assert.Single(ClosingModals(() => query.PerformClick())));
                    Assert.Equal((int)PaymentStates.Completed, PAYMENT.GetInstance(sent.PrimaryKey, new Apartment()).State.Value);

                    // "Кассовые операции": the register picked in its box, today's payments of it listed, its shift closed.
                    mainForm.ToolBars["ТулбарДляКассы"].Items.Cast<ToolStripItem>().Single(i => i.Text == "Кассовые операции").PerformClick();
                    var cash = Assert.IsType<CashTransactionsForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    // The register is picked by its unique name; picking it must raise no message.
                    Assert.Empty(ClosingModals(() => Find<GEst.UI.LinkBox>(cash, "KkmLinkBox").Pick(chosen.KkmName.Value)));
                    var payments = Find<GEst.UI.StandardListForm>(cash, "PaymentsStandardListForm");
                    // After going to the first payment, it must be the only selected object in the
                    // list.
                    payments.GoToObject(payment);
                    Assert.Equal(payment.PrimaryKey, Assert.Single(payments.GetSelectedObjects(false).Cast<BaseObject>()).PrimaryKey);
                    Assert.Empty(ClosingModals(() => Click(Find<Button>(cash, "CloseShiftButton"))));
                    // The status box is read only after a refresh, so it shows the shift as
                    // closed.
                    Click(Find<Button>(cash, "RefreshButton"));
                    Assert.EndsWith("закрыта", Find<TextBox>(cash, "KkmStatusTextBox").Text);
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void APaymentInErrorIsSentAgainAndARegisteredOneIsNotChanged()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            var payment = PAYMENT.GetInstance();
            payment.StorageInvoice = InvoiceTests.Receipt(1);
            payment.Cost.Value = 100;
            payment.Save();
            // As PaymentForm writes them: an error (2), sent again (1), registered (3).
            foreach (var state in new[] { 2, 1, 3 })
            {
                payment.State.Value = state;
                payment.Save();
            }
            payment.Cost.Value = 90;
            // Once the payment is in state 3, saving a changed cost must throw with exactly this
            // message.
            var refused = Assert.Throws<VCLib.Exceptions.ClientInformationException>(() => payment.Save());
            Assert.Equal("Квитанция была уже обработана. Изменения запрещены!", refused.Message);
        }

        [Fact]
        public void IssuedQuantitiesTypedIntoAStorageApplicationsGridAreSavedEveryRowKept()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            var paymentType = TransferTests.ApplicationPaymentType();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // Two receipts on the main storage, financed as the application asks: two remains to issue from.
                    var receipts = new[] { InvoiceTests.Receipt(2), InvoiceTests.Receipt(3) };
                    foreach (var receipt in receipts)
                    {
                        // The contracts get the application's payment type, so the remains from
                        // both posted receipts qualify as sources to issue from.
                        receipt.SupplierContract.SupplierContractAbr.PaymentType = paymentType;
                        receipt.SupplierContract.SupplierContractAbr.Save();
                        new Process("SpendInvoiceProcess", receipt).Run();
                    }
                    var application = STORAGE_APPLICATION.GetInstance();
                    // The second storage asks, the main storage supplies; the status is set to
                    // Send before the save.
                    application.Storage = (STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)TransferTests.SecondStorage);
                    application.Supplier = (STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)InvoiceTests.MainStorage);
                    application.PaymentType = paymentType;
                    application.Number.Value = "З-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    var asked = (STORAGE_APPLICATION_ITEMS)application.StorageApplicationItemss.AddNewChild();
                    asked.DeclaredGoods = PHARM.Entities.BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol, asked.Apartment);
                    asked.DeclaredAmount.Value = 2;
                    asked.DeclaredPackageType = PHARM.Entities.PACKAGE_TYPE.GetInstance(InvoiceTests.Box, asked.Apartment);
                    application.Status.Value = (int)StatesStorageApp.Send;
                    application.Save();

                    // The supplier fills the issued goods and types a box into each receipt's row, then "Сохранить".
                    var form = Open<StorageApplicationForm>(application, StorageClientModule.Context);
                    // Filling must create one issued-goods row per remains, since each receipt's
                    // row is looked up with Single below.
                    Assert.Empty(ClosingModals(() => Find<Button>(form, "FillButton").PerformClick()));
                    var grid = Find<GEst.UI.DbcDataGridView>(form, "IssuedGoodsDataGrid");
                    var amount = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Кол-во").Index;
                    foreach (var receipt in receipts)
                    {
                        // Rows are matched by the receipt behind the remains held in each row's
                        // Tag.
                        var row = grid.Rows.Cast<DataGridViewRow>().Single(r => Equals(((APPLICATION_ISSUED_GOODS)r.Tag).Remains.StorageInvoiceAdd?.PrimaryKey, receipt.PrimaryKey));
                        // Moving the current cell to the next row ends the previous row's edit,
                        // while the last row's edit is still open when "Сохранить" is clicked, so
                        // the save must keep it too.
                        grid.CurrentCell = row.Cells[amount];
                        // The amount cell must be editable; the box is typed into through the
                        // editing control.
                        Assert.True(grid.BeginEdit(true));
                        grid.EditingControl.Text = "1";
                    }
                    Assert.Empty(ClosingModals(() => All(FormsHost.WindowOf(form)).OfType<Button>().Single(b => b.Text == "Сохранить").PerformClick()));

                    var stored = STORAGE_APPLICATION.GetInstance(application.PrimaryKey, new Apartment());
                    // Read back through a new Apartment: the single requested item must hold one
                    // issued row of amount 1 per receipt.
                    var issued = ((STORAGE_APPLICATION_ITEMS)stored.StorageApplicationItemss.Cast<BaseObject>().Single()).ApplicationIssuedGoodss.Cast<APPLICATION_ISSUED_GOODS>();
                    foreach (var receipt in receipts)
                        Assert.Equal(1, issued.Single(g => Equals(g.Remains.StorageInvoiceAdd?.PrimaryKey, receipt.PrimaryKey)).Amount.Value);

                    // "Обработать": the transfer takes both rows.
                    var messages = ClosingModals(() => Find<Button>(form, "ExectButton").PerformClick());
                    // Processing must give only messages starting with "Создание накладных" before
                    // the colon.
                    Assert.Equal(new[] { "Создание накладных" }, messages.Select(m => m.Split(':')[0]).ToArray());
                    // The application must get one transfer invoice carrying both issued rows.
                    var transfer = Assert.Single(STORAGE_APPLICATION.GetInstance(application.PrimaryKey, new Apartment()).StorageInvoices.Cast<STORAGE_INVOICE>());
                    Assert.Equal(2, transfer.InvoiceItems.Count);
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                }
            }
        }
    }
}
