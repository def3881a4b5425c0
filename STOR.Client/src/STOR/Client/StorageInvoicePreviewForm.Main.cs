/*
 * Shows an invoice's lines, marking codes and shipping containers on three tabs, and edits the
 * lines. Two queries read the lines from storage into ItemsIniList, keyed by line id.
 * RefreshListView then filters and sorts them into viewElements, which the virtual ItemsView reads
 * by index through GetItem. Opening, adding, filling or deleting lines first saves the invoice
 * through SaveInvoice, then runs a form or server process. The result goes back into the lists
 * through AddNewInviceItemListItem for one line or GenerateList for all of them. The containers
 * are bound through SSCCPreparatListView and refreshed by the base form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Controls.SimpleControls;
using GEst.Expression;
using GEst.Processes;
using GEst.Processes.UI;
using GEst.UI;
using PHARM.Entities;
using STOR.Entities;
using VCLib.Client;

namespace STOR.Client
{
    /// <summary>
    /// The part of the invoice form embedded in StorageInvoiceHeaderForm (SiPreviewForm): three tabs with the
    /// invoice lines (ItemsView), the marking codes (SgtinsListView) and the shipping containers
    /// (SSCCPreparatListView). The constructor, the controls and the list building live here; the handlers are in
    /// the other parts.
    /// </summary>
    public partial class StorageInvoicePreviewForm : STORDataForm
    {
        /// <summary>
        /// Container that owns the two context menus created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>The invoice lines by line id; the grid shows them filtered and sorted (viewElements).</summary>
        public Dictionary<Guid, InviceItemListItem> ItemsIniList = new Dictionary<Guid, InviceItemListItem>();
        /// <summary>The marking codes of the invoice by code; also passed to the line form as "ListSgtins".</summary>
        public Dictionary<string, SgtinsItemListItem> SgtinsItemsIniList = new Dictionary<string, SgtinsItemListItem>();

        /// <summary>
        /// The rows the grid shows, in display order. ItemsView's virtual indexes and
        /// SelectedIndices point into this list, not into ItemsIniList.
        /// </summary>
        private List<InviceItemListItem> viewElements = new List<InviceItemListItem>();
        /// <summary>
        /// The marking-code counterpart of viewElements, read by the marking-code list.
        /// </summary>
        private List<SgtinsItemListItem> viewSgtinsElements = new List<SgtinsItemListItem>();

        /// <summary>
        /// Last sort column of the line grid. 0 and any index without its own case sort by ordinal
        /// number.
        /// </summary>
        private int oldSortIndex = 0;
        private int sgtinsOldSortIndex = 1;
        /// <summary>
        /// Direction for the next sort. It is read before sorting and flipped only after a sort
        /// that a column click asked for.
        /// </summary>
        private bool ascending = true;
        private bool sgtinsAscending = true;
        /// <summary>The next refresh rebuilds both lists (lines and marking codes), not only the lines.</summary>
        private bool firstRefresh = true;
        /// <summary>Set by the SSCC delete handler so the open event that follows a deletion is skipped once.</summary>
        private bool delete = false;

        /// <summary>Whether SaveInvoice shows the validation errors (and the bound controls' error marks).</summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowErrorsForm { get; set; } = true;

        public StorageInvoicePreviewForm()
        {
            InitializeComponent();
        }

        /// <summary>The invoice the form shows: the object of the form it is embedded in.</summary>
        public STORAGE_INVOICE Invoice
        {
            // Null while nothing is bound or while the bound object is not a STORAGE_INVOICE.
            // RefreshData and GenerateList stop in that case.
            get { return DataObjectAtPath as STORAGE_INVOICE; }
        }

        protected override void CustomInitControls()
        {
            // The containers tab is the only one bound to the data. Its seven columns follow the
            // order of the header columns added in InitializeComponent.
            SSCCPreparatListView.SetDataPath(new Path(STORAGE_INVOICE.sicShippingContainers));
            PathsList attrs = new PathsList();
            attrs.Add(new Path(SHIPPING_CONTAINER.siaOrdinalNumber));
            attrs.Add(new Path(SHIPPING_CONTAINER.siaSSCC));
            attrs.Add(new Path(SHIPPING_CONTAINER.siaProductName));
            attrs.Add(new Path(SHIPPING_CONTAINER.siaSerial));
            attrs.Add(new Path(SHIPPING_CONTAINER.siaExpirationDate));
            attrs.Add(new Path(SHIPPING_CONTAINER.siaPrice));
            attrs.Add(new Path(SHIPPING_CONTAINER.siaError));
            SSCCPreparatListView.Attributes = attrs;
            Connect(SSCCPreparatListView);
        }

        /// <summary>
        /// Shows the invoice again: the containers through the bound list, and the lines rebuilt from storage. The
        /// marking codes are rebuilt only on the first refresh (or when firstRefresh was set again).
        /// </summary>
        public override void RefreshData()
        {
            // The base refresh runs first, so Invoice and the bound container list show the
            // current object before the lines are rebuilt.
            base.RefreshData();
            if (Invoice == null)
            {
                return;
            }
            GenerateList();
            // A new invoice has no stored codes yet; the codes are read once it is saved.
            if (firstRefresh && !Invoice.IsNew)
            {
                firstRefresh = false;
                GenerateSgtinsList();
            }
            // Every action link follows ForceReadOnly. A read-only form still rebuilds and shows
            // the lists.
            bool readOnly = ForceReadOnly;
            AddItemLinkLabel.Enabled = !readOnly;
            FillItemsLinkLabel.Enabled = !readOnly;
            // A receipt invoice (STORAGE_INVOICE_ADD) fills from its contract, any other invoice
            // from remains; the click handler makes the same choice.
            FillItemsLinkLabel.Text = Invoice is STORAGE_INVOICE_ADD ? "Заполнить из договора" : "Заполнить из остатков";
            FillSgtinslinkLabel.Enabled = !readOnly;
            FillFromMdlpLinkLabe.Enabled = !readOnly;
            FillSSCCinkLabel.Enabled = !readOnly;
            AddSsccLinkLabel.Enabled = !readOnly;
            UnpakLinkLabel.Enabled = !readOnly;
            UnPackAllSSCCLinkLabel.Enabled = !readOnly;
            InfoAllLinkLabel.Enabled = !readOnly;
        }

        public override void DoRefresh()
        {
            base.DoRefresh();
        }

        public override bool DoSave()
        {
            return base.DoSave();
        }

        /// <summary>
        /// Saves the invoice when it is new or changed (through the form it is embedded in, so that form's bound
        /// controls are written first) and tells whether it is saved. A read-only form saves nothing: a stored
        /// invoice counts as saved, a new one does not.
        /// </summary>
        public bool SaveInvoice()
        {
            STORAGE_INVOICE si = Invoice;
            if (si == null)
            {
                return false;
            }
            if (ForceReadOnly)
            {
                return !si.IsNew;
            }
            // The embedded form saves through its owner when the owner is a VCLibDataForm, so the
            // owner's dirty state and bound controls count. Otherwise it saves through itself.
            VCLibDataForm form = ((IDbcControl)this).Owner as VCLibDataForm ?? this;
            // A stored invoice with no dirty form and no modification needs no save and counts as
            // saved.
            if (!si.IsNew && !form.IsDirty && !si.IsModified(true))
            {
                return true;
            }
            if (ShowErrorsForm)
            {
                // This path leaves validation and its error display to DoSave and returns its
                // result.
                return form.DoSave();
            }
            try
            {
                // Without the error form, any validation error silently blocks the save.
                if (si.Validate().Count > 0)
                {
                    return false;
                }
                si.Save();
                return true;
            }
            catch (Exception ex)
            {
                // A failing save is reported through the exception handler and counts as not
                // saved, so the caller's action does not run.
                ExceptionHandler.Catch(ex);
                return false;
            }
        }

        #region Lines
        /// <summary>
        /// Rebuilds the lines of the invoice from storage, keyed by line id. The scanned count (cAmount) of a line
        /// already in the list is kept. The column order read here must match GetItemsPathAtr/GetItemsPathAtr2.
        /// </summary>
        public void GenerateList()
        {
            // The previous entries are kept only to carry each line's scanned count across the
            // rebuild.
            Dictionary<Guid, InviceItemListItem> old = ItemsIniList ?? new Dictionary<Guid, InviceItemListItem>();
            ItemsIniList = new Dictionary<Guid, InviceItemListItem>();
            STORAGE_INVOICE si = Invoice;
            // A new invoice has no stored lines, so the list becomes empty and the grid shows
            // nothing.
            if (si != null && !si.IsNew)
            {
                QueryValue qv = new QueryValue() { EntityName = INVOICE_ITEM._ElementCode };
                qv.Condition = new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(si));
                qv.Value = GetItemsPathAtr();
                // Each row is an object[] in the order of GetItemsPathAtr: 0 id, 1 number, 2
                // series, 3 goods name, 4 amount, 5 price, 6 sum, 7 expiry, 8 contract, 9 and 10
                // checks, 11 SGTIN, 12 remains, 13 payment type.
                foreach (object[] i in qv.Run() as List<object[]>)
                {
                    InviceItemListItem el = new InviceItemListItem();
                    el.InviceItemId = ToGuid(i[0]);
                    el.OrdinalNumber = ToInt(i[1]);
                    el.Series = i[2] as string;
                    el.BgName = i[3] as string;
                    el.Name = el.BgName;
                    el.Amount = ToDecimal(i[4]);
                    el.Price = ToDecimal(i[5]);
                    // With no stored sum the sum is computed. For example, amount 3 at price 12.50
                    // gives 37.50.
                    el.Sum = i[6] == null ? el.Amount * el.Price : ToDecimal(i[6]);
                    // DateTime.MinValue stands for "no date", and GetItem shows it as an empty
                    // cell.
                    el.ExpirationDate = i[7] is DateTime ? (DateTime)i[7] : DateTime.MinValue;
                    el.SupplierContractAbr = i[8] == null ? null : i[8].ToString();
                    // A missing or non-bool value reads as false.
                    el.MarkCheck = i[9] is bool && (bool)i[9];
                    el.ScanerCheck = i[10] is bool && (bool)i[10];
                    el.Sgtin = i[11] as string;
                    el.PreRemains = ToGuid(i[12]);
                    el.PaymentTypeCode = ToInt(i[13]);
                    InviceItemListItem prev;
                    if (old.TryGetValue(el.InviceItemId, out prev))
                    {
                        // For example, a line scanned 2 times still shows 2 after a refresh, as
                        // long as its id is still in the invoice.
                        el.cAmount = prev.cAmount;
                    }
                    ItemsIniList[el.InviceItemId] = el;
                }
                // Package type, container and incoming invoice come in a second query, because their
                // display columns share names with the first one's.
                QueryValue qv2 = new QueryValue() { EntityName = INVOICE_ITEM._ElementCode };
                qv2.Condition = new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(si));
                qv2.Value = GetItemsPathAtr2();
                foreach (object[] i in qv2.Run() as List<object[]>)
                {
                    InviceItemListItem el;
                    // Only lines already read by the first query are completed. A row whose id is
                    // not in the list is ignored.
                    if (ItemsIniList.TryGetValue(ToGuid(i[0]), out el))
                    {
                        el.PackageType = i[1] as string;
                        el.SSCC = i[2] as string;
                        el.StorageInvoiceAdd = i[3] == null ? null : i[3].ToString();
                    }
                }
            }
            // needSortNew is false, so the last sort column and direction are kept and the
            // direction does not flip.
            RefreshListView(SearchtextBox.Text, oldSortIndex, false);
        }

        /// <summary>
        /// GenerateList reads the result by position, so a column added here must also be read at
        /// its index there.
        /// </summary>
        private PathsList GetItemsPathAtr()
        {
            PathsList paths = new PathsList();
            paths.Add(new Path(ELEMENT.siaElementID));
            paths.Add(new Path(ELEMENT.siaOrdinalNumber));
            paths.Add(new Path(ELEMENT.siaSeries));
            paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaName));
            paths.Add(new Path(ELEMENT.siaAmount));
            paths.Add(new Path(ELEMENT.siaPrice));
            paths.Add(new Path(INVOICE_ITEM.siaSum));
            paths.Add(new Path(ELEMENT.siaExpirationDate));
            paths.Add(new Path(INVOICE_ITEM.sipSupplierContractAbr));
            paths.Add(new Path(INVOICE_ITEM.siaMarkCheck));
            paths.Add(new Path(INVOICE_ITEM.siaScanerCheck));
            paths.Add(new Path(ELEMENT.siaGTINSerialNumber));
            paths.Add(new Path(INVOICE_ITEM.sipPrepareRemains));
            paths.Add(new Path(INVOICE_ITEM.sipPaymentType));
            return paths;
        }

        /// <summary>
        /// Index 0 is the line id that joins these rows to the first query's entries; 1 to 3 are
        /// package type, SSCC and incoming invoice number.
        /// </summary>
        private PathsList GetItemsPathAtr2()
        {
            PathsList paths = new PathsList();
            paths.Add(new Path(ELEMENT.siaElementID));
            paths.Add(new Path(ELEMENT.sipPackageType, PACKAGE_TYPE.siaName));
            paths.Add(new Path(INVOICE_ITEM.sipSSCC, SHIPPING_CONTAINER.siaSSCC));
            paths.Add(new Path(INVOICE_ITEM.sipStorageInvoiceAdd, STORAGE_INVOICE.siaNumber));
            return paths;
        }

        /// <summary>
        /// Puts a line into the list from the line object (which may still be unsaved). exists: the line is
        /// already in the list; count: one more scanned unit (cAmount); refresh: redraw the grid and select the
        /// line. Returns the list entry.
        /// </summary>
        public InviceItemListItem AddNewInviceItemListItem(INVOICE_ITEM ii, bool exists, bool count, bool refresh)
        {
            if (ii == null)
            {
                return null;
            }
            Guid id = ii.ElementID.Value;
            InviceItemListItem el;
            // An existing entry is updated in place, so its cAmount survives unless count adds
            // one.
            if (!ItemsIniList.TryGetValue(id, out el))
            {
                el = new InviceItemListItem();
                el.InviceItemId = id;
                ItemsIniList[id] = el;
            }
            el.OrdinalNumber = ii.OrdinalNumber.Value;
            el.Series = ii.Series.Value;
            el.BgName = ii.BillOfGoods != null ? ii.BillOfGoods.Name.Value : null;
            el.Name = el.BgName;
            el.PackageType = ii.PackageType != null ? ii.PackageType.Name.Value : null;
            el.Amount = ii.Amount.Value;
            el.Price = ii.Price.Value;
            // Here the sum is always amount times price. GenerateList prefers the stored sum.
            el.Sum = el.Amount * el.Price;
            el.ExpirationDate = ii.ExpirationDate.IsNull ? DateTime.MinValue : ii.ExpirationDate.Value;
            el.SupplierContractAbr = ii.SupplierContractAbr != null ? ii.SupplierContractAbr.Abr.Value : null;
            el.MarkCheck = ii.MarkCheck.Value;
            el.ScanerCheck = ii.ScanerCheck.Value;
            el.Sgtin = ii.GTINSerialNumber.Value;
            el.StorageInvoiceAdd = ii.StorageInvoiceAdd != null ? ii.StorageInvoiceAdd.Number.Value : null;
            // Guid.Empty marks a line with no prepared remains, the same value ToGuid gives a
            // missing query value.
            el.PreRemains = ii.PrepareRemains != null ? ToGuid(ii.PrepareRemains.PrimaryKey) : Guid.Empty;
            el.SSCC = ii.SSCC != null ? ii.SSCC.SSCC.Value : null;
            if (count)
            {
                // Each call with count set adds exactly one unit. For example, three scans of a
                // line with amount 5 show 3, in red, until it reaches 5.
                el.cAmount = el.cAmount + 1;
            }
            if (refresh)
            {
                // The grid is rebuilt before selecting, because SelectII looks the line up in the
                // rebuilt viewElements.
                RefreshListView(SearchtextBox.Text, oldSortIndex, false);
                SelectII(el);
            }
            return el;
        }

        /// <summary>Selects the line's row (clearing the search when the filter hides it) and scrolls to it.</summary>
        public void SelectII(InviceItemListItem item)
        {
            if (item == null)
            {
                return;
            }
            int index = viewElements.FindIndex(x => x.InviceItemId == item.InviceItemId);
            // Clearing the search fires TextChanged, which rebuilds viewElements unfiltered, so
            // the second lookup can find the line.
            if (index < 0 && !string.IsNullOrEmpty(SearchtextBox.Text))
            {
                SearchtextBox.Text = string.Empty;
                index = viewElements.FindIndex(x => x.InviceItemId == item.InviceItemId);
            }
            if (index < 0)
            {
                return;
            }
            // Clearing first leaves exactly one selected row, so SelectedListItem returns this
            // line.
            ItemsView.SelectedIndices.Clear();
            ItemsView.SelectedIndices.Add(index);
            ItemsView.EnsureVisible(index);
            ItemsView.FocusedItem = ItemsView.Items[index];
        }

        /// <summary>
        /// Rebuilds the shown lines: those whose name, series, SGTIN, SSCC or contract contain the filter text,
        /// sorted by the column sortIndex (when needSortNew) or by the last sort column. Each new sort click
        /// flips the direction for the next one.
        /// </summary>
        private void RefreshListView(string prefilter = null, int sortIndex = 0, bool needSortNew = false)
        {
            // The grid holds no rows while viewElements is replaced, and gets its size back only
            // after sorting.
            ItemsView.VirtualListSize = 0;
            // The filter is lowered once. Contains lowers each value, so matching ignores case:
            // "аб" matches "АБ-1".
            string filterValue = string.IsNullOrEmpty(prefilter) ? string.Empty : prefilter.ToLowerInvariant();
            viewElements = new List<InviceItemListItem>();
            foreach (KeyValuePair<Guid, InviceItemListItem> kvp in ItemsIniList)
            {
                InviceItemListItem ii = kvp.Value;
                // An empty filter takes every line. Otherwise one match in any of the five fields
                // is enough.
                if (filterValue.Length == 0 || Contains(ii.BgName, filterValue) || Contains(ii.Series, filterValue)
                    || Contains(ii.Sgtin, filterValue) || Contains(ii.SSCC, filterValue) || Contains(ii.SupplierContractAbr, filterValue))
                {
                    viewElements.Add(ii);
                }
            }
            int sortI = oldSortIndex;
            if (needSortNew)
            {
                oldSortIndex = sortIndex;
                sortI = sortIndex;
            }
            // The direction is captured before the flip below. The first click on a column sorts
            // ascending, and the next click on any column sorts descending.
            bool asc = ascending;
            viewElements.Sort(delegate (InviceItemListItem x, InviceItemListItem y)
            {
                int r;
                switch (sortI)
                {
                    // string.Compare puts null before any string, so lines without a name sort
                    // first when ascending.
                    case 1: r = string.Compare(x.BgName, y.BgName); break;
                    case 2: r = string.Compare(x.Series, y.Series); break;
                    case 3: r = x.ExpirationDate.CompareTo(y.ExpirationDate); break;
                    case 4: r = string.Compare(x.PackageType, y.PackageType); break;
                    case 5: r = x.Amount.CompareTo(y.Amount); break;
                    case 6: r = x.cAmount.CompareTo(y.cAmount); break;
                    case 7: r = x.Price.CompareTo(y.Price); break;
                    case 8: r = x.Sum.CompareTo(y.Sum); break;
                    case 9: r = string.Compare(x.SupplierContractAbr, y.SupplierContractAbr); break;
                    case 10: r = string.Compare(x.SSCC, y.SSCC); break;
                    case 11: r = string.Compare(x.Sgtin, y.Sgtin); break;
                    case 12: r = string.Compare(x.StorageInvoiceAdd, y.StorageInvoiceAdd); break;
                    // Column 0 and any index beyond 12 sort by ordinal number.
                    default: r = x.OrdinalNumber.CompareTo(y.OrdinalNumber); break;
                }
                return asc ? r : -r;
            });
            if (needSortNew)
            {
                ascending = !ascending;
            }
            // The grid asks GetItem only for indexes below this size, and Invalidate redraws the
            // rows already shown.
            ItemsView.VirtualListSize = viewElements.Count;
            ItemsView.Invalidate();
        }

        private static bool Contains(string value, string lowerFilter)
        {
            // An empty or null field never matches a non-empty filter.
            return !string.IsNullOrEmpty(value) && value.ToLowerInvariant().Contains(lowerFilter);
        }

        private ListViewItem GetItem(int index)
        {
            // Virtual mode needs an item for every requested index, so an index outside
            // viewElements gets an empty row.
            if (index < 0 || index >= viewElements.Count)
            {
                return new ListViewItem();
            }
            InviceItemListItem ivi = viewElements[index];
            ListViewItem item = new ListViewItem(ivi.OrdinalNumber.ToString());
            item.SubItems.Add(ivi.BgName ?? string.Empty);
            item.SubItems.Add(ivi.Series ?? string.Empty);
            // Dates are shown as day.month.year, for example 05.03.2025; the "no date" value gives
            // an empty cell.
            item.SubItems.Add(ivi.ExpirationDate == DateTime.MinValue ? string.Empty : ivi.ExpirationDate.ToString("dd.MM.yyyy"));
            item.SubItems.Add(ivi.PackageType ?? string.Empty);
            // Amounts are shown with up to three decimals: 2.5 gives "2.5" and 3 gives "3".
            item.SubItems.Add(ivi.Amount.ToString("0.###"));
            // A count of 0 means "not scanned" and shows as an empty cell, not as 0.
            item.SubItems.Add(ivi.cAmount == 0 ? string.Empty : ivi.cAmount.ToString("0.###"));
            item.SubItems.Add(string.Format("{0:F2}", ivi.Price));
            item.SubItems.Add(string.Format("{0:F2}", ivi.Sum));
            item.SubItems.Add(ivi.SupplierContractAbr ?? string.Empty);
            item.SubItems.Add(ivi.SSCC ?? string.Empty);
            item.SubItems.Add(ivi.Sgtin ?? string.Empty);
            item.SubItems.Add(ivi.StorageInvoiceAdd ?? string.Empty);
            item.Tag = ivi;
            // A counted line whose count differs from its amount is drawn in red.
            if (ivi.cAmount != 0 && ivi.cAmount != ivi.Amount)
            {
                item.ForeColor = Color.Red;
            }
            return item;
        }

        private void ItemsView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = GetItem(e.ItemIndex);
        }

        private InviceItemListItem SelectedListItem()
        {
            // Only the first selected index counts. An index past viewElements gives null.
            foreach (int i in ItemsView.SelectedIndices)
            {
                return i < viewElements.Count ? viewElements[i] : null;
            }
            return null;
        }

        /// <summary>Opens the selected line in its form (modal); the saved line replaces its row.</summary>
        private void OpenSelectedItem()
        {
            InviceItemListItem li = SelectedListItem();
            // The invoice must be saved before one of its lines can open. If saving fails, nothing
            // opens.
            if (li == null || !SaveInvoice())
            {
                return;
            }
            // The line is loaded by its id, so the form edits the stored line, not the list entry.
            INVOICE_ITEM ii = (INVOICE_ITEM)BaseObject.GetInstance(INVOICE_ITEM._ElementCode, li.InviceItemId);
            var p = GEst.Processes.UI.OpenFormProcess.Create(ii, true, "Invoice");
            // The line form gets the invoice's marking codes under "ListSgtins".
            p.SetParameterValue("ListSgtins", SgtinsItemsIniList);
            // A null result leaves the row as it was. Otherwise the returned line overwrites its
            // entry.
            ii = p.Run()[p] as INVOICE_ITEM;
            if (ii != null)
            {
                AddNewInviceItemListItem(ii, true, false, true);
            }
        }

        /// <summary>
        /// Opens a new line of the invoice in its form (modal): the module numbers it and, on a destruction invoice,
        /// gives it its destruction info. The saved line joins the list.
        /// </summary>
        private void AddNewItem()
        {
            if (ForceReadOnly || !SaveInvoice())
            {
                return;
            }
            // The new line is a child of a clone of the invoice, not of the object the form is
            // bound to.
            INVOICE_ITEM ii = (INVOICE_ITEM)((STORAGE_INVOICE)Invoice.Clone()).InvoiceItems.AddNewChild();
            var p = GEst.Processes.UI.OpenFormProcess.Create(ii, true, "Invoice");
            p.SetParameterValue("ListSgtins", SgtinsItemsIniList);
            ii = p.Run()[p] as INVOICE_ITEM;
            // Only a line that came back stored joins the list. A line that is still new is
            // dropped.
            if (ii != null && !ii.IsNew)
            {
                AddNewInviceItemListItem(ii, false, false, true);
            }
        }

        /// <summary>
        /// Fills the invoice on the server: a receipt from its contract's positions (FillInvoiceFromContractProcess),
        /// the other invoices from the storage's remains with their amounts (FillInvoice, which asks which goods).
        /// </summary>
        private void FillItemsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!SaveInvoice())
            {
                return;
            }
            // Every invoice that is not a receipt fills from remains through FillInvoice.
            if (!(Invoice is STORAGE_INVOICE_ADD))
            {
                FillInvoice(true, true, true, null);
                return;
            }
            try
            {
                VCLib.Common.Process p = new VCLib.Common.Process("FillInvoiceFromContractProcess", Invoice);
                // NeedReturn is false, so the process is run without waiting for a result value.
                p.NeedReturn = false;
                p.Run();
            }
            finally
            {
                // In finally, so the invoice and its lines are reloaded even when the fill throws.
                // The exception still propagates afterwards.
                base.DoRefresh();
                GenerateList();
            }
        }

        private void AddItemLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddNewItem();
        }

        /// <summary>Deletes the selected lines (after confirmation) and rebuilds the list.</summary>
        private void DeleteSelectedItems()
        {
            // Nothing happens when the form is read-only, no line is selected or the invoice
            // cannot be saved.
            if (ForceReadOnly || ItemsView.SelectedIndices.Count == 0 || !SaveInvoice())
            {
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("Удалить выбранные элементы накладной?", "Удаление данных",
                MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }
            // All the deletes are added to one BLANK_PROCESS and run by a single Run call.
            VCLib.Common.Process p = new VCLib.Common.Process("BLANK_PROCESS");
            foreach (int i in ItemsView.SelectedIndices)
            {
                // Selected indexes point into viewElements, so the selection is read before the
                // list is rebuilt.
                if (i < viewElements.Count)
                {
                    p.Add(DeleteProcess.Create(BaseObject.GetInstance(INVOICE_ITEM._ElementCode, viewElements[i].InviceItemId)));
                }
            }
            p.Run();
            // The selection is cleared because its indexes would point at other rows after
            // GenerateList.
            ItemsView.SelectedIndices.Clear();
            GenerateList();
        }

        private void ItemsView_ItemActivate(object sender, EventArgs e)
        {
            OpenSelectedItem();
        }

        private void ItemsView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens, Delete deletes and Insert adds a line. Each key is marked handled so
            // the grid does not act on it too.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.Handled = true;
                    OpenSelectedItem();
                    return;
                case Keys.Delete:
                    e.Handled = true;
                    DeleteSelectedItems();
                    return;
                case Keys.Insert:
                    e.Handled = true;
                    AddNewItem();
                    return;
            }
        }

        private void SearchtextBox_TextChanged(object sender, EventArgs e)
        {
            // The grid is refiltered on every keystroke, keeping the last sort column and
            // direction.
            RefreshListView(SearchtextBox.Text, oldSortIndex, false);
        }

        private void SSCCPreparatListView_OnOpenAdapter(object sender, DbcListViewEventArgs e)
        {
            // OnOpen raises DbcListViewEventArgs, but the shared open handler takes the cancel
            // form. The handler's Handled is copied back.
            DbcListViewCancelEventArgs ce = new DbcListViewCancelEventArgs(e.DataObjects);
            SSCCPreparatListView_OnOpen(sender, ce);
            e.Handled = ce.Handled;
        }

        /// <summary>
        /// A Guid is taken as is, and a string is parsed. A null or unparsable value gives
        /// Guid.Empty.
        /// </summary>
        private static Guid ToGuid(object value)
        {
            if (value is Guid)
            {
                return (Guid)value;
            }
            Guid g;
            return value != null && Guid.TryParse(value.ToString(), out g) ? g : Guid.Empty;
        }

        private static int ToInt(object value)
        {
            // Null reads as 0. Any other value goes through Convert, which throws when it cannot
            // convert.
            return value == null ? 0 : Convert.ToInt32(value);
        }

        private static decimal ToDecimal(object value)
        {
            return value == null ? 0m : Convert.ToDecimal(value);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Lays out three tabs: lines with a search bar, marking codes and containers. Each tab has
        /// a link panel docked on top of its list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.PreparatsTabPage = new System.Windows.Forms.TabPage();
            this.ItemsView = new GEst.Controls.SimpleControls.SmartListView();
            this.SearchPanel = new System.Windows.Forms.Panel();
            this.SearchtextBox = new System.Windows.Forms.TextBox();
            this.SearchLabel = new System.Windows.Forms.Label();
            this.AddItemLinkLabel = new System.Windows.Forms.LinkLabel();
            this.FillItemsLinkLabel = new System.Windows.Forms.LinkLabel();
            this.SgtinsTabPage = new System.Windows.Forms.TabPage();
            this.SgtinsListView = new GEst.Controls.SimpleControls.SmartListView();
            this.SgtinsPanel = new System.Windows.Forms.Panel();
            this.FillSgtinslinkLabel = new System.Windows.Forms.LinkLabel();
            this.FillFromMdlpLinkLabe = new System.Windows.Forms.LinkLabel();
            this.SSCCTabPage = new System.Windows.Forms.TabPage();
            this.SSCCPreparatListView = new GEst.UI.VCLibListView();
            this.SSCCPanel = new System.Windows.Forms.Panel();
            this.AddSsccLinkLabel = new System.Windows.Forms.LinkLabel();
            this.FillSSCCinkLabel = new System.Windows.Forms.LinkLabel();
            this.InfoAllLinkLabel = new System.Windows.Forms.LinkLabel();
            this.UnpakLinkLabel = new System.Windows.Forms.LinkLabel();
            this.UnPackAllSSCCLinkLabel = new System.Windows.Forms.LinkLabel();
            this.MarkContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.FullInfoGTINToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FullInfoSGTINToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PublikInfoSGTINToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SSCCContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ExistsSSCCInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MainTabControl.SuspendLayout();
            this.PreparatsTabPage.SuspendLayout();
            this.SearchPanel.SuspendLayout();
            this.SgtinsTabPage.SuspendLayout();
            this.SgtinsPanel.SuspendLayout();
            this.SSCCTabPage.SuspendLayout();
            this.SSCCPanel.SuspendLayout();
            this.MarkContextMenuStrip.SuspendLayout();
            this.SSCCContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // MainTabControl
            //
            this.MainTabControl.Controls.Add(this.PreparatsTabPage);
            this.MainTabControl.Controls.Add(this.SgtinsTabPage);
            this.MainTabControl.Controls.Add(this.SSCCTabPage);
            this.MainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabControl.Location = new System.Drawing.Point(0, 0);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(722, 402);
            this.MainTabControl.TabIndex = 0;
            //
            // PreparatsTabPage
            //
            this.PreparatsTabPage.Controls.Add(this.ItemsView);
            this.PreparatsTabPage.Controls.Add(this.SearchPanel);
            this.PreparatsTabPage.Location = new System.Drawing.Point(4, 22);
            this.PreparatsTabPage.Name = "PreparatsTabPage";
            this.PreparatsTabPage.Size = new System.Drawing.Size(714, 376);
            this.PreparatsTabPage.TabIndex = 0;
            this.PreparatsTabPage.Text = "Препараты";
            this.PreparatsTabPage.UseVisualStyleBackColor = true;
            //
            // ItemsView
            //
            this.ItemsView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                new System.Windows.Forms.ColumnHeader() { Text = "№", Width = 40 },
                new System.Windows.Forms.ColumnHeader() { Text = "Наименование", Width = 220 },
                new System.Windows.Forms.ColumnHeader() { Text = "Серия", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "Срок годности", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "Ед. изм.", Width = 70 },
                new System.Windows.Forms.ColumnHeader() { Text = "Кол-во", Width = 60 },
                new System.Windows.Forms.ColumnHeader() { Text = "Отсканировано", Width = 60 },
                new System.Windows.Forms.ColumnHeader() { Text = "Цена", Width = 70 },
                new System.Windows.Forms.ColumnHeader() { Text = "Сумма", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "Договор", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "SSCC", Width = 120 },
                new System.Windows.Forms.ColumnHeader() { Text = "SGTIN", Width = 150 },
                new System.Windows.Forms.ColumnHeader() { Text = "Приходная накладная", Width = 90 }});
            this.ItemsView.ContextMenuStrip = this.MarkContextMenuStrip;
            this.ItemsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItemsView.FullRowSelect = true;
            this.ItemsView.HideSelection = false;
            this.ItemsView.Location = new System.Drawing.Point(0, 28);
            this.ItemsView.Name = "ItemsView";
            this.ItemsView.Size = new System.Drawing.Size(714, 348);
            this.ItemsView.TabIndex = 1;
            this.ItemsView.UseCompatibleStateImageBehavior = false;
            this.ItemsView.View = System.Windows.Forms.View.Details;
            this.ItemsView.VirtualMode = true;
            this.ItemsView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ItemsView_ColumnClick);
            this.ItemsView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.ItemsView_RetrieveVirtualItem);
            this.ItemsView.ItemActivate += new System.EventHandler(this.ItemsView_ItemActivate);
            this.ItemsView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ItemsView_KeyDown);
            //
            // SearchPanel
            //
            this.SearchPanel.Controls.Add(this.SearchtextBox);
            this.SearchPanel.Controls.Add(this.SearchLabel);
            this.SearchPanel.Controls.Add(this.AddItemLinkLabel);
            this.SearchPanel.Controls.Add(this.FillItemsLinkLabel);
            this.SearchPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.SearchPanel.Location = new System.Drawing.Point(0, 0);
            this.SearchPanel.Name = "SearchPanel";
            this.SearchPanel.Size = new System.Drawing.Size(714, 28);
            this.SearchPanel.TabIndex = 0;
            //
            // SearchLabel
            //
            this.SearchLabel.AutoSize = true;
            this.SearchLabel.Location = new System.Drawing.Point(4, 7);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new System.Drawing.Size(42, 13);
            this.SearchLabel.TabIndex = 0;
            this.SearchLabel.Text = "Поиск:";
            //
            // SearchtextBox
            //
            this.SearchtextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SearchtextBox.Location = new System.Drawing.Point(52, 4);
            this.SearchtextBox.Name = "SearchtextBox";
            this.SearchtextBox.Size = new System.Drawing.Size(436, 20);
            this.SearchtextBox.TabIndex = 1;
            this.SearchtextBox.TextChanged += new System.EventHandler(this.SearchtextBox_TextChanged);
            //
            // AddItemLinkLabel
            //
            this.AddItemLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddItemLinkLabel.AutoSize = true;
            this.AddItemLinkLabel.Location = new System.Drawing.Point(494, 7);
            this.AddItemLinkLabel.Name = "AddItemLinkLabel";
            this.AddItemLinkLabel.TabIndex = 2;
            this.AddItemLinkLabel.TabStop = true;
            this.AddItemLinkLabel.Text = "Добавить";
            this.AddItemLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AddItemLinkLabel_LinkClicked);
            //
            // FillItemsLinkLabel
            //
            this.FillItemsLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FillItemsLinkLabel.AutoSize = true;
            this.FillItemsLinkLabel.Location = new System.Drawing.Point(560, 7);
            this.FillItemsLinkLabel.Name = "FillItemsLinkLabel";
            this.FillItemsLinkLabel.TabIndex = 3;
            this.FillItemsLinkLabel.TabStop = true;
            this.FillItemsLinkLabel.Text = "Заполнить из остатков";
            this.FillItemsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FillItemsLinkLabel_LinkClicked);
            //
            // SgtinsTabPage
            //
            this.SgtinsTabPage.Controls.Add(this.SgtinsListView);
            this.SgtinsTabPage.Controls.Add(this.SgtinsPanel);
            this.SgtinsTabPage.Location = new System.Drawing.Point(4, 22);
            this.SgtinsTabPage.Name = "SgtinsTabPage";
            this.SgtinsTabPage.Size = new System.Drawing.Size(714, 376);
            this.SgtinsTabPage.TabIndex = 1;
            this.SgtinsTabPage.Text = "SGTIN";
            this.SgtinsTabPage.UseVisualStyleBackColor = true;
            //
            // SgtinsListView
            //
            this.SgtinsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                new System.Windows.Forms.ColumnHeader() { Text = "Id", Width = 0 },
                new System.Windows.Forms.ColumnHeader() { Text = "№", Width = 40 },
                new System.Windows.Forms.ColumnHeader() { Text = "Наименование", Width = 200 },
                new System.Windows.Forms.ColumnHeader() { Text = "SGTIN", Width = 160 },
                new System.Windows.Forms.ColumnHeader() { Text = "Цена", Width = 70 },
                new System.Windows.Forms.ColumnHeader() { Text = "НДС", Width = 60 },
                new System.Windows.Forms.ColumnHeader() { Text = "Серия", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "Срок годности", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "Связан", Width = 50 },
                new System.Windows.Forms.ColumnHeader() { Text = "Ошибка", Width = 200 }});
            this.SgtinsListView.ContextMenuStrip = this.MarkContextMenuStrip;
            this.SgtinsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SgtinsListView.FullRowSelect = true;
            this.SgtinsListView.HideSelection = false;
            this.SgtinsListView.Location = new System.Drawing.Point(0, 24);
            this.SgtinsListView.Name = "SgtinsListView";
            this.SgtinsListView.Size = new System.Drawing.Size(714, 352);
            this.SgtinsListView.TabIndex = 1;
            this.SgtinsListView.UseCompatibleStateImageBehavior = false;
            this.SgtinsListView.View = System.Windows.Forms.View.Details;
            this.SgtinsListView.VirtualMode = true;
            this.SgtinsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.SgtinsListView_ColumnClick);
            this.SgtinsListView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.SgtinsListView_RetrieveVirtualItem);
            this.SgtinsListView.ItemActivate += new System.EventHandler(this.SgtinsListView_ItemActivate);
            this.SgtinsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SgtinsListView_KeyDown);
            //
            // SgtinsPanel
            //
            this.SgtinsPanel.Controls.Add(this.FillSgtinslinkLabel);
            this.SgtinsPanel.Controls.Add(this.FillFromMdlpLinkLabe);
            this.SgtinsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.SgtinsPanel.Location = new System.Drawing.Point(0, 0);
            this.SgtinsPanel.Name = "SgtinsPanel";
            this.SgtinsPanel.Size = new System.Drawing.Size(714, 24);
            this.SgtinsPanel.TabIndex = 0;
            //
            // FillSgtinslinkLabel
            //
            this.FillSgtinslinkLabel.AutoSize = true;
            this.FillSgtinslinkLabel.Location = new System.Drawing.Point(4, 5);
            this.FillSgtinslinkLabel.Name = "FillSgtinslinkLabel";
            this.FillSgtinslinkLabel.TabIndex = 0;
            this.FillSgtinslinkLabel.TabStop = true;
            this.FillSgtinslinkLabel.Text = "Заполнить выделенные";
            this.FillSgtinslinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FillSgtinslinkLabel_LinkClicked);
            //
            // FillFromMdlpLinkLabe
            //
            this.FillFromMdlpLinkLabe.AutoSize = true;
            this.FillFromMdlpLinkLabe.Location = new System.Drawing.Point(160, 5);
            this.FillFromMdlpLinkLabe.Name = "FillFromMdlpLinkLabe";
            this.FillFromMdlpLinkLabe.TabIndex = 1;
            this.FillFromMdlpLinkLabe.TabStop = true;
            this.FillFromMdlpLinkLabe.Text = "Заполнить из МДЛП";
            this.FillFromMdlpLinkLabe.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FillFromMdlpLinkLabe_LinkClicked);
            //
            // SSCCTabPage
            //
            this.SSCCTabPage.Controls.Add(this.SSCCPreparatListView);
            this.SSCCTabPage.Controls.Add(this.SSCCPanel);
            this.SSCCTabPage.Location = new System.Drawing.Point(4, 22);
            this.SSCCTabPage.Name = "SSCCTabPage";
            this.SSCCTabPage.Size = new System.Drawing.Size(714, 376);
            this.SSCCTabPage.TabIndex = 2;
            this.SSCCTabPage.Text = "SSCC";
            this.SSCCTabPage.UseVisualStyleBackColor = true;
            //
            // SSCCPreparatListView
            //
            this.SSCCPreparatListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                new System.Windows.Forms.ColumnHeader() { Text = "№", Width = 40 },
                new System.Windows.Forms.ColumnHeader() { Text = "SSCC", Width = 150 },
                new System.Windows.Forms.ColumnHeader() { Text = "Наименование", Width = 200 },
                new System.Windows.Forms.ColumnHeader() { Text = "Серия", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "Срок годности", Width = 80 },
                new System.Windows.Forms.ColumnHeader() { Text = "Цена", Width = 70 },
                new System.Windows.Forms.ColumnHeader() { Text = "Ошибка", Width = 200 }});
            this.SSCCPreparatListView.CanAddObjects = false;
            this.SSCCPreparatListView.ContextMenuStrip = this.SSCCContextMenuStrip;
            this.SSCCPreparatListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SSCCPreparatListView.Location = new System.Drawing.Point(0, 24);
            this.SSCCPreparatListView.Name = "SSCCPreparatListView";
            this.SSCCPreparatListView.Size = new System.Drawing.Size(714, 352);
            this.SSCCPreparatListView.TabIndex = 1;
            this.SSCCPreparatListView.UseCompatibleStateImageBehavior = false;
            this.SSCCPreparatListView.OnDel += new GEst.UI.DbcListViewCancelEventHandler(this.SSCCPreparatListView_OnDel);
            this.SSCCPreparatListView.OnOpen += new GEst.UI.DbcListViewEventHandler(this.SSCCPreparatListView_OnOpenAdapter);
            //
            // SSCCPanel
            //
            this.SSCCPanel.Controls.Add(this.AddSsccLinkLabel);
            this.SSCCPanel.Controls.Add(this.FillSSCCinkLabel);
            this.SSCCPanel.Controls.Add(this.InfoAllLinkLabel);
            this.SSCCPanel.Controls.Add(this.UnpakLinkLabel);
            this.SSCCPanel.Controls.Add(this.UnPackAllSSCCLinkLabel);
            this.SSCCPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.SSCCPanel.Location = new System.Drawing.Point(0, 0);
            this.SSCCPanel.Name = "SSCCPanel";
            this.SSCCPanel.Size = new System.Drawing.Size(714, 24);
            this.SSCCPanel.TabIndex = 0;
            //
            // AddSsccLinkLabel
            //
            this.AddSsccLinkLabel.AutoSize = true;
            this.AddSsccLinkLabel.Location = new System.Drawing.Point(4, 5);
            this.AddSsccLinkLabel.Name = "AddSsccLinkLabel";
            this.AddSsccLinkLabel.TabIndex = 0;
            this.AddSsccLinkLabel.TabStop = true;
            this.AddSsccLinkLabel.Text = "Добавить SSCC";
            this.AddSsccLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AddSsccLinkLabel_LinkClicked);
            //
            // FillSSCCinkLabel
            //
            this.FillSSCCinkLabel.AutoSize = true;
            this.FillSSCCinkLabel.Location = new System.Drawing.Point(110, 5);
            this.FillSSCCinkLabel.Name = "FillSSCCinkLabel";
            this.FillSSCCinkLabel.TabIndex = 1;
            this.FillSSCCinkLabel.TabStop = true;
            this.FillSSCCinkLabel.Text = "Заполнить выделенные";
            this.FillSSCCinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FillSSCCinkLabel_LinkClicked);
            //
            // InfoAllLinkLabel
            //
            this.InfoAllLinkLabel.AutoSize = true;
            this.InfoAllLinkLabel.Location = new System.Drawing.Point(260, 5);
            this.InfoAllLinkLabel.Name = "InfoAllLinkLabel";
            this.InfoAllLinkLabel.TabIndex = 2;
            this.InfoAllLinkLabel.TabStop = true;
            this.InfoAllLinkLabel.Text = "Получить информацию";
            this.InfoAllLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.InfoAllLinkLabel_LinkClicked);
            //
            // UnpakLinkLabel
            //
            this.UnpakLinkLabel.AutoSize = true;
            this.UnpakLinkLabel.Location = new System.Drawing.Point(410, 5);
            this.UnpakLinkLabel.Name = "UnpakLinkLabel";
            this.UnpakLinkLabel.TabIndex = 3;
            this.UnpakLinkLabel.TabStop = true;
            this.UnpakLinkLabel.Text = "Расформировать";
            this.UnpakLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UnpakLinkLabel_LinkClicked);
            //
            // UnPackAllSSCCLinkLabel
            //
            this.UnPackAllSSCCLinkLabel.AutoSize = true;
            this.UnPackAllSSCCLinkLabel.Location = new System.Drawing.Point(530, 5);
            this.UnPackAllSSCCLinkLabel.Name = "UnPackAllSSCCLinkLabel";
            this.UnPackAllSSCCLinkLabel.TabIndex = 4;
            this.UnPackAllSSCCLinkLabel.TabStop = true;
            this.UnPackAllSSCCLinkLabel.Text = "Расформировать все";
            this.UnPackAllSSCCLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UnPackAllSSCCLinkLabel_LinkClicked);
            //
            // MarkContextMenuStrip
            //
            this.MarkContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.FullInfoGTINToolStripMenuItem,
                this.FullInfoSGTINToolStripMenuItem,
                this.PublikInfoSGTINToolStripMenuItem});
            this.MarkContextMenuStrip.Name = "MarkContextMenuStrip";
            //
            // FullInfoGTINToolStripMenuItem
            //
            this.FullInfoGTINToolStripMenuItem.Name = "FullInfoGTINToolStripMenuItem";
            this.FullInfoGTINToolStripMenuItem.Text = "Полная информация по GTIN";
            this.FullInfoGTINToolStripMenuItem.Click += new System.EventHandler(this.FullInfoGTINToolStripMenuItem_Click);
            //
            // FullInfoSGTINToolStripMenuItem
            //
            this.FullInfoSGTINToolStripMenuItem.Name = "FullInfoSGTINToolStripMenuItem";
            this.FullInfoSGTINToolStripMenuItem.Text = "Полная информация по SGTIN";
            this.FullInfoSGTINToolStripMenuItem.Click += new System.EventHandler(this.FullInfoSGTINToolStripMenuItem_Click);
            //
            // PublikInfoSGTINToolStripMenuItem
            //
            this.PublikInfoSGTINToolStripMenuItem.Name = "PublikInfoSGTINToolStripMenuItem";
            this.PublikInfoSGTINToolStripMenuItem.Text = "Публичная информация по SGTIN";
            this.PublikInfoSGTINToolStripMenuItem.Click += new System.EventHandler(this.PublikInfoSGTINToolStripMenuItem_Click);
            //
            // SSCCContextMenuStrip
            //
            this.SSCCContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ExistsSSCCInfoToolStripMenuItem});
            this.SSCCContextMenuStrip.Name = "SSCCContextMenuStrip";
            //
            // ExistsSSCCInfoToolStripMenuItem
            //
            this.ExistsSSCCInfoToolStripMenuItem.Name = "ExistsSSCCInfoToolStripMenuItem";
            this.ExistsSSCCInfoToolStripMenuItem.Text = "Проверить существование SSCC";
            this.ExistsSSCCInfoToolStripMenuItem.Click += new System.EventHandler(this.ExistsSSCCInfoToolStripMenuItem_Click);
            //
            // StorageInvoicePreviewForm
            //
            this.Controls.Add(this.MainTabControl);
            this.MinimumSize = new System.Drawing.Size(722, 395);
            this.Name = "StorageInvoicePreviewForm";
            this.Size = new System.Drawing.Size(722, 402);
            this.MainTabControl.ResumeLayout(false);
            this.PreparatsTabPage.ResumeLayout(false);
            this.SearchPanel.ResumeLayout(false);
            this.SearchPanel.PerformLayout();
            this.SgtinsTabPage.ResumeLayout(false);
            this.SgtinsPanel.ResumeLayout(false);
            this.SgtinsPanel.PerformLayout();
            this.SSCCTabPage.ResumeLayout(false);
            this.SSCCPanel.ResumeLayout(false);
            this.SSCCPanel.PerformLayout();
            this.MarkContextMenuStrip.ResumeLayout(false);
            this.SSCCContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The tab control and its first two pages are public, so code outside the form can switch
        /// to a tab.
        /// </summary>
        public System.Windows.Forms.TabControl MainTabControl;
        public System.Windows.Forms.TabPage PreparatsTabPage;
        public System.Windows.Forms.TabPage SgtinsTabPage;
        protected System.Windows.Forms.TabPage SSCCTabPage;
        protected GEst.Controls.SimpleControls.SmartListView ItemsView;
        protected System.Windows.Forms.Panel SearchPanel;
        protected System.Windows.Forms.TextBox SearchtextBox;
        protected System.Windows.Forms.Label SearchLabel;
        protected System.Windows.Forms.LinkLabel AddItemLinkLabel;
        protected System.Windows.Forms.LinkLabel FillItemsLinkLabel;
        protected GEst.Controls.SimpleControls.SmartListView SgtinsListView;
        protected System.Windows.Forms.Panel SgtinsPanel;
        protected System.Windows.Forms.LinkLabel FillSgtinslinkLabel;
        protected System.Windows.Forms.LinkLabel FillFromMdlpLinkLabe;
        protected GEst.UI.VCLibListView SSCCPreparatListView;
        protected System.Windows.Forms.Panel SSCCPanel;
        protected System.Windows.Forms.LinkLabel AddSsccLinkLabel;
        protected System.Windows.Forms.LinkLabel FillSSCCinkLabel;
        protected System.Windows.Forms.LinkLabel InfoAllLinkLabel;
        protected System.Windows.Forms.LinkLabel UnpakLinkLabel;
        protected System.Windows.Forms.LinkLabel UnPackAllSSCCLinkLabel;
        protected System.Windows.Forms.ContextMenuStrip MarkContextMenuStrip;
        protected System.Windows.Forms.ToolStripMenuItem FullInfoGTINToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem FullInfoSGTINToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem PublikInfoSGTINToolStripMenuItem;
        protected System.Windows.Forms.ContextMenuStrip SSCCContextMenuStrip;
        protected System.Windows.Forms.ToolStripMenuItem ExistsSSCCInfoToolStripMenuItem;
    }
}
