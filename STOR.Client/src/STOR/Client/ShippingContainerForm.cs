/*
 * Editing form for one shipping container (SHIPPING_CONTAINER). CustomInitControls binds each
 * control to a container attribute and sets up the contract-element picker and the list of mark
 * messages. GetRequiredAttributes makes sure the invoice, product and child-container data read by
 * the handlers is loaded. RefreshData sets read-only mode from the invoice state, fills the MDLP
 * info box and counts containers and SGTINs on its first call. Picking a contract element copies
 * its product, price, contract and contract abr into the container. Each picker's selecting
 * handler rebuilds its hidden filter from the container's current contract fields, and the menu
 * items and the fill link run named processes against the selected message or the container.
 */
using System;
using System.Text;
using System.Windows.Forms;
using GEst;
using GEst.UI;
using GEst.Common;
using GEst.Expression;
using STOR.Entities;
using GEst.UI.Common;
using VCLib.Common;

namespace STOR.Client
{
    public partial class ShippingContainerForm : STORDataForm
    {
        #region Свойства

        // Связанный объект
        private SHIPPING_CONTAINER ShippingContainer
        {
            // Hard cast of the bound object, so a bound object of another type throws here. Every
            // handler below dereferences the result without a null check, so they assume a
            // container is bound.
            get
            {
                return (SHIPPING_CONTAINER)DataObjectAtPath;
            }
        }

        #endregion

        #region Конструктор

        public ShippingContainerForm()
        {
            // Only creates the controls and wires their events. Data bindings are set later in
            // CustomInitControls.
            InitializeComponent();
        }

        #endregion

        #region Инициализация

