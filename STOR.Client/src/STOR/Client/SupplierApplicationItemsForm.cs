/*
 * Binds one SUPPLIER_APPLICATION_ITEMS row to a two-tab editor and keeps the contract, contract
 * item and goods consistent with one another. CustomInitControls gives each bound box its data
 * path, and GetRequiredAttributes lists what the row must load. Edits cascade downward through the
 * handlers: a new SupplierContractAbr clears the contract, and a new contract clears the item and
 * goods. Picking an item copies its values into the row, and FillFields then derives the package
 * type and redraws. The OnSelecting handlers rebuild the list filters from the row's current
 * contract and SupplierContractAbr each time a list opens.
 */
using System;
using System.Windows.Forms;

using GEst;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using GEst.Processes.UI;

using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Edits one SUPPLIER_APPLICATION_ITEMS row. Changing the funding source or the contract clears
    /// the contract item and the goods that depend on it, and picking a contract item copies its
    /// goods, price, funding source and VAT into the row.
    /// </summary>
    public class SupplierApplicationItemsForm : STOR.Client.STORDataForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.LinkLabel ContractLinkLabel;
        private GEst.UI.VCLibLinkBox AbrDbcLinkBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button GKFillButton;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Never given a data path, so the chosen contract item is not stored on the row. It serves
        /// only as a picker whose selection is copied into the row by ElementsLinkBox_OnEdited.
        /// </summary>
        private GEst.UI.LinkBox ElementsLinkBox;
        private GEst.UI.STORNumBox AmountSTORNumBox;
        private GEst.UI.STORNumBox PriceSTORNumBox;
        private GEst.UI.STORNumBox SumSTORNumBox;
        private GEst.UI.VCLibLinkBox ContractVCLibLinkBox;
        private GEst.UI.VCLibLinkBox ProductFormLinkBox;
        private System.Windows.Forms.Label AmountLabel;
        private GEst.UI.VCLibLinkBox BillOfGoodsVCLibLinkBox;
        private System.Windows.Forms.Label PriceLabel;
        private System.Windows.Forms.Label NomenclLabel;
        private System.Windows.Forms.Label SumLabel;
        private System.Windows.Forms.Label MeasurementsLabel;
        private GEst.UI.DbcTextBox DoseviewBox;
        private System.Windows.Forms.Label VATLabel;
        private GEst.UI.DbcComboBoxTbl VATDbcComboBoxTbl;
        private System.Windows.Forms.TabPage tabPage2;
        private GEst.UI.DbcTextBox CommetTextBox;

        /// <summary>
        /// The `as` cast yields null for any other object type. The handlers below dereference it
        /// without checking, so the form must be opened on a SUPPLIER_APPLICATION_ITEMS object.
        /// </summary>
        private SUPPLIER_APPLICATION_ITEMS SupplierApplicationItems { get { return this.DataObjectAtPath as SUPPLIER_APPLICATION_ITEMS; } }

        public SupplierApplicationItemsForm()
        {
            // Creates the controls and wires the event handlers. Data paths are set separately, in
            // CustomInitControls.
            InitializeComponent();
        }

        /// <summary>
        /// The element box fetches goods, package, price, VAT and funding source attributes up
        /// front. This way ElementsLinkBox_OnEdited and FillFields can read them from the selected
        /// item. Search runs on the goods display name.
        /// </summary>
        protected override void CustomInitControls()
        {
            this.ElementsLinkBox.Entity = "STOR.CONTRACT_ELEMENTS";
            // Assigning a new collection drops any fetch paths set earlier, so every attribute the
            // handlers read from an item must be added below.
            this.ElementsLinkBox.FetchAttributes = new PathsCollection();
            this.ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipPackageType));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.siaPrice));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sichVAT));
            // Package type names are fetched through both the cUnitPrice and the cWriteOff product
            // forms of the goods. FillFields reads the cUnitPrice form.
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcUnitPrice,
                PHARM.Entities.PRODUCT_FORM.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcWriteOff,
                PHARM.Entities.PRODUCT_FORM.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcUnitPrice,
                PHARM.Entities.PRODUCT_FORM.siaOrdinalNumber));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcWriteOff,
                PHARM.Entities.PRODUCT_FORM.siaOrdinalNumber));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaDoseView));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficient));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficientType));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sicProductForms, PHARM.Entities.PRODUCT_FORM.siaWriteOff));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaCDisplayName));
            this.ElementsLinkBox.FetchAttributes.Add(new Path(
                ELEMENT.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipCTrn, PHARM.Entities.C_TRN.sichProductType));
            // Fetched because ElementsLinkBox_OnEdited copies the item's SupplierContractAbr onto
            // the row.
            this.ElementsLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr));
            this.ElementsLinkBox.UseFullTextSearch = StorageClientModule.UseFullTextSearchForPreparat;
            // Typed text is matched against the goods display name, not against a field of the
            // contract item itself.
            this.ElementsLinkBox.SetSearchPath(new PathsList(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaCDisplayName)));

            // Every bound box below follows the same pattern: set its path first, then Connect it
            // to the form.
            this.ContractVCLibLinkBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.sipSupplierContract);
            this.Connect(this.ContractVCLibLinkBox);

            this.BillOfGoodsVCLibLinkBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods);
            this.BillOfGoodsVCLibLinkBox.ListContext = "Filter UI";
            this.Connect(this.BillOfGoodsVCLibLinkBox);

            this.AmountSTORNumBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.siaAmount);
            this.Connect(this.AmountSTORNumBox);

            // Bound through the goods link rather than to a field of the row, so it changes
            // whenever BillOfGoods is replaced. It is ForceReadOnly in InitializeComponent.
            this.DoseviewBox.SetDataPath(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaDoseView));                        
            this.Connect(this.DoseviewBox);

            // ForceReadOnly in InitializeComponent. In the shown code the price is written only by
            // ElementsLinkBox_OnEdited, which copies it from the chosen contract item.
            this.PriceSTORNumBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.siaPrice);
            this.Connect(this.PriceSTORNumBox);

            // This form never writes siaSum. The box only re-reads it, through
            // AmountSTORNumBox_OnEdited and the form-wide RefreshData in FillFields.
            this.SumSTORNumBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.siaSum);
            this.Connect(this.SumSTORNumBox);

            this.VATDbcComboBoxTbl.SetDataPath(SUPPLIER_APPLICATION_ITEMS.sichVAT);
            this.Connect(this.VATDbcComboBoxTbl);

            // Read-only display of the package type that FillFields sets or clears.
            this.ProductFormLinkBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.sipPackageType);
            this.Connect(this.ProductFormLinkBox);

            this.CommetTextBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.siaComment);
            this.Connect(this.CommetTextBox);

            // Edits here raise AbrDbcLinkBox_OnEdited, which clears the contract, contract item
            // and goods.
            this.AbrDbcLinkBox.SetDataPath(SUPPLIER_APPLICATION_ITEMS.sipSupplierContractAbr);
            this.Connect(this.AbrDbcLinkBox);

            // Keeps the contract link out of the tab order. The link opens the contract form when
            // clicked.
            this.ContractLinkLabel.TabStop = false;
        }

        /// <summary>
        /// Mirrors the attribute paths fetched for contract items, so goods already on a row carry
        /// the same data as goods taken from an item. The path to the sibling lines' contracts is
        /// the one GKFillButton_Click extends with contract attributes.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Starts from the base class list and only adds to it, so paths the base requires are
            // kept.
            var paths = base.GetRequiredAttributes(context);

            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipSupplierApplication, SUPPLIER_APPLICATION.siaDate));

            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcUnitPrice,
                PHARM.Entities.PRODUCT_FORM.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName));
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipcWriteOff,
                PHARM.Entities.PRODUCT_FORM.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName));
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaDoseView));
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficient));
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficientType));
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sicProductForms, PHARM.Entities.PRODUCT_FORM.siaWriteOff));
            // GKFillButton_Click takes the subtree under sipSupplierContract from this list.
            // Whatever is added under that path here, such as the payment type, is therefore also
            // loaded for the sibling lines' contracts.
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipSupplierContract, SUPPLIER_CONTRACT.sipPaymentType));

            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipSupplierApplication, SUPPLIER_APPLICATION.sicSupplierApplicationItemss,
                SUPPLIER_APPLICATION_ITEMS.sipSupplierContract
                ));
            
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaCDisplayName));

            // FillFields compares this product type, so it has to be loaded along with the goods.
            paths.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.sipCTrn, PHARM.Entities.C_TRN.sichProductType));

            return paths;
        }

        /// <summary>
        /// Opens the contract currently set on the row.
        /// </summary>
        private void ContractLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OpenFormProcess.Run(SupplierApplicationItems.SupplierContract, true, "Storage");
        }

        /// <summary>
        /// Copies the contract of the first other line of the same application into this line. If
        /// the application has no other line, the contract stays as it was.
        /// </summary>
        private void GKFillButton_Click(object sender, System.EventArgs e)
        {
            // Replaces the row's fetch list so that a single Fetch loads every sibling line
            // together with its contract and the contract attributes this form needs, such as the
            // payment type.
            this.SupplierApplicationItems.FetchAttributes = new PathsCollection();
            // Example: the required subtree under sipSupplierContract holds sipPaymentType.
            // Hanging it under [SupplierApplication, SupplierApplicationItemss, SupplierContract]
            // loads each sibling's contract with its payment type. GetRequiredAttributes is called
            // with a null context here.
            this.SupplierApplicationItems.FetchAttributes.GetCollection(new Path(SUPPLIER_APPLICATION_ITEMS.sipSupplierApplication, SUPPLIER_APPLICATION.sicSupplierApplicationItemss, SUPPLIER_APPLICATION_ITEMS.sipSupplierContract)).Add(
                this.GetRequiredAttributes(null).GetCollection(new Path(SUPPLIER_APPLICATION_ITEMS.sipSupplierContract)));
            // The sibling collection read below must be loaded before the loop, or the loop would
            // see stale or missing contracts.
            this.SupplierApplicationItems.Fetch(false);
            
            // The first sibling found in the collection's order wins, and the loop stops at the
            // break.
            foreach (SUPPLIER_APPLICATION_ITEMS item in this.SupplierApplicationItems.SupplierApplication.SupplierApplicationItemss)
            {
                // Skips this line itself so the copied contract always comes from another line.
                if (item.SupplierApplicationItemsID.Value != this.SupplierApplicationItems.SupplierApplicationItemsID.Value)
                {
                    this.SupplierApplicationItems.SupplierContract = item.SupplierContract;
                    this.ContractVCLibLinkBox.RefreshData();
                    break;
                }
            }
        }

        /// <summary>
        /// A new funding source invalidates the chosen contract, the contract item and the goods,
        /// so all three are cleared before the boxes refresh.
        /// </summary>
        private void AbrDbcLinkBox_OnEdited(object sender, System.EventArgs e)
        {
            this.SupplierApplicationItems.SupplierContract = null;
            // The contract was set to null just above, so this always disables the link to the
            // contract.
            this.ContractLinkLabel.Enabled = this.SupplierApplicationItems.SupplierContract != null;
            
            // Clears the picker only. The row has no field bound to it, so the goods are cleared
            // explicitly below.
            this.ElementsLinkBox.SelectedObject = null;

            // This handler does not call FillFields itself, so PackageType, Price and VAT are left
            // untouched here.
            this.SupplierApplicationItems.BillOfGoods = null;
            this.BillOfGoodsVCLibLinkBox.RefreshData();
            
            // Refreshed last so the box shows the null contract set at the start of the handler.
            this.ContractVCLibLinkBox.RefreshData();
        }
        /// <summary>
        /// Limits the contract list to contracts matching the currently chosen funding source.
        /// </summary>
        private void ContractVCLibLinkBox_OnSelecting(object sender, System.EventArgs e)
        {
            // Built each time the list opens, so a SupplierContractAbr change made since the last
            // open is applied. Only SupplierContractAbr from the row feeds the filter; the other
            // arguments are passed as null, null, null and true.
            Criteria req = ContractClientModule.GetFilter(this.GetSchemaComponent(), null, null, null, this.SupplierApplicationItems.SupplierContractAbr, true);
            this.ContractVCLibLinkBox.HiddenFilter = req;
        }

        /// <summary>
        /// The contract item and goods belong to the previous contract, so they are cleared here.
        /// The link label is enabled only while a contract is set.
        /// </summary>
        private void ContractVCLibLinkBox_OnEdited(object sender, System.EventArgs e)
        {
            this.ContractLinkLabel.Enabled = this.SupplierApplicationItems.SupplierContract != null;

            this.ElementsLinkBox.SelectedObject = null;

            this.SupplierApplicationItems.BillOfGoods = null;
            this.BillOfGoodsVCLibLinkBox.RefreshData();
        }

        /// <summary>
        /// Rebuilds the hidden filter every time the list opens, so it follows the current contract
        /// and funding source. Each criterion is added only when its value is set. With neither
        /// set, the criteria are empty and the item list is unfiltered by both.
        /// </summary>
        private void ElementsLinkBox_OnSelecting(object sender, System.EventArgs e)
        {
            // A fresh Criteria on each open ensures no criterion from an earlier contract or
            // SupplierContractAbr survives.
            Criteria req = new Criteria();
                
            if (this.SupplierApplicationItems.SupplierContract != null)
            {
                // Example: a row whose contract has SupplierContractID 42 adds a criterion
                // matching items whose SupplierContract.SupplierContractID is 42.
                req.Add(new Criterion(
                    new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.siaSupplierContractID),
                    new ConstOperand(this.SupplierApplicationItems.SupplierContract.SupplierContractID.Value)));
            }
            if (this.SupplierApplicationItems.SupplierContractAbr != null)
            {
                // Compares the item's SupplierContractAbr link with the row's object. When both
                // values are set, both criteria go into the same filter.
                req.Add(new Criterion(
                    new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr),
                    new BaseObjectOperand(this.SupplierApplicationItems.SupplierContractAbr, null)));
            }

            this.ElementsLinkBox.HiddenFilter = req;
        }

        /// <summary>
        /// Copies goods, price, funding source and VAT from the chosen contract item. Clearing the
        /// selection clears only the goods. Price, VAT and funding source keep their last values.
        /// </summary>
        private void ElementsLinkBox_OnEdited(object sender, System.EventArgs e)
        {
            if (this.ElementsLinkBox.SelectedObject != null)
            {
                // The list entity is STOR.CONTRACT_ELEMENTS, set in CustomInitControls, so the
                // cast matches the selected objects.
                CONTRACT_ELEMENTS contractElements = this.ElementsLinkBox.SelectedObject as CONTRACT_ELEMENTS;
                
                this.SupplierApplicationItems.BillOfGoods = contractElements.BillOfGoods;
                // Copies the values into the row's own attributes rather than sharing the item's
                // attribute objects.
                this.SupplierApplicationItems.Price.Value = contractElements.Price.Value;
                // SupplierContractAbr is set directly. This handler does not clear the contract or
                // call AbrDbcLinkBox_OnEdited.
                this.SupplierApplicationItems.SupplierContractAbr = contractElements.SupplierContractAbr;
                this.SupplierApplicationItems.VAT.Value = contractElements.VAT.Value;
            }
            else
                this.SupplierApplicationItems.BillOfGoods = null;

            // Also runs when the selection is cleared, so the package type is cleared along with
            // the goods.
            FillFields();
        }

        /// <summary>
        /// Derives the package type from the goods' cUnitPrice product form. It is cleared when
        /// there are no goods and left unchanged when that form is missing. RefreshData runs last
        /// so every bound box shows the values set above.
        /// </summary>
        private void FillFields()
        {            
            if (this.SupplierApplicationItems.BillOfGoods != null)
            {
                // The cUnitPrice product form is loaded by both fetch lists, from the item and
                // from the row. Goods from either source therefore answer this lookup without a
                // further fetch.
                var productForm = this.SupplierApplicationItems.BillOfGoods.GetAttribute(new StepString("cUnitPrice")) as PHARM.Entities.PRODUCT_FORM;
                if (productForm != null)
                    this.SupplierApplicationItems.PackageType = productForm.PackageType;
                                
                // The sum box is refreshed here only for goods whose product type is Lekarstvenny.
                // For other goods the sum is shown by the RefreshData call that follows.
                if (this.SupplierApplicationItems.BillOfGoods.CTrn.ProductType.Value == (int)PHARM.Entities.C_TRN_TYPE.Lekarstvenny)
                    AmountSTORNumBox_OnEdited(this, new System.EventArgs());
            }
            else
                this.SupplierApplicationItems.PackageType = null;

            // One form-wide refresh shows goods, dose view, package type, price, VAT and sum
            // together.
            this.RefreshData();
        }
        
        /// <summary>
        /// Also attached to the price box, so a change to either amount or price refreshes the
        /// displayed sum.
        /// </summary>
        private void AmountSTORNumBox_OnEdited(object sender, System.EventArgs e)
        {
            // Only re-reads the sum bound to siaSum. This handler computes nothing.
            this.SumSTORNumBox.RefreshData();
        }

        /// <summary>
        /// Releases the designer components before the base form disposes its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check is what keeps this
            // branch from throwing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The form is fixed at 458×267, since its minimum and maximum sizes are
        /// equal. The amount and price boxes share AmountSTORNumBox_OnEdited, and the contract and
        /// element boxes each get both an OnEdited and an OnSelecting handler. AbrDbcLinkBox gets
        /// OnEdited, GKFillButton gets Click, and ContractLinkLabel gets LinkClicked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SupplierApplicationItemsForm));
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.ContractLinkLabel = new System.Windows.Forms.LinkLabel();
            this.AbrDbcLinkBox = new GEst.UI.VCLibLinkBox();
            this.label2 = new System.Windows.Forms.Label();
            this.GKFillButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.ElementsLinkBox = new GEst.UI.LinkBox();
            this.AmountSTORNumBox = new GEst.UI.STORNumBox();
            this.PriceSTORNumBox = new GEst.UI.STORNumBox();
            this.SumSTORNumBox = new GEst.UI.STORNumBox();
            this.ContractVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.ProductFormLinkBox = new GEst.UI.VCLibLinkBox();
            this.AmountLabel = new System.Windows.Forms.Label();
            this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.NomenclLabel = new System.Windows.Forms.Label();
            this.SumLabel = new System.Windows.Forms.Label();
            this.MeasurementsLabel = new System.Windows.Forms.Label();
            this.DoseviewBox = new GEst.UI.DbcTextBox();
            this.VATLabel = new System.Windows.Forms.Label();
            this.VATDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.CommetTextBox = new GEst.UI.DbcTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.MainTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainTabControl
            // 
            this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainTabControl.Controls.Add(this.tabPage1);
            this.MainTabControl.Controls.Add(this.tabPage2);
            this.MainTabControl.Location = new System.Drawing.Point(3, 3);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(452, 265);
            this.MainTabControl.TabIndex = 1;
            this.MainTabControl.TabStop = false;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.ContractLinkLabel);
            this.tabPage1.Controls.Add(this.AbrDbcLinkBox);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.GKFillButton);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.ElementsLinkBox);
            this.tabPage1.Controls.Add(this.AmountSTORNumBox);
            this.tabPage1.Controls.Add(this.PriceSTORNumBox);
            this.tabPage1.Controls.Add(this.SumSTORNumBox);
            this.tabPage1.Controls.Add(this.ContractVCLibLinkBox);
            this.tabPage1.Controls.Add(this.ProductFormLinkBox);
            this.tabPage1.Controls.Add(this.AmountLabel);
            this.tabPage1.Controls.Add(this.BillOfGoodsVCLibLinkBox);
            this.tabPage1.Controls.Add(this.PriceLabel);
            this.tabPage1.Controls.Add(this.NomenclLabel);
            this.tabPage1.Controls.Add(this.SumLabel);
            this.tabPage1.Controls.Add(this.MeasurementsLabel);
            this.tabPage1.Controls.Add(this.DoseviewBox);
            this.tabPage1.Controls.Add(this.VATLabel);
            this.tabPage1.Controls.Add(this.VATDbcComboBoxTbl);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(444, 239);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Общие данные";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // ContractLinkLabel
            // 
            this.ContractLinkLabel.AutoSize = true;
            this.ContractLinkLabel.Location = new System.Drawing.Point(4, 36);
            this.ContractLinkLabel.Name = "ContractLinkLabel";
            this.ContractLinkLabel.Size = new System.Drawing.Size(80, 13);
            this.ContractLinkLabel.TabIndex = 0;
            this.ContractLinkLabel.TabStop = true;
            this.ContractLinkLabel.Text = "Гос. контракт:";
            this.ContractLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ContractLinkLabel_LinkClicked);
            // 
            // AbrDbcLinkBox
            // 
            this.AbrDbcLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AbrDbcLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AbrDbcLinkBox.EnteredText = "";
            this.AbrDbcLinkBox.Location = new System.Drawing.Point(119, 6);
            this.AbrDbcLinkBox.Name = "AbrDbcLinkBox";
            this.AbrDbcLinkBox.Size = new System.Drawing.Size(317, 20);
            this.AbrDbcLinkBox.TabIndex = 0;
            this.AbrDbcLinkBox.OnEdited += new System.EventHandler(this.AbrDbcLinkBox_OnEdited);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Ист. финанс.:";
            // 
            // GKFillButton
            // 
            this.GKFillButton.Location = new System.Drawing.Point(363, 29);
            this.GKFillButton.Name = "GKFillButton";
            this.GKFillButton.Size = new System.Drawing.Size(75, 23);
            this.GKFillButton.TabIndex = 2;
            this.GKFillButton.Text = "Заполнить";
            this.GKFillButton.UseVisualStyleBackColor = true;
            this.GKFillButton.Click += new System.EventHandler(this.GKFillButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 61);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(109, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Элемент контракта:";
            // 
            // ElementsLinkBox
            // 
            this.ElementsLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ElementsLinkBox.Location = new System.Drawing.Point(119, 58);
            this.ElementsLinkBox.Name = "ElementsLinkBox";
            this.ElementsLinkBox.Size = new System.Drawing.Size(317, 20);
            this.ElementsLinkBox.TabIndex = 3;
            this.ElementsLinkBox.TabStop = false;
            this.ElementsLinkBox.OnSelecting += new System.EventHandler(this.ElementsLinkBox_OnSelecting);
            this.ElementsLinkBox.OnEdited += new System.EventHandler(this.ElementsLinkBox_OnEdited);
            // 
            // AmountSTORNumBox
            // 
            this.AmountSTORNumBox.Editing = false;
            this.AmountSTORNumBox.Location = new System.Drawing.Point(119, 136);
            this.AmountSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.AmountSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.AmountSTORNumBox.Name = "AmountSTORNumBox";
            this.AmountSTORNumBox.Size = new System.Drawing.Size(120, 20);
            this.AmountSTORNumBox.TabIndex = 6;
            this.AmountSTORNumBox.OnEdited += new System.EventHandler(this.AmountSTORNumBox_OnEdited);
            // 
            // PriceSTORNumBox
            // 
            this.PriceSTORNumBox.Editing = false;
            this.PriceSTORNumBox.ForceReadOnly = true;
            this.PriceSTORNumBox.Location = new System.Drawing.Point(119, 162);
            this.PriceSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.PriceSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.PriceSTORNumBox.Name = "PriceSTORNumBox";
            this.PriceSTORNumBox.Size = new System.Drawing.Size(120, 20);
            this.PriceSTORNumBox.TabIndex = 8;
            this.PriceSTORNumBox.OnEdited += new System.EventHandler(this.AmountSTORNumBox_OnEdited);
            // 
            // SumSTORNumBox
            // 
            this.SumSTORNumBox.Editing = false;
            this.SumSTORNumBox.ForceReadOnly = true;
            this.SumSTORNumBox.Location = new System.Drawing.Point(119, 188);
            this.SumSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.SumSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SumSTORNumBox.Name = "SumSTORNumBox";
            this.SumSTORNumBox.Size = new System.Drawing.Size(120, 20);
            this.SumSTORNumBox.TabIndex = 9;
            // 
            // ContractVCLibLinkBox
            // 
            this.ContractVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ContractVCLibLinkBox.EnteredText = "";
            this.ContractVCLibLinkBox.Location = new System.Drawing.Point(119, 32);
            this.ContractVCLibLinkBox.Name = "ContractVCLibLinkBox";
            this.ContractVCLibLinkBox.Size = new System.Drawing.Size(236, 20);
            this.ContractVCLibLinkBox.TabIndex = 1;
            this.ContractVCLibLinkBox.OnEdited += new System.EventHandler(this.ContractVCLibLinkBox_OnEdited);
            this.ContractVCLibLinkBox.OnSelecting += new System.EventHandler(this.ContractVCLibLinkBox_OnSelecting);
            // 
            // ProductFormLinkBox
            // 
            this.ProductFormLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ProductFormLinkBox.EnteredText = "";
            this.ProductFormLinkBox.ForceReadOnly = true;
            this.ProductFormLinkBox.Location = new System.Drawing.Point(245, 136);
            this.ProductFormLinkBox.Name = "ProductFormLinkBox";
            this.ProductFormLinkBox.Size = new System.Drawing.Size(92, 20);
            this.ProductFormLinkBox.TabIndex = 7;
            // 
            // AmountLabel
            // 
            this.AmountLabel.AutoSize = true;
            this.AmountLabel.Location = new System.Drawing.Point(4, 141);
            this.AmountLabel.Name = "AmountLabel";
            this.AmountLabel.Size = new System.Drawing.Size(69, 13);
            this.AmountLabel.TabIndex = 17;
            this.AmountLabel.Text = "Количество:";
            // 
            // BillOfGoodsVCLibLinkBox
            // 
            this.BillOfGoodsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.BillOfGoodsVCLibLinkBox.EnteredText = "";
            this.BillOfGoodsVCLibLinkBox.ForceReadOnly = true;
            this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(119, 84);
            this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
            this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(317, 20);
            this.BillOfGoodsVCLibLinkBox.TabIndex = 4;
            // 
            // PriceLabel
            // 
            this.PriceLabel.AutoSize = true;
            this.PriceLabel.Location = new System.Drawing.Point(4, 167);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(36, 13);
            this.PriceLabel.TabIndex = 20;
            this.PriceLabel.Text = "Цена:";
            // 
            // NomenclLabel
            // 
            this.NomenclLabel.AutoSize = true;
            this.NomenclLabel.Location = new System.Drawing.Point(4, 89);
            this.NomenclLabel.Name = "NomenclLabel";
            this.NomenclLabel.Size = new System.Drawing.Size(84, 13);
            this.NomenclLabel.TabIndex = 7;
            this.NomenclLabel.Text = "Номенклатура:";
            // 
            // SumLabel
            // 
            this.SumLabel.AutoSize = true;
            this.SumLabel.Location = new System.Drawing.Point(4, 193);
            this.SumLabel.Name = "SumLabel";
            this.SumLabel.Size = new System.Drawing.Size(44, 13);
            this.SumLabel.TabIndex = 23;
            this.SumLabel.Text = "Сумма:";
            // 
            // MeasurementsLabel
            // 
            this.MeasurementsLabel.AutoSize = true;
            this.MeasurementsLabel.Location = new System.Drawing.Point(4, 115);
            this.MeasurementsLabel.Name = "MeasurementsLabel";
            this.MeasurementsLabel.Size = new System.Drawing.Size(52, 13);
            this.MeasurementsLabel.TabIndex = 9;
            this.MeasurementsLabel.Text = "Ед. изм.:";
            // 
            // DoseviewBox
            // 
            this.DoseviewBox.AllowDrop = true;
            this.DoseviewBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.DoseviewBox.ForceReadOnly = true;
            this.DoseviewBox.Location = new System.Drawing.Point(119, 110);
            this.DoseviewBox.Name = "DoseviewBox";
            this.DoseviewBox.Size = new System.Drawing.Size(317, 20);
            this.DoseviewBox.TabIndex = 5;
            // 
            // VATLabel
            // 
            this.VATLabel.AutoSize = true;
            this.VATLabel.Location = new System.Drawing.Point(4, 219);
            this.VATLabel.Name = "VATLabel";
            this.VATLabel.Size = new System.Drawing.Size(34, 13);
            this.VATLabel.TabIndex = 25;
            this.VATLabel.Text = "НДС:";
            // 
            // VATDbcComboBoxTbl
            // 
            this.VATDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.VATDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VATDbcComboBoxTbl.ForceReadOnly = true;
            this.VATDbcComboBoxTbl.FormattingEnabled = true;
            this.VATDbcComboBoxTbl.Location = new System.Drawing.Point(119, 214);
            this.VATDbcComboBoxTbl.Name = "VATDbcComboBoxTbl";
            this.VATDbcComboBoxTbl.Size = new System.Drawing.Size(120, 21);
            this.VATDbcComboBoxTbl.TabIndex = 10;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.CommetTextBox);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(444, 239);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Комментарий";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // CommetTextBox
            // 
            this.CommetTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CommetTextBox.Location = new System.Drawing.Point(6, 6);
            this.CommetTextBox.Multiline = true;
            this.CommetTextBox.Name = "CommetTextBox";
            this.CommetTextBox.Size = new System.Drawing.Size(432, 227);
            this.CommetTextBox.TabIndex = 2;
            // 
            // SupplierApplicationItemsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainTabControl);
            this.FetchMode = GEst.UI.FetchMode.Default;
            this.MaximumSize = new System.Drawing.Size(458, 267);
            this.MinimumSize = new System.Drawing.Size(458, 267);
            this.Name = "SupplierApplicationItemsForm";
            this.Size = new System.Drawing.Size(458, 267);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.MainTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
