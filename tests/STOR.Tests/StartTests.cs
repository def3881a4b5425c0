using GEst.Common;
using STOR.Entities;
using VCLib.Common;
using Xunit;

namespace STOR.Tests
{
    public class StartTests
    {
        [Fact]
        public void ServerStartRegistersStorEntitiesAndStartsItsComponents()
        {
            var server = TestHost.Instance.Server;
            Assert.Equal(typeof(STORAGE_INVOICE_ADD), server.GetObjectType(STORAGE_INVOICE_ADD._Entity));
            foreach (var name in new[] { "MarkProcessHolder", "ImportProcessHandler" })
                Assert.Equal(ExecutionState.Server, server.GetComponentInfo(new ComponentKey("STOR", name)).State);
        }
    }
}
