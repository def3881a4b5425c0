/*
 * Tests the STOR entity classes against the test host's seeded data, with each test first
 * registering the schema's object types with the host client in the constructor. It reads a seeded
 * storage with its links, and saves and rereads a payment type with its finance link. It also
 * checks a new contract group's default alias, the refusal of a period closing on save, and which
 * package link the remains object returns for "cWriteOff". The tests share the host's data, so the
 * payment-type test first removes any earlier record with its code.
 */
using System;
using System.Linq;
using GEst.Common;
using STOR.Entities;
using Xunit;

namespace STOR.Tests
{
    public class ObjectModelTests
    {
        /// <summary>
        /// Primary key of the seeded storage read by the first test.
        /// </summary>
        private static readonly Guid MainStorage = new Guid("c2000000-0000-4000-8000-000000000001");

        public ObjectModelTests()
        {
            // The schema starters call this at the start once they are in the build.
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
        }

        [Fact]
        public void SeededStorageComesBackWithItsLinksAndChildren()
        {
            var storage = STORAGE.GetInstance(MainStorage);
            Assert.Equal("Основной склад", storage.Name.Value);
            Assert.Equal("Иванова М. П.", storage.ResponsiblePerson.Fields[POST.aFIo].Value);
            var link = storage.UserStorageLinks.Cast<USER_STORAGE_LINK>().Single();
            Assert.Equal(storage, link.Storage);
        }

        [Fact]
        public void PaymentTypeIsSavedAndReadBackWithItsLink()
        {
            var finance = (ENUMS)BaseObject.GetInstance(ENUMS._Entity, true);
            finance.Code.Value = "01";
            finance.Save();
            // Removes a payment type left with this code by an earlier run, so the lookup below
            // finds only the one saved here; GetInstance may return null, hence the
            // null-conditional call.
            PAYMENT_TYPE.GetInstance(9001)?.Delete();
            var paymentType = PAYMENT_TYPE.GetInstance();
            paymentType.Code.Value = 9001;
            paymentType.Name.Value = "Бюджет";
            paymentType.Finance = finance;
            paymentType.Save();

            // Reads the payment type back inside a new ApartmentContext, apart from the objects
            // built above, so the name and the finance link's code are checked as loaded.
            using (new ApartmentContext(true))
            {
                var again = PAYMENT_TYPE.GetInstance(9001);
                Assert.Equal("Бюджет", again.Name.Value);
                Assert.Equal("01", again.Finance.Code.Value);
            }
        }

        [Fact]
        public void NewContractGroupStartsWithEmptyAlias()
        {
            var group = SUPPLIER_CONTRACT_GROUP.GetInstance();
            Assert.Equal(string.Empty, group.Alias.Value);
        }

        [Fact]
        public void PeriodClosingOfTheSignedInUserIsRefusedWithAnActualDateAfterTheCloseDate()
        {
            var period = PERIOD_CLOSING.GetInstance();
            Assert.Equal("admin", period.Users.UserName.Value);
            period.CloseDate.Value = new DateTime(2026, 1, 31);
            period.ActualDate.Value = new DateTime(2026, 2, 1);
            // Saving must throw a ClientInformationException carrying the date error, because the
            // actual date lies one day after the close date for the signed-in user.
            var refused = Assert.Throws<VCLib.Exceptions.ClientInformationException>(() => period.Save());
            Assert.Contains("Не верно указанна дата!", refused.Message);
        }

        [Fact]
        public void RemainsWriteOffPackageIsTheFirstFlaggedLink()
        {
            var remains = REMAINS.GetInstance();
            var box = (REMAINS_LINK_PACKAGE_TYPE)remains.RemainsLinkPackageTypes.AddNewChild();
            var piece = (REMAINS_LINK_PACKAGE_TYPE)remains.RemainsLinkPackageTypes.AddNewChild();
            box.WriteOff.Value = false;
            piece.WriteOff.Value = true;
            // With the first link unflagged and the second flagged, the attribute must resolve to
            // the second link, the very same instance.
            Assert.Same(piece, remains.GetAttribute("cWriteOff"));
        }
    }
}
