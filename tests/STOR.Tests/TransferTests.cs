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
    public class TransferTests
    {
        private static readonly Guid SecondStorage = new Guid("c2000000-0000-4000-8000-000000000002");

        public TransferTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
        }

        private static void SetCurrentStorage(Guid storage)
        {
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(storage));
            parameters.SendLocalParametersToServer(true);
        }

        private static REMAINS[] RemainsOf(STORAGE_INVOICE_ADD invoice) =>
            new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(invoice)))
                .Run().Cast<REMAINS>().ToArray();

        [Fact]
        public void ATransferTakesRemainsFromTheSenderAndItsReceiptAddsThemToTheReceiver()
        {
            using (TestHost.Instance.Server.Enter())
            {
                SetCurrentStorage(InvoiceTests.MainStorage);
                try
                {
                    Transfer();
                }
                finally
                {
                    SetCurrentStorage(InvoiceTests.MainStorage);
                }
            }
        }

        private static void Transfer()
        {
            var receipt = InvoiceTests.Receipt(3);
            new Process("SpendInvoiceProcess", receipt).Run();
            var source = RemainsOf(receipt).Single();
            Assert.Equal(60, source.Amount.Value);

            // A transfer of one box of the three, its item taken from the receipt's remains.
            var transfer = INVOICE_WRITE_OFF_BETWEEN_STORAGE.GetInstance();
            transfer.Number.Value = "П-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            transfer.Consumer = STORAGE.GetInstance(SecondStorage, transfer.Apartment);
            var rem = REMAINS.GetInstance(source.PrimaryKey, transfer.Apartment);
            var item = (INVOICE_ITEM)transfer.InvoiceItems.AddNewChild();
            item.BillOfGoods = rem.BillOfGoods;
            item.Series.Value = rem.Series.Value;
            item.ExpirationDate.Value = rem.ExpirationDate.Value;
            item.Price.Value = rem.Price.Value;
            item.VAT.Value = rem.VAT.Value;
            item.Amount.Value = 1;
            item.PackageType = ((REMAINS_LINK_PACKAGE_TYPE)rem.GetAttribute(REMAINS.sipcUnitPrice)).PackageType;
            item.SupplierContract = rem.SupplierContract;
            item.SupplierContractAbr = rem.SupplierContractAbr;
            item.StorageInvoiceAdd = rem.StorageInvoiceAdd;
            item.PrepareRemains = rem;
            item.ConversionId.Value = rem.ConversionId.Value;
            item.QuantityInPackage.Value = rem.QuantityInPackage.Value;
            item.OrdinalNumber.Value = 1;
            item.RecalculateItem();
            transfer.Save();

            new Process("SpendInvoiceProcess", transfer).Run();
            Assert.Equal(40, RemainsOf(receipt).Single().Amount.Value);

            // The receiver's side: the incoming receipt made from the transfer, posted as the second storage.
            var create = new Process("CreateInvoiceAdd", transfer);
            var incoming = (STORAGE_INVOICE_ADD)create.Run()[create];
            Assert.NotNull(incoming);
            SetCurrentStorage(SecondStorage);
            new Process("SpendInvoiceProcess", incoming).Run();
            var received = RemainsOf(incoming).Single();
            Assert.Equal(20, received.Amount.Value);
            Assert.Equal(SecondStorage, received.Storage.StorageID.Value);
        }
    }
}