        /// <summary>
        /// Пользовательская инициализация окна. Вызывается после родительской
        /// инициализации, но до установки атрибута readOnly.
        /// </summary>
        protected override void CustomInitControls()
        {
            // Entity is set before the fetch attributes. The paths below are loaded with each
            // candidate element, so ElementsLinkBox_OnEdited can copy the element's bill of goods,
            // price, contract and contract abr.
            ElementsLinkBox.Entity = "STOR.CONTRACT_ELEMENTS";
            ElementsLinkBox.FetchAttributes = new PathsCollection();
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipPackageType));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.siaPrice));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sichVAT));
            // The sipcUnitPrice and sipcWriteOff branches each reach the package type name of a
            // product form. The two paths after them reach its ordinal number.
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcUnitPrice, PHARM.Entities.PRODUCT_FORM.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcWriteOff, PHARM.Entities.PRODUCT_FORM.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcUnitPrice, PHARM.Entities.PRODUCT_FORM.siaOrdinalNumber));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcWriteOff, PHARM.Entities.PRODUCT_FORM.siaOrdinalNumber));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaDoseView));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficient));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficientType));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sicProductForms, PHARM.Entities.PRODUCT_FORM.siaWriteOff));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaCDisplayName));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipCTrn, PHARM.Entities.C_TRN.sichProductType));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier));
            ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode));            
            // Text typed in the picker is matched against the bill of goods display name.
            ElementsLinkBox.SetSearchPath(new PathsList(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaCDisplayName)));

            // Each control follows the same pair: SetDataPath ties it to a container attribute,
            // then Connect registers it with the form.
            SSCCDbcTextBox.SetDataPath(SHIPPING_CONTAINER.siaSSCC);
            this.Connect(SSCCDbcTextBox);
                        
            OrdNumberNumBox.SetDataPath(SHIPPING_CONTAINER.siaOrdinalNumber);
            this.Connect(OrdNumberNumBox);

            SSCC_ParentVCLibLinkBox.SetDataPath(SHIPPING_CONTAINER.sipSSCC_Parent);
            this.Connect(SSCC_ParentVCLibLinkBox);

            // Child containers. The same collection is required in GetRequiredAttributes, because
            // FillCountControls counts it.
            ShippingContainersDbcListView2.SetDataPath(new Path(SHIPPING_CONTAINER.sicShippingContainers));
            this.Connect(ShippingContainersDbcListView2);

            PriceSTORNumBox.SetDataPath(SHIPPING_CONTAINER.siaPrice);
            this.Connect(PriceSTORNumBox);

            Vat_ValueSTORNumBox.SetDataPath(SHIPPING_CONTAINER.siaVat_Value);
            this.Connect(Vat_ValueSTORNumBox);

            SerialTextBox.SetDataPath(SHIPPING_CONTAINER.siaSerial);
            this.Connect(SerialTextBox);

            LotNumberNumBox.SetDataPath(SHIPPING_CONTAINER.siaLotNumber);
            this.Connect(LotNumberNumBox);

            CommetTextBox.SetDataPath(SHIPPING_CONTAINER.siaComment);
            this.Connect(CommetTextBox);

            AbrDbcLinkBox.SetDataPath(SHIPPING_CONTAINER.sipSupplierContractAbr);
            this.Connect(AbrDbcLinkBox);

            ExpirationDateVCLibDateBox.SetDataPath(SHIPPING_CONTAINER.siaExpirationDate);
            this.Connect(ExpirationDateVCLibDateBox);

            ContractVCLibLinkBox.SetDataPath(SHIPPING_CONTAINER.sipSupplierContract);
            this.Connect(ContractVCLibLinkBox);

            BillOfGoodsVCLibLinkBox.SetDataPath(SHIPPING_CONTAINER.sipBillOfGoods);
            this.Connect(BillOfGoodsVCLibLinkBox);

            RecursiveCheckBox.SetDataPath(SHIPPING_CONTAINER.siaRecursive);
            this.Connect(RecursiveCheckBox);

            VATDbcComboBoxTbl.SetDataPath(SHIPPING_CONTAINER.sichVAT);
            this.Connect(VATDbcComboBoxTbl);

            // The order of these attribute paths must match the order of the eight column headers
            // added to MarkDocsListView in InitializeComponent. That order is creation date, send
            // date, status, schema, MDLP status, error, message type and MDLP id.
            MarkDocsListView.SetDataPath(new Path(SHIPPING_CONTAINER.sicMarkMessages));
            PathsList Attributes = new PathsList();
            Attributes.Add(new Path(MARK_MESSAGE.siaCreateDate));
            Attributes.Add(new Path(MARK_MESSAGE.siaSendDateTime));
            Attributes.Add(new Path(MARK_MESSAGE.sichStatus));
            Attributes.Add(new Path(MARK_MESSAGE.sipSchema, BaseObject.SSDisplayName));
            Attributes.Add(new Path(MARK_MESSAGE.sichMarkStatus));
            Attributes.Add(new Path(MARK_MESSAGE.siaTiketError));
            Attributes.Add(new Path(MARK_MESSAGE.sichMessageType));
            Attributes.Add(new Path(MARK_MESSAGE.siaIdDoc));
            MarkDocsListView.SmallImageList = null;
            MarkDocsListView.Attributes = Attributes;
            // Rows are ordered by the message creation date.
            MarkDocsListView.ListViewItemSorter = new VCLibListViewComparer(new OrderBy(new Path(MARK_MESSAGE.siaCreateDate), false));
            this.Connect(MarkDocsListView);
        }


        /// <summary>
        /// Коллекция атрибутов, которые должны быть точно сформированы в редактируемом объекте
        /// </summary>
        /// <param name="context">Контекст, в котором был вызван метод. UIControl - метод
        /// вызван из иерархии контролов, Filter - требуется доформировать поля, входящие в условия объектных
        /// фильтров запроса Result - требуются поля, входящие в результатирующие запроса.</param>
        /// <returns>Коллекция атрибутов</returns>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Вызываем родительскую реализацию
            PathsCollection reqAttr = base.GetRequiredAttributes(context);

            // Добавляем требуемый атрибут
            reqAttr.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sichState));
            // The storage and the payment type are passed to ContractClientModule when the element
            // and contract pickers build their filters. The invoice state added just above drives
            // ForceReadOnly in RefreshData.
            reqAttr.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sipStorage));
            reqAttr.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sipPaymentType));
            // RefreshData reads this link to decide whether the fill link is shown.
            reqAttr.Add(new Path(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage));
            // A non-null product code shows the MDLP info box, and the product name is printed in
            // it.
            reqAttr.Add(new Path(SHIPPING_CONTAINER.siaProductCode));
            reqAttr.Add(new Path(SHIPPING_CONTAINER.siaProductName));
            // Counted by FillCountControls on the first refresh.
            reqAttr.Add(new Path(SHIPPING_CONTAINER.sicShippingContainers));
            
            return reqAttr;
        }

        #endregion

        #region Отображение данных
        /// <summary>
        /// Makes FillCountControls run only on the first RefreshData of this form instance. Later
        /// refreshes leave both count boxes as they were.
        /// </summary>
        private bool fistRefresh = true;
        
        public override void RefreshData()
        {
            // The link is visible only if the mark module is loaded, FillSgtins is on and the
            // container has an info mark message. The && chain stops at the first false test.
            FillFromMdlpLinkLabe.Visible = MarkClientModule.IsLoaded() && MarkClientModule.FillSgtins &&
                ShippingContainer.GetAttribute(SHIPPING_CONTAINER.sipInfoSSCCMarkMessage) != null;
                                    
            // An invoice state of 1 makes the whole form read-only. For example, with state 1
            // ForceReadOnly becomes true, which disables the element picker and the fill link.
            // This is set before base.RefreshData runs.
            ForceReadOnly = ShippingContainer.StorageInvoice.State.Value == 1;

            ElementsLinkBox.Enabled = !ForceReadOnly;
            FillFromMdlpLinkLabe.Enabled = !ForceReadOnly;            

            // The label and the box appear together only when a product code exists. The box then
            // holds two lines: the name, then the code.
            InfoMdlpLabel.Visible = !ShippingContainer.ProductCode.IsNull;
            InfoMdlpTextBox.Visible = !ShippingContainer.ProductCode.IsNull;
            if (InfoMdlpTextBox.Visible)
            {
                StringBuilder Info = new StringBuilder();
                Info.AppendLine("Наименование - " + ShippingContainer.ProductName.Value);
                Info.AppendLine("Код - " + ShippingContainer.ProductCode.Value);
                InfoMdlpTextBox.Text = Info.ToString();
            }
                        
            if (fistRefresh)
            {
                fistRefresh = false;
                FillCountControls();
            }

            // The base refresh runs last, after read-only mode and visibility have been set.
            base.RefreshData();
        }       
        #endregion                

        private void OpenDocToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The as-cast returns null when no row is selected, so the menu item then does
            // nothing.
            MARK_MESSAGE MarkMessage = MarkDocsListView.SelectedObject as MARK_MESSAGE;
            if (MarkMessage != null)
            {
                // Runs the named process with the selected message as its object.
                Process Process = new Process("OpenDocumentProcess", MarkMessage);
                Process.Run();
            }
        }

        private void GetStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MARK_MESSAGE MarkMessage = MarkDocsListView.SelectedObject as MARK_MESSAGE;
            if (MarkMessage != null)
            {
                Process Process = new Process("GetStatusDocument", MarkMessage);
                // The client id comes from the local storage configuration and is passed as a
                // string.
                Process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
                Process.Run();
            }
        }

        private void GetTiketToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MARK_MESSAGE MarkMessage = MarkDocsListView.SelectedObject as MARK_MESSAGE;
            if (MarkMessage != null)
            {
                // Same pattern as the status item, but runs the GetTicket process.
                Process Process = new Process("GetTicket", MarkMessage);
                Process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
                Process.Run();
            }
        }

        private void ElementsLinkBox_OnEdited(object sender, EventArgs e)
        {
            // Clearing the picker leaves the container's values unchanged.
            if (ElementsLinkBox.SelectedObject != null)
            {
                CONTRACT_ELEMENTS ContractElements = ElementsLinkBox.SelectedObject as CONTRACT_ELEMENTS;
                // These four values are copied from the chosen element. Each matching control is
                // then refreshed on its own, so the new values show without a full form refresh.
                ShippingContainer.BillOfGoods = ContractElements.BillOfGoods;
                ShippingContainer.Price.Value = ContractElements.Price.Value;
                ShippingContainer.SupplierContractAbr = ContractElements.SupplierContractAbr;
                ShippingContainer.SupplierContract = ContractElements.SupplierContract;
                BillOfGoodsVCLibLinkBox.RefreshData();
                PriceSTORNumBox.RefreshData();
                AbrDbcLinkBox.RefreshData();
                ContractVCLibLinkBox.RefreshData();
            }
        }

        private void ElementsLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // Rebuilt every time the picker opens, so it follows the current contract fields. The
            // base filter depends on the invoice and its storage. Example: with a contract set and
            // no abr, the filter gains the contract-id criterion plus the element's own criteria.
            Criteria criteria = ContractClientModule.GetFilterForCE(ShippingContainer.StorageInvoice, ShippingContainer.StorageInvoice.Storage);
            if (ShippingContainer.SupplierContract != null)
            {
                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.siaSupplierContractID),
                   new ConstOperand(ShippingContainer.SupplierContract.SupplierContractID.Value)));
            }
            // A set contract abr narrows the candidates further, to elements with that same abr.
            if (ShippingContainer.SupplierContractAbr != null)
            {
                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr),
                   new BaseObjectOperand(ShippingContainer.SupplierContractAbr)));
            }

            // CONTRACT_ELEMENTS.GetCriteria is added in every case, whether or not the contract
            // fields are set.
            criteria.Add(CONTRACT_ELEMENTS.GetCriteria());

            ElementsLinkBox.HiddenFilter = criteria;
        }

        private void ContractVCLibLinkBox_OnEdited(object sender, EventArgs e)
        {
            // After a contract change, the chosen element and bill of goods are cleared. Only the
            // product box is refreshed to show the empty value.
            ElementsLinkBox.SelectedObject = null;
            ShippingContainer.BillOfGoods = null;
            BillOfGoodsVCLibLinkBox.RefreshData();
        }

        private void ContractVCLibLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // The filter depends on the invoice, its payment type, the current bill of goods and
            // the abr. Changing the product first therefore narrows the contracts offered.
            Criteria criteria = ContractClientModule.GetFilter(this.GetSchemaComponent(), ShippingContainer.StorageInvoice, ShippingContainer.StorageInvoice.PaymentType,
                ShippingContainer.BillOfGoods, ShippingContainer.SupplierContractAbr, true);
            ContractVCLibLinkBox.HiddenFilter = criteria;
        }



        /// <summary>
        /// With a contract set, only products that appear in some element of that contract can be
        /// picked. The EXISTS subquery matches the element's product id against the outer product,
        /// which is what OwnerQueryLevel = 1 refers to. With no contract set, no hidden filter is
        /// applied.
        /// </summary>
        private void BillOfGoodsVCLibLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // Reset first, so a filter built for an earlier contract does not stay once the
            // contract is cleared.
            BillOfGoodsVCLibLinkBox.HiddenFilter = null;
            if (ShippingContainer.SupplierContract != null)
            {
                CriterionExists criterionExists = new CriterionExists();
                criterionExists.EntityName = "STOR.CONTRACT_ELEMENTS";
                Criteria criteria = new Criteria();
                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract),
                    new BaseObjectOperand(ShippingContainer.SupplierContract)));
                // OwnerQueryLevel = 1 makes the right-hand path refer to the bill of goods row
                // being offered in the picker, not to the subquery's element.
                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaBillOfGoodsID),
                                    new Path(PHARM.Entities.BILL_OF_GOODS.siaBillOfGoodsID) { OwnerQueryLevel = 1 }));
                criterionExists.Condition = criteria;
                BillOfGoodsVCLibLinkBox.HiddenFilter = criterionExists;
            }
        }

        private void FillCountControls()
        {
            // Number of direct child containers in the loaded collection.
            SSCCCountTextBox.Text = ShippingContainer.ShippingContainers.Count.ToString();

            // Counts the STOR.INVOICE_ITEM rows that belong to this container's invoice and whose
            // SSCC is this container.
            QueryValue queryValue = new QueryValue();
            queryValue.EntityName = "STOR.INVOICE_ITEM";
            Criteria criteria = new Criteria();
            criteria.Add(new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice),
                new BaseObjectOperand(ShippingContainer.StorageInvoice)));
            criteria.Add(new Criterion(new Path(INVOICE_ITEM.sipSSCC),
                new BaseObjectOperand(ShippingContainer)));
            queryValue.Condition = criteria;
            queryValue.Value = new Count();

            QueryValueResult result = queryValue.Run();

            // The single count sits in the first row and first column. For example, 12 matching
            // items display as "12".
            SgtinsTextBox.Text = result[0][0].ToString();
        }

        private void PriceSTORNumBox_OnEdited(object sender, EventArgs e)
        {
            // Both the price and the VAT value boxes are wired to this handler in
            // InitializeComponent. An edit to either one refreshes the VAT combo box.
            VATDbcComboBoxTbl.RefreshData();
        }

        private void FillFromMdlpLinkLabe_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Unsaved container or form changes must be saved before the process runs. Answering
            // No, or a failed save, cancels the action.
            if (ShippingContainer.IsModified(true) || _IsDirty)
            {
                if (MessageBox.Show(this, "Необходимо сохранить изменения.\n\rСохранить данные?", "Обработка данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (!DoSave()) return;
                }
                else return; 
            }
            
            // Runs without waiting for a return value. DoRefresh then reloads the form.
            Process Process = new Process("FillSsccInfoFromMdlpProcess", ShippingContainer);
            Process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
            Process.NeedReturn = false;
            Process.Run();
            DoRefresh();                        
        }
    }
}
