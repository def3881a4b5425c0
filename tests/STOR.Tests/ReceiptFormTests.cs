using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GEst.Client;
using GEst.Client.Holders;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Expression;
using GEst.Processes.UI;
using PHARM.Entities;
using STOR.Client;
using STOR.Entities;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Job 7 as a user does it: a receipt entered in its form, saved and posted with the form's button.</summary>
    public class ReceiptFormTests
    {
        [Fact]
        public void AReceiptEnteredInItsFormIsPostedWithItsSpendButton()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(InvoiceTests.MainStorage));
            parameters.SendLocalParametersToServer(true);

            // The contract and its source of payment, as job 7 starts (see InvoiceTests.Receipt).
            var contract = InvoiceTests.Contract("ГК-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            var abr = contract.SupplierContractAbr;

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var opened = new List<object>();
                try
                {
                    var invoice = STORAGE_INVOICE_ADD.GetInstance();
                    var form = Open<InvoiceAddForm>(invoice, StorageClientModule.Context);
                    opened.Add(form);
                    var preview = Find<StorageInvoicePreviewForm>(form, "SiPreviewForm");

                    // The header: the number typed, the contract picked by its number.
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = contract.Number.Value;
                    Find<GEst.UI.VCLibLinkBox>(form, "Contract1VCLibLinkBox").Pick(contract.Number.Value);
                    Assert.Equal(contract.Number.Value, invoice.Number.Value);
                    Assert.Equal(contract.PrimaryKey, invoice.SupplierContract?.PrimaryKey);

                    // A line is added to a saved invoice (as the preview's handlers do): the invoice is saved first.
                    Assert.True(preview.SaveInvoice(), "the new receipt was not saved");
                    Assert.False(invoice.IsNew);

                    foreach (var amount in new decimal[] { 2, 3 })
                    {
                        // A new line on a copy of the invoice, opened in InvoiceItemForm and filled as its controls do.
                        var item = (INVOICE_ITEM)((STORAGE_INVOICE)invoice.Clone()).InvoiceItems.AddNewChild();
                        item.OrdinalNumber.Value = preview.ItemsIniList.Count + 1;
                        var itemForm = Open<InvoiceItemForm>(item, "Invoice");
                        opened.Add(itemForm);
                        item.BillOfGoods = BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol, item.Apartment);
                        item.PackageType = PACKAGE_TYPE.GetInstance(InvoiceTests.Box, item.Apartment);
                        item.Amount.Value = amount;
                        item.Price.Value = 100;
                        item.Series.Value = "S-" + amount;
                        item.ExpirationDate.Value = new DateTime(2030, 1, 1);
                        // "ГК": the line takes the invoice's contract.
                        Find<Button>(itemForm, "GKFillButton").PerformClick();
                        Assert.Equal(contract.PrimaryKey, item.SupplierContract?.PrimaryKey);
                        item.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)item.Apartment.GetInstance(SUPPLIER_CONTRACT_ABR._Entity, abr.PrimaryKey);
                        item.RecalculateItem();
                        itemForm.RefreshData();
                        Assert.True(itemForm.DoSave(), "the line was not saved");
                        Assert.False(item.IsNew);
                        FormsHost.Close(itemForm, true);
                        opened.Remove(itemForm);
                        preview.AddNewInviceItemListItem(item, false, true, true);
                    }
                    Assert.Equal(2, preview.ItemsIniList.Count);

                    // The invoice saved through the form, then posted with its button (the button's last message box is closed).
                    Assert.True(form.DoSave(), "the receipt was not saved");
                    var spend = Find<Button>(form, "SpendButton");
                    Assert.Equal("Провести накладную", spend.Text);
                    var messages = ClosingModals(() =>
                        typeof(StorageInvoiceHeaderForm).GetMethod("SpendButton_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .Invoke(form, new object[] { spend, EventArgs.Empty }));
                    // Only the button's closing message ("Обработка накладной"; its text is drawn, not a control), no error.
                    Assert.Equal(new[] { "Обработка накладной" }, messages.Select(m => m.Split(':')[0]).ToArray());

                    Assert.Equal(new decimal[] { 40, 60 }, InvoiceTests.RemainsOf(invoice));
                    using (new ApartmentContext(true))
                        Assert.Equal(1, STORAGE_INVOICE.GetInstance(invoice.PrimaryKey).State.Value);

                    // Job 11: the toolbar's "Товарные запасы" (OpenRemains, non-modal) lists the receipt's remains.
                    mainForm.Commands.GetCollection("ТулбарДляСклада").OfType<ProcessCommand>().Single(c => c.Name == "Товарные запасы").Execute();
                    var remainsForm = FormsHost.OpenForms.Select(o => o.form).OfType<OpenRemainsForm>().Single();
                    opened.Add(remainsForm);
                    Assert.True(FormsHost.WindowOf(remainsForm).Visible, "the remains window is not shown");
                    var list = All(remainsForm).OfType<GEst.UI.StandardListForm>().Single();
                    foreach (ListViewItem row in list.ListView.Items)
                        row.Selected = true;
                    var listed = list.GetSelectedObjects(false).Cast<REMAINS>().Select(r => r.PrimaryKey).ToList();
                    var expected = new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(invoice))).Run().Cast<REMAINS>().Select(r => r.PrimaryKey).ToList();
                    Assert.Equal(2, expected.Count);
                    Assert.All(expected, k => Assert.Contains(k, listed));
                }
                finally
                {
                    foreach (var form in opened)
                        if (FormsHost.OpenForms.Any(o => ReferenceEquals(o.form, form)))
                            FormsHost.Close(form, true);
                }
            }
        }
    }
}
