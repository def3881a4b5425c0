/*
 * Edits the header of a destruction invoice and manages its destruction act. CustomInitControls
 * binds the destruction storage link box and the contract fields. RefreshData derives read-only
 * mode and the state of the act buttons from the invoice State. The fistRefresh flag is shared by
 * RefreshData and the checkbox handler, so the first sync of the checkbox does not write to the
 * invoice. Both act buttons save through SiPreviewForm.SaveInvoice and fetch the act link again
 * before they open or delete the act.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using STOR.Entities;
using GEst.UI.Common;
using GEst.Processes.UI;
using PHARM.Entities;
using GEst.ComponentModel;

namespace STOR.Client
{
  #region [InvoiceOfDestructionForm]
  /// <summary>
  /// Header form for a destruction invoice: it picks the storage where goods are destroyed, records
  /// the contract, and opens or deletes the destruction act once the invoice is posted.
  /// </summary>
  public class InvoiceOfDestructionForm : StorageInvoiceHeaderForm
    {
        /// <summary>
        /// A direct cast, so a bound object of another type throws InvalidCastException here and in
        /// every handler that reads Invoice.
        /// </summary>
        private INVOICE_OF_DESTRUCTION Invoice
        {
            get { return (INVOICE_OF_DESTRUCTION) base.DataObjectAtPath; }
        }
        #region Конструктор
        public InvoiceOfDestructionForm(MARK_MESSAGE mm, MARK_SCHEMES ms) : base(mm, ms)
      {
        InitializeComponent();
      }
      #endregion
      #region CustomInitControls
      protected override void CustomInitControls()
     {
        base.CustomInitControls();
        // The link box edits the DestructionStorage reference and shows the storage's Name as its
        // text.
        DestructionStorageVCLibLinkBox.SetDataPath(new Path(INVOICE_OF_DESTRUCTION.sipDestructionStorage));
        DestructionStorageVCLibLinkBox.DisplayLexem = new Path(STORAGE.siaName);
        Connect(DestructionStorageVCLibLinkBox);

        ContractNumberTextBox.SetDataPath(INVOICE_OF_DESTRUCTION.siaContractNumber);
        Connect(ContractNumberTextBox);
        ContractDateDateBox.SetDataPath(INVOICE_OF_DESTRUCTION.siaContractDate);
        Connect(ContractDateDateBox);
    }
    #endregion
    #region GetRequiredAttributes
    public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
    {
       // These paths are added to the base set because RefreshData and the button handlers read
       // each of them.
       PathsCollection rattrs = base.GetRequiredAttributes(context);
       rattrs.Add(new Path(INVOICE_OF_DESTRUCTION.sipDestructionStorage));
        // State drives read-only mode and button visibility in RefreshData. The act and the
        // destruction storage decide whether DeleteActButton is enabled.
        rattrs.Add(new Path(STORAGE_INVOICE.sichState));
        rattrs.Add(new Path(INVOICE_OF_DESTRUCTION.silActOfDestruction));
        return rattrs;
    }
    #endregion
   #region RefreshData
       /// <summary>
       /// Stays true until the first RefreshData, so the first programmatic set of the checkbox
       /// does not run CurrentStorageCheckBox_CheckedChanged.
       /// </summary>
       private bool fistRefresh = true;
       public override void RefreshData()
       {
    // Once posted, the form is forced read-only. Nothing here clears ForceReadOnly again.
    if (Invoice.State.Value == (int)INVOICE_STATE.Posted) ForceReadOnly = true;
    // When the form is read-only the checkbox is disabled, so the destruction storage cannot be
    // changed through it.
    CurrentStorageCheckBox.Enabled = !ForceReadOnly;
    if (fistRefresh)
    {
    // This runs while fistRefresh is still true, so the change handler skips it and the stored
    // destruction storage is not overwritten or marked dirty.
    CurrentStorageCheckBox.Checked = Invoice.DestructionStorage == Invoice.Storage;
    fistRefresh = false;
    }
    // The act button and the delete button are hidden unless the invoice is posted.
    DestructionActButton.Visible = Invoice.State.Value == (int)INVOICE_STATE.Posted;
    DeleteActButton.Visible = Invoice.State.Value == (int)INVOICE_STATE.Posted;
    // Deleting needs an existing act and a destruction storage, and is offered only for posted
    // invoices.
    DeleteActButton.Enabled = DeleteActButton.Visible && (Invoice.ActOfDestruction!=null && Invoice.DestructionStorage != null);
    // The RV checkbox is disabled on every refresh of this form.
    RVCheckBox.Enabled = false;
    // The base refresh runs last, after this form's control states are set.
    base.RefreshData();
    }
    #endregion
    #region ConsumerVCLibLinkBox_OnSelecting
    private void ConsumerVCLibLinkBox_OnSelecting(object sender, EventArgs e)
    {
    if (Invoice.Storage != null)
    {
    // An Or condition. It matches storages that list the invoice's storage among their suppliers,
    // or the invoice's storage itself. Example: for an invoice on storage A, a storage B with a
    // SUPPLIER row whose Supplier is A qualifies, and A qualifies through its own StorageID.
    Criteria criteria = new Criteria(ConditionType.Or);
    CriterionChildExists cce = new CriterionChildExists();
    cce.Path = new Path(STORAGE.sicSuppliers);
    cce.EntityName = "STOR.SUPPLIER";
    cce.Condition = new Criterion(new Path(SUPPLIER.sipSupplier), new BaseObjectOperand(Invoice.Storage));
    criteria.Add(cce);
    criteria.Add(new Criterion(new Path(STORAGE.siaStorageID), new ConstOperand(Invoice.Storage.StorageID.Value)));
    // When the invoice has no storage, the filter set by an earlier selection stays in place.
    DestructionStorageVCLibLinkBox.HiddenFilter = criteria;
    }
    }
    #endregion
    #region CurrentStorageCheckBox_CheckedChanged
    private void CurrentStorageCheckBox_CheckedChanged(object sender, EventArgs e)
    {
    if (!fistRefresh)
    {
    if (CurrentStorageCheckBox.Checked)
    {
    // Checked copies the invoice's own storage and unchecked clears it. Either way the link box is
    // refreshed to show the new value.
    Invoice.DestructionStorage = Invoice.Storage;
    }
    else
    {
    Invoice.DestructionStorage = null;
    }
    // SetDirty marks the header as changed, so the new destruction storage is included in the next
    // save.
    SetDirty();
    DestructionStorageVCLibLinkBox.RefreshData();
    }
    }
    #endregion
    #region DestructionActButton_Click
    private void DestructionActButton_Click(object sender, EventArgs e)
    {
    // The invoice is saved first, then only the act link is fetched again, so State and
    // ActOfDestruction reflect what was stored.
    if (SiPreviewForm.SaveInvoice())
    {
    // A fresh collection replaces any earlier fetch list, so this Fetch asks only for the act
    // link.
    Invoice.FetchAttributes = new PathsCollection();
    Invoice.FetchAttributes.Add(new Path(INVOICE_OF_DESTRUCTION.silActOfDestruction));
    Invoice.Fetch();
    if (Invoice.State.Value == (int)INVOICE_STATE.Posted)
    {
    // A new act is attached to a clone, so the form's own invoice object is not changed by opening
    // the act form.
    INVOICE_OF_DESTRUCTION clone = (INVOICE_OF_DESTRUCTION)Invoice.Clone();
    if (clone.ActOfDestruction == null)
    {
    // The new act is created in the clone's apartment and linked back to the clone, so the act and
    // its invoice share one context.
    clone.ActOfDestruction = ACT_OF_DESTRUCTION.GetInstance(true, clone.Apartment);
    clone.ActOfDestruction.InvoiceOfDestruction = clone;
    }

    // Delete is enabled only when the act form returns an ACT_OF_DESTRUCTION.
    if (OpenFormProcess.Run(clone.ActOfDestruction, true) is ACT_OF_DESTRUCTION)
    {
    // Delete is enabled here without a refresh. RefreshData later computes it again from
    // ActOfDestruction and DestructionStorage.
    DeleteActButton.Enabled = true;
    }
    }
    else
    MessageBox.Show("Накладная не проведена!", "Акт уничтожения", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
    }
    #endregion
    #region DeleteActButton_Click
    /// <summary>
    /// Unlike the act button, this handler shows no message when the invoice is not posted. It only
    /// checks that an act exists after the fetch.
    /// </summary>
    private void DeleteActButton_Click(object sender, EventArgs e)
    {
    if (SiPreviewForm.SaveInvoice())
    {
    Invoice.FetchAttributes = new PathsCollection();
    // The act link is fetched again after saving, so the act that is deleted is the one currently
    // stored.
    Invoice.FetchAttributes.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.silActOfDestruction));
    Invoice.Fetch();
    if (Invoice.ActOfDestruction != null)
    {
    Invoice.ActOfDestruction.Delete();
    // Delete is disabled once the act is deleted. A later RefreshData also keeps it disabled while
    // ActOfDestruction is null.
    DeleteActButton.Enabled = false;
    }
    }
    }
    #endregion

      #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Designer components are disposed only when disposing is true. On the finalizer path only
      // the base cleanup runs.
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
        this.StorageFromLabel = new System.Windows.Forms.Label();
        this.DestructionStorageVCLibLinkBox = new GEst.UI.VCLibLinkBox();
        this.label11 = new System.Windows.Forms.Label();
        this.ContractNumberTextBox = new GEst.UI.DbcTextBox();
        this.label14 = new System.Windows.Forms.Label();
        this.ContractDateDateBox = new GEst.UI.VCLibDateBox();
        this.CurrentStorageCheckBox = new System.Windows.Forms.CheckBox();
        this.DestructionActButton = new System.Windows.Forms.Button();
        this.DeleteActButton = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
        this.SuspendLayout();
        // 
        // SiPreviewForm
        // 
        this.SiPreviewForm.FetchMode = GEst.UI.FetchMode.Custom;
        this.SiPreviewForm.TabIndex = 9;
        // 
        // SpendButton
        // 
        this.SpendButton.TabIndex = 10;
        // 
        // StorageFromLabel
        // 
        this.StorageFromLabel.AutoSize = true;
        this.StorageFromLabel.Location = new System.Drawing.Point(10, 166);
        this.StorageFromLabel.Name = "StorageFromLabel";
        this.StorageFromLabel.Size = new System.Drawing.Size(109, 13);
        this.StorageFromLabel.TabIndex = 22;
        this.StorageFromLabel.Text = "Склад уничтожения:";
        // 
        // DestructionStorageVCLibLinkBox
        // 
        this.DestructionStorageVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.DestructionStorageVCLibLinkBox.EnteredText = "";
        this.DestructionStorageVCLibLinkBox.Location = new System.Drawing.Point(125, 164);
        this.DestructionStorageVCLibLinkBox.Name = "DestructionStorageVCLibLinkBox";
        this.DestructionStorageVCLibLinkBox.Size = new System.Drawing.Size(477, 20);
        this.DestructionStorageVCLibLinkBox.TabIndex = 6;
        this.DestructionStorageVCLibLinkBox.OnSelecting += new System.EventHandler(this.ConsumerVCLibLinkBox_OnSelecting);
        // 
        // label11
        // 
        this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.label11.Enabled = false;
        this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.label11.Location = new System.Drawing.Point(0, 0);
        this.label11.Name = "label11";
        this.label11.Size = new System.Drawing.Size(706, 13);
        this.label11.TabIndex = 39;
        this.label11.Text = "(Ctrl+Enter - ввести кол-во, Enter - открыть форму элемента)";
        this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // ContractNumberTextBox
        // 
        this.ContractNumberTextBox.Location = new System.Drawing.Point(125, 190);
        this.ContractNumberTextBox.Name = "ContractNumberTextBox";
        this.ContractNumberTextBox.Size = new System.Drawing.Size(103, 20);
        this.ContractNumberTextBox.TabIndex = 108;
        // 
        // label14
        // 
        this.label14.AutoSize = true;
        this.label14.Location = new System.Drawing.Point(10, 193);
        this.label14.Name = "label14";
        this.label14.Size = new System.Drawing.Size(99, 13);
        this.label14.TabIndex = 109;
        this.label14.Text = "Договор(№/дата):";
        // 
        // ContractDateDateBox
        // 
        this.ContractDateDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.ContractDateDateBox.EditTextInShortDateFromat = true;
        this.ContractDateDateBox.Location = new System.Drawing.Point(234, 190);
        this.ContractDateDateBox.Name = "ContractDateDateBox";
        this.ContractDateDateBox.Size = new System.Drawing.Size(120, 20);
        this.ContractDateDateBox.TabIndex = 110;
        // 
        // CurrentStorageCheckBox
        // 
        this.CurrentStorageCheckBox.AutoSize = true;
        this.CurrentStorageCheckBox.Location = new System.Drawing.Point(608, 165);
        this.CurrentStorageCheckBox.Name = "CurrentStorageCheckBox";
        this.CurrentStorageCheckBox.Size = new System.Drawing.Size(104, 17);
        this.CurrentStorageCheckBox.TabIndex = 111;
        this.CurrentStorageCheckBox.Text = "Текущий склад";
        this.CurrentStorageCheckBox.UseVisualStyleBackColor = true;
        this.CurrentStorageCheckBox.CheckedChanged += new System.EventHandler(this.CurrentStorageCheckBox_CheckedChanged);
        // 
        // DestructionActButton
        // 
        this.DestructionActButton.Location = new System.Drawing.Point(360, 188);
        this.DestructionActButton.Name = "DestructionActButton";
        this.DestructionActButton.Size = new System.Drawing.Size(322, 23);
        this.DestructionActButton.TabIndex = 112;
        this.DestructionActButton.Text = "Акт уничтожения";
        this.DestructionActButton.UseVisualStyleBackColor = true;
        this.DestructionActButton.Click += new System.EventHandler(this.DestructionActButton_Click);
        // 
        // DeleteActButton
        // 
        this.DeleteActButton.Image = global::STOR.Client.Properties.Resources.Delete;
        this.DeleteActButton.Location = new System.Drawing.Point(688, 188);
        this.DeleteActButton.Name = "DeleteActButton";
        this.DeleteActButton.Size = new System.Drawing.Size(28, 23);
        this.DeleteActButton.TabIndex = 113;
        this.DeleteActButton.UseVisualStyleBackColor = true;
        this.DeleteActButton.Click += new System.EventHandler(this.DeleteActButton_Click);
        // 
        // InvoiceOfDestructionForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.DeleteActButton);
        this.Controls.Add(this.DestructionActButton);
        this.Controls.Add(this.CurrentStorageCheckBox);
        this.Controls.Add(this.ContractDateDateBox);
        this.Controls.Add(this.label14);
        this.Controls.Add(this.ContractNumberTextBox);
        this.Controls.Add(this.StorageFromLabel);
        this.Controls.Add(this.DestructionStorageVCLibLinkBox);
        this.FetchMode = GEst.UI.FetchMode.Custom;
        this.Name = "InvoiceOfDestructionForm";
        this.Controls.SetChildIndex(this.SiPreviewForm, 0);
        this.Controls.SetChildIndex(this.DestructionStorageVCLibLinkBox, 0);
        this.Controls.SetChildIndex(this.StorageFromLabel, 0);
        this.Controls.SetChildIndex(this.ContractNumberTextBox, 0);
        this.Controls.SetChildIndex(this.label14, 0);
        this.Controls.SetChildIndex(this.ContractDateDateBox, 0);
        this.Controls.SetChildIndex(this.CurrentStorageCheckBox, 0);
        this.Controls.SetChildIndex(this.DestructionActButton, 0);
        this.Controls.SetChildIndex(this.DeleteActButton, 0);
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();


    }

    private System.ComponentModel.IContainer components;
    private GEst.UI.VCLibLinkBox DestructionStorageVCLibLinkBox;
    private System.Windows.Forms.Label StorageFromLabel;
    private System.Windows.Forms.Label label11;
    private GEst.UI.DbcTextBox ContractNumberTextBox;
    private System.Windows.Forms.Label label14;
    private GEst.UI.VCLibDateBox ContractDateDateBox;
    /// <summary>
    /// When checked, it means that the destruction storage is the invoice's own storage.
    /// </summary>
    private System.Windows.Forms.CheckBox CurrentStorageCheckBox;
    private System.Windows.Forms.Button DestructionActButton;
    private System.Windows.Forms.Button DeleteActButton;
      #endregion
  }
  #endregion
}
