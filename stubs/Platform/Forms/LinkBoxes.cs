// Stand-in of the host platform (not STOR's code): the link boxes, which pick one object of an entity. Typed text
// finds the object (one match is taken at once); otherwise, and by the button, the standard list opens
// (OpenListProcess.Run) with the box's hidden and preferred filters. VCLibLinkBox is bound to a link attribute.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Common;
using GEst.Common.UI;
using GEst.Description;
using GEst.Expression;

namespace GEst.UI
{
    /// <summary>A box that shows an object and lets the user pick another one of the entity.</summary>
    public class LinkBox : UserControl
    {
        private readonly TextBox textBox;
        private readonly Button button;
        private BaseObject selected;
        private bool showing, typed, forceReadOnly;
        private PathsList searchPath;

        public LinkBox()
        {
            textBox = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
            button = new Button { Text = "...", Dock = DockStyle.Right, Width = 22, TabStop = false, FlatStyle = FlatStyle.System };
            Controls.Add(textBox);
            Controls.Add(button);
            Size = new Size(150, 20);
            BackColor = SystemColors.Window;
            textBox.TextChanged += (s, e) =>
            {
                if (showing) return;
                typed = true;
                EnteredText = textBox.Text;
            };
            textBox.KeyDown += TextBoxKeyDown;
            textBox.Leave += (s, e) => { if (typed) ResolveTyped(); };
            textBox.DoubleClick += (s, e) => OpenSelected();
            button.Click += (s, e) => Pick(typed ? EnteredText : null);
        }

        #region Properties

        /// <summary>The entity the box picks from.</summary>
        [DefaultValue(null)]
        public virtual string Entity { get; set; }

        /// <summary>The paths the standard list loads with the objects.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PathsCollection FetchAttributes { get; set; }

        /// <summary>The filter the user cannot take off.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem HiddenFilter { get; set; }

        /// <summary>The filter the list opens with (the user may change it).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem PreferredFilter { get; set; }

        /// <summary>What the box shows of the object (its display name by default).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DisplayLexem { get; set; }

        /// <summary>The context of the standard list the box opens.</summary>
        [DefaultValue(null)]
        public string ListContext { get; set; }

        /// <summary>The style type of the list's rows.</summary>
        [DefaultValue(null)]
        public string StyleType { get; set; }

        /// <summary>Typed text is matched word by word (each word anywhere in the searched paths).</summary>
        [DefaultValue(false)]
        public bool UseFullTextSearch { get; set; }

        /// <summary>The text the user typed to find an object.</summary>
        [DefaultValue("")]
        public string EnteredText { get; set; } = "";

        [DefaultValue(false)]
        public virtual bool ForceReadOnly
        {
            get => forceReadOnly;
            set { forceReadOnly = value; ApplyReadOnly(); }
        }

        /// <summary>The box is read-only now.</summary>
        protected virtual bool IsReadOnly => forceReadOnly;

        /// <summary>The object shown in the box.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual BaseObject SelectedObject
        {
            get => selected;
            set
            {
                selected = value;
                ShowSelected();
                OnSelectedObjectChanged();
            }
        }

        /// <summary>The object in the box changed.</summary>
        protected virtual void OnSelectedObjectChanged() { }

        /// <summary>Typed text is looked for in these paths (the display name by default).</summary>
        public void SetSearchPath(PathsList paths) => searchPath = paths;

        /// <summary>The box is about to pick: handlers set its filters.</summary>
        public event EventHandler OnSelecting;

        /// <summary>The user picked another object (or cleared the box).</summary>
        public event EventHandler OnEdited;

        public override string Text { get => textBox.Text; set => textBox.Text = value; }

        #endregion

        #region Showing

        protected void ShowSelected()
        {
            showing = true;
            try
            {
                textBox.Text = selected == null ? "" : DisplayLexem == null ? selected.DisplayName ?? "" : DataBinder.GetDisplay(selected, DisplayLexem);
                textBox.SelectionStart = 0;
            }
            finally { showing = false; }
            typed = false;
            EnteredText = "";
        }

