using System;
using System.Linq;
using System.Windows.Forms;
using GEst.Client;
using STOR.Entities;
using Xunit;

namespace STOR.Tests
{
    /// <summary>The disposal registrator's answer (its stand-in, started as RegistratorTests start it): a report's codes
    /// checked against the marking service's registry, the report that passes filed there as the storage's document,
    /// which the message's list opens with its ticket.</summary>
    public class RegistratorResultTests : IClassFixture<RegistratorProgram>, IDisposable
    {
        public RegistratorResultTests(RegistratorProgram registrator)
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            // The registry as its seed has it (what earlier runs' documents changed forgotten), the storages marking.
            MarkDocumentsTests.ResetRegistry();
            MarkDocumentsTests.SetMark(true);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        public void Dispose() => MarkDocumentsTests.SetMark(false);

        [Fact]
        public void AMedicalUseInvoicesReportIsAnsweredWithItsResultAndMarkingDocument()
        {
            // Its two boxes are packs 7 and 8 of the registry's seed, the main storage's, in circulation (no other test's).
            var invoice = RegistratorTests.MedicalUseInvoice();
            int n = 7;
            foreach (INVOICE_ITEM item in invoice.InvoiceItems)
            {
                item.GTINSerialNumber.Value = "04607001234562STOR" + (n++).ToString("D9");
                item.Barcode.Value = "01" + item.GTINSerialNumber.Value.Substring(0, 14) + "21" + item.GTINSerialNumber.Value.Substring(14) + (char)29 + "91EE06";
            }
            invoice.Save();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var message = RegistratorTests.CreateMessage(invoice);

                    // Складской учет › Маркировка › "Документы в РВ": sent, its status asked: done, each code passed.
                    mainForm.Commands.GetCollection("Складской учет").GetCollection("Маркировка").Single(c => c.Name == "Документы в РВ").Execute();
                    var list = Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == REGISTRATOR_MESSAGE.EntityName);
                    list.List.GoToObject(message);
                    Assert.Empty(RegistratorTests.Run(list, "Отправить"));
                    Assert.Empty(RegistratorTests.Run(list, "Запросить статус"));
                    var answered = RegistratorTests.MessageOf(invoice.PrimaryKey);
                    Assert.Equal((int)MdlpMessageStatus.WaitingForReslt, answered.Status.Value);
                    var result = Newtonsoft.Json.Linq.JObject.Parse(answered.Response.Value)["results"];
                    Assert.Equal("SUCCESS", (string)result["status"]);
                    Assert.Equal(new[] { "04607001234562STOR000000007", "04607001234562STOR000000008" }, result["result"]["marks"].Children<Newtonsoft.Json.Linq.JProperty>().Select(m => (string)m.Value["sgtin"]).ToArray());
                    Assert.Equal(answered.MarkId.Value.ToString(), (string)result["result"]["mdlpRequestId"]);

                    // The message opened from the list (RegistratorMessageForm): its tab "Ответ" shows that answer.
                    list.List.ExecCommand(Ui.OpenCommand(list));
                    var shown = Ui.Find<Control>(FormsHost.OpenForms.Select(o => o.form).OfType<STOR.Client.RegistratorMessageForm>().Single(), "ResponceDbcTextBox").Text;
                    Assert.Contains("\"SUCCESS\"", shown);

                    // "Открыть документ из МДЛП" (signing in to marking): the report filed as a prescription's with its codes; "Открыть квитанцию …": accepted.
                    list.List.GoToObject(answered);
                    var document = Assert.Single(MarkDocumentsTests.Signing(() => list.List.ExecCommand(list.List.ContextCommands.OfType<GEst.Common.ProcessCommand>().Single(c => c.Name == "Открыть документ из МДЛП"))));
                    Assert.Contains("skzkm_recipe", document);
                    Assert.Contains("04607001234562STOR000000008", document);
                    Assert.Contains("Completed", Assert.Single(RegistratorTests.Run(list, "Открыть квитанцию документа из МДЛП")));
                }
                finally
                {
                    Ui.CloseAll(before);
                }
            }
        }
    }
}
