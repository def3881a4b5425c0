/*
 * Drives several tabs of the storage invoice preview form: the invoice item list, a virtual SGTIN
 * list, and the SSCC (shipping container) list, along with link labels that start named server
 * processes against the current Invoice. SGTIN rows come from a query into SgtinsItemsIniList,
 * keyed by sgtin. RefreshSgtinsListView copies them into the sorted viewSgtinsElements, and the
 * virtual list view reads rows from that list by index. So GenerateSgtinsList must run before the
 * view can show rows. Most actions that change data first call SaveInvoice and go on only when it
 * returns true, then call base.DoRefresh and/or GenerateList. The delete flag is shared between
 * the SSCC delete and open handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst;
using GEst.Common.Fields;
using GEst.Controls.SimpleControls;
using GEst.Expression;
using Path = GEst.Expression.Path;
using GEst.UI;
using STOR.Entities;
using VCLib.Common;
using VCLib.UI;
using VCLib.UI.MarkingUI;
using VCLib.UI.MarkingUI.BaseServices;
using VCLib.UI.MarkingUI.Quvel;
using VCLib.Expressions;
using GEst.Processes;
using VCLib.Entities;
using Newtonsoft.Json;
using GEst.Processes.UI;
using VCLib.Exceptions;
using VCLib.Common.Exceptions;
using VCLib.Configuration;
using GEst.Common;
using VCLib.UI.MarkingUI.Honest;
using VCLib.Client.Configuration;
using System.IO;
using VCLib.Crypto;
using VCLib.Crypto.Process;
using GE;
using System.Net.Sockets;

namespace STOR.Client
{
    public partial class StorageInvoicePreviewForm : STORDataForm
    {
        #region InvoiceList
        /// <summary>
        /// Builds one process that inserts every new item and deletes every removed item that was
        /// already stored, then runs it with a single Run call. Existing items that are not new are
        /// not saved here. Items that were added and then removed while still new are skipped,
        /// because there is nothing stored to delete. The refresh keeps the current search text and
        /// oldSortIndex and passes false, so the sort is not changed.
        /// </summary>
        private void SaveItems(bool needRefresh, STORAGE_INVOICE si)
        {
            // When there are no live items and no deleted items, no process is built or run, but
            // the refresh below still happens if asked for.
            if (si.InvoiceItems.Count > 0 || si.InvoiceItems.DeletedItems.Count > 0)
            {
                VCLib.Common.Process p = new VCLib.Common.Process("BLANK_PROCESS");
                foreach (INVOICE_ITEM item in si.InvoiceItems)
                {
                    if (item.IsNew)
                    {
                        p.Add(SaveProcess.Create(item));
                    }
                }
                foreach (INVOICE_ITEM item in si.InvoiceItems.DeletedItems)
                {
                    // A deleted item that is still new has no stored row, so it gets no
                    // DeleteProcess.
                    if (!item.IsNew)
                    {
                        p.Add(DeleteProcess.Create(item));
                    }
                }
                p.Run();
            }
            if (needRefresh)
            {
                this.RefreshListView(this.SearchtextBox.Text, this.oldSortIndex, false);
            }
        }

        /// <summary>
        /// Clears the arrow on the previously sorted column and draws one on the clicked column
        /// from the current value of ascending. Then RefreshListView is asked to sort by the
        /// clicked column (needSortNew true).
        /// </summary>
        private void ItemsView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ColumnHeader oldHead = ItemsView.Columns[oldSortIndex];
            ColumnHeader newHead = ItemsView.Columns[e.Column];
            SetSortArrow(oldHead, SortOrder.None);
            SetSortArrow(newHead, ascending ? SortOrder.Ascending : SortOrder.Descending);
            this.RefreshListView(this.SearchtextBox.Text, e.Column, true);
        }

        /// <summary>
        /// Strips any existing arrow prefix before adding the new one, so arrows never stack.
        /// SortOrder.None leaves the bare text. Example: "▲ Name" with Descending becomes "Name"
        /// and then "▼ Name". Replace removes every occurrence of the marker, not only the leading
        /// one.
        /// </summary>
        private void SetSortArrow(ColumnHeader head, SortOrder order)
        {
            if (head.Text.StartsWith("▲ "))
            {
                head.Text = head.Text.Replace("▲ ", "");
            }
            if (head.Text.StartsWith("▼ "))
            {
                head.Text = head.Text.Replace("▼ ", "");
            }
            switch (order)
            {
                case SortOrder.Ascending:
                    head.Text = "▲ " + head.Text;
                    break;
                case SortOrder.Descending:
                    head.Text = "▼ " + head.Text;
                    break;
            }
        }

        /// <summary>
        /// Does nothing when ItemsIniList is empty. Otherwise it runs the server process without
        /// waiting for a return value, passing the all flag through as "All", and then rebuilds the
        /// list with GenerateList.
        /// </summary>
        public void CleanInvoice(bool all)
        {
            if (ItemsIniList.Count > 0)
            {
                VCLib.Common.Process p = new VCLib.Common.Process("CleanInvoiceProcess", Invoice);
                p.NeedReturn = false;
                p.SetParameterValue("All", all);
                p.Run();
                GenerateList();
            }
        }
        #endregion
        #region Sgtins
        /// <summary>
        /// The loop takes only the first selected index. That index is a position in
        /// viewSgtinsElements, the sorted list behind the virtual view, so it matches the row the
        /// user sees.
        /// </summary>
        private void SgtinsListView_ItemActivate(object sender, EventArgs e)
        {
            if (SgtinsListView.SelectedIndices.Count > 0)
            {
                ListView.SelectedIndexCollection indicies = SgtinsListView.SelectedIndices;
                int index = 0;
                foreach (int i in indicies)
                {
                    index = i;
                    break;
                }
                SgtinsItemListItem item = viewSgtinsElements[index];
                SgtinsOpenItem(item);
            }
        }

        /// <summary>
        /// The list view is in virtual mode: it asks for each visible row by index, and the row is
        /// built on demand.
        /// </summary>
        private void SgtinsListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = this.GetSgtinsItem(e.ItemIndex);
        }

        /// <summary>
        /// Return opens the first selected SGTIN, the same way activation does. Insert and Delete
        /// are marked handled and do nothing, so this list gets no add or remove by keyboard.
        /// </summary>
        private void SgtinsListView_KeyDown(object sender, KeyEventArgs e)
        {
            var key = e.KeyCode;
            switch (key)
            {
                case Keys.Return:
                    e.Handled = true;
                    if (SgtinsListView.SelectedIndices.Count > 0)
                    {
                        ListView.SelectedIndexCollection indicies = SgtinsListView.SelectedIndices;
                        int index = 0;
                        foreach (int i in indicies)
                        {
                            index = i;
                            break;
                        }
                        SgtinsItemListItem item = viewSgtinsElements[index];
                        SgtinsOpenItem(item);
                    }
                    return;
                case Keys.Insert:
                    e.Handled = true;
                    return;
                case Keys.Delete:
                    e.Handled = true;
                    return;
            }
        }

        /// <summary>
        /// Builds one row from viewSgtinsElements. Columns 0 to 7 are Id, ordinal number, product,
        /// sgtin, price, VAT, serial and expiry date, which line up with sort indexes 1 to 7 in
        /// RefreshSgtinsListView. After these come the linked flag and the error text. The
        /// ListViewItem's Tag holds the source element.
        /// </summary>
        private ListViewItem GetSgtinsItem(int index)
        {
            // An index past the end returns null instead of throwing.
            if (viewSgtinsElements.Count <= index)
            {
                return null;
            }
            SgtinsItemListItem ivi = viewSgtinsElements[index];
            ListViewItem item = new ListViewItem(ivi.Id.ToString());
            item.SubItems.Add(ivi.OrdinalNumber.ToString());
            item.SubItems.Add(ivi.ProductName);
            item.SubItems.Add(ivi.sgtin);
            // F2 gives two decimals in the current culture; for example 12.5 becomes "12.50" or
            // "12,50".
            item.SubItems.Add(string.Format("{0:F2}", ivi.Price));
            item.SubItems.Add(ivi.VAT);
            item.SubItems.Add(ivi.Serial);
            // A missing expiry date shows as an empty cell.
            item.SubItems.Add(ivi.ExDate.HasValue ? ivi.ExDate.Value.ToString("dd.MM.yyyy") : "");
            // "Да" means the SGTIN is already linked to an invoice item (IdInvoiceItem is set);
            // "Нет" means it is not.
            item.SubItems.Add(string.IsNullOrEmpty(ivi.IdInvoiceItem) ? "Нет" : "Да");
            item.SubItems.Add(ivi.Error);
            item.Tag = ivi;
            // Any non-empty error text turns the whole row red.
            if (!string.IsNullOrEmpty(ivi.Error))
                item.ForeColor = Color.Red;
            return item;
        }

        /// <summary>
        /// Sorts by the clicked column. Clicking the same column again flips the direction, as
        /// RefreshSgtinsListView works out.
        /// </summary>
        private void SgtinsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.RefreshSgtinsListView(null, e.Column, true);
        }

        /// <summary>
        /// Rebuilds viewSgtinsElements from SgtinsItemsIniList and sorts it. The virtual size is
        /// set to 0 first so the view requests no rows while the list is being replaced. With
        /// needSortNew false, the stored sgtinsOldSortIndex and direction are used and sortIndex is
        /// ignored. With needSortNew true, clicking the stored column flips the direction, and
        /// clicking another column keeps the current direction. Example: sorted by column 2
        /// ascending, clicking 2 gives descending; then clicking 3 sorts column 3 descending.
        /// </summary>
        private void RefreshSgtinsListView(string prefilter = null, int sortIndex = 1, bool needSortNew = false)
        {
            SgtinsListView.VirtualListSize = 0;
            SgtinsListView.Items.Clear();
            string filterValue = string.Empty;
            if (!string.IsNullOrEmpty(prefilter))
            {
                filterValue = prefilter.ToLowerInvariant();
            }
            viewSgtinsElements = new List<SgtinsItemListItem>();
            foreach (KeyValuePair<string, SgtinsItemListItem> kvp in SgtinsItemsIniList)
            {
                SgtinsItemListItem vrm = kvp.Value;
                viewSgtinsElements.Add(vrm);
            }
            int sortI = sgtinsOldSortIndex;
            // The direction flips only when the same column is requested again.
            if (needSortNew && sgtinsOldSortIndex == sortIndex)
            {
                sgtinsAscending = !sgtinsAscending;
            }
            // Copied into a local so the comparison delegate uses one fixed direction for the
            // whole sort.
            bool ascending = sgtinsAscending;
            if (needSortNew)
            {
                this.sgtinsOldSortIndex = sortIndex;
                sortI = sortIndex;
            }
            // Each case compares x to y for ascending and swaps them for descending. Product names
            // and serials use string.Compare, which orders a null before any text. Expiry dates
            // use Nullable.Compare, which puts missing dates first in ascending order. VAT is
            // compared as its display text. Error is never null for rows built by
            // GenerateSgtinsList.
            viewSgtinsElements.Sort(delegate (SgtinsItemListItem x, SgtinsItemListItem y)
            {
                switch (sortI)
                {
                    case 1:
                        if (!ascending)
                        {
                            return y.OrdinalNumber.CompareTo(x.OrdinalNumber);
                        }
                        else
                        {
                            return x.OrdinalNumber.CompareTo(y.OrdinalNumber);
                        }

                    case 2:
                        if (!ascending)
                        {
                            return string.Compare(y.ProductName, x.ProductName);
                        }
                        else
                        {
                            return string.Compare(x.ProductName, y.ProductName);
                        }
                    case 3:
                        if (!ascending)
                        {
                            return y.sgtin.CompareTo(x.sgtin);
                        }
                        else
                        {
                            return x.sgtin.CompareTo(y.sgtin);
                        }
                    case 4:
                        if (!ascending)
                        {
                            return y.Price.CompareTo(x.Price);
                        }
                        else
                        {
                            return x.Price.CompareTo(y.Price);
                        }
                    case 5:
                        if (!ascending)
                        {
                            return y.VAT.CompareTo(x.VAT);
                        }
                        else
                        {
                            return x.VAT.CompareTo(y.VAT);
                        }
                    case 6:
                        if (!ascending)
                        {
                            return string.Compare(y.Serial, x.Serial);
                        }
                        else
                        {
                            return string.Compare(x.Serial, y.Serial);
                        }
                    case 7:
                        if (!ascending)
                        {
                            return Nullable.Compare(y.ExDate, x.ExDate);
                        }
                        else
                        {
                            return Nullable.Compare(x.ExDate, y.ExDate);
                        }
                    case 8:
                        if (!ascending)
                        {
                            return y.Error.CompareTo(x.Error);
                        }
                        else
                        {
                            return x.Error.CompareTo(y.Error);
                        }

                    // Any other column, such as 0 (Id), sorts by ordinal number.
                    default:
                        if (!ascending)
                        {
                            return y.OrdinalNumber.CompareTo(x.OrdinalNumber);
                        }
                        else
                        {
                            return x.OrdinalNumber.CompareTo(y.OrdinalNumber);
                        }

                }
            });
            // Setting the size after the sort makes the view request rows from the new order.
            SgtinsListView.VirtualListSize = viewSgtinsElements.Count;
        }

        /// <summary>
        /// Runs only when SaveInvoice returns true. There are three paths. If the SGTIN is already
        /// linked, that invoice item is opened. If it is not linked, a read-only form stops here;
        /// otherwise, an invoice item in ItemsIniList with the same Sgtin is linked and opened. If
        /// there is no such item, a new one is built from the SGTIN's parameters and opened.
        /// Whenever the edit form returns an item, the item list is updated and the form switches
        /// to PreparatsTabPage.
        /// </summary>
        private void SgtinsOpenItem(SgtinsItemListItem item)
        {
            if (SaveInvoice())
            {
                if (string.IsNullOrEmpty(item.IdInvoiceItem))
                {
                    if (this.ForceReadOnly)
                    {
                        return;
                    }
                    Guid existInvoceItemId = Guid.Empty;
                    // Linear scan over ItemsIniList; the first invoice item with a matching Sgtin
                    // wins.
                    foreach (var pair in ItemsIniList)
                    {
                        if (pair.Value.Sgtin == item.sgtin)
                        {
                            existInvoceItemId = pair.Value.InviceItemId;
                            break;
                        }
                    }
                    if (existInvoceItemId == Guid.Empty)
                    {
                        // A non-empty "error" entry in the returned parameters stops creation,
                        // shows the message, and leaves everything unchanged.
                        var dicIM = STORAGE_INVOICE.GetParametrs(item.sgtin, false);
                        if (!string.IsNullOrEmpty(dicIM["error"]))
                        {
                            MessageBox.Show(dicIM["error"], "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        INVOICE_ITEM ii = StorageInvoiceHeaderForm.AddItem((STORAGE_INVOICE)Invoice.Clone(), dicIM, null, item.Serial, string.Empty, string.Empty, item.ExDate, this, ItemsIniList.Count);
                        // MarkCheck is set on the new item before its edit form opens.
                        ii.MarkCheck.Value = true;
                        ii = OpenFormProcess.Run(ii, true, "Invoice") as INVOICE_ITEM;
                        // A null result from the form leaves the item list and the SGTIN link
                        // untouched.
                        if (ii != null)
                        {
                            this.AddNewInviceItemListItem(ii, false, true, true);
                            // The SGTINS record is linked to the new item's ElementID and saved by
                            // UpdateSgtinsItem, which also redraws this list.
                            SGTINS sgtins = (SGTINS)GEst.Common.BaseObject.GetInstance("STOR.SGTINS", item.Id);
                            sgtins.IdInvoiceItem.Value = ii.ElementID.Value;
                            this.UpdateSgtinsItem(item, sgtins);
                            if (MainTabControl.SelectedTab != PreparatsTabPage)
                            {
                                MainTabControl.SelectTab(PreparatsTabPage);
                            }
                        }
                    }
                    else
                    {
                        // On this path the link is saved before the form opens, so it stays even
                        // if the form returns null.
                        SGTINS sgtins = (SGTINS)GEst.Common.BaseObject.GetInstance("STOR.SGTINS", item.Id);
                        sgtins.IdInvoiceItem.Value = existInvoceItemId;
                        this.UpdateSgtinsItem(item, sgtins);
                        INVOICE_ITEM ii = (INVOICE_ITEM)GEst.Common.BaseObject.GetInstance("STOR.INVOICE_ITEM", existInvoceItemId);
                        ii = OpenFormProcess.Run(ii, true, "Invoice") as INVOICE_ITEM;
                        if (ii != null)
                        {
                            this.AddNewInviceItemListItem(ii, true, false, true);
                            if (MainTabControl.SelectedTab != PreparatsTabPage)
                            {
                                MainTabControl.SelectTab(PreparatsTabPage);
                            }
                        }
                    }
                }
                else
                {
                    // IdInvoiceItem holds a Guid's string form, as written by GenerateSgtinsList
                    // and UpdateSgtinsItem, so it parses back here.
                    INVOICE_ITEM ii = (INVOICE_ITEM)GEst.Common.BaseObject.GetInstance("STOR.INVOICE_ITEM", new Guid(item.IdInvoiceItem));
                    ii = OpenFormProcess.Run(ii, true, "Invoice") as INVOICE_ITEM;
                    if (ii != null)
                    {
                        this.AddNewInviceItemListItem(ii, true, false, true);
                        if (MainTabControl.SelectedTab != PreparatsTabPage)
                        {
                            MainTabControl.SelectTab(PreparatsTabPage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces SgtinsItemsIniList with the SGTINS rows whose storage invoice is the current
        /// Invoice. It reads each row's values by position, in the order GetSgtinsPathAtr lists
        /// them. The dictionary is keyed by sgtin, so a second row with the same sgtin makes Add
        /// throw. The list is then redrawn with needSortNew false, so the previous sort column and
        /// direction are kept.
        /// </summary>
        public void GenerateSgtinsList()
        {

            SgtinsItemsIniList = new Dictionary<string, SgtinsItemListItem>();
            QueryValue qv = new QueryValue() { EntityName = "STOR.SGTINS" };

            qv.Condition = new Criterion(new Path(SGTINS.sipStorageInvoice), new BaseObjectOperand(Invoice));

            qv.Value = GetSgtinsPathAtr();
            var data = qv.Run() as List<Object[]>;
            foreach (var i in data)
            {
                var el = new SgtinsItemListItem();
                // Index 0 is the SGTINS id, 1 the order number, 2 the product name and 3 the
                // sgtin, following GetSgtinsPathAtr.
                el.Id = (Guid)i[0];
                el.OrdinalNumber = (int)i[1];
                el.ProductName = (string)i[2];
                el.sgtin = (string)i[3];
                el.Price = (decimal)i[4];
                // The stored VAT code is mapped to display text. A code that matches none of the
                // four cases leaves VAT unset.
                int vat = (int)(i[5]);
                switch (vat)
                {
                    case (int)STORAGE_INVOICE.VatValue.V0:
                        el.VAT = "Без НДС";
                        break;
                    case (int)STORAGE_INVOICE.VatValue.V10:
                        el.VAT = "10%";
                        break;
                    case (int)STORAGE_INVOICE.VatValue.V20:
                        el.VAT = "20%";
                        break;
                    case (int)STORAGE_INVOICE.VatValue.V18:
                        el.VAT = "18%";
                        break;
                }
                el.Serial = (string)i[6];
                // A value that is not a DateTime, such as a database null, becomes a missing date.
                el.ExDate = i[7] as DateTime?;
                // A non-string error value is stored as an empty string, so the error column and
                // the sort on it never see null.
                if (i[8] is string)
                {
                    el.Error = (string)i[8];
                }
                else
                {
                    el.Error = string.Empty;
                }
                // Only a Guid value counts as a link; otherwise IdInvoiceItem stays null and the
                // row shows "Нет".
                if (i[9] is Guid)
                {
                    el.IdInvoiceItem = ((Guid)i[9]).ToString();
                }
                SgtinsItemsIniList.Add(el.sgtin, el);
            }
            this.RefreshSgtinsListView(null, 1, false);
        }

        /// <summary>
        /// The order of these paths is the column order that GenerateSgtinsList reads by index.
        /// Reordering or inserting a path breaks those reads.
        /// </summary>
        private PathsList GetSgtinsPathAtr()
        {
            PathsList paths = new PathsList();
            paths.Add(new Path(SGTINS.siaSgtinsID));
            paths.Add(new Path(SGTINS.siaOrderNumber));
            paths.Add(new Path(SGTINS.siaProductName));
            paths.Add(new Path(SGTINS.siaSgtin));
            paths.Add(new Path(SGTINS.siaPrice));
            paths.Add(new Path(SGTINS.sichVAT));
            paths.Add(new Path(SGTINS.siaSerial));
            paths.Add(new Path(SGTINS.siaExpirationDate));
            paths.Add(new Path(SGTINS.siaError));
            paths.Add(new Path(SGTINS.siaIdInvoiceItem));
            return paths;
        }

        /// <summary>
        /// Copies the entity's link into the row (null when it is unset), stores the row back under
        /// its own sgtin key, saves the SGTINS entity, and redraws the list with the stored sort.
        /// </summary>
        private void UpdateSgtinsItem(SgtinsItemListItem item, SGTINS sg)
        {
            item.IdInvoiceItem = sg.IdInvoiceItem.IsNull ? null : sg.IdInvoiceItem.Value.ToString();
            this.SgtinsItemsIniList[item.sgtin] = item;
            sg.Save();
            this.RefreshSgtinsListView(null, 1, false);
        }
        #endregion

        #region SSCCPreparatListView
        /// <summary>
        /// Marking the event handled stops the list view's own delete. Deletion is refused for an
        /// add invoice tied to a between-storage write-off. Otherwise, after confirmation, every
        /// selected container is deleted in one process. Then the delete flag is set, and the form
        /// and item list are refreshed.
        /// </summary>
        private void SSCCPreparatListView_OnDel(object sender, DbcListViewCancelEventArgs e)
        {

            e.Handled = true;
            if (SaveInvoice())
            {
                STORAGE_INVOICE_ADD add = Invoice as STORAGE_INVOICE_ADD;
                if (add != null && add.InvoiceWriteOffBetweenStorage != null)
                {
                    MessageBox.Show("Удаление sscc запрещено!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (MessageBox.Show("Вы уверены, что хотите удалить SSCC(так же будут удалены связаные элементы накладной и sscc)?", "Удаление данных", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    if (SSCCPreparatListView.SelectedItems.Count > 0)
                    {
                        VCLib.Common.Process p = new VCLib.Common.Process("BLANK_PROCESS");
                        foreach (ListViewItem lvi in SSCCPreparatListView.SelectedItems)
                        {
                            SHIPPING_CONTAINER sc = (SHIPPING_CONTAINER)lvi.Tag;
                            p.Add(DeleteProcess.Create(sc));
                        }
                        p.Run();
                        // SSCCPreparatListView_OnOpen sees this flag on the next open event, skips
                        // that open once, and clears the flag.
                        delete = true;
                        base.DoRefresh();
                        GenerateList();
                    }
                }
            }
        }

        /// <summary>
        /// Works only while the invoice is in DRAFT state. It edits a copy of the selected
        /// container and merges the returned container's invoice into Invoice with
        /// MergeOverwriteMode.Remains. When several containers are selected, it copies the edited
        /// fields to each of the others. If the mark scheme had to be filled in or several
        /// containers were changed, the invoice is saved and fully refreshed; otherwise only the
        /// list is redrawn.
        /// </summary>
        private void FillSSCCinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Invoice.State.Value == StorageInvoiceStates.DRAFT)
            {
                SHIPPING_CONTAINER sc = SSCCPreparatListView.SelectedObject as SHIPPING_CONTAINER;
                if (sc != null)
                {
                    // The original selection is kept so that it can be left out when the values
                    // are copied below.
                    SHIPPING_CONTAINER selected = sc;
                    sc = (SHIPPING_CONTAINER)sc.Clone();
                    Path fetchAttribute = new Path(STORAGE_INVOICE.sicShippingContainers);
                    sc = OpenFormProcess.Run(sc, true, this.Context, null, fetchAttribute) as SHIPPING_CONTAINER;
                    if (sc != null)
                    {
                        Invoice.MergeFrom(sc.StorageInvoice, MergeOverwriteMode.Remains);
                        bool refreshList = false;
                        // An add invoice whose storage has marking enabled but no mark scheme gets
                        // the MARK_SCHEMES instance with key 416. This forces a save and refresh.
                        if (Invoice is STORAGE_INVOICE_ADD && Invoice.Storage.Mark.Value == true && Invoice.MarkSchemes == null)
                        {
                            Invoice.MarkSchemes = (MARK_SCHEMES)Invoice.Apartment.GetInstance("STOR.MARK_SCHEMES", 416);
                            this.SetDirty();
                            refreshList = true;
                        }
                        if (SSCCPreparatListView.SelectedItems.Count > 1)
                        {
                            refreshList = true;
                            sc.FetchAttributes = new PathsCollection();
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.sipBillOfGoods);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.siaSerial);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.siaLotNumber);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.sipSupplierContract);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.siaComment);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.siaExpirationDate);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.siaPrice);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.siaRecursive);
                            sc.FetchAttributes.Add(SHIPPING_CONTAINER.siaVat_Value);
                            // Loads the attributes listed above into the edited container before
                            // they are copied to the other selections.
                            sc.Fetch(false);
                            foreach (ListViewItem lvi in SSCCPreparatListView.SelectedItems)
                            {
                                SHIPPING_CONTAINER sh = (SHIPPING_CONTAINER)lvi.Tag;
                                // Only the other selected containers are changed. Lot number,
                                // expiry date, price and VAT are copied only when set on the
                                // edited container; the remaining fields are always copied.
                                if (!BaseObject.Equals(selected, sh))
                                {
                                    sh.BillOfGoods = sc.BillOfGoods;
                                    sh.Serial.Value = sc.Serial.Value;
                                    if (!sc.LotNumber.IsNull)
                                    {
                                        sh.LotNumber.Value = sc.LotNumber.Value;
                                    }
                                    sh.SupplierContract = sc.SupplierContract;
                                    sh.SupplierContractAbr = sc.SupplierContractAbr;
                                    sh.Comment.Value = sc.Comment.Value;
                                    sh.Recursive.Value = sc.Recursive.Value;
                                    if (!sc.ExpirationDate.IsNull)
                                    {
                                        sh.ExpirationDate.Value = sc.ExpirationDate.Value;
                                    }
                                    if (!sc.Price.IsNull)
                                    {
                                        sh.Price.Value = sc.Price.Value;
                                    }
                                    if (!sc.Vat_Value.IsNull)
                                    {
                                        sh.Vat_Value.Value = sc.Vat_Value.Value;
                                    }

                                }
                            }
                            this.SetDirty();
                        }
                        if (refreshList)
                        {
                            this.DoSave();
                            base.DoRefresh();
                        }
                        else
                        {
                            SSCCPreparatListView.RefreshData();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// When question is true, the user picks marked goods (Yes, so Mark is true) or unmarked
        /// goods (No, so Mark is false). Without the question, Mark is passed as null. The process
        /// runs against this Invoice with the amount, clean and condition parameters.
        /// </summary>
        private void FillInvoice(bool fillAmoun, bool clean, bool question, Criteria c)
        {
            try
            {
                bool? mark = null;
                if (question)
                {
                    mark = DialogResult.Yes == MessageBox.Show("Добавить маркированный товар(да - только маркированный, нет - не маркированный)?", "Заполнение накладной", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                }
                VCLib.Common.Process p = new VCLib.Common.Process("FillInvoiceFromRemainsProcess", this.Invoice);
                p.NeedReturn = false;
                p.SetParameterValue("FillAmoun", fillAmoun);
                p.SetParameterValue("Clean", clean);
                p.SetParameterValue("Mark", mark);
                p.SetParameterValue("Condition", c);
                p.Run();
            }
            catch (Exception e)
            {
                throw (e);
            }
            finally
            {
                // The finally block refreshes the form and rebuilds the item list even when the
                // process throws, and the exception still reaches the caller.
                base.DoRefresh();
                GenerateList();
            }
        }

        #endregion

        /// <summary>
        /// After a successful save, runs the package-info process on the whole invoice without
        /// waiting for a result, then refreshes the form.
        /// </summary>
        private void InfoAllLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (SaveInvoice())
            {
                VCLib.Common.Process p = new VCLib.Common.Process("GetAllPackageInfoFromMarkProcess", this.Invoice);
                p.NeedReturn = false;
                p.Run();
                base.DoRefresh();
            }
        }

        /// <summary>
        /// After a successful save, sends the invoice's Storage and the fixed schema number 912 to
        /// the named process, then refreshes the form.
        /// </summary>
        private void UnpakLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (SaveInvoice())
            {
                VCLib.Common.Process p = new VCLib.Common.Process("SendAndCreateDocumentToMark", this.Invoice);
                p.NeedReturn = false;
                p.SetParameterValue("Storage", Invoice.Storage);
                p.SetParameterValue("Schema", 912);
                p.Run();
                base.DoRefresh();
            }
        }

        /// <summary>
        /// Handled is set so the list view does not open the item itself. When a delete has just
        /// happened, this one open is skipped and the flag is reset. Otherwise a copy of the
        /// selected container is edited, and a returned result is merged into Invoice with
        /// MergeOverwriteMode.Remains and the list redrawn.
        /// </summary>
        private void SSCCPreparatListView_OnOpen(object sender, DbcListViewCancelEventArgs e)
        {
            e.Handled = true;
            if (delete == false)
            {
                GEst.UI.VCLibListView lv = sender as GEst.UI.VCLibListView;
                if (lv != null)
                {
                    SHIPPING_CONTAINER sc = lv.SelectedObject as SHIPPING_CONTAINER;
                    if (sc != null)
                    {
                        sc = (SHIPPING_CONTAINER)sc.Clone();
                        Path fetchAttribute = new Path(STORAGE_INVOICE.sicShippingContainers);
                        sc = OpenFormProcess.Run(sc, true, this.Context, null, fetchAttribute) as SHIPPING_CONTAINER;
                        if (sc != null)
                        {
                            Invoice.MergeFrom(sc.StorageInvoice, MergeOverwriteMode.Remains);
                            SSCCPreparatListView.RefreshData();
                        }
                    }
                }
            }
            else
            {
                delete = false;
            }
        }

        /// <summary>
        /// Limits the fill to containers whose DisbandDocument attribute is true, then passes that
        /// condition to FillInvoiceFromSSCCProcess with false.
        /// </summary>
        private void AddSsccLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Criteria c = new Criteria();
            c.Add(new Criterion(new Path(SHIPPING_CONTAINER.siaDisbandDocument), new ConstOperand(true)));
            FillInvoiceFromSSCCProcess(c, false);
        }
    }
}