        protected void ApplyReadOnly()
        {
            textBox.ReadOnly = IsReadOnly;
            button.Enabled = !IsReadOnly && Enabled;
            textBox.BackColor = IsReadOnly ? SystemColors.Control : SystemColors.Window;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyReadOnly();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBox.Focus();
        }

        #endregion

        #region Picking

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (IsReadOnly) return;
            if (e.KeyCode == Keys.Enter && typed)
            {
                ResolveTyped();
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.F4 || e.Alt && e.KeyCode == Keys.Down)
            {
                Pick(typed ? EnteredText : null);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape && typed)
            {
                ShowSelected();
                e.Handled = true;
            }
        }

        /// <summary>Typed text: empty clears the box, other text finds the object.</summary>
        private void ResolveTyped()
        {
            typed = false;
            if (IsReadOnly) { ShowSelected(); return; }
            if (string.IsNullOrWhiteSpace(EnteredText))
            {
                if (selected != null) Choose(null);
                else ShowSelected();
                return;
            }
            Pick(EnteredText);
        }

        /// <summary>Picks an object: OnSelecting, then the single object that matches the text, else the standard
        /// list (with the text as its preferred filter).</summary>
        public void Pick(string text)
        {
            if (IsReadOnly) return;
            OnSelecting?.Invoke(this, EventArgs.Empty);
            var entity = EntityName;
            if (entity == null) return;
            var textFilter = string.IsNullOrWhiteSpace(text) ? null : TextFilter(text.Trim());
            if (textFilter != null)
            {
                try
                {
                    var condition = new Criteria();
                    condition.Add(HiddenFilter);
                    condition.Add(textFilter);
                    var found = new GEst.Expression.Query(entity, condition) { Top = 2 }.Run();
                    if (found.Count == 1)
                    {
                        Choose(found[0]);
                        return;
                    }
                }
                catch (Exception)
                {
                    // The text cannot be searched this way: the list shows everything.
                    textFilter = null;
                }
            }
            ILexem preferred = PreferredFilter;
            if (textFilter != null)
            {
                var both = new Criteria();
                both.Add(PreferredFilter);
                both.Add(textFilter);
                preferred = both;
            }
            var parameters = new StandardListFormParameters
            {
                Entity = entity,
                Caption = "Выбор: " + (ObjectDescriptions.Exists(entity) ? ObjectDescriptions.Get(entity).Caption ?? entity : entity),
                MultiSelect = false,
                HiddenFilterLexem = HiddenFilter,
                PreferedFilterLexem = preferred,
                FetchAttributes = FetchAttributes,
                Context = ListContext,
                StyleType = StyleType,
            };
            var result = GEst.Processes.UI.OpenListProcess.Run(parameters, true);
            var bo = result as BaseObject ?? (result as IEnumerable)?.OfType<BaseObject>().FirstOrDefault();
            if (bo != null) Choose(bo);
            else ShowSelected();
        }

