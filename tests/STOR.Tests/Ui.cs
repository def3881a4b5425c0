using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Processes.UI;
using STOR.Client;
using VCLib.Common;
using Xunit;

namespace STOR.Tests
{
    /// <summary>What the tests do in the windows as a user would: open an object's form, find its controls, answer the
    /// modal windows it shows.</summary>
    internal static class Ui
    {
        /// <summary>Opens the object's form non-modally, as a list's "open" does, and gives the form the shell shows for it.</summary>
        internal static object Open(BaseObject bo, string context)
        {
            OpenFormProcess.Run(bo, false, context);
            var found = FormsHost.OpenForms.Where(o => ReferenceEquals((o.form as GEst.UI.Common.IForm)?.Data, bo)).ToList();
            Assert.True(found.Count == 1, bo.DataName + ": no form was opened");
            Assert.True(found[0].window.Visible, bo.DataName + ": the window is not shown");
            return found[0].form;
        }

        internal static T Open<T>(BaseObject bo, string context) where T : class => Assert.IsType<T>(Open(bo, context));

        internal static TC Find<TC>(Control form, string name) where TC : Control
        {
            var found = form.Controls.Find(name, true);
            Assert.True(found.Length == 1, name + ": " + found.Length + " controls");
            return Assert.IsAssignableFrom<TC>(found[0]);
        }

        /// <summary>Text typed into a box, which the user then leaves (its Validated: the form reacts to the edit).</summary>
        internal static void Type(Control box, string text)
        {
            box.Text = text;
            typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
        }

        /// <summary>The controls of a form, nested ones too.</summary>
        internal static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        private static IEnumerable<Command> AllCommands(CommandCollection c) => c.Concat(c.Collections.SelectMany(AllCommands));

        /// <summary>Runs the menu command and gives the list window it opened.</summary>
        internal static GEst.UI.ListWindow OpenList(VCLib.Client.MainForm mainForm, string caption)
        {
            AllCommands(mainForm.Commands).Single(c => c.Name == caption).Execute();
            return Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Caption == caption);
        }

        /// <summary>"Новый" in a list.</summary>
        internal static void New(GEst.UI.ListWindow list) =>
            list.List.ExecCommand(list.List.ContextCommands.OfType<ProcessCommand>().First(c => c.ProcessName == ObjectCommandFactory.NewObjectProcedureName));

        /// <summary>A list's command that opens its chosen object.</summary>
        internal static ProcessCommand OpenCommand(GEst.UI.ListWindow list) =>
            list.List.ContextCommands.OfType<ProcessCommand>().First(c => c.Purpose == ProcessCommandPurpose.Main || c.Purpose == ProcessCommandPurpose.ViewObject);

        /// <summary>The OK button of a modal form's window.</summary>
        internal static void PressOk(Form window) =>
            window.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == "OK").PerformClick();

        /// <summary>The test certificate chosen in SelectCertificateForm, when signing in to marking asks for one.</summary>
        internal static void ChooseTestCertificate(Form window)
        {
            var certificates = Find<ListView>(window, "CertificatesListView");
            certificates.SelectedItems.Clear();
            certificates.Items.Cast<ListViewItem>().First(i => ((X509Certificate2)i.Tag).Subject.Contains("CN=STOR test signer")).Selected = true;
            Find<Button>(window, "OkButton").PerformClick();
        }

        /// <summary>The forms opened since before closed (unsaved).</summary>
        internal static void CloseFormsOpenedSince(IEnumerable<object> before)
        {
            foreach (var f in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList()) FormsHost.Close(f, true);
        }

        /// <summary>The list windows and the forms opened since before closed.</summary>
        internal static void CloseAll(IEnumerable<object> before)
        {
            foreach (var w in Application.OpenForms.OfType<GEst.UI.ListWindow>().ToList()) w.Close();
            CloseFormsOpenedSince(before);
        }

        /// <summary>A message box's text (null for another window): Mono's message box draws it, no control of it holds it.</summary>
        internal static string MessageText(Form window) =>
            window.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(window) as string;

        /// <summary>A handler of modal windows (for ClosingModals) that takes the window holding a T: fills it with fill
        /// and presses its OK.</summary>
        internal static Func<Form, bool> Filling<T>(Action<T> fill) where T : Control
        {
            var handled = new HashSet<Form>();
            return window =>
            {
                var form = All(window).OfType<T>().SingleOrDefault();
                if (form == null) return false;
                // Filled after the timer's tick, so that a window the filling opens is handled in turn.
                if (handled.Add(window))
                    window.BeginInvoke(new Action(() =>
                    {
                        fill(form);
                        All(window).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    }));
                return true;
            };
        }

        /// <summary>Runs action while a timer handles any modal window it shows: onModal may take it (true: handled),
        /// else (a message box) it is closed and its texts given.</summary>
        internal static List<string> ClosingModals(Action action, Func<Form, bool> onModal = null)
        {
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        if (f.IsDisposed || onModal != null && onModal(f)) continue;
                        texts.Add(f.Text + ": " + string.Join(" ", new[] { MessageText(f) }.Where(t => t != null).Concat(All(f).Select(c => c.Text))));
                        f.DialogResult = DialogResult.Cancel;
                        f.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }
}
