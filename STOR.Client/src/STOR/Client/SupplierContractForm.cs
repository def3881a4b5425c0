/*
 * Edits a SUPPLIER_CONTRACT, or a SUPPLEMENTARY_AGREEMENT, which goes through the same cast, in a
 * data form. CustomInitControls binds each field control and the three list views (elements,
 * supplementary agreements, storage links) to paths on the edited object. The add handlers for
 * agreements and storages replace the list's own add: they create the new objects in an apartment,
 * attach them, then call SetDirty and RefreshData. Editing the abbreviation copies it to the
 * elements and refreshes the boxes that depend on it. OnSelecting narrows which abbreviations can
 * be picked, and GetRequiredAttributes lists the paths fetched with the contract.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using GEst.Common;
using GEst.Common.UI;
using GEst.UI;
using GEst.UI.Common;
using GEst.Processes.UI;
using GEst.Processes.LIB;
using GEst.Processes.LIB.USER;
using STOR.Entities;
using GEst.Expression;

#endregion

namespace STOR.Client
{
	/// <summary>
	/// Форма контрактов.
	/// </summary>
	public class SupplierContractForm : STORDataForm
	{
		/// <summary>
		/// Designer container for components; it is disposed in Dispose when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;

        private GEst.UI.VCLibDateBox DateVCLibDateBox;
        private GEst.UI.DbcTextBox NumberDbcTextBox;
        private GEst.UI.VCLibLinkBox SupplierVCLibLinkBox;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.Label NumberLabel;
        private System.Windows.Forms.Label SupplierLabel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        protected GEst.UI.VCLibListView SupplementaryAgreementsListView;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private GEst.UI.VCLibLinkBox PaymentTypeLinkBox;
        private System.Windows.Forms.Label PaymentTypeLabel;
        private System.Windows.Forms.TabPage StorageTabPage;
        protected GEst.UI.VCLibListView StorageListView;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.TabPage tabPage3;
        private GEst.UI.DbcTextBox CommentTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private GEst.UI.VCLibLinkBox AbrDbcLinkBox;
        private System.Windows.Forms.Label label3;
        private DbcNumBox OtherIDNumBox;
        private GroupBox groupBox1;
        private LinkLabel DelItemLinkLabel;
        private LinkLabel AddItemLinkLabel;
        private GroupBox groupBox2;
        private LinkLabel IncludeContractLinkLabel;
        private LinkLabel RemoveContractLinkLabel;
        private GroupBox groupBox3;
        private LinkLabel AddStorageLinkLabel;
        private LinkLabel DelStorageLinkLabel;
        private Label label4;
        private VCLibDateBox EndDateBox;
        private VCLibLinkBox GroupLinkBox;
        private Label label5;
        private DbcNumBox SumNumBox;
        private Label label6;
        private DbcNumBox AmountNumBox;
        private Label totalSumLabel;
        private DbcTextBox TotalSumTextBox;
        private Label VATLabel;
        private DbcComboBoxTbl TypeDbcComboBoxTbl;
        private Label label7;
        private DbcComboBoxTbl TypeOfContractComboBox;
        private Label label8;
        private DbcComboBoxTbl MdlpPayTypeComboBox;
        /// <summary>
        /// The only DbcListView2 on the form; it is bound to the contract elements, and
        /// CustomInitControls gives it a sorter and a style.
        /// </summary>
        private DbcListView2 PreparatListView;

        /// <summary>
        /// Редактируемый объект.
        /// </summary>
		SUPPLIER_CONTRACT SupplierContract
		{
			// The edited object may also be a SUPPLEMENTARY_AGREEMENT, which RefreshData checks
			// for.
			get { return (SUPPLIER_CONTRACT)DataObjectAtPath; }
		}

#region Constructor

        /// <summary>
        /// Конструктор формы.
        /// </summary>
		public SupplierContractForm()
		{
			// This only builds and lays out the controls; binding them to data paths is done
			// separately in CustomInitControls.
			InitializeComponent();
		}

#endregion

		/// <summary>
		/// Инициализирует данные, привязанные к контролам.
		/// </summary>
		protected override void CustomInitControls()
		{
			// Every bound control follows the same pair of steps: it gets its path with
			// SetDataPath and is then registered with Connect.
			DateVCLibDateBox.SetDataPath(SUPPLIER_CONTRACT.siaDate);
			Connect(DateVCLibDateBox);
            SumNumBox.SetDataPath(SUPPLIER_CONTRACT.siaSum);
            Connect(SumNumBox);
            CommentTextBox.SetDataPath(SUPPLIER_CONTRACT.siaComment);
            Connect(CommentTextBox);
			AmountNumBox.SetDataPath(SUPPLIER_CONTRACT.siaAmount);
			Connect(AmountNumBox);
			AbrDbcLinkBox.SetDataPath(SUPPLIER_CONTRACT.sipSupplierContractAbr);
			Connect(AbrDbcLinkBox);
            GroupLinkBox.SetDataPath(SUPPLIER_CONTRACT.sipSupplierContractGroup);
            Connect(GroupLinkBox);
            PaymentTypeLinkBox.SetDataPath(SUPPLIER_CONTRACT.sipPaymentType);
            // Payment type is shown by its display name. The box is read-only, because its value
            // follows the abbreviation.
            this.PaymentTypeLinkBox.DisplayLexem = new GEst.Expression.Path(BaseObject.SSDisplayName);
			Connect(PaymentTypeLinkBox);
			NumberDbcTextBox.SetDataPath(SUPPLIER_CONTRACT.siaNumber);
			Connect(NumberDbcTextBox);
			SupplierVCLibLinkBox.SetDataPath(SUPPLIER_CONTRACT.sipGoodsSupplier);
			Connect(SupplierVCLibLinkBox);
            MdlpPayTypeComboBox.SetDataPath(SUPPLIER_CONTRACT.sichMdlpPaymentType);
            Connect(MdlpPayTypeComboBox);

            // The elements list is bound to the contract's element collection, and FormContext is
            // set to the form's Context, as for the other two list views.
            PreparatListView.SetDataPath(new Path(SUPPLIER_CONTRACT.sicContractElementss));
            PreparatListView.FormContext = Context;

            // Elements are sorted by ordinal number, and ties are broken by the display name of
            // the bill of goods.
            PreparatListView.ListViewItemSorter = new GEst.UI.VCLibListViewComparer
                (
                    new OrderBy(new Path(CONTRACT_ELEMENTS.siaOrdinalNumber), false)
                    .Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BaseObject.SSDisplayName), false)
                );
            // The designer leaves StyleType null; this sets it for the elements list only.
            this.PreparatListView.StyleType = "COLOR_TYPE";
            // The two link labels serve as the list's add and delete buttons.
            this.PreparatListView.SetAddButton(this.AddItemLinkLabel);
            this.PreparatListView.SetDelButton(this.DelItemLinkLabel);

            Connect(PreparatListView);

            // The two attribute paths fill the two designer columns of this list, date first and
            // then number.
            SupplementaryAgreementsListView.SetDataPath(new Path(SUPPLIER_CONTRACT.sicSupplementaryAgreements));
            PathsList attrs = new PathsList();
            attrs.Add(new Path(SUPPLIER_CONTRACT.siaDate));
            attrs.Add(new Path(SUPPLIER_CONTRACT.siaNumber));
            SupplementaryAgreementsListView.Attributes = attrs;
            SupplementaryAgreementsListView.FormContext = Context;
            SupplementaryAgreementsListView.SetAddButton(this.IncludeContractLinkLabel);
            SupplementaryAgreementsListView.SetDelButton(this.RemoveContractLinkLabel);
            Connect(SupplementaryAgreementsListView);

            // Each storage link shows its storage's name and the display name of that storage's
            // issue place, which match the two designer columns.
            StorageListView.SetDataPath(new Path(SUPPLIER_CONTRACT.sicContractStorageLinks));
            attrs = new PathsList();
            attrs.Add(new Path(CONTRACT_STORAGE_LINK.sipStorage, STORAGE.siaName));
            attrs.Add(new Path(CONTRACT_STORAGE_LINK.sipStorage, STORAGE.sipIssuePlace, BaseObject.SSDisplayName));
            StorageListView.Attributes = attrs;
            StorageListView.FormContext = Context;
            StorageListView.SetAddButton(this.AddStorageLinkLabel);
            StorageListView.SetDelButton( this.DelStorageLinkLabel);
            Connect(StorageListView);

            // The remaining scalar fields are bound with the same SetDataPath and Connect pair.
            OtherIDNumBox.SetDataPath(SUPPLIER_CONTRACT.siaOtherID);
            Connect(OtherIDNumBox);
            this.EndDateBox.SetDataPath(SUPPLIER_CONTRACT.siaEndDate);
            Connect(this.EndDateBox);
            // TotalSumTextBox is ForceReadOnly in the designer, so the bound total can only be
            // displayed here.
            this.TotalSumTextBox.SetDataPath(SUPPLIER_CONTRACT.siaTotalSum);
            Connect(TotalSumTextBox);
            this.TypeDbcComboBoxTbl.SetDataPath(SUPPLIER_CONTRACT.sichContractType);
            Connect(this.TypeDbcComboBoxTbl);
            this.TypeOfContractComboBox.SetDataPath(SUPPLIER_CONTRACT.sichTypeOfContract);
            Connect(TypeOfContractComboBox);
		}

        /// <summary>
        /// Setting Handled stops the list view from running its own add, because the new agreement
        /// is built and opened here instead.
        /// </summary>
        private void SupplementaryAgreementsListView_OnAdd(object sender, GEst.UI.DbcListViewCancelEventArgs e)
        {
            e.Handled = true;

            // Works on a clone so that cancelling the agreement form leaves the edited contract
            // untouched; the clone's changes are merged back only when the form returns an object.
            SUPPLIER_CONTRACT parentSupplierContract = (SUPPLIER_CONTRACT) SupplierContract.Clone();

            // The agreement is created in the clone's apartment, not the edited contract's, so
            // that it belongs with the clone that may later be merged.
            SUPPLEMENTARY_AGREEMENT newSupplementaryAgreement = (SUPPLEMENTARY_AGREEMENT) parentSupplierContract.Apartment.GetInstance("STOR.SUPPLEMENTARY_AGREEMENT", true);

            // The new agreement inherits supplier, abbreviation and group from the parent
            // contract, so it opens already consistent with it.
            newSupplementaryAgreement.SupplierContract = parentSupplierContract;
            newSupplementaryAgreement.GoodsSupplier = parentSupplierContract.GoodsSupplier;
            newSupplementaryAgreement.SupplierContractAbr = parentSupplierContract.SupplierContractAbr;
            newSupplementaryAgreement.SupplierContractGroup = parentSupplierContract.SupplierContractGroup;

            // The agreement joins the clone's collection before the form opens, so the opened form
            // already sees it as part of its parent.
            parentSupplierContract.SupplementaryAgreements.Add(newSupplementaryAgreement);

            Path restrictionPath = new GEst.Expression.Path(SUPPLIER_CONTRACT.sicSupplementaryAgreements);
            // The restriction path ties the opened form to the SupplementaryAgreements collection.
            // A null result means the user cancelled, and the clone is then discarded.
            newSupplementaryAgreement = OpenFormProcess.Run(newSupplementaryAgreement, true, Context, this, restrictionPath) as SUPPLEMENTARY_AGREEMENT;
            
            if(newSupplementaryAgreement != null)
            {
                // The merge happens before SetDirty and RefreshData so that the refreshed list
                // already shows the new agreement.
                SupplierContract.MergeFrom(parentSupplierContract);
                
                // Marks the form as modified, so that the merged agreement counts as an unsaved
                // change.
                SetDirty();
                RefreshData();
            }
        }

		/// <see cref="GEst.UI.BaseDataForm.RefreshData"/>
		public override void RefreshData()
		{
            // Outside the "Contract" context the whole form is forced read-only. The flag is only
            // ever set here, never cleared.
            if(Context != "Contract")
            {
                ForceReadOnly = true;
            }

            // A supplementary agreement is shown in this same form but has no storage links, so
            // the storage tab is dropped. Removing a page that is already gone is harmless on
            // later refreshes.
            if(SupplierContract is SUPPLEMENTARY_AGREEMENT)
            {
                this.tabControl1.TabPages.Remove(this.StorageTabPage);
            }
                
			// The base refresh runs last, after the read-only flag and the tab removal are already
			// in place.
			base.RefreshData();
		}

    	/// <see cref="GEst.UI.IRequiredAttributesProvider.GetRequiredAttributes"/> 
        public override GEst.Expression.PathsCollection GetRequiredAttributes(GEst.RequiredAttributeContext context) 
        { 
            // This starts from the base list and appends to it, so the base form's required paths
            // stay included.
            GEst.Expression.PathsCollection rc = base.GetRequiredAttributes(context); 

            // These paths are fetched with the contract. The mark type is needed both on the
            // contract's abbreviation and on each element's abbreviation, because both
            // payment-type displays read it.
            rc.Add(new Path(SUPPLIER_CONTRACT.sipGoodsSupplier)); 
            // The payment type is fetched directly on the contract, and it is also fetched through
            // the abbreviation below.
            rc.Add(new Path(SUPPLIER_CONTRACT.sipPaymentType)); 
            rc.Add(new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr, 
                                            SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaName)); 
            rc.Add(new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr, 
                                            SUPPLIER_CONTRACT_ABR.sipPaymentType, BaseObject.SSDisplayName)); 
            rc.Add(new Path( SUPPLIER_CONTRACT.sipSupplierContractAbr, 
                                            SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.sichMarkType)); 
            rc.Add(new Path(SUPPLIER_CONTRACT.sicContractElementss, CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.sichMarkType));

            // The same collection is returned after it is extended.
            return rc; 
        }

        /// <summary>
        /// Выполняется после сохранения данных. 
        /// </summary>
		protected override void AfterSave()
		{
            // The form reloads after saving so that values computed on save are shown.
            DoRefresh();

            // The base AfterSave runs only after the form has been reloaded.
            base.AfterSave();
		}

        private void StorageListView_OnAdd(object sender, GEst.UI.DbcListViewCancelEventArgs e)
        {
            // Handled is set so that the list view does not run its own add; links are created in
            // AddLink instead.
            e.Handled = true;

            // The picker allows several storages to be chosen, and with SaveListState false the
            // list's state is not saved.
            StandardListFormParameters parameters = new StandardListFormParameters();

            parameters.Caption = "Выберите склад/ы";
            parameters.Entity = "STOR.STORAGE";
            parameters.MultiSelect = true;
            parameters.SaveListState = false;

            // Only the storage name and its issue place's name are fetched for the picker rows.
            PathsCollection attrsToFetch = new PathsCollection();
            attrsToFetch.Add(new Path(STORAGE.siaName));
            attrsToFetch.Add(new Path(STORAGE.sipIssuePlace, ISSUE_PLACE.siaName));
            parameters.FetchAttributes = attrsToFetch;

            Criteria filter = new Criteria();
            // The storage module fills the filter, so only storages that pass it are offered.
            UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).GetFilterOnIsP(filter, true);
            
            parameters.PreferedFilterLexem = filter;
            // The filter prepared above is passed as the preferred filter of the list process.
            object rc = OpenListProcess.Run(parameters, true);

            // OpenListProcess returns null on cancel, a single STORAGE for one pick, or a
            // QueryResult for a multiple selection.
            if (rc != null)
            {
                if (rc is STORAGE)
                {
                    this.AddLink((STORAGE)rc);
                }
                else
                {
                    // The same storage may be picked again; nothing here prevents duplicate links.
                    foreach (STORAGE rec in (QueryResult)rc)
                    {
                        // Each selected storage gets its own link, created through AddLink.
                        this.AddLink(rec);
                    }
                }

                // This runs only when the picker returned something, so a cancel leaves the form
                // neither dirty nor refreshed.
                this.SetDirty();
                this.RefreshData();
            }
        }

        /// <summary>
        /// Unlike the agreement handler, this works directly on the edited contract rather than on
        /// a clone, so each link exists as soon as it is added.
        /// </summary>
        private void AddLink(STORAGE recc)
        {
            // The link is added to the collection before its storage is set. Both steps happen in
            // the contract's apartment.
            CONTRACT_STORAGE_LINK link = (CONTRACT_STORAGE_LINK)this.SupplierContract.Apartment.GetInstance("STOR.CONTRACT_STORAGE_LINK", true);
            this.SupplierContract.ContractStorageLinks.Add(link);

            // The storage is assigned only after the link is already in the collection.
            link.Storage = recc;
        }

        /// <summary>
        /// Runs after the abbreviation box is edited, and keeps the elements and the dependent
        /// boxes in step with the new value.
        /// </summary>
        private void AbrDbcLinkBox_OnEdited(object sender, EventArgs e)
        {
            // The payment type is derived from the abbreviation, so its box is refreshed after the
            // abbreviation changes.
            PaymentTypeLinkBox.RefreshData();
            // Clearing the abbreviation does not clear it on the elements. Only a non-null value
            // is copied down to every element.
            if (SupplierContract.SupplierContractAbr != null)
            {
                foreach (CONTRACT_ELEMENTS element in SupplierContract.ContractElementss)
                {
                    // Every element is overwritten, including elements that had a different
                    // abbreviation before.
                    element.SupplierContractAbr = SupplierContract.SupplierContractAbr;
                }
            }
            // The MDLP payment type depends on the abbreviation's payment type, so its box is
            // refreshed last, after the elements have been updated.
            MdlpPayTypeComboBox.RefreshData();
        }

        /// <summary>
        /// Runs after any element is edited in the list.
        /// </summary>
        private void PreparatListView_OnEdited(object sender, EventArgs e)
        {
            // Amount and sum follow from the element lines, so they are redrawn whenever an
            // element is edited.
            this.AmountNumBox.RefreshData();
            this.SumNumBox.RefreshData();
            // The MDLP box is refreshed here too, because element edits can change its value as
            // well.
            this.MdlpPayTypeComboBox.RefreshData();
        }

        private void AbrDbcLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // This limits which abbreviations can be picked so that they match the elements. With
            // one element, only abbreviations with the same Abr value are offered. If that element
            // has no abbreviation yet, any abbreviation may be chosen.
            SUPPLIER_CONTRACT_ABR abr = null;
            if (SupplierContract.ContractElementss.Count == 1)
            {
                CONTRACT_ELEMENTS element = SupplierContract.ContractElementss[0] as CONTRACT_ELEMENTS;
                // A single element with no abbreviation leaves abr null, and the final else then
                // clears the filter.
                abr = element.SupplierContractAbr;
            }
            else if (SupplierContract.ContractElementss.Count > 1)
            {
                // With several elements, a filter against a null constant is applied only when two
                // elements have different abbreviations. If they all agree, only abbreviations with
                // the same Abr value are offered.
                foreach (CONTRACT_ELEMENTS element in SupplierContract.ContractElementss)
                {
                    // Elements without an abbreviation at the start of the list are skipped, and
                    // the first non-null value becomes the reference that later elements are
                    // compared against.
                    if (abr == null)
                    {
                        abr = element.SupplierContractAbr;
                    }
                    else
                    {
                        // Example: elements with abbreviations A, A, B. abr becomes A at the first
                        // element, the second matches, and the third differs, so the filter below
                        // is set.
                        if (!BaseObject.Equals(abr, element.SupplierContractAbr))
                        {
                            // The criterion compares the Abr attribute with a null constant.
                            AbrDbcLinkBox.HiddenFilter = new Criterion(new Path(SUPPLIER_CONTRACT_ABR.siaAbr), new ConstOperand((ConstOperand)null));
                            // Returning here skips the final assignment, so this filter is the one
                            // that stays in place.
                            return;
                        }
                    }
                }
            }
            // With no elements, any abbreviation may be chosen.
            if (abr != null)
                AbrDbcLinkBox.HiddenFilter = new Criterion(new Path(SUPPLIER_CONTRACT_ABR.siaAbr), new ConstOperand(abr.Abr.Value));
            else
                AbrDbcLinkBox.HiddenFilter = null;
        }

        #region Component Designer generated code

        /// <summary>
        /// Standard designer disposal: the component container is disposed only when disposing is
        /// true, and the base form is disposed in every case.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. MinimumSize and MaximumSize are both 1162x442, so the form cannot
        /// be resized, and FetchMode is None. This is also where OnEdited, OnAdd and OnSelecting
        /// are attached to the handlers above, so renaming a handler means updating its line here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DateLabel = new System.Windows.Forms.Label();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.SupplierLabel = new System.Windows.Forms.Label();
            this.DateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.NumberDbcTextBox = new GEst.UI.DbcTextBox();
            this.SupplierVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.PreparatListView = new GEst.UI.DbcListView2();
            this.AddItemLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DelItemLinkLabel = new System.Windows.Forms.LinkLabel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.SupplementaryAgreementsListView = new GEst.UI.VCLibListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.IncludeContractLinkLabel = new System.Windows.Forms.LinkLabel();
            this.RemoveContractLinkLabel = new System.Windows.Forms.LinkLabel();
            this.StorageTabPage = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.StorageListView = new GEst.UI.VCLibListView();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.AddStorageLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DelStorageLinkLabel = new System.Windows.Forms.LinkLabel();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.CommentTextBox = new GEst.UI.DbcTextBox();
            this.PaymentTypeLinkBox = new GEst.UI.VCLibLinkBox();
            this.PaymentTypeLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.AbrDbcLinkBox = new GEst.UI.VCLibLinkBox();
            this.label3 = new System.Windows.Forms.Label();
            this.OtherIDNumBox = new GEst.UI.DbcNumBox();
            this.label4 = new System.Windows.Forms.Label();
            this.EndDateBox = new GEst.UI.VCLibDateBox();
            this.GroupLinkBox = new GEst.UI.VCLibLinkBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SumNumBox = new GEst.UI.DbcNumBox();
            this.label6 = new System.Windows.Forms.Label();
            this.AmountNumBox = new GEst.UI.DbcNumBox();
            this.totalSumLabel = new System.Windows.Forms.Label();
            this.TotalSumTextBox = new GEst.UI.DbcTextBox();
            this.VATLabel = new System.Windows.Forms.Label();
            this.TypeDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.label7 = new System.Windows.Forms.Label();
            this.TypeOfContractComboBox = new GEst.UI.DbcComboBoxTbl();
            this.label8 = new System.Windows.Forms.Label();
            this.MdlpPayTypeComboBox = new GEst.UI.DbcComboBoxTbl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.StorageTabPage.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // DateLabel
            // 
            this.DateLabel.AutoSize = true;
            this.DateLabel.Location = new System.Drawing.Point(3, 6);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(86, 13);
            this.DateLabel.TabIndex = 0;
            this.DateLabel.Text = "Дата договора:";
            // 
            // NumberLabel
            // 
            this.NumberLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.NumberLabel.AutoSize = true;
            this.NumberLabel.Location = new System.Drawing.Point(221, 6);
            this.NumberLabel.Name = "NumberLabel";
            this.NumberLabel.Size = new System.Drawing.Size(94, 13);
            this.NumberLabel.TabIndex = 2;
            this.NumberLabel.Text = "Номер договора:";
            // 
            // SupplierLabel
            // 
            this.SupplierLabel.AutoSize = true;
            this.SupplierLabel.Location = new System.Drawing.Point(3, 58);
            this.SupplierLabel.Name = "SupplierLabel";
            this.SupplierLabel.Size = new System.Drawing.Size(68, 13);
            this.SupplierLabel.TabIndex = 6;
            this.SupplierLabel.Text = "Поставщик:";
            // 
            // DateVCLibDateBox
            // 
            this.DateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DateVCLibDateBox.EditTextInShortDateFromat = true;
            this.DateVCLibDateBox.Location = new System.Drawing.Point(95, 3);
            this.DateVCLibDateBox.Name = "DateVCLibDateBox";
            this.DateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.DateVCLibDateBox.TabIndex = 0;
            // 
            // NumberDbcTextBox
            // 
            this.NumberDbcTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.NumberDbcTextBox.Location = new System.Drawing.Point(321, 3);
            this.NumberDbcTextBox.Name = "NumberDbcTextBox";
            this.NumberDbcTextBox.Size = new System.Drawing.Size(610, 20);
            this.NumberDbcTextBox.TabIndex = 1;
            // 
            // SupplierVCLibLinkBox
            // 
            this.SupplierVCLibLinkBox.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                 (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                   | System.Windows.Forms.AnchorStyles.Right)));
            this.SupplierVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SupplierVCLibLinkBox.EnteredText = "";
            this.SupplierVCLibLinkBox.Location = new System.Drawing.Point(95, 55);
            this.SupplierVCLibLinkBox.Name = "SupplierVCLibLinkBox";
            this.SupplierVCLibLinkBox.Size = new System.Drawing.Size(836, 20);
            this.SupplierVCLibLinkBox.TabIndex = 6;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                 ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                   | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.StorageTabPage);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(3, 161);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1156, 281);
            this.tabControl1.TabIndex = 10;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1148, 255);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Элементы договора";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.PreparatListView);
            this.groupBox1.Controls.Add(this.AddItemLinkLabel);
            this.groupBox1.Controls.Add(this.DelItemLinkLabel);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1142, 249);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // PreparatListView
            // 
            this.PreparatListView.CanOpenObjects = true;
            this.PreparatListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreparatListView.ForceReadOnly = false;
            this.PreparatListView.FullRowSelect = true;
            this.PreparatListView.GridLines = true;
            this.PreparatListView.HideSelection = false;
            this.PreparatListView.Location = new System.Drawing.Point(3, 16);
            this.PreparatListView.Name = "PreparatListView";
            this.PreparatListView.SelectedObject = null;
            this.PreparatListView.ShowItemToolTips = true;
            this.PreparatListView.Size = new System.Drawing.Size(1136, 230);
            this.PreparatListView.StyleType = null;
            this.PreparatListView.TabIndex = 74;
            this.PreparatListView.UseCompatibleStateImageBehavior = false;
            this.PreparatListView.View = System.Windows.Forms.View.Details;
            this.PreparatListView.OnEdited += new System.EventHandler(this.PreparatListView_OnEdited);
            // 
            // AddItemLinkLabel
            // 
            this.AddItemLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddItemLinkLabel.AutoSize = true;
            this.AddItemLinkLabel.Location = new System.Drawing.Point(948, 0);
            this.AddItemLinkLabel.Name = "AddItemLinkLabel";
            this.AddItemLinkLabel.Size = new System.Drawing.Size(92, 13);
            this.AddItemLinkLabel.TabIndex = 2;
            this.AddItemLinkLabel.TabStop = true;
            this.AddItemLinkLabel.Text = "Добавить (Insert)";
            // 
            // DelItemLinkLabel
            // 
            this.DelItemLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DelItemLinkLabel.AutoSize = true;
            this.DelItemLinkLabel.Location = new System.Drawing.Point(1046, 0);
            this.DelItemLinkLabel.Name = "DelItemLinkLabel";
            this.DelItemLinkLabel.Size = new System.Drawing.Size(90, 13);
            this.DelItemLinkLabel.TabIndex = 1;
            this.DelItemLinkLabel.TabStop = true;
            this.DelItemLinkLabel.Text = "Удалить (Delete)";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1148, 255);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Доп соглашения";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.SupplementaryAgreementsListView);
            this.groupBox2.Controls.Add(this.IncludeContractLinkLabel);
            this.groupBox2.Controls.Add(this.RemoveContractLinkLabel);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(1142, 249);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            // 
            // SupplementaryAgreementsListView
            // 
            this.SupplementaryAgreementsListView.BackColor = System.Drawing.SystemColors.Info;
            this.SupplementaryAgreementsListView.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6});
            this.SupplementaryAgreementsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SupplementaryAgreementsListView.FocusColor = System.Drawing.SystemColors.Info;
            this.SupplementaryAgreementsListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F,
                                                                                System.Drawing.FontStyle.Regular,
                                                                                System.Drawing.GraphicsUnit.Point,
                                                                                ((byte) (204)));
            this.SupplementaryAgreementsListView.FullRowSelect = true;
            this.SupplementaryAgreementsListView.GridLines = true;
            this.SupplementaryAgreementsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.SupplementaryAgreementsListView.HideSelection = false;
            this.SupplementaryAgreementsListView.Location = new System.Drawing.Point(3, 16);
            this.SupplementaryAgreementsListView.MultiSelect = false;
            this.SupplementaryAgreementsListView.Name = "SupplementaryAgreementsListView";
            this.SupplementaryAgreementsListView.SelectedObject = null;
            this.SupplementaryAgreementsListView.ShowItemToolTips = true;
            this.SupplementaryAgreementsListView.Size = new System.Drawing.Size(1136, 230);
            this.SupplementaryAgreementsListView.StyleType = null;
            this.SupplementaryAgreementsListView.TabIndex = 3;
            this.SupplementaryAgreementsListView.UseCompatibleStateImageBehavior = false;
            this.SupplementaryAgreementsListView.View = System.Windows.Forms.View.Details;
            this.SupplementaryAgreementsListView.ViewFilter = null;
            this.SupplementaryAgreementsListView.OnAdd +=
                new GEst.UI.DbcListViewCancelEventHandler(this.SupplementaryAgreementsListView_OnAdd);
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Дата";
            this.columnHeader5.Width = 107;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Номер";
            this.columnHeader6.Width = 89;
            // 
            // IncludeContractLinkLabel
            // 
            this.IncludeContractLinkLabel.Anchor =
                ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.IncludeContractLinkLabel.AutoSize = true;
            this.IncludeContractLinkLabel.Location = new System.Drawing.Point(878, 0);
            this.IncludeContractLinkLabel.Name = "IncludeContractLinkLabel";
            this.IncludeContractLinkLabel.Size = new System.Drawing.Size(92, 13);
            this.IncludeContractLinkLabel.TabIndex = 5;
            this.IncludeContractLinkLabel.TabStop = true;
            this.IncludeContractLinkLabel.Text = "Добавить (Insert)";
            // 
            // RemoveContractLinkLabel
            // 
            this.RemoveContractLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveContractLinkLabel.AutoSize = true;
            this.RemoveContractLinkLabel.Location = new System.Drawing.Point(976, 0);
            this.RemoveContractLinkLabel.Name = "RemoveContractLinkLabel";
            this.RemoveContractLinkLabel.Size = new System.Drawing.Size(90, 13);
            this.RemoveContractLinkLabel.TabIndex = 4;
            this.RemoveContractLinkLabel.TabStop = true;
            this.RemoveContractLinkLabel.Text = "Удалить (Delete)";
            // 
            // StorageTabPage
            // 
            this.StorageTabPage.Controls.Add(this.groupBox3);
            this.StorageTabPage.Location = new System.Drawing.Point(4, 22);
            this.StorageTabPage.Name = "StorageTabPage";
            this.StorageTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.StorageTabPage.Size = new System.Drawing.Size(1148, 255);
            this.StorageTabPage.TabIndex = 2;
            this.StorageTabPage.Text = "Склады";
            this.StorageTabPage.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.StorageListView);
            this.groupBox3.Controls.Add(this.AddStorageLinkLabel);
            this.groupBox3.Controls.Add(this.DelStorageLinkLabel);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(1142, 249);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            // 
            // StorageListView
            // 
            this.StorageListView.BackColor = System.Drawing.SystemColors.Info;
            this.StorageListView.CanOpenObjects = false;
            this.StorageListView.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader10,
            this.columnHeader11});
            this.StorageListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StorageListView.FocusColor = System.Drawing.SystemColors.Info;
            this.StorageListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F,
                                                                                System.Drawing.FontStyle.Regular,
                                                                                System.Drawing.GraphicsUnit.Point,
                                                                                ((byte) (204)));
            this.StorageListView.FullRowSelect = true;
            this.StorageListView.GridLines = true;
            this.StorageListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.StorageListView.HideSelection = false;
            this.StorageListView.Location = new System.Drawing.Point(3, 16);
            this.StorageListView.MultiSelect = false;
            this.StorageListView.Name = "StorageListView";
            this.StorageListView.SelectedObject = null;
            this.StorageListView.ShowItemToolTips = true;
            this.StorageListView.Size = new System.Drawing.Size(1136, 230);
            this.StorageListView.StyleType = null;
            this.StorageListView.TabIndex = 4;
            this.StorageListView.UseCompatibleStateImageBehavior = false;
            this.StorageListView.View = System.Windows.Forms.View.Details;
            this.StorageListView.ViewFilter = null;
            this.StorageListView.OnAdd += new GEst.UI.DbcListViewCancelEventHandler(this.StorageListView_OnAdd);
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Наименование";
            this.columnHeader10.Width = 159;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Место выдачи";
            this.columnHeader11.Width = 209;
            // 
            // AddStorageLinkLabel
            // 
            this.AddStorageLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddStorageLinkLabel.AutoSize = true;
            this.AddStorageLinkLabel.Location = new System.Drawing.Point(878, 0);
            this.AddStorageLinkLabel.Name = "AddStorageLinkLabel";
            this.AddStorageLinkLabel.Size = new System.Drawing.Size(92, 13);
            this.AddStorageLinkLabel.TabIndex = 7;
            this.AddStorageLinkLabel.TabStop = true;
            this.AddStorageLinkLabel.Text = "Добавить (Insert)";
            // 
            // DelStorageLinkLabel
            // 
            this.DelStorageLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DelStorageLinkLabel.AutoSize = true;
            this.DelStorageLinkLabel.Location = new System.Drawing.Point(976, 0);
            this.DelStorageLinkLabel.Name = "DelStorageLinkLabel";
            this.DelStorageLinkLabel.Size = new System.Drawing.Size(90, 13);
            this.DelStorageLinkLabel.TabIndex = 6;
            this.DelStorageLinkLabel.TabStop = true;
            this.DelStorageLinkLabel.Text = "Удалить (Delete)";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.CommentTextBox);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(1148, 255);
            this.tabPage3.TabIndex = 3;
            this.tabPage3.Text = "Комментарий";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // CommentTextBox
            // 
            this.CommentTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CommentTextBox.Location = new System.Drawing.Point(3, 3);
            this.CommentTextBox.Multiline = true;
            this.CommentTextBox.Name = "CommentTextBox";
            this.CommentTextBox.Size = new System.Drawing.Size(1142, 249);
            this.CommentTextBox.TabIndex = 61;
            // 
            // PaymentTypeLinkBox
            // 
            this.PaymentTypeLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PaymentTypeLinkBox.EnteredText = "";
            this.PaymentTypeLinkBox.ForceReadOnly = true;
            this.PaymentTypeLinkBox.Location = new System.Drawing.Point(322, 29);
            this.PaymentTypeLinkBox.Name = "PaymentTypeLinkBox";
            this.PaymentTypeLinkBox.Size = new System.Drawing.Size(142, 20);
            this.PaymentTypeLinkBox.TabIndex = 3;
            // 
            // PaymentTypeLabel
            // 
            this.PaymentTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.PaymentTypeLabel.AutoSize = true;
            this.PaymentTypeLabel.Location = new System.Drawing.Point(791, 31);
            this.PaymentTypeLabel.Name = "PaymentTypeLabel";
            this.PaymentTypeLabel.Size = new System.Drawing.Size(75, 13);
            this.PaymentTypeLabel.TabIndex = 53;
            this.PaymentTypeLabel.Text = "Группировка:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(232, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 54;
            this.label1.Text = "Источник фин.:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 56;
            this.label2.Text = "Аббревиатура:";
            // 
            // AbrDbcLinkBox
            // 
            this.AbrDbcLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AbrDbcLinkBox.EnteredText = "";
            this.AbrDbcLinkBox.Location = new System.Drawing.Point(95, 29);
            this.AbrDbcLinkBox.Name = "AbrDbcLinkBox";
            this.AbrDbcLinkBox.Size = new System.Drawing.Size(120, 20);
            this.AbrDbcLinkBox.TabIndex = 5;
            this.AbrDbcLinkBox.OnEdited += new System.EventHandler(this.AbrDbcLinkBox_OnEdited);
            this.AbrDbcLinkBox.OnSelecting += new System.EventHandler(this.AbrDbcLinkBox_OnSelecting);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(937, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(131, 13);
            this.label3.TabIndex = 58;
            this.label3.Text = "ID в других программах:";
            // 
            // OtherIDNumBox
            // 
            this.OtherIDNumBox.AllowDrop = true;
            this.OtherIDNumBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OtherIDNumBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                                                                 ((byte) (204)));
            this.OtherIDNumBox.Location = new System.Drawing.Point(1072, 55);
            this.OtherIDNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.OtherIDNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.OtherIDNumBox.Name = "OtherIDNumBox";
            this.OtherIDNumBox.Size = new System.Drawing.Size(83, 20);
            this.OtherIDNumBox.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(941, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(92, 13);
            this.label4.TabIndex = 59;
            this.label4.Text = "Дата окончания:";
            // 
            // EndDateBox
            // 
            this.EndDateBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EndDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.EndDateBox.EditTextInShortDateFromat = true;
            this.EndDateBox.Location = new System.Drawing.Point(1035, 3);
            this.EndDateBox.Name = "EndDateBox";
            this.EndDateBox.Size = new System.Drawing.Size(120, 20);
            this.EndDateBox.TabIndex = 2;
            // 
            // GroupLinkBox
            // 
            this.GroupLinkBox.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                 (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                   | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.GroupLinkBox.EnteredText = "";
            this.GroupLinkBox.Location = new System.Drawing.Point(875, 28);
            this.GroupLinkBox.Name = "GroupLinkBox";
            this.GroupLinkBox.Size = new System.Drawing.Size(280, 21);
            this.GroupLinkBox.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 13);
            this.label5.TabIndex = 61;
            this.label5.Text = "Сумма:";
            // 
            // SumNumBox
            // 
            this.SumNumBox.AllowDrop = true;
            this.SumNumBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                                                                 ((byte) (204)));
            this.SumNumBox.Location = new System.Drawing.Point(95, 81);
            this.SumNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.SumNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SumNumBox.Name = "SumNumBox";
            this.SumNumBox.Size = new System.Drawing.Size(120, 20);
            this.SumNumBox.TabIndex = 8;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(221, 84);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 13);
            this.label6.TabIndex = 65;
            this.label6.Text = "Количество:";
            // 
            // AmountNumBox
            // 
            this.AmountNumBox.AllowDrop = true;
            this.AmountNumBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                                                                 ((byte) (204)));
            this.AmountNumBox.ForceReadOnly = true;
            this.AmountNumBox.Location = new System.Drawing.Point(296, 81);
            this.AmountNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.AmountNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.AmountNumBox.Name = "AmountNumBox";
            this.AmountNumBox.Size = new System.Drawing.Size(81, 20);
            this.AmountNumBox.TabIndex = 64;
            // 
            // totalSumLabel
            // 
            this.totalSumLabel.AutoSize = true;
            this.totalSumLabel.Location = new System.Drawing.Point(387, 84);
            this.totalSumLabel.Name = "totalSumLabel";
            this.totalSumLabel.Size = new System.Drawing.Size(189, 13);
            this.totalSumLabel.TabIndex = 66;
            this.totalSumLabel.Text = "Общая сумма элементов договора:";
            // 
            // TotalSumTextBox
            // 
            this.TotalSumTextBox.ForceReadOnly = true;
            this.TotalSumTextBox.Location = new System.Drawing.Point(582, 81);
            this.TotalSumTextBox.Name = "TotalSumTextBox";
            this.TotalSumTextBox.Size = new System.Drawing.Size(153, 20);
            this.TotalSumTextBox.TabIndex = 67;
            this.TotalSumTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // VATLabel
            // 
            this.VATLabel.AutoSize = true;
            this.VATLabel.Location = new System.Drawing.Point(3, 110);
            this.VATLabel.Name = "VATLabel";
            this.VATLabel.Size = new System.Drawing.Size(29, 13);
            this.VATLabel.TabIndex = 69;
            this.VATLabel.Text = "Тип:";
            // 
            // TypeDbcComboBoxTbl
            // 
            this.TypeDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.TypeDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TypeDbcComboBoxTbl.Location = new System.Drawing.Point(95, 107);
            this.TypeDbcComboBoxTbl.Name = "TypeDbcComboBoxTbl";
            this.TypeDbcComboBoxTbl.Size = new System.Drawing.Size(282, 21);
            this.TypeDbcComboBoxTbl.TabIndex = 9;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 137);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 13);
            this.label7.TabIndex = 71;
            this.label7.Text = "Вид:";
            // 
            // TypeOfContractComboBox
            // 
            this.TypeOfContractComboBox.ChoiceAttributeMode = true;
            this.TypeOfContractComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TypeOfContractComboBox.Location = new System.Drawing.Point(95, 134);
            this.TypeOfContractComboBox.Name = "TypeOfContractComboBox";
            this.TypeOfContractComboBox.Size = new System.Drawing.Size(120, 21);
            this.TypeOfContractComboBox.TabIndex = 70;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(472, 32);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(66, 13);
            this.label8.TabIndex = 72;
            this.label8.Text = "ИФ МДЛП:";
            // 
            // MdlpPayTypeComboBox
            // 
            this.MdlpPayTypeComboBox.ChoiceAttributeMode = true;
            this.MdlpPayTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MdlpPayTypeComboBox.ForceReadOnly = true;
            this.MdlpPayTypeComboBox.Location = new System.Drawing.Point(544, 28);
            this.MdlpPayTypeComboBox.MaximumSize = new System.Drawing.Size(238, 0);
            this.MdlpPayTypeComboBox.MinimumSize = new System.Drawing.Size(238, 0);
            this.MdlpPayTypeComboBox.Name = "MdlpPayTypeComboBox";
            this.MdlpPayTypeComboBox.Size = new System.Drawing.Size(238, 21);
            this.MdlpPayTypeComboBox.TabIndex = 73;
            // 
            // SupplierContractForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MdlpPayTypeComboBox);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.TypeOfContractComboBox);
            this.Controls.Add(this.VATLabel);
            this.Controls.Add(this.TypeDbcComboBoxTbl);
            this.Controls.Add(this.TotalSumTextBox);
            this.Controls.Add(this.totalSumLabel);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.AmountNumBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.SumNumBox);
            this.Controls.Add(this.GroupLinkBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.EndDateBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.OtherIDNumBox);
            this.Controls.Add(this.AbrDbcLinkBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.PaymentTypeLinkBox);
            this.Controls.Add(this.PaymentTypeLabel);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.DateVCLibDateBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.NumberDbcTextBox);
            this.Controls.Add(this.SupplierLabel);
            this.Controls.Add(this.SupplierVCLibLinkBox);
            this.FetchMode = GEst.UI.FetchMode.None;
            this.MaximumSize = new System.Drawing.Size(1162, 442);
            this.MinimumSize = new System.Drawing.Size(1162, 442);
            this.Name = "SupplierContractForm";
            this.Size = new System.Drawing.Size(1162, 442);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.StorageTabPage.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