        /// <summary>Text matched in the search paths: the whole text, or with full-text search each word.</summary>
        private ILexem TextFilter(string text)
        {
            var paths = searchPath != null && searchPath.Count > 0 ? searchPath.Cast<ILexem>().ToList() : new List<ILexem> { new Path(BaseObject.SSDisplayName) };
            var words = UseFullTextSearch ? text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries) : new[] { text };
            var all = new Criteria();
            foreach (var word in words)
            {
                var any = new Criteria(ConditionType.Or);
                foreach (var p in paths)
                    any.Add(new Criterion(p, new ConstOperand("%" + word.Replace("%", "") + "%"), CriterionOperator.Like));
                all.Add(any);
            }
            return all;
        }

        /// <summary>The entity the box picks from.</summary>
        protected virtual string EntityName => Entity;

        /// <summary>The user chose an object (null: cleared the box).</summary>
        protected virtual void Choose(BaseObject bo)
        {
            var changed = selected == null ? bo != null : bo == null || !(ReferenceEquals(selected, bo) || selected.Equals(bo));
            SelectedObject = bo;
            if (changed) RaiseEdited();
        }

        protected void RaiseEdited() => OnEdited?.Invoke(this, EventArgs.Empty);

        /// <summary>Double click: opens the shown object's form.</summary>
        private void OpenSelected()
        {
            if (selected == null || selected.IsNew) return;
            try
            {
                GEst.Processes.UI.OpenFormProcess.Run(selected, true, ListContext);
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
        }

        #endregion
    }

    /// <summary>A link box bound to a link attribute at its data path; it also edits link cells of a DbcDataGridView.</summary>
    public class VCLibLinkBox : LinkBox, IDbcControl, IDbcContainer, IDataGridViewEditingControl
    {
        private readonly DbcBinding binding;
        private readonly List<IDbcControl> details = new List<IDbcControl>();

        public VCLibLinkBox() { binding = new DbcBinding(this); }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbcContainer Owner { get => binding.Owner; set => binding.Owner = value; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => binding.DataPath;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObject { get => binding.DataObject; set => binding.DataObject = value; }

        [DefaultValue(false)]
        public override bool ForceReadOnly
        {
            get => binding.ForceReadOnly;
            set { binding.ForceReadOnly = value; ApplyReadOnly(); }
        }

        [DefaultValue(false)]
        public bool ForceEditable { get => binding.ForceEditable; set { binding.ForceEditable = value; ApplyReadOnly(); } }

        protected override bool IsReadOnly => binding.DataPath == null ? binding.ForceReadOnly : binding.ReadOnly;

        /// <summary>The entity of the box, else of the bound link attribute.</summary>
        protected override string EntityName => Entity ?? binding.Attribute?.Entity;

        public void SetDataPath(ILexem path) => binding.DataPath = path;

        public void RefreshData()
        {
            if (binding.DataPath != null)
                base.SelectedObject = binding.Value as BaseObject;
            ApplyReadOnly();
            RefreshDetails();
        }

        #region Controls that show the selected object

        /// <summary>Connects a control that shows an attribute of the object in the box.</summary>
        public void Connect(IDbcControl control)
        {
            if (control == null || details.Contains(control)) return;
            details.Add(control);
            control.Owner = this;
        }

        BaseObject IDbcContainer.CurrentObject => SelectedObject;
        bool IDbcContainer.ReadOnly => IsReadOnly;
        void IDbcContainer.ControlEdited(IDbcControl control) => binding.Owner?.ControlEdited(this);

        private void RefreshDetails()
        {
            foreach (var d in details) d.RefreshData();
        }

        protected override void OnSelectedObjectChanged()
        {
            base.OnSelectedObjectChanged();
            RefreshDetails();
        }

        #endregion

        public void Commit() { }

        protected override void Choose(BaseObject bo)
        {
            if (binding.DataPath == null)
            {
                base.Choose(bo);
                return;
            }
            var root = binding.Root;
            if (root == null) return;
            var changed = binding.Write(bo);
            base.SelectedObject = binding.Value as BaseObject;
            if (changed)
            {
                EditingControlValueChanged = true;
                EditingControlDataGridView?.NotifyCurrentCellDirty(true);
                RaiseEdited();
            }
        }

        #region Editing a grid cell

        public DataGridView EditingControlDataGridView { get; set; }
        public object EditingControlFormattedValue { get => Text; set { } }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }
        public Cursor EditingPanelCursor => Cursors.Default;
        public bool RepositionEditingControlOnValueChange => false;

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle style)
        {
            Font = style.Font;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                case Keys.Back:
                case Keys.Enter:
                case Keys.F4:
                    return true;
            }
            return !dataGridViewWantsInputKey;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) => Text;

        public void PrepareEditingControlForEdit(bool selectAll) { }

        #endregion
    }

    /// <summary>The link box of the older forms (the same as VCLibLinkBox).</summary>
    public class DbcLinkBox : VCLibLinkBox
    {
    }
}
