/*
 * Edits one CONTRACT_ELEMENTS record. CustomInitControls binds the controls to attribute paths and
 * connects them, and gives the bill-of-goods picker its filters and search settings. RefreshData
 * sets the read-only state before the base refresh. The edit handlers write derived values back
 * into the record (the sum, or the package type) and then refresh only the control that shows that
 * value. GetRequiredAttributes asks for the nested paths that the handlers and RefreshData read.
 */
using System;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using PHARM.Entities;
using STOR.Entities;
using GEst.Processes.UI;

namespace STOR.Client
{
    public partial class ContractElementsForm : STORDataForm
    {
        #region Properties

        /// <summary>
        /// Casts the form's bound object, so binding any other type throws InvalidCastException on
        /// first access.
        /// </summary>
        private CONTRACT_ELEMENTS ContractElements { get { return (CONTRACT_ELEMENTS)DataObjectAtPath; } }

        #endregion

		public ContractElementsForm()
        {
            InitializeComponent();
        }

        #region Overrides

        protected override void CustomInitControls()
        {
            SupplierContractVCLibLinkBox.SetDataPath(CONTRACT_ELEMENTS.sipSupplierContract);
            Connect(SupplierContractVCLibLinkBox);

            AbrDbcLinkBox.SetDataPath(CONTRACT_ELEMENTS.sipSupplierContractAbr);
            Connect(AbrDbcLinkBox);

            VATDbcComboBoxTbl.SetDataPath(CONTRACT_ELEMENTS.sichVAT);
            Connect(VATDbcComboBoxTbl);

            LotNumBox.SetDataPath(CONTRACT_ELEMENTS.siaLotNumber);
            Connect(LotNumBox);

            AmountSTORNumBox.SetDataPath(CONTRACT_ELEMENTS.siaAmount);
            Connect(AmountSTORNumBox);

            PackageTypeVCLibLinkBox.SetDataPath(CONTRACT_ELEMENTS.sipPackageType);
            Connect(PackageTypeVCLibLinkBox);

            BillOfGoodsVCLibLinkBox.SetDataPath(CONTRACT_ELEMENTS.sipBillOfGoods);
            // Both criteria are joined with And: a bill of goods is listed only if its C_TRN's
            // C_MNN meets the first criterion and that MNN is also active.
            Criteria criteria = new Criteria(ConditionType.And);
            criteria.Add(new Criterion(
                new Path(BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn),
                new BaseObjectOperand("PHARM.C_MNN"), true));
            criteria.Add(
                new Criterion(
                new Path(BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn, C_MNN.siaActive),
                new ConstOperand(true)
                ));
            BillOfGoodsVCLibLinkBox.HiddenFilter = criteria;

            BillOfGoodsVCLibLinkBox.ListContext = "Filter UI";
            // Whether full-text search is used comes from a module-wide setting, not from this
            // form.
            BillOfGoodsVCLibLinkBox.UseFullTextSearch = StorageClientModule.UseFullTextSearchForPreparat;
            BillOfGoodsVCLibLinkBox.SetSearchPath(
                new PathsList(new Path(BILL_OF_GOODS.siaCDisplayName))
                );

            // Prefers bills of goods that have at least one PHARM.PRODUCT_FORM child under
            // sicProductForms.
            Criteria criterionForBillOfGoods = new Criteria();
            CriterionChildExists criterionChildExits = new CriterionChildExists();
            criterionChildExits.Path = new Path(BILL_OF_GOODS.sicProductForms);
            criterionChildExits.EntityName = "PHARM.PRODUCT_FORM";
            criterionForBillOfGoods.Add(criterionChildExits);
            BillOfGoodsVCLibLinkBox.PreferredFilter = criterionForBillOfGoods;

            Connect(BillOfGoodsVCLibLinkBox);

            PriceSTORNumBox.SetDataPath(CONTRACT_ELEMENTS.siaPrice);
            Connect(PriceSTORNumBox);

            SumSTORNumBox.SetDataPath(CONTRACT_ELEMENTS.siaSum);
            Connect(SumSTORNumBox);

			OrdinalNumberNumBox.SetDataPath(CONTRACT_ELEMENTS.siaOrdinalNumber);
			Connect(OrdinalNumberNumBox);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // LButton (1) | MButton (4) | Back (8) gives 13, which is Keys.Enter, so this matches
            // Ctrl+Enter. Returning true stops any further handling of the key.
            if (keyData == (Keys.LButton | Keys.MButton | Keys.Control | Keys.Back))
            {
                CloseFormProcess.Run(this);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Adds paths that this form reads: the unit-price package type name used by
        /// BillOfGoodsVCLibLinkBox_OnEdited, the display name used for searching, and the
        /// abbreviation checked in RefreshData.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            PathsCollection defaultAttributes = base.GetRequiredAttributes(context);
            defaultAttributes.Add(new Path(
                                      CONTRACT_ELEMENTS.sipSupplierContract,
                                      SUPPLIER_CONTRACT.siaDate));
			defaultAttributes.Add(new Path(
									  CONTRACT_ELEMENTS.sipBillOfGoods,
									  BILL_OF_GOODS.sipcUnitPrice,
									  PRODUCT_FORM.sipPackageType,
									  PACKAGE_TYPE.siaName));
			defaultAttributes.Add(new Path(
									  CONTRACT_ELEMENTS.sipBillOfGoods,
									  BILL_OF_GOODS.siaCDisplayName));
			defaultAttributes.Add(new Path(
									  CONTRACT_ELEMENTS.sipSupplierContract,
									  SUPPLIER_CONTRACT.sipSupplierContractAbr));
            return defaultAttributes;
        }

        public override void RefreshData()
        {
            // The funding-source box is locked once the supplier contract already has an
            // abbreviation.
            AbrDbcLinkBox.ForceReadOnly = ContractElements.SupplierContract.SupplierContractAbr != null;
            // Outside the "Contract" context the whole form is read-only.
            if (Context != "Contract")
            {
                ForceReadOnly = true;
            }
            // Runs after the read-only flags are set, so the base refresh sees them.
            base.RefreshData();
            // For an existing record, Amount gets tab index 0 and its text is selected, ready to
            // be overwritten.
            if (!ContractElements.IsNew)
            {
                AmountSTORNumBox.TabIndex = 0;
                AmountSTORNumBox.SelectAll();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles edits of both Amount and Price. For example, price 12.5 and amount 4 give sum
        /// 50. If either value is null, the sum is set to null.
        /// </summary>
        private void PriceSTORNumBox_OnEdited(object sender, EventArgs e)
        {
            if (!ContractElements.Price.IsNull && !ContractElements.Amount.IsNull)
            {
                ContractElements.Sum.Value = ContractElements.Price.Value*ContractElements.Amount.Value;
            }
            else
            {
                ContractElements.Sum.IsNull = true;
            }
            SumSTORNumBox.RefreshData();
        }

        /// <summary>
        /// Reads the unit-price attribute. The package type is copied only when that attribute is a
        /// PRODUCT_FORM, and is left unchanged otherwise. The package type is cleared when no bill
        /// of goods is chosen.
        /// </summary>
        private void BillOfGoodsVCLibLinkBox_OnEdited(object sender, EventArgs e)
        {
            if (ContractElements.BillOfGoods != null)
            {
				var attr = ContractElements.BillOfGoods.GetAttribute(new StepString(BILL_OF_GOODS.sipcUnitPrice));
				var pf = attr as PRODUCT_FORM;
				if (pf != null)
                    ContractElements.PackageType = pf.PackageType;
            }
            else
                ContractElements.PackageType = null;
            PackageTypeVCLibLinkBox.RefreshData();
        }

        /// <summary>
        /// Selects an existing amount on entry so that typing replaces it. An empty amount is left
        /// as is.
        /// </summary>
        private void AmountSTORNumBox_Enter(object sender, EventArgs e)
        {
            if (!ContractElements.Amount.IsNull)
            {
                AmountSTORNumBox.SelectAll();
            }
        }

        #endregion
    }
}
