// Stand-in of the host platform (not STOR's code): the bound lists. A list shows the objects at its data path (a
// child list, or any path that gives objects) with one column per attribute path, filtered by ViewFilter, coloured
// by the objects' styles and sorted by its comparer; it adds, opens and deletes objects (OnAdd/OnOpen/OnDel may
// take that over).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Description;
using GEst.Expression;
using GEst.UI.Common;

namespace GEst.UI
{
    /// <summary>An event of a bound list about its selected objects; Handled: the handler did the list's work.</summary>
    public class DbcListViewEventArgs : EventArgs
    {
        public DbcListViewEventArgs() : this(new List<BaseObject>()) { }
        public DbcListViewEventArgs(List<BaseObject> dataObjects) { DataObjects = dataObjects ?? new List<BaseObject>(); }

        public bool Handled { get; set; }
        /// <summary>The objects the event is about (the selected ones).</summary>
        public List<BaseObject> DataObjects { get; }
        public BaseObject DataObject => DataObjects.FirstOrDefault();
    }

    /// <summary>An event of a bound list that a handler may cancel.</summary>
    public class DbcListViewCancelEventArgs : DbcListViewEventArgs
    {
        public DbcListViewCancelEventArgs() { }
        public DbcListViewCancelEventArgs(List<BaseObject> dataObjects) : base(dataObjects) { }

        public bool Cancel { get; set; }
    }

    public delegate void DbcListViewEventHandler(object sender, DbcListViewEventArgs e);
    public delegate void DbcListViewCancelEventHandler(object sender, DbcListViewCancelEventArgs e);

    /// <summary>Sorts the items of a bound list by the values of the OrderBy paths on their objects.</summary>
    public class VCLibListViewComparer : IComparer, IComparer<BaseObject>
    {
        public VCLibListViewComparer(OrderBy orderBy) { OrderBy = orderBy; }

        public OrderBy OrderBy { get; }

        public int Compare(object x, object y) => Compare((x as ListViewItem)?.Tag as BaseObject ?? x as BaseObject, (y as ListViewItem)?.Tag as BaseObject ?? y as BaseObject);

        public int Compare(BaseObject x, BaseObject y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
            foreach (var (path, descending) in OrderBy.Items)
            {
                var r = CompareValues(DataBinder.GetValue(x, path), DataBinder.GetValue(y, path));
                if (r != 0) return descending ? -r : r;
            }
            return 0;
        }

        private static int CompareValues(object a, object b)
        {
            if (a is BaseObject ao) a = ao.DisplayName;
            if (b is BaseObject bo) b = bo.DisplayName;
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a.GetType() == b.GetType() && a is IComparable c) return c.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>A list of objects bound to a path of the form's object (a child list).</summary>
    public class VCLibListView : ListView, IDbcControl, IDbcContainer
    {
        private readonly DbcBinding binding;
        private readonly List<IDbcControl> details = new List<IDbcControl>();
        private PathsList attributes;
        private bool refreshing;

        public VCLibListView()
        {
            binding = new DbcBinding(this);
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
        }

        #region Binding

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
        public void Commit() { }

        /// <summary>The paths shown as the list's columns (the display name when none).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PathsList Attributes
        {
            get => attributes;
            set => attributes = value;
        }

        /// <summary>Only the objects that meet this condition are shown.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILexem ViewFilter { get; set; }

        /// <summary>The style type the objects are asked their colour for (GetStyle).</summary>
        [DefaultValue(null)]
        public string StyleType { get; set; }

        /// <summary>The context objects are opened in.</summary>
        [DefaultValue(null)]
        public string FormContext { get; set; }

        /// <summary>The colour of the selected row while the list has the focus.</summary>
        public Color FocusColor { get; set; } = SystemColors.Highlight;

        /// <summary>The images of the column headers.</summary>
        [DefaultValue(null)]
        public ImageList HeaderImages { get; set; }

        [DefaultValue(true)]
        public bool CanAddObjects { get; set; } = true;
        [DefaultValue(true)]
        public bool CanDeleteObjects { get; set; } = true;
        [DefaultValue(true)]
        public bool CanOpenObjects { get; set; } = true;

        private bool ReadOnly => binding.ForceReadOnly || !binding.ForceEditable && Owner?.ReadOnly == true;

        #endregion

        #region Events

        /// <summary>Before an object is added (Handled/Cancel: the list adds nothing itself).</summary>
        public event DbcListViewCancelEventHandler OnAdd;
        /// <summary>Before the selected objects are deleted (Handled/Cancel: the list deletes nothing itself).</summary>
        public event DbcListViewCancelEventHandler OnDel;
        /// <summary>Before the selected object is opened (Handled: the list opens nothing itself).</summary>
        public event DbcListViewEventHandler OnOpen;
        /// <summary>The list changed the objects (added, deleted or edited one).</summary>
        public event EventHandler OnEdited;

