using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Client;
using STOR.Client;
using STOR.Entities;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>The rest of job 22: a registrator message's commands where the program shows them besides "Документы в РВ".</summary>
    public class RegistratorMessageTests : IClassFixture<RegistratorProgram>
    {
        public RegistratorMessageTests(RegistratorProgram registrator)
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        /// <summary>Clicks the menu item of the control's context menu, opened as a right click opens it.</summary>
        private static void ClickMenu(Control control, string item)
        {
            var menu = control.ContextMenuStrip;
            menu.Show(control, Point.Empty);
            try
            {
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
            }
            finally
            {
                menu.Close();
            }
        }

        [Fact]
        public void AMessagesIdIsChangedFromTheSendingFormsMenu()
        {
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var invoice = RegistratorTests.MedicalUseInvoice();
                var message = RegistratorTests.CreateMessage(invoice);
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // Настройки › "Отправка сообщений на РВ": the message's menu, "Изменить ID сообщения".
                    mainForm.Commands.GetCollection("Настройки").Single(c => c.Name == "Отправка сообщений на РВ").Execute();
                    var form = Assert.IsType<SendToRvDocumentForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var messages = Find<ListView>(form, "MessagesListView");
                    messages.Items.Cast<ListViewItem>().Single(i => ((REGISTRATOR_MESSAGE)i.Tag).Equals(message)).Selected = true;
                    Assert.Empty(ClosingModals(() => ClickMenu(messages, "Изменить ID сообщения")));

                    var changed = RegistratorTests.MessageOf(invoice.PrimaryKey);
                    Assert.NotEqual(message.MdlpRequestId.Value, changed.MdlpRequestId.Value);
                    Assert.Equal(changed.MdlpRequestId.Value.ToString(), (string)Newtonsoft.Json.Linq.JObject.Parse(changed.Request.Value)["rvRequestId"]);
                }
                finally
                {
                    foreach (var f in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList()) FormsHost.Close(f, true);
                }
            }
        }
    }
}
