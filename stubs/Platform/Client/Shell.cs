// Stand-in of the host platform (not STOR's code): the client shell's windows: how a form chosen for
// COMMAND_OPEN_FORM is shown (a Form as it is, any other control in a window of its own), closing a form
// (CloseFormProcess), the read-only view of an object no module has a form for, the user messages
// (ExceptionHandler, the GEst MessageBox) and the look-ups forms make (UIHelper).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Common;
using VCLib.Common;

namespace GEst.Common.UI
{
    /// <summary>
    /// The platform's message box: the Windows Forms one, with the platform's icon (GEst.Common.UI.MessageBoxIcon,
    /// the icon ClientInformationException carries).
    /// </summary>
    public static class MessageBox
    {
        private static global::System.Windows.Forms.MessageBoxIcon Icon(MessageBoxIcon icon) => (global::System.Windows.Forms.MessageBoxIcon)(int)icon;

        public static DialogResult Show(string text) => global::System.Windows.Forms.MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => global::System.Windows.Forms.MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => global::System.Windows.Forms.MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            global::System.Windows.Forms.MessageBox.Show(text, caption, buttons, Icon(icon));
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
            global::System.Windows.Forms.MessageBox.Show(text, caption, buttons, Icon(icon), defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => global::System.Windows.Forms.MessageBox.Show(owner, text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => global::System.Windows.Forms.MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) =>
            global::System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            global::System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, Icon(icon));
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
            global::System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, Icon(icon), defaultButton);
    }
}

namespace GEst.Client
{
    using GEst.Client.UI;

    /// <summary>Shows an error to the user: a ClientInformationException as its message with its caption and icon, anything else as an error with its details.</summary>
    public static class ExceptionHandler
    {
        public static void Catch(Exception ex)
        {
            while ((ex is TargetInvocationException || ex is AggregateException) && ex.InnerException != null)
                ex = ex.InnerException;
            if (ex == null) return;
            var info = ex as VCLib.Exceptions.ClientInformationException ?? FindInner<VCLib.Exceptions.ClientInformationException>(ex);
            if (info != null)
            {
                var text = string.IsNullOrEmpty(info.Details) ? info.Message : info.Message + Environment.NewLine + Environment.NewLine + info.Details;
                GEst.Common.UI.MessageBox.Show(Owner(), text, string.IsNullOrEmpty(info.Caption) ? "Сообщение" : info.Caption, MessageBoxButtons.OK, info.Icon);
                return;
            }
            // A refusal a stored procedure raises for the user (RAISE EXCEPTION, P0001) is shown as its message alone.
            var raised = ex as Npgsql.PostgresException ?? FindInner<Npgsql.PostgresException>(ex);
            if (raised != null && raised.SqlState == "P0001")
            {
                GEst.Common.UI.MessageBox.Show(Owner(), raised.MessageText, "Сообщение", MessageBoxButtons.OK, GEst.Common.UI.MessageBoxIcon.Warning);
                return;
            }
            Console.Error.WriteLine(ex);
            global::System.Windows.Forms.MessageBox.Show(Owner(), ex.Message + Environment.NewLine + Environment.NewLine + ex, "Ошибка",
                MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Error);
        }

        private static T FindInner<T>(Exception ex) where T : Exception
        {
            for (var e = ex.InnerException; e != null; e = e.InnerException)
                if (e is T t) return t;
            return null;
        }

        private static IWin32Window Owner()
        {
            var active = Form.ActiveForm;
            if (active != null && active.Visible && !active.InvokeRequired) return active;
            var main = VCLib.Client.MainForm.Form;
            return main != null && main.Visible ? main : null;
        }
    }

    /// <summary>Reads the members of a form that STOR's code uses (Caption, Data, FormID, CanClose(bool)) by name, whatever the form's class.</summary>
    internal static class FormAdapter
    {
        private static PropertyInfo Property(object obj, string name) =>
            obj?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name == name && p.CanRead && p.GetIndexParameters().Length == 0)
                .OrderBy(p => Depth(obj.GetType(), p.DeclaringType)).FirstOrDefault();

