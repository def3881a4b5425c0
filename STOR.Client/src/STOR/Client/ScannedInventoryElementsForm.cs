/*
 * Edits one scanned inventory element: the Sgtin, barcode, type, ordinal number and Amount are
 * shown read-only, while the user enters a quantity and picks the package type it is counted in.
 * CustomInitControls binds each box to an attribute of the data object. GetRequiredAttributes adds
 * the batch and bill-of-goods data that the package filter and the recalculation read. Opening the
 * package type box runs PackTypeLinkBox_OnSelecting, which narrows the offered types. Editing the
 * quantity or the package type calls RecalculateItem, which writes Amount on the data object and
 * refreshes the read-only displays.
 */
using System.Drawing;
using System.Windows.Forms;
using STOR.Entities;

namespace STOR.Client
{
  public class ScannedInventoryElementsForm : STORDataForm
  {
    private System.ComponentModel.IContainer components = null;
    private GEst.UI.DbcTextBox SgtinDbcTextBox;
    private GEst.UI.DbcTextBox BarcodeDbcTextBox;
    private GEst.UI.DbcComboBoxTbl TypeDbcComboBoxTbl;
    private GEst.UI.STORNumBox OrdinalNumberSTORNumBox;
    private GEst.UI.STORNumBox AmountSTORNumBox;
    private System.Windows.Forms.Label SgtinLabel;
    private System.Windows.Forms.Label BarcodeLabel;
    private System.Windows.Forms.Label TypeLabel;
    private System.Windows.Forms.Label OrdinalNumberLabel;
    private System.Windows.Forms.Label AmountLabel;
    /// <summary>
    /// Read-only box for the inventory element's purchase package type, the unit Amount is
    /// expressed in; it sits beside AmountSTORNumBox.
    /// </summary>
    private GEst.UI.VCLibLinkBox PackageTypeVCLibLinkBox;
    /// <summary>
    /// Editable package type in which SpecAmountNumBox's quantity is counted; RecalculateItem uses
    /// it as the source unit of the conversion.
    /// </summary>
    private GEst.UI.VCLibLinkBox PackTypeLinkBox;
    private System.Windows.Forms.Label label1;
    private GEst.UI.STORNumBox SpecAmountNumBox;

    /// <summary>
    /// The cast is redone on every access, so it always reflects the current DataObjectAtPath; a
    /// data object of another type throws InvalidCastException here.
    /// </summary>
    private SCANNED_INVENTORY_ELEMENTS ScannedInventoryElements { get { return (SCANNED_INVENTORY_ELEMENTS)DataObjectAtPath; } }

    public ScannedInventoryElementsForm() : base()
    {
      // Creates the boxes and attaches the OnEdited and OnSelecting handlers; CustomInitControls
      // binds these same fields, so it must not run before this.
      InitializeComponent();
    }

