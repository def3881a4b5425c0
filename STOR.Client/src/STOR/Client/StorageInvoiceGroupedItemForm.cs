/*
 * Read-only preview of one invoice. A top row of three labels is bound to its number, date and
 * state, and a list below them is bound to its grouped items collection. CustomInitControls does
 * the binding: each control first gets its data path and is then connected to the form. The list
 * gets eight columns as attribute paths, and referenced objects are shown by their display names.
 * The form and the list both refuse edits, additions and deletions.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Preview pane of the invoice lists (StandardListFormParameters.PreviewForm): for the invoice
    /// selected in the list it shows, read-only, the number, date and state and the invoice's
    /// items grouped by goods, package, series, expiry date and price (GROUPED_INVOICE_ITEM).
    /// The list creates it without arguments, sets Data to the selected invoice and calls
    /// RefreshData.
    /// </summary>
    public class StorageInvoiceGroupedItemForm : STORDataForm
    {
        private IContainer components;
        private DbcLabel NumberDbcLabel;
        private DbcLabel DateDbcLabel;
        private DbcLabel StateDbcLabel;
        private DbcListView ItemsListView;

        public StorageInvoiceGroupedItemForm()
        {
            InitializeComponent();
            // Read-only is set for the whole form at construction, before any control is bound in
            // CustomInitControls.
            ForceReadOnly = true;
        }

        protected override void CustomInitControls()
        {
            NumberDbcLabel.SetDataPath(STORAGE_INVOICE.siaNumber);
            Connect(NumberDbcLabel);
            DateDbcLabel.SetDataPath(STORAGE_INVOICE.siaDate);
            Connect(DateDbcLabel);
            StateDbcLabel.SetDataPath(STORAGE_INVOICE.sichState);
            Connect(StateDbcLabel);

            // The list's rows are the grouped items reached from the invoice through this
            // collection path.
            ItemsListView.SetDataPath(new Path(STORAGE_INVOICE.sicGroupedInvoiceItems));
            PathsList attributes = new PathsList();
            // Reference attributes are two-step paths ending in the display name; plain attributes
            // such as series, amount and price are one step.
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.sipBillOfGoods, BaseObject.SSDisplayName));
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.sipPackageType, BaseObject.SSDisplayName));
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.siaSeries));
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.siaExpirationDate));
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.siaAmount));
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.siaPrice));
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.siaSum));
            attributes.Add(new Path(GROUPED_INVOICE_ITEM.sipSupplierContract, BaseObject.SSDisplayName));
            ItemsListView.Attributes = attributes;
            // The list is read-only with no add or delete, matching the form. These settings are
            // made before Connect binds it.
            ItemsListView.ForceReadOnly = true;
            ItemsListView.CanAddObjects = false;
            ItemsListView.CanDeleteObjects = false;
            Connect(ItemsListView);
        }

        /// <summary>Nothing is edited in the preview, so it never asks to save.</summary>
        public override bool CanClose(bool discardData)
        {
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            NumberDbcLabel = new DbcLabel();
            DateDbcLabel = new DbcLabel();
            StateDbcLabel = new DbcLabel();
            ItemsListView = new DbcListView();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // NumberDbcLabel
            // 
            NumberDbcLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            NumberDbcLabel.Location = new Point(4, 4);
            NumberDbcLabel.Name = "NumberDbcLabel";
            NumberDbcLabel.Size = new Size(160, 16);
            // 
            // DateDbcLabel
            // 
            DateDbcLabel.Location = new Point(170, 4);
            DateDbcLabel.Name = "DateDbcLabel";
            DateDbcLabel.Size = new Size(140, 16);
            // 
            // StateDbcLabel
            // 
            StateDbcLabel.Location = new Point(316, 4);
            StateDbcLabel.Name = "StateDbcLabel";
            StateDbcLabel.Size = new Size(160, 16);
            // 
            // ItemsListView
            // 
            ItemsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ItemsListView.Location = new Point(0, 24);
            ItemsListView.Name = "ItemsListView";
            ItemsListView.Size = new Size(600, 176);
            ItemsListView.TabIndex = 0;
            // 
            // StorageInvoiceGroupedItemForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(NumberDbcLabel);
            Controls.Add(DateDbcLabel);
            Controls.Add(StateDbcLabel);
            Controls.Add(ItemsListView);
            FetchMode = FetchMode.Default;
            Name = "StorageInvoiceGroupedItemForm";
            Size = new Size(600, 200);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
