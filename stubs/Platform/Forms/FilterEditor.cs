// Stand-in of the host platform (not STOR's code): the filter editor. It edits a condition on the objects of an
// entity (EntName) as rows "attribute path, operator, value", joined by AND (or OR), and keeps it in the bound text
// attribute in the conditions' XML form (Lexem.Xml), which the code that uses the condition reads back.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GEst.Common;
using GEst.Description;
using GEst.Expression;
using GEst.UI;

namespace VCLib.Client
{
    /// <summary>An editor of a condition kept (as XML) in the text attribute at its data path.</summary>
    public class dbcFilterEditor : UserControl, IDbcControl
    {
        private static readonly (string text, CriterionOperator op, bool noValue, bool not)[] Operators =
        {
            ("=", CriterionOperator.Equal, false, false),
            ("≠", CriterionOperator.NotEqual, false, false),
            (">", CriterionOperator.Greater, false, false),
            ("≥", CriterionOperator.GreaterOrEqual, false, false),
            ("<", CriterionOperator.Less, false, false),
            ("≤", CriterionOperator.LessOrEqual, false, false),
            ("содержит", CriterionOperator.Like, false, false),
            ("пусто", CriterionOperator.Equal, true, false),
            ("не пусто", CriterionOperator.NotEqual, true, false),
        };

        private readonly DbcBinding binding;
        private readonly SplitContainer split;
        private readonly TreeView tree;
        private readonly DataGridView rows;
        private readonly CheckBox anyBox;
        private readonly TextBox rawBox;
        private readonly Button clearButton;
        private string entName;
        private bool refreshing, hideTree, showCalculated = true;

