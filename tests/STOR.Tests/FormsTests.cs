/*
 * Drives the storage module's Windows Forms the way a user would. It clicks menu items, toolbar
 * buttons and command collections of a main form made by TestHost, then finds and checks the forms
 * and modal lists they open. Modal windows are handled through ClosingModals with a callback per
 * window, and Choose is the callback that picks an object in a modal list. Each test records the
 * forms open before it starts and closes only those added since, in finally. The current storage
 * is shared state, set through TransferTests.SetCurrentStorage or the CURRENT_STORAGE parameter
 * before a main form is created.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GEst.Client;
using GEst.Client.Holders;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Expression;
using GEst.Processes.UI;
using STOR.Client;
using PHARM.Entities;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    public class FormsTests
    {
        /// <summary>
        /// Flattens a menu item and, for drop-down items, every item below it, depth first with
        /// each parent before its children; a plain item yields only itself because the
        /// null-conditional falls back to an empty sequence.
        /// </summary>
        private static IEnumerable<ToolStripItem> MenuItems(ToolStripItem i) =>
            new[] { i }.Concat((i as ToolStripDropDownItem)?.DropDownItems.Cast<ToolStripItem>().SelectMany(MenuItems) ?? Enumerable.Empty<ToolStripItem>());

        /// <summary>
        /// Searches the whole main menu, nested drop-downs included, for the first item whose text
        /// matches exactly; First throws when no item has that text, so a renamed command fails at
        /// the lookup.
        /// </summary>
        private static ToolStripItem MenuItem(VCLib.Client.MainForm mainForm, string text) =>
            mainForm.Menu.Items.Cast<ToolStripItem>().SelectMany(MenuItems).First(i => i.Text == text);

        /// <summary>In a modal list, goes to the object and presses "Выбрать" (a list where that chooses nothing is cancelled).</summary>
        internal static bool Choose(Form window, string caption, BaseObject bo)
        {
            // Returns false for any window that is not a ListWindow or whose caption differs, so
            // only the expected picker is acted on.
            if (!(window is GEst.UI.ListWindow list) || list.Parameters.Caption != caption) return false;
            // Moves the list's selection to the object, so the button pressed next chooses it.
            list.List.GoToObject(bo);
            // Single throws if the list has no button, or more than one, with that text.
            All(list).OfType<Button>().Single(b => b.Text == "Выбрать").PerformClick();
            // Only an OK result counts as a choice; any other result is taken as cancelled and
            // gives false.
            return list.DialogResult == DialogResult.OK;
        }

        [Fact]
        public void TheStorageChosenInSettingsIsKeptForTheNextStart()
        {
            // Registers the entity classes with the client first, as every test here does, before
            // any entity instance is made or cast.
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            // Starts from the main storage so that choosing the second one is a visible change.
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            // Both storages are loaded up front: second is chosen during the test and main is
            // chosen again in finally.
            var main = (STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)InvoiceTests.MainStorage);
            var second = (STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)TransferTests.SecondStorage);
            try
            {
                using (var mainForm = TestHost.Instance.CreateMainForm())
                {
                    // Counts the rows of the storage picker when it appears; it stays 0 if no list
                    // window shows.
                    int offered = 0;
                    // The menu command opens the picker modally; the callback records its row
                    // count and then chooses the second storage in it.
                    var messages = ClosingModals(() => MenuItem(mainForm, "Установить склад").PerformClick(), window =>
                    {
                        if (window is GEst.UI.ListWindow list) offered = list.List.ListView.Items.Count;
                        return Choose(window, "Выберите склад", second);
                    });
                    // No message box may appear while the storage is chosen.
                    Assert.Empty(messages);
                    // Queries the current user's storage links directly from the database, to
                    // compare with the number of rows the picker offered.
                    var links = new Query(USER_STORAGE_LINK._Entity, new Criterion(new Path(USER_STORAGE_LINK.sipUsers), new BaseObjectOperand(LocalConfiguration.CurrentUser))).Run();
                    Assert.Equal(links.Count, offered); // the storages linked to the user
                    // The choice takes effect at once in LocalConfiguration.
                    Assert.Equal(TransferTests.SecondStorage, LocalConfiguration.Storage.StorageID.Value);
                }
                // The next start reads the choice back from the GUI settings.
                TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
                // Although the current storage was set back to main just before, the new main form
                // starts on the second storage, which shows the choice was stored and read back.
                using (var mainForm = TestHost.Instance.CreateMainForm())
                    Assert.Equal(TransferTests.SecondStorage, LocalConfiguration.Storage.StorageID.Value);
            }
            finally
            {
                // Chooses the main storage again through the same menu, so the stored choice does
                // not carry into other tests even when an assertion above fails.
                using (var mainForm = TestHost.Instance.CreateMainForm())
                    ClosingModals(() => MenuItem(mainForm, "Установить склад").PerformClick(), window => Choose(window, "Выберите склад", main));
            }
        }

        [Fact]
        public void TheToolbarOpensTheCurrentStorageAndItsInvoiceListsShowItsInvoicesOnly()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            // One receipt is made on each storage, switching the current storage in between; the
            // first belongs to the second storage, as the assertion below confirms.
            TransferTests.SetCurrentStorage(TransferTests.SecondStorage);
            var elsewhere = InvoiceTests.Receipt(1);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            var here = InvoiceTests.Receipt(1);
            Assert.Equal(TransferTests.SecondStorage, elsewhere.Storage.StorageID.Value);

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                // Declared before try so finally can close the list even when an assertion fails
                // part way.
                var list = (GEst.UI.ListWindow)null;
                // Lists the forms already open; the difference afterwards is exactly what this
                // test opened.
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The toolbar's "Склад" button must open exactly one new form, a StorageForm
                    // on the current (main) storage.
                    mainForm.ToolBars["ТулбарДляСклада"].Items.Cast<ToolStripItem>().Single(i => i.Text == "Склад").PerformClick();
                    var storageForm = Assert.IsType<StorageForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    Assert.Equal(InvoiceTests.MainStorage, ((STORAGE)storageForm.Data).StorageID.Value);

                    // Складской учет › Накладные › Приход › "Непроведенные": the receipts of the current storage.
                    mainForm.Commands.GetCollection("Складской учет").GetCollection("Накладные").GetCollection("Приход")
                        .Single(c => c.Name == "Непроведенные").Execute();
                    // The command opens a ListWindow, found among Application.OpenForms by its
                    // entity and caption.
                    list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == STORAGE_INVOICE_ADD._Entity && w.Parameters.Caption == "Непроведенные");
                    // GoToObject selects the row of an object the list contains; the main
                    // storage's receipt gives exactly one selected object with its key.
                    list.List.GoToObject(here);
                    Assert.Equal(here.PrimaryKey, Assert.Single(list.List.GetSelectedObjects(false).Cast<BaseObject>()).PrimaryKey);
                    // Cleared so the next check sees only what going to the other receipt selects.
                    list.List.ClearSelection();
                    list.List.GoToObject(elsewhere);
                    // The second storage's receipt is not in this list, so nothing ends up
                    // selected.
                    Assert.Empty(list.List.GetSelectedObjects(false));
                }
                finally
                {
                    // The list window was found through Application.OpenForms rather than
                    // FormsHost, so it is closed on its own.
                    list?.Close();
                    // ToList takes the set of new forms before any is closed, so the loop does not
                    // enumerate a collection that closing may change.
                    foreach (var form in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(form, true);
                }
            }
        }

        [Fact]
        public void AStorageEnteredFromItsListIsRefusedWithoutARequiredValueThenSavedAndListed()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var list = (GEst.UI.ListWindow)null;
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The menu opens the storages list; its context command for a new object is
                    // run as if chosen from its menu and must open one StorageForm.
                    MenuItem(mainForm, "Склады").PerformClick();
                    list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Caption == "Склады");
                    list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().First(c => c.ProcessName == ObjectCommandFactory.NewObjectProcedureName));
                    var form = Assert.IsType<StorageForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var storage = (STORAGE)form.Data;
                    // A name made unique with eight hex digits of a new GUID, so repeated runs
                    // against the same data still find exactly this row.
                    var name = "Склад " + System.Guid.NewGuid().ToString("N").Substring(0, 8);
                    All(form).Single(c => c.Name == "NameDbcTextBox").Text = name;
                    // The user who enters it is linked through the users list and its picker.
                    var users = All(form).OfType<GEst.UI.VCLibListView>().Single(c => c.Name == "UsersListView");
                    // Adding to the users list opens a user picker modally; choosing the current
                    // user must show no message and add exactly one link to the storage.
                    Assert.Empty(ClosingModals(() => users.AddObject(), window => Choose(window, "Выберите пользователя", LocalConfiguration.CurrentUser)));
                    Assert.Single(storage.UserStorageLinks);

                    // Write-off type 2 needs the registrators' dictionary: the save is refused and the user told.
                    storage.WriteOffType.Value = 2;
                    // Starts true so the assertion below passes only if DoSave actually ran and
                    // returned false.
                    bool saved = true;
                    // DoSave runs inside ClosingModals because the refusal is shown in a message
                    // box; at least one must appear.
                    Assert.NotEmpty(ClosingModals(() => saved = form.DoSave()));
                    Assert.False(saved);
                    // A refused save leaves the storage new, with nothing written.
                    Assert.True(storage.IsNew);

                    // With write-off type 0 the same form must now save.
                    storage.WriteOffType.Value = 0;
                    Assert.True(form.DoSave(), "the storage was not saved");
                    // Refreshed so the list reads its rows again after the save; the new name must
                    // then appear in some column of some row.
                    list.List.RefreshList(false, false);
                    Assert.Contains(list.List.ListView.Items.Cast<ListViewItem>(), i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(x => x.Text == name));
                }
                finally
                {
                    list?.Close();
                    foreach (var form in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(form, true);
                }
            }
        }

        [Fact]
        public void FormsWithImageListsOpenFromTheirCommands()
        {
            // Sets CURRENT_STORAGE directly in the client's parameters and sends it to the server,
            // rather than going through TransferTests.SetCurrentStorage.
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(InvoiceTests.MainStorage));
            parameters.SendLocalParametersToServer(true);

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                // Every item of the main menu and of all toolbars, with their drop-down items, so
                // each command is found wherever it sits.
                var commands = mainForm.Menu.Items.Cast<ToolStripItem>()
                    .Concat(mainForm.ToolBars.Values.SelectMany(b => b.Items.Cast<ToolStripItem>())).SelectMany(MenuItems).ToList();
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The import forms, the MDLP documents and the cash desk read their image lists from their .resx.
                    foreach (var text in new[] { "Загрузка накладных", "Загрузка гос. контрактов", "Документы МДЛП", "Кассовые операции" })
                        Assert.Empty(ClosingModals(() => commands.First(i => i.Text == text).PerformClick()));
                    // Besides showing no messages, the commands must have opened a form of each of
                    // the four types.
                    var opened = FormsHost.OpenForms.Select(o => o.form).Except(before).ToList();
                    foreach (var type in new[] { typeof(ImportInvoiceForm), typeof(ImportContractForm), typeof(DocumentsForm), typeof(CashTransactionsForm) })
                        Assert.Contains(opened, f => f.GetType() == type);
                    // Every list view among the opened forms' controls that has a small image list
                    // must hold exactly two images.
                    Assert.All(opened.OfType<Control>().SelectMany(All).OfType<ListView>().Where(l => l.SmallImageList != null),
                        l => Assert.Equal(2, l.SmallImageList.Images.Count));

                    // A stored message opens modally in XmlViewForm.
                    var schema = MARK_SCHEMES.GetInstance();
                    // The scheme is saved first so the message refers to a stored scheme.
                    schema.Save();
                    var message = MARK_MESSAGE.GetInstance();
                    message.Schema = schema;
                    message.Message.Value = "<?xml version=\"1.0\"?><documents/>";
                    // Saved so the process opens a stored message.
                    message.Save();
                    // Keeps the first XmlViewForm found in any window; the callback returns false
                    // for every window, as Choose does for windows it does not handle.
                    XmlViewForm shown = null;
                    ClosingModals(() => new Process("OpenDocumentProcess", message).Run(),
                        window => { shown = shown ?? window.Controls.OfType<XmlViewForm>().FirstOrDefault(); return false; });
                    // The process must have shown a window hosting an XmlViewForm.
                    Assert.NotNull(shown);
                }
                finally
                {
                    foreach (var form in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(form, true);
                }
            }
        }

        [Fact]
        public void StorFormsOpenFromTheirModulesShowingTheirObjectAndSave()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(InvoiceTests.MainStorage));
            parameters.SendLocalParametersToServer(true);

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                // Every opened form is added here so finally closes them all, including those
                // opened before a failing assertion.
                var opened = new List<object>();
                try
                {
                    var storage = (STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)InvoiceTests.MainStorage);
                    // Open picks the form for the object by the module context; the main storage
                    // must open in a StorageForm whose name box shows its name.
                    var storageForm = Open(storage, StorageClientModule.Context);
                    Assert.IsType<StorageForm>(storageForm);
                    Assert.Contains(All((Control)storageForm), c => c.Name == "NameDbcTextBox" && c.Text == storage.Name.Value);
                    opened.Add(storageForm);

                    var invoice = STORAGE_INVOICE_ADD.GetInstance();
                    var invoiceForm = Open(invoice, StorageClientModule.Context);
                    Assert.IsType<InvoiceAddForm>(invoiceForm);
                    opened.Add(invoiceForm);
                    // The invoice form holds a StorageInvoicePreviewForm control named
                    // SiPreviewForm, bound to the very same invoice object.
                    var preview = ((Control)invoiceForm).Controls.Find("SiPreviewForm", true).OfType<StorageInvoicePreviewForm>().SingleOrDefault();
                    Assert.NotNull(preview);
                    Assert.Same(invoice, preview.Data);

                    // A posted receipt gives the rows of the remains views (posting runs on the server side).
                    STORAGE_INVOICE_ADD receipt;
                    // The receipt variable is declared outside the block because Element below
                    // uses its contract after the server section ends.
                    using (TestHost.Instance.Server.Enter())
                    {
                        receipt = InvoiceTests.Receipt(2);
                        new Process("SpendInvoiceProcess", receipt).Run();
                    }
                    // New makes a fresh instance of an entity. Row takes the first stored row of a
                    // view, so the remains views need the posted receipt, and First throws on an
                    // empty view.
                    BaseObject New(string entity) => BaseObject.GetInstance(entity, true);
                    BaseObject Row(string entity) => new Query(entity).Run().Cast<BaseObject>().First();
                    // A contract position must belong to a contract, so each call makes a new
                    // element under the receipt's contract.
                    BaseObject Element()
                    {
                        var element = CONTRACT_ELEMENTS.GetInstance();
                        element.SupplierContract = receipt.SupplierContract;
                        return element;
                    }

                    BaseObject Defect()
                    {
                        // Made with its number by the import (the form only shows it).
                        var defect = (DEFECT_STORAGE_INVOICE)New(DEFECT_STORAGE_INVOICE.sigClassName);
                        defect.Number.Value = "Б-1";
                        return defect;
                    }

                    // Each entry pairs a way to make the object, the module context it is opened
                    // in and the expected form type; contract elements are checked in both the
                    // Contract and the storage context.
                    foreach (var (make, context, formType) in new (System.Func<BaseObject>, string, System.Type)[]
                    {
                        (() => New(SUPPLIER_CONTRACT._Entity), "Contract", typeof(SupplierContractForm)),
                        (() => New(PAYMENT_TYPE._Entity), "Contract", typeof(PaymentTypeForm)),
                        (() => New(SUPPLIER_CONTRACT_ABR._Entity), "Contract", typeof(SupplierContractAbrForm)),
                        (() => New(SUPPLIER_CONTRACT_GROUP._Entity), "Contract", typeof(SupplierContractGroupForm)),
                        (Element, "Contract", typeof(ContractElementsForm)),
                        (Element, StorageClientModule.Context, typeof(ContractElementsForm)),
                        (() => New(ISSUE_PLACE.sigClassName), StorageClientModule.Context, typeof(IssuePlaceForm)),
                        (() => New(SUPPLIER_APPLICATION.sigClassName), StorageClientModule.Context, typeof(SupplierApplicationForm)),
                        (() => New(INVOICE_WRITE_OFF_BETWEEN_STORAGE.sigClassName), StorageClientModule.Context, typeof(InvoiceBetweenStorageForm)),
                        (() => New(CONSUMER.sigClassName), StorageClientModule.Context, typeof(ConsumerForm)),
                        (() => New(SUPPLIER.sigClassName), StorageClientModule.Context, typeof(SupplierForm)),
                        (() => New(POST.sigClassName), StorageClientModule.Context, typeof(PostForm)),
                        (() => New(GOODS_SUPPLIER.sigClassName), StorageClientModule.Context, typeof(GoodsSupplierForm)),
                        (() => New(INVOICE_WRITE_OFF.sigClassName), StorageClientModule.Context, typeof(InvoiceWriteOffForm)),
                        (() => New(INVOICE_OF_DESTRUCTION.sigClassName), StorageClientModule.Context, typeof(InvoiceOfDestructionForm)),
                        (Defect, StorageClientModule.Context, typeof(DefectStorageInvoiceForm)),
                        (() => New(STORAGE_APPLICATION.sigClassName), StorageClientModule.Context, typeof(StorageApplicationForm)),
                        (() => New(SUPPLIER_APPLICATION_ITEMS.sigClassName), StorageClientModule.Context, typeof(SupplierApplicationItemsForm)),
                        (() => New(INVENTORY_DOCUMENT.sigClassName), StorageClientModule.Context, typeof(InventoryDocumentForm)),
                        (() => New(KKM_SETTINGS.sigClassName), StorageClientModule.Context, typeof(KkmSettingsForm)),
                        (() => Row(REMAINS.sigClassName), StorageClientModule.Context, typeof(RemainsForm)),
                        (() => Row(GROUPED_REMAINS.sigClassName), StorageClientModule.Context, typeof(GroupedRemainsForm)),
                        (() => Row(STORAGE_REST_ON_DAY.sigClassName), StorageClientModule.Context, typeof(StorageRestOnDayForm)),
                        (() => Row(GROUPED_INVOICE_ITEM.sigClassName), StorageClientModule.Context, typeof(GroupedInvoiceItemForm)),
                        (() => New(ACCOUNTING_SYSTEM._Entity), "Mark", typeof(AccountingSystemForm)),
                        (() => New(WRITE_OFF_REGISTRATORS_DICTIONARY._Entity), "Mark", typeof(WriteOffRegistratorsDictionaryForm)),
                    })
                    {
                        // make is called per entry, so every form gets its own object.
                        var form = Open(make(), context);
                        opened.Add(form);
                        Assert.IsType(formType, form);
                        // What the user enters before saving: a new invoice's or contract's number, a dictionary's name (its
                        // key), an application's declared goods.
                        var number = All((Control)form).FirstOrDefault(c => c.Name == "NumberDbcTextBox" || c.Name == "AbrDbcTextBox" || c.Name == "AliasDbcTextBox");
                        // Only an empty box is filled, with six GUID hex digits so repeated runs
                        // do not collide on a number or name; forms with none of those boxes are
                        // saved as opened.
                        if (number != null && number.Text == "") number.Text = "Т-" + System.Guid.NewGuid().ToString("N").Substring(0, 6);
                        // A storage application needs a line with declared goods, amount and
                        // package before it saves; the line is added to the object's children
                        // directly, not through the form.
                        if (form is StorageApplicationForm)
                        {
                            var item = (STORAGE_APPLICATION_ITEMS)((STORAGE_APPLICATION)((GEst.UI.Common.IForm)form).Data).StorageApplicationItemss.AddNewChild();
                            item.DeclaredGoods = BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol, item.Apartment);
                            item.DeclaredAmount.Value = 1;
                            item.DeclaredPackageType = PACKAGE_TYPE.GetInstance(InvoiceTests.Box, item.Apartment);
                        }
                        bool formSaved = false;
                        // The texts of the windows shown are collected so a failed save reports
                        // why in the assertion message.
                        var told = ClosingModals(() => formSaved = ((VCLib.Client.VCLibDataForm)form).DoSave());
                        Assert.True(formSaved, formType.Name + " did not save: " + string.Join(" | ", told));
                    }

                    var closing = PERIOD_CLOSING.GetInstance();
                    // A period closing opens in the "Close" context, and its storage must come up
                    // as the main storage, the value given to CURRENT_STORAGE at the start.
                    var closingForm = (PeriodClosingForm)Open(closing, "Close");
                    opened.Add(closingForm);
                    Assert.Equal(InvoiceTests.MainStorage, closing.Storage?.StorageID.Value);

                    // The closing date is required: the save is refused and the user is told.
                    bool saved = true;
                    // saved starts true so the assertion proves DoSave returned false, not merely
                    // that it never ran.
                    var messages = ClosingModals(() => saved = closingForm.DoSave());
                    Assert.False(saved);
                    Assert.NotEmpty(messages);
                    // The refused closing stays new.
                    Assert.True(closing.IsNew);
                }
                finally
                {
                    foreach (var form in opened)
                        FormsHost.Close(form, true);
                }
            }
        }
    }
}
