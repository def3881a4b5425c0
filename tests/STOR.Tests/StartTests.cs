/*
 * Checks what starting the test host leaves in place. The server must map the STOR entity name to
 * its class and run the MarkProcessHolder and ImportProcessHandler components in the server state.
 * Once the current storage is set, the main window must show the STOR menus and the storage
 * toolbar.
 */
using System.Linq;
using System.Windows.Forms;
using GEst.Client.Holders;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Expression;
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
    

        [Fact]
        public void MainWindowShowsStorMenusAndToolbarForTheChosenStorage()
        {
            var parameters = TestHost.Instance.Client.GetComponentInfo(ParametersHolder.Key).Get<ParameterHolder>();
            // CURRENT_STORAGE is set as a local parameter and sent to the server before the main
            // form is created, so the window is built for the main storage.
            parameters.SetLocalParameter("CURRENT_STORAGE", new ConstOperand(InvoiceTests.MainStorage));
            parameters.SendLocalParametersToServer(true);

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var menus = mainForm.Menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
                foreach (var menu in new[] { "Складской учет", "Справочники", "Настройки", "Импорт-Экспорт" })
                    Assert.Contains(menu, menus);
                var toolbar = mainForm.ToolBars["ТулбарДляСклада"].Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
                Assert.Contains("Склад", toolbar);
                Assert.Contains("Группированные товарные запасы", toolbar);
            }
        }
    }
}
