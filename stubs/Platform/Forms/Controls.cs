// Stand-in of the host platform (not STOR's code): the bound controls of the forms (text, number, check, choice,
// date, masked text, label, formatted text). Each shows the attribute at its data path (SetDataPath) on the object
// of the form it is connected to, writes the user's changes into it and raises OnEdited when the user is done.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using GEst.Common;
using GEst.Description;
using GEst.Expression;
using VCLib.WinForms.Controls;
using VCLib.WinForms.Controls.ColoredPrivateItems;

namespace GEst.UI
{
    /// <summary>A text box bound to an attribute: text, or a number or date typed as text.</summary>
    public class DbcTextBox : TextBox, IDbcControl
    {
        protected readonly DbcBinding binding;
        protected bool refreshing;
        protected bool pending;

        public DbcTextBox()
        {
            binding = new DbcBinding(this);
        }

        /// <summary>The user changed the value (raised when the control is left).</summary>
        public event EventHandler OnEdited;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbcContainer Owner { get => binding.Owner; set => binding.Owner = value; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => binding.DataPath;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObject { get => binding.DataObject; set => binding.DataObject = value; }

        [DefaultValue(false)]
        public bool ForceReadOnly { get => binding.ForceReadOnly; set { binding.ForceReadOnly = value; ApplyReadOnly(); } }
        [DefaultValue(false)]
        public bool ForceEditable { get => binding.ForceEditable; set { binding.ForceEditable = value; ApplyReadOnly(); } }

        public virtual void SetDataPath(ILexem path) => binding.DataPath = path;

        public virtual void RefreshData()
        {
            refreshing = true;
            try
            {
                Text = FormatValue();
            }
            finally
            {
                refreshing = false;
            }
            pending = false;
            ApplyReadOnly();
        }

        protected virtual string FormatValue() => binding.Display;

        /// <summary>The typed text as the attribute's value; false when it cannot be read (yet).</summary>
        protected virtual bool TryParse(string text, out object value)
        {
            value = text;
            var a = binding.Attribute;
            if (a == null || text.Length == 0) { value = text.Length == 0 ? null : text; return true; }
            switch (a.Type)
            {
                case "Decimal":
                case "Int":
                    if (DataBinder.TryParseDecimal(text, out var d)) { value = d; return true; }
                    return false;
                case "DateTime":
                    if (DataBinder.TryParseDate(text, out var dt)) { value = dt; return true; }
                    return false;
                case "Guid":
                    if (Guid.TryParse(text, out var g)) { value = g; return true; }
                    return false;
            }
            return a.Kind == AttributeKind.Value;
        }

        protected virtual void ApplyReadOnly()
        {
            if (binding.DataPath != null || binding.ForceReadOnly || binding.ForceEditable)
                ReadOnly = binding.ReadOnly;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!refreshing && !ReadOnly)
                Commit();
        }

        /// <summary>Writes the typed value into the object when it can be read.</summary>
        public virtual void Commit()
        {
            if (binding.DataPath == null || ReadOnly || binding.Root == null) return;
            if (TryParse(Text, out var value) && binding.Write(value))
                pending = true;
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            EndEdit();
        }

        /// <summary>The user is done: the value is written and OnEdited raised when it changed.</summary>
        protected virtual void EndEdit()
        {
            Commit();
            if (pending)
            {
                pending = false;
                RaiseEdited();
            }
        }