        #endregion

        #region Objects

        /// <summary>The selected objects.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<BaseObject> SelectedObjects => SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).OfType<BaseObject>().ToList();

        /// <summary>The (first) selected object; setting it selects that object's row.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObject SelectedObject
        {
            get => SelectedItems.Count > 0 ? SelectedItems[0].Tag as BaseObject : null;
            set
            {
                foreach (ListViewItem item in Items)
                {
                    var select = value != null && item.Tag is BaseObject bo && (ReferenceEquals(bo, value) || bo.Equals(value));
                    item.Selected = select;
                    if (select)
                    {
                        item.Focused = true;
                        item.EnsureVisible();
                    }
                }
            }
        }

        /// <summary>The objects the data path gives, through the view filter.</summary>
        protected virtual List<BaseObject> LoadObjects()
        {
            var root = binding.Root;
            if (root == null || binding.DataPath == null) return new List<BaseObject>();
            return DataBinder.GetObjects(root, binding.DataPath).Where(o => ConditionEvaluator.Test(ViewFilter, o)).ToList();
        }

        /// <summary>The Attributes; else the list columns of the objects' description; else the display name.</summary>
        private List<ILexem> ColumnPaths => attributes != null && attributes.Count > 0 ? attributes.Cast<ILexem>().ToList()
            : (binding.Root == null || binding.DataPath == null ? null : ChildDescription())?.ListColumns?
                .Select(c => (ILexem)new Path(c.Split('.').Select(n => (ILexem)new StepString(n)).ToArray())).ToList()
            ?? new List<ILexem> { new Path(BaseObject.SSDisplayName) };

        /// <summary>Reads the objects again and shows them (the selection is kept).</summary>
        public virtual void RefreshData()
        {
            var keep = SelectedObjects;
            var columns = ColumnPaths;
            refreshing = true;
            BeginUpdate();
            try
            {
                var od = binding.Root == null || binding.DataPath == null ? null : ChildDescription();
                while (Columns.Count < columns.Count)
                {
                    var a = od == null ? null : DataBinder.GetAttribute(od, columns[Columns.Count]);
                    Columns.Add(a?.Name ?? columns[Columns.Count].ToString(), 120);
                }
                Items.Clear();
                foreach (var bo in LoadObjects())
                {
                    var item = new ListViewItem(DataBinder.GetDisplay(bo, columns[0])) { Tag = bo };
                    for (int i = 1; i < columns.Count; i++)
                        item.SubItems.Add(DataBinder.GetDisplay(bo, columns[i]));
                    var color = DataBinder.StyleColor(DataBinder.GetStyle(bo, StyleType, FormContext));
                    if (!color.IsEmpty) item.ForeColor = color;
                    Items.Add(item);
                }
                if (ListViewItemSorter != null) Sort();
                foreach (ListViewItem item in Items)
                    if (item.Tag is BaseObject bo && keep.Any(k => ReferenceEquals(k, bo) || k.Equals(bo)))
                        item.Selected = true;
            }
            finally
            {
                EndUpdate();
                refreshing = false;
            }
            RefreshDetails();
        }

        private IObjectDescription ChildDescription()
        {
            var a = DataBinder.GetAttribute(binding.Root.Description, binding.DataPath);
            return a?.Entity != null && ObjectDescriptions.Exists(a.Entity) ? ObjectDescriptions.Get(a.Entity) : null;
        }

        #endregion

        #region Add, open, delete

        /// <summary>Runs a button's click as the list's add.</summary>
        public void SetAddButton(Control button)
        {
            if (button is LinkLabel link) link.LinkClicked += (s, e) => AddObject();
            else button.Click += (s, e) => AddObject();
        }

        /// <summary>Runs a button's click as the list's delete.</summary>
        public void SetDelButton(Control button)
        {
            if (button is LinkLabel link) link.LinkClicked += (s, e) => DeleteObjects();
            else button.Click += (s, e) => DeleteObjects();
        }

