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
    /// <summary>Job 12 as a user does it: a storage application sent, filled by its supplier and made into a transfer.</summary>
    public class TransferTests
    {
        internal static readonly Guid SecondStorage = new Guid("c2000000-0000-4000-8000-000000000002");

        internal static void SetCurrentStorage(Guid storage)
        {
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(storage));
            parameters.SendLocalParametersToServer(true);
        }

        /// <summary>The payment type "Заявки" (code 9002) the applications of the tests are financed by.</summary>
        internal static PAYMENT_TYPE ApplicationPaymentType()
        {
            var paymentType = PAYMENT_TYPE.GetInstance(9002) ?? PAYMENT_TYPE.GetInstance();
            if (paymentType.IsNew)
            {
                paymentType.Code.Value = 9002;
                paymentType.Name.Value = "Заявки";
                paymentType.Save();
            }
            return paymentType;
        }

        [Fact]
        public void AStorageApplicationIsSentFilledByItsSupplierAndMadeIntoATransfer()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            var paymentType = ApplicationPaymentType();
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
                    // Its line typed in the grid: a row added, the goods picked in their cell (the form gives the line
                    // their package type), one asked.
                    var grid = Find<GEst.UI.DbcDataGridView>(form, "ElementsDataGrid");
                    Assert.Empty(ClosingModals(() =>
                    {
                        grid.AddObject();
                        grid.CurrentCell = grid.Rows[0].Cells[0];
                        Assert.True(grid.BeginEdit(true));
                        Assert.IsType<GEst.UI.VCLibLinkBox>(grid.EditingControl).Pick("Парацетамол");
                        grid.CurrentCell = grid.Rows[0].Cells[1];
                        Assert.True(grid.BeginEdit(true));
                        grid.EditingControl.Text = "1";
                        grid.EndEdit();
                    }));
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
                    Assert.Equal(InvoiceTests.Box, item.DeclaredPackageType?.PackageTypeID.Value);
                    Assert.Equal(1, item.DeclaredAmount.Value);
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
    }
}