        protected void RaiseEdited() => OnEdited?.Invoke(this, EventArgs.Empty);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter && !Multiline)
                EndEdit();
        }
    }

    /// <summary>A number box bound to a number attribute, kept at or above MinValue with at most MaxDecimal
    /// decimals (-1: any); MaxValue (the designer's default 100) does not cap typed input.</summary>
    public class DbcNumBox : DbcTextBox
    {
        public DbcNumBox()
        {
            TextAlign = HorizontalAlignment.Right;
        }

        public decimal MinValue { get; set; } = decimal.MinValue;
        public decimal MaxValue { get; set; } = decimal.MaxValue;
        [DefaultValue(-1)]
        public int MaxDecimal { get; set; } = -1;

        private string Format(decimal d) =>
            MaxDecimal >= 0 ? Math.Round(d, MaxDecimal).ToString("0." + new string('#', Math.Max(MaxDecimal, 0)), CultureInfo.CurrentCulture).TrimEnd('.', ',')
                            : d.ToString("0.#########", CultureInfo.CurrentCulture);

        protected override string FormatValue()
        {
            var v = binding.Value;
            if (v == null) return "";
            try { return Format(global::System.Convert.ToDecimal(v, CultureInfo.CurrentCulture)); }
            catch (Exception) { return binding.Display; }
        }

        protected override bool TryParse(string text, out object value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text)) return true;
            if (!DataBinder.TryParseDecimal(text, out var d) || d < MinValue) return false;
            if (MaxDecimal >= 0) d = Math.Round(d, MaxDecimal);
            value = d;
            return true;
        }

        /// <summary>Leaving the box: a number below MinValue is brought up to it, an unreadable one is undone.</summary>
        protected override void EndEdit()
        {
            if (!ReadOnly && !string.IsNullOrWhiteSpace(Text))
            {
                if (DataBinder.TryParseDecimal(Text, out var d))
                {
                    var clamped = Math.Max(MinValue, MaxDecimal >= 0 ? Math.Round(d, MaxDecimal) : d);
                    if (clamped != d)
                    {
                        refreshing = true;
                        Text = Format(clamped);
                        refreshing = false;
                    }
                }
                else
                {
                    refreshing = true;
                    Text = FormatValue();
                    refreshing = false;
                }
            }
            base.EndEdit();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)) return;
            if ((e.KeyChar == ',' || e.KeyChar == '.') && MaxDecimal != 0) return;
            if (e.KeyChar == '-' && MinValue < 0) return;
            e.Handled = true;
        }
    }

    /// <summary>STOR's number box; it also edits number cells of a DbcDataGridView.</summary>
    public class STORNumBox : DbcNumBox, IDataGridViewEditingControl
    {
        /// <summary>The user is typing in the box (set while it has unsaved input).</summary>
        [DefaultValue(false)]
        public bool Editing { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!refreshing) Editing = true;
            base.OnTextChanged(e);
            if (!refreshing) EditingControlValueChanged = true;
            if (!refreshing) EditingControlDataGridView?.NotifyCurrentCellDirty(true);
        }

        protected override void EndEdit()
        {
            base.EndEdit();
            Editing = false;
        }

        #region Editing a grid cell

        public DataGridView EditingControlDataGridView { get; set; }
        public object EditingControlFormattedValue { get => Text; set => Text = value as string ?? ""; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }
        public Cursor EditingPanelCursor => Cursors.IBeam;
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
                    return true;
            }
            return !dataGridViewWantsInputKey;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            EndEdit();
            return Text;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll) SelectAll();
        }

        #endregion
    }

    /// <summary>A check box bound to a Bool attribute.</summary>
    public class DbcCheckBox : CheckBox, IDbcControl
    {
        private readonly DbcBinding binding;
        private bool refreshing;

        public DbcCheckBox() { binding = new DbcBinding(this); }

        public event EventHandler OnEdited;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbcContainer Owner { get => binding.Owner; set => binding.Owner = value; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => binding.DataPath;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObject { get => binding.DataObject; set => binding.DataObject = value; }
        [DefaultValue(false)]
        public bool ForceReadOnly { get => binding.ForceReadOnly; set { binding.ForceReadOnly = value; ApplyReadOnly(); } }
        [DefaultValue(false)]
        public bool ForceEditable { get => binding.ForceEditable; set { binding.ForceEditable = value; ApplyReadOnly(); } }

        public void SetDataPath(ILexem path) => binding.DataPath = path;

        public void RefreshData()
        {
            refreshing = true;
            try
            {
                var v = binding.Value;
                Checked = v is bool b && b;
            }
            finally { refreshing = false; }
            ApplyReadOnly();
        }

        private void ApplyReadOnly()
        {
            if (binding.DataPath != null || binding.ForceReadOnly || binding.ForceEditable)
                AutoCheck = !binding.ReadOnly;
        }

        public void Commit() { }

        private bool clicking;

        /// <summary>A click is written into the object after the control's Click handlers have run.</summary>
        protected override void OnClick(EventArgs e)
        {
            clicking = true;
            try { base.OnClick(e); }
            finally { clicking = false; }
            WriteChecked();
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (!clicking) WriteChecked();
        }

        private void WriteChecked()
        {
            if (refreshing || binding.DataPath == null || !AutoCheck) return;
            if (binding.Write(Checked))
                OnEdited?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>An item of a DbcComboBoxTbl: the value (a choice number or an object) and its text.</summary>
    public class DbcComboBoxItem
    {
        public DbcComboBoxItem(object obj, string text)
        {
            Object = obj;
            Text = text ?? "";
        }

        public object Object { get; }
        public string Text { get; }
        public override string ToString() => Text;
    }

    /// <summary>A drop-down list bound to a choice attribute (its choice values) or to a link (the objects of the
    /// linked entity).</summary>
    public class DbcComboBoxTbl : ComboBox, IDbcControl
    {
        private readonly DbcBinding binding;
        private bool refreshing;
        private AttributeDescription filledFor;

        public DbcComboBoxTbl()
        {
            binding = new DbcBinding(this);
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public event EventHandler OnEdited;

        /// <summary>The items are the choice values of the bound attribute.</summary>
        [DefaultValue(false)]
        public bool ChoiceAttributeMode { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbcContainer Owner { get => binding.Owner; set => binding.Owner = value; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => binding.DataPath;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObject { get => binding.DataObject; set => binding.DataObject = value; }
        [DefaultValue(false)]
        public bool ForceReadOnly { get => binding.ForceReadOnly; set { binding.ForceReadOnly = value; ApplyReadOnly(); } }
        [DefaultValue(false)]
        public bool ForceEditable { get => binding.ForceEditable; set { binding.ForceEditable = value; ApplyReadOnly(); } }

        public void SetDataPath(ILexem path)
        {
            binding.DataPath = path;
            filledFor = null;
        }

        private void FillItems()
        {
            var a = binding.Attribute;
            if (a == null || ReferenceEquals(a, filledFor)) return;
            filledFor = a;
            Items.Clear();
            Items.Add(new DbcComboBoxItem(null, ""));
            if (a.Kind == AttributeKind.Link && !ChoiceAttributeMode && a.Entity != null)
            {
                foreach (var bo in new GEst.Expression.Query(a.Entity).Run().OrderBy(o => o.DisplayName))
                    Items.Add(new DbcComboBoxItem(bo, bo.DisplayName));
            }
            else
            {
                foreach (var choice in a.Choices.OrderBy(c => c.Key))
                    Items.Add(new DbcComboBoxItem(choice.Key, choice.Value));
            }
        }

        public void RefreshData()
        {
            refreshing = true;
            try
            {
                FillItems();
                var field = binding.Field;
                object value = field == null ? null : field is GEst.Common.Fields.LinkField ? field.Value : field.IsNull ? null : field.Value;
                var item = Items.OfType<DbcComboBoxItem>().FirstOrDefault(i => Same(i.Object, value));
                SelectedItem = item;
                if (item == null) SelectedIndex = -1;
            }
            finally { refreshing = false; }
            ApplyReadOnly();
        }

        private static bool Same(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null;
            if (a is BaseObject x && b is BaseObject y) return x.Equals(y) || ReferenceEquals(x, y);
            try { return global::System.Convert.ToInt32(a) == global::System.Convert.ToInt32(b); }
            catch (Exception) { return Equals(a, b); }
        }

        private void ApplyReadOnly()
        {
            if (binding.DataPath != null || binding.ForceReadOnly || binding.ForceEditable)
                Enabled = !binding.ReadOnly;
        }

        public void Commit() { }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (refreshing || binding.DataPath == null || !Enabled) return;
            if (SelectedItem is DbcComboBoxItem item && binding.Write(item.Object))
                OnEdited?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A date box bound to a DateTime attribute: typed as dd.MM.yyyy, or picked from a calendar (F4,
    /// Alt+Down, double click).</summary>
    public class VCLibDateBox : DbcTextBox
    {
        /// <summary>The date is shown and typed without its time.</summary>
        [DefaultValue(false)]
        public bool EditTextInShortDateFromat { get; set; }

        private DateTime? Value => DataBinder.TryParseDate(Text, out var d) ? d : (DateTime?)null;

        private string Format(DateTime d) =>
            EditTextInShortDateFromat || d.TimeOfDay == TimeSpan.Zero ? d.ToString("dd.MM.yyyy") : d.ToString("dd.MM.yyyy HH:mm");

        protected override string FormatValue() => binding.Value is DateTime d ? Format(d) : "";

        protected override bool TryParse(string text, out object value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text)) return true;
            if (!DataBinder.TryParseDate(text, out var d)) return false;
            if (d.Year < 1000) return false;
            value = EditTextInShortDateFromat && binding.Value is DateTime old ? d.Date + old.TimeOfDay : d;
            return true;
        }

        protected override void EndEdit()
        {
            if (!ReadOnly && !string.IsNullOrWhiteSpace(Text) && !TryParse(Text, out _))
            {
                refreshing = true;
                Text = FormatValue();
                refreshing = false;
            }
            else if (!ReadOnly && Value is DateTime d)
            {
                refreshing = true;
                Text = Format(d);
                refreshing = false;
            }
            base.EndEdit();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F4 || e.Alt && e.KeyCode == Keys.Down)
            {
                ShowCalendar();
                e.Handled = true;
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            ShowCalendar();
        }

        private void ShowCalendar()
        {
            if (ReadOnly) return;
            var calendar = new MonthCalendar { MaxSelectionCount = 1 };
            if (Value is DateTime d) calendar.SetDate(d);
            var host = new ToolStripControlHost(calendar) { Margin = Padding.Empty, Padding = Padding.Empty };
            var drop = new ToolStripDropDown { Padding = Padding.Empty };
            drop.Items.Add(host);
            calendar.DateSelected += (s, e) =>
            {
                Text = Format(e.Start);
                drop.Close();
                EndEdit();
            };
            drop.Show(this, new Point(0, Height));
        }
    }

    /// <summary>A masked text box bound to a text attribute (the text with the mask's literals; empty is null).</summary>
    public class STORMaskedTextBox : MaskedTextBox, IDbcControl
    {
        private readonly DbcBinding binding;
        private bool refreshing, pending;

        public STORMaskedTextBox() { binding = new DbcBinding(this); }

        public event EventHandler OnEdited;

        /// <summary>The user is typing in the box.</summary>
        [DefaultValue(false)]
        public bool Editing { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbcContainer Owner { get => binding.Owner; set => binding.Owner = value; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => binding.DataPath;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObject { get => binding.DataObject; set => binding.DataObject = value; }
        [DefaultValue(false)]
        public bool ForceReadOnly { get => binding.ForceReadOnly; set { binding.ForceReadOnly = value; ApplyReadOnly(); } }
        [DefaultValue(false)]
        public bool ForceEditable { get => binding.ForceEditable; set { binding.ForceEditable = value; ApplyReadOnly(); } }

        public void SetDataPath(ILexem path) => binding.DataPath = path;

        public void RefreshData()
        {
            refreshing = true;
            try { Text = binding.Value?.ToString() ?? ""; }
            finally { refreshing = false; }
            pending = false;
            Editing = false;
            ApplyReadOnly();
        }

        private void ApplyReadOnly()
        {
            if (binding.DataPath != null || binding.ForceReadOnly || binding.ForceEditable)
                ReadOnly = binding.ReadOnly;
        }

        private string Value => MaskedTextProvider != null && MaskedTextProvider.AssignedEditPositionCount == 0 ? null : Text;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (refreshing || ReadOnly) return;
            Editing = true;
            Commit();
        }

        public void Commit()
        {
            if (binding.DataPath == null || ReadOnly) return;
            if (binding.Write(Value)) pending = true;
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            Commit();
            Editing = false;
            if (pending)
            {
                pending = false;
                OnEdited?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A label that shows the attribute at its data path.</summary>
    public class DbcLabel : Label, IDbcControl
    {
        private readonly DbcBinding binding;

        public DbcLabel() { binding = new DbcBinding(this); }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbcContainer Owner { get => binding.Owner; set => binding.Owner = value; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => binding.DataPath;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObject { get => binding.DataObject; set => binding.DataObject = value; }
        [DefaultValue(false)]
        public bool ForceReadOnly { get => binding.ForceReadOnly; set => binding.ForceReadOnly = value; }
        [DefaultValue(false)]
        public bool ForceEditable { get => binding.ForceEditable; set => binding.ForceEditable = value; }

        public void SetDataPath(ILexem path) => binding.DataPath = path;
        public void RefreshData() => Text = binding.Display;
        public void Commit() { }
    }

    /// <summary>A formatted (XML/JSON) text box bound to a text attribute.</summary>
    public class DbcFormatedTextBox : FormattedTextControl, IDbcControl
    {
        private readonly DbcBinding binding;
        private bool refreshing, pending;

        public DbcFormatedTextBox() { binding = new DbcBinding(this); }

        public event EventHandler OnEdited;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbcContainer Owner { get => binding.Owner; set => binding.Owner = value; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem DataPath => binding.DataPath;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject DataObject { get => binding.DataObject; set => binding.DataObject = value; }
        [DefaultValue(false)]
        public bool ForceReadOnly { get => binding.ForceReadOnly; set { binding.ForceReadOnly = value; ApplyReadOnly(); } }
        [DefaultValue(false)]
        public bool ForceEditable { get => binding.ForceEditable; set { binding.ForceEditable = value; ApplyReadOnly(); } }

        public void SetDataPath(ILexem path) => binding.DataPath = path;

        public void RefreshData()
        {
            refreshing = true;
            try { Text = BeautifyText(binding.Value?.ToString() ?? "", Language); }
            finally { refreshing = false; }
            pending = false;
            ApplyReadOnly();
        }

        private void ApplyReadOnly()
        {
            if (binding.DataPath != null || binding.ForceReadOnly || binding.ForceEditable)
                ReadOnly = binding.ReadOnly;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!refreshing && !ReadOnly) Commit();
        }

        public void Commit()
        {
            if (binding.DataPath == null || ReadOnly) return;
            if (binding.Write(Text.Length == 0 ? null : Text)) pending = true;
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            if (pending)
            {
                pending = false;
                OnEdited?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A button with a glow colour (drawn as a plain button).</summary>
    public class GlassButton : Button
    {
        public Color GlowColor { get; set; } = Color.White;
    }
}

namespace VCLib.WinForms.Controls.ColoredPrivateItems
{
    /// <summary>The language a formatted text is in.</summary>
    public enum Language
    {
        XML,
        Json,
        JSON = Json,
        /// <summary>Plain text.</summary>
        Russian,
    }
}

namespace VCLib.WinForms.Controls
{
    /// <summary>A read-only rich text box that shows XML or JSON indented.</summary>
    public class FormattedTextControl : RichTextBox
    {
        public FormattedTextControl()
        {
            Font = new Font(FontFamily.GenericMonospace, 9f);
            WordWrap = false;
            DetectUrls = false;
        }

        public Language Language { get; set; }

        /// <summary>The text indented as its language is (XML, JSON); plain text, or text that does not parse, as it is.</summary>
        public static string BeautifyText(string text, Language language)
        {
            if (string.IsNullOrEmpty(text)) return text ?? "";
            try
            {
                switch (language)
                {
                    case Language.XML:
                        var start = text.IndexOf('<');
                        if (start < 0) return text;
                        var doc = XDocument.Parse(text.Substring(start));
                        return (doc.Declaration != null ? doc.Declaration + Environment.NewLine : "") + doc.ToString();
                    case Language.Json:
                        return IndentJson(text);
                }
            }
            catch (Exception)
            {
                // Not well-formed: shown as it is.
            }
            return text;
        }

        private static string IndentJson(string json)
        {
            var sb = new StringBuilder();
            int indent = 0;
            bool inString = false;
            for (int i = 0; i < json.Length; i++)
            {
                var ch = json[i];
                if (inString)
                {
                    sb.Append(ch);
                    if (ch == '\\' && i + 1 < json.Length) sb.Append(json[++i]);
                    else if (ch == '"') inString = false;
                    continue;
                }
                switch (ch)
                {
                    case '"':
                        inString = true;
                        sb.Append(ch);
                        break;
                    case '{':
                    case '[':
                        sb.Append(ch);
                        int j = i + 1;
                        while (j < json.Length && char.IsWhiteSpace(json[j])) j++;
                        if (j < json.Length && (json[j] == '}' || json[j] == ']'))
                        {
                            sb.Append(json[j]);
                            i = j;
                        }
                        else
                        {
                            indent++;
                            NewLine(sb, indent);
                        }
                        break;
                    case '}':
                    case ']':
                        indent = Math.Max(0, indent - 1);
                        NewLine(sb, indent);
                        sb.Append(ch);
                        break;
                    case ',':
                        sb.Append(ch);
                        NewLine(sb, indent);
                        break;
                    case ':':
                        sb.Append(": ");
                        break;
                    default:
                        if (!char.IsWhiteSpace(ch)) sb.Append(ch);
                        break;
                }
            }
            return sb.ToString();
        }

        private static void NewLine(StringBuilder sb, int indent)
        {
            sb.Append(Environment.NewLine);
            sb.Append(' ', indent * 2);
        }
    }
}

namespace VCLib.WinForms.Controls.UI
{
    /// <summary>VCLib's plain text box.</summary>
    public class TextBox : global::System.Windows.Forms.TextBox
    {
        /// <summary>The hint shown while the box is empty.</summary>
        [global::System.ComponentModel.DefaultValue(null)]
        public string WatermarkText
        {
            get => watermark;
            set { watermark = value; Invalidate(); }
        }

        private string watermark;

        protected override void WndProc(ref global::System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(watermark) && !Focused)
                using (var g = CreateGraphics())
                    global::System.Windows.Forms.TextRenderer.DrawText(g, watermark, Font, ClientRectangle, global::System.Drawing.SystemColors.GrayText,
                        global::System.Windows.Forms.TextFormatFlags.Left | global::System.Windows.Forms.TextFormatFlags.VerticalCenter);
        }
    }
}
