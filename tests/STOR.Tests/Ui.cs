using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Processes.UI;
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
                        texts.Add(f.Text + ": " + string.Join(" ", All(f).Select(c => c.Text)));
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
