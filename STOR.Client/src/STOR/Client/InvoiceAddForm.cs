/*
 * Adds one field, the sending storage, to the shared invoice header form. CustomInitControls runs
 * the base setup first, then binds the sender link box read-only so that it shows the storage by
 * name. GetRequiredAttributes appends the sender's name to the base list of required attributes.
 * RefreshData shows or hides the sender label and box before the base refresh, hiding both when
 * the invoice has no sender. The designer code adds both controls hidden and brings them to the
 * front of the child order.
 */
using System;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Header form of a receipt invoice (STORAGE_INVOICE_ADD). Everything common to invoices comes
    /// from StorageInvoiceHeaderForm; a receipt adds only the sending storage, shown read-only
    /// when the receipt was made from a transfer of another storage.
    /// </summary>
    public class InvoiceAddForm : StorageInvoiceHeaderForm
    {
        /// <summary>
        /// Casts the object at the form's data path; any other type there throws on access.
        /// </summary>
        private STORAGE_INVOICE_ADD Invoice
        {
            get
            {
                return (STORAGE_INVOICE_ADD)DataObjectAtPath;
            }
        }

        #region Конструктор
        /// <summary>
        /// mm and ms are passed unchanged to the base header form.
        /// </summary>
        public InvoiceAddForm(MARK_MESSAGE mm, MARK_SCHEMES ms) : base(mm, ms)
        {
            InitializeComponent();
        }
        #endregion

        #region CustomInitControls
        protected override void CustomInitControls()
        {
            base.CustomInitControls();
            // The sender is bound, shown by STORAGE name and forced read-only, so it can be seen
            // here but not changed.
            SenderVCLibLinkBox.SetDataPath(STORAGE_INVOICE_ADD.sipSender);
            SenderVCLibLinkBox.DisplayLexem = new Path(STORAGE.siaName);
            SenderVCLibLinkBox.ForceReadOnly = true;
            Connect(SenderVCLibLinkBox);
        }
        #endregion

        #region GetRequiredAttributes
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // The base list is extended rather than replaced, so the common header attributes stay
            // required alongside the sender's name.
            PathsCollection rattrs = base.GetRequiredAttributes(context);
            rattrs.Add(new Path(STORAGE_INVOICE_ADD.sipSender, STORAGE.siaName));
            return rattrs;
        }
        #endregion

        #region RefreshData
        public override void RefreshData()
        {
            // The sender is shown only for a receipt that came from another storage.
            bool hasSender = Invoice != null && Invoice.Sender != null;
            // Visibility is settled before base.RefreshData runs; a null invoice counts as having
            // no sender and hides both controls.
            SenderLabel.Visible = hasSender;
            SenderVCLibLinkBox.Visible = hasSender;
            base.RefreshData();
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.SenderLabel = new System.Windows.Forms.Label();
            this.SenderVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // SenderLabel
            // 
            this.SenderLabel.AutoSize = true;
            this.SenderLabel.Location = new System.Drawing.Point(10, 170);
            this.SenderLabel.Name = "SenderLabel";
            this.SenderLabel.Size = new System.Drawing.Size(74, 13);
            this.SenderLabel.TabIndex = 39;
            this.SenderLabel.Text = "Отправитель:";
            this.SenderLabel.Visible = false;
            // 
            // SenderVCLibLinkBox
            // 
            this.SenderVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SenderVCLibLinkBox.EnteredText = "";
            this.SenderVCLibLinkBox.Location = new System.Drawing.Point(99, 167);
            this.SenderVCLibLinkBox.Name = "SenderVCLibLinkBox";
            this.SenderVCLibLinkBox.Size = new System.Drawing.Size(224, 20);
            this.SenderVCLibLinkBox.TabIndex = 40;
            this.SenderVCLibLinkBox.Visible = false;
            // 
            // InvoiceAddForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SenderLabel);
            this.Controls.Add(this.SenderVCLibLinkBox);
            this.FetchMode = GEst.UI.FetchMode.Custom;
            this.Name = "InvoiceAddForm";
            this.Controls.SetChildIndex(this.SenderVCLibLinkBox, 0);
            this.Controls.SetChildIndex(this.SenderLabel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label SenderLabel;
        private GEst.UI.VCLibLinkBox SenderVCLibLinkBox;
        #endregion
    }
}
