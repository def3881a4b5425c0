/*
 * Binds a read-only view of a defect storage invoice to the controls laid out in the designer,
 * where every field has ForceReadOnly set. The header fields use paths from the shared
 * storage-invoice attributes. The last three controls use paths defined on DEFECT_STORAGE_INVOICE
 * itself. Each control is given its data path and then passed to Connect, and the item list is
 * also given a set of column paths.
 */
using System.Windows.Forms;
using VCLib.Common;

using GEst.UI;
using GEst.UI.Common;
using GEst.Processes.UI;
using GEst.Common;
using GEst.Common.Data;
using STOR.Entities;
using GEst.Expression;

namespace STOR.Client
{
	public partial class DefectStorageInvoiceForm : STORDataForm
	{
        /// <summary>
        /// A data object of another type throws InvalidCastException here, while a null data object
        /// yields null.
        /// </summary>
        private DEFECT_STORAGE_INVOICE Invoice { get { return (DEFECT_STORAGE_INVOICE)DataObjectAtPath; } }

        public DefectStorageInvoiceForm()
            : base()
        {
            // Creates the designer controls, so they exist before CustomInitControls sets their
            // paths.
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            // накладной
            NumberDbcTextBox.SetDataPath(STORAGE_INVOICE.siaNumber);
            Connect(NumberDbcTextBox);
            DateVCLibDateBox.SetDataPath(STORAGE_INVOICE.siaDate);
            Connect(DateVCLibDateBox);
            StorageVCLibLinkBox.SetDataPath(STORAGE_INVOICE.sipStorage);
            Connect(StorageVCLibLinkBox);
            PostLinkBox.SetDataPath(STORAGE_INVOICE.sipResponsiblePerson);
            Connect(PostLinkBox);
            PaymentTypeLinkBox.SetDataPath(STORAGE_INVOICE.sipPaymentType);
            Connect(PaymentTypeLinkBox);
            // препараты
            PreparatListView.SetDataPath(new Path(STORAGE_INVOICE.sicInvoiceItems));
            // The five paths follow the order of the five column headers added in the designer:
            // the bill of goods' display name, package type name, amount, series and lot number.
            PathsList attrs = new PathsList();
            attrs.Add(new Path(ELEMENT.sipBillOfGoods, BaseObject.SSDisplayName));
            attrs.Add(new Path(ELEMENT.sipPackageType, PHARM.Entities.PACKAGE_TYPE.siaName));
            attrs.Add(new Path(ELEMENT.siaAmount));
            attrs.Add(new Path(ELEMENT.siaSeries));
            attrs.Add(new Path(ELEMENT.siaLotNumber));

            PreparatListView.Attributes = attrs;
            Connect(PreparatListView);
            // инфо в докладной на перевод ЛС
            InvoiceWriteOffBetweenStorageLinkBox.SetDataPath(DEFECT_STORAGE_INVOICE.sipInvoiceWriteOffBetweenStorage);
            Connect(InvoiceWriteOffBetweenStorageLinkBox);
            ConsumerVCLibLinkBox.SetDataPath(DEFECT_STORAGE_INVOICE.sipConsumer);
            Connect(ConsumerVCLibLinkBox);
            ReasonDbcComboBoxTbl.SetDataPath(DEFECT_STORAGE_INVOICE.sichReason);
            Connect(ReasonDbcComboBoxTbl);
        }
	}
}
