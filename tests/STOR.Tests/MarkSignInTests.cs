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
using VCLib.Exceptions;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Signing in to the marking service (its stand-in, Mdlp.exe, started with the program): the storage's
    /// accounting system, the certificate, the token and its end.</summary>
    public class MarkSignInTests : IDisposable
    {
        public MarkSignInTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            // Each test starts signed out, on the main storage (MarkLogout, as a change of storage runs it).
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
            new Process("MarkLogout", LocalConfiguration.Storage).Run();
        }

        public void Dispose() => TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);

        /// <summary>The token the marking module holds (null when signed out).</summary>
        private static Guid? Token()
        {
            var module = TestHost.Instance.Client.GetComponentInfo(new ComponentKey("STOR", "MarkClientModule")).Component;
            var token = (MarkServiceType.ResponseToken)module.GetType().GetField("Token", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(module);
            return token?.token;
        }

        /// <summary>The marking service keeps the token: its file in the stand-in's folder beside the tests.</summary>
        private static bool ServiceKeeps(Guid token) =>
            File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mdlp-data", "tokens", token + ".json"));

        /// <summary>Signs in as every marking command does first (the module's "Authorization"), choosing the test
        /// certificate in SelectCertificateForm when it is asked for. Gives how many times it was asked for.</summary>
        private static int SignIn()
        {
            int asked = 0;
            var messages = ClosingModals(() =>
            {
                var authorization = new Process("Authorization");
                Assert.True((bool)authorization.Run()[authorization]);
            }, window =>
            {
                if (!(window is SelectCertificateForm)) return false;
                asked++;
                ChooseTestCertificate(window);
                return true;
            });
            Assert.Empty(messages);
            return asked;
        }

        /// <summary>A new storage the user works at (linked to the user), made current.</summary>
        private static STORAGE NewStorage()
        {
            var storage = STORAGE.GetInstance();
            storage.Name.Value = "Склад " + Guid.NewGuid().ToString("N").Substring(0, 8);
            ((USER_STORAGE_LINK)storage.UserStorageLinks.AddNewChild()).Users = LocalConfiguration.CurrentUser;
            storage.Save();
            TransferTests.SetCurrentStorage(storage.StorageID.Value);
            return storage;
        }

        [Fact]
        public void AnAccountingSystemEnteredFromTheStorageCardIsSavedWithTheStorage()
        {
            var clientId = Guid.NewGuid().ToString();
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var storage = NewStorage();
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // Toolbar "Склад": the current storage's card; its accounting system picked with the box's button,
                    // and in the pick list made new ("Новый"): AccountingSystemForm, filled and saved with OK.
                    mainForm.ToolBars["ТулбарДляСклада"].Items.Cast<ToolStripItem>().Single(i => i.Text == "Склад").PerformClick();
                    var card = Assert.IsType<StorageForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    Assert.Equal(storage.StorageID.Value, ((STORAGE)card.Data).StorageID.Value);
                    var box = Find<GEst.UI.VCLibLinkBox>(card, "SystemLinkBox");
                    BaseObject made = null;
                    var messages = ClosingModals(() => All(box).OfType<Button>().Single().PerformClick(), window =>
                    {
                        if (!(window is GEst.UI.ListWindow list) || made != null) return false;
                        // A timer does not tick while its handler runs: the form opened from the list is handled by
                        // one of its own (which leaves the list alone).
                        Assert.Empty(ClosingModals(() => made = (BaseObject)list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().First(c => c.ProcessName == ObjectCommandFactory.NewObjectProcedureName)), inner =>
                        {
                            if (!(inner is HostWindow host && host.Content is AccountingSystemForm form)) return inner == list;
                            Find<Control>(form, "NameDbcTextBox").Text = "Учетная система " + clientId;
                            Find<Control>(form, "ClientIdDbcTextBox").Text = clientId;
                            Find<Control>(form, "SecretCodeDbcTextBox").Text = "secret";
                            All(host).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                            return true;
                        }));
                        list.List.GoToObject(made);
                        All(list).OfType<Button>().Single(b => b.Text == "Выбрать").PerformClick();
                        return true;
                    });
                    Assert.Empty(messages);
                    Assert.NotNull(made);
                    Assert.True(card.DoSave(), "the storage was not saved");

                    var saved = STORAGE.GetInstance(storage.StorageID.Value, new Apartment());
                    Assert.Equal(clientId, saved.AccountingSystem.ClientId.Value);
                    Assert.Equal("secret", saved.AccountingSystem.SecretCode.Value);
                }
                finally
                {
                    CloseFormsOpenedSince(before);
                }
            }
        }

        [Fact]
        public void SignInWithTheTestCertificateGivesATokenThatTheNextCallWithinItsLifeUses()
        {
            Assert.Equal(1, SignIn());
            var token = Token().Value;
            Assert.True(ServiceKeeps(token));

            Assert.Equal(0, SignIn());
            Assert.Equal(token, Token());
        }

        [Fact]
        public void SignInIsRefusedForAStorageWithoutAnAccountingSystemAndForAWrongSecret()
        {
            var storage = NewStorage();
            Assert.Equal("У склада не указана учетная система!", Assert.Throws<ClientInformationException>(() => SignIn()).Message);

            // The seed's client id with another secret: the marking service refuses it, as CheckError shows a 401.
            var wrong = ACCOUNTING_SYSTEM.GetInstance();
            wrong.ClientId.Value = ACCOUNTING_SYSTEM.GetInstance(new Guid("c5000000-0000-4000-8000-000000000001")).ClientId.Value;
            wrong.SecretCode.Value = "wrong";
            wrong.Save();
            storage.AccountingSystem = wrong;
            storage.Save();
            var refused = Assert.Throws<ClientInformationException>(() => SignIn()).Message;
            Assert.Contains("Статус: Требуется авторизация. Запрос:/auth", refused);
            Assert.Null(Token());
        }

        [Fact]
        public void ChangingTheStorageInSettingsEndsTheToken()
        {
            SignIn();
            var token = Token().Value;
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var choose = ((ToolStripMenuItem)mainForm.Menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Настройки"))
                    .DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Установить склад");
                // Настройки › "Установить склад": the storage chosen in its list.
                void Choose(Guid storage) => Assert.Empty(ClosingModals(() => choose.PerformClick(), window =>
                {
                    if (!(window is GEst.UI.ListWindow list)) return false;
                    list.List.GoToObject(STORAGE.GetInstance(storage));
                    All(list).OfType<Button>().Single(b => b.Text == "Выбрать").PerformClick();
                    return true;
                }));
                try
                {
                    Choose(TransferTests.SecondStorage);
                    Assert.Equal(TransferTests.SecondStorage, LocalConfiguration.Storage.StorageID.Value);
                    Assert.Null(Token());
                    Assert.False(ServiceKeeps(token));
                }
                finally
                {
                    // The main storage again, as the other tests expect it at the next start.
                    Choose(InvoiceTests.MainStorage);
                }
            }
        }
    }
}
