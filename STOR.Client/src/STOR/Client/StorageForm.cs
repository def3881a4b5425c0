/*
 * Edits one storage record. Its text boxes, checkboxes, link boxes and lists are bound to
 * attributes of the STORAGE object reached through the form's data path, and dependent controls
 * are kept consistent when marking or the write-off type changes. CustomInitControls sets up the
 * bindings and filters, GetRequiredAttributes names the paths loaded with the object, and
 * RefreshData applies the read-only rules and hides options switched off by module flags. The
 * supplier, consumer and user add handlers open a picker that excludes existing links, add child
 * links to the storage's collections and mark the form dirty, so the links are stored when the
 * form saves. Picking a grouped remains row rebuilds the hidden filter of the embedded batch list,
 * and a lock change runs a save, then the LockStorage process, then a refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GEst;
using GEst.Client;
using GEst.Common;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using GEst.Processes.UI;

using PHARM.Entities;
using STOR.Entities;

using VCLib.Common;
using VCLib.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Form members called without qualification, such as DataObjectAtPath, Connect, SetDirty,
    /// DoSave, DoRefresh and ForceReadOnly, are not declared here and come from STORDataForm.
    /// </summary>
    public class StorageForm : STORDataForm
    {
        /// <summary>
        /// Designer container, released in Dispose when disposing is true.
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Issue place picker. CustomInitControls gives it a preferred filter built by the storage
        /// module.
        /// </summary>
        private VCLibLinkBox IssuePlaceVCLibLinkBox;
        private DbcTextBox NameDbcTextBox;
        private DbcTextBox NumberDbcTextBox;
        private Label NameLabel;
        private Label NumberLabel;
        private TabControl InfoTabControl;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private VCLibListView SuppliersListView;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private VCLibListView ConsumersListView;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private Label label1;
        private TabPage UsersTabPage;
        private VCLibListView UsersListView;
        private ColumnHeader columnHeader15;
        private DbcCheckBox AutomaticDbcCheckBox;
        /// <summary>
        /// Bound to the lock flag like the other checkboxes, but its Click handler turns each click
        /// into a confirm, save, process and refresh sequence.
        /// </summary>
        private DbcCheckBox LockCheckBox;
        private GroupBox groupBox1;
        private VCLibListView RemainssListView;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader12;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader1;
        private GroupBox groupBox2;
        /// <summary>
        /// Its OnEdited handler clears the marking-dependent fields and sets their read-only state.
        /// </summary>
        private DbcCheckBox MarkCheckBox;
        private Label label2;
        private VCLibLinkBox SystemLinkBox;
        private DbcTextBox InnCodeTextBox;
        private DbcTextBox KppCodeTextBox;
        private Label label4;
        private Label label3;
        private DbcTextBox MarkIdTextBox;
        private Label label6;
        /// <summary>
        /// Write-off type choice. Value 2 unlocks the registrator box, and value 3 is taken out of
        /// the list by RefreshData when the cash machine option is off.
        /// </summary>
        private DbcComboBoxTbl WriteOffTypeBoxTbl;
        /// <summary>
        /// Embedded batch list. Its hidden filter is set in CustomInitControls and replaced each
        /// time a grouped row is selected.
        /// </summary>
        private StandardListForm RemainsStandardListForm;
        /// <summary>
        /// The edited object, cast from the form's data path. Every handler below reads and changes
        /// this instance.
        /// </summary>
        private STORAGE Storage
        {
            get { return (STORAGE)DataObjectAtPath; }
        }
        /// <summary>
        /// The designer creates this box read-only. RefreshData and WriteOffTypeBoxTbl_OnEdited
        /// unlock it only for write-off type 2.
        /// </summary>
        private VCLibLinkBox RegistratorLinkBox;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader14;
        private ColumnHeader columnHeader16;
        private DbcCheckBox CombineMarkProductCheckBox;
        private ColumnHeader columnHeader13;
        private ColumnHeader columnHeader17;
        private ColumnHeader columnHeader18;   
        
        /// <summary>
        /// Built by the designer with the other tabs. RefreshData removes it from InfoTabControl
        /// when the cash machine option is off.
        /// </summary>
        private TabPage CashMachineTabPage;
        private VCLibListView CashMachineListView;
        private ColumnHeader columnHeader19;
        private Label label5;
        /// <summary>
        /// Responsible person picker. Its hidden filter is rebuilt in PostLinkBox_OnSelecting each
        /// time a selection starts.
        /// </summary>
        private VCLibLinkBox PostLinkBox;

        public StorageForm()
        {
            // Only creates and lays out the controls. Data paths, columns and filters are set
            // later in CustomInitControls.
            InitializeComponent();
        }

        /// <summary>
        /// Binds each control to its storage attribute and sets up the list columns, filters and
        /// sorting. The remains list is filtered on the storage instance present at this point.
        /// </summary>
        protected override void CustomInitControls()
        {
            IssuePlaceVCLibLinkBox.SetDataPath(STORAGE.sipIssuePlace);
            Criteria c = new Criteria();
            // The storage module found for this form fills c. The flag is false here, while the
            // supplier and consumer pickers pass true.
            UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).GetFilterOnIsP(c, false);
            IssuePlaceVCLibLinkBox.PreferredFilter = c;
            
            Connect(IssuePlaceVCLibLinkBox);

            NameDbcTextBox.SetDataPath(STORAGE.siaName);
            Connect(NameDbcTextBox);

            WriteOffTypeBoxTbl.SetDataPath(STORAGE.sichWriteOffType);
            Connect(WriteOffTypeBoxTbl);

            MarkCheckBox.SetDataPath(STORAGE.siaMark);
            Connect(MarkCheckBox);

            CombineMarkProductCheckBox.SetDataPath(STORAGE.siaCombineMarkProduct);
            Connect(CombineMarkProductCheckBox);

            NumberDbcTextBox.SetDataPath(STORAGE.siaNumber);
            Connect(NumberDbcTextBox);

            SystemLinkBox.SetDataPath(STORAGE.sipAccountingSystem);
            Connect(SystemLinkBox);

            AutomaticDbcCheckBox.SetDataPath(STORAGE.siaAutomaticWritingOff);
            Connect(AutomaticDbcCheckBox);

            LockCheckBox.SetDataPath(STORAGE.siaLocked);
            Connect(LockCheckBox);

            InnCodeTextBox.SetDataPath(STORAGE.siaInn);
            Connect(InnCodeTextBox);
            KppCodeTextBox.SetDataPath(STORAGE.siaKpp);
            Connect(KppCodeTextBox);

            MarkIdTextBox.SetDataPath(STORAGE.siaMarkID);
            Connect(MarkIdTextBox);

            RegistratorLinkBox.SetDataPath(STORAGE.sipWriteOffRegistratorsDictionary);
            Connect(RegistratorLinkBox);

            PostLinkBox.SetDataPath(STORAGE.sipResponsiblePerson);
            Connect(PostLinkBox);

            RemainssListView.SetDataPath(STORAGE.sicGroupedRemainss);

            // The order of these eight paths must match the eight column headers that
            // InitializeComponent adds to RemainssListView: name, form, amount, price, sum,
            // series, expiry date and payment type. Inserting a path without a matching column
            // shifts every later value into the wrong column.
            PathsList paths = new PathsList();
            paths.Add(new Path(GROUPED_REMAINS.sipBillOfGoods, BaseObject.SSDisplayName));
            paths.Add(new Path(GROUPED_REMAINS.sipPackageType, PACKAGE_TYPE.siaName));
            paths.Add(new Path(GROUPED_REMAINS.siaAmount));
            paths.Add(new Path(GROUPED_REMAINS.siaPrice));
            paths.Add(new Path(GROUPED_REMAINS.siaSum));
            paths.Add(new Path(GROUPED_REMAINS.siaSeries));
            paths.Add(new Path(GROUPED_REMAINS.siaExpirationDate));
            paths.Add(new Path(GROUPED_REMAINS.sipPaymentType, BaseObject.SSDisplayName));
            
            RemainssListView.StyleType = "COLOR_TYPE";
            RemainssListView.Attributes = paths;
            // Grouped rows with zero or negative amount are hidden.
            RemainssListView.ViewFilter = new Criterion(new Path(GROUPED_REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.Greater);
            // Grouped rows are sorted by goods display name.
            RemainssListView.ListViewItemSorter = new VCLibListViewComparer(new OrderBy(new Path(GROUPED_REMAINS.sipBillOfGoods, BaseObject.SSDisplayName), false));
            
            // Connect is called after the attributes, view filter and sorter are set.
            Connect(RemainssListView);

            SuppliersListView.SetDataPath(STORAGE.sicSuppliers);

            paths = new PathsList();
            // Each path starts at the linked supplier storage, so the columns show that storage's
            // name, number and issue place rather than the edited storage's own values.
            paths.Add(new Path(SUPPLIER.sipSupplier, STORAGE.siaName));
            paths.Add(new Path(SUPPLIER.sipSupplier, STORAGE.siaNumber));
            paths.Add(new Path(SUPPLIER.sipSupplier, STORAGE.sipIssuePlace, ISSUE_PLACE.siaName));
            paths.Add(new Path(SUPPLIER.sipMarkSchemes));
            SuppliersListView.Attributes = paths;


            Connect(SuppliersListView);

            ConsumersListView.SetDataPath(STORAGE.sicConsumers);

            paths = new PathsList();
            // Five paths for the five consumer columns. Unlike the supplier list, the scheme
            // column here goes through the display name.
            paths.Add(new Path(CONSUMER.sipConsumer, STORAGE.siaName));
            paths.Add(new Path(CONSUMER.sipConsumer, STORAGE.siaNumber));
            paths.Add(new Path(CONSUMER.sipConsumer, STORAGE.sipIssuePlace, ISSUE_PLACE.siaName));
            paths.Add(new Path(CONSUMER.sipMarkSchemes, BaseObject.SSDisplayName));
            paths.Add(new Path(CONSUMER.sichWriteOffType));
            ConsumersListView.Attributes = paths;

            // Only consumer links that belong to this storage are shown.
            ConsumersListView.ViewFilter = new Criterion(new Path(CONSUMER.sipStorage),
                new BaseObjectOperand(Storage, null));
            
            Connect(ConsumersListView);

            UsersListView.SetDataPath(STORAGE.sicUserStorageLinks);

            paths = new PathsList();
            // This matches the fetch attribute requested by the user picker, so a newly added link
            // can show its name without another fetch.
            paths.Add(new Path(USER_STORAGE_LINK.sipUsers, BASE_USERS.sipIdentity, IDENTITY.siaIdentityName));
            UsersListView.Attributes = paths;

            Connect(UsersListView);

            // Parameters for the embedded batch list of STOR.REMAINS, without checkboxes or a
            // filter bar, and with the same style type as the grouped list.
            StandardListFormParameters p = new StandardListFormParameters();
            p.Entity = "STOR.REMAINS";
            p.CheckBoxes = false;
            p.ShowFilterBar = false;
            p.StyleType = "COLOR_TYPE";

            // Before any group is selected, the batch list shows every batch of this storage with
            // a positive amount.
            Criteria c2 = new Criteria();
            c2.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.Greater));
            c2.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(Storage, null)));
            
            p.HiddenFilterLexem = c2;
            RemainsStandardListForm.Initialize(p, true);

            // The cash machine list is bound even when RefreshData later removes its tab.
            CashMachineListView.SetDataPath(STORAGE.sicKkmSettingss);

            paths = new PathsList();
            paths.Add(new Path(BASE_KKM_SETTINGS.siaKkmName));
            CashMachineListView.Attributes = paths;

            Connect(CashMachineListView);
        }

        /// <summary>
        /// Marks the event handled and builds the new links itself through AddUsers.
        /// </summary>
        private void UserListView_OnAdd(object sender, DbcListViewCancelEventArgs e)
        {
            e.Handled = true;
            StandardListFormParameters p = new StandardListFormParameters();
            p.MultiSelect = true;
            p.Entity = "VCLib.BASE_USERS";
            p.AutoSelectNewObject = true;
            p.Caption = "Выберите пользователя";
            p.FetchAttributes = new PathsCollection();
            p.FetchAttributes.Add(new Path(BASE_USERS.sipIdentity, IDENTITY.siaIdentityName));

            // The hidden filter always takes the organisation filter from GetFilterOnUserOrg; the
            // users already linked are excluded when links exist.
            Criteria c = new Criteria();
            if (Storage.UserStorageLinks.Count > 0)
            {
                List<Guid> ids = new List<Guid>();
                foreach (BaseObject bo in Storage.UserStorageLinks)
                {
                    USER_STORAGE_LINK bb = (USER_STORAGE_LINK)bo;
                    // Collects the user id of each existing link. For example, two linked users
                    // give a two-element array for the Including_Not criterion below.
                    ids.Add(bb.Users.UserID.Value);
                }

                // Excludes users already linked, so the same user is not offered twice.
                c.Add(new Criterion(new Path(BASE_USERS.siaUserID), new ConstOperand(ids.ToArray()), CriterionOperator.Including_Not, true));
            }
            UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).GetFilterOnUserOrg(c);
            p.HiddenFilterLexem = c;

            // The second argument true is passed as it is by every picker in this form.
            object obj = OpenListProcess.Run(p, true);

            // Null means the picker was cancelled. A single pick comes back as BASE_USERS, and a
            // multi-pick comes back as a QueryResult.
            if (obj != null)
            {
                // The picker can return one object or a QueryResult, so each picked user goes
                // through the same AddUsers call.
                if (obj is BASE_USERS)
                {
                    BASE_USERS u = (BASE_USERS)obj;
                    AddUsers(u);
                }
                else
                {
                    foreach (BASE_USERS u in (QueryResult)obj)
                    {
                        AddUsers(u);
                    }
                }
                
                // Marks the form dirty so the new links are saved with the storage.
                SetDirty();
                UsersListView.RefreshData();
            }
        }

        /// <summary>
        /// The order matters: permission and registrator state first, then tab removal, then the
        /// base refresh, and last the trim of the combo items that the base refresh has filled.
        /// </summary>
        public override void RefreshData()
        {
            // New storages skip the permission check and stay editable. Existing ones become
            // read-only unless CanEditStorage allows the current user or the module is in
            // supervisor mode.
            if (!Storage.IsNew)
            {
                // The module decides from the storage and the current user. Supervisor mode
                // overrides a refusal.
                if (!UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).CanEditStorage(Storage, LocalConfiguration.CurrentUser) &&
                    !StorageClientModule.Supervisor)
                {
                    ForceReadOnly = true;
                }
            }
            // The registrator dictionary is editable only when the write-off type equals 2.
            // WriteOffTypeBoxTbl_OnEdited keeps the same rule while editing.
            RegistratorLinkBox.ForceReadOnly = !(Storage.WriteOffType.Value == 2);

            // The Contains check lets RefreshData run any number of times. The tab is removed once
            // and stays removed for the life of the form.
            if (!StorageClientModule.CashMachine && InfoTabControl.TabPages.Contains(CashMachineTabPage))
            {
                InfoTabControl.TabPages.Remove(CashMachineTabPage);
            }
            base.RefreshData();

            // This runs after base.RefreshData so it works on the combo items as they stand after
            // the base refresh. Without the cash machine option, write-off type 3 cannot be
            // chosen.
            if (!StorageClientModule.CashMachine)
            {
                // Walk the items from the end so that RemoveAt does not shift any item that has
                // not been checked yet. Only the first item whose value is 3 is removed.
                for (int i = WriteOffTypeBoxTbl.Items.Count - 1; i >= 0; i--)
                {
                    DbcComboBoxItem item = (DbcComboBoxItem)WriteOffTypeBoxTbl.Items[i];
                    // The cast unboxes item.Object, so every item with a non-null object must hold
                    // a boxed int. Null objects are skipped by the first test.
                    if (item.Object != null && (int)item.Object == 3)
                    {
                        WriteOffTypeBoxTbl.Items.RemoveAt(i);
                        // This return leaves RefreshData itself, not just the loop, so any code
                        // added after the loop will not run once the item is found.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// These paths are loaded together with the storage. The handlers read the consumer,
        /// supplier and user link collections, the lock flag and the write-off type without any
        /// further fetch.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Extends the base set of paths, so anything the base form requires is still loaded.
            PathsCollection coll = base.GetRequiredAttributes(context);
            coll.Add(new Path(STORAGE.sicConsumers));
            coll.Add(new Path(STORAGE.sicSuppliers));
            coll.Add(new Path(STORAGE.sicUserStorageLinks));
            coll.Add(new Path(STORAGE.siaLocked));
            coll.Add(new Path(STORAGE.sichWriteOffType));
            // These grouped remains paths supply the storage, goods and price that
            // RemainssListView_ItemSelectionChanged reads when it builds the batch filter.
            coll.Add(new Path(STORAGE.sicGroupedRemainss, GROUPED_REMAINS.sipStorage));
            coll.Add(new Path(STORAGE.sicGroupedRemainss, GROUPED_REMAINS.sipBillOfGoods));
            coll.Add(new Path(STORAGE.sicGroupedRemainss, GROUPED_REMAINS.siaPrice));

            return coll;
        }

        /// <summary>
        /// Adds one link per call and never checks for duplicates. Callers rely on the picker
        /// filter to avoid linking the same user twice.
        /// </summary>
        public void AddUsers(BASE_USERS u)
        {
            // AddNewChild puts the new link into the storage's collection, and both ends of the
            // link are then set by hand.
            USER_STORAGE_LINK bb = (USER_STORAGE_LINK)Storage.UserStorageLinks.AddNewChild();
            bb.Storage = Storage;
            bb.Users = u;
        }

        /// <summary>
        /// For example, the user ticks the box and answers Yes. The form saves, LockStorage runs,
        /// and the final DoRefresh shows whatever lock state the storage then holds.
        /// </summary>
        private void LockCheckBox_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Заблокировать(разблокировать) склад?",
                    "Изменение состояния склада!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Pending edits are saved before the lock process runs. If saving fails, the
                // method returns before the final DoRefresh, so the form keeps the unsaved state.
                if (!DoSave()) return;
                try
                {
                    // Only the storage is passed to the process.
                    new Process("LockStorage", Storage).Run();
                }
                catch (Exception ex)
                {
                    // On failure the form is refreshed here and again at the end of the method, so
                    // the checkbox falls back to the stored lock state.
                    DoRefresh();
                    // The exception is reported and not rethrown, so control still reaches the
                    // final DoRefresh.
                    GEst.Client.ExceptionHandler.Catch(ex);
                }
            }
            // This also runs when the user answers No. It reloads the stored state and undoes the
            // checkbox toggle made by the click.
            DoRefresh();
        }

        /// <summary>
        /// Works like the user picker, but picks other storages and creates SUPPLIER links.
        /// </summary>
        private void SuppliersListView_OnAdd(object sender, DbcListViewCancelEventArgs e)
        {
            e.Handled = true;
            StandardListFormParameters p = new StandardListFormParameters();
            p.MultiSelect = true;
            p.Entity = "STOR.STORAGE";
            p.AutoSelectNewObject = true;
            p.Caption = "Выберите поставщика";
            p.FetchAttributes = new PathsCollection();
            p.FetchAttributes.Add(new Path(STORAGE.siaName));
            p.FetchAttributes.Add(new Path(STORAGE.siaNumber));
            p.FetchAttributes.Add(new Path(STORAGE.sipIssuePlace, ISSUE_PLACE.siaName));

            Criteria c = new Criteria();
            // Already linked suppliers are hidden only when there are some. With no links, only
            // the self-exclusion below applies.
            if (Storage.Suppliers.Count > 0)
            {
                List<Guid> ids = new List<Guid>();
                foreach (BaseObject bo in Storage.Suppliers)
                {
                    SUPPLIER s = (SUPPLIER)bo;
                    // Uses the id of the linked supplier storage, not of the link row. For
                    // example, with suppliers A and B the hidden filter excludes A, B and the
                    // storage itself.
                    ids.Add(s.Supplier.StorageID.Value);
                }
                c.Add(new Criterion(new Path(STORAGE.siaStorageID), new ConstOperand(ids.ToArray()), CriterionOperator.Including_Not, true));
            }
            // The storage being edited is always hidden from the picker, so it cannot become its
            // own supplier.
            c.Add(new Criterion(new Path(STORAGE.siaStorageID), new ConstOperand(Storage.StorageID.Value), true));

            Criteria c2 = new Criteria();
            // The module's filter becomes the preferred filter, while the exclusions go into the
            // hidden filter.
            UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).GetFilterOnIsP(c2, true);

            p.PreferedFilterLexem = c2;
            p.HiddenFilterLexem = c;

            object obj = OpenListProcess.Run(p, true);

            // Null means the picker was cancelled. Otherwise the result is either one STORAGE or a
            // QueryResult of them.
            if (obj != null)
            {
                if (obj is STORAGE)
                {
                    STORAGE st = (STORAGE)obj;

                    // Each picked storage gets one SUPPLIER child that points back to this storage
                    // as its owner.
                    SUPPLIER supplier = (SUPPLIER)Storage.Suppliers.AddNewChild();
                    supplier.Storage = Storage;
                    supplier.Supplier = st;
                }
                else
                {
                    foreach (STORAGE st in (QueryResult)obj)
                    {
                        SUPPLIER supplier = (SUPPLIER)Storage.Suppliers.AddNewChild();
                        supplier.Storage = Storage;
                        supplier.Supplier = st;
                    }
                }

                SetDirty();
                SuppliersListView.RefreshData();
            }
        }

        /// <summary>
        /// Mirrors SuppliersListView_OnAdd, using the Consumers collection and CONSUMER links.
        /// </summary>
        private void ConsumersListView_OnAdd(object sender, DbcListViewCancelEventArgs e)
        {
            e.Handled = true;
            StandardListFormParameters p = new StandardListFormParameters();
            p.MultiSelect = true;
            p.Entity = "STOR.STORAGE";
            p.AutoSelectNewObject = true;
            p.Caption = "Выберите потребителя";
            p.FetchAttributes = new PathsCollection();
            p.FetchAttributes.Add(new Path(STORAGE.siaName));
            p.FetchAttributes.Add(new Path(STORAGE.siaNumber));
            p.FetchAttributes.Add(new Path(STORAGE.sipIssuePlace, ISSUE_PLACE.siaName));

            Criteria c = new Criteria();
            if (Storage.Consumers.Count > 0)
            {
                List<Guid> ids = new List<Guid>();
                foreach (BaseObject bo in Storage.Consumers)
                {
                    CONSUMER s = (CONSUMER)bo;
                    // Collects the ids of storages already linked as consumers, so they are left
                    // out of the picker.
                    ids.Add(s.Consumer.StorageID.Value);
                }
                c.Add(new Criterion(new Path(STORAGE.siaStorageID), new ConstOperand(ids.ToArray()), CriterionOperator.Including_Not, true));
            }
            // The storage being edited is always hidden from the picker, so it cannot become its
            // own consumer.
            c.Add(new Criterion(new Path(STORAGE.siaStorageID), new ConstOperand(Storage.StorageID.Value), true));

            Criteria c2 = new Criteria();
            UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).GetFilterOnIsP(c2, true);

            p.PreferedFilterLexem = c2;
            p.HiddenFilterLexem = c;

            object obj = OpenListProcess.Run(p, true);

            // Null means the picker was cancelled. Otherwise the result is either one STORAGE or a
            // QueryResult of them.
            if (obj != null)
            {
                if (obj is STORAGE)
                {
                    STORAGE st = (STORAGE)obj;

                    // Each picked storage gets one CONSUMER child whose storage is set to this
                    // one, which keeps it visible under the list's view filter.
                    CONSUMER consumer = (CONSUMER)Storage.Consumers.AddNewChild();
                    consumer.Storage = Storage;
                    consumer.Consumer = st;
                }
                else
                {
                    foreach (STORAGE st in (QueryResult)obj)
                    {
                        CONSUMER consumer = (CONSUMER)Storage.Consumers.AddNewChild();
                        consumer.Storage = Storage;
                        consumer.Consumer = st;
                    }
                }

                SetDirty();
                ConsumersListView.RefreshData();
            }
        }

        private void WriteOffTypeBoxTbl_OnEdited(object sender, EventArgs e)
        {
            // Leaving type 2 also clears the chosen registrator, so a stale dictionary is not
            // saved with another type.
            if (Storage.WriteOffType.Value != 2)
            {
                RegistratorLinkBox.ForceReadOnly = true;
                Storage.WriteOffRegistratorsDictionary = null;
            }
            else
            {
                RegistratorLinkBox.ForceReadOnly = false;
            }
            // Redraws the box so its read-only state and any cleared value show at once.
            RegistratorLinkBox.RefreshData();
        }

        /// <summary>
        /// Narrows the batch list to the batches behind the selected grouped row. They must match
        /// on goods, price, series, expiry date and payment type, and only positive amounts are
        /// shown.
        /// </summary>
        private void RemainssListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The as cast yields null when nothing is selected or the selected object is not a
            // GROUPED_REMAINS.
            GROUPED_REMAINS r = RemainssListView.SelectedObject as GROUPED_REMAINS;
            // Clearing the selection gives null here, so the batch list keeps its previous filter.
            if (r != null)
            {
                Criteria filter = new Criteria();
                // The first two criteria repeat the initial filter from CustomInitControls,
                // because SetHiddenFilter replaces that filter entirely.
                filter.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.Greater));
                filter.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(Storage, null)));
                filter.Add(new Criterion(new Path(REMAINS.sipBillOfGoods), new BaseObjectOperand(r.BillOfGoods, null)));
                // Price, series and expiry date are matched for equality with the grouped row. For
                // example, a row for goods X at price 120 with series S1 shows only the batches of
                // X priced 120 in series S1 that have the same expiry date and payment type.
                filter.Add(new Criterion(new Path(REMAINS.siaPrice), new ConstOperand(r.Price.Value)));
                filter.Add(new Criterion(new Path(REMAINS.siaSeries), new ConstOperand(r.Series.Value)));
                filter.Add(new Criterion(new Path(REMAINS.siaExpirationDate), new ConstOperand(r.ExpirationDate.Value)));
                filter.Add(new Criterion(new Path(REMAINS.sipPaymentType), new BaseObjectOperand(r.PaymentType, null)));

                RemainsStandardListForm.SetHiddenFilter(filter);
                // The list is refreshed right away, so the batches follow the selection without
                // waiting for a form refresh.
                RemainsStandardListForm.RefreshList(true, true);
            }
        }

        /// <summary>
        /// Toggling marking in either direction resets the accounting system, the write-off type
        /// (to 0) and the registrator. The dependent fields always start empty after a change.
        /// </summary>
        private void MarkCheckBox_OnEdited(object sender, EventArgs e)
        {
            // Each of these boxes becomes read-only when marking is turned off and editable when
            // it is turned on.
            SystemLinkBox.ForceReadOnly = !Storage.Mark.Value;
            RegistratorLinkBox.ForceReadOnly = !Storage.Mark.Value;
            WriteOffTypeBoxTbl.ForceReadOnly = !Storage.Mark.Value;

            Storage.AccountingSystem = null;
            // The type is set through its Value rather than by replacing the attribute.
            Storage.WriteOffType.Value = 0;

            Storage.WriteOffRegistratorsDictionary = null;

            // Combining marked goods can be set only while marking is off. Turning marking on also
            // forces it to false.
            CombineMarkProductCheckBox.ForceReadOnly = Storage.Mark.Value;
            if (Storage.Mark.Value)
            {
                Storage.CombineMarkProduct.Value = false;
            }

            // Each dependent control is refreshed, so the cleared values and new read-only states
            // show at once.
            SystemLinkBox.RefreshData();
            RegistratorLinkBox.RefreshData();
            WriteOffTypeBoxTbl.RefreshData();
            CombineMarkProductCheckBox.RefreshData();

            // The cleared values are changes to the object, so the form is marked dirty even if
            // the user edits nothing else.
            SetDirty();
        }

        /// <summary>
        /// Limits the responsible person picker to posts that are active today. The begin date must
        /// be on or before today, and the end date must be today or later, or empty. For example,
        /// with today as 10 March, a post from 1 March to 9 March is excluded, while one from 1
        /// March with no end is offered.
        /// </summary>
        private void PostLinkBox_OnSelecting(object sender, EventArgs e)
        {
            Criteria c = new Criteria();
            // Date drops the time part, so a post that begins later today still counts as begun.
            c.Add(new Criterion(new Path(POST.siaDateBegin), new ConstOperand(LocalConfiguration.GetDateTime().Date),
                                CriterionOperator.LessOrEqual));
            Criteria c1 = new Criteria(ConditionType.Or);
            c1.Add(new Criterion(new Path(POST.siaDateEnd), new ConstOperand(LocalConfiguration.GetDateTime().Date),
                                CriterionOperator.GreaterOrEqual));
            // An empty end date is accepted alongside a current one, because c1 is an Or group.
            c1.Add(new Criterion(new Path(POST.siaDateEnd), new ConstOperand((ConstOperand)null)));
            c.Add(c1);
            // The extra filter is added only when the module returns one.
            Criteria c2 = UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).CI.Get<StorageClientModule>().GetMolFilter();
            if (c2 != null)
            {
                c.Add(c2);
            }
            // The filter is rebuilt on each selection, so today's date is read again every time
            // the picker opens.
            PostLinkBox.HiddenFilter = c;
        }

        /// <summary>
        /// Disposes the designer components before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Column headers are added to each list in the same order as the
        /// Attributes paths in CustomInitControls. Event handlers are attached here, covering
        /// grouped row selection, the three OnAdd handlers, the lock Click, the marking and
        /// write-off type OnEdited handlers and the post OnSelecting handler. The registrator box
        /// starts read-only, and the error, preset and help providers are inherited fields that are
        /// initialised around the layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.NameLabel = new Label();
            this.NumberLabel = new Label();
            this.IssuePlaceVCLibLinkBox = new VCLibLinkBox();
            this.NameDbcTextBox = new DbcTextBox();
            this.NumberDbcTextBox = new DbcTextBox();
            this.InfoTabControl = new TabControl();
            this.tabPage1 = new TabPage();
            this.groupBox2 = new GroupBox();
            this.RemainsStandardListForm = new StandardListForm();
            this.groupBox1 = new GroupBox();
            this.RemainssListView = new VCLibListView();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader12 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader13 = new ColumnHeader();
            this.columnHeader17 = new ColumnHeader();
            this.columnHeader18 = new ColumnHeader();
            this.tabPage2 = new TabPage();
            this.SuppliersListView = new VCLibListView();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.columnHeader8 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.tabPage3 = new TabPage();
            this.ConsumersListView = new VCLibListView();
            this.columnHeader9 = new ColumnHeader();
            this.columnHeader10 = new ColumnHeader();
            this.columnHeader11 = new ColumnHeader();
            this.columnHeader14 = new ColumnHeader();
            this.columnHeader16 = new ColumnHeader();
            this.UsersTabPage = new TabPage();
            this.UsersListView = new VCLibListView();
            this.columnHeader15 = new ColumnHeader();
            this.CashMachineTabPage = new TabPage();
            this.CashMachineListView = new VCLibListView();
            this.columnHeader19 = new ColumnHeader();
            this.label1 = new Label();
            this.AutomaticDbcCheckBox = new DbcCheckBox();
            this.LockCheckBox = new DbcCheckBox();
            this.MarkCheckBox = new DbcCheckBox();
            this.label2 = new Label();
            this.SystemLinkBox = new VCLibLinkBox();
            this.InnCodeTextBox = new DbcTextBox();
            this.KppCodeTextBox = new DbcTextBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.MarkIdTextBox = new DbcTextBox();
            this.WriteOffTypeBoxTbl = new DbcComboBoxTbl();
            this.label6 = new Label();
            this.RegistratorLinkBox = new VCLibLinkBox();
            this.CombineMarkProductCheckBox = new DbcCheckBox();
            this.label5 = new Label();
            this.PostLinkBox = new VCLibLinkBox();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            ((ISupportInitialize)(this.presetProvider)).BeginInit();
            ((ISupportInitialize)(this.helpProvider)).BeginInit();
            this.InfoTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.UsersTabPage.SuspendLayout();
            this.CashMachineTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Location = new Point(3, 6);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new Size(86, 13);
            this.NameLabel.TabIndex = 6;
            this.NameLabel.Text = "Наименование:";
            // 
            // NumberLabel
            // 
            this.NumberLabel.AutoSize = true;
            this.NumberLabel.Location = new Point(3, 32);
            this.NumberLabel.Name = "NumberLabel";
            this.NumberLabel.Size = new Size(83, 13);
            this.NumberLabel.TabIndex = 8;
            this.NumberLabel.Text = "Номер склада:";
            // 
            // IssuePlaceVCLibLinkBox
            // 
            this.IssuePlaceVCLibLinkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.IssuePlaceVCLibLinkBox.BorderStyle = BorderStyle.Fixed3D;
            this.IssuePlaceVCLibLinkBox.EnteredText = "";
            this.IssuePlaceVCLibLinkBox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.IssuePlaceVCLibLinkBox.Location = new Point(127, 577);
            this.IssuePlaceVCLibLinkBox.Name = "IssuePlaceVCLibLinkBox";
            this.IssuePlaceVCLibLinkBox.Size = new Size(620, 20);
            this.IssuePlaceVCLibLinkBox.TabIndex = 7;
            // 
            // NameDbcTextBox
            // 
            this.NameDbcTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.NameDbcTextBox.Location = new Point(95, 3);
            this.NameDbcTextBox.Name = "NameDbcTextBox";
            this.NameDbcTextBox.Size = new Size(652, 20);
            this.NameDbcTextBox.TabIndex = 0;
            // 
            // NumberDbcTextBox
            // 
            this.NumberDbcTextBox.Location = new Point(95, 29);
            this.NumberDbcTextBox.Name = "NumberDbcTextBox";
            this.NumberDbcTextBox.Size = new Size(116, 20);
            this.NumberDbcTextBox.TabIndex = 1;
            // 
            // InfoTabControl
            // 
            this.InfoTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.InfoTabControl.Controls.Add(this.tabPage1);
            this.InfoTabControl.Controls.Add(this.tabPage2);
            this.InfoTabControl.Controls.Add(this.tabPage3);
            this.InfoTabControl.Controls.Add(this.UsersTabPage);
            this.InfoTabControl.Controls.Add(this.CashMachineTabPage);
            this.InfoTabControl.Location = new Point(3, 81);
            this.InfoTabControl.Name = "InfoTabControl";
            this.InfoTabControl.SelectedIndex = 0;
            this.InfoTabControl.Size = new Size(746, 490);
            this.InfoTabControl.TabIndex = 6;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(738, 464);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Остатки";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.RemainsStandardListForm);
            this.groupBox2.Location = new Point(4, 248);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(728, 211);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Остатки";
            // 
            // RemainsStandardListForm
            // 
            this.RemainsStandardListForm.AutoRefreshAllowed = false;
            this.RemainsStandardListForm.AutoScroll = true;
            this.RemainsStandardListForm.AutoScrollMinSize = new Size(0, 132);
            this.RemainsStandardListForm.Dock = DockStyle.Fill;
            this.RemainsStandardListForm.Filterable = false;
            this.RemainsStandardListForm.ForceReadOnly = false;
            this.RemainsStandardListForm.HideSelection = false;
            this.RemainsStandardListForm.Location = new Point(3, 16);
            this.RemainsStandardListForm.Name = "RemainsStandardListForm";
            this.RemainsStandardListForm.ProcessIndicatorVisible = false;
            this.RemainsStandardListForm.Size = new Size(722, 192);
            this.RemainsStandardListForm.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.RemainssListView);
            this.groupBox1.Location = new Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(726, 236);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Групированные остатки";
            // 
            // RemainssListView
            // 
            this.RemainssListView.BackColor = SystemColors.Info;
            this.RemainssListView.CanAddObjects = false;
            this.RemainssListView.CanDeleteObjects = false;
            this.RemainssListView.CanOpenObjects = false;
            this.RemainssListView.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader3,
                this.columnHeader12,
                this.columnHeader4,
                this.columnHeader2,
                this.columnHeader1,
                this.columnHeader13,
                this.columnHeader17,
                this.columnHeader18});
            this.RemainssListView.Dock = DockStyle.Fill;
            this.RemainssListView.FocusColor = SystemColors.Info;
            this.RemainssListView.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.RemainssListView.FullRowSelect = true;
            this.RemainssListView.GridLines = true;
            this.RemainssListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.RemainssListView.HideSelection = false;
            this.RemainssListView.Location = new Point(3, 16);
            this.RemainssListView.MultiSelect = false;
            this.RemainssListView.Name = "RemainssListView";
            this.RemainssListView.SelectedObject = null;
            this.RemainssListView.ShowItemToolTips = true;
            this.RemainssListView.Size = new Size(720, 217);
            this.RemainssListView.StyleType = null;
            this.RemainssListView.TabIndex = 3;
            this.RemainssListView.UseCompatibleStateImageBehavior = false;
            this.RemainssListView.View = View.Details;
            this.RemainssListView.ViewFilter = null;
            this.RemainssListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.RemainssListView_ItemSelectionChanged);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Наименование";
            this.columnHeader3.Width = 300;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "Форма";
            this.columnHeader12.Width = 100;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Остаток";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Цена за упаковку";
            this.columnHeader2.Width = 113;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Сумма";
            this.columnHeader1.Width = 80;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "Серия";
            // 
            // columnHeader17
            // 
            this.columnHeader17.Text = "Срок годности";
            // 
            // columnHeader18
            // 
            this.columnHeader18.Text = "Источник финансирования";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.SuppliersListView);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(738, 464);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Поставщики(склады)";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // SuppliersListView
            // 
            this.SuppliersListView.BackColor = SystemColors.Info;
            this.SuppliersListView.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader6,
                this.columnHeader7,
                this.columnHeader8,
                this.columnHeader5});
            this.SuppliersListView.Dock = DockStyle.Fill;
            this.SuppliersListView.FocusColor = SystemColors.Info;
            this.SuppliersListView.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.SuppliersListView.FullRowSelect = true;
            this.SuppliersListView.GridLines = true;
            this.SuppliersListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.SuppliersListView.HideSelection = false;
            this.SuppliersListView.Location = new Point(3, 3);
            this.SuppliersListView.MultiSelect = false;
            this.SuppliersListView.Name = "SuppliersListView";
            this.SuppliersListView.SelectedObject = null;
            this.SuppliersListView.ShowItemToolTips = true;
            this.SuppliersListView.Size = new Size(732, 458);
            this.SuppliersListView.StyleType = null;
            this.SuppliersListView.TabIndex = 3;
            this.SuppliersListView.UseCompatibleStateImageBehavior = false;
            this.SuppliersListView.View = View.Details;
            this.SuppliersListView.ViewFilter = null;
            this.SuppliersListView.OnAdd += new DbcListViewCancelEventHandler(this.SuppliersListView_OnAdd);
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Наименование";
            this.columnHeader6.Width = 171;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Номер";
            this.columnHeader7.Width = 103;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Место выдачи";
            this.columnHeader8.Width = 177;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Схема";
            this.columnHeader5.Width = 104;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.ConsumersListView);
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(3);
            this.tabPage3.Size = new Size(738, 464);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Потребители(склады)";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // ConsumersListView
            // 
            this.ConsumersListView.BackColor = SystemColors.Info;
            this.ConsumersListView.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader9,
                this.columnHeader10,
                this.columnHeader11,
                this.columnHeader14,
                this.columnHeader16});
            this.ConsumersListView.Dock = DockStyle.Fill;
            this.ConsumersListView.FocusColor = SystemColors.Info;
            this.ConsumersListView.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.ConsumersListView.FullRowSelect = true;
            this.ConsumersListView.GridLines = true;
            this.ConsumersListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.ConsumersListView.HideSelection = false;
            this.ConsumersListView.Location = new Point(3, 3);
            this.ConsumersListView.MultiSelect = false;
            this.ConsumersListView.Name = "ConsumersListView";
            this.ConsumersListView.SelectedObject = null;
            this.ConsumersListView.ShowItemToolTips = true;
            this.ConsumersListView.Size = new Size(732, 458);
            this.ConsumersListView.StyleType = null;
            this.ConsumersListView.TabIndex = 4;
            this.ConsumersListView.UseCompatibleStateImageBehavior = false;
            this.ConsumersListView.View = View.Details;
            this.ConsumersListView.ViewFilter = null;
            this.ConsumersListView.OnAdd += new DbcListViewCancelEventHandler(this.ConsumersListView_OnAdd);
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Наименование";
            this.columnHeader9.Width = 202;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Номер";
            this.columnHeader10.Width = 103;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Место выдачи";
            this.columnHeader11.Width = 170;
            // 
            // columnHeader14
            // 
            this.columnHeader14.Text = "Схема";
            // 
            // columnHeader16
            // 
            this.columnHeader16.Text = "Тип списания";
            // 
            // UsersTabPage
            // 
            this.UsersTabPage.Controls.Add(this.UsersListView);
            this.UsersTabPage.Location = new Point(4, 22);
            this.UsersTabPage.Name = "UsersTabPage";
            this.UsersTabPage.Padding = new Padding(3);
            this.UsersTabPage.Size = new Size(738, 464);
            this.UsersTabPage.TabIndex = 3;
            this.UsersTabPage.Text = "Пользователи";
            this.UsersTabPage.UseVisualStyleBackColor = true;
            // 
            // UsersListView
            // 
            this.UsersListView.BackColor = SystemColors.Info;
            this.UsersListView.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader15});
            this.UsersListView.Dock = DockStyle.Fill;
            this.UsersListView.FocusColor = SystemColors.Info;
            this.UsersListView.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.UsersListView.FullRowSelect = true;
            this.UsersListView.GridLines = true;
            this.UsersListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.UsersListView.HideSelection = false;
            this.UsersListView.Location = new Point(3, 3);
            this.UsersListView.MultiSelect = false;
            this.UsersListView.Name = "UsersListView";
            this.UsersListView.SelectedObject = null;
            this.UsersListView.ShowItemToolTips = true;
            this.UsersListView.Size = new Size(732, 458);
            this.UsersListView.StyleType = null;
            this.UsersListView.TabIndex = 3;
            this.UsersListView.UseCompatibleStateImageBehavior = false;
            this.UsersListView.View = View.Details;
            this.UsersListView.ViewFilter = null;
            this.UsersListView.OnAdd += new DbcListViewCancelEventHandler(this.UserListView_OnAdd);
            // 
            // columnHeader15
            // 
            this.columnHeader15.Text = "Пользователь";
            this.columnHeader15.Width = 343;
            // 
            // CashMachineTabPage
            // 
            this.CashMachineTabPage.Controls.Add(this.CashMachineListView);
            this.CashMachineTabPage.Location = new Point(4, 22);
            this.CashMachineTabPage.Name = "CashMachineTabPage";
            this.CashMachineTabPage.Padding = new Padding(3);
            this.CashMachineTabPage.Size = new Size(738, 464);
            this.CashMachineTabPage.TabIndex = 4;
            this.CashMachineTabPage.Text = "Кассовые аппараты";
            this.CashMachineTabPage.UseVisualStyleBackColor = true;
            // 
            // CashMachineListView
            // 
            this.CashMachineListView.BackColor = SystemColors.Info;
            this.CashMachineListView.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader19});
            this.CashMachineListView.Dock = DockStyle.Fill;
            this.CashMachineListView.FocusColor = SystemColors.Info;
            this.CashMachineListView.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.CashMachineListView.FullRowSelect = true;
            this.CashMachineListView.GridLines = true;
            this.CashMachineListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.CashMachineListView.HideSelection = false;
            this.CashMachineListView.Location = new Point(3, 3);
            this.CashMachineListView.MultiSelect = false;
            this.CashMachineListView.Name = "CashMachineListView";
            this.CashMachineListView.SelectedObject = null;
            this.CashMachineListView.ShowItemToolTips = true;
            this.CashMachineListView.Size = new Size(732, 458);
            this.CashMachineListView.StyleType = null;
            this.CashMachineListView.TabIndex = 4;
            this.CashMachineListView.UseCompatibleStateImageBehavior = false;
            this.CashMachineListView.View = View.Details;
            this.CashMachineListView.ViewFilter = null;
            // 
            // columnHeader19
            // 
            this.columnHeader19.Text = "Наименование";
            this.columnHeader19.Width = 343;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(1, 580);
            this.label1.Name = "label1";
            this.label1.Size = new Size(120, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Место выдачи товара:";
            // 
            // AutomaticDbcCheckBox
            // 
            this.AutomaticDbcCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.AutomaticDbcCheckBox.AutoSize = true;
            this.AutomaticDbcCheckBox.Location = new Point(3, 656);
            this.AutomaticDbcCheckBox.Name = "AutomaticDbcCheckBox";
            this.AutomaticDbcCheckBox.Size = new Size(161, 17);
            this.AutomaticDbcCheckBox.TabIndex = 10;
            this.AutomaticDbcCheckBox.Text = "Автоматическая проводка";
            this.AutomaticDbcCheckBox.UseVisualStyleBackColor = true;
            // 
            // LockCheckBox
            // 
            this.LockCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.LockCheckBox.AutoSize = true;
            this.LockCheckBox.Location = new Point(170, 656);
            this.LockCheckBox.Name = "LockCheckBox";
            this.LockCheckBox.Size = new Size(137, 17);
            this.LockCheckBox.TabIndex = 11;
            this.LockCheckBox.Text = "Заблокировать склад";
            this.LockCheckBox.UseVisualStyleBackColor = true;
            this.LockCheckBox.Click += new EventHandler(this.LockCheckBox_Click);
            // 
            // MarkCheckBox
            // 
            this.MarkCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.MarkCheckBox.AutoSize = true;
            this.MarkCheckBox.Location = new Point(313, 656);
            this.MarkCheckBox.Name = "MarkCheckBox";
            this.MarkCheckBox.Size = new Size(89, 17);
            this.MarkCheckBox.TabIndex = 12;
            this.MarkCheckBox.Text = "Маркировка";
            this.MarkCheckBox.UseVisualStyleBackColor = true;
            this.MarkCheckBox.OnEdited += new EventHandler(this.MarkCheckBox_OnEdited);
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(1, 607);
            this.label2.Name = "label2";
            this.label2.Size = new Size(98, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Учетная система:";
            // 
            // SystemLinkBox
            // 
            this.SystemLinkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.SystemLinkBox.BorderStyle = BorderStyle.Fixed3D;
            this.SystemLinkBox.EnteredText = "";
            this.SystemLinkBox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.SystemLinkBox.Location = new Point(127, 603);
            this.SystemLinkBox.Name = "SystemLinkBox";
            this.SystemLinkBox.Size = new Size(620, 20);
            this.SystemLinkBox.TabIndex = 8;
            // 
            // InnCodeTextBox
            // 
            this.InnCodeTextBox.Location = new Point(581, 29);
            this.InnCodeTextBox.MaxLength = 13;
            this.InnCodeTextBox.Name = "InnCodeTextBox";
            this.InnCodeTextBox.Size = new Size(80, 20);
            this.InnCodeTextBox.TabIndex = 3;
            // 
            // KppCodeTextBox
            // 
            this.KppCodeTextBox.Location = new Point(667, 29);
            this.KppCodeTextBox.MaxLength = 13;
            this.KppCodeTextBox.Name = "KppCodeTextBox";
            this.KppCodeTextBox.Size = new Size(80, 20);
            this.KppCodeTextBox.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(516, 32);
            this.label4.Name = "label4";
            this.label4.Size = new Size(59, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "ИНН/КПП";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(219, 32);
            this.label3.Name = "label3";
            this.label3.Size = new Size(164, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "Идентификатор места выдачи:";
            // 
            // MarkIdTextBox
            // 
            this.MarkIdTextBox.Location = new Point(389, 29);
            this.MarkIdTextBox.Name = "MarkIdTextBox";
            this.MarkIdTextBox.Size = new Size(116, 20);
            this.MarkIdTextBox.TabIndex = 2;
            // 
            // WriteOffTypeBoxTbl
            // 
            this.WriteOffTypeBoxTbl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.WriteOffTypeBoxTbl.ChoiceAttributeMode = true;
            this.WriteOffTypeBoxTbl.DropDownStyle = ComboBoxStyle.DropDownList;
            this.WriteOffTypeBoxTbl.Location = new Point(171, 629);
            this.WriteOffTypeBoxTbl.Name = "WriteOffTypeBoxTbl";
            this.WriteOffTypeBoxTbl.Size = new Size(231, 21);
            this.WriteOffTypeBoxTbl.TabIndex = 9;
            this.WriteOffTypeBoxTbl.OnEdited += new EventHandler(this.WriteOffTypeBoxTbl_OnEdited);
            // 
            // label6
            // 
            this.label6.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(3, 632);
            this.label6.Name = "label6";
            this.label6.Size = new Size(162, 13);
            this.label6.TabIndex = 34;
            this.label6.Text = "Тип интеграции при списании:";
            // 
            // RegistratorLinkBox
            // 
            this.RegistratorLinkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.RegistratorLinkBox.BorderStyle = BorderStyle.Fixed3D;
            this.RegistratorLinkBox.EnteredText = "";
            this.RegistratorLinkBox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.RegistratorLinkBox.ForceReadOnly = true;
            this.RegistratorLinkBox.Location = new Point(408, 629);
            this.RegistratorLinkBox.Name = "RegistratorLinkBox";
            this.RegistratorLinkBox.Size = new Size(339, 20);
            this.RegistratorLinkBox.TabIndex = 10;
            // 
            // CombineMarkProductCheckBox
            // 
            this.CombineMarkProductCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CombineMarkProductCheckBox.AutoSize = true;
            this.CombineMarkProductCheckBox.Location = new Point(408, 656);
            this.CombineMarkProductCheckBox.Name = "CombineMarkProductCheckBox";
            this.CombineMarkProductCheckBox.Size = new Size(205, 17);
            this.CombineMarkProductCheckBox.TabIndex = 13;
            this.CombineMarkProductCheckBox.Text = "Объединять маркированный товар";
            this.CombineMarkProductCheckBox.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(3, 58);
            this.label5.Name = "label5";
            this.label5.Size = new Size(35, 13);
            this.label5.TabIndex = 38;
            this.label5.Text = "МОЛ:";
            // 
            // PostLinkBox
            // 
            this.PostLinkBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.PostLinkBox.BorderStyle = BorderStyle.Fixed3D;
            this.PostLinkBox.EnteredText = "";
            this.PostLinkBox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.PostLinkBox.Location = new Point(95, 55);
            this.PostLinkBox.Name = "PostLinkBox";
            this.PostLinkBox.Size = new Size(652, 20);
            this.PostLinkBox.TabIndex = 5;
            this.PostLinkBox.OnSelecting += new EventHandler(this.PostLinkBox_OnSelecting);
            // 
            // StorageForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.PostLinkBox);
            this.Controls.Add(this.CombineMarkProductCheckBox);
            this.Controls.Add(this.RegistratorLinkBox);
            this.Controls.Add(this.WriteOffTypeBoxTbl);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.MarkIdTextBox);
            this.Controls.Add(this.InnCodeTextBox);
            this.Controls.Add(this.KppCodeTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SystemLinkBox);
            this.Controls.Add(this.MarkCheckBox);
            this.Controls.Add(this.LockCheckBox);
            this.Controls.Add(this.AutomaticDbcCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.InfoTabControl);
            this.Controls.Add(this.IssuePlaceVCLibLinkBox);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.NameDbcTextBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.NumberDbcTextBox);
            this.FetchMode = FetchMode.Default;
            this.MinimumSize = new Size(750, 680);
            this.Name = "StorageForm";
            this.Size = new Size(750, 680);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            ((ISupportInitialize)(this.presetProvider)).EndInit();
            ((ISupportInitialize)(this.helpProvider)).EndInit();
            this.InfoTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.UsersTabPage.ResumeLayout(false);
            this.CashMachineTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
