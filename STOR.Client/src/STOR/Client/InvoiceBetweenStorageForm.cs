/*
 * Adds the receiving storage and a return flag to the shared invoice header, and pre-fills a new
 * transfer from an optional storage application. CustomInitControls calls FillFromApplication
 * first, so the invoice already holds the application's values when the base and local controls
 * are bound. Next comes the base binding, then the consumer link box and the return check box.
 * GetRequiredAttributes appends the consumer's name and the return flag to the base list. When the
 * user opens the receiver choice, the OnSelecting handler filters out the sending storage, so a
 * storage cannot be chosen as its own receiver.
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
    /// Header form of a transfer to another storage (INVOICE_WRITE_OFF_BETWEEN_STORAGE). Besides
    /// the common invoice header it records the receiving storage (Consumer) and the return flag.
    /// When the transfer is made from a storage application, a new invoice is filled from it: the
    /// application's supplying storage sends, its requesting storage receives, with its payment
    /// type, and the invoice is linked to the application.
    /// </summary>
    public class InvoiceBetweenStorageForm : StorageInvoiceHeaderForm
    {
        /// <summary>
        /// The application the transfer is made from; when it is null, nothing is pre-filled.
        /// </summary>
        private readonly STORAGE_APPLICATION application;

        private INVOICE_WRITE_OFF_BETWEEN_STORAGE Invoice
        {
            get
            {
                return (INVOICE_WRITE_OFF_BETWEEN_STORAGE)DataObjectAtPath;
            }
        }

        #region Конструктор
        public InvoiceBetweenStorageForm(STORAGE_APPLICATION application, MARK_MESSAGE mm, MARK_SCHEMES ms) : base(mm, ms)
        {
            this.application = application;
            InitializeComponent();
        }
        #endregion

        #region CustomInitControls
        protected override void CustomInitControls()
        {
            // Filling has to come before base.CustomInitControls so that the binding that follows
            // starts from the filled invoice.
            FillFromApplication();
            base.CustomInitControls();

            ConsumerVCLibLinkBox.SetDataPath(INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer);
            ConsumerVCLibLinkBox.DisplayLexem = new Path(STORAGE.siaName);
            // The consumer box searches storages by name and shows them by name.
            ConsumerVCLibLinkBox.SetSearchPath(new PathsList(new Path(STORAGE.siaName)));
            Connect(ConsumerVCLibLinkBox);

            ReturnDbcCheckBox.SetDataPath(INVOICE_WRITE_OFF_BETWEEN_STORAGE.siaReturn);
            Connect(ReturnDbcCheckBox);
        }

        /// <summary>Fills a new invoice from the application it is made for; set fields are kept.</summary>
        private void FillFromApplication()
        {
            INVOICE_WRITE_OFF_BETWEEN_STORAGE invoice = Invoice;
            // Only a new invoice is filled. A missing application, a missing invoice or an
            // existing invoice returns here and is not marked dirty.
            if (application == null || invoice == null || !invoice.IsNew) return;
            // Each field is copied only when the invoice lacks it and the application has it, so
            // values already set win; for example, an invoice with its own payment type keeps it
            // even if the application names another.
            if (invoice.StorageApplication == null)
            {
                invoice.StorageApplication = application;
            }
            if (invoice.Storage == null && application.Supplier != null)
            {
                // The roles cross over: the application's Supplier becomes the sending Storage,
                // and the application's own Storage becomes the Consumer.
                invoice.Storage = application.Supplier;
            }
            if (invoice.Consumer == null && application.Storage != null)
            {
                invoice.Consumer = application.Storage;
            }
            if (invoice.PaymentType == null && application.PaymentType != null)
            {
                invoice.PaymentType = application.PaymentType;
            }
            // Reached whenever the early return is not taken, even if every field was already set
            // and nothing was copied.
            SetDirty();
        }
        #endregion

        #region GetRequiredAttributes
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            PathsCollection rattrs = base.GetRequiredAttributes(context);
            // The consumer's name and the return flag are appended to the base list, which stays
            // intact.
            rattrs.Add(new Path(INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaName));
            rattrs.Add(new Path(INVOICE_WRITE_OFF_BETWEEN_STORAGE.siaReturn));
            return rattrs;
        }
        #endregion

        #region ConsumerVCLibLinkBox_OnSelecting
        private void ConsumerVCLibLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // The receiving storage is any storage but the sending one.
            Criteria hc = new Criteria();
            // With no sending storage chosen yet, the filter stays empty and every storage can be
            // picked.
            if (Invoice != null && Invoice.Storage != null)
            {
                // Excludes the storage whose id equals the sender's; for example, a sender with id
                // 5 gives the hidden filter StorageID != 5.
                hc.Add(new Criterion(new Path(STORAGE.siaStorageID), new ConstOperand(Invoice.Storage.StorageID.Value), CriterionOperator.NotEqual));
            }
            // The filter is rebuilt on each selection, so it follows a sender that was changed
            // after the form opened.
            ConsumerVCLibLinkBox.HiddenFilter = hc;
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
            this.ConsumerLabel = new System.Windows.Forms.Label();
            this.ConsumerVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.ReturnDbcCheckBox = new GEst.UI.DbcCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ConsumerLabel
            // 
            this.ConsumerLabel.AutoSize = true;
            this.ConsumerLabel.Location = new System.Drawing.Point(10, 170);
            this.ConsumerLabel.Name = "ConsumerLabel";
            this.ConsumerLabel.Size = new System.Drawing.Size(62, 13);
            this.ConsumerLabel.TabIndex = 39;
            this.ConsumerLabel.Text = "Получатель:";
            // 
            // ConsumerVCLibLinkBox
            // 
            this.ConsumerVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ConsumerVCLibLinkBox.EnteredText = "";
            this.ConsumerVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ConsumerVCLibLinkBox.Location = new System.Drawing.Point(99, 167);
            this.ConsumerVCLibLinkBox.Name = "ConsumerVCLibLinkBox";
            this.ConsumerVCLibLinkBox.Size = new System.Drawing.Size(303, 20);
            this.ConsumerVCLibLinkBox.TabIndex = 40;
            this.ConsumerVCLibLinkBox.OnSelecting += new System.EventHandler(this.ConsumerVCLibLinkBox_OnSelecting);
            // 
            // ReturnDbcCheckBox
            // 
            this.ReturnDbcCheckBox.AutoSize = true;
            this.ReturnDbcCheckBox.Location = new System.Drawing.Point(412, 169);
            this.ReturnDbcCheckBox.Name = "ReturnDbcCheckBox";
            this.ReturnDbcCheckBox.Size = new System.Drawing.Size(67, 17);
            this.ReturnDbcCheckBox.TabIndex = 41;
            this.ReturnDbcCheckBox.Text = "Возврат";
            this.ReturnDbcCheckBox.UseVisualStyleBackColor = true;
            // 
            // InvoiceBetweenStorageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ConsumerLabel);
            this.Controls.Add(this.ConsumerVCLibLinkBox);
            this.Controls.Add(this.ReturnDbcCheckBox);
            this.FetchMode = GEst.UI.FetchMode.Custom;
            this.Name = "InvoiceBetweenStorageForm";
            this.Controls.SetChildIndex(this.ReturnDbcCheckBox, 0);
            this.Controls.SetChildIndex(this.ConsumerVCLibLinkBox, 0);
            this.Controls.SetChildIndex(this.ConsumerLabel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label ConsumerLabel;
        private GEst.UI.VCLibLinkBox ConsumerVCLibLinkBox;
        private GEst.UI.DbcCheckBox ReturnDbcCheckBox;
        #endregion
    }
}
