// Stand-in of the host platform (not STOR's code): the forms. BaseForm is a panel (UserControl) that the client shell
// (GEst.Client.FormsHost) shows in a window; the form adds its commands (FormCommands) to that window. VCLibDataForm
// edits one object: its bound controls (Connect) read and write the object's attributes, Save validates the object
// and shows the errors next to the controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Client.UI;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using VCLib.Common;
using WinIcon = System.Windows.Forms.MessageBoxIcon;

namespace GEst.UI
{
    /// <summary>How a form loads its object when it is shown (the stand-in loads every own attribute anyway;
    /// ReLoad reads an unchanged stored object again).</summary>
    public enum FetchMode
    {
        Default, NotSet, None, Auto, AutoSending, ChildrenInUpdate, Custom, Editing, ExtendedBase, FetchOnShow, OnForm,
        PreferAlwaysNew, Process, ReLoad, Selected, SingleObject, Smart, ToDetail, foSmart,
    }

    /// <summary>What closing a changed form does: ask (Default, Confirm), save (Auto, SaveOnExit) or drop the changes (WithDontTouchData).</summary>
    public enum SaveBehaviour { Default, Auto, Confirm, SaveOnExit, WithDontTouchData }

    /// <summary>The designer's provider of preset values (nothing to preset in the stand-in).</summary>
    public class PresetProvider : Component, ISupportInitialize
    {
        public PresetProvider() { }
        public PresetProvider(IContainer container) { container?.Add(this); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The form's help provider; the designer code initializes it like the other providers.</summary>
    public class FormHelpProvider : HelpProvider, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace GEst.Client
{
    /// <summary>Something that holds the data a form shows.</summary>
    public interface IFormOwner
    {
        object Data { get; set; }
    }
}

namespace GEst.UI.Common
{
    using GEst.Client;

    /// <summary>A form the host shows in a window: its caption, commands, data and whether it may close.</summary>
    public interface IForm : IFormOwner, IComponentContainer
    {
        string Caption { get; }
        string FormID { get; }
        string Context { get; set; }
        bool ForceReadOnly { get; set; }
        bool ForceModal { get; set; }
        CommandCollection FormCommands { get; }
        CommandCollection ContextCommands { get; }
        object ExecCommand(Command command);
        bool CanClose(bool discardData);
        void SetDirty();
        void RefreshData();
    }

    /// <summary>A command of the form's own toolbar (OK, Save, Cancel): the form runs it by its id.</summary>
    public class FormCommand : Command
    {
        public const string OK = "DefaultCommandOK";
        public const string Apply = "DefaultCommandSave";
        public const string Cancel = "DefaultCommandCancel";

        public FormCommand(string name, string id) : base(name) { Id = id; }

        public string Id { get; }
        public bool IsDefault { get; private set; }

        public static FormCommand CreateDefault(string name, string id) => new FormCommand(name, id) { IsDefault = true, InToolBar = true };
        public static FormCommand Create(string name, string id) => new FormCommand(name, id) { InToolBar = true };
    }

    /// <summary>Sort order of a list: paths, each ascending or descending.</summary>
    public class OrderBy
    {
        private readonly List<(ILexem path, bool descending)> items = new List<(ILexem, bool)>();

        public OrderBy(ILexem path, bool descending) { Add(path, descending); }

        public OrderBy Add(ILexem path, bool descending)
        {
            items.Add((path, descending));
            return this;
        }

        public IList<(ILexem path, bool descending)> Items => items;
    }

    /// <summary>
    /// The base of the host's forms: a panel the client shell shows in a window. It has a caption, the commands it
    /// adds to its window (FormCommands) and its context menu (ContextCommands), its data and the schema component
    /// that opened it. CustomInitControls runs once, when the form is first shown (or connected to another form).
    /// </summary>
    public class BaseForm : UserControl, IForm
    {
        private bool forceReadOnly;
        private Form commandsWindow;

        public BaseForm()
        {
            Size = new Size(400, 300);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object Data { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISchemaComponent SchemaComponent { get; set; }

        /// <summary>The context the form was opened in.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Context { get; set; }

        /// <summary>The form opens modally whatever its caller asks.</summary>
        [DefaultValue(false)]
        public bool ForceModal { get; set; }

        /// <summary>Whether the form is shown modally.</summary>
        [DefaultValue(false)]
        public bool InModalState { get; set; }

        /// <summary>The form shows its data read-only (so does a form inside a read-only form).</summary>
        [DefaultValue(false)]
        public virtual bool ForceReadOnly
        {
            get => forceReadOnly || (Parent != null && OwnerForm?.ForceReadOnly == true);
            set => forceReadOnly = value;
        }

        /// <summary>The title of the form's window.</summary>
        public virtual string Caption => Text;

        /// <summary>The key under which the host keeps the form's window settings.</summary>
        public virtual string FormID => GetType().FullName;

        /// <summary>The commands of the form's window: OK by default.</summary>
        public virtual CommandCollection FormCommands => new CommandCollection { FormCommand.CreateDefault("OK", FormCommand.OK) };

        /// <summary>The commands of the form's context menu: none by default.</summary>
        public virtual CommandCollection ContextCommands => null;

        /// <summary>The form that holds this one (a form shown inside another form), or null.</summary>
        protected BaseForm OwnerForm
        {
            get
            {
                for (var c = Parent; c != null; c = c.Parent)
                    if (c is BaseForm f) return f;
                return null;
            }
        }

        /// <summary>The schema component of this form or of the form that holds it.</summary>
        public ISchemaComponent GetSchemaComponent() => SchemaComponent ?? OwnerForm?.GetSchemaComponent();

        /// <summary>Runs a command of the form: the form commands OK (accept and close), Save (accept) and Cancel
        /// (close, dropping the changes), or the command's own work.</summary>
        public virtual object ExecCommand(Command command)
        {
            if (command is FormCommand fc)
            {
                switch (fc.Id)
                {
                    case FormCommand.OK:
                        if (AcceptChanges())
                            GEst.Processes.UI.CloseFormProcess.Run(this, false);
                        return null;
                    case FormCommand.Apply:
                        AcceptChanges();
                        return null;
                    case FormCommand.Cancel:
                        if (CanClose(true))
                            GEst.Processes.UI.CloseFormProcess.Run(this, true);
                        return null;
                }
            }
            command?.Execute();
            return null;
        }

        /// <summary>Makes the form's changes final (a data form saves its object); false keeps the form open.</summary>
        protected internal virtual bool AcceptChanges() => true;

        /// <summary>Whether the form may close now; discardData: the user dropped the changes.</summary>
        public virtual bool CanClose(bool discardData) => true;

        public virtual void SetDirty() { }

        public virtual void RefreshData() { }

        /// <summary>Tells the form's window that the form's state (its caption) changed.</summary>
        protected void SendFormStatusChanged()
        {
            if (Parent is Form window)
                window.Text = Caption;
        }

        /// <summary>Sets up the form's controls once, before the form is first shown.</summary>
        protected virtual void CustomInitControls() { }

        /// <summary>The form's controls were set up (CustomInitControls ran).</summary>
        protected internal bool Initialized { get; private set; }

        /// <summary>Called before the form is first shown: the controls are set up and filled.</summary>
        protected internal virtual void InitForm()
        {
            if (Initialized) return;
            Initialized = true;
            CustomInitControls();
            RefreshData();
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                InitForm();
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            base.OnLoad(e);
        }

        #region The form's commands in its window

        /// <summary>Placed straight into a window (not inside another form): the window gets the form's commands as
        /// buttons along its bottom and the context commands as the form's context menu.</summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent is Form window && commandsWindow == null)
            {
                commandsWindow = window;
                AddCommands(window);
            }
        }

        private void AddCommands(Form window)
        {
            CommandCollection commands, context;
            try
            {
                commands = FormCommands;
                context = ContextCommands;
            }
            catch (Exception)
            {
                return;
            }
            if (context != null && context.Count > 0 && ContextMenuStrip == null)
            {
                var menu = new global::System.Windows.Forms.ContextMenuStrip();
                foreach (var c in context)
                {
                    var command = c;
                    menu.Items.Add(c.Name, null, (s, a) => Run(command));
                }
                ContextMenuStrip = menu;
            }
            if (commands == null || commands.Count == 0) return;
            var bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Height = 34,
                Padding = new Padding(4),
            };
            foreach (var c in commands.Reverse())
            {
                var command = c;
                var button = new Button { Text = c.Name, AutoSize = true, MinimumSize = new Size(80, 24) };
                button.Click += (s, a) => Run(command);
                bar.Controls.Add(button);
                if (c is FormCommand fc && fc.IsDefault && window.AcceptButton == null && fc.Id != FormCommand.Cancel)
                    window.AcceptButton = button;
            }
            window.Controls.Add(bar);
            // The window was sized for the form: it grows by the bar once it is shown.
            EventHandler grow = null;
            grow = (s, a) =>
            {
                window.Load -= grow;
                window.ClientSize = new Size(window.ClientSize.Width, window.ClientSize.Height + bar.Height);
                if (!window.MinimumSize.IsEmpty)
                    window.MinimumSize = new Size(window.MinimumSize.Width, window.MinimumSize.Height + bar.Height);
            };
            window.Load += grow;
        }

        private void Run(Command command)
        {
            try
            {
                ExecCommand(command);
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
        }

        #endregion
    }
}

namespace VCLib.Client
{
    /// <summary>
    /// A form that edits one object (Data): the controls connected to it show and change the object's attributes
    /// at their data paths. Save validates the object and shows its errors next to the bound controls.
    /// </summary>
    public class VCLibDataForm : BaseForm, IDbcControl, IDbcContainer
    {
        private readonly List<IDbcControl> controls = new List<IDbcControl>();
        private bool dirty;
        private object data;

        protected ErrorProvider errorProvider;
        protected PresetProvider presetProvider;
        protected FormHelpProvider helpProvider;

        public VCLibDataForm()
        {
            errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink, ContainerControl = this };
            presetProvider = new PresetProvider();
            helpProvider = new FormHelpProvider();
        }

        #region Data

        public override object Data
        {
            get => data;
            set
            {
                data = value;
                if (value is BaseObject bo)
                    Text = bo.Description.Caption ?? bo.DataName;
            }
        }

        /// <summary>The object the form edits.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObjectAtPath => (Data as BaseObject) ?? owner?.CurrentObject;

        BaseObject IDbcContainer.CurrentObject => DataObjectAtPath;

        public FetchMode FetchMode { get; set; }
        public SaveBehaviour FormSaveBehaviour { get; set; }
        public global::System.Data.IsolationLevel IsolationLevel { get; set; }

        /// <summary>The attributes and format the form shows its object with in a list (designer properties).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PathsList DisplayAttributes { get; set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DisplayFormat { get; set; }

        /// <summary>The paths of the object the form needs loaded.</summary>
        public virtual PathsCollection GetRequiredAttributes(GEst.RequiredAttributeContext context) => new PathsCollection();

        #endregion

        #region Caption and commands

        public override string Caption
        {
            get
            {
                var bo = DataObjectAtPath;
                if (bo == null) return Text;
                var entity = bo.Description.Caption ?? bo.DataName;
                return bo.IsNew ? entity + " (новый)" : entity + ": " + bo.DisplayName;
            }
        }

        /// <summary>OK (save and close), Save, Cancel; a read-only form only closes.</summary>
        public override CommandCollection FormCommands
        {
            get
            {
                if (ForceReadOnly)
                    return new CommandCollection { FormCommand.CreateDefault("Закрыть", FormCommand.Cancel) };
                return new CommandCollection
                {
                    FormCommand.CreateDefault("OK", FormCommand.OK),
                    FormCommand.Create("Сохранить", FormCommand.Apply),
                    FormCommand.Create("Отмена", FormCommand.Cancel),
                };
            }
        }

        /// <summary>Saves a changed or new object; a read-only form is changed only by its forced-editable controls.</summary>
        protected internal override bool AcceptChanges() => !IsDirty && (ForceReadOnly || !IsNewObject) || DoSave();

        private bool IsNewObject => DataObjectAtPath?.IsNew == true;

        /// <summary>A changed form closes after its SaveBehaviour: ask to save, save, or drop the changes.</summary>
        public override bool CanClose(bool discardData)
        {
            CommitControls();
            if (!IsDirty)
                return true;
            if (discardData || FormSaveBehaviour == SaveBehaviour.WithDontTouchData)
            {
                Discard();
                return true;
            }
            if (FormSaveBehaviour == SaveBehaviour.Auto || FormSaveBehaviour == SaveBehaviour.SaveOnExit)
                return DoSave();
            switch (MessageBox.Show(this, "Данные были изменены.\nСохранить изменения?", Caption, MessageBoxButtons.YesNoCancel, WinIcon.Question))
            {
                case DialogResult.Yes: return DoSave();
                case DialogResult.No:
                    Discard();
                    return true;
                default: return false;
            }
        }

        /// <summary>Drops the unsaved changes: a stored object is read again (a new one is left to its opener).</summary>
        private void Discard()
        {
            var bo = DataObjectAtPath;
            if (bo != null && !bo.IsNew && owner == null)
                bo.Fetch(true, true);
            dirty = false;
        }

        #endregion

        #region Bound controls

        /// <summary>Connects a bound control to the form: it shows and edits the form's object at its data path.</summary>
        public void Connect(IDbcControl control)
        {
            if (control == null || controls.Contains(control)) return;
            controls.Add(control);
            control.Owner = this;
        }

        public IEnumerable<IDbcControl> ConnectedControls => controls;

        /// <summary>The changes of a control were written to the object: the form is changed.</summary>
        void IDbcContainer.ControlEdited(IDbcControl control)
        {
            errorProvider.SetError((Control)control, "");
            SetDirty();
        }

        /// <summary>Writes what the controls hold but have not yet written to the object.</summary>
        protected void CommitControls()
        {
            foreach (var c in controls) c.Commit();
        }

        #endregion

        #region State

        /// <summary>The form's object was changed through the form (or the form was told so).</summary>
        public bool IsDirty => dirty || (owner as VCLibDataForm)?.IsDirty == true;

        /// <summary>The form was changed (SetDirty) since it was last saved or refreshed.</summary>
        protected bool _IsDirty => IsDirty;

        public override void SetDirty()
        {
            dirty = true;
            if (owner is VCLibDataForm parent) parent.SetDirty();
        }

        protected void ClearDirty() => dirty = false;

        public override bool ForceReadOnly
        {
            get => base.ForceReadOnly || owner?.ReadOnly == true;
            set => base.ForceReadOnly = value;
        }

        bool IDbcContainer.ReadOnly => ForceReadOnly;

        #endregion

        #region Refresh

        protected internal override void InitForm()
        {
            var bo = DataObjectAtPath;
            if (bo != null && FetchMode == FetchMode.ReLoad && !bo.IsNew && !bo.IsModified(true))
            {
                // The object is read again with the paths the form needs.
                bo.FetchAttributes = GetRequiredAttributes(new GEst.RequiredAttributeContext());
                bo.Fetch(true);
            }
            base.InitForm();
        }

        /// <summary>Shows the object's current values in every connected control.</summary>
        public override void RefreshData()
        {
            foreach (var c in controls.ToList())
                c.RefreshData();
        }

        /// <summary>Reads the object again from the database and shows it (its unsaved changes are dropped).</summary>
        public virtual void DoRefresh()
        {
            var bo = DataObjectAtPath;
            if (bo != null && !bo.IsNew)
                bo.Fetch(true, true);
            dirty = false;
            errorProvider.Clear();
            RefreshData();
        }

        #endregion

        #region Save

        /// <summary>Validates the object: the errors are shown next to the bound controls of their attributes and
        /// in a message; false when there are errors.</summary>
        public bool IsValid()
        {
            CommitControls();
            errorProvider.Clear();
            var bo = DataObjectAtPath;
            if (bo == null) return true;
            var errors = bo.Validate();
            // A new object whose key the user types (a String key: Guid and Int keys are made on save) is refused while
            // its key is empty and so is a box typed for it (the dictionaries' forms make the key from their name box).
            if (bo.IsNew && string.IsNullOrEmpty(bo.PrimaryKeyAsString) && bo.Description.GetAttribute(bo.Description.Key).Type == "String")
                foreach (var box in AllControls().OfType<DbcTextBox>().Where(b => b.DataPath != null && string.IsNullOrWhiteSpace(b.Text)))
                    if (ReferenceEquals(DataBinder.Target(box.DataObject ?? bo, box.DataPath, out var name), bo))
                        errors[bo, name] = "Не заполнено поле, из которого берется ключ новой записи.";
            if (errors.Count == 0) return true;
            var unplaced = new List<string>();
            foreach (var error in errors)
            {
                var control = FindControl(error.Key.Item1, error.Key.Item2);
                if (control != null)
                    errorProvider.SetError(control, error.Value);
                unplaced.Add(error.Value);
            }
            MessageBox.Show(this, "Данные не сохранены.\n\n" + string.Join("\n", unplaced.Distinct()), Caption,
                MessageBoxButtons.OK, WinIcon.Warning);
            return false;
        }

        private Control FindControl(BaseObject bo, string attribute)
        {
            foreach (var c in AllControls())
            {
                var path = c.DataPath;
                if (path == null || !(c is Control control)) continue;
                var root = c.DataObject ?? DataObjectAtPath;
                if (DataBinder.Target(root, path, out var name) is BaseObject target && name == attribute
                    && (ReferenceEquals(target, bo) || target.Equals(bo)))
                    return control;
            }
            return null;
        }

        private IEnumerable<IDbcControl> AllControls()
        {
            foreach (var c in controls)
            {
                yield return c;
                if (c is VCLibDataForm inner)
                    foreach (var x in inner.AllControls()) yield return x;
            }
        }

        /// <summary>Validates and saves the object (Save), then AfterSave; false when it was not saved.</summary>
        public virtual bool DoSave()
        {
            if (!IsValid()) return false;
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
                return false;
            }
            dirty = false;
            AfterSave();
            RefreshData();
            if (Parent is Form window)
                window.Text = Caption;
            return true;
        }

        /// <summary>Saves the form's object (and its changed children).</summary>
        protected virtual void Save()
        {
            DataObjectAtPath?.Save();
        }

        /// <summary>Called after a successful save.</summary>
        protected virtual void AfterSave() { }

        #endregion

        #region A form inside another form (connected to it like a control)

        private IDbcContainer owner;
        private BaseObject explicitObject;
        private ILexem dataPath;

        IDbcContainer IDbcControl.Owner { get => owner; set => owner = value; }
        BaseObject IDbcControl.DataObject { get => explicitObject; set => explicitObject = value; }
        bool IDbcControl.ForceEditable { get; set; }
        void IDbcControl.Commit() => CommitControls();

        /// <summary>The path (from the object of the form that holds this one) of the object this form shows.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => dataPath;

        /// <summary>Shows, inside the form it is connected to, the object at this path from that form's object
        /// (Step.CurrentObject: the same object).</summary>
        public void SetDataPath(ILexem path) => dataPath = path;

        /// <summary>Takes the object of the form that holds it, then sets up (once) and refreshes the inner form.</summary>
        void IDbcControl.RefreshData()
        {
            if (owner != null)
            {
                var root = explicitObject ?? owner.CurrentObject;
                var bo = dataPath == null ? root : DataBinder.GetValue(root, dataPath) as BaseObject;
                if (bo != null) data = bo;
            }
            if (!Initialized) InitForm();
            else RefreshData();
        }

        #endregion
    }
}
