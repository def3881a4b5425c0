/*
 * Edits a STORAGE_APPLICATION together with three nested levels of detail. The levels are the
 * declared items, the issued-goods rows each item gets from REMAINS, and the marked elements under
 * each issued-goods row. CustomInitControls binds the header controls and chains the grids so that
 * each child grid follows the selected row of its parent. RefreshData compares
 * LocalConfiguration.Storage with the application's Supplier and Storage, and reads Status and
 * StorageInvoices, to decide what can be edited and which buttons work. Most actions first go
 * through SaveApplication, then run a named Process on the application and reload it with
 * DoRefresh. Marked goods can be added three ways: by picking remains (Sgtin), by picking shipping
 * containers (SSCC), or by typing or scanning a mark code, which a timer submits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Common.SupportClasses;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using STOR.Entities;
using VCLib.Client;
using VCLib.Common;
using VCLib.Common.Collections;
using VCLib.Extensions.BaseObject;


namespace STOR.Client
{
    public partial class StorageApplicationForm : STORDataForm
    {
        /// <summary>
        /// Only builds the designer controls; data paths, filters and grid columns are attached in
        /// CustomInitControls.
        /// </summary>
        public StorageApplicationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every handler reads the edited application through this cast of DataObjectAtPath, so the
        /// form only works when its data object is a STORAGE_APPLICATION.
        /// </summary>
        private STOR.Entities.STORAGE_APPLICATION StorageApplication
        {
            get { return (STOR.Entities.STORAGE_APPLICATION)DataObjectAtPath; }
        }

        /// <summary>
        /// Binds each control to an attribute path and registers it with Connect. The grids are
        /// chained so that ElementsDataGrid feeds IssuedGoodsDataGrid, which feeds
        /// MarkItemsDataGridView and ItemCountTextBox. Child paths are therefore written relative
        /// to the parent row's entity, not to STORAGE_APPLICATION.
        /// </summary>
        protected override void CustomInitControls()
        {
            StorageVCLibLinkBox.SetDataPath(STOR.Entities.STORAGE_APPLICATION.sipStorage);
            this.Connect(StorageVCLibLinkBox);

            SupplierVCLibLinkBox.SetDataPath(STOR.Entities.STORAGE_APPLICATION.sipSupplier);
            // The supplier filter is only installed when a local storage is configured; without
            // one the supplier box starts unfiltered until SupplierVCLibLinkBox_OnSelecting runs
            // with a Storage set.
            if (Entities.LocalConfiguration.Storage != null)
            { 
                 Criteria SupplierCriteria = new Criteria();

                CriterionExists existSupplier = new CriterionExists();
                existSupplier.EntityName = "STOR.SUPPLIER";

                Criteria supplier_crt = new Criteria();
                // The OwnerQueryLevel = 1 path ties the EXISTS subquery on STOR.SUPPLIER back to
                // the storage row being listed, so a storage qualifies only if some SUPPLIER
                // record names it as supplier.
                supplier_crt.Add(new Criterion(new Path(STOR.Entities.SUPPLIER.sipSupplier, STOR.Entities.STORAGE.siaStorageID), new Path(STOR.Entities.STORAGE.siaStorageID) { OwnerQueryLevel = 1 }));
                // Second half of the subquery: the SUPPLIER record must belong to the locally
                // configured storage, so the list offers only storages registered as suppliers of
                // this site.
                supplier_crt.Add(new Criterion(new Path(STOR.Entities.SUPPLIER.sipStorage), new BaseObjectOperand(Entities.LocalConfiguration.Storage)));
                existSupplier.Condition = supplier_crt;

                SupplierCriteria.Add(existSupplier);
                // This initial hidden filter is replaced whenever the box opens and the
                // application has a Storage, because SupplierVCLibLinkBox_OnSelecting assigns its
                // own filter.
                SupplierVCLibLinkBox.HiddenFilter = SupplierCriteria;
            }
            this.Connect(SupplierVCLibLinkBox);

            DateVCLibDateBox.SetDataPath(STOR.Entities.STORAGE_APPLICATION.siaDate);
            this.Connect(DateVCLibDateBox);

            PaymentTypeLinkBox.SetDataPath(STOR.Entities.STORAGE_APPLICATION.sipPaymentType);
            this.Connect(PaymentTypeLinkBox);

            NumberDbcTextBox.SetDataPath(STOR.Entities.STORAGE_APPLICATION.siaNumber);
            this.Connect(NumberDbcTextBox);

            StatusDbcComboBoxTbl.SetDataPath(STOR.Entities.STORAGE_APPLICATION.sichStatus);
            this.Connect(StatusDbcComboBoxTbl);

            // The link-box columns take a display path, an edit path and an editor type. Their
            // editors are later told apart by their Entity in
            // ElementsDataGrid_EditingControlShowing to attach the goods and package-type
            // selection filters.
            ElementsDataGrid.SetDataPath(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss));
            this.Connect(ElementsDataGrid);
            ElementsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.STORAGE_APPLICATION_ITEMS.sipDeclaredGoods, PHARM.Entities.BILL_OF_GOODS.SSDisplayName), new Path(STOR.Entities.STORAGE_APPLICATION_ITEMS.sipDeclaredGoods), typeof(VCLibLinkBox)) { HeaderText = "Заявленный товар", Width = 480 });
            ElementsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(STOR.Entities.STORAGE_APPLICATION_ITEMS.siaDeclaredAmount), typeof(STORNumBox)) { HeaderText = "Заявлено", Width = 60 });
            ElementsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.STORAGE_APPLICATION_ITEMS.sipDeclaredPackageType, PHARM.Entities.PACKAGE_TYPE.siaName), new Path(STOR.Entities.STORAGE_APPLICATION_ITEMS.sipDeclaredPackageType), typeof(VCLibLinkBox)) { HeaderText = "Вид упаковки", Width = 120 });

            // The path is relative to STORAGE_APPLICATION_ITEMS: after ElementsDataGrid.Connect
            // the grid shows the issued goods of whichever declared item is selected.
            IssuedGoodsDataGrid.SetDataPath(new Path(STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss));
            ElementsDataGrid.Connect(IssuedGoodsDataGrid);
            // Columns whose path starts at sipRemains display attributes of the remains row the
            // goods are issued from and have no editor type.
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipRemains, Entities.REMAINS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.SSDisplayName)) { HeaderText = "Номенклатура товара", Width = 300 });
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipRemains, Entities.REMAINS.siaSeries)) { HeaderText = "Серия", Width = 65 });
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipRemains, Entities.REMAINS.siaExpirationDate)) { HeaderText = "Срок годности", Width = 65 });
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipRemains, Entities.REMAINS.siaPrice)) { HeaderText = "Цена", Width = 50 });
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.siaRemAmount)) { HeaderText = "Текущий остаток", Width = 50 });
            // This package-type column is read from the remains' unit-price link. The editable one
            // further down belongs to the issued-goods row itself and is filtered by
            // packType_OnSelecting.
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipRemains, Entities.REMAINS.sipcUnitPrice, Entities.REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName)) { HeaderText = "Вид упаковки", Width = 50 });
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.siaAmount), typeof(STORNumBox)) { HeaderText = "Кол-во", Width = 50 });
            // Editing this column opens a PHARM.PACKAGE_TYPE link box, which
            // InvoiceItemDataGrid_EditingControlShowing hooks to packType_OnSelecting.
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName), new Path(STOR.Entities.APPLICATION_ISSUED_GOODS.sipPackageType), typeof(VCLibLinkBox)) { HeaderText = "Вид упаковки", Width = 50 });

            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.siaSum)) { HeaderText = "Сумма", Width = 50 });
            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipRemains, Entities.REMAINS.sipSupplierContractAbr, Entities.SUPPLIER_CONTRACT_ABR.siaAbr)) { HeaderText = "АБР", Width = 45 });

            IssuedGoodsDataGrid.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS.sipRemains, Entities.REMAINS.sipStorageInvoiceAdd, BaseObject.SSDisplayName)) { HeaderText = "Накладная прихода", Width = 100 });
            // Gives the issued-goods grid the style type "COLOR_TYPE"; the value is stored as
            // given.
            IssuedGoodsDataGrid.StyleType = "COLOR_TYPE";

            // Relative to APPLICATION_ISSUED_GOODS: the mark grid lists the marked elements of the
            // issued-goods row selected above. Its three columns match the return attributes
            // fetched by ADDButton_Click and SgtinButton_Click.
            MarkItemsDataGridView.SetDataPath(Entities.APPLICATION_ISSUED_GOODS.sicApplicationIssuedGoodsElementss);
            MarkItemsDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS_ELEMENTS.sipRemains, Entities.REMAINS.siaGTINSerialNumber)) { HeaderText = "Sgtin", Width = 200 });
            MarkItemsDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS_ELEMENTS.sipRemains, Entities.REMAINS.sipShippingContainer, Entities.SHIPPING_CONTAINER.siaSSCC)) { HeaderText = "SSCC", Width = 200 });
            MarkItemsDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(Entities.APPLICATION_ISSUED_GOODS_ELEMENTS.siaBarcode)) { HeaderText = "Штрихкод", Width = 200 });
            IssuedGoodsDataGrid.Connect(MarkItemsDataGridView);
            // The count box is connected to the issued-goods grid, not to the form, so it shows
            // the stored count for the selected issued-goods row.
            ItemCountTextBox.SetDataPath(Entities.APPLICATION_ISSUED_GOODS.siaCountItems);
            IssuedGoodsDataGrid.Connect(ItemCountTextBox);
        }

        /// <summary>
        /// Runs before the declared-goods picker opens. It first collects the BillOfGoodsID of
        /// every item that already has declared goods; items with no goods are skipped, so two
        /// filled items and one empty one give a list of two IDs. When both Supplier and
        /// PaymentType are set, it then sets a preferred filter for goods that have remains at the
        /// supplier.
        /// </summary>
        private void bOG_OnSelecting(object sender, EventArgs e)
        {
            VCLibLinkBox vLB = (VCLibLinkBox)sender;
            STOR.Entities.STORAGE_APPLICATION_ITEMS pos = (STOR.Entities.STORAGE_APPLICATION_ITEMS)vLB.DataObject;

            LexemList lexs = new LexemList();

            foreach (STOR.Entities.STORAGE_APPLICATION_ITEMS item in this.StorageApplication.StorageApplicationItemss)
            {
                if (item.DeclaredGoods != null)
                {
                    lexs.Add(new ConstOperand(item.DeclaredGoods.BillOfGoodsID.Value));
                }
            }
            // Both filters are cleared first, so the filters from an earlier opening of this link
            // box do not carry over when Supplier or PaymentType is now missing.
            vLB.PreferredFilter = null;
            vLB.HiddenFilter = null;
            if (lexs.Count > 0)
            {
                Criteria bOG_crt = new Criteria();
                bOG_crt.Add(new Criterion(PHARM.Entities.BILL_OF_GOODS.siaBillOfGoodsID, lexs, CriterionOperator.NotInList, true));
            }
            if (StorageApplication.Supplier != null && StorageApplication.PaymentType != null)
            {
                Criteria remain_crt = new Criteria();

                CriterionExists existRemain = new CriterionExists();
                existRemain.EntityName = "STOR.REMAINS";

                Criteria rem_crt = new Criteria();
                // Correlates each STOR.REMAINS row with the goods row being listed, so goods
                // qualify when at least one matching remains row exists.
                rem_crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaBillOfGoodsID), new Path(PHARM.Entities.BILL_OF_GOODS.siaBillOfGoodsID) { OwnerQueryLevel = 1 }));
                // GreaterOrEqual against 0 means remains with Amount exactly 0 still satisfy the
                // subquery.
                rem_crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterOrEqual));
                // Remains are taken from the application's Supplier storage, the same storage the
                // Sgtin, SSCC and scan lookups search.
                rem_crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipStorage), new BaseObjectOperand(StorageApplication.Supplier)));
                rem_crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipPaymentType), new BaseObjectOperand(StorageApplication.PaymentType)));
                existRemain.Condition = rem_crt;

                remain_crt.Add(existRemain);
                vLB.PreferredFilter = remain_crt;
            }
        }

        /// <summary>
        /// Limits the declared package-type picker to package types linked through
        /// PHARM.PRODUCT_FORM to the goods already declared on this row. Choosing goods first
        /// therefore matters: with no goods, the else branch installs a criterion comparing Code
        /// with a null constant instead.
        /// </summary>
        private void pt_OnSelecting(object sender, EventArgs e)
        {
            VCLibLinkBox vLB = (VCLibLinkBox)sender;
            STOR.Entities.STORAGE_APPLICATION_ITEMS pos = (STOR.Entities.STORAGE_APPLICATION_ITEMS)vLB.DataObject;

            vLB.PreferredFilter = null;
            vLB.HiddenFilter = null;

            if (pos.DeclaredGoods != null)
            {
                Criteria pf_crt = new Criteria();


                CriterionExists existPF = new CriterionExists();
                existPF.EntityName = "PHARM.PRODUCT_FORM";

                Criteria prod_frm_crt = new Criteria();
                prod_frm_crt.Add(new Criterion(new Path(PHARM.Entities.PRODUCT_FORM.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaBillOfGoodsID), new ConstOperand(pos.DeclaredGoods.BillOfGoodsID.Value)));
                // The OwnerQueryLevel = 1 path correlates the product-form subquery with the
                // package-type row being listed.
                prod_frm_crt.Add(new Criterion(new Path(PHARM.Entities.PRODUCT_FORM.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaPackageTypeID), new Path(PHARM.Entities.PACKAGE_TYPE.siaPackageTypeID) { OwnerQueryLevel = 1 }));
                existPF.Condition = prod_frm_crt;

                pf_crt.Add(existPF);

                vLB.HiddenFilter = pf_crt;
            }
            else
            {
                vLB.HiddenFilter = new Criterion(PHARM.Entities.PACKAGE_TYPE.siaCode, new ConstOperand(null));
            }
        }

        /// <summary>
        /// Replaces the supplier filter set in CustomInitControls with one keyed on the
        /// application's own Storage rather than the locally configured one. The EXISTS criterion
        /// is assigned directly, without wrapping it in a Criteria. When Storage is null nothing is
        /// changed, so the filter from CustomInitControls (or the last one set here) stays.
        /// </summary>
        private void SupplierVCLibLinkBox_OnSelecting(object sender, EventArgs e)
        {
            if (StorageApplication.Storage != null)
            {
                CriterionExists existSupplier = new CriterionExists();
                existSupplier.EntityName = "STOR.SUPPLIER";

                Criteria supplier_crt = new Criteria();
                supplier_crt.Add(new Criterion(new Path(STOR.Entities.SUPPLIER.sipStorage), new BaseObjectOperand(StorageApplication.Storage)));
                supplier_crt.Add(new Criterion(new Path(STOR.Entities.SUPPLIER.sipSupplier, STOR.Entities.STORAGE.siaStorageID), new Path(STOR.Entities.STORAGE.siaStorageID) { OwnerQueryLevel = 1 }));
                existSupplier.Condition = supplier_crt;

                SupplierVCLibLinkBox.HiddenFilter = existSupplier;
            }
        }

        /// <summary>
        /// Sets button and edit state from Status, StorageInvoices and which side the local storage
        /// is. The editable path needs no invoices and a Status outside 2, 3 and 4. If the local
        /// storage is the Supplier, the issued-goods grid stays editable and Send turns into the
        /// cancel action, enabled only at status 1. If it is the requesting Storage, Send is
        /// enabled at 0 or 5. Any other case is locked by Block.
        /// </summary>
        public override void RefreshData()
        {
            // Printing is blocked only for status 4; every other status, including locked forms,
            // keeps the print button enabled.
            PrintButton.Enabled = (StorageApplication.Status.Value != 4);

            // The manual add button is usable only when scanner mode is off;
            // ScannerCheckBox_CheckedChanged keeps this in step later.
            ADDButton.Enabled = !ScannerCheckBox.Checked;

            if (StorageApplication.StorageInvoices.Count == 0 && StorageApplication.Status.Value != 4 && StorageApplication.Status.Value != 3 && StorageApplication.Status.Value != 2)
            {
                if (BaseObject.Equals(LocalConfiguration.Storage, StorageApplication.Supplier))
                {
                    // The text "Отменить" set here is what SendButton_Click checks to ask for
                    // confirmation, so this caption and that comparison must change together.
                    SendButton.Enabled = (StorageApplication.Status.Value == 1);
                    SendButton.Text = "Отменить";
                    // The whole form is read-only for the supplier side, but the two lines after
                    // this re-enable the issued-goods grid so the supplier can adjust what is
                    // issued.
                    ForceReadOnly = true;
                    FillButton.Enabled = true;
                    IssuedGoodsDataGrid.ForceEditable = true;
                    IssuedGoodsDataGrid.ForceReadOnly = false;

                    ExectButton.Enabled = true;
                    ExectButton.Visible = true;
                }
                else if (BaseObject.Equals(LocalConfiguration.Storage, StorageApplication.Storage))
                {
                    ExectButton.Enabled = false;
                    ExectButton.Visible = false;
                    FillButton.Visible = false;

                    // Statuses reaching this branch are 0, 1 and 5. For example, status 1 makes
                    // the form read-only and hides the issued-goods group, because 1 is neither 2
                    // nor 3. Statuses 0 and 5 stay editable with the group hidden.
                    if (StorageApplication.Status.Value != 0 && StorageApplication.Status.Value != 5 )
                    {
                        ForceReadOnly = true;
                        RealisMedsGroupBox.Visible = (StorageApplication.Status.Value == 2 || StorageApplication.Status.Value == 3);
                    }
                    else
                    {
                         RealisMedsGroupBox.Visible = false;
                    }
                    SendButton.Enabled = StorageApplication.Status.Value == 0 || StorageApplication.Status.Value == 5;
                }
                else
                {
                    // The local storage is neither side of the application, so nothing may be
                    // changed from here.
                    Block();
                }
            }
            else
            {
                Block();
            }

            // Number generation and copying from an earlier application are offered only while the
            // application has not yet been saved.
            GetNumberButton.Enabled = StorageApplication.IsNew;
            FillFromOldButton.Visible = StorageApplication.IsNew;
            // Called after all flags above are set.
            base.RefreshData();
        }

        /// <summary>
        /// Makes the form read-only and disables the send, execute and fill actions and every
        /// marked-goods input. PrintButton, GetNumberButton and ADDButton keep whatever state
        /// RefreshData gave them.
        /// </summary>
        private void Block()
        {
            ForceReadOnly = true;
            SendButton.Enabled = false;
            ExectButton.Enabled = false;
            FillButton.Enabled = false;
            SsccButton.Enabled = false;
            SgtinButton.Enabled = false;
            ScannerCheckBox.Enabled = false;
            MarkTextBox.Enabled = false;
        }

        /// <summary>
        /// Adds the nested attribute paths the handlers read without fetching them themselves.
        /// Storage.IssuePlace is checked by GetNumberButton_Click. The remains attributes (goods,
        /// invoice, contract, package type, series, lot, expiration, comment, price, quantity,
        /// GTIN) are exactly those copied into the Sgtin, SSCC and scan criteria. The CTrn/CMnn
        /// path is used by ADDButton_Click.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            PathsCollection req = base.GetRequiredAttributes(context);
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sipStorage, STOR.Entities.STORAGE.siaNumber));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sipStorage, STOR.Entities.STORAGE.sipIssuePlace, BaseObject.SSDisplayName));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss,STOR.Entities.APPLICATION_ISSUED_GOODS.sicApplicationIssuedGoodsElementss, Entities.APPLICATION_ISSUED_GOODS_ELEMENTS.sipRemains));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipCTrn, PHARM.Entities.C_TRN.sipCMnn));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.sipStorageInvoiceAdd));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.sipSupplierContractAbr));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.sipPackageType));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.siaSeries));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.siaLotNumber));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.siaExpirationDate));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.siaComment));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.siaPrice));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.siaQuantityInPackage));
            req.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, STOR.Entities.STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, STOR.Entities.APPLICATION_ISSUED_GOODS.sipRemains, STOR.Entities.REMAINS.siaGTINSerialNumber));
            return req;
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            // Only the supplier-side caption set in RefreshData asks for confirmation; declining
            // returns before anything is saved.
            if (SendButton.Text == "Отменить")
            {
                if (MessageBox.Show(this, "Данные по выдаче будут удалены.\n\rПродолжить?", "Отмена заявки", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }

            // SaveApplication must succeed, or be a no-op, before the process runs, so the server
            // works on the stored state of the application.
            if (SaveApplication())
            {
                if (StorageApplication.Status.Value != 0 || StorageApplication.Status.Value != 1 || StorageApplication.Status.Value != 5)
                {
                    try
                    {
                        // A string returned by the process under its own key is treated as a
                        // message and shown to the user; any other output is ignored.
                        Process process = new Process("SendStorageApplication", StorageApplication);
                        ProcessOutput Output = process.Run();
                        if (Output[process] != null && Output[process] is string)
                            MessageBox.Show(Output[process] as string, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    finally
                    {
                        // The reload happens in finally, so the form shows the server's state even
                        // when the process throws; the exception still propagates after the
                        // refresh.
                        DoRefresh();
                    }

                    // Status is read after DoRefresh, so it reflects what the send process did.
                    // When the supplier side ends at status 5, the form is closed.
                    if (StorageApplication.Supplier != null && BaseObject.Equals(LocalConfiguration.Storage, StorageApplication.Supplier) && StorageApplication.Status.Value == 5) //Отменена отправителем
                    {
                        GEst.Processes.UI.CloseFormProcess.Run(this);
                    }
                }
                else
                {
                    MessageBox.Show("Не верный статус заявки отправка не возможна.", "Ошибка.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void FillButton_Click(object sender, EventArgs e)
        {
            Fill();
        }

        /// <summary>
        /// Saves first, then looks for any declared item that already has issued-goods rows,
        /// stopping at the first one found. If one exists the user must confirm before
        /// FillStorageApplicationProcess runs. The form is then reloaded so the server-filled rows
        /// appear.
        /// </summary>
        private void Fill()
        {
            if (SaveApplication())
            {
                bool haveIssuedGoods = false;
                foreach (BaseObject item in StorageApplication.StorageApplicationItemss)
                {
                    if (((STOR.Entities.STORAGE_APPLICATION_ITEMS)item).ApplicationIssuedGoodss.Count > 0)
                    {
                        haveIssuedGoods = true;
                        break;
                    }
                }

                if (haveIssuedGoods)
                {
                    if (MessageBox.Show(this, "Данные по выдаче были уже заполнены и они будут удалены.\n\rПродолжить?", "Заполнение заявки", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }
                Process process = new Process("FillStorageApplicationProcess", StorageApplication);
                process.Run();
                DoRefresh();
            }
        }

        /// <summary>
        /// Wired to IssuedGoodsDataGrid in the designer. The handler is removed before being added,
        /// so a reused editor never collects duplicate subscriptions; removing a handler that was
        /// never attached does nothing. Only PHARM.PACKAGE_TYPE editors get the package-type
        /// filter.
        /// </summary>
        private void InvoiceItemDataGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (IssuedGoodsDataGrid.EditingControl is VCLibLinkBox)
            {
                VCLibLinkBox vLB = (VCLibLinkBox)IssuedGoodsDataGrid.EditingControl;
                vLB.OnSelecting -= new EventHandler(this.packType_OnSelecting);
                if (vLB.Entity == "PHARM.PACKAGE_TYPE")
                {
                    vLB.OnSelecting += new EventHandler(this.packType_OnSelecting);
                }
            }
        }

        /// <summary>
        /// Restricts package types for an issued-goods row to those linked to its own Remains
        /// through STOR.REMAINS_LINK_PACKAGE_TYPE. The OwnerQueryLevel = 1 path correlates each
        /// link with the listed package type. The filter is rebuilt on every opening, so changing
        /// the row's Remains changes the choice.
        /// </summary>
        private void packType_OnSelecting(object sender, EventArgs e)
        {
            VCLibLinkBox vLB = (VCLibLinkBox)sender;
            STOR.Entities.APPLICATION_ISSUED_GOODS pos = (STOR.Entities.APPLICATION_ISSUED_GOODS)vLB.DataObject;

            vLB.PreferredFilter = null;
            vLB.HiddenFilter = null;

            Criteria rlpt_crt = new Criteria();


            CriterionExists existPT = new CriterionExists();
            existPT.EntityName = "STOR.REMAINS_LINK_PACKAGE_TYPE";

            Criteria pack_crt = new Criteria();
            pack_crt.Add(new Criterion(new Path(Entities.REMAINS_LINK_PACKAGE_TYPE.sipRemains), new BaseObjectOperand(pos.Remains)));
            pack_crt.Add(new Criterion(new Path(Entities.REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaPackageTypeID), new Path(PHARM.Entities.PACKAGE_TYPE.siaPackageTypeID) {OwnerQueryLevel = 1 }));
            existPT.Condition = pack_crt;

            rlpt_crt.Add(existPT);
            vLB.HiddenFilter = rlpt_crt;
        }

        /// <summary>
        /// Same detach-then-attach pattern as the issued-goods grid, for the three handlers the
        /// declared-items grid uses. All three are removed first, because one editor can serve both
        /// goods and package-type cells. Read-only editors are also disabled, since the handlers
        /// may otherwise be reached.
        /// </summary>
        private void ElementsDataGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (ElementsDataGrid.EditingControl is VCLibLinkBox)
            {
                VCLibLinkBox vLB = (VCLibLinkBox)ElementsDataGrid.EditingControl;
                if (vLB.ForceReadOnly)
                    vLB.Enabled = false;
                vLB.OnEdited -= new EventHandler(this.bOG_OnEdited);
                vLB.OnSelecting -= new EventHandler(this.bOG_OnSelecting);
                vLB.OnSelecting -= new EventHandler(this.pt_OnSelecting);
                // Goods cells get both the list filter and the edit hook that fills in a package
                // type; package-type cells get only their own filter.
                if (vLB.Entity == "PHARM.BILL_OF_GOODS")
                {
                    vLB.OnSelecting += new EventHandler(this.bOG_OnSelecting);
                    vLB.OnEdited += new EventHandler(this.bOG_OnEdited);
                }
                else if (vLB.Entity == "PHARM.PACKAGE_TYPE")
                {
                    vLB.OnSelecting += new EventHandler(this.pt_OnSelecting);
                }
            }
        }

        /// <summary>
        /// After goods are chosen, copies the goods' package type, reached through its unit-price
        /// product form, into DeclaredPackageType. The as-cast leaves the package type null when
        /// that path does not yield a PACKAGE_TYPE.
        /// </summary>
        private void bOG_OnEdited(object sender, EventArgs e)
        {
            STOR.Entities.STORAGE_APPLICATION_ITEMS pos = (STOR.Entities.STORAGE_APPLICATION_ITEMS)((VCLibLinkBox)sender).DataObject;
            pos.DeclaredPackageType = pos.DeclaredGoods.GetAttribute(new Path(PHARM.Entities.BILL_OF_GOODS.sipcUnitPrice, PHARM.Entities.PRODUCT_FORM.sipPackageType)) as PHARM.Entities.PACKAGE_TYPE;
        }

        /// <summary>
        /// Saves first so the report "StorageApplication" is generated from stored data; the first
        /// ReportResult returned is opened when it is not null.
        /// </summary>
        private void PrintButton_Click(object sender, EventArgs e)
        {
            if (SaveApplication())
            {
                ReportResult result = ((List<ReportResult>)Utils.GenerateReport(StorageApplication, "StorageApplication", true, false))[0];
                if (result != null)
                    VCLib.Client.Utils.OpenFile(result, false);

            }
        }

        /// <summary>
        /// Requires Date, Storage and Storage.IssuePlace, the attributes GetRequiredAttributes also
        /// fetches. The generated number is written straight into the object, the form is marked
        /// dirty so the number is saved, and only the number box is refreshed.
        /// </summary>
        private void GetNumberButton_Click(object sender, EventArgs e)
        {
            if (!StorageApplication.Date.IsNull && StorageApplication.Storage != null && StorageApplication.Storage.IssuePlace != null)
            {
                StorageApplication.Number.Value = Entities.GEN_NUMBERS.GetNumberName(StorageApplication).ToString();
                SetDirty();
                NumberDbcTextBox.RefreshData();
            }
            else
            {
                MessageBox.Show("Не указана дата, склад или место выдачи!", "Присвоение номера заявки", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens a list of applications of the same Storage and copies the first selected one into
        /// this new application. Payment type and supplier are copied, and one new item is appended
        /// per old item with only goods and declared amount copied. Existing items are kept: an old
        /// application with 3 items copied into one with 1 item gives 4 items.
        /// </summary>
        private void FillFromOldButton_Click(object sender, EventArgs e)
        {
            if (StorageApplication.IsNew)
            {
                GEst.Common.UI.StandardListFormParameters parameters = new GEst.Common.UI.StandardListFormParameters();
                parameters.Caption = "Заявки";
                parameters.Entity = "STOR.STORAGE_APPLICATION";

                Criteria crt = new Criteria();
                crt.Add(new Criterion(new Path(Entities.STORAGE_APPLICATION.sipStorage), new BaseObjectOperand(this.StorageApplication.Storage)));

                parameters.HiddenFilterLexem = crt;
                // These fetch paths are exactly what the copy loop below reads, so the selected
                // application arrives with its supplier, payment type and item goods loaded.
                parameters.FetchAttributes = new PathsCollection();
                parameters.FetchAttributes.Add(new Path(Entities.STORAGE_APPLICATION.sipSupplier, Entities.SUPPLIER.SSDisplayName));
                parameters.FetchAttributes.Add(new Path(Entities.STORAGE_APPLICATION.sipPaymentType, Entities.PAYMENT_TYPE.siaName));
                parameters.FetchAttributes.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, Entities.STORAGE_APPLICATION_ITEMS.siaDeclaredAmount));
                parameters.FetchAttributes.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, Entities.STORAGE_APPLICATION_ITEMS.sipDeclaredGoods, PHARM.Entities.BILL_OF_GOODS.SSDisplayName));
                parameters.FetchAttributes.Add(new Path(STOR.Entities.STORAGE_APPLICATION.sicStorageApplicationItemss, Entities.STORAGE_APPLICATION_ITEMS.sipDeclaredGoods, PHARM.Entities.BILL_OF_GOODS.sipCTrn));
                parameters.SaveListState = false;

                QueryResult result = GEst.Processes.UI.OpenListProcess.Run(parameters, true) as QueryResult;
                if (result != null && result.Count > 0)
                {
                    Entities.STORAGE_APPLICATION app = result[0] as STOR.Entities.STORAGE_APPLICATION;
                    // GetTheSame is keyed on the payment type's name and the supplier's display
                    // name, and targets this application's Apartment, so the copies belong with
                    // the object being edited rather than with the list result.
                    StorageApplication.PaymentType = app.PaymentType.GetTheSame<PAYMENT_TYPE>(new PathsCollection(PAYMENT_TYPE.siaName), StorageApplication.Apartment);
                    StorageApplication.Supplier = app.Supplier.GetTheSame<STORAGE>(new PathsCollection(BaseObject.SSDisplayName), StorageApplication.Apartment);

                    // Goods are matched on display name plus the CTrn link, the two goods
                    // attributes added to the fetch paths above.
                    PathsCollection atrs = new PathsCollection();
                    atrs.Add(new Path(BaseObject.SSDisplayName));
                    atrs.Add(new Path(PHARM.Entities.BILL_OF_GOODS.sipCTrn));
                    foreach (STORAGE_APPLICATION_ITEMS pos in app.StorageApplicationItemss)
                    {
                        STORAGE_APPLICATION_ITEMS item = (STORAGE_APPLICATION_ITEMS)StorageApplication.StorageApplicationItemss.AddNewChild();
                        item.DeclaredGoods = pos.DeclaredGoods.GetTheSame<PHARM.Entities.BILL_OF_GOODS>(atrs, item.Apartment);
                        item.DeclaredAmount.Value = pos.DeclaredAmount.Value;
                    } 
                    SetDirty();
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// A declared item cannot be added before a payment type is chosen; bOG_OnSelecting needs
        /// it to build its remains filter.
        /// </summary>
        private void ElementsDataGrid_OnAdd(object sender, DbcListViewCancelEventArgs e)
        {
            if (StorageApplication.PaymentType == null)
            {
                MessageBox.Show("Не выбран тип оплаты!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Returns true when there is nothing to save or the save succeeded. It returns false when
        /// the user declines or DoSave fails, and every calling action then stops. Changes are seen
        /// either through IsModified(true) on the application or through _IsDirty, which is how the
        /// SetDirty calls after in-memory edits are picked up.
        /// </summary>
        private bool SaveApplication()
        {
            if (StorageApplication.IsModified(true) || this._IsDirty)
            {
                if (MessageBox.Show(this, "Необходимо сохранить изменения.\n\rСохранить данные?", "Сохранение", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (!DoSave())
                        return false;
                }
                else { return false; }
            }
            return true;
        }

        /// <summary>
        /// Runs CreateInvoiceFromApplication on the saved application, then always shows the
        /// success message and closes the form; the process output is not inspected.
        /// </summary>
        private void ExectButton_Click(object sender, EventArgs e)
        {
            if (SaveApplication())
            {
                Process process = new Process("CreateInvoiceFromApplication", StorageApplication);
                process.Run();
                MessageBox.Show("Накладные создались!", "Создание накладных", MessageBoxButtons.OK, MessageBoxIcon.Information);
                GEst.Processes.UI.CloseFormProcess.Run(this);
            }
        }

        /// <summary>
        /// Lets the user pick marked remains for the selected issued-goods row, which must itself
        /// come from a remains row with a GTIN serial number. The picker allows several rows and
        /// lists remains at the supplier under the application's payment type that match the row's
        /// remains on goods, invoice, contract, package type, series, lot, expiration, comment,
        /// price and quantity in package. Nothing is saved here: new elements stay in memory until
        /// the form is saved.
        /// </summary>
        private void SgtinButton_Click(object sender, EventArgs e)
        {
            STOR.Entities.APPLICATION_ISSUED_GOODS selectedItem = IssuedGoodsDataGrid.SelectedObject as STOR.Entities.APPLICATION_ISSUED_GOODS;
            if (selectedItem != null)
            {
                if (!string.IsNullOrEmpty(selectedItem.Remains.GTINSerialNumber.Value))
                {
                    GEst.Common.UI.StandardListFormParameters parameters = new GEst.Common.UI.StandardListFormParameters();
                    parameters.Caption = "Остатки";
                    parameters.Entity = "STOR.REMAINS";
                    parameters.MultiSelect = true;

                    LexemList lst = new LexemList();
                    // The IDs of remains already attached to this row are excluded, so a row with
                    // two elements produces a NotInList of those two IDs; with none, no exclusion
                    // criterion is added.
                    foreach (BaseObject BL in selectedItem.ApplicationIssuedGoodsElementss)
                    {
                        STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS item = (STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS)BL;
                        lst.Add(new ConstOperand(item.Remains.RemainsID.Value));
                    }
                    Criteria crt = new Criteria();
                    if(lst.Count > 0)
                    {
                        crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaRemainsID), lst, CriterionOperator.NotInList, true));
                    }
                    // As in the other pickers, remains with Amount 0 still pass.
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterOrEqual));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipStorage), new BaseObjectOperand(StorageApplication.Supplier)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipPaymentType), new BaseObjectOperand(StorageApplication.PaymentType)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipBillOfGoods), new BaseObjectOperand(selectedItem.Remains.BillOfGoods)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(selectedItem.Remains.StorageInvoiceAdd)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipSupplierContractAbr), new BaseObjectOperand(selectedItem.Remains.SupplierContractAbr)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipPackageType), new BaseObjectOperand(selectedItem.Remains.PackageType)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaSeries), new ConstOperand(selectedItem.Remains.Series.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaLotNumber), new ConstOperand(selectedItem.Remains.LotNumber.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaExpirationDate), new ConstOperand(selectedItem.Remains.ExpirationDate.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaComment), new ConstOperand(selectedItem.Remains.Comment.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaPrice), new ConstOperand(selectedItem.Remains.Price.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaQuantityInPackage), new ConstOperand(selectedItem.Remains.QuantityInPackage.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaGTINSerialNumber), new ConstOperand(string.Empty), true));
                    parameters.HiddenFilterLexem = crt;
                    parameters.FetchAttributes = new PathsCollection();
                    parameters.FetchAttributes.Add(new Path(STOR.Entities.REMAINS.siaGTINSerialNumber));
                    parameters.FetchAttributes.Add(new Path(STOR.Entities.REMAINS.sipShippingContainer, STOR.Entities.SHIPPING_CONTAINER.siaSSCC));
                    parameters.SaveListState = false;
                    QueryResult Result = GEst.Processes.UI.OpenListProcess.Run(parameters, true) as QueryResult;
                    // Each chosen REMAINS becomes a new element; only the mark grid is refreshed,
                    // and SetDirty makes the next SaveApplication ask to save.
                    if (Result != null)
                    {
                        foreach (STOR.Entities.REMAINS item in Result)
                        {
                            STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS element = (STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS)selectedItem.ApplicationIssuedGoodsElementss.AddNewChild();
                            element.Remains = item;
                        }
                        SetDirty();
                        MarkItemsDataGridView.RefreshData();
                    }
                }
                else
                {
                    MessageBox.Show("Элемент не маркирован, добавление маркированных остатков запрещено!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Saves first, because the additions are made on the server by
        /// FillStorageApplicationFromSSCCProcess for the selected issued-goods row. Then lists
        /// shipping containers that hold a matching remains line and sends their IDs as ListSscc.
        /// DoRefresh afterwards brings the new elements in.
        /// </summary>
        private void SsccButton_Click(object sender, EventArgs e)
        {
            if (SaveApplication())
            {
                STOR.Entities.APPLICATION_ISSUED_GOODS selectedItem = IssuedGoodsDataGrid.SelectedObject as STOR.Entities.APPLICATION_ISSUED_GOODS;
                if (selectedItem != null)
                {
                    if (!string.IsNullOrEmpty(selectedItem.Remains.GTINSerialNumber.Value))
                    {
                        GEst.Common.UI.StandardListFormParameters parameters = new GEst.Common.UI.StandardListFormParameters();
                        parameters.Caption = "Транспортная упаковка";
                        parameters.Entity = "STOR.SHIPPING_CONTAINER";

                        Criteria crt = new Criteria();
                        // The containers must have DisbandDocument set and belong to a
                        // STOR.STORAGE_INVOICE_ADD invoice in state choice 1. That invoice must be
                        // at the Supplier storage with the application's payment type.
                        crt.Add(new Criterion(new Path(Entities.SHIPPING_CONTAINER.siaDisbandDocument), new ConstOperand(true)));
                        crt.Add(new Criterion(new Path(Entities.SHIPPING_CONTAINER.sipStorageInvoice, BaseObject.SSObjectTypeID), new ConstOperand("STOR.STORAGE_INVOICE_ADD"), CriterionOperator.In));
                        crt.Add(new Criterion(new Path(Entities.SHIPPING_CONTAINER.sipStorageInvoice, Entities.STORAGE_INVOICE.sichState), new ChoiceOperand(1, "STOR.STORAGE_INVOICE", "State")));
                        crt.Add(new Criterion(new Path(Entities.SHIPPING_CONTAINER.sipStorageInvoice, Entities.STORAGE_INVOICE.sipStorage), new BaseObjectOperand(StorageApplication.Supplier)));
                        crt.Add(new Criterion(new Path(Entities.SHIPPING_CONTAINER.sipStorageInvoice, Entities.STORAGE_INVOICE.sipPaymentType), new BaseObjectOperand(StorageApplication.PaymentType)));

                        //подзапрос
                        Criteria inv_item_crt = new Criteria();
                        // The subquery finds invoice items whose SSCC is the listed container
                        // (correlated through OwnerQueryLevel = 1) and whose remains match the
                        // selected row's remains attribute by attribute, as in SgtinButton_Click.
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipSSCC, Entities.SHIPPING_CONTAINER.siaShippingContainerID), new Path(Entities.SHIPPING_CONTAINER.siaShippingContainerID) { OwnerQueryLevel = 1 }));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.sipBillOfGoods), new BaseObjectOperand(selectedItem.Remains.BillOfGoods)));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(selectedItem.Remains.StorageInvoiceAdd)));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.sipSupplierContractAbr), new BaseObjectOperand(selectedItem.Remains.SupplierContractAbr)));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.sipPackageType), new BaseObjectOperand(selectedItem.Remains.PackageType)));

                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.siaSeries), new ConstOperand(selectedItem.Remains.Series.Value)));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.siaLotNumber), new ConstOperand(selectedItem.Remains.LotNumber.Value)));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.siaExpirationDate), new ConstOperand(selectedItem.Remains.ExpirationDate.Value)));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.siaComment), new ConstOperand(selectedItem.Remains.Comment.Value)));

                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.siaPrice), new ConstOperand(selectedItem.Remains.Price.Value)));
                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.siaQuantityInPackage), new ConstOperand(selectedItem.Remains.QuantityInPackage.Value)));

                        inv_item_crt.Add(new Criterion(new Path(Entities.INVOICE_ITEM.sipRemains, Entities.REMAINS.siaGTINSerialNumber), new ConstOperand(string.Empty), true));

                        CriterionExists existItemInv = new CriterionExists();
                        existItemInv.EntityName = "STOR.INVOICE_ITEM";
                        existItemInv.Condition = inv_item_crt;

                        crt.Add(existItemInv);
                        parameters.HiddenFilterLexem = crt;
                        parameters.SaveListState = false;

                        LexemList ssccs = new LexemList();

                        // The list process can return a QueryResult for several rows or one
                        // container object, and both shapes are collected as IDs; a null result
                        // leaves the list empty, so no process runs.
                        object result = GEst.Processes.UI.OpenListProcess.Run(parameters, true);
                        if (result != null)
                        {
                            QueryResult resultCol = result as QueryResult;
                            if (resultCol != null)
                            {
                                foreach (Entities.SHIPPING_CONTAINER item in resultCol)
                                {
                                    ssccs.Add(new ConstOperand(item.ShippingContainerID.Value));
                                }
                            }
                            else
                            {
                                Entities.SHIPPING_CONTAINER item = (Entities.SHIPPING_CONTAINER)result;
                                ssccs.Add(new ConstOperand(item.ShippingContainerID.Value));
                            }
                        }
                        if (ssccs.Count > 0)
                        {
                            Process process = new Process("FillStorageApplicationFromSSCCProcess", selectedItem);
                            process.SetParameterValue("ListSscc", ssccs);
                            // The process is run only for its side effects; the form reloads with
                            // DoRefresh instead of reading a return value.
                            process.NeedReturn = false;
                            process.Run();

                            DoRefresh();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Элемент не маркирован, добавление маркированных остатков запрещено!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Debounces scanner input. Each character restarts the 500 ms timer, so a scan typed in
        /// quickly fires one Tick 500 ms after its last character. Typing with no issued-goods row
        /// selected, or with scanner mode off, starts no timer.
        /// </summary>
        private void MarkTextBox_TextChanged(object sender, EventArgs e)
        {
            if (IssuedGoodsDataGrid.SelectedObject is STOR.Entities.APPLICATION_ISSUED_GOODS && ScannerCheckBox.Checked)
            {
                MarkCodeTimer.Stop();
                MarkCodeTimer.Start();
            }
        }

        /// <summary>
        /// Resolves one typed or scanned mark code to a single remains row and attaches it to the
        /// selected issued-goods row. The code is split by STORAGE_INVOICE.GetParametrs using the
        /// scanner flag, and the result keys "error", "sgtin" and "markCode" are read. The row must
        /// itself come from marked remains.
        /// </summary>
        private void ADDButton_Click(object sender, EventArgs e)
        {
            STOR.Entities.APPLICATION_ISSUED_GOODS selectedItem = IssuedGoodsDataGrid.SelectedObject as STOR.Entities.APPLICATION_ISSUED_GOODS;
            if (selectedItem != null)
            {
                if (!string.IsNullOrEmpty(selectedItem.Remains.GTINSerialNumber.Value))
                {
                    string code = MarkTextBox.Text;
                    // The box is cleared before parsing so the next scan starts fresh. In scanner
                    // mode this raises TextChanged and restarts the timer, but the resulting Tick
                    // sees empty text and does nothing.
                    MarkTextBox.Text = string.Empty;
                    Dictionary<string, string> res = STOR.Entities.STORAGE_INVOICE.GetParametrs(code, ScannerCheckBox.Checked);
                    if (!string.IsNullOrEmpty(res["error"]))
                    {
                        MessageBox.Show(res["error"], "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Remains already attached to the row are excluded, so scanning the same code
                    // twice finds nothing and shows the not-found message.
                    LexemList lst = new LexemList();
                    foreach (BaseObject BL in selectedItem.ApplicationIssuedGoodsElementss)
                    {
                        STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS item = (STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS)BL;
                        lst.Add(new ConstOperand(item.Remains.RemainsID.Value));
                    }
                    Criteria crt = new Criteria();
                    if(lst.Count > 0)
                    {
                        crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaRemainsID), lst, CriterionOperator.NotInList, true));
                    }
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterOrEqual));

                    // The remains must carry exactly the GTIN serial number parsed from the code.
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaGTINSerialNumber), new ConstOperand(res["sgtin"])));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipStorage), new BaseObjectOperand(StorageApplication.Supplier)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipPaymentType), new BaseObjectOperand(StorageApplication.PaymentType)));
                    // Goods are matched by the CMnn of the row's CTrn when one exists, otherwise
                    // by the CTrn itself. This is looser than the Sgtin picker, which demands the
                    // same BillOfGoods.
                    if (selectedItem.Remains.BillOfGoods.CTrn.CMnn != null)
                    {
                        crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipCTrn, PHARM.Entities.C_TRN.sipCMnn), new BaseObjectOperand(selectedItem.Remains.BillOfGoods.CTrn.CMnn)));
                    }
                    else
                    { 
                        crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipCTrn), new BaseObjectOperand(selectedItem.Remains.BillOfGoods.CTrn)));
                    }
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(selectedItem.Remains.StorageInvoiceAdd)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipSupplierContractAbr), new BaseObjectOperand(selectedItem.Remains.SupplierContractAbr)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.sipPackageType), new BaseObjectOperand(selectedItem.Remains.PackageType)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaSeries), new ConstOperand(selectedItem.Remains.Series.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaLotNumber), new ConstOperand(selectedItem.Remains.LotNumber.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaExpirationDate), new ConstOperand(selectedItem.Remains.ExpirationDate.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaComment), new ConstOperand(selectedItem.Remains.Comment.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaPrice), new ConstOperand(selectedItem.Remains.Price.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaQuantityInPackage), new ConstOperand(selectedItem.Remains.QuantityInPackage.Value)));
                    crt.Add(new Criterion(new Path(STOR.Entities.REMAINS.siaGTINSerialNumber), new ConstOperand(string.Empty), true));

                    // Top = 1 takes a single match; the return attributes are the GTIN and
                    // container SSCC that the mark grid displays.
                    Query qr = new Query("STOR.REMAINS", crt);
                    qr.Top = 1;
                    PathsCollection rAttrs = new PathsCollection();
                    rAttrs.Add(new Path(Entities.REMAINS.siaGTINSerialNumber));
                    rAttrs.Add(new Path(Entities.REMAINS.sipShippingContainer, Entities.SHIPPING_CONTAINER.siaSSCC));
                    qr.ReturnAttributes = rAttrs;




                    QueryResult Result = qr.Run();
                    if (Result.Count > 0)
                    {
                        // The matched remains becomes a new element whose Barcode holds the full
                        // parsed mark code, not only the GTIN serial; the change stays in memory
                        // until saved.
                        STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS element = (STOR.Entities.APPLICATION_ISSUED_GOODS_ELEMENTS)selectedItem.ApplicationIssuedGoodsElementss.AddNewChild();
                        element.Remains = (STOR.Entities.REMAINS)Result[0];
                        element.Barcode.Value = res["markCode"];

                        SetDirty();
                        MarkItemsDataGridView.RefreshData();
                    }
                    else
                    {
                        MessageBox.Show("Остаток не найден или уже был добввлен!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Элемент не маркирован, добавление маркированных остатков запрещено!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Keeps the manual add button enabled only while scanner mode is off, matching the rule
        /// RefreshData applies.
        /// </summary>
        private void ScannerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ADDButton.Enabled = !ScannerCheckBox.Checked;
        }

        /// <summary>
        /// Stops first so the timer fires once per burst of input, then submits the code through
        /// the same path as the add button, but only when text remains.
        /// </summary>
        private void MarkCodeTimer_Tick(object sender, EventArgs e)
        {
            MarkCodeTimer.Stop();
            if (!string.IsNullOrEmpty(MarkTextBox.Text))
            {
                ADDButton_Click(sender, new EventArgs());
            }
        }
    }
}
