/*
 * Builds saved supply contracts and paracetamol receipts for the tests, reads back the remains a
 * receipt has produced, and checks that posting is refused for a receipt without items and for one
 * whose storage is locked. The constructor registers the schema's object types and sets the
 * CURRENT_STORAGE parameter to the main storage before each test. Contract and Receipt save
 * everything they build. RemainsOf finds rows by the receipt, so it is empty until that receipt
 * has been posted. The other test class reuses these ids and helpers.
 */
using System;
using System.Linq;
using GEst.Client.Holders;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Expression;
using PHARM.Entities;
using STOR.Entities;
using VCLib.Common;
using Xunit;

namespace STOR.Tests
{
    public class InvoiceTests
    {
        /// <summary>
        /// Id of the main storage; the UI tests also look the storage up by this id and make it the
        /// current one.
        /// </summary>
        internal static readonly Guid MainStorage = new Guid("c2000000-0000-4000-8000-000000000001");
        internal static readonly Guid Paracetamol = new Guid("b6000000-0000-4000-8000-000000000001");
        internal static readonly Guid Box = new Guid("b1000000-0000-4000-8000-000000000001");

        public InvoiceTests()
        {
            // xUnit creates a new instance for every test, so the registration and the parameter
            // send run again before each test in this class.
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            // The value is set on the local parameters and then sent to the server, so the
            // server-side processes the tests run also use the main storage.
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(MainStorage));
            parameters.SendLocalParametersToServer(true);
        }

        /// <summary>A saved supply contract of that number, financed by "ОМС".</summary>
        internal static SUPPLIER_CONTRACT Contract(string number)
        {
            // Reuses the saved one with that value; when the lookup gives null, the argument-less
            // GetInstance gives a new one, which is filled and saved once so later calls find it.
            var abr = SUPPLIER_CONTRACT_ABR.GetInstance("ОМС") ?? SUPPLIER_CONTRACT_ABR.GetInstance();
            if (abr.IsNew)
            {
                abr.Abr.Value = "ОМС";
                abr.Save();
            }
            var contract = SUPPLIER_CONTRACT.GetInstance();
            contract.Number.Value = number;
            contract.Date.Value = new DateTime(2026, 1, 1);
            contract.SupplierContractAbr = abr;
            contract.Save();
            return contract;
        }

        /// <summary>A saved receipt of the given boxes of paracetamol (20 pieces a box) on a new contract.</summary>
        internal static STORAGE_INVOICE_ADD Receipt(params decimal[] boxes)
        {
            // A random suffix of six hex digits from a new Guid keeps contract numbers, and so
            // invoice numbers, distinct across receipts and test runs.
            var contract = Contract("ГК-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            var abr = contract.SupplierContractAbr;

            var invoice = STORAGE_INVOICE_ADD.GetInstance();
            invoice.Number.Value = contract.Number.Value;
            invoice.SupplierContract = contract;
            // One item per amount given; Receipt() with no amounts saves an invoice with no items,
            // which the empty-posting check relies on.
            foreach (var amount in boxes)
            {
                var item = (INVOICE_ITEM)invoice.InvoiceItems.AddNewChild();
                item.BillOfGoods = BILL_OF_GOODS.GetInstance(Paracetamol, invoice.Apartment);
                item.PackageType = PACKAGE_TYPE.GetInstance(Box, invoice.Apartment);
                item.Amount.Value = amount;
                item.Price.Value = 100;
                // The series is built from the amount, so Receipt(2, 3) gives "S-2" and "S-3"; two
                // equal amounts give equal series.
                item.Series.Value = "S-" + amount;
                item.ExpirationDate.Value = new DateTime(2030, 1, 1);
                item.SupplierContract = contract;
                item.SupplierContractAbr = abr;
                item.RecalculateItem();
            }
            invoice.Save();
            return invoice;
        }

        /// <summary>
        /// Amounts of every REMAINS row whose storage-invoice path points at this invoice, sorted
        /// ascending.
        /// </summary>
        internal static decimal[] RemainsOf(STORAGE_INVOICE_ADD invoice) =>
            new Query(REMAINS._Entity, new Criterion(new Path(REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(invoice)))
                .Run().Cast<REMAINS>().Select(r => r.Amount.Value).OrderBy(a => a).ToArray();

        [Fact]
        public void PostingIsRefusedForAnEmptyInvoiceAndOnALockedStorage()
        {
            using (TestHost.Instance.Server.Enter())
            {
                var empty = Receipt();
                // Posting a receipt with no items must fail with exactly this message.
                var noItems = Assert.Throws<VCLib.Exceptions.ClientInformationException>(() => new Process("SpendInvoiceProcess", empty).Run());
                Assert.Equal("В накладной отсутствуют элементы!", noItems.Message);

                var receipt = Receipt(1);
                // LockStorage is run once here to lock the receipt's storage and once more in
                // finally, after which the storage is checked to be unlocked.
                new Process("LockStorage", receipt.Storage).Run();
                try
                {
                    var refused = Assert.Throws<VCLib.Exceptions.ClientInformationException>(() => new Process("SpendInvoiceProcess", receipt).Run());
                    Assert.StartsWith("Склад заблокирован", refused.Message);
                    // The refused posting must leave no remains behind.
                    Assert.Empty(RemainsOf(receipt));
                }
                finally
                {
                    // Runs even when an assertion above fails, so the storage is never left locked
                    // for later tests.
                    new Process("LockStorage", receipt.Storage).Run();
                }
                // The main storage is read again through a new Apartment, confirming the second
                // run released the lock on it.
                Assert.False(STORAGE.GetInstance(MainStorage, new Apartment()).Locked.Value);
            }
        }
    }
}
