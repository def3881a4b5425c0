/*
 * Binds the controls laid out by the designer to fields of the grouped invoice item shown by this
 * data form, and makes the form read-only on every refresh. Each control gets its data path and
 * then goes to Connect.
 */
using System.Windows.Forms;
using GEst;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using STOR.Entities;
using PHARM.Entities;
using BILL_OF_GOODS = PHARM.Entities.BILL_OF_GOODS;

namespace STOR.Client
{
    public partial class GroupedInvoiceItemForm : STORDataForm
    {
        private GROUPED_INVOICE_ITEM GroupedInvoiceItem => (GROUPED_INVOICE_ITEM)DataObjectAtPath;

        public GroupedInvoiceItemForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every bound control follows the same two steps: set its data path, then call Connect.
        /// </summary>
        protected override void CustomInitControls()
        {
            ContractVCLibLinkBox.SetDataPath(GROUPED_INVOICE_ITEM.sipSupplierContract);
            Connect(ContractVCLibLinkBox);
            AbrDbcLinkBox.SetDataPath(GROUPED_INVOICE_ITEM.sipSupplierContractAbr);
            Connect(AbrDbcLinkBox);

            AmountSTORNumBox.SetDataPath(GROUPED_INVOICE_ITEM.siaAmount);
            Connect(AmountSTORNumBox);

            SerialTextBox.SetDataPath(GROUPED_INVOICE_ITEM.siaSeries);
            Connect(SerialTextBox);
            PriceSTORNumBox.SetDataPath(GROUPED_INVOICE_ITEM.siaPrice);
            Connect(PriceSTORNumBox);
            ExpirationDateVCLibDateBox.SetDataPath(GROUPED_INVOICE_ITEM.siaExpirationDate);
            Connect(ExpirationDateVCLibDateBox);
            CommetTextBox.SetDataPath(GROUPED_INVOICE_ITEM.siaComment);
            Connect(CommetTextBox);
            BillOfGoodsVCLibLinkBox.SetDataPath(GROUPED_INVOICE_ITEM.sipBillOfGoods);
            Connect(BillOfGoodsVCLibLinkBox);
            ProductFormLinkBox.SetDataPath(GROUPED_INVOICE_ITEM.sipPackageType);
            Connect(ProductFormLinkBox);
            SumSTORNumBox.SetDataPath(GROUPED_INVOICE_ITEM.siaSum);
            Connect(SumSTORNumBox);
            // This path goes through the linked bill of goods, so the box shows that record's dose
            // view field rather than a field of the invoice item itself.
            DoseviewBox.SetDataPath(new GEst.Expression.Path(GROUPED_INVOICE_ITEM.sipBillOfGoods, BILL_OF_GOODS.siaDoseView));
            Connect(DoseviewBox);
        }

        public override void RefreshData()
        {
            // The flag is set before the base refresh runs, so that refresh sees it.
            ForceReadOnly = true;
            base.RefreshData();
        }
    }
}