        private static int Depth(global::System.Type type, global::System.Type declaring)
        {
            int depth = 0;
            for (var t = type; t != null && t != declaring; t = t.BaseType) depth++;
            return depth;
        }

        internal static object Get(object obj, string name)
        {
            try { return Property(obj, name)?.GetValue(obj); }
            catch (TargetInvocationException) { return null; }
        }

        /// <summary>Sets a property the form has (and may be set); a form without it is left as it is.</summary>
        internal static void Set(object obj, string name, object value)
        {
            var property = Property(obj, name);
            if (property == null || !property.CanWrite || !property.PropertyType.IsInstanceOfType(value)) return;
            try { property.SetValue(obj, value); }
            catch (TargetInvocationException) { }
        }

        public static string Caption(object form)
        {
            var caption = Get(form, "Caption") as string;
            if (!string.IsNullOrEmpty(caption)) return caption;
            if (form is Control control && !string.IsNullOrEmpty(control.Text)) return control.Text;
            return Data(form) is BaseObject bo ? (bo.Description.Caption ?? bo.DataName) + (bo.IsNew ? " (новый)" : ": " + bo.DisplayName) : null;
        }

        public static object Data(object form) => Get(form, "Data");

        public static string FormID(object form) => Get(form, "FormID") as string;

        /// <summary>Asks the form whether it may close (CanClose(discardData)); a form without it may.</summary>
        public static bool CanClose(object form, bool discardData)
        {
            var method = form.GetType().GetMethod("CanClose", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(bool) }, null);
            if (method == null || method.ReturnType != typeof(bool)) return true;
            try { return (bool)method.Invoke(form, new object[] { discardData }); }
            catch (TargetInvocationException ex) { throw ex.InnerException ?? ex; }
        }
    }

    /// <summary>A window made for a form that is a control (not a Form itself).</summary>
    public class HostWindow : Form
    {
        internal bool CloseChecked;

        public HostWindow(Control content)
        {
            Content = content;
            var size = content.Size;
            Text = FormAdapter.Caption(content) ?? "";
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            ClientSize = new Size(Math.Max(size.Width, 300), Math.Max(size.Height, 200));
            if (!content.MinimumSize.IsEmpty)
                MinimumSize = SizeFromClientSize(content.MinimumSize);
            StartPosition = FormStartPosition.CenterParent;
            ShowIcon = false;
            KeyPreview = true;
        }

        public Control Content { get; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!CloseChecked && e.CloseReason == CloseReason.UserClosing)
            {
                try
                {
                    if (!FormAdapter.CanClose(Content, false))
                        e.Cancel = true;
                }
                catch (Exception ex)
                {
                    e.Cancel = true;
                    ExceptionHandler.Catch(ex);
                }
            }
            base.OnFormClosing(e);
        }
    }

    /// <summary>Shows the forms the client modules chose and keeps track of the open ones.</summary>
    public static class FormsHost
    {
        private static readonly List<(object form, Form window)> open = new List<(object, Form)>();

        /// <summary>Raised with the form whose window has closed (lists showing its object refresh).</summary>
        public static event Action<object> FormClosed;

        /// <summary>The open windows, with the form each shows.</summary>
        public static IEnumerable<(object form, Form window)> OpenForms => open.ToList();

        /// <summary>The window that shows a form (the form itself where it is a Form).</summary>
        public static Form WindowOf(object form)
        {
            var found = open.FirstOrDefault(o => ReferenceEquals(o.form, form)).window;
            if (found != null) return found;
            return form as Form ?? (form as Control)?.FindForm();
        }

        /// <summary>
        /// Shows a form (a Form, or a control in a window of its own), modal or not. A modal form gives its object
        /// when it was closed with OK or its object is stored and unchanged (saved), else null. A second form of the
        /// same class for the same object is not opened: the open one is brought to the front.
        /// </summary>
        public static object Show(object form, bool modal, Process process = null)
        {
            if (!(form is Control control))
                throw new ArgumentException("Не форма: " + form);
            if (FormAdapter.Get(form, "ForceModal") is bool forceModal && forceModal)
                modal = true;
            var context = process?.GetParameterValue("Context") as string;
            if (context != null && FormAdapter.Get(form, "Context") == null)
                FormAdapter.Set(form, "Context", context);
            if (modal)
                FormAdapter.Set(form, "InModalState", true);
            var data = FormAdapter.Data(form);
            if (!modal && data is BaseObject bo && bo.PrimaryKey != null && !bo.IsNew)
            {
                var same = open.FirstOrDefault(o => o.form.GetType() == form.GetType() && FormAdapter.Data(o.form) is BaseObject other
                                                    && other.DataName == bo.DataName && Equals(other.PrimaryKey, bo.PrimaryKey));
                if (same.window != null && !same.window.IsDisposed && !ReferenceEquals(same.form, form))
                {
                    same.window.Activate();
                    if (!(form is Form)) control.Dispose();
                    return null;
                }
            }
            var window = form as Form ?? new HostWindow(control);
            if (form is Form && string.IsNullOrEmpty(window.Text))
                window.Text = FormAdapter.Caption(form) ?? "";
            open.Add((form, window));
            window.FormClosed += (s, e) =>
            {
                open.RemoveAll(o => ReferenceEquals(o.window, window));
                FormClosed?.Invoke(form);
            };
            if (modal)
            {
                var owner = Owner();
                window.StartPosition = FormStartPosition.CenterParent;
                var result = owner == null ? window.ShowDialog() : window.ShowDialog(owner);
                data = FormAdapter.Data(form) ?? data;
                open.RemoveAll(o => ReferenceEquals(o.window, window));
                object value = null;
                if (result == DialogResult.OK)
                    value = data ?? form;
                else if (data is BaseObject saved && !saved.IsNew && !saved.IsModified(true))
                    value = saved;
                window.Dispose();
                return value;
            }
            var main = VCLib.Client.MainForm.Form;
            if (main != null && main.Visible && !ReferenceEquals(main, window))
                window.Show(main);
            else
                window.Show();
            return null;
        }

        internal static IWin32Window Owner()
        {
            var active = Form.ActiveForm;
            if (active != null && active.Visible) return active;
            var main = VCLib.Client.MainForm.Form;
            return main != null && main.Visible ? main : null;
        }

        /// <summary>
        /// Closes the window of a form. Without discardData the form is asked first (CanClose(false)) and a modal
        /// form ends with OK (its object is its result); with discardData it is not asked again and ends cancelled.
        /// </summary>
        public static void Close(object form, bool discardData)
        {
            var window = WindowOf(form);
            if (window == null || window.IsDisposed) return;
            if (window is HostWindow host)
            {
                if (!discardData && !FormAdapter.CanClose(host.Content, false)) return;
                host.CloseChecked = true;
            }
            if (window.Modal)
                window.DialogResult = discardData ? DialogResult.Cancel : DialogResult.OK;
            else
                window.Close();
        }
    }

    /// <summary>The read-only view of an object that no client module has a form for: its attributes and their values.</summary>
    public class ObjectViewForm : Form
    {
        public ObjectViewForm(BaseObject bo)
        {
            Data = bo;
            Text = (bo.Description.Caption ?? bo.DataName) + ": " + bo.DisplayName;
            Size = new Size(600, 500);
            ShowIcon = false;
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
            list.Columns.Add("Атрибут", 220);
            list.Columns.Add("Значение", 340);
            foreach (var a in bo.Description.Attributes.Where(a => a.Kind != GEst.Description.AttributeKind.Child))
            {
                string value;
                try { value = ListFormat.Format(bo.GetAttribute(new GEst.Expression.StepString(a.Name)), a); }
                catch (Exception ex) { value = "<" + ex.Message + ">"; }
                list.Items.Add(new ListViewItem(new[] { a.Name, value }));
            }
            var close = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(list);
            Controls.Add(close);
            CancelButton = close;
        }

        public BaseObject Data { get; }
    }

    /// <summary>How the shell shows a value (lists, the object view).</summary>
    public static class ListFormat
    {
        public static string Format(object value, GEst.Description.AttributeDescription attribute = null)
        {
            switch (value)
            {
                case null: return "";
                case DBNull _: return "";
                case BaseObject bo: return bo.DisplayName ?? "";
                case DateTime d: return d.TimeOfDay == TimeSpan.Zero ? d.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : d.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                case decimal m: return m.ToString("0.######", CultureInfo.GetCultureInfo("ru-RU"));
                case double f: return f.ToString("0.######", CultureInfo.GetCultureInfo("ru-RU"));
                case bool b: return b ? "Да" : "Нет";
            }
            if (attribute != null && attribute.Kind == GEst.Description.AttributeKind.Choice && attribute.Choices.Count > 0)
            {
                try
                {
                    var key = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    if (attribute.Choices.TryGetValue(key, out var caption)) return caption;
                }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

namespace GEst.Processes.UI
{
    /// <summary>Closes the window of a form (from the form's own code, e.g. once it has saved).</summary>
    public static class CloseFormProcess
    {
        /// <summary>Closes the form; with discardData false the form is asked first (CanClose(false)), as when the user closes it.</summary>
        public static void Run(object form, bool discardData = true) => GEst.Client.FormsHost.Close(form, discardData);
    }
}

namespace GEst.UI
{
    using GEst.Client;
    using GEst.Client.UI;

    /// <summary>Look-ups a form makes: the component it works for, another component of the client.</summary>
    public static class UIHelper
    {
        /// <summary>The client component of that key, as T (null if it is not there).</summary>
        public static T GetComponent<T>(Control form, ComponentKey key) where T : class
        {
            var starter = GetSchemaComponent(form)?.CI?.Provider ?? GEst.Client.ClientModules.ClientModulesProcessor.Client ?? Starter.CurrentStarter;
            return starter?.GetComponentInfo(key)?.Get<T>();
        }

        /// <summary>The schema component the form (or the form it sits in) works for.</summary>
        public static ISchemaComponent GetSchemaComponent(Control form)
        {
            for (var c = form; c != null; c = c.Parent)
                if (c is IComponentContainer container && container.SchemaComponent != null)
                    return container.SchemaComponent;
            return null;
        }
    }
}

namespace GEst.UI.Interfaces
{
    /// <summary>A form that follows changes of the objects of some entities (NotifyObjectsChangedProcess).</summary>
    public interface IObjectChangeNotificationTracker
    {
        List<string> GetEntitiesToTrack();
        void TrackChanges(VCLib.Common.KernelProcess changedObjects);
    }
}

namespace GEst.Client.UI
{
    /// <summary>The context menu of a list: the commands of the selected object, from its DefineCommands and the client modules that provide commands.</summary>
    public class ContextMenuStrip : global::System.Windows.Forms.ContextMenuStrip
    {
        /// <summary>Fills the menu with the commands; a click runs run(command).</summary>
        public void Fill(CommandCollection commands, Action<Command> run)
        {
            Items.Clear();
            AddItems(Items, commands, run);
        }

        internal static void AddItems(ToolStripItemCollection items, CommandCollection commands, Action<Command> run)
        {
            foreach (var command in commands)
            {
                var cmd = command;
                var item = new ToolStripMenuItem(cmd.Name) { Image = VCLib.Client.MainForm.LoadIcon(cmd.IconAssembly, cmd.IconResource, false) };
                if (cmd is ProcessCommand pc && pc.Purpose == ProcessCommandPurpose.Main)
                    item.Font = new Font(item.Font, FontStyle.Bold);
                item.Click += (s, e) => run(cmd);
                items.Add(item);
            }
            foreach (var sub in commands.Collections.Where(c => !c.IsEmpty))
            {
                var item = new ToolStripMenuItem(sub.Name);
                AddItems(item.DropDownItems, sub, run);
                items.Add(item);
            }
        }
    }
}
