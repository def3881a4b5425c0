using System;
using System.Linq;
using GEst.Client.Holders;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Expression;
using STOR.Entities;
using VCLib.Common;
using Xunit;

namespace STOR.Tests
{
    /// <summary>Inventory (job 13) and period closing (job 14) on the main storage, on the server side.</summary>
    public class InventoryTests
    {
        public InventoryTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(InvoiceTests.MainStorage));
            parameters.SendLocalParametersToServer(true);
        }

        private static REMAINS[] RemainsOf(STORAGE_INVOICE_ADD invoice) =>
            new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(invoice)))
                .Run().Cast<REMAINS>().ToArray();

        [Fact]
        public void HoldingACountBelowTheRestWritesTheShortageOff()
        {
            using (TestHost.Instance.Server.Enter())
            {
                // A posted receipt of 2 boxes (40 pieces) on its own contract.
                var receipt = InvoiceTests.Receipt(2);
                new Process("SpendInvoiceProcess", receipt).Run();
                var remains = RemainsOf(receipt).Single();
                Assert.Equal(40, remains.Amount.Value);

                // The document for the main storage and the receipt's contract, filled from the rest on day.
                var document = INVENTORY_DOCUMENT.GetInstance();
                document.Number.Value = "ИНВ-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                document.Date.Value = DateTime.Today;
                document.Storage = STORAGE.GetInstance(InvoiceTests.MainStorage, document.Apartment);
                document.SupplierContract = SUPPLIER_CONTRACT.GetInstance(receipt.SupplierContract.PrimaryKey, document.Apartment);
                document.Status.Value = (int)StatesInventoryDocument.Builded;
                document.Save();
                new Process("FillInventoryDocumentProcess", document).Run();

                document = INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment());
                var element = document.InventoryElementss.Cast<INVENTORY_ELEMENTS>().Single();
                Assert.Equal(2, element.AccountingNumberPrice.Value);
                Assert.Equal(2, element.ActualAmount.Value);

                // Counted: 1 box of the remains found instead of 2.
                var counted = (INVENTORY_ELEMENTS_REMAINS)element.InventoryElementsRemainss.AddNewChild();
                counted.Remains = REMAINS.GetInstance(remains.PrimaryKey, counted.Apartment);
                counted.Amount.Value = 1;
                counted.SpecifiedQuantity.Value = 1;
                element.ActualAmount.Value = 1;
                document.Save();

                // Holding: Builded -> Formed, then Formed -> Held with a shortage write-off of 1 box.
                new Process("SpendInventoryDocument", document).Run();
                Assert.Equal((int)StatesInventoryDocument.Formed, INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment()).Status.Value);
                new Process("SpendInventoryDocument", INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment())).Run();

                var held = INVENTORY_DOCUMENT.GetInstance(document.PrimaryKey, new Apartment());
                Assert.Equal((int)StatesInventoryDocument.Held, held.Status.Value);
                var writeOff = Assert.IsAssignableFrom<INVOICE_WRITE_OFF>(held.StorageInvoices.Cast<STORAGE_INVOICE>().Single());
                Assert.Equal((int)REASON_FOR_INVOICE_WRITE_OFF.InventoryDocument, writeOff.Reason.Value);
                var item = writeOff.InvoiceItems.Cast<INVOICE_ITEM>().Single();
                Assert.Equal(1, item.Amount.Value);

                // Posting the write-off takes the shortage (1 box, 20 pieces) from the remains.
                new Process("SpendInvoiceProcess", writeOff).Run();
                Assert.Equal(20, REMAINS.GetInstance(remains.PrimaryKey, new Apartment()).Amount.Value);
            }
        }

        [Fact]
        public void SavingAPeriodClosingStampsItsCreateDate()
        {
            using (TestHost.Instance.Server.Enter())
            {
                // What ClosePeriod opens (a new PERIOD_CLOSING in PeriodClosingForm, storage from the
                // current one), filled and saved.
                var period = (PERIOD_CLOSING)BaseObject.GetInstance(PERIOD_CLOSING._Entity, true);
                period.Storage = STORAGE.GetInstance(InvoiceTests.MainStorage, period.Apartment);
                period.CloseDate.Value = new DateTime(2026, 1, 31);
                period.ActualDate.Value = new DateTime(2026, 1, 20);
                period.Save();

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