    /// <summary>
    /// Each control is bound to its attribute and then connected; the purchase package type box
    /// follows the path through InventoryElements rather than a direct attribute.
    /// </summary>
    protected override void CustomInitControls()
    {
      SgtinDbcTextBox.SetDataPath((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.siaSgtin);
      Connect(SgtinDbcTextBox);
      BarcodeDbcTextBox.SetDataPath((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.siaBarcode);
      Connect(BarcodeDbcTextBox);
      TypeDbcComboBoxTbl.SetDataPath((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.sichType);
      Connect(TypeDbcComboBoxTbl);
      OrdinalNumberSTORNumBox.SetDataPath((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.siaOrdinalNumber);
      Connect(OrdinalNumberSTORNumBox);
      AmountSTORNumBox.SetDataPath((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.siaAmount);
      Connect(AmountSTORNumBox);
      SpecAmountNumBox.SetDataPath((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.siaSpecifiedQuantity);
      Connect(SpecAmountNumBox);
      PackageTypeVCLibLinkBox.SetDataPath(new GEst.Expression.Path(new GEst.Expression.ILexem[] { SCANNED_INVENTORY_ELEMENTS.sipInventoryElements, INVENTORY_ELEMENTS.sipPackageTypePrice }));
      Connect(PackageTypeVCLibLinkBox);
      PackTypeLinkBox.SetDataPath((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.sipSpecifiedPackageType);
      Connect(PackTypeLinkBox);
    }
    /// <summary>
    /// These paths are read by RecalculateItem and the package filter: the coefficients and
    /// coefficient types of the batch and of the bill of goods, the purchase package type, and the
    /// fields written back.
    /// </summary>
    public override GEst.Expression.PathsCollection GetRequiredAttributes(GEst.RequiredAttributeContext context)
    {
      // Starts from the base collection so attributes the base form requests are kept and these
      // are only added to it.
      GEst.Expression.PathsCollection res = base.GetRequiredAttributes(context);
      res.Add(new GEst.Expression.Path((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.siaAmount));
      res.Add(new GEst.Expression.Path((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.siaSpecifiedQuantity));
      res.Add(new GEst.Expression.Path((GEst.Expression.Step)SCANNED_INVENTORY_ELEMENTS.sipSpecifiedPackageType));
      res.Add(new GEst.Expression.Path(new GEst.Expression.ILexem[] { SCANNED_INVENTORY_ELEMENTS.sipRemains, REMAINS.siaPackageCoefficient }));
      res.Add(new GEst.Expression.Path(new GEst.Expression.ILexem[] { SCANNED_INVENTORY_ELEMENTS.sipRemains, REMAINS.siaPackageCoefficientType }));
      res.Add(new GEst.Expression.Path(new GEst.Expression.ILexem[] { SCANNED_INVENTORY_ELEMENTS.sipInventoryElements, INVENTORY_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficient }));
      res.Add(new GEst.Expression.Path(new GEst.Expression.ILexem[] { SCANNED_INVENTORY_ELEMENTS.sipInventoryElements, INVENTORY_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaPackageCoefficientType }));
      res.Add(new GEst.Expression.Path(new GEst.Expression.ILexem[] { SCANNED_INVENTORY_ELEMENTS.sipInventoryElements, INVENTORY_ELEMENTS.sipPackageTypePrice }));
      return res;
    }
    /// <summary>
    /// Changing either the quantity or the package type recalculates Amount.
    /// </summary>
    private void SpecAmountNumBox_OnEdited(object sender, System.EventArgs e)
    {
      RecalculateItem();
    }
    private void PackTypeLinkBox_OnSelecting(object sender, System.EventArgs e)
    {
      // Both filters are cleared first so a filter built for an earlier item, batch or product,
      // never carries over to this one.
      PackTypeLinkBox.PreferredFilter = null;
      PackTypeLinkBox.HiddenFilter = null;
      
      // The batch takes precedence. If the item has both a batch and a bill of goods, only the
      // batch's linked package types are offered, and the bill-of-goods branch is not reached.
      if (ScannedInventoryElements.Remains != null)
      {
        GEst.Expression.Criteria res = new GEst.Expression.Criteria();
        GEst.Expression.CriterionExists typeExists = new GEst.Expression.CriterionExists();
        // The EXISTS subquery runs over the link rows between batches and package types. Only its
        // condition below decides which rows count.
        typeExists.EntityName = "STOR.REMAINS_LINK_PACKAGE_TYPE";
        GEst.Expression.Criteria topExistsCondition = new GEst.Expression.Criteria();
        // The batch id is a constant, so the filter is rebuilt on every open; without Remains this
        // branch is skipped, since RemainsID would be read from null.
        topExistsCondition.Add(new GEst.Expression.Criterion(new GEst.Expression.Path((GEst.Expression.Step)REMAINS_LINK_PACKAGE_TYPE.sipRemains), new GEst.Expression.ConstOperand(ScannedInventoryElements.Remains.RemainsID.Value)));
        // OwnerQueryLevel = 1 ties the link's package type to the PACKAGE_TYPE row of the outer
        // query, so only types linked to this batch pass the EXISTS.
        topExistsCondition.Add(new GEst.Expression.Criterion(new GEst.Expression.Path((GEst.Expression.Step)REMAINS_LINK_PACKAGE_TYPE.sipPackageType), new GEst.Expression.Path((GEst.Expression.Step)PHARM.Entities.PACKAGE_TYPE.siaPackageTypeID) { OwnerQueryLevel = 1 }));
        // Only HiddenFilter is given a value. PreferredFilter stays null from the reset above.
        typeExists.Condition = topExistsCondition;
        res.Add(typeExists);
        PackTypeLinkBox.HiddenFilter = res;
      }
      else if (ScannedInventoryElements.InventoryElements.BillOfGoods != null)
      {
        // With no batch, the offered types come from the product forms of the bill of goods; with
        // neither, both filters stay cleared.
        GEst.Expression.Criteria res = new GEst.Expression.Criteria();
        // Mirrors the batch branch but searches product form rows keyed by the bill of goods id.
        GEst.Expression.CriterionExists GtexsExists = new GEst.Expression.CriterionExists();
        GtexsExists.EntityName = "PHARM.PRODUCT_FORM";
        GEst.Expression.Criteria GtexCondition = new GEst.Expression.Criteria();
        GtexCondition.Add(new GEst.Expression.Criterion(new GEst.Expression.Path((GEst.Expression.Step)PHARM.Entities.PRODUCT_FORM.sipBillOfGoods), new GEst.Expression.ConstOperand(ScannedInventoryElements.InventoryElements.BillOfGoods.BillOfGoodsID.Value)));
        // Same outer-query link as the batch branch: the product form's package type must equal
        // the candidate PACKAGE_TYPE.
        GtexCondition.Add(new GEst.Expression.Criterion(new GEst.Expression.Path((GEst.Expression.Step)PHARM.Entities.PRODUCT_FORM.sipPackageType), new GEst.Expression.Path((GEst.Expression.Step)PHARM.Entities.PACKAGE_TYPE.siaPackageTypeID) { OwnerQueryLevel = 1 }));
        GtexsExists.Condition = GtexCondition;
        res.Add(GtexsExists);
        PackTypeLinkBox.HiddenFilter = res;
      }
    }
    private void PackTypeLinkBox_OnEdited(object sender, System.EventArgs e)
    {
      RecalculateItem();
    }

    /// <summary>
    /// Converts the entered quantity and chosen package type into Amount in purchase units, using
    /// the batch when there is one and the bill of goods otherwise.
    /// </summary>
    private void RecalculateItem()
    {
      // The branch order matches PackTypeLinkBox_OnSelecting, so the conversion uses the same
      // source the offered types came from. Example: with no batch, a bill of goods, a chosen type
      // and quantity 3, Amount becomes GetBgAmount(bill of goods, 3, chosen type, purchase type).
      if (ScannedInventoryElements.Remains == null)
      {
        if (ScannedInventoryElements.InventoryElements.BillOfGoods != null)
        {
          // Amount is left unchanged until both a package type and a quantity are present, so a
          // half-filled entry keeps the last computed value.
          if (ScannedInventoryElements.SpecifiedPackageType != null && !ScannedInventoryElements.SpecifiedQuantity.IsNull)
            ScannedInventoryElements.Amount.Value = INVOICE_ITEM.GetBgAmount(ScannedInventoryElements.InventoryElements.BillOfGoods, ScannedInventoryElements.SpecifiedQuantity.Value, ScannedInventoryElements.SpecifiedPackageType, ScannedInventoryElements.InventoryElements.PackageTypePrice);
        }
        else
        {
          // With neither batch nor bill of goods there is nothing to convert against, so both
          // quantities are reset to zero.
          ScannedInventoryElements.Amount.Value = 0;
          // The entered quantity is overwritten with 0 as well, so the item is left with no
          // quantity and no Amount.
          ScannedInventoryElements.SpecifiedQuantity.Value = 0;
        }
      }
      else
      {
        // Batch branch: Amount becomes GetRemainsAmount(batch, quantity, chosen type, purchase
        // type). There is no else here, so a missing type or a null quantity leaves Amount at its
        // previous value rather than zeroing it.
        if (ScannedInventoryElements.SpecifiedPackageType != null && !ScannedInventoryElements.SpecifiedQuantity.IsNull)
          ScannedInventoryElements.Amount.Value = INVOICE_ITEM.GetRemainsAmount(ScannedInventoryElements.Remains, ScannedInventoryElements.SpecifiedQuantity.Value, ScannedInventoryElements.SpecifiedPackageType, ScannedInventoryElements.InventoryElements.PackageTypePrice);
      }
      // Amount is changed on the data object, not through the read-only boxes, so both displays
      // must be refreshed by hand.
      PackageTypeVCLibLinkBox.RefreshData();
      // Runs after every branch, including the one that changes nothing, so the displays are
      // refreshed on every edit.
      AmountSTORNumBox.RefreshData();
    }

    /// <summary>
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
      // The container is disposed only on an explicit dispose and only if it was created;
      // base.Dispose runs in every case so the base form releases its own resources.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором форм Windows

    /// <summary>
    /// Требуемый метод для поддержки конструктора - не изменяйте 
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this.SgtinLabel = new System.Windows.Forms.Label();
      this.BarcodeLabel = new System.Windows.Forms.Label();
      this.TypeLabel = new System.Windows.Forms.Label();
      this.OrdinalNumberLabel = new System.Windows.Forms.Label();
      this.AmountLabel = new System.Windows.Forms.Label();
      this.SgtinDbcTextBox = new GEst.UI.DbcTextBox();
      this.BarcodeDbcTextBox = new GEst.UI.DbcTextBox();
      this.TypeDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
      this.OrdinalNumberSTORNumBox = new GEst.UI.STORNumBox();
      this.AmountSTORNumBox = new GEst.UI.STORNumBox();
      this.PackageTypeVCLibLinkBox = new GEst.UI.VCLibLinkBox();
      this.PackTypeLinkBox = new GEst.UI.VCLibLinkBox();
      this.label1 = new System.Windows.Forms.Label();
      this.SpecAmountNumBox = new GEst.UI.STORNumBox();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // SgtinLabel
      // 
      this.SgtinLabel.AutoSize = true;
      this.SgtinLabel.Location = new System.Drawing.Point(7, 65);
      this.SgtinLabel.Name = "SgtinLabel";
      this.SgtinLabel.Size = new System.Drawing.Size(34, 13);
      this.SgtinLabel.TabIndex = 0;
      this.SgtinLabel.Text = "Sgtin:";
      // 
      // BarcodeLabel
      // 
      this.BarcodeLabel.AutoSize = true;
      this.BarcodeLabel.Location = new System.Drawing.Point(7, 91);
      this.BarcodeLabel.Name = "BarcodeLabel";
      this.BarcodeLabel.Size = new System.Drawing.Size(59, 13);
      this.BarcodeLabel.TabIndex = 6;
      this.BarcodeLabel.Text = "Штрихкод:";
      // 
      // TypeLabel
      // 
      this.TypeLabel.AutoSize = true;
      this.TypeLabel.Location = new System.Drawing.Point(7, 38);
      this.TypeLabel.Name = "TypeLabel";
      this.TypeLabel.Size = new System.Drawing.Size(29, 13);
      this.TypeLabel.TabIndex = 8;
      this.TypeLabel.Text = "Тип:";
      // 
      // OrdinalNumberLabel
      // 
      this.OrdinalNumberLabel.AutoSize = true;
      this.OrdinalNumberLabel.Location = new System.Drawing.Point(7, 12);
      this.OrdinalNumberLabel.Name = "OrdinalNumberLabel";
      this.OrdinalNumberLabel.Size = new System.Drawing.Size(109, 13);
      this.OrdinalNumberLabel.TabIndex = 10;
      this.OrdinalNumberLabel.Text = "Порядковый номер:";
      // 
      // AmountLabel
      // 
      this.AmountLabel.AutoSize = true;
      this.AmountLabel.Location = new System.Drawing.Point(7, 143);
      this.AmountLabel.Name = "AmountLabel";
      this.AmountLabel.Size = new System.Drawing.Size(131, 13);
      this.AmountLabel.TabIndex = 16;
      this.AmountLabel.Text = "Количество(ед.покупки):";
      // 
      // SgtinDbcTextBox
      // 
      this.SgtinDbcTextBox.ForceReadOnly = true;
      this.SgtinDbcTextBox.Location = new System.Drawing.Point(139, 65);
      this.SgtinDbcTextBox.Name = "SgtinDbcTextBox";
      this.SgtinDbcTextBox.Size = new System.Drawing.Size(280, 20);
      this.SgtinDbcTextBox.TabIndex = 2;
      // 
      // BarcodeDbcTextBox
      // 
      this.BarcodeDbcTextBox.ForceReadOnly = true;
      this.BarcodeDbcTextBox.Location = new System.Drawing.Point(139, 91);
      this.BarcodeDbcTextBox.Name = "BarcodeDbcTextBox";
      this.BarcodeDbcTextBox.Size = new System.Drawing.Size(280, 20);
      this.BarcodeDbcTextBox.TabIndex = 3;
      // 
      // TypeDbcComboBoxTbl
      // 
      this.TypeDbcComboBoxTbl.ChoiceAttributeMode = true;
      this.TypeDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.TypeDbcComboBoxTbl.ForceReadOnly = true;
      this.TypeDbcComboBoxTbl.FormattingEnabled = true;
      this.TypeDbcComboBoxTbl.Location = new System.Drawing.Point(139, 38);
      this.TypeDbcComboBoxTbl.Name = "TypeDbcComboBoxTbl";
      this.TypeDbcComboBoxTbl.Size = new System.Drawing.Size(280, 21);
      this.TypeDbcComboBoxTbl.TabIndex = 1;
      // 
      // OrdinalNumberSTORNumBox
      // 
      this.OrdinalNumberSTORNumBox.Editing = false;
      this.OrdinalNumberSTORNumBox.ForceReadOnly = true;
      this.OrdinalNumberSTORNumBox.Location = new System.Drawing.Point(139, 12);
      this.OrdinalNumberSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.OrdinalNumberSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.OrdinalNumberSTORNumBox.Name = "OrdinalNumberSTORNumBox";
      this.OrdinalNumberSTORNumBox.Size = new System.Drawing.Size(50, 20);
      this.OrdinalNumberSTORNumBox.TabIndex = 0;
      // 
      // AmountSTORNumBox
      // 
      this.AmountSTORNumBox.Editing = false;
      this.AmountSTORNumBox.ForceReadOnly = true;
      this.AmountSTORNumBox.Location = new System.Drawing.Point(139, 140);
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
      this.AmountSTORNumBox.Size = new System.Drawing.Size(50, 20);
      this.AmountSTORNumBox.TabIndex = 6;
      // 
      // PackageTypeVCLibLinkBox
      // 
      this.PackageTypeVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.PackageTypeVCLibLinkBox.EnteredText = "";
      this.PackageTypeVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.PackageTypeVCLibLinkBox.ForceReadOnly = true;
      this.PackageTypeVCLibLinkBox.Location = new System.Drawing.Point(195, 140);
      this.PackageTypeVCLibLinkBox.Name = "PackageTypeVCLibLinkBox";
      this.PackageTypeVCLibLinkBox.Size = new System.Drawing.Size(224, 20);
      this.PackageTypeVCLibLinkBox.TabIndex = 7;
      // 
      // PackTypeLinkBox
      // 
      this.PackTypeLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.PackTypeLinkBox.EnteredText = "";
      this.PackTypeLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.PackTypeLinkBox.Location = new System.Drawing.Point(195, 114);
      this.PackTypeLinkBox.Name = "PackTypeLinkBox";
      this.PackTypeLinkBox.Size = new System.Drawing.Size(224, 20);
      this.PackTypeLinkBox.TabIndex = 5;
      this.PackTypeLinkBox.OnEdited += new System.EventHandler(this.PackTypeLinkBox_OnEdited);
      this.PackTypeLinkBox.OnSelecting += new System.EventHandler(this.PackTypeLinkBox_OnSelecting);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(7, 117);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(69, 13);
      this.label1.TabIndex = 19;
      this.label1.Text = "Количество:";
      // 
      // SpecAmountNumBox
      // 
      this.SpecAmountNumBox.Editing = false;
      this.SpecAmountNumBox.Location = new System.Drawing.Point(139, 114);
      this.SpecAmountNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.SpecAmountNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.SpecAmountNumBox.Name = "SpecAmountNumBox";
      this.SpecAmountNumBox.Size = new System.Drawing.Size(50, 20);
      this.SpecAmountNumBox.TabIndex = 4;
      this.SpecAmountNumBox.OnEdited += new System.EventHandler(this.SpecAmountNumBox_OnEdited);
      // 
      // ScannedInventoryElementsForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.PackTypeLinkBox);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.SpecAmountNumBox);
      this.Controls.Add(this.PackageTypeVCLibLinkBox);
      this.Controls.Add(this.SgtinLabel);
      this.Controls.Add(this.SgtinDbcTextBox);
      this.Controls.Add(this.BarcodeLabel);
      this.Controls.Add(this.BarcodeDbcTextBox);
      this.Controls.Add(this.TypeLabel);
      this.Controls.Add(this.TypeDbcComboBoxTbl);
      this.Controls.Add(this.OrdinalNumberLabel);
      this.Controls.Add(this.OrdinalNumberSTORNumBox);
      this.Controls.Add(this.AmountLabel);
      this.Controls.Add(this.AmountSTORNumBox);
      this.FetchMode = GEst.UI.FetchMode.None;
      this.MaximumSize = new System.Drawing.Size(424, 163);
      this.MinimumSize = new System.Drawing.Size(424, 163);
      this.Name = "ScannedInventoryElementsForm";
      this.Size = new System.Drawing.Size(424, 163);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