        /// <summary>Adds an object: OnAdd, else a new child of the child list, opened in its form (dropped when the
        /// form is cancelled).</summary>
        public void AddObject()
        {
            if (!CanAddObjects || ReadOnly) return;
            var args = new DbcListViewCancelEventArgs(SelectedObjects);
            try
            {
                OnAdd?.Invoke(this, args);
                if (args.Handled || args.Cancel) return;
                if (!(DataBinder.GetValue(binding.Root, binding.DataPath) is ChildList list)) return;
                var child = list.AddNewChild();
                var result = GEst.Processes.UI.OpenFormProcess.Run(child, true, FormContext);
                if (result == null && child.IsNew)
                    list.Remove(child);
                else
                    Changed();
                RefreshData();
                SelectedObject = child;
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
        }

        /// <summary>Deletes the selected objects: OnDel, else they are taken out of the child list.</summary>
        public void DeleteObjects()
        {
            if (!CanDeleteObjects || ReadOnly) return;
            var selected = SelectedObjects;
            var args = new DbcListViewCancelEventArgs(selected);
            try
            {
                OnDel?.Invoke(this, args);
                if (args.Handled || args.Cancel || selected.Count == 0) return;
                if (!(DataBinder.GetValue(binding.Root, binding.DataPath) is ChildList list)) return;
                if (MessageBox.Show(this, "Удалить выбранные объекты?", "Удаление", MessageBoxButtons.YesNo, global::System.Windows.Forms.MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                foreach (var bo in selected) list.Remove(bo);
                Changed();
                RefreshData();
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
        }

        /// <summary>Opens the selected object: OnOpen (a handler takes the open over), else its form (modally), then the
        /// list is shown again.</summary>
        public void OpenObject()
        {
            var selected = SelectedObject;
            var args = new DbcListViewEventArgs(SelectedObjects);
            try
            {
                var handler = OnOpen;
                handler?.Invoke(this, args);
                if (handler != null || args.Handled || selected == null || !CanOpenObjects) return;
                var result = GEst.Processes.UI.OpenFormProcess.Run(selected, true, FormContext);
                if (result != null) Changed();
                RefreshData();
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
        }

        private void Changed()
        {
            Owner?.ControlEdited(this);
            OnEdited?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnItemActivate(EventArgs e)
        {
            base.OnItemActivate(e);
            // Mono activates a double click on the list's empty space too; an item is activated only when one is selected.
            if (SelectedItems.Count > 0) OpenObject();
        }

        // Owner-drawn (as some designers set it): the list draws its headers and rows itself, the standard way.
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (e.KeyCode == Keys.Insert) { AddObject(); e.Handled = true; }
            else if (e.KeyCode == Keys.Delete) { DeleteObjects(); e.Handled = true; }
        }

        #endregion

        #region Controls that show the selected object

        BaseObject IDbcContainer.CurrentObject => SelectedObject;
        bool IDbcContainer.ReadOnly => ReadOnly;

        void IDbcContainer.ControlEdited(IDbcControl control)
        {
            Owner?.ControlEdited(this);
            RefreshSelectedRow();
        }

        /// <summary>Connects a control that shows the selected object.</summary>
        public void Connect(IDbcControl control)
        {
            if (control == null || details.Contains(control)) return;
            details.Add(control);
            control.Owner = this;
        }

        private void RefreshDetails()
        {
            foreach (var d in details) d.RefreshData();
        }

        private void RefreshSelectedRow()
        {
            if (SelectedItems.Count == 0) return;
            var item = SelectedItems[0];
            var columns = ColumnPaths;
            var bo = (BaseObject)item.Tag;
            item.Text = DataBinder.GetDisplay(bo, columns[0]);
            for (int i = 1; i < columns.Count && i < item.SubItems.Count; i++)
                item.SubItems[i].Text = DataBinder.GetDisplay(bo, columns[i]);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!refreshing) RefreshDetails();
        }

        #endregion
    }

    /// <summary>A bound list (the older name).</summary>
    public class DbcListView : VCLibListView
    {
    }

    /// <summary>A bound list (the newer name).</summary>
    public class DbcListView2 : DbcListView
    {
    }
}

namespace GEst.Controls.SimpleControls
{
    /// <summary>A plain list view with images for its column headers.</summary>
    public class SmartListView : ListView
    {
        public SmartListView()
        {
            View = View.Details;
            FullRowSelect = true;
        }

        [DefaultValue(null)]
        public ImageList HeaderImages { get; set; }

        private VirtualItemCollection virtualItems;

        /// <summary>The items. A virtual list's Clear() clears nothing, as on .NET (Mono refuses it in virtual mode).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ListViewItemCollection Items => VirtualMode ? virtualItems ?? (virtualItems = new VirtualItemCollection(this, base.Items)) : base.Items;

        private sealed class VirtualItemCollection : ListViewItemCollection
        {
            private readonly ListView owner;
            private readonly ListViewItemCollection inner;

            public VirtualItemCollection(ListView owner, ListViewItemCollection inner) : base(owner) { this.owner = owner; this.inner = inner; }

            public override void Clear()
            {
                if (!owner.VirtualMode) inner.Clear();
            }

            public override ListViewItem this[int index] { get => inner[index]; set => inner[index] = value; }
        }
    }
}
