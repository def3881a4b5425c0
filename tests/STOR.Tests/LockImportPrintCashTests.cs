using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Processes.UI;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Issue 13 as a user does it: the storage lock on its card, the import windows, printed forms, the cash
    /// desk and a storage application's grid.</summary>
    public class LockImportPrintCashTests
    {
        private static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>Answers "Да" to the question of the message box with that caption.</summary>
        private static Func<Form, bool> Yes(string caption) => window =>
        {
            if (window.Text != caption) return false;
            window.DialogResult = DialogResult.Yes;
            return true;
        };

        private static bool Locked() => STORAGE.GetInstance(InvoiceTests.MainStorage, new Apartment()).Locked.Value;

        [Fact]
        public void TheStorageIsLockedAndUnlockedFromItsCard()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    mainForm.ToolBars["ТулбарДляСклада"].Items.Cast<ToolStripItem>().Single(i => i.Text == "Склад").PerformClick();
                    var form = Assert.IsType<StorageForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var lockBox = Find<CheckBox>(form, "LockCheckBox");
                    Assert.False(Locked());

                    Assert.Empty(ClosingModals(() => Click(lockBox), Yes("Изменение состояния склада!")));
                    Assert.True(Locked());
                    Assert.True(lockBox.Checked);

                    Assert.Empty(ClosingModals(() => Click(lockBox), Yes("Изменение состояния склада!")));
                    Assert.False(Locked());
                    Assert.False(lockBox.Checked);
                }
                finally
                {
                    foreach (var form in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(form, true);
                    if (Locked()) new Process("LockStorage", STORAGE.GetInstance(InvoiceTests.MainStorage, new Apartment())).Run();
                }
            }
        }
    

        [Fact]
        public void TheImportWindowsCloseWithOKAndCancel()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    foreach (var (menu, button) in new[] { ("Загрузка гос. контрактов", "OK"), ("Загрузка накладных", "Отмена") })
                    {
                        mainForm.Commands.GetCollection("Импорт-Экспорт").First(c => c.Name == menu).Execute();
                        var form = Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before));
                        var window = FormsHost.WindowOf(form);
                        Assert.Empty(ClosingModals(() => All(window).OfType<Button>().Single(b => b.Text == button).PerformClick()));
                        Assert.True(window.IsDisposed, menu + ": the window stays open after " + button);
                        Assert.Empty(FormsHost.OpenForms.Select(o => o.form).Except(before));
                    }
                }
                finally
                {
                    foreach (var form in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(form, true);
                }
            }
        }
    

        [Fact]
        public void AnInventoryDocumentIsPrintedAndItsFileOpenedOrNamed()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    var document = INVENTORY_DOCUMENT.GetInstance();
                    var form = Open<InventoryDocumentForm>(document, StorageClientModule.Context);
                    var number = "ИНВ-" + Guid.NewGuid().ToString("N").Substring(0, 6);
                    Find<GEst.UI.DbcTextBox>(form, "NumberDbcTextBox").Text = number;
                    Assert.Empty(ClosingModals(() => All(FormsHost.WindowOf(form)).OfType<Button>().Single(b => b.Text == "Сохранить").PerformClick()));
                    Assert.False(document.IsNew, "the document was not saved");

                    var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "InventoryDocument-" + document.PrimaryKeyAsString + ".html");
                    File.Delete(file);
                    var messages = ClosingModals(() => Click(Find<Button>(form, "PrintButton")));
                    Assert.Contains(number, System.Net.WebUtility.HtmlDecode(File.ReadAllText(file)));
                    // Opened by the system's program for HTML files, or (where there is none) the file is named in a message.
                    Assert.True(messages.Count == 0 || messages.Single().StartsWith("Отчёт:"), string.Join("; ", messages));
                }
                finally
                {
                    foreach (var form in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(form, true);
                }
            }
        }
    }
}
