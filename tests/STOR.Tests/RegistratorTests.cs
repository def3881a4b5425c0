using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Common.UI;
using GEst.Processes.UI;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Job 22 as a user does it: the disposal registrator (РВ, the stand-in stubs/Registrator, started here as
    /// start.sh starts it) asked from the registrators' list, and the senders registered for it.</summary>
    public class RegistratorTests : IClassFixture<RegistratorProgram>
    {
        private static readonly Guid SeededRegistrator = new Guid("c5000000-0000-4000-8000-000000000001");

        public RegistratorTests(RegistratorProgram registrator)
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        /// <summary>The registrators' list (the module's context "Mark"), in a window of its own.</summary>
        private static GEst.UI.ListWindow Registrators()
        {
            OpenListProcess.Run(new StandardListFormParameters { Entity = WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName, Caption = "Регистраторы выбытия", Context = "Mark" }, false);
            return Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Entity == WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName);
        }

        private static List<string> Run(GEst.UI.ListWindow list, string command) =>
            ClosingModals(() => list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().Single(c => c.Name == command)));

        [Fact]
        public void TheRegistratorsStateSettingsAndDeviceInfoAreShownByItsCommands()
        {
            using (TestHost.Instance.CreateMainForm())
            {
                var list = Registrators();
                try
                {
                    list.List.GoToObject(WRITE_OFF_REGISTRATORS_DICTIONARY.GetInstance(SeededRegistrator, new Apartment()));
                    Assert.Contains("\"READY\"", Assert.Single(Run(list, "Запросить статус")));
                    Assert.Contains("\"port\": 8092", Assert.Single(Run(list, "Запросить настройки")));
                    Assert.Contains("\"deviceId\": \"RV-0001\"", Assert.Single(Run(list, "Запросить информацию об устройстве")));
                }
                finally
                {
                    list.Close();
                }
            }
        }

        [Fact]
        public void ARegistratorEnteredWithAWrongPasswordIsRefused()
        {
            using (TestHost.Instance.CreateMainForm())
            {
                var list = Registrators();
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().First(c => c.ProcessName == ObjectCommandFactory.NewObjectProcedureName));
                    var form = Assert.IsType<WriteOffRegistratorsDictionaryForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var entered = (WRITE_OFF_REGISTRATORS_DICTIONARY)form.Data;
                    InvoiceLinesTests.Type(form, "NameDbcTextBox", "РВ " + Guid.NewGuid().ToString("N").Substring(0, 8));
                    InvoiceLinesTests.Type(form, "AdressDbcTextBox", "localhost");
                    InvoiceLinesTests.Type(form, "PortSTORNumBox", "8092");
                    InvoiceLinesTests.Type(form, "LoginTextBox", "rv");
                    InvoiceLinesTests.Type(form, "PasswordTextBox", "not-the-password");
                    Assert.True(form.DoSave());
                    FormsHost.Close(form, true);

                    list.List.RefreshList(true, true);
                    list.List.GoToObject(entered);
                    // The generic error box of the platform: the message is the box's text, not a control's.
                    var shown = new List<string>();
                    ClosingModals(() => list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().Single(c => c.Name == "Запросить статус")), box =>
                    {
                        shown.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box));
                        box.Close();
                        return true;
                    });
                    Assert.Contains("(401) Unauthorized", Assert.Single(shown));
                }
                finally
                {
                    list.Close();
                    foreach (var f in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList()) FormsHost.Close(f, true);
                }
            }
        }
    }

    /// <summary>The registrator's program, started for the tests as start.sh starts it and ended after them (one
    /// already listening on its port, as under start.sh, is used as it is).</summary>
    public sealed class RegistratorProgram : IDisposable
    {
        private readonly System.Diagnostics.Process program;

        public RegistratorProgram()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "STOR.Tests"), Path.Combine("stubs", "Registrator"));
            program = System.Diagnostics.Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(directory, "Registrator.exe") + "\"") { UseShellExecute = false });
            for (int i = 0; i < 100; i++, Thread.Sleep(200))
            {
                try { using (new TcpClient("127.0.0.1", 8092)) return; }
                catch (SocketException) { }
            }
            throw new InvalidOperationException("the registrator's program does not listen on 8092");
        }

        public void Dispose()
        {
            if (!program.HasExited) program.Kill();
        }
    }
}
