using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Processes.UI;
using GEst.UI;
using PHARM.Entities;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>The marking service's registry (its stand-in, Mdlp.exe; its seed: packs of paracetamol and a container
    /// of two of them, 146070012345600017, owned by the main storage) as the program asks it: a container's composition
    /// and its unpacking into an invoice's lines, a container's check, an MDLP inventory of the storage's remains.</summary>
    public class MarkRegistryTests : IDisposable
    {
        private const string SeedContainer = "146070012345600017";

        public MarkRegistryTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            // The registry as its seed has it (what earlier runs' documents changed forgotten), the storage marking.
            MarkDocumentsTests.ResetRegistry();
            SetMark(true);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        public void Dispose() => SetMark(false);

        private static void SetMark(bool mark)
        {
            var storage = STORAGE.GetInstance(InvoiceTests.MainStorage, new Apartment());
            storage.Mark.Value = mark;
            storage.Save();
        }

        private static string Sgtin(int n) => MarkDocumentsTests.Sgtin(n);

        /// <summary>Runs action, choosing the test certificate when signing in to marking asks for one; a message box
        /// captioned shown is closed and its text given in text; other windows are
        /// closed and their texts given.</summary>
        private static List<string> Signing(Action action, string shown = null, Action<string> text = null) => ClosingModals(action, window =>
        {
            if (window.Text == shown && shown != null)
            {
                text(MessageText(window));
                window.Close();
                return true;
            }
            if (!(window is SelectCertificateForm)) return false;
            ChooseTestCertificate(window);
            return true;
        });

        /// <summary>A receipt with a container, as one made from the marking document of its delivery has it (the
        /// container's code, price, VAT and contract; Складской учет › Маркировка, "Создать накладную"), opened in its
        /// form. The contract has a position of paracetamol boxes at 100.</summary>
        private static (InvoiceAddForm form, StorageInvoicePreviewForm preview, STORAGE_INVOICE_ADD receipt) ReceiptWithContainer(string sscc)
        {
            var contract = InvoiceLinesTests.ContractWithPosition();
            var receipt = STORAGE_INVOICE_ADD.GetInstance();
            receipt.Number.Value = contract.Number.Value;
            receipt.SupplierContract = contract;
            receipt.MarkSchemes = MARK_SCHEMES.GetInstance(601, receipt.Apartment);
            var container = (SHIPPING_CONTAINER)receipt.ShippingContainers.AddNewChild();
            container.SSCC.Value = sscc;
            container.OrdinalNumber.Value = 1;
            container.Price.Value = 100;
            container.Vat_Value.Value = 10;
            container.SupplierContract = contract;
            container.SupplierContractAbr = contract.SupplierContractAbr;
            receipt.Save();
            receipt = STORAGE_INVOICE_ADD.GetInstance(receipt.PrimaryKey, new Apartment());
            var form = Open<InvoiceAddForm>(receipt, StorageClientModule.Context);
            var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");
            // The tab "SSCC", its container selected.
            Find<TabControl>(preview, "MainTabControl").SelectedTab = Find<TabPage>(preview, "SSCCTabPage");
            var containers = Find<GEst.UI.VCLibListView>(preview, "SSCCPreparatListView");
            containers.SelectedObject = containers.Items.Cast<ListViewItem>().Select(i => i.Tag).OfType<SHIPPING_CONTAINER>().Single();
            Assert.NotNull(containers.SelectedObject);
            return (form, preview, receipt);
        }

        /// <summary>Runs action; the container's form it opens modally (ShippingContainerForm) is filled by fill and
        /// closed with OK; other windows are handled as MarkDocumentsTests.Signing does (the certificate chosen, "Да"
        /// answered) or closed, and their texts given.</summary>
        internal static List<string> InContainerForm(Action action, Action<ShippingContainerForm> fill) => MarkDocumentsTests.Signing(action, Filling(fill));

        /// <summary>The SSCC tab's selected container given the contract's position, series S-1 and its expiry in its form
        /// ("Заполнить выделенные", closed with OK), its composition asked from marking ("Получить информацию", 220) and
        /// its answer unpacked into the lines ("Расформировать все").</summary>
        internal static void FillAndUnpack(StorageInvoicePreviewForm preview)
        {
            Assert.Empty(InContainerForm(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "FillSSCCinkLabel")), container =>
            {
                Find<GEst.UI.LinkBox>(container, "ElementsLinkBox").Pick("Парацетамол");
                InvoiceLinesTests.Type(container, "SerialTextBox", "S-1");
                InvoiceLinesTests.Type(container, "ExpirationDateVCLibDateBox", "01.01.2030");
            }));
            Signing(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "InfoAllLinkLabel")));
            Assert.Empty(Signing(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "UnPackAllSSCCLinkLabel"))));
        }

        [Fact]
        public void AContainerOfTheRegistryIsUnpackedIntoTheReceiptsLinesWithTheirSgtins()
        {
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var (_, preview, receipt) = ReceiptWithContainer(SeedContainer);
                    FillAndUnpack(preview);

                    Assert.Equal(new[] { Sgtin(5), Sgtin(6) }, preview.ItemsIniList.Values.Select(i => i.Sgtin).OrderBy(s => s).ToArray());
                    Assert.All(preview.ItemsIniList.Values, i => Assert.Equal(SeedContainer, i.SSCC));
                    var container = SHIPPING_CONTAINER.GetInstance(receipt.ShippingContainers.Cast<SHIPPING_CONTAINER>().Single().PrimaryKey, new Apartment());
                    Assert.True(container.Disbanded.Value);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AContainersFormIsFilledFromTheRegistry()
        {
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The container's composition asked ("Получить информацию"), then its form ("Заполнить выделенные"):
                    // "Заполнить из МДЛП" (the unsaved form saved first: "Да") fills its series, expiry and product code.
                    var (_, preview, _) = ReceiptWithContainer(SeedContainer);
                    Signing(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "InfoAllLinkLabel")));
                    bool offered = false;
                    string serial = null, expiry = null, info = null;
                    Assert.Empty(InContainerForm(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "FillSSCCinkLabel")), container =>
                    {
                        var fill = Find<LinkLabel>(container, "FillFromMdlpLinkLabe");
                        offered = fill.Visible && fill.Enabled;
                        if (offered) InvoiceLinesTests.Click(fill);
                        serial = Find<Control>(container, "SerialTextBox").Text;
                        expiry = Find<Control>(container, "ExpirationDateVCLibDateBox").Text;
                        info = Find<Control>(container, "InfoMdlpTextBox").Text;
                    }));
                    Assert.True(offered, "\"Заполнить из МДЛП\" is not offered");
                    Assert.Equal("S-1", serial);
                    Assert.Equal("01.01.2030", expiry);
                    Assert.Contains("Код - 04607001234562", info);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AContainerTheRegistryDoesNotKnowIsReportedByItsCheck()
        {
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var (_, preview, _) = ReceiptWithContainer("146070012345699999");
                    // The SSCC tab's context menu "Проверить существование SSCC" on the selected container.
                    var containers = Find<GEst.UI.VCLibListView>(preview, "SSCCPreparatListView");
                    var check = containers.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Name == "ExistsSSCCInfoToolStripMenuItem");
                    // Its click, as the shown menu runs it.
                    string shown = null;
                    Assert.Empty(Signing(() => typeof(ToolStripItem).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(check, new object[] { EventArgs.Empty }), "Проверка существования SSCC!", text => shown = text));
                    Assert.Contains("Идентификационный код транспортной упаковки: 146070012345699999", shown);
                    Assert.Contains("Описание ошибки: SSCC не найден в реестре", shown);
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AnMdlpInventoryShowsWhichRemainsTheRegistryKnowsAndIsDeleted()
        {
            // A storage of its own (so that only its remains are checked), marking with the seed's accounting system, made
            // current with the main window there; a posted receipt of two boxes: a pack of the registry and one it does
            // not know.
            var storage = STORAGE.GetInstance();
            storage.Name.Value = "Склад " + Guid.NewGuid().ToString("N").Substring(0, 8);
            ((USER_STORAGE_LINK)storage.UserStorageLinks.AddNewChild()).Users = LocalConfiguration.CurrentUser;
            storage.AccountingSystem = ACCOUNTING_SYSTEM.GetInstance(new Guid("c5000000-0000-4000-8000-000000000001"), storage.Apartment);
            storage.MarkID.Value = Guid.NewGuid().ToString();
            storage.Mark.Value = true;
            storage.Save();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    TransferTests.SetCurrentStorage(storage.StorageID.Value);
                    var unknown = "04607001234562STORX" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    var receipt = InvoiceTests.Receipt(1, 1);
                    var items = receipt.InvoiceItems.Cast<INVOICE_ITEM>().ToList();
                    items[0].GTINSerialNumber.Value = Sgtin(2);
                    items[1].GTINSerialNumber.Value = unknown;
                    items[1].Series.Value = "S-2";
                    receipt.MarkSchemes = MARK_SCHEMES.GetInstance(601, receipt.Apartment);
                    receipt.Save();
                    new Process("SpendInvoiceProcess", receipt).Run();

                    // Складской учет › Маркировка › "Проверка остатков в реестре КИЗ": a new document, saved, and its
                    // "Поиск в реестре КИЗ" (the check runs on the server after the answer).
                    mainForm.Commands.GetCollection("Складской учет").GetCollection("Маркировка").Single(c => c.Name == "Проверка остатков в реестре КИЗ").Execute();
                    var list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Caption == "Проверка остатков в реестре КИЗ");
                    New(list);
                    var form = Assert.IsType<MdlpInventoryDocumentForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var document = (MDLP_INVENTORY_DOCUMENT)form.Data;
                    Assert.Equal(storage.StorageID.Value, document.Storage.StorageID.Value);
                    Assert.True(form.DoSave(), "the document was not saved");
                    var search = Find<Button>(form, "CreateButton");
                    Assert.Equal("Поиск в реестре КИЗ", search.Text);
                    Assert.Equal(new[] { "Обработка данных" }, Signing(() => search.PerformClick()).Select(m => m.Split(':')[0]).ToArray());
                    for (int wait = 0; wait < 300 && MDLP_INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment()).Status.Value != 6; wait++)
                        System.Threading.Thread.Sleep(100);
                    Assert.Equal(6, MDLP_INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment()).Status.Value);

                    // Opened again from the list: its elements, the pack the registry knows (in circulation, its owner)
                    // and the one it does not (not found).
                    FormsHost.Close(form, true);
                    list.List.RefreshList(false, false);
                    list.List.GoToObject(document);
                    list.List.ExecCommand(OpenCommand(list));
                    form = Assert.IsType<MdlpInventoryDocumentForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var elements = All(form).OfType<StandardListForm>().Single();
                    // (The list selects one row at a time.)
                    var byCode = elements.ListView.Items.Cast<ListViewItem>().Select(row =>
                    {
                        elements.ClearSelection();
                        row.Selected = true;
                        return MDLP_INVENTORY_ELEMENTS.GetInstance(((BaseObject)elements.GetSelectedObjects(false)[0]).PrimaryKey, new Apartment());
                    }).ToDictionary(e => e.Remains.GTINSerialNumber.Value);
                    Assert.Equal(2, byCode.Count);
                    Assert.Equal(0, byCode[Sgtin(2)].Status.Value);
                    Assert.Equal(MDLP_INVENTORY_ELEMENTS.Get_MdlpStatus("in_circulation"), byCode[Sgtin(2)].MdlpStatus.Value);
                    Assert.Equal("c6000000-0000-4000-8000-000000000001", byCode[Sgtin(2)].Owner.Value);
                    Assert.Equal(1, byCode[unknown].Status.Value);
                    FormsHost.Close(form, true);

                    // Deleted from the list with its "Удалить".
                    list.List.RefreshList(false, false);
                    list.List.GoToObject(document);
                    Assert.Empty(ClosingModals(() => list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().Single(c => c.ProcessName == "DeleteMdlpInventoryDocumentProcess")),
                        window => { window.DialogResult = DialogResult.Yes; window.Close(); return true; }));
                    Assert.True(MDLP_INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment()).IsNew, "the document is still stored");
                }
                finally
                {
                    CloseAll(before);
                    TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
                }
            }
        }

        [Fact]
        public void AnInvoiceLinesSgtinAndGtinAreLookedUpInTheRegistryFromItsContextMenu()
        {
            var receipt = InvoiceTests.Receipt(1);
            receipt.InvoiceItems.Cast<INVOICE_ITEM>().Single().GTINSerialNumber.Value = Sgtin(1);
            receipt.MarkSchemes = MARK_SCHEMES.GetInstance(601, receipt.Apartment);
            receipt.Save();
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The receipt's line selected, its context menu's lookups: each answer shown in XmlViewForm.
                    var form = Open<InvoiceAddForm>(STORAGE_INVOICE_ADD.GetInstance(receipt.PrimaryKey, new Apartment()), StorageClientModule.Context);
                    var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");
                    var lines = Find<ListView>(preview, "ItemsView");
                    lines.SelectedIndices.Add(0);
                    string Lookup(string item) => Assert.Single(Signing(() => typeof(ToolStripItem).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(lines.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == item), new object[] { EventArgs.Empty })));
                    var full = Lookup("Полная информация по SGTIN");
                    Assert.Contains("\"sgtin\":\"" + Sgtin(1) + "\"", full.Replace(" ", ""));
                    Assert.Contains("\"status\":\"in_circulation\"", full.Replace(" ", ""));
                    var publicInfo = Lookup("Публичная информация по SGTIN");
                    Assert.Contains("\"branch_id\":\"c6000000-0000-4000-8000-000000000001\"", publicInfo.Replace(" ", ""));
                    Assert.Contains("\"failed_entries\":[]", publicInfo.Replace(" ", ""));
                    Assert.Contains("\"gtin\":\"04607001234562\"", Lookup("Полная информация по GTIN").Replace(" ", ""));
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }

        [Fact]
        public void AnInvoicesSgtinsAreFilledFromTheRegistryAndShownAtOnce()
        {
            // A receipt's codes as the marking document of its delivery lists them (its SGTINs with price and VAT: a pack
            // of the registry).
            var receipt = InvoiceTests.Receipt(1);
            receipt.MarkSchemes = MARK_SCHEMES.GetInstance(601, receipt.Apartment);
            var code = (SGTINS)receipt.Sgtinss.AddNewChild();
            code.Sgtin.Value = Sgtin(1);
            code.OrderNumber.Value = 1;
            code.Price.Value = 100;
            code.VAT.Value = 1;
            var second = (SGTINS)receipt.Sgtinss.AddNewChild();
            second.Sgtin.Value = Sgtin(2);
            second.OrderNumber.Value = 2;
            second.Price.Value = 100;
            second.VAT.Value = 1;
            receipt.Save();
            using (TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // The SGTIN tab's "Заполнить из МДЛП": the code's product code, batch and expiry from the registry,
                    // shown in the tab's row at once.
                    var form = Open<InvoiceAddForm>(STORAGE_INVOICE_ADD.GetInstance(receipt.PrimaryKey, new Apartment()), StorageClientModule.Context);
                    var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");
                    Find<TabControl>(preview, "MainTabControl").SelectedTab = Find<TabPage>(preview, "SgtinsTabPage");
                    Assert.Empty(Signing(() => InvoiceLinesTests.Click(Find<LinkLabel>(preview, "FillFromMdlpLinkLabe"))));
                    var row = Find<ListView>(preview, "SgtinsListView").Items[0];
                    Assert.Equal(new[] { Sgtin(1), "S-1", "01.01.2030" }, new[] { row.SubItems[3].Text, row.SubItems[6].Text, row.SubItems[7].Text });
                    var filled = SGTINS.GetInstance(code.PrimaryKey, new Apartment());
                    Assert.Equal("04607001234562", filled.ProductCode.Value);
                    Assert.Equal("S-1", filled.Serial.Value);
                    Assert.Equal(new DateTime(2030, 1, 1), filled.ExpirationDate.Value);
                    // The SGTIN column's header clicked twice (as Mono's header raises it): the second click reverses the rows.
                    var codes = Find<ListView>(preview, "SgtinsListView");
                    var clickHeader = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    Func<string[]> order = () => Enumerable.Range(0, codes.Items.Count).Select(i => codes.Items[i].SubItems[3].Text).ToArray();
                    clickHeader.Invoke(codes, new object[] { new ColumnClickEventArgs(3) });
                    Assert.Equal(new[] { Sgtin(1), Sgtin(2) }, order());
                    clickHeader.Invoke(codes, new object[] { new ColumnClickEventArgs(3) });
                    Assert.Equal(new[] { Sgtin(2), Sgtin(1) }, order());
                }
                finally
                {
                    CloseAll(before);
                }
            }
        }
    }
}
