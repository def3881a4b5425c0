// Stand-in of the host platform (not STOR's code): the standard list of a client (StandardListForm, with its
// parameters), the list with the user's search (UserFiltersList), the window a list opens in and OpenListProcess.
// A list shows the rows of an entity that meet its hidden filter, its preferred filter (which the user may switch
// off) and the user's search; its columns are the parameters' FetchAttributes (else the entity's own attributes);
// its context menu holds the commands of the selected object (its DefineCommands and those of the client
// modules that provide commands).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GEst.Common;
using GEst.Common.Database;
using GEst.Description;
using GEst.Expression;
using VCLib.Common;

namespace GEst.Common.UI
{
    /// <summary>What a standard list shows and how.</summary>
    public class StandardListFormParameters
    {
        /// <summary>The entity whose rows the list shows.</summary>
        public string Entity { get; set; }
        public string Caption { get; set; }
        /// <summary>The context the object commands and forms are asked for.</summary>
        public string Context { get; set; }
        /// <summary>The condition every row meets; the user cannot change it.</summary>
        public ILexem HiddenFilterLexem { get; set; }
        /// <summary>The condition the list starts with; the user may switch it off.</summary>
        public ILexem PreferedFilterLexem { get; set; }
        /// <summary>More than one row may be chosen (a modal list then gives a QueryResult).</summary>
        public bool MultiSelect { get; set; } = true;
        /// <summary>The form shown under the list for the selected row.</summary>
        public global::System.Type PreviewForm { get; set; }
        /// <summary>The style asked of the rows (BaseObject.GetStyle): their colour.</summary>
        public string StyleType { get; set; }
        /// <summary>The columns: paths from the entity.</summary>
        public PathsCollection FetchAttributes { get; set; }
        public bool CheckBoxes { get; set; }
        /// <summary>The column widths are kept between sessions.</summary>
        public bool SaveListState { get; set; } = true;
        public bool ShowFilterBar { get; set; } = true;
        /// <summary>In a modal list, a new object made there is chosen at once.</summary>
        public bool AutoSelectNewObject { get; set; }
        /// <summary>In a modal list, activating a row chooses it.</summary>
        public bool CloseOnSelect { get; set; } = true;
        /// <summary>The window's identity (one window per FormID).</summary>
        public string FormID { get; set; }

        internal string StateKey => "STOR.List." + (FormID ?? Entity + "." + Caption);
    }
}

namespace GEst.UI
{
    using GEst.Client;
    using GEst.Client.UI;
    using GEst.Common.UI;

    /// <summary>The standard list of an entity's rows (a control: forms embed it, the list window shows it).</summary>
    public class StandardListForm : UserControl, IComponentContainer
    {
        /// <summary>At most this many rows are read.</summary>
        public const int MaxRows = 2000;
        private const int MaxObjectRows = 500;

        private readonly ListView listView;
        private readonly Panel filterBar;
        private readonly TextBox searchBox;
        private readonly CheckBox preferredBox;
        private readonly Label statusLabel;
        private readonly GEst.Client.UI.ContextMenuStrip contextMenu;
        private List<Column> columns = new List<Column>();
        private Apartment apartment = new Apartment();
        private ILexem userFilter;
        private int sortColumn = -1;
        private bool sortDescending;
        private bool filterable = true;
        private bool statusPanelVisible = true;

        public StandardListForm()
        {
            listView = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                GridLines = true,
                HideSelection = false,
            };
            filterBar = new Panel { Dock = DockStyle.Top, Height = 30 };
            var findLabel = new Label { Text = "Поиск:", AutoSize = true, Location = new Point(4, 8) };
            searchBox = new TextBox { Location = new Point(52, 4), Width = 220 };
            var findButton = new Button { Text = "Найти", Location = new Point(278, 3), Width = 70, Height = 24 };
            var clearButton = new Button { Text = "Сбросить", Location = new Point(352, 3), Width = 80, Height = 24 };
            preferredBox = new CheckBox { Text = "Предпочтительный фильтр", Location = new Point(440, 6), AutoSize = true, Checked = true, Visible = false };
            filterBar.Controls.AddRange(new Control[] { findLabel, searchBox, findButton, clearButton, preferredBox });
            statusLabel = new Label { Dock = DockStyle.Bottom, Height = 20, TextAlign = ContentAlignment.MiddleLeft };
            contextMenu = new GEst.Client.UI.ContextMenuStrip();
            listView.ContextMenuStrip = contextMenu;
            Controls.Add(listView);
            Controls.Add(filterBar);
            Controls.Add(statusLabel);
            Size = new Size(600, 400);

            searchBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Search(); } };
            findButton.Click += (s, e) => Search();
            clearButton.Click += (s, e) => { searchBox.Text = ""; Search(); };
            preferredBox.CheckedChanged += (s, e) => Safe(() => RefreshList(false, false));
            listView.SelectedIndexChanged += (s, e) => SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            listView.ItemActivate += (s, e) => OnItemActivated();
            listView.ColumnClick += (s, e) => Sort(e.Column);
            listView.KeyDown += (s, e) => OnListKeyDown(e);
            contextMenu.Opening += (s, e) => Safe(() =>
            {
                var commands = ContextCommands;
                contextMenu.Fill(commands, c => ExecCommand(c));
                e.Cancel = contextMenu.Items.Count == 0;
            });
            NotifyObjectsChangedProcessHook.Changed += OnObjectsChanged;
            FormsHost.FormClosed += OnFormClosed;
        }

        #region Properties

        /// <summary>The list's parameters (their filters are read at each refresh).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StandardListFormParameters ListParams { get; private set; }

        /// <summary>The list refreshes itself when its objects change (and after its commands).</summary>
        public bool AutoRefreshAllowed { get; set; } = true;
        /// <summary>No object commands (new, delete, ...) are offered, only opening.</summary>
        public bool ForceReadOnly { get; set; }
        public bool HideSelection { get => listView.HideSelection; set => listView.HideSelection = value; }
        public bool ProcessIndicatorVisible { get; set; }

        /// <summary>The search bar is shown.</summary>
        public bool Filterable
        {
            get => filterable;
            set { filterable = value; filterBar.Visible = value && (ListParams?.ShowFilterBar ?? true); }
        }

        public bool StatusPanelVisible
        {
            get => statusPanelVisible;
            set { statusPanelVisible = value; statusLabel.Visible = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISchemaComponent SchemaComponent { get; set; }

        /// <summary>The list's own view (the rows).</summary>
        [Browsable(false)]
        public ListView ListView => listView;

        /// <summary>A modal list: activating a row chooses it (the window closes).</summary>
        internal Action<StandardListForm> Choose { get; set; }

        #endregion

        public event EventHandler ItemActivated;
        public event EventHandler SearchCompleteFinished;
        public event EventHandler SelectedItemChanged;

        /// <summary>Takes the parameters; with refresh the rows are read at once.</summary>
        public void Initialize(StandardListFormParameters parameters, bool refresh)
        {
            ListParams = parameters ?? throw new ArgumentNullException(nameof(parameters));
            listView.MultiSelect = parameters.MultiSelect;
            listView.CheckBoxes = parameters.CheckBoxes;
            filterBar.Visible = filterable && parameters.ShowFilterBar;
            preferredBox.Visible = parameters.PreferedFilterLexem != null;
            preferredBox.Checked = true;
            columns = BuildColumns();
            listView.Columns.Clear();
            var widths = parameters.SaveListState ? LoadWidths() : null;
            for (int i = 0; i < columns.Count; i++)
                listView.Columns.Add(columns[i].Caption, widths != null && i < widths.Length ? widths[i] : 140);
            if (refresh)
                RefreshList(false, false);
        }

        #region Filters

        public void SetHiddenFilter(ILexem filter)
        {
            if (ListParams != null) ListParams.HiddenFilterLexem = filter;
        }

        public void SetPreferredFilter(ILexem filter)
        {
            if (ListParams == null) return;
            ListParams.PreferedFilterLexem = filter;
            preferredBox.Visible = filter != null;
            preferredBox.Checked = true;
        }

        /// <summary>The condition the rows meet now: the hidden filter, the preferred filter (if on) and the user's search.</summary>
        public Criteria GetCurrentFilter()
        {
            var filter = new Criteria();
            if (ListParams?.HiddenFilterLexem != null) filter.Add(ListParams.HiddenFilterLexem);
            if (ListParams?.PreferedFilterLexem != null && preferredBox.Checked) filter.Add(ListParams.PreferedFilterLexem);
            if (userFilter != null) filter.Add(userFilter);
            return filter;
        }

        /// <summary>The filter the user works with (the preferred filter, if on, and the search), as one lexem; null if there is none.</summary>
        public Lexem GetValidPreferredFilter()
        {
            var preferred = ListParams?.PreferedFilterLexem != null && preferredBox.Checked ? ListParams.PreferedFilterLexem : null;
            if (userFilter == null) return preferred as Lexem ?? (preferred == null ? null : new Criteria { preferred });
            var filter = new Criteria();
            if (preferred != null) filter.Add(preferred);
            filter.Add(userFilter);
            return filter;
        }

        private void Search()
        {
            var text = searchBox.Text.Trim();
            if (text.Length == 0)
                userFilter = null;
            else
            {
                var any = new Criteria(ConditionType.Or);
                foreach (var c in columns.Where(c => c.InSql))
                    any.Add(new Criterion(c.SqlPath, new ConstOperand("%" + text + "%"), CriterionOperator.Like));
                userFilter = any.Count > 0 ? any : null;
            }
            Safe(() => RefreshList(false, false));
        }

        #endregion

        #region Rows

        /// <summary>Reads the rows again with the current filters (the selection is kept where the rows stay).</summary>
        public void RefreshList(bool autoChangeRestriction, bool execOpenCommand)
        {
            if (ListParams == null) return;
            var od = ObjectDescriptions.Get(ListParams.Entity);
            var selectedKeys = new HashSet<object>(listView.SelectedItems.Cast<ListViewItem>().Select(i => ((Row)i.Tag).Key));
            var rows = Read(od, GetCurrentFilter());
            apartment = new Apartment();
            Cursor = Cursors.WaitCursor;
            listView.BeginUpdate();
            try
            {
                listView.Items.Clear();
                var items = new List<ListViewItem>();
                int objectRows = 0;
                foreach (var row in rows.Take(MaxRows))
                {
                    var key = row["k"];
                    var values = new string[Math.Max(columns.Count, 1)];
                    BaseObject bo = null;
                    var needObject = columns.Any(c => !c.InSql) || ListParams.StyleType != null;
                    if (needObject && objectRows < MaxObjectRows)
                    {
                        objectRows++;
                        bo = apartment.GetInstance(od.Name, key);
                    }
                    for (int i = 0; i < columns.Count; i++)
                    {
                        var column = columns[i];
                        object value;
                        if (column.InSql)
                            value = row.TryGetValue("c" + i, out var v) ? v : null;
                        else
                        {
                            try { value = bo == null ? null : bo.GetAttribute(column.Path); }
                            catch (Exception ex) { value = "<" + ex.Message + ">"; }
                        }
                        values[i] = ListFormat.Format(value, column.DisplayLink ? null : column.Attribute);
                    }
                    var item = new ListViewItem(values) { Tag = new Row(key) };
                    if (bo != null && ListParams.StyleType != null)
                        ApplyStyle(item, bo);
                    items.Add(item);
                }
                listView.Items.AddRange(items.ToArray());
                foreach (ListViewItem item in listView.Items)
                    if (selectedKeys.Contains(((Row)item.Tag).Key))
                        item.Selected = true;
                if (sortColumn >= 0) ApplySort();
            }
            finally
            {
                listView.EndUpdate();
                Cursor = Cursors.Default;
            }
            statusLabel.Text = rows.Count > MaxRows
                ? $"Записей: показаны первые {MaxRows}"
                : $"Записей: {rows.Count}";
            SearchCompleteFinished?.Invoke(this, EventArgs.Empty);
        }

        private List<Dictionary<string, object>> Read(IObjectDescription od, Criteria filter)
        {
            var context = new SqlContext();
            var alias = context.Push(od);
            var where = filter.ToSql(context);
            var select = new List<string> { $"{alias}.{od.Key.ToLowerInvariant()} AS k" };
            for (int i = 0; i < columns.Count; i++)
                if (columns[i].InSql)
                    select.Add(context.Operand(columns[i].SqlPath) + " AS c" + i);
            var order = "1";
            int dateColumn = columns.FindIndex(c => c.InSql && !c.DisplayLink && c.Attribute?.Type == "DateTime");
            int firstColumn = columns.FindIndex(c => c.InSql);
            if (dateColumn >= 0) order = $"c{dateColumn} DESC NULLS LAST";
            else if (firstColumn >= 0) order = $"c{firstColumn}";
            var sql = $"SELECT {string.Join(", ", select)} FROM {Persistence.Source(od)} {alias} WHERE {where} ORDER BY {order} LIMIT {MaxRows + 1}";
            return GEst.Common.Database.Db.Query(sql, context.Parameters);
        }

        private void ApplyStyle(ListViewItem item, BaseObject bo)
        {
            string style;
            try { style = bo.GetStyle(ListParams.StyleType, ListParams.Context); }
            catch (Exception) { return; }
            if (string.IsNullOrEmpty(style)) return;
            var color = Color.FromName(style.Substring(0, 1).ToUpperInvariant() + style.Substring(1).ToLowerInvariant());
            if (color.IsKnownColor) item.ForeColor = color;
        }

        /// <summary>The selected rows' objects (the checked rows' where the list has check boxes and some are checked).</summary>
        public QueryResult GetSelectedObjects(bool fetch)
        {
            IEnumerable<ListViewItem> items = listView.CheckBoxes && listView.CheckedItems.Count > 0
                ? listView.CheckedItems.Cast<ListViewItem>()
                : listView.SelectedItems.Cast<ListViewItem>();
            return new QueryResult(items.Select(ObjectOf).Where(o => o != null).ToList());
        }

        private BaseObject ObjectOf(ListViewItem item) => apartment.GetInstance(ListParams.Entity, ((Row)item.Tag).Key);

        public void ClearSelection()
        {
            foreach (ListViewItem item in listView.SelectedItems.Cast<ListViewItem>().ToList())
                item.Selected = false;
        }

        /// <summary>Selects the row of the object and scrolls to it.</summary>
        public void GoToObject(BaseObject bo)
        {
            if (bo == null) return;
            foreach (ListViewItem item in listView.Items)
                if (Equals(((Row)item.Tag).Key, bo.PrimaryKey))
                {
                    item.Selected = true;
                    item.Focused = true;
                    item.EnsureVisible();
                    return;
                }
        }

        public void SetFocusOnList() => listView.Focus();

        private void Sort(int column)
        {
            if (sortColumn == column) sortDescending = !sortDescending;
            else { sortColumn = column; sortDescending = false; }
            ApplySort();
        }

        private void ApplySort()
        {
            if (sortColumn >= listView.Columns.Count) return;
            listView.ListViewItemSorter = new ItemComparer(sortColumn, sortDescending);
            listView.Sort();
            listView.ListViewItemSorter = null;
        }

        private sealed class ItemComparer : global::System.Collections.IComparer
        {
            private readonly int column;
            private readonly bool descending;
            public ItemComparer(int column, bool descending) { this.column = column; this.descending = descending; }

            public int Compare(object x, object y)
            {
                var a = ((ListViewItem)x).SubItems.Count > column ? ((ListViewItem)x).SubItems[column].Text : "";
                var b = ((ListViewItem)y).SubItems.Count > column ? ((ListViewItem)y).SubItems[column].Text : "";
                int result;
                var ru = CultureInfo.GetCultureInfo("ru-RU");
                if (decimal.TryParse(a, NumberStyles.Number, ru, out var da) && decimal.TryParse(b, NumberStyles.Number, ru, out var db))
                    result = da.CompareTo(db);
                else if (DateTime.TryParseExact(a, new[] { "dd.MM.yyyy", "dd.MM.yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var ta)
                         && DateTime.TryParseExact(b, new[] { "dd.MM.yyyy", "dd.MM.yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var tb))
                    result = ta.CompareTo(tb);
                else
                    result = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
                return descending ? -result : result;
            }
        }

        private sealed class Row
        {
            public Row(object key) { Key = key; }
            public object Key { get; }
        }

        #endregion

        #region Columns

        private sealed class Column
        {
            public string Caption;
            /// <summary>The path the value is read by (from a loaded object where it is not read in SQL).</summary>
            public Path Path;
            /// <summary>The path in SQL: a link ends with the linked object's display name.</summary>
            public Path SqlPath;
            public AttributeDescription Attribute;
            public bool InSql;
            public bool DisplayLink;
        }

        private List<Column> BuildColumns()
        {
            var od = ObjectDescriptions.Get(ListParams.Entity);
            var result = new List<Column>();
            if (ListParams.FetchAttributes != null && ListParams.FetchAttributes.Count > 0)
            {
                foreach (var path in ListParams.FetchAttributes)
                {
                    var column = Resolve(od, path);
                    if (column != null && !result.Any(c => c.Caption == column.Caption && c.Path.ToString() == column.Path.ToString()))
                        result.Add(column);
                }
            }
            if (result.Count == 0)
            {
                foreach (var a in od.Attributes)
                {
                    if (!a.Stored || a.Type == "GZipString") continue;
                    if (a.Name == od.Key && a.Type == "Guid") continue;
                    var column = Resolve(od, new Path(new StepString(a.Name)));
                    if (column != null) result.Add(column);
                    if (result.Count >= 12) break;
                }
            }
            if (result.Count == 0)
                result.Add(new Column { Caption = "Наименование", Path = new Path(BaseObject.SSDisplayName), SqlPath = new Path(BaseObject.SSDisplayName), InSql = true });
            return result;
        }

        /// <summary>The column of a path; null for a path that is not a value of a row (a child list).</summary>
        private static Column Resolve(IObjectDescription od, Path path)
        {
            var current = od;
            AttributeDescription attribute = null;
            bool inSql = true, display = false;
            var names = new List<string>();
            foreach (var step in path.Steps)
            {
                if (display) return null;
                if (step is StepAs cast)
                {
                    if (!ObjectDescriptions.Exists(cast.EntityName)) return null;
                    current = ObjectDescriptions.Get(cast.EntityName);
                    inSql = false;
                    continue;
                }
                if (!(step is StepString s)) return null;
                if (s.Name == BaseObject.SSDisplayNameAttribute) { display = true; continue; }
                if (attribute != null)
                {
                    if (attribute.Kind != AttributeKind.Link || !ObjectDescriptions.Exists(attribute.Entity)) return null;
                    current = ObjectDescriptions.Get(attribute.Entity);
                }
                attribute = current.GetAttribute(s.Name);
                if (attribute == null || attribute.Kind == AttributeKind.Child) return null;
                if (attribute.Calculated || s.ParametersCount > 0) inSql = false;
                names.Add(s.Name);
            }
            var link = attribute != null && attribute.Kind == AttributeKind.Link;
            return new Column
            {
                Caption = names.Count == 0 ? "Наименование" : string.Join(".", names),
                Path = path,
                SqlPath = link && !display ? new Path(path, BaseObject.SSDisplayName) : path,
                Attribute = attribute,
                InSql = inSql,
                DisplayLink = link || display,
            };
        }

        private int[] LoadWidths()
        {
            try
            {
                var text = VCLib.Client.MainForm.Form?.GetGuiConfig(ListParams.StateKey, typeof(string)) as string;
                return string.IsNullOrEmpty(text) ? null : text.Split(',').Select(w => int.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            }
            catch (FormatException) { return null; }
        }

        /// <summary>Keeps the column widths (SaveListState).</summary>
        internal void SaveState()
        {
            if (ListParams == null || !ListParams.SaveListState || listView.Columns.Count == 0) return;
            VCLib.Client.MainForm.Form?.SetGuiConfig(ListParams.StateKey,
                string.Join(",", listView.Columns.Cast<ColumnHeader>().Select(c => c.Width.ToString(CultureInfo.InvariantCulture))));
        }

        #endregion

        #region Commands

        /// <summary>
        /// The commands of the selected object (or, with nothing selected, of the entity): its DefineCommands, then
        /// the client modules' that provide commands. A read-only list keeps only the commands that open.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CommandCollection ContextCommands
        {
            get
            {
                var commands = new CommandCollection();
                if (ListParams == null) return commands;
                var selected = GetSelectedObjects(true);
                var bo = selected.Count > 0 ? selected[0] : null;
                var definer = bo ?? apartment.GetInstance(ListParams.Entity, false);
                definer.DefineCommands(commands, bo, ListParams.Context, GEst.CommandsRequestType.Default);
                foreach (var provider in Providers())
                    provider.DefineCommands(commands, bo, ListParams.Context, GEst.CommandsRequestType.Default);
                if (ForceReadOnly)
                    foreach (var c in commands.OfType<ProcessCommand>().Where(c => c.Purpose != ProcessCommandPurpose.Main && c.Purpose != ProcessCommandPurpose.ViewObject).ToList())
                        commands.Remove(c);
                return commands;
            }
        }

        private static IEnumerable<ICommandsProvider> Providers()
        {
            var client = GEst.Client.ClientModules.ClientModulesProcessor.Client;
            return client == null
                ? Enumerable.Empty<ICommandsProvider>()
                : client.Components.Select(c => c.Component).OfType<ICommandsProvider>().ToList();
        }

        /// <summary>
        /// Runs a command: the window's OK and Отмена close the window the list is in; "new" makes an object of the list's entity (COMMAND_CREATE) and opens
        /// it; a process made for an object runs (for each selected object, where several are selected and the
        /// object's commands have one of that name); a process by name runs for the selected object, or for several
        /// as the children of a GROUP process. Errors are shown to the user. Gives the process's result, if any.
        /// </summary>
        public object ExecCommand(Command command)
        {
            if (command == null) return null;
            object result = null;
            try
            {
                var selected = GetSelectedObjects(true).ToList();
                switch (command)
                {
                    case GEst.UI.Common.FormCommand fc when fc.Id == GEst.UI.Common.FormCommand.OK || fc.Id == GEst.UI.Common.FormCommand.Cancel:
                        // The window's OK and Отмена close the window the list is in (Отмена drops the changes).
                        GEst.Processes.UI.CloseFormProcess.Run(FindForm(), fc.Id == GEst.UI.Common.FormCommand.Cancel);
                        return null;
                    case ProcessCommand pc when pc.ProcessName == ObjectCommandFactory.NewObjectProcedureName:
                        result = CreateNew();
                        break;
                    case ProcessCommand pc when pc.Process != null:
                        result = RunMade(pc, selected);
                        break;
                    case ProcessCommand pc when pc.ForObject:
                        result = RunByName(pc, selected);
                        break;
                    default:
                        command.Execute();
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Catch(ex);
            }
            if (AutoRefreshAllowed)
                Safe(() => RefreshList(false, false));
            return result;
        }

        private object RunMade(ProcessCommand command, List<BaseObject> selected)
        {
            var deleting = command.Process.Name == "Delete";
            if (deleting && GEst.Common.UI.MessageBox.Show(FindForm(),
                    selected.Count > 1 ? $"Удалить выбранные объекты ({selected.Count})?" : "Удалить объект?",
                    "Удаление", MessageBoxButtons.YesNo, GEst.Common.UI.MessageBoxIcon.Question) != DialogResult.Yes)
                return null;
            if (selected.Count <= 1 || !(command.Process.Object is BaseObject))
                return command.Execute(null)[command.Process];
            object result = null;
            foreach (var bo in selected)
            {
                var commands = new CommandCollection();
                bo.DefineCommands(commands, bo, ListParams.Context, GEst.CommandsRequestType.Default);
                var same = commands.OfType<ProcessCommand>().FirstOrDefault(c => c.Name == command.Name && c.Process != null);
                if (same != null)
                    result = same.Execute(null)[same.Process];
            }
            return result;
        }

        private object RunByName(ProcessCommand command, List<BaseObject> selected)
        {
            if (selected.Count <= 1)
            {
                var process = new Process(command.ProcessName, selected.FirstOrDefault());
                process.SetParameterValue("Context", ListParams.Context);
                return process.Run()[process];
            }
            var group = new Process("GROUP");
            foreach (var bo in selected)
            {
                var child = new Process(command.ProcessName, bo);
                child.SetParameterValue("Context", ListParams.Context);
                group.Add(child);
            }
            object result = null;
            foreach (var child in group.Children.ToList())
            {
                var output = child.Run();
                result = output[child] ?? result;
            }
            return result;
        }

        /// <summary>Makes a new object of the list's entity (a client module may make it in COMMAND_CREATE) and opens its form.</summary>
        private object CreateNew()
        {
            var create = new Process(ObjectCommandFactory.CreateProcedureName, ListParams.Entity) { SendOnServer = false };
            create.SetParameterValue("Context", ListParams.Context);
            create.Run();
            var bo = create.Object as BaseObject ?? BaseObject.GetInstance(ListParams.Entity, true);
            var modal = create.GetParameterValue("ForceModal") as bool? ?? (Choose != null);
            var result = GEst.Processes.UI.OpenFormProcess.Run(bo, modal, ListParams.Context);
            if (result is BaseObject created && Choose != null && ListParams.AutoSelectNewObject)
            {
                Safe(() => RefreshList(false, false));
                ClearSelection();
                GoToObject(created);
                Choose(this);
            }
            return result;
        }

        private void OnItemActivated()
        {
            ItemActivated?.Invoke(this, EventArgs.Empty);
            if (Choose != null && (ListParams?.CloseOnSelect ?? true))
            {
                Choose(this);
                return;
            }
            if (ItemActivated != null) return;
            var commands = ContextCommands;
            var main = commands.OfType<ProcessCommand>().FirstOrDefault(c => c.Purpose == ProcessCommandPurpose.Main)
                       ?? commands.OfType<ProcessCommand>().FirstOrDefault(c => c.Purpose == ProcessCommandPurpose.ViewObject);
            if (main != null)
                ExecCommand(main);
        }

        private void OnListKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5) { e.Handled = true; Safe(() => RefreshList(false, false)); }
            else if (e.KeyCode == Keys.A && e.Control && listView.MultiSelect)
            {
                e.Handled = true;
                foreach (ListViewItem item in listView.Items) item.Selected = true;
            }
        }

        #endregion

        #region Change tracking

        private bool Shows(IEnumerable<string> entityNames)
        {
            if (ListParams == null || !ObjectDescriptions.Exists(ListParams.Entity)) return false;
            var od = ObjectDescriptions.Get(ListParams.Entity);
            return entityNames.Where(ObjectDescriptions.Exists).Select(ObjectDescriptions.Get)
                .Any(d => d.IsKindOf(od.Name) || od.IsKindOf(d.Name));
        }

        private void OnObjectsChanged(KernelProcess changes)
        {
            if (IsDisposed || !IsHandleCreated || !AutoRefreshAllowed || !Shows(changes.EntityNames)) return;
            BeginInvoke(new Action(() => Safe(() => RefreshList(false, false))));
        }

        private void OnFormClosed(object form)
        {
            if (IsDisposed || !IsHandleCreated || !AutoRefreshAllowed) return;
            if (GEst.Client.FormAdapter.Data(form) is BaseObject bo && Shows(new[] { bo.DataName }))
                BeginInvoke(new Action(() => Safe(() => RefreshList(false, false))));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                NotifyObjectsChangedProcessHook.Changed -= OnObjectsChanged;
                FormsHost.FormClosed -= OnFormClosed;
            }
            base.Dispose(disposing);
        }

        #endregion

        private static void Safe(Action action)
        {
            try { action(); }
            catch (Exception ex) { ExceptionHandler.Catch(ex); }
        }
    }

    /// <summary>Hands on NotifyObjectsChangedProcess.ObjectsChanged to the open lists and change-tracking forms.</summary>
    internal static class NotifyObjectsChangedProcessHook
    {
        public static event Action<KernelProcess> Changed;

        static NotifyObjectsChangedProcessHook()
        {
            GEst.Processes.NotifyObjectsChangedProcess.ObjectsChanged += changes =>
            {
                Changed?.Invoke(changes);
                foreach (var (form, window) in FormsHost.OpenForms)
                {
                    if (!(form is GEst.UI.Interfaces.IObjectChangeNotificationTracker tracker) || window.IsDisposed) continue;
                    var tracked = tracker.GetEntitiesToTrack() ?? new List<string>();
                    if (changes.EntityNames.Any(tracked.Contains))
                        window.BeginInvoke(new Action(() => tracker.TrackChanges(changes)));
                }
            };
        }
    }

    /// <summary>The window of a list: a list opened from a menu, or a modal list to choose from.</summary>
    public class ListWindow : Form
    {
        private readonly Control content;

        public ListWindow(StandardListFormParameters parameters, bool choose)
        {
            Parameters = parameters;
            Text = parameters.Caption ?? (ObjectDescriptions.Exists(parameters.Entity) ? ObjectDescriptions.Get(parameters.Entity).Caption : null) ?? parameters.Entity;
            Size = new Size(900, 600);
            ShowIcon = false;
            StartPosition = choose ? FormStartPosition.CenterParent : FormStartPosition.WindowsDefaultLocation;
            List = new StandardListForm { Dock = DockStyle.Fill };
            content = List;
            if (parameters.PreviewForm != null)
            {
                var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 300 };
                split.Panel1.Controls.Add(List);
                Preview = new PreviewPanel(parameters.PreviewForm) { Dock = DockStyle.Fill };
                split.Panel2.Controls.Add(Preview);
                List.SelectedItemChanged += (s, e) => Preview.Show(List.GetSelectedObjects(true));
                content = split;
            }
            Controls.Add(content);
            if (choose)
            {
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Width = 90 };
                var ok = new Button { Text = "Выбрать", Width = 90 };
                ok.Click += (s, e) => ChooseSelected();
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                Controls.Add(buttons);
                CancelButton = cancel;
                List.Choose = l => ChooseSelected();
            }
            List.Initialize(parameters, true);
        }

        public StandardListFormParameters Parameters { get; }
        public StandardListForm List { get; }
        internal PreviewPanel Preview { get; }

        /// <summary>What was chosen: the objects (QueryResult) of a multi-select list, else the one object.</summary>
        public object Result { get; private set; }

        private void ChooseSelected()
        {
            var selected = List.GetSelectedObjects(true);
            if (selected.Count == 0) return;
            Result = Parameters.MultiSelect ? (object)selected : selected[0];
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            List.SaveState();
            base.OnFormClosed(e);
        }
    }

    /// <summary>The form shown under a list for its selected row (StandardListFormParameters.PreviewForm).</summary>
    internal class PreviewPanel : Panel
    {
        private readonly global::System.Type formType;
        private Control form;

        public PreviewPanel(global::System.Type formType) { this.formType = formType; }

        public void Show(QueryResult selected)
        {
            try
            {
                if (selected.Count != 1)
                {
                    if (form != null) form.Visible = false;
                    return;
                }
                if (form == null)
                {
                    form = (Control)Activator.CreateInstance(formType);
                    if (form is Form f)
                    {
                        f.TopLevel = false;
                        f.FormBorderStyle = FormBorderStyle.None;
                    }
                    form.Dock = DockStyle.Fill;
                    Controls.Add(form);
                }
                var data = formType.GetProperties().Where(p => p.Name == "Data" && p.CanWrite && p.GetIndexParameters().Length == 0)
                    .OrderBy(p => p.DeclaringType == formType ? 0 : 1).FirstOrDefault();
                data?.SetValue(form, selected[0]);
                formType.GetMethod("RefreshData", global::System.Type.EmptyTypes)?.Invoke(form, null);
                form.Visible = true;
            }
            catch (Exception ex)
            {
                Controls.Clear();
                form = null;
                Controls.Add(new Label { Dock = DockStyle.Fill, Text = (ex.InnerException ?? ex).Message });
            }
        }
    }
}

namespace VCLib.Client
{
    using GEst.Client;
    using GEst.Client.UI;
    using GEst.Common.UI;
    using GEst.UI;

    /// <summary>
    /// A list with the user's search, as a form of its own (it is opened through COMMAND_OPEN_FORM, or embedded in
    /// a form such as the remains form): the standard list with its search bar.
    /// </summary>
    public class UserFiltersList : UserControl, IComponentContainer, GEst.UI.Interfaces.IObjectChangeNotificationTracker
    {
        public UserFiltersList()
        {
            List = new StandardListForm { Dock = DockStyle.Fill };
            Controls.Add(List);
            Size = new Size(900, 600);
        }

        /// <summary>The list.</summary>
        public StandardListForm List { get; }

        public StandardListFormParameters Parameters { get; private set; }

        public ISchemaComponent SchemaComponent { get; set; }

        public string Caption => Parameters?.Caption;
        public string FormID => Parameters?.FormID ?? Parameters?.StateKey;

        /// <summary>Takes the list's parameters and reads its rows.</summary>
        public void Initialize(StandardListFormParameters parameters)
        {
            Parameters = parameters;
            Text = parameters.Caption;
            parameters.ShowFilterBar = true;
            List.SchemaComponent = SchemaComponent;
            List.Initialize(parameters, true);
        }

        public List<string> GetEntitiesToTrack() => Parameters == null ? new List<string>() : new List<string> { Parameters.Entity };

        public void TrackChanges(KernelProcess changedObjects)
        {
            if (Parameters != null && changedObjects.EntityNames.Contains(Parameters.Entity))
                List.RefreshList(false, false);
        }

        public object ExecCommand(GEst.Common.Command command) => List.ExecCommand(command);

        public GEst.Common.CommandCollection ContextCommands => List.ContextCommands;

        protected override void OnHandleDestroyed(EventArgs e)
        {
            List.SaveState();
            base.OnHandleDestroyed(e);
        }
    }
}

namespace GEst.Processes.UI
{
    using GEst.Common.UI;
    using GEst.UI;

    /// <summary>Opens the standard list of the parameters: in a window of its own, or modal to choose from.</summary>
    public static class OpenListProcess
    {
        public const string ProcessName = "COMMAND_OPEN_LIST";

        /// <summary>
        /// Opens the list. A modal list gives what was chosen (a QueryResult where the parameters allow several
        /// rows, else the one object; null when nothing was chosen); a list in a window gives null (a second open of
        /// the same list brings its window to the front).
        /// </summary>
        public static object Run(StandardListFormParameters parameters, bool modal)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            if (!modal)
            {
                var open = Application.OpenForms.OfType<ListWindow>()
                    .FirstOrDefault(w => w.Parameters.StateKey == parameters.StateKey && w.Parameters.Context == parameters.Context);
                if (open != null)
                {
                    open.Activate();
                    return null;
                }
                var window = new ListWindow(parameters, false);
                var main = VCLib.Client.MainForm.Form;
                if (main != null && main.Visible) window.Show(main); else window.Show();
                return null;
            }
            using (var window = new ListWindow(parameters, true))
            {
                var owner = GEst.Client.FormsHost.Owner();
                var result = owner == null ? window.ShowDialog() : window.ShowDialog(owner);
                return result == DialogResult.OK ? window.Result : null;
            }
        }

        /// <summary>A modal list that gives one object (null when nothing was chosen).</summary>
        public static object OpenListModal(StandardListFormParameters parameters)
        {
            var result = Run(parameters, true);
            return result is QueryResult several ? (several.Count > 0 ? several[0] : null) : result;
        }

        /// <summary>A modal list that gives the chosen objects (none when nothing was chosen).</summary>
        public static QueryResult OpenListModalMultiSelect(StandardListFormParameters parameters)
        {
            parameters.MultiSelect = true;
            var result = Run(parameters, true);
            return result as QueryResult ?? new QueryResult(result is BaseObject bo ? new[] { bo } : new BaseObject[0]);
        }
    }
}
