/*
 * Edits a write-off invoice by adding a reason selector and two extra link boxes, for supplier and
 * country, to the storage invoice header form. The reason value controls which extra fields
 * appear: reason code 5 shows the supplier box, and codes 24 and 26 show the country box. Changing
 * the reason resets the dependent values and clears the preview through
 * SiPreviewForm.CleanInvoice. When the supplier list opens, its candidates are restricted either
 * to the contract's supplier or to suppliers whose contracts have remains at the invoice's
 * storage.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using GEst;
using GEst.Common;
using GEst.Expression;
using GEst.Processes.UI.ActionChooser;
using GEst.UI;
using GEst.UI.Common;
using STOR.Entities;
using PHARM.Entities;
using GEst.ComponentModel;

namespace STOR.Client
{
    public class InvoiceWriteOffForm : StorageInvoiceHeaderForm
    {
        /// <summary>
        /// Casts the bound data object, so the form must be bound to an INVOICE_WRITE_OFF or every
        /// access below throws.
        /// </summary>
        private INVOICE_WRITE_OFF Invoice
        {
            get
            {
                return (INVOICE_WRITE_OFF)DataObjectAtPath;
            }
        }
        #region Конструктор
        public InvoiceWriteOffForm(MARK_MESSAGE mm, MARK_SCHEMES ms) : base(mm, ms)
        {
            InitializeComponent();
        }
        #endregion

        #region CustomInitControls
        protected override void CustomInitControls()
        {
            base.CustomInitControls();
            // Each control is given its data path before Connect registers it with the form's
            // binding.
            ReasonDbcComboBoxTbl.SetDataPath(INVOICE_WRITE_OFF.sichReason);
            Connect(ReasonDbcComboBoxTbl);

            SupplierVCLibLinkBox.SetDataPath(INVOICE_WRITE_OFF.sipGoodsSupplier);
            // Supplier lookups search by the supplier's name.
            SupplierVCLibLinkBox.SetSearchPath(new PathsList(new Path(GOODS_SUPPLIER.siaName)));
            Connect(SupplierVCLibLinkBox);

            CountryVCLibLinkBox.SetDataPath(INVOICE_WRITE_OFF.sipCountry);
            Connect(CountryVCLibLinkBox);
        }
        #endregion

        #region GetRequiredAttributes
        /// <summary>
        /// Adds the attributes that this form reads: the supplier, the reason, the storage mark
        /// used by RefreshData, and the contract supplier's display name.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            PathsCollection rattrs = base.GetRequiredAttributes(context);
            rattrs.Add(new Path(INVOICE_WRITE_OFF.sipGoodsSupplier));
            rattrs.Add(new Path(INVOICE_WRITE_OFF.sichReason));
            rattrs.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMark));
            rattrs.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier, BaseObject.SSDisplayName));
            return rattrs;
        }
        #endregion

        #region RefreshData
        public override void RefreshData()
        {
            // The schema box is locked only when the form is forced read-only and the storage mark
            // is true.
            SchemaLinkBox.ForceReadOnly = ForceReadOnly && Invoice.Storage.Mark.Value;

            // This only makes the supplier controls visible; they are hidden in the reason handler
            // when another reason is chosen.
            if (!Invoice.Reason.IsNull && Invoice.Reason.Value == 5)
            {
                SupplierLabel.Visible = true;
                SupplierVCLibLinkBox.Visible = true;
            }
            CountryVCLibLinkBox.Visible = (!Invoice.Reason.IsNull && (Invoice.Reason.Value == 24 || Invoice.Reason.Value == 26));
            CountryLabel.Visible = CountryVCLibLinkBox.Visible;
            base.RefreshData();
        }
        #endregion

        #region ReasonDbcComboBoxTbl_OnEdited
        private void ReasonDbcComboBoxTbl_OnEdited(object sender, EventArgs e)
        {
            // Any reason change discards the chosen country, even if the country box stays
            // visible, e.g. when switching from 24 to 26.
            Invoice.Country = null;
            CountryVCLibLinkBox.Visible = (!Invoice.Reason.IsNull && (Invoice.Reason.Value == 24 || Invoice.Reason.Value == 26));
            CountryLabel.Visible = CountryVCLibLinkBox.Visible;

            if (!Invoice.Reason.IsNull && Invoice.Reason.Value == 5)
            {
                SupplierLabel.Visible = true;
                SupplierVCLibLinkBox.Visible = true;
                // For reason 5 the supplier defaults to the contract's supplier, or to null when
                // there is no contract.
                if (Invoice.SupplierContract != null)
                {
                    Invoice.GoodsSupplier = Invoice.SupplierContract.GoodsSupplier;
                }
                else
                {
                    Invoice.GoodsSupplier = null;
                }

                SiPreviewForm.CleanInvoice(true);
            }
            else
            {
                SupplierLabel.Visible = false;
                SupplierVCLibLinkBox.Visible = false;
                Invoice.GoodsSupplier = null;
            }
            // Marks the form modified and redraws both link boxes so they show the values just
            // reset.
            SetDirty();
            SupplierVCLibLinkBox.RefreshData();
            CountryVCLibLinkBox.RefreshData();
        }
        #endregion

        #region SupplierVCLibLinkBox_OnEdited
        /// <summary>
        /// The preview is cleared only when a supplier was actually chosen, not when it was
        /// cleared.
        /// </summary>
        private void SupplierVCLibLinkBox_OnEdited(object sender, EventArgs e)
        {
            if (Invoice.GoodsSupplier != null)
            {
                SiPreviewForm.CleanInvoice(true);
            }
        }
        #endregion   

        #region SupplierVCLibLinkBox_OnSelecting
        private void SupplierVCLibLinkBox_OnSelecting(object sender, EventArgs e)
        {
            Criteria hc = new Criteria();
            // With a contract, the filter admits only the contract's own supplier. This reads
            // GoodsSupplierID.Value, so the contract's supplier must be set.
            if (Invoice.SupplierContract != null)
            {
                hc.Add(new Criterion(new Path(GOODS_SUPPLIER.siaGoodsSupplierID)
                , new ConstOperand(Invoice.SupplierContract.GoodsSupplier.GoodsSupplierID.Value)));
            }
            else
            {
                // Without a contract, this keeps suppliers for which a STOR.REMAINS row exists at
                // this invoice's storage whose contract belongs to that supplier. OwnerQueryLevel
                // = 1 ties the inner supplier ID to the supplier being filtered.
                CriterionExists ecrn = new CriterionExists();
                ecrn.EntityName = "STOR.REMAINS";
                Criteria cr = new Criteria();
                cr.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(Invoice.Storage)));
                cr.Add(new Criterion(new Path(REMAINS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier, GOODS_SUPPLIER.siaGoodsSupplierID)
                , new Path(GOODS_SUPPLIER.siaGoodsSupplierID) { OwnerQueryLevel = 1 }));
                ecrn.Condition = cr;
                hc.Add(ecrn);
            }
            SupplierVCLibLinkBox.HiddenFilter = hc;
        }
        #endregion        

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ReasonLabel = new System.Windows.Forms.Label();
            this.ReasonDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.SupplierLabel = new System.Windows.Forms.Label();
            this.SupplierVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.CountryVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.CountryLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // SiPreviewForm
            // 
            this.SiPreviewForm.FetchMode = GEst.UI.FetchMode.Custom;
            // 
            // ReasonLabel
            // 
            this.ReasonLabel.AutoSize = true;
            this.ReasonLabel.Location = new System.Drawing.Point(10, 170);
            this.ReasonLabel.Name = "ReasonLabel";
            this.ReasonLabel.Size = new System.Drawing.Size(53, 13);
            this.ReasonLabel.TabIndex = 39;
            this.ReasonLabel.Text = "Причина:";
            // 
            // ReasonDbcComboBoxTbl
            // 
            this.ReasonDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.ReasonDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ReasonDbcComboBoxTbl.FormattingEnabled = true;
            this.ReasonDbcComboBoxTbl.Location = new System.Drawing.Point(99, 167);
            this.ReasonDbcComboBoxTbl.Name = "ReasonDbcComboBoxTbl";
            this.ReasonDbcComboBoxTbl.Size = new System.Drawing.Size(224, 21);
            this.ReasonDbcComboBoxTbl.TabIndex = 40;
            this.ReasonDbcComboBoxTbl.OnEdited += new System.EventHandler(this.ReasonDbcComboBoxTbl_OnEdited);
            // 
            // SupplierLabel
            // 
            this.SupplierLabel.AutoSize = true;
            this.SupplierLabel.Location = new System.Drawing.Point(329, 170);
            this.SupplierLabel.Name = "SupplierLabel";
            this.SupplierLabel.Size = new System.Drawing.Size(68, 13);
            this.SupplierLabel.TabIndex = 41;
            this.SupplierLabel.Text = "Поставщик:";
            this.SupplierLabel.Visible = false;
            // 
            // SupplierVCLibLinkBox
            // 
            this.SupplierVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SupplierVCLibLinkBox.EnteredText = "";
            this.SupplierVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.SupplierVCLibLinkBox.Location = new System.Drawing.Point(403, 167);
            this.SupplierVCLibLinkBox.Name = "SupplierVCLibLinkBox";
            this.SupplierVCLibLinkBox.Size = new System.Drawing.Size(303, 20);
            this.SupplierVCLibLinkBox.TabIndex = 42;
            this.SupplierVCLibLinkBox.Visible = false;
            this.SupplierVCLibLinkBox.OnEdited += new System.EventHandler(this.SupplierVCLibLinkBox_OnEdited);
            this.SupplierVCLibLinkBox.OnSelecting += new System.EventHandler(this.SupplierVCLibLinkBox_OnSelecting);
            // 
            // CountryVCLibLinkBox
            // 
            this.CountryVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.CountryVCLibLinkBox.EnteredText = "";
            this.CountryVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CountryVCLibLinkBox.Location = new System.Drawing.Point(99, 193);
            this.CountryVCLibLinkBox.Name = "CountryVCLibLinkBox";
            this.CountryVCLibLinkBox.Size = new System.Drawing.Size(224, 20);
            this.CountryVCLibLinkBox.TabIndex = 42;
            this.CountryVCLibLinkBox.Visible = false;
            // 
            // CountryLabel
            // 
            this.CountryLabel.AutoSize = true;
            this.CountryLabel.Location = new System.Drawing.Point(10, 196);
            this.CountryLabel.Name = "CountryLabel";
            this.CountryLabel.Size = new System.Drawing.Size(46, 13);
            this.CountryLabel.TabIndex = 43;
            this.CountryLabel.Text = "Страна:";
            this.CountryLabel.Visible = false;
            // 
            // InvoiceWriteOffForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CountryLabel);
            this.Controls.Add(this.SupplierLabel);
            this.Controls.Add(this.CountryVCLibLinkBox);
            this.Controls.Add(this.SupplierVCLibLinkBox);
            this.Controls.Add(this.ReasonLabel);
            this.Controls.Add(this.ReasonDbcComboBoxTbl);
            this.FetchMode = GEst.UI.FetchMode.Custom;
            this.Name = "InvoiceWriteOffForm";
            this.Controls.SetChildIndex(this.SiPreviewForm, 0);
            this.Controls.SetChildIndex(this.ReasonDbcComboBoxTbl, 0);
            this.Controls.SetChildIndex(this.ReasonLabel, 0);
            this.Controls.SetChildIndex(this.SupplierVCLibLinkBox, 0);
            this.Controls.SetChildIndex(this.CountryVCLibLinkBox, 0);
            this.Controls.SetChildIndex(this.SupplierLabel, 0);
            this.Controls.SetChildIndex(this.CountryLabel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Designer container released in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label ReasonLabel;
        private GEst.UI.DbcComboBoxTbl ReasonDbcComboBoxTbl;
        private System.Windows.Forms.Label SupplierLabel;
        private GEst.UI.VCLibLinkBox SupplierVCLibLinkBox;
        private GEst.UI.VCLibLinkBox CountryVCLibLinkBox;
        private System.Windows.Forms.Label CountryLabel;
        #endregion
    }
}
