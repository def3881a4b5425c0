using GEst.Common;
using GEst.Common.Filter;
using STOR.Entities;
using Xunit;

namespace STOR.Tests
{
    public class ObjectModelTests
    {
        public ObjectModelTests()
        {
            // SchemaEntities registers these once it is in the build.
            TestHost.Instance.Client.RegisterObjectType(PAYMENT_TYPE._Entity, typeof(PAYMENT_TYPE));
            TestHost.Instance.Client.RegisterObjectType(SUPPLIER_CONTRACT_GROUP._Entity, typeof(SUPPLIER_CONTRACT_GROUP));
        }

        [Fact]
        public void PaymentTypeIsSavedAndReadBackWithItsLink()
        {
            var finance = (ENUMS)BaseObject.GetInstance(ENUMS._Entity, true);
            finance.Code.Value = "01";
            finance.Save();
            PAYMENT_TYPE.GetInstance(9001)?.Delete();
            var paymentType = PAYMENT_TYPE.GetInstance();
            paymentType.Code.Value = 9001;
            paymentType.Name.Value = "Бюджет";
            paymentType.Finance = finance;
            paymentType.Save();

            using (new ApartmentContext(true))
            {
                var again = PAYMENT_TYPE.GetInstance(paymentType.PrimaryKey);
                Assert.Equal("Бюджет", again.Name.Value);
                Assert.Equal("01", again.Finance.Code.Value);
            }
        }

        [Fact]
        public void NewContractGroupStartsWithEmptyAlias()
        {
            var group = SUPPLIER_CONTRACT_GROUP.GetInstance();
            Assert.Equal(string.Empty, group.Alias.Value);
            Assert.False(group.Alias.IsNull);
        }
    }
}
