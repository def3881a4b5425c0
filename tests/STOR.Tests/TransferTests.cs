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
    /// <summary>Job 8 as a user does it: a transfer entered in its form and posted, then received by the other storage.</summary>
    public class TransferTests
    {
        internal static readonly Guid SecondStorage = new Guid("c2000000-0000-4000-8000-000000000002");

        internal static void SetCurrentStorage(Guid storage)
        {
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(storage));
            parameters.SendLocalParametersToServer(true);
        }

        private static REMAINS[] RemainsOf(STORAGE_INVOICE_ADD invoice) =>
            new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(invoice)))
                .Run().Cast<REMAINS>().ToArray();

        private static object Call(object target, Type type, string method, params object[] args) =>
            type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

        /// <summary>Posts an invoice with its form's spend button; only the button's closing message is shown.</summary>
        private static void Spend(StorageInvoiceHeaderForm form)
        {
            var spend = Find<Button>(form, "SpendButton");
            Assert.Equal("Провести накладную", spend.Text);
            var messages = ClosingModals(() => Call(form, typeof(StorageInvoiceHeaderForm), "SpendButton_Click", spend, EventArgs.Empty));
            Assert.Equal(new[] { "Обработка накладной" }, messages.Select(m => m.Split(':')[0]).ToArray());
        }

        private static IEnumerable<Command> AllCommands(CommandCollection c) => c.Concat(c.Collections.SelectMany(AllCommands));

        [Fact]
        public void ATransferEnteredInItsFormIsPostedAndTheReceiverTakesItIn()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var opened = new List<object>();
                try
                {
                    // The sender's stock: a posted receipt of three boxes (20 pieces each), as job 7 makes it.
                    var receipt = InvoiceTests.Receipt(3);
                    new Process("SpendInvoiceProcess", receipt).Run();
                    Assert.Equal(60, RemainsOf(receipt).Single().Amount.Value);

                    // A new transfer in its form: number and receiver typed in the header.
                    var transfer = INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance();
                    var form = Open<InvoiceBetweenStorageForm>(transfer, StorageClientModule.Context);
                    opened.Add(form);
                    var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");
                    var number = "П-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = number;
                    var receiverName = ((STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)SecondStorage)).Name.Value;
                    Find<GEst.UI.VCLibLinkBox>(form, "ConsumerVCLibLinkBox").Pick(receiverName);
                    Assert.Equal(number, transfer.Number.Value);
                    Assert.Equal(SecondStorage, transfer.Consumer?.StorageID.Value);
                    Assert.Equal(InvoiceTests.MainStorage, transfer.Storage?.StorageID.Value);
                    Assert.True(preview.SaveInvoice(), "the new transfer was not saved");

                    // Filled from the sender's remains (the preview's fill, FillInvoiceFromRemainsProcess: no amounts,
                    // no cleaning, no marking question), kept to this receipt's remains.
                    var condition = new Criteria();
                    condition.Add(new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(receipt)));
                    Call(preview, typeof(StorageInvoicePreviewForm), "FillInvoice", false, false, false, condition);
                    var row = Assert.Single(preview.ItemsIniList.Values);

                    // The line's amount, one box of the three, set in its item form.
                    var item = (INVOICE_ITEM)BaseObject.GetInstance(INVOICE_ITEM.EntityName, (object)row.InviceItemId);
                    var itemForm = Open<InvoiceItemForm>(item, "Invoice");
                    opened.Add(itemForm);
                    Assert.Equal(RemainsOf(receipt).Single().PrimaryKey, item.PrepareRemains?.PrimaryKey);
                    item.Amount.Value = 1;
                    item.RecalculateItem();
                    itemForm.RefreshData();
                    Assert.True(itemForm.DoSave(), "the line was not saved");
                    FormsHost.Close(itemForm, true);
                    opened.Remove(itemForm);
                    preview.AddNewInviceItemListItem(item, true, false, true);

                    Assert.True(form.DoSave(), "the transfer was not saved");
                    Spend(form);
                    Assert.Equal(40, RemainsOf(receipt).Single().Amount.Value);
                    FormsHost.Close(form, true);
                    opened.Remove(form);

                    // The receiver: "Прием из другого склада" lists the transfer; opening it (ProcessInvoice) makes the
                    // incoming receipt (CreateInvoiceAdd) and opens it, and it is posted with its button.
                    SetCurrentStorage(SecondStorage);
                    AllCommands(mainForm.Commands).Single(c => c.Name == "Прием из другого склада").Execute();
                    var listWindow = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Caption == "Прием из другого склада");
                    opened.Add(listWindow);
                    listWindow.List.GoToObject(transfer);
                    var selected = Assert.Single(listWindow.List.GetSelectedObjects(false).Cast<BaseObject>());
                    Assert.Equal(transfer.PrimaryKey, selected.PrimaryKey);
                    var open = listWindow.List.ContextCommands.OfType<ProcessCommand>().First(c => c.Purpose == ProcessCommandPurpose.Main || c.Purpose == ProcessCommandPurpose.ViewObject);
                    var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                    Assert.Empty(ClosingModals(() => listWindow.List.ExecCommand(open)));
                    var incomingForm = Assert.IsType<InvoiceAddForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    opened.Add(incomingForm);
                    var incoming = (STORAGE_INVOICE_ADD)((GEst.UI.Common.IForm)incomingForm).Data;
                    Assert.False(incoming.IsNew);
                    Spend(incomingForm);

                    // The transfer now leads to its receipt, so opening it again opens that receipt.
                    Assert.Equal(incoming.PrimaryKey, INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance(transfer.PrimaryKey, new Apartment()).StorageInvoiceAdd?.PrimaryKey);

                    var received = RemainsOf(incoming).Single();
                    Assert.Equal(20, received.Amount.Value);
                    Assert.Equal(SecondStorage, received.Storage.StorageID.Value);
                    Assert.Equal(40, RemainsOf(receipt).Single().Amount.Value);
                }
                finally
                {
                    foreach (var f in opened)
                        if (f is Form w) w.Close();
                        else if (FormsHost.OpenForms.Any(o => ReferenceEquals(o.form, f)))
                            FormsHost.Close(f, true);
                    SetCurrentStorage(InvoiceTests.MainStorage);
                }
            }
        }

        [Fact]
        public void AStorageApplicationIsSentFilledByItsSupplierAndMadeIntoATransfer()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            var paymentType = PAYMENT_TYPE.GetInstance(9002) ?? PAYMENT_TYPE.GetInstance();
            if (paymentType.IsNew)
            {
                paymentType.Code.Value = 9002;
                paymentType.Name.Value = "Заявки";
                paymentType.Save();
            }
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var opened = new List<object>();
                try
                {
                    // The supplier's stock: two boxes received on the main storage, financed (their contract
                    // abbreviation's payment type) as the application asks.
                    SetCurrentStorage(InvoiceTests.MainStorage);
                    var receipt = InvoiceTests.Receipt(2);
                    receipt.SupplierContract.SupplierContractAbr.PaymentType = paymentType;
                    receipt.SupplierContract.SupplierContractAbr.Save();
                    new Process("SpendInvoiceProcess", receipt).Run();

                    // The second storage asks the main one for a box and sends the application ("Отправить").
                    SetCurrentStorage(SecondStorage);
                    var application = STORAGE_APPLICATION.GetInstance();
                    var form = Open<StorageApplicationForm>(application, StorageClientModule.Context);
                    opened.Add(form);
                    application.Supplier = (STORAGE)BaseObject.GetInstance(STORAGE._Entity, (object)InvoiceTests.MainStorage);
                    application.PaymentType = paymentType;
                    application.Number.Value = "З-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    var asked = (STORAGE_APPLICATION_ITEMS)application.StorageApplicationItemss.AddNewChild();
                    asked.DeclaredGoods = PHARM.Entities.BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol, asked.Apartment);
                    asked.DeclaredAmount.Value = 1;
                    asked.DeclaredPackageType = PHARM.Entities.PACKAGE_TYPE.GetInstance(InvoiceTests.Box, asked.Apartment);
                    Assert.True(form.DoSave(), "the application was not saved");
                    Assert.Empty(ClosingModals(() => Find<Button>(form, "SendButton").PerformClick()));
                    Assert.Equal((int)StatesStorageApp.Send, application.Status.Value);
                    FormsHost.Close(form, true);
                    opened.Remove(form);

                    // The supplier fills the issued goods from its stock, gives one box and makes the invoice.
                    SetCurrentStorage(InvoiceTests.MainStorage);
                    var received = STORAGE_APPLICATION.GetInstance(application.PrimaryKey, new Apartment());
                    form = Open<StorageApplicationForm>(received, StorageClientModule.Context);
                    opened.Add(form);
                    Assert.Empty(ClosingModals(() => Find<Button>(form, "FillButton").PerformClick()));
                    var item = (STORAGE_APPLICATION_ITEMS)Assert.Single(received.StorageApplicationItemss.Cast<BaseObject>());
                    // One row a remains of those goods and payment type on the supplier; the one this receipt made is given.
                    var issued = item.ApplicationIssuedGoodss.Cast<APPLICATION_ISSUED_GOODS>().Single(g => Equals(g.Remains.StorageInvoiceAdd?.PrimaryKey, receipt.PrimaryKey));
                    Assert.Equal(2, issued.RemAmount.Value);
                    issued.Amount.Value = 1;
                    Assert.True(form.DoSave(), "the issued goods were not saved");
                    var messages = ClosingModals(() => Find<Button>(form, "ExectButton").PerformClick());
                    Assert.Equal(new[] { "Создание накладных" }, messages.Select(m => m.Split(':')[0]).ToArray());
                    opened.Remove(form);

                    var transfer = Assert.IsType<INVOICE_WRITE_OFF_BETWEEN_STORAGE>(Assert.Single(
                        STORAGE_APPLICATION.GetInstance(application.PrimaryKey, new Apartment()).StorageInvoices.Cast<BaseObject>()));
                    Assert.Equal(InvoiceTests.MainStorage, transfer.Storage.StorageID.Value);
                    Assert.Equal(1, Assert.Single(transfer.InvoiceItems.Cast<INVOICE_ITEM>()).Amount.Value);
                }
                finally
                {
                    foreach (var f in opened)
                        if (FormsHost.OpenForms.Any(o => ReferenceEquals(o.form, f)))
                            FormsHost.Close(f, true);
                    SetCurrentStorage(InvoiceTests.MainStorage);
                }
            }
        }
        [Fact]
        public void ADestructionLineEnteredInItsFormKeepsItsDestructionInfo()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var invoice = INVOICE_OF_DESTRUCTION.GetInstance();
                invoice.Number.Value = "У-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                invoice.Save();

                // A new line opened in its form (the module gives it its destruction info), the destruction type chosen.
                var item = (INVOICE_ITEM)invoice.InvoiceItems.AddNewChild();
                item.BillOfGoods = PHARM.Entities.BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol, item.Apartment);
                item.PackageType = PHARM.Entities.PACKAGE_TYPE.GetInstance(InvoiceTests.Box, item.Apartment);
                item.Amount.Value = 1;
                var form = Open<InvoiceItemForm>(item, "Invoice");
                try
                {
                    Assert.NotNull(item.DestructionItemInfo);
                    item.DestructionItemInfo.DestructionType.Value = 1;
                    item.DestructionItemInfo.DestructionReason.Value = 1;
                    Assert.Empty(ClosingModals(() => Assert.True(form.DoSave(), "the line was not saved")));
                }
                finally
                {
                    FormsHost.Close(form, true);
                }
                var saved = (INVOICE_ITEM)new Apartment().GetInstance(INVOICE_ITEM.EntityName, item.PrimaryKey);
                Assert.Equal(1, saved.DestructionItemInfo?.DestructionType.Value);
            }
        }
    }
}