        public dbcFilterEditor()
        {
            binding = new DbcBinding(this);
            split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 160 };
            tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            tree.BeforeExpand += (s, e) => FillLinked(e.Node);
            tree.NodeMouseDoubleClick += (s, e) => AddRow(e.Node);
            tree.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && tree.SelectedNode != null) AddRow(tree.SelectedNode); };
            split.Panel1.Controls.Add(tree);

            rows = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = true,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                EditMode = DataGridViewEditMode.EditOnEnter,
            };
            rows.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Атрибут", ReadOnly = true, FillWeight = 45 });
            var ops = new DataGridViewComboBoxColumn { HeaderText = "Условие", FillWeight = 20, FlatStyle = FlatStyle.Flat };
            ops.Items.AddRange(Operators.Select(o => (object)o.text).ToArray());
            rows.Columns.Add(ops);
            rows.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Значение", FillWeight = 35 });
            rows.CellValueChanged += (s, e) => { if (!refreshing) Write(); };
            rows.CurrentCellDirtyStateChanged += (s, e) => { if (rows.IsCurrentCellDirty && rows.CurrentCell is DataGridViewComboBoxCell) rows.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            rows.UserDeletedRow += (s, e) => Write();
            rows.DataError += (s, e) => e.ThrowException = false;

            anyBox = new CheckBox { Text = "Достаточно одного из условий (ИЛИ)", Dock = DockStyle.Bottom, Height = 22 };
            anyBox.CheckedChanged += (s, e) => { if (!refreshing) Write(); };
            rawBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Visible = false };
            clearButton = new Button { Text = "Очистить условие", Dock = DockStyle.Bottom, Height = 24 };
            clearButton.Click += (s, e) => Clear();
            split.Panel2.Controls.Add(rows);
            split.Panel2.Controls.Add(rawBox);
            split.Panel2.Controls.Add(anyBox);
            split.Panel2.Controls.Add(clearButton);
            Controls.Add(split);
            Size = new Size(400, 200);
        }

        #region Properties

        /// <summary>The entity whose attributes the condition tests.</summary>
        [DefaultValue(null)]
        public string EntName
        {
            get => entName;
            set
            {
                entName = value;
                FillTree();
            }
        }

        /// <summary>The tree of the entity's attributes is hidden.</summary>
        [DefaultValue(false)]
        public bool HideAttributesTree
        {
            get => hideTree;
            set
            {
                hideTree = value;
                split.Panel1Collapsed = value;
            }
        }

        /// <summary>Calculated attributes are offered in the tree.</summary>
        [DefaultValue(true)]
        public bool ShowCalculated
        {
            get => showCalculated;
            set
            {
                showCalculated = value;
                FillTree();
            }
        }

        /// <summary>The condition edited (null: none).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem Condition => BuildCondition();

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

        /// <summary>The user changed the condition.</summary>
        public event EventHandler OnEdited;

        public void SetDataPath(ILexem path) => binding.DataPath = path;
        public void Commit() => rows.EndEdit();

        private IObjectDescription Entity => entName != null && ObjectDescriptions.Exists(entName) ? ObjectDescriptions.Get(entName) : null;

        #endregion

        #region The attributes tree

        private void FillTree()
        {
            tree.Nodes.Clear();
            var od = Entity;
            if (od != null) AddAttributes(tree.Nodes, od, new string[0]);
        }

        private void AddAttributes(TreeNodeCollection nodes, IObjectDescription od, string[] prefix)
        {
            foreach (var a in od.Attributes.Where(a => a.Kind != AttributeKind.Child && (showCalculated || !a.Calculated)).OrderBy(a => a.Name))
            {
                var node = new TreeNode(a.Name) { Tag = prefix.Concat(new[] { a.Name }).ToArray() };
                if (a.Kind == AttributeKind.Link && a.Entity != null && ObjectDescriptions.Exists(a.Entity) && prefix.Length < 3)
                    node.Nodes.Add(new TreeNode("…"));
                nodes.Add(node);
            }
        }

        private void FillLinked(TreeNode node)
        {
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null) return;
            node.Nodes.Clear();
            var steps = (string[])node.Tag;
            var a = DataBinder.GetAttribute(Entity, PathOf(steps));
            if (a?.Entity != null && ObjectDescriptions.Exists(a.Entity))
                AddAttributes(node.Nodes, ObjectDescriptions.Get(a.Entity), steps);
        }

        private static Path PathOf(IEnumerable<string> steps) => new Path(steps.Select(s => (ILexem)new StepString(s)).ToArray());

        private void AddRow(TreeNode node)
        {
            if (node?.Tag == null || IsReadOnly) return;
            var steps = (string[])node.Tag;
            ShowRows();
            var index = rows.Rows.Add(string.Join(".", steps), Operators[0].text, "");
            rows.Rows[index].Tag = steps;
            rows.CurrentCell = rows.Rows[index].Cells[2];
            Write();
        }

        #endregion

        #region Reading and writing the condition

        public void RefreshData()
        {
            refreshing = true;
            try
            {
                rows.Rows.Clear();
                anyBox.Checked = false;
                var xml = binding.Value as string;
                ILexem lexem = null;
                try { lexem = string.IsNullOrEmpty(xml) ? null : XmlHRSerializer.ReadString(xml); }
                catch (Exception) { lexem = null; }
                if (string.IsNullOrEmpty(xml) || lexem != null && TryShow(lexem))
                    ShowRows();
                else
                {
                    rawBox.Text = xml;
                    rawBox.Visible = true;
                    rows.Visible = false;
                    anyBox.Visible = false;
                }
            }
            finally { refreshing = false; }
            ApplyReadOnly();
        }

        private void ShowRows()
        {
            rawBox.Visible = false;
            rows.Visible = true;
            anyBox.Visible = true;
        }

        /// <summary>Shows a condition as rows where it is one (or several AND/OR-joined) comparisons of a path with a value.</summary>
        private bool TryShow(ILexem lexem)
        {
            var items = new List<Criterion>();
            if (lexem is Criterion single && !single.Not) items.Add(single);
            else if (lexem is Criteria c && !c.Not && c.All(x => x is Criterion cr && !cr.Not))
            {
                items.AddRange(c.Cast<Criterion>());
                anyBox.Checked = c.Type == ConditionType.Or;
            }
            else return false;
            foreach (var cr in items)
            {
                var steps = DataBinder.Steps(cr.Left).OfType<StepString>().Select(s => s.Name).ToArray();
                if (steps.Length == 0) return false;
                string op;
                string value = "";
                var isNull = cr.Right == null || cr.Right is ConstOperand k && k.Value == null;
                if (isNull)
                    op = cr.Operator == CriterionOperator.NotEqual ? "не пусто" : "пусто";
                else
                {
                    var found = Operators.FirstOrDefault(o => !o.noValue && o.op == cr.Operator);
                    if (found.text == null) return false;
                    op = found.text;
                    switch (cr.Right)
                    {
                        case ConstOperand co:
                            value = co.Value is DateTime d ? d.ToString("dd.MM.yyyy") : global::System.Convert.ToString(co.Value, CultureInfo.CurrentCulture);
                            if (cr.Operator == CriterionOperator.Like) value = value.Trim('%');
                            break;
                        case ChoiceOperand ch:
                            var a = DataBinder.GetAttribute(Entity, cr.Left);
                            value = a != null && a.Choices.TryGetValue(ch.Value, out var name) ? name : ch.Value.ToString();
                            break;
                        case BaseObjectOperand bo:
                            value = (bo.Value as BaseObject)?.PrimaryKeyAsString ?? "";
                            break;
                        default:
                            return false;
                    }
                }
                var index = rows.Rows.Add(string.Join(".", steps), op, value);
                rows.Rows[index].Tag = steps;
            }
            return true;
        }

        /// <summary>The condition of the rows (null when there are none or a row cannot be read).</summary>
        private ILexem BuildCondition()
        {
            var criteria = new Criteria(anyBox.Checked ? ConditionType.Or : ConditionType.And);
            foreach (DataGridViewRow row in rows.Rows)
            {
                var cr = RowCriterion(row);
                if (cr != null) criteria.Add(cr);
            }
            return criteria.Count == 0 ? null : criteria;
        }

        private Criterion RowCriterion(DataGridViewRow row)
        {
            if (!(row.Tag is string[] steps)) return null;
            var path = PathOf(steps);
            var opText = row.Cells[1].Value as string ?? "=";
            var op = Operators.FirstOrDefault(o => o.text == opText);
            if (op.text == null) op = Operators[0];
            if (op.noValue) return new Criterion(path, new ConstOperand(null), op.op);
            var text = (row.Cells[2].Value as string ?? "").Trim();
            var a = DataBinder.GetAttribute(Entity, path);
            row.Cells[2].ErrorText = "";
            try
            {
                ILexem right;
                if (op.op == CriterionOperator.Like)
                    right = new ConstOperand("%" + text + "%");
                else if (a == null)
                    right = new ConstOperand(text);
                else if (a.Kind == AttributeKind.Choice)
                {
                    var key = a.Choices.FirstOrDefault(c => string.Equals(c.Value, text, StringComparison.CurrentCultureIgnoreCase));
                    right = new ChoiceOperand(key.Value != null ? key.Key : int.Parse(text, CultureInfo.CurrentCulture), a.Owner?.Name, a.Name);
                }
                else if (a.Kind == AttributeKind.Link)
                {
                    var bo = text.Length == 0 ? null : BaseObject.GetInstance(a.Entity, (object)Guid.Parse(text));
                    right = new BaseObjectOperand(bo, a.Entity);
                }
                else if (a.Type == "Decimal" || a.Type == "Int")
                {
                    if (!DataBinder.TryParseDecimal(text, out var d)) throw new FormatException();
                    right = new ConstOperand(a.Type == "Int" ? (object)(int)d : d);
                }
                else if (a.Type == "DateTime")
                {
                    if (!DataBinder.TryParseDate(text, out var dt)) throw new FormatException();
                    right = new ConstOperand(dt);
                }
                else if (a.Type == "Bool")
                    right = new ConstOperand(text == "1" || text.Equals("да", StringComparison.CurrentCultureIgnoreCase) || text.Equals("true", StringComparison.OrdinalIgnoreCase));
                else if (a.Type == "Guid")
                    right = new ConstOperand(Guid.Parse(text));
                else
                    right = new ConstOperand(text);
                return new Criterion(path, right, op.op);
            }
            catch (Exception)
            {
                row.Cells[2].ErrorText = "Значение не подходит к атрибуту";
                return null;
            }
        }

        private void Write()
        {
            if (refreshing || binding.DataPath == null || IsReadOnly) return;
            var condition = BuildCondition();
            if (binding.Write(condition == null ? null : XmlHRSerializer.WriteString(condition)))
                OnEdited?.Invoke(this, EventArgs.Empty);
        }

        private void Clear()
        {
            if (IsReadOnly) return;
            refreshing = true;
            try
            {
                rows.Rows.Clear();
                anyBox.Checked = false;
                ShowRows();
            }
            finally { refreshing = false; }
            if (binding.DataPath != null && binding.Write(null))
                OnEdited?.Invoke(this, EventArgs.Empty);
        }

        private bool IsReadOnly => binding.DataPath == null ? binding.ForceReadOnly : binding.ReadOnly;

        private void ApplyReadOnly()
        {
            rows.ReadOnly = IsReadOnly;
            if (!IsReadOnly) rows.Columns[0].ReadOnly = true;
            anyBox.Enabled = clearButton.Enabled = !IsReadOnly;
        }

        #endregion
    }
}
