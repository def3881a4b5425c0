/*
 * Edits one invoice line (INVOICE_ITEM). CustomInitControls binds each control to an attribute
 * path, and GetRequiredAttributes adds the extra paths that the rest of the form reads, so they
 * load with the line. RefreshData then sets visibility and read-only state from the invoice kind,
 * its state, the loaded flag, the SSCC, any storage application and the storage marking flag. The
 * picker boxes build hidden filters in their OnSelecting handlers from the line's contract,
 * funding source and goods and from the invoice payment type. Their OnEdited handlers copy values
 * into the line, recalculate it and refresh the form, mostly through FillFields. The
 * marking-message list runs named processes on the selected message, and CanClose flags the line
 * as checked when its marking code is in the dictionary passed to the constructor.
 */
namespace STOR.Client
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Drawing;
  using System.Windows.Forms;

  using VCLib.Common;
  using VCLib.Entities;

  using GEst;
  using GEst.Common;
  using GEst.Common.Fields;
  using GEst.Expression;
  using GEst.UI;
  using GEst.UI.Common;
  using GEst.Processes.UI;

  using STOR.Entities;

  using PHARM.Entities;

  /// <summary>
  /// Summary description for InvoiceItemForm.
  /// </summary>
  public class InvoiceItemForm : STORDataForm
  {
    #region properties

    /// <summary>
    /// Коды маркировки, загруженные для проверки
    /// </summary>
    public Dictionary<string, StorageInvoicePreviewForm.SgtinsItemListItem> SgtinsItemsIniList;

    /// <summary>
    /// Позиция накладной
    /// </summary>
    private INVOICE_ITEM InvoiceItem
    {
      // Casts the form's bound object on every access, so every member below works on whatever
      // object the form is currently bound to. An object of another type would throw
      // InvalidCastException here.
      get { return (INVOICE_ITEM)DataObjectAtPath; }
    }

    /// <summary>
    /// Признак первой отрисовки
    /// </summary>
    private bool firstRefresh = true;
    #endregion

    #region controls
    /// <summary>
    /// Owns the context menu strip that InitializeComponent creates with it, and is disposed in
    /// Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TabPage tabPage2;
    private GEst.UI.DbcTextBox CommetTextBox;
    private System.Windows.Forms.TabPage tabPage1;
    private GEst.UI.DbcTextBox SerialTextBox;
    private GEst.UI.STORNumBox AmountSTORNumBox;
    private GEst.UI.STORNumBox PriceSTORNumBox;
    private GEst.UI.STORNumBox SumSTORNumBox;
    private GEst.UI.STORNumBox LotNumberNumBox;
    private GEst.UI.VCLibLinkBox ContractVCLibLinkBox;
    private GEst.UI.VCLibLinkBox ProductFormLinkBox;
    private System.Windows.Forms.Label AmountLabel;
    private GEst.UI.VCLibLinkBox BillOfGoodsVCLibLinkBox;
    private System.Windows.Forms.Label PriceLabel;
    private System.Windows.Forms.Label NomenclLabel;
    private System.Windows.Forms.Label SumLabel;
    private System.Windows.Forms.Label MeasurementsLabel;
    private GEst.UI.DbcTextBox DoseviewBox;
    private GEst.UI.DbcComboBoxTbl VATDbcComboBoxTbl;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label ExpirationDateLabel;
    private GEst.UI.VCLibDateBox ExpirationDateVCLibDateBox;
    private System.Windows.Forms.TabControl MainTabControl;
    private GEst.UI.LinkBox ElementsLinkBox;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button GKFillButton;
    private GEst.UI.VCLibLinkBox AbrDbcLinkBox;
    private System.Windows.Forms.Label label2;
    private GEst.UI.STORNumBox ProducerPriceNumBox;
    private GEst.UI.STORNumBox OrdinalNumberNumBox;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.LinkLabel ContractLinkLabel;
    private System.Windows.Forms.TabPage PatientsTabPage;
    private GEst.UI.VCLibListView PatientsListView;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private GEst.UI.DbcTextBox MarkTextBox;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.TabPage MarkDocItemTabPage;
    internal GEst.UI.VCLibListView MarkItemsLibListView;
    private System.Windows.Forms.ColumnHeader columnHeader7;
    private System.Windows.Forms.ColumnHeader columnHeader8;
    private System.Windows.Forms.ColumnHeader columnHeader9;
    private System.Windows.Forms.ColumnHeader columnHeader11;
    private System.Windows.Forms.ColumnHeader columnHeader12;
    private System.Windows.Forms.ColumnHeader columnHeader13;
    private System.Windows.Forms.ColumnHeader columnHeader14;
    private System.Windows.Forms.ContextMenuStrip MarkContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem OpenDocToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem GetStatusToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem GetTiketToolStripMenuItem;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label6;
    private GEst.UI.DbcComboBoxTbl DestructionReasonComboBox;
    private GEst.UI.DbcComboBoxTbl DestructionTypeComboBox;
    private GEst.UI.DbcTextBox RoszdravDecisionTextBox;
    #endregion

    /// <summary>
    /// Both arguments are optional. A null list is allowed, because CanClose checks for null before
    /// any lookup. shSize only changes the window height and does not affect which controls are
    /// bound.
    /// </summary>
    public InvoiceItemForm(Dictionary<string, StorageInvoicePreviewForm.SgtinsItemListItem> list = null, bool shSize = false)
    {
      // Must run first: the size calculation below reads designer heights and positions of the
      // destruction combo boxes, which exist only after this call.
      InitializeComponent();
      // Keeps a reference to the caller's dictionary, so later changes by the caller are seen when
      // CanClose does its lookup.
      SgtinsItemsIniList = list;
      if (shSize)
      {
        // Shrinks the form by the height of the two destruction rows plus the gap between them.
        // With the designer values that is 2 × 21 + (346 − 319 − 21) = 48, so 403 becomes 355.
        // Minimum and maximum are set as well, because the designer pins both to 458×403 and would
        // otherwise clamp the new size.
        Size size = new Size(Size.Width, Size.Height - ((DestructionTypeComboBox.Height * 2) + (DestructionReasonComboBox.Location.Y - DestructionTypeComboBox.Location.Y - DestructionTypeComboBox.Size.Height)));
        MinimumSize = size;
        MaximumSize = size;
        Size = size;
      }
    }

    /// <summary>
    /// Every bound control gets its path first and is then passed to Connect so the form controller
    /// can load and save it. ElementsLinkBox is the exception: it is never connected or bound, and
    /// its selection reaches the line only by copying in ElementsLinkBox_OnEdited.
    /// </summary>
    protected override void CustomInitControls()
    {
      // The entity and fetch list configure the contract-element picker. The fetched paths are the
      // ones that ElementsLinkBox_OnEdited and FillFields read from the chosen element: price,
      // VAT, goods with their product forms and product type, contract and funding source.
      ElementsLinkBox.Entity = "STOR.CONTRACT_ELEMENTS";
      ElementsLinkBox.FetchAttributes = new PathsCollection
      {
        new Path(CONTRACT_ELEMENTS.sipPackageType),
        new Path(CONTRACT_ELEMENTS.siaPrice),
        new Path(CONTRACT_ELEMENTS.sichVAT),
        //нужно для фильтрации (наименование лекарственной форы, вид упаковки,гост)
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.siaOrdinalNumber),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.siaOrdinalNumber),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaDoseView),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName),
        new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sichProductType),
        new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier),
        new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode),
      };
      // Full-text search for goods is turned on or off by the module setting. Searching matches
      // the goods display name only.
      ElementsLinkBox.UseFullTextSearch = StorageClientModule.UseFullTextSearchForPreparat;
      ElementsLinkBox.SetSearchPath(
        new PathsList(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName)));

      // Editing this box runs ContractVCLibLinkBox_OnEdited, which clears the goods chosen under
      // the previous contract.
      ContractVCLibLinkBox.SetDataPath(INVOICE_ITEM.sipSupplierContract);
      Connect(ContractVCLibLinkBox);

      BillOfGoodsVCLibLinkBox.SetDataPath(ELEMENT.sipBillOfGoods);
      BillOfGoodsVCLibLinkBox.ListContext = "Filter UI";
      Connect(BillOfGoodsVCLibLinkBox);

      AmountSTORNumBox.SetDataPath(ELEMENT.siaAmount);
      Connect(AmountSTORNumBox);

      ProducerPriceNumBox.SetDataPath(STOR.Entities.INVOICE_ITEM.siaProducerPrice);
      Connect(ProducerPriceNumBox);
      
      // Shows the dose view through the goods, so it changes as soon as the goods change. The
      // designer makes it read-only.
      DoseviewBox.SetDataPath(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaDoseView));
      Connect(DoseviewBox);
      SerialTextBox.SetDataPath(ELEMENT.siaSeries);
      Connect(SerialTextBox);
      OrdinalNumberNumBox.SetDataPath(ELEMENT.siaOrdinalNumber);
      Connect(OrdinalNumberNumBox);

      LotNumberNumBox.SetDataPath(ELEMENT.siaLotNumber);
      Connect(LotNumberNumBox);
      PriceSTORNumBox.SetDataPath(ELEMENT.siaPrice);
      Connect(PriceSTORNumBox);
      // The sum is read-only in the designer. It changes only through RecalculateItem in the edit
      // handlers, which then refresh this box alone.
      SumSTORNumBox.SetDataPath(INVOICE_ITEM.siaSum);
      Connect(SumSTORNumBox);
      // The designer makes the VAT box read-only and sends its OnEdited to
      // AmountSTORNumBox_OnEdited. A VAT change, where allowed, therefore recalculates the sum.
      VATDbcComboBoxTbl.SetDataPath(ELEMENT.sichVAT);
      Connect(VATDbcComboBoxTbl);
      ExpirationDateVCLibDateBox.SetDataPath(ELEMENT.siaExpirationDate);
      Connect(ExpirationDateVCLibDateBox);
      ProductFormLinkBox.SetDataPath(ELEMENT.sipPackageType);
      Connect(ProductFormLinkBox);
      CommetTextBox.SetDataPath(ELEMENT.siaComment);
      Connect(CommetTextBox);
      AbrDbcLinkBox.SetDataPath(INVOICE_ITEM.sipSupplierContractAbr);
      Connect(AbrDbcLinkBox);

      // Holds the marking code that CanClose looks up in SgtinsItemsIniList and that RefreshData
      // uses to lock this box once it is filled.
      MarkTextBox.SetDataPath(ELEMENT.siaGTINSerialNumber);
      Connect(MarkTextBox);

      // Overrides the designer's TabStop = true, so keyboard navigation skips the contract link.
      ContractLinkLabel.TabStop = false;

      #region PatientsListView
      //inialize the database control
      PatientsListView.SetDataPath(new Path(INVOICE_ITEM.sicPatientDrugDeliverys));
      //set the attributes displayed in the listview
      PathsList attrList = new PathsList();
      // The three attributes fill the designer's three columns in order: description, amount,
      // package type.
      attrList.Add(BaseObject.SSDisplayName);
      attrList.Add(PATIENT_DRUG_DELIVERY.siaAmount);
      attrList.Add(PATIENT_DRUG_DELIVERY.sipPackageType);
      PatientsListView.Attributes = attrList;
      //connect it to the forms's controller
      Connect(PatientsListView);
      #endregion

      #region Отображение списка документов МДЛП
      //inialize the database control
      MarkItemsLibListView.SetDataPath(new Path(INVOICE_ITEM.sicMarkMessages));
      //set the attributes displayed in the listview
      PathsList listMark = new PathsList();
      // The seven paths match the seven designer column headers in the same order. Adding a column
      // here needs a matching header.
      listMark.Add(new Path(MARK_MESSAGE.siaCreateDate));
      listMark.Add(new Path(MARK_MESSAGE.siaSendDateTime));
      listMark.Add(new Path(MARK_MESSAGE.sichStatus));
      listMark.Add(new Path(MARK_MESSAGE.sipSchema, BaseObject.SSDisplayName));
      listMark.Add(new Path(MARK_MESSAGE.sichMarkStatus));
      listMark.Add(new Path(MARK_MESSAGE.sichMessageType));
      listMark.Add(new Path(MARK_MESSAGE.siaIdDoc));
      MarkItemsLibListView.SmallImageList = null;
      MarkItemsLibListView.Attributes = listMark;
      // Messages are ordered by creation date.
      MarkItemsLibListView.ListViewItemSorter =
        new VCLibListViewComparer(new OrderBy(new Path(MARK_MESSAGE.siaCreateDate), false));
      //connect it to the forms's controller
      Connect(MarkItemsLibListView);
      #endregion

      // Attributes of the invoice are read here without a null check, so a line is expected to
      // always have an invoice.
      if (!InvoiceItem.IsNew)
      {
        if ((InvoiceItem.StorageInvoice is STORAGE_INVOICE_ADD))
        {
          // The series-jump handler is attached only for existing lines of a receipt, and the
          // handler checks the same condition again.
          OrdinalNumberNumBox.GotFocus += OrdinalNumberNumBox_GotFocus;
        }
      }
      //если это накладная об уничтожении
      if ((InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION))
      {
        //основание для уничтожения
        DestructionTypeComboBox.SetDataPath(new Path(INVOICE_ITEM.silDestructionItemInfo, DESTRUCTION_ITEM_INFO.sichDestructionType));
        // Only destruction invoices connect these three controls. On other invoices they stay
        // unbound, and RefreshData hides them.
        Connect(DestructionTypeComboBox);
        //причина для уничтожения
        DestructionReasonComboBox.SetDataPath(new Path(INVOICE_ITEM.silDestructionItemInfo, DESTRUCTION_ITEM_INFO.sichDestructionReason));
        Connect(DestructionReasonComboBox);
        //решение о приемке и уничтожении
        RoszdravDecisionTextBox.SetDataPath(new Path(INVOICE_ITEM.silDestructionItemInfo, DESTRUCTION_ITEM_INFO.siaRoszdravDecision));
        Connect(RoszdravDecisionTextBox);
      }
    }

    /// <summary>
    /// Переход на поле серии
    /// </summary>
    void OrdinalNumberNumBox_GotFocus(object sender, EventArgs e)
    {
      // Tag works as a one-shot flag. Focus jumps from the ordinal number to the series only the
      // first time, and after that the user can return to the ordinal number.
      if ((SerialTextBox.Tag == null) && !InvoiceItem.IsNew && InvoiceItem.StorageInvoice is STORAGE_INVOICE_ADD)
      {
        SerialTextBox.Focus();
        SerialTextBox.Select();
        // Nothing in this form clears Tag, so the jump happens at most once for each form
        // instance.
        SerialTextBox.Tag = "select";
      }
    }

    /// <summary>
    /// Starts from the base class paths and adds the ones read outside the bound controls. A new
    /// read of an invoice or goods attribute in RefreshData or the filters needs a matching path
    /// here.
    /// </summary>
    public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
    {
      PathsCollection paths = base.GetRequiredAttributes(context);

      // StepAs reads the receipt-only link through the general invoice reference. RefreshData
      // needs that link to tell receipts created from a between-storage write-off apart from other
      // receipts.
      paths.Add(new Path(
        INVOICE_ITEM.sipStorageInvoice,
        new StepAs("STOR.STORAGE_INVOICE_ADD"),
        STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage));
      // The invoice state, loaded flag, payment type, contract, application and storage marking
      // flag are all read in RefreshData and the filters. They are fetched together with the line.
      paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sichState));
      paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaDate));
      paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaLoaded));
      paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sipPaymentType));
      paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sipSupplierContract));
      paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sipStorageApplication));
      // The storage marking flag decides in RefreshData whether the marking code can be typed.
      paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.siaMark));
      //доп. нужно для добавления в номенклатурные разедлы в фильтр(наименование лекарственной форы, вид упаковки,гост)
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaDoseView));
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient));
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType));
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff));
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName));
      paths.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sichProductType));
      // Loads the prepared remains and their package-type links. ProductFormLinkBox_OnSelecting
      // uses the remains reference to limit package types to those in stock.
      paths.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
      paths.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber));
      paths.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.siaAmount));
      paths.Add(new Path(INVOICE_ITEM.sipSupplierContract, SUPPLIER_CONTRACT.sipPaymentType));
      // RefreshData counts this collection to decide whether the patients tab stays.
      paths.Add(new Path(INVOICE_ITEM.sicPatientDrugDeliverys));
      paths.Add(new Path(INVOICE_ITEM.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PACKAGE_TYPE.siaCode));
      // The destruction type drives the decision-text lock in RefreshData and in
      // DestructionTypeComboBox_SelectedIndexChanged.
      paths.Add(new Path(INVOICE_ITEM.silDestructionItemInfo, DESTRUCTION_ITEM_INFO.sichDestructionType));

      // A non-null SSCC makes the whole form read-only in RefreshData.
      paths.Add(new Path(INVOICE_ITEM.sipSSCC));

      return paths;
    }

    /// <summary>
    /// The steps run in a fixed order. First visibility and the serial lock, then the form-wide
    /// ForceReadOnly, then the per-control flags copied from the serial lock, then
    /// base.RefreshData, then Enabled flags that read the final values. Example: a receipt in state
    /// 0 that is not loaded, has no write-off link, no SSCC and no application keeps the form
    /// editable. If the invoice also has a contract, the contract box alone is locked.
    /// </summary>
    public override void RefreshData()
    {
      // The destruction fields and their labels are shown only on destruction invoices. They are
      // bound to data only in that case as well.
      DestructionTypeComboBox.Visible = InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION;
      RoszdravDecisionTextBox.Visible = InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION;
      DestructionReasonComboBox.Visible = InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION;
      label6.Visible = InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION;
      label7.Visible = InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION;

      // The patients tab is removed when the line has no deliveries, and it is not added back on
      // later refreshes.
      if (InvoiceItem.PatientDrugDeliverys.Count == 0)
      {
        // Runs on every refresh, but once the page is removed nothing in this form adds it back,
        // even if deliveries appear later.
        MainTabControl.TabPages.Remove(PatientsTabPage);
      }
      if (!(InvoiceItem.StorageInvoice is STORAGE_INVOICE_ADD))
      {
        // Only receipts leave the serial number editable. Several controls further down copy this
        // flag, so a non-receipt invoice locks all of them together.
        SerialTextBox.ForceReadOnly = true;
      }
      else if (InvoiceItem.StorageInvoice.PaymentType == null)
      {
        // Payment source can be chosen on a receipt only while the invoice has no payment type.
        // Otherwise the designer keeps it read-only.
        AbrDbcLinkBox.ForceReadOnly = false;
      }

      // With goods present this clears the lock on every refresh. That keeps the package-type
      // unlock made in FillFields after its own RefreshData call.
      ProductFormLinkBox.ForceReadOnly = InvoiceItem.BillOfGoods == null;

      // The link opens the line's contract, so it is usable only when one is set.
      ContractLinkLabel.Enabled = InvoiceItem.SupplierContract != null;
      // Only a first value. The state check below assigns ForceReadOnly again in both branches.
      ForceReadOnly = InvoiceItem.SSCC != null;

      // The line is editable only if all of these hold: the invoice is in state 0, it is not
      // loaded, and it is either a receipt not created from a between-storage write-off, a
      // between-storage write-off, a write-off, or a destruction invoice. Every other case locks
      // the whole form.
      if ((InvoiceItem.StorageInvoice.State.Value == 0)
        && (((InvoiceItem.StorageInvoice is STORAGE_INVOICE_ADD) && ((STORAGE_INVOICE_ADD)InvoiceItem.StorageInvoice).InvoiceWriteOffBetweenStorage == null)
        || (InvoiceItem.StorageInvoice is INVOICE_WRITE_OFF_BETWEEN_STORAGE)
        || (InvoiceItem.StorageInvoice is INVOICE_WRITE_OFF)
        || (InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION))
        && !InvoiceItem.StorageInvoice.Loaded.Value)
      {
        // Even on an editable invoice, a line that has an SSCC stays read-only.
        ForceReadOnly = InvoiceItem.SSCC != null;
      }
      else
      {
        ForceReadOnly = true;
      }
      
      // An invoice tied to a storage application stays read-only even when the rule above would
      // allow editing.
      if (InvoiceItem.StorageInvoice.StorageApplication != null)
      {
        ForceReadOnly = true;
      }
      // :ВАЖНО: эти свойства обязательно должны находиться после установки ForceReadOnly.
      // Только после установки ForceReadOnly, они будут игнорироваться при событиях ForceReadOnly
      LotNumberNumBox.ForceReadOnly = SerialTextBox.ForceReadOnly;
      // Copies the serial lock. The invoice-contract check further down can still lock this box on
      // a receipt.
      ContractVCLibLinkBox.ForceReadOnly = SerialTextBox.ForceReadOnly;
      ElementsLinkBox.ForceReadOnly = SerialTextBox.ForceReadOnly;
      ProducerPriceNumBox.ForceReadOnly = SerialTextBox.ForceReadOnly;
      ExpirationDateVCLibDateBox.ForceReadOnly = SerialTextBox.ForceReadOnly;
      BillOfGoodsVCLibLinkBox.ForceReadOnly = SerialTextBox.ForceReadOnly;
      // The marking code can be typed only when the storage uses marking and the line has no code
      // yet. Once a code is stored, the field stays locked.
      MarkTextBox.ForceReadOnly = SerialTextBox.ForceReadOnly
        || !InvoiceItem.StorageInvoice.Storage.Mark.Value
        || !String.IsNullOrEmpty(InvoiceItem.GTINSerialNumber.Value);
      // Invoice state 1 locks the ordinal number no matter what the rest of the form allows.
      OrdinalNumberNumBox.ForceReadOnly = InvoiceItem.StorageInvoice.State.Value == 1;

      // When the invoice fixes the contract, the line's contract box is locked on any invoice
      // kind. This overrides the copy from the serial lock above.
      if (InvoiceItem.StorageInvoice.SupplierContract != null)
      {
        ContractVCLibLinkBox.ForceReadOnly = true;
      }

      // если это накладная об уничтожении
      if (InvoiceItem.StorageInvoice is INVOICE_OF_DESTRUCTION)
      {
        // Both the editable and the read-only flag come from the same test: state 1 locks the
        // destruction fields, and every other state opens them.
        DestructionTypeComboBox.ForceEditable = !(InvoiceItem.StorageInvoice.State.Value == 1);
        DestructionReasonComboBox.ForceEditable = !(InvoiceItem.StorageInvoice.State.Value == 1);
        RoszdravDecisionTextBox.ForceEditable = !(InvoiceItem.StorageInvoice.State.Value == 1);
        DestructionTypeComboBox.ForceReadOnly = InvoiceItem.StorageInvoice.State.Value == 1;
        DestructionReasonComboBox.ForceReadOnly = InvoiceItem.StorageInvoice.State.Value == 1;
        // The decision text is editable only when the state is not 1 and the destruction type is
        // set to 2. A null type keeps it locked.
        RoszdravDecisionTextBox.ForceReadOnly = InvoiceItem.StorageInvoice.State.Value == 1 || InvoiceItem.DestructionItemInfo.DestructionType.IsNull || InvoiceItem.DestructionItemInfo.DestructionType.Value != 2;
      }

      // The base refresh comes after all read-only decisions, and the Enabled flags below read the
      // final ForceReadOnly and serial lock.
      base.RefreshData();

      // ElementsLinkBox is never passed to Connect, so the form-wide flag reaches it only through
      // this Enabled assignment.
      ElementsLinkBox.Enabled = !ForceReadOnly;
      // The fill button follows the serial lock, so it is disabled on every invoice kind except
      // receipts.
      GKFillButton.Enabled = !SerialTextBox.ForceReadOnly;

      // Tab order is adjusted only on the first refresh. On non-receipt invoices not in state 1,
      // the caret starts at the amount, because the ordinal number is skipped.
      if (firstRefresh)
      {
        if (InvoiceItem.StorageInvoice.State.Value != 1 && !((InvoiceItem.StorageInvoice is STORAGE_INVOICE_ADD)))
        {
          OrdinalNumberNumBox.TabStop = false;
          AmountSTORNumBox.TabIndex = 0;
          AmountSTORNumBox.SelectAll();
        }
        // Cleared after the first pass, so the tab changes above are never applied twice.
        firstRefresh = false;
      }
    }

    private void BillOfGoodsVCLibLinkBox_OnEdited(object sender, EventArgs e)
    {
      // Goods chosen directly in the box take the same path as goods copied from a contract
      // element.
      FillFields();
    }

    /// <summary>
    /// Shared by the goods and element edit handlers. It ends with a full RefreshData, so every
    /// lock is evaluated again after the goods change.
    /// </summary>
    private void FillFields()
    {
      if (InvoiceItem.BillOfGoods != null)
      {
        // The unit-price product form of the goods supplies the default package type. If that form
        // is absent, the current package type is kept.
        var marker = InvoiceItem.BillOfGoods.GetAttribute(new StepString("cUnitPrice")) as PRODUCT_FORM;
        if (marker != null)
        {
          InvoiceItem.PackageType = marker.PackageType;
        }

        // For the Каркас product type the sum is recalculated at once and the package type becomes
        // selectable.
        if (InvoiceItem.BillOfGoods.CTrn.ProductType.Value == (Int32)CTrnProductType.Каркас)
        {
          // Calls the amount handler directly to recalculate and refresh the sum box now.
          // RecalculateItem runs once more below for every case.
          AmountSTORNumBox_OnEdited(this, new EventArgs());
          ProductFormLinkBox.ForceReadOnly = false;
        }
      }
      else
      {
        // Clearing the goods also clears the package type and the price, so that no stale values
        // from the previous goods remain.
        InvoiceItem.PackageType = null;
        ProductFormLinkBox.ForceReadOnly = true;
        // Marking the price null clears it without giving it a value. The following
        // RecalculateItem works from the cleared price.
        InvoiceItem.Price.IsNull = true;
      }

      // Recalculation has to come before SetDirty and RefreshData, so that the refreshed controls
      // show the new sum.
      InvoiceItem.RecalculateItem();
      SetDirty();
      RefreshData();
    }

    /// <summary>
    /// Prepared remains take precedence over goods. If the line has neither, no new filter is built
    /// and the box keeps the filter it had before.
    /// </summary>
    private void ProductFormLinkBox_OnSelecting(object sender, EventArgs e)
    {
      // EDS(название для СТОР) связаны между собой одним типом товара(одного из возможных четырех)
      // поэтому если накладная на списание формировалась из расходной по Топомату
      if (InvoiceItem.PrepareRemains != null)
      {
        //то только записи с остатками попадают в список 
        var criteriaExist = new CriterionExists() { EntityName = "STOR.REMAINS_LINK_PACKAGE_TYPE" };
        Criteria criteria1 = new Criteria();

        criteria1.Add(new Criterion(
          new Path(REMAINS_LINK_PACKAGE_TYPE.sipRemains),
          new BaseObjectOperand(InvoiceItem.PrepareRemains)));

        // Compares the link row's package-type id with the id of the candidate package type in the
        // enclosing query (OwnerQueryLevel = 1). A package type is listed only if such a link row
        // exists for these remains.
        criteria1.Add(new Criterion(
          new Path(REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaPackageTypeID),
          new Path(PACKAGE_TYPE.siaPackageTypeID) { OwnerQueryLevel = 1 }));

        criteriaExist.Condition = criteria1;

        Criteria criteria = new Criteria();
        criteria.Add(criteriaExist);
        // The hidden filter is rebuilt each time the list opens, so it always reflects the line's
        // current remains.
        ProductFormLinkBox.HiddenFilter = criteria;
      }
      else
        // если накладная формировалась вручную
        if (InvoiceItem.BillOfGoods != null)
        {
          //то только записи для номенклатурного справочника выбранная в накладной с информацией о упаковках
          var criteriaExist = new CriterionExists() { EntityName = "PHARM.PRODUCT_FORM" };
          Criteria criteria1 = new Criteria();
          
          criteria1.Add(new Criterion(
            new Path(PRODUCT_FORM.sipBillOfGoods),
            new BaseObjectOperand(InvoiceItem.BillOfGoods)));
          
          // Same correlation as in the remains case: a package type is listed only if a product
          // form of the chosen goods uses it.
          criteria1.Add(new Criterion(
            new Path(PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaPackageTypeID),
            new Path(PACKAGE_TYPE.siaPackageTypeID) { OwnerQueryLevel = 1 }));
          
          criteriaExist.Condition = criteria1;

          Criteria criteria = new Criteria();
          criteria.Add(criteriaExist);
          ProductFormLinkBox.HiddenFilter = criteria;
        }
    }

    /// <summary>
    /// The designer also routes the package-type box and the VAT box to this handler. It
    /// recalculates the line and refreshes only the sum box, not the whole form.
    /// </summary>
    private void AmountSTORNumBox_OnEdited(object sender, EventArgs e)
    {
      InvoiceItem.RecalculateItem();
      SumSTORNumBox.RefreshData();
    }

    private void ContractVCLibLinkBox_OnSelecting(object sender, EventArgs e)
    {
      // The line's goods and funding source and the invoice payment type go to the shared contract
      // filter as they are, null or not.
      Criteria criteria = ContractClientModule.GetFilter(
        UIHelper.GetSchemaComponent(this), null,
        InvoiceItem.StorageInvoice.PaymentType,
        InvoiceItem.BillOfGoods,
        InvoiceItem.SupplierContractAbr,
        true);
      
      ContractVCLibLinkBox.HiddenFilter = criteria;
    }

    private void BillOfGoodsVCLibLinkBox_OnSelecting(object sender, EventArgs e)
    {
      if (InvoiceItem.SupplierContract != null)
      {
        // Only goods that appear among the elements of the chosen contract are offered. With no
        // contract the filter is left as it was.
        var existsCriteria = new CriterionExists() { EntityName = "STOR.CONTRACT_ELEMENTS" };
        Criteria criteria1 = new Criteria();
        
        criteria1.Add(new Criterion(
          new Path(CONTRACT_ELEMENTS.sipSupplierContract),
          new BaseObjectOperand(InvoiceItem.SupplierContract)));
        
        // Correlates each goods row in the picker with a contract element of the chosen contract
        // through the goods id of the enclosing query.
        criteria1.Add(new Criterion(
          new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaBillOfGoodsID),
          new Path(BILL_OF_GOODS.siaBillOfGoodsID) { OwnerQueryLevel = 1 }));
        
        existsCriteria.Condition = criteria1;
        BillOfGoodsVCLibLinkBox.HiddenFilter = existsCriteria;
      }
    }

    private void PriceSTORNumBox_OnEdited(object sender, EventArgs e)
    {
      // Same as the amount handler. The designer makes the price box read-only, so it changes
      // mainly through element selection.
      InvoiceItem.RecalculateItem();
      SumSTORNumBox.RefreshData();
    }

    private void ElementsLinkBox_OnEdited(object sender, EventArgs e)
    {
      if (ElementsLinkBox.SelectedObject != null)
      {
        // Picking a contract element copies its goods, price, VAT, funding source and contract
        // into the line. FillFields then derives the package type and the sum.
        CONTRACT_ELEMENTS element = ElementsLinkBox.SelectedObject as CONTRACT_ELEMENTS;
        // Every attribute read from the element here is in the FetchAttributes list set in
        // CustomInitControls.
        InvoiceItem.BillOfGoods = element.BillOfGoods;
        InvoiceItem.Price.Value = element.Price.Value;
        InvoiceItem.SupplierContractAbr = element.SupplierContractAbr;
        InvoiceItem.VAT.Value = element.VAT.Value;
        // The contract is assigned last among the copied values. FillFields then overwrites the
        // package type from the goods and recalculates the sum.
        InvoiceItem.SupplierContract = element.SupplierContract;
        
        FillFields();
      }
    }

    private void ElementsLinkBox_OnSelecting(object sender, EventArgs e)
    {
      // The base filter comes from the invoice and its storage. The line's contract, funding
      // source and the invoice payment type then narrow it further.
      Criteria criteria = ContractClientModule.GetFilterForCE(InvoiceItem.StorageInvoice, InvoiceItem.StorageInvoice.Storage);
      
      if (InvoiceItem.SupplierContract != null)
      {
        // The contract is matched by its id as a constant, while the funding source and payment
        // type below are matched by object reference.
        criteria.Add(new Criterion(
          new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.siaSupplierContractID),
          new ConstOperand(InvoiceItem.SupplierContract.SupplierContractID.Value)));
      }
      
      if (InvoiceItem.SupplierContractAbr != null)
      {
        criteria.Add(new Criterion(
          new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr),
          new BaseObjectOperand(InvoiceItem.SupplierContractAbr)));
      }
      
      if (InvoiceItem.StorageInvoice.PaymentType != null)
      {
        criteria.Add(new Criterion(
          new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType),
          new BaseObjectOperand(InvoiceItem.StorageInvoice.PaymentType)));
      }
      
      // The entity's own criteria are added after the line-specific ones, just before the filter
      // is applied.
      criteria.Add(CONTRACT_ELEMENTS.GetCriteria());
      
      ElementsLinkBox.HiddenFilter = criteria;
    }

    private void ContractVCLibLinkBox_OnEdited(object sender, EventArgs e)
    {
      ContractLinkLabel.Enabled = InvoiceItem.SupplierContract != null;
      // Changing the contract drops the element and the goods, because both were picked under the
      // old contract filter.
      ElementsLinkBox.SelectedObject = null;
      InvoiceItem.BillOfGoods = null;
      // Only the goods box is refreshed here. The element box was cleared directly through its
      // selected object.
      BillOfGoodsVCLibLinkBox.RefreshData();
    }

    private void GKFillButton_Click(object sender, EventArgs e)
    {
      SUPPLIER_CONTRACT contract = null;
      // The invoice contract takes priority. Without it, the contract is taken from the first line
      // of the same invoice that matches the contract criterion below.
      if (InvoiceItem.StorageInvoice.SupplierContract != null)
      {
        contract = InvoiceItem.StorageInvoice.SupplierContract;
      }
      else
      {
        // Top = 1 is used because only one contract is needed. Nothing is assigned if no line
        // matches.
        Query query = new Query();
        query.EntityName = "STOR.INVOICE_ITEM";
        query.Top = 1;
        Criteria criteria = new Criteria();
        criteria.Add(new Criterion(
          INVOICE_ITEM.sipStorageInvoice,
          new BaseObjectOperand(InvoiceItem.StorageInvoice)));
        criteria.Add(new Criterion(
          new Path(INVOICE_ITEM.sipSupplierContract),
          new BaseObjectOperand("STOR.SUPPLIER_CONTRACT", null, null),
          true));
        query.Condition = criteria;
        // Only the contract's display name is requested, because the found line serves only as a
        // source for its contract reference.
        query.ReturnAttributes = new PathsCollection
        {
          new Path(INVOICE_ITEM.sipSupplierContract, BaseObject.SSDisplayName)
        };
        QueryResult result = query.Run();
        if (result.Count > 0)
        {
          contract = ((INVOICE_ITEM)result[0]).SupplierContract;
          ContractVCLibLinkBox.RefreshData();
        }
      }

      // If neither the invoice nor any line supplied a contract, the line keeps its current
      // contract.
      if (contract != null)
      {
        // Assigns the entity property directly. The contract box's OnEdited handler is not called
        // from here, so the goods and element are not cleared.
        InvoiceItem.SupplierContract = contract;
      }
    }

    private void AbrDbcLinkBox_OnSelecting(object sender, EventArgs e)
    {
      // With neither a payment type nor an invoice contract, this empty criteria is applied and
      // adds no restriction.
      Criteria criteria = new Criteria();
      
      // The payment type of the invoice, when present, is the only filter on the funding source.
      if (InvoiceItem.StorageInvoice.PaymentType != null)
      {
        criteria.Add(new Criterion(
          new Path(SUPPLIER_CONTRACT_ABR.sipPaymentType),
          new BaseObjectOperand(InvoiceItem.StorageInvoice.PaymentType)));
      }
      else if (InvoiceItem.StorageInvoice.SupplierContract != null)
      {
        // Without a payment type, a funding source is offered if the invoice contract references
        // it directly or if any element of that contract uses it.
        Criteria contrAbrACriteria = new Criteria(ConditionType.Or);
        
        CriterionExists contractExists = new CriterionExists() { EntityName = "STOR.SUPPLIER_CONTRACT" };
        Criteria b2Criteria = new Criteria();
        // Correlates the contract's funding-source link with the candidate funding source in the
        // enclosing query. The next criterion limits this to the invoice contract's id.
        b2Criteria.Add(new Criterion(
          new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr),
          new Path(SUPPLIER_CONTRACT_ABR.siaAbr) { OwnerQueryLevel = 1 }));
        b2Criteria.Add(new Criterion(
          new Path(SUPPLIER_CONTRACT.siaSupplierContractID),
          new ConstOperand(InvoiceItem.StorageInvoice.SupplierContract.SupplierContractID.Value)));
        contractExists.Condition = b2Criteria;
        
        contrAbrACriteria.Add(contractExists);
        
        CriterionExists elementsExists = new CriterionExists() { EntityName = "STOR.CONTRACT_ELEMENTS" };
        Criteria c2Criteria = new Criteria();
        c2Criteria.Add(new Criterion(
          new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.siaSupplierContractID),
          new ConstOperand(InvoiceItem.StorageInvoice.SupplierContract.SupplierContractID.Value)));
        // Same correlation through contract elements. For an invoice contract with id X, a funding
        // source passes if contract X or any element of X references it.
        c2Criteria.Add(new Criterion(
          new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr),
          new Path(SUPPLIER_CONTRACT_ABR.siaAbr) { OwnerQueryLevel = 1 }));
        elementsExists.Condition = c2Criteria;
        
        contrAbrACriteria.Add(elementsExists);
        
        criteria.Add(contrAbrACriteria);
      }
      
      AbrDbcLinkBox.HiddenFilter = criteria;
    }

    private void ContractLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // RefreshData and the edit handlers disable this link unless the line has a contract, so a
      // click normally comes with a non-null contract.
      OpenFormProcess.Run(InvoiceItem.SupplierContract, true, "Storage");
    }

    private void AbrDbcLinkBox_OnEdited(object sender, EventArgs e)
    {
      ContractLinkLabel.Enabled = InvoiceItem.SupplierContract != null;
      // Changing the funding source drops the element and goods for the same reason, and the
      // contract box is refreshed.
      ElementsLinkBox.SelectedObject = null;
      InvoiceItem.BillOfGoods = null;
      BillOfGoodsVCLibLinkBox.RefreshData();
      // The contract box is refreshed too, so its display matches the line after the element and
      // goods are cleared.
      ContractVCLibLinkBox.RefreshData();
    }

    private void OpenDocToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // All three menu actions share this pattern. They work on the single selected message and do
      // nothing when none is selected.
      MARK_MESSAGE mark = MarkItemsLibListView.SelectedObject as MARK_MESSAGE;
      if (mark != null)
      {
        // Runs the named process with the message as its subject. The form does not refresh the
        // list afterwards.
        VCLib.Common.Process process = new VCLib.Common.Process("OpenDocumentProcess", mark);
        process.Run();
      }
    }

    private void GetStatusToolStripMenuItem_Click(object sender, EventArgs e)
    {
      MARK_MESSAGE mark = MarkItemsLibListView.SelectedObject as MARK_MESSAGE;
      if (mark != null)
      {
        VCLib.Common.Process process = new VCLib.Common.Process("GetStatusDocument", mark);
        // ClientId is passed as text from the local accounting system configuration. Status
        // requests and receipt requests both need it.
        process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
        process.Run();
      }
    }

    private void GetTiketToolStripMenuItem_Click(object sender, EventArgs e)
    {
      MARK_MESSAGE mark = MarkItemsLibListView.SelectedObject as MARK_MESSAGE;
      if (mark != null)
      {
        VCLib.Common.Process process = new VCLib.Common.Process("GetTicket", mark);
        // Passes the same ClientId parameter as the status request.
        process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
        process.Run();
      }
    }

    public override Boolean CanClose(Boolean discardData)
    {
      var result = base.CanClose(discardData);

      // When the form closes with saving and the line carries a marking code found in the
      // preloaded list, the line is flagged as checked by both marking and scanner. The result of
      // the base close check is returned unchanged.
      if (!discardData && !InvoiceItem.GTINSerialNumber.IsEmpty) //если данные нужно сохранить и идет валидация упаковочных кодов
      {
        // The lookup uses the exact stored marking code as the key, with the dictionary's own
        // comparer.
        if(SgtinsItemsIniList != null && SgtinsItemsIniList.Count > 0 && SgtinsItemsIniList.ContainsKey(InvoiceItem.GTINSerialNumber.Value))
        {
          InvoiceItem.MarkCheck.Value = true;
          InvoiceItem.ScanerCheck.Value = true;
          // Marks the form dirty after the base close check has already run, so the flag changes
          // are recorded after that check.
          SetDirty();
        }
      }

      return result;
    }

    private void DestructionTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (InvoiceItem.DestructionItemInfo != null)
      {
        // Changing the destruction type discards the entered decision. The read-only rule is then
        // applied again so that it matches the new type.
        InvoiceItem.DestructionItemInfo.RoszdravDecision.IsNull = true;
        // Applies the same rule as RefreshData without the state test. The handler changes only
        // the decision box and leaves the type and reason combo boxes as they are.
        RoszdravDecisionTextBox.ForceReadOnly = InvoiceItem.DestructionItemInfo.DestructionType.IsNull || InvoiceItem.DestructionItemInfo.DestructionType.Value != 2;
        RoszdravDecisionTextBox.RefreshData();
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components is null-checked because it is created in InitializeComponent. Disposing it also
      // disposes the context menu strip it owns.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.CommetTextBox = new GEst.UI.DbcTextBox();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.label5 = new System.Windows.Forms.Label();
      this.MarkTextBox = new GEst.UI.DbcTextBox();
      this.ContractLinkLabel = new System.Windows.Forms.LinkLabel();
      this.OrdinalNumberNumBox = new GEst.UI.STORNumBox();
      this.label4 = new System.Windows.Forms.Label();
      this.ProducerPriceNumBox = new GEst.UI.STORNumBox();
      this.AbrDbcLinkBox = new GEst.UI.VCLibLinkBox();
      this.label2 = new System.Windows.Forms.Label();
      this.GKFillButton = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.ElementsLinkBox = new GEst.UI.LinkBox();
      this.SerialTextBox = new GEst.UI.DbcTextBox();
      this.AmountSTORNumBox = new GEst.UI.STORNumBox();
      this.PriceSTORNumBox = new GEst.UI.STORNumBox();
      this.SumSTORNumBox = new GEst.UI.STORNumBox();
      this.LotNumberNumBox = new GEst.UI.STORNumBox();
      this.ContractVCLibLinkBox = new GEst.UI.VCLibLinkBox();
      this.ProductFormLinkBox = new GEst.UI.VCLibLinkBox();
      this.AmountLabel = new System.Windows.Forms.Label();
      this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
      this.PriceLabel = new System.Windows.Forms.Label();
      this.NomenclLabel = new System.Windows.Forms.Label();
      this.SumLabel = new System.Windows.Forms.Label();
      this.MeasurementsLabel = new System.Windows.Forms.Label();
      this.DoseviewBox = new GEst.UI.DbcTextBox();
      this.VATDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
      this.label1 = new System.Windows.Forms.Label();
      this.ExpirationDateLabel = new System.Windows.Forms.Label();
      this.ExpirationDateVCLibDateBox = new GEst.UI.VCLibDateBox();
      this.MainTabControl = new System.Windows.Forms.TabControl();
      this.PatientsTabPage = new System.Windows.Forms.TabPage();
      this.PatientsListView = new GEst.UI.VCLibListView();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.MarkDocItemTabPage = new System.Windows.Forms.TabPage();
      this.MarkItemsLibListView = new GEst.UI.VCLibListView();
      this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
      this.MarkContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.OpenDocToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.GetStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.GetTiketToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.DestructionTypeComboBox = new GEst.UI.DbcComboBoxTbl();
      this.DestructionReasonComboBox = new GEst.UI.DbcComboBoxTbl();
      this.label6 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.RoszdravDecisionTextBox = new GEst.UI.DbcTextBox();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.tabPage2.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.MainTabControl.SuspendLayout();
      this.PatientsTabPage.SuspendLayout();
      this.MarkDocItemTabPage.SuspendLayout();
      this.MarkContextMenuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this.CommetTextBox);
      this.tabPage2.Location = new System.Drawing.Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage2.Size = new System.Drawing.Size(444, 371);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Комментарий";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // CommetTextBox
      // 
      this.CommetTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.CommetTextBox.Location = new System.Drawing.Point(3, 3);
      this.CommetTextBox.Multiline = true;
      this.CommetTextBox.Name = "CommetTextBox";
      this.CommetTextBox.Size = new System.Drawing.Size(438, 365);
      this.CommetTextBox.TabIndex = 2;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.RoszdravDecisionTextBox);
      this.tabPage1.Controls.Add(this.label7);
      this.tabPage1.Controls.Add(this.label6);
      this.tabPage1.Controls.Add(this.DestructionReasonComboBox);
      this.tabPage1.Controls.Add(this.DestructionTypeComboBox);
      this.tabPage1.Controls.Add(this.label5);
      this.tabPage1.Controls.Add(this.MarkTextBox);
      this.tabPage1.Controls.Add(this.ContractLinkLabel);
      this.tabPage1.Controls.Add(this.OrdinalNumberNumBox);
      this.tabPage1.Controls.Add(this.label4);
      this.tabPage1.Controls.Add(this.ProducerPriceNumBox);
      this.tabPage1.Controls.Add(this.AbrDbcLinkBox);
      this.tabPage1.Controls.Add(this.label2);
      this.tabPage1.Controls.Add(this.GKFillButton);
      this.tabPage1.Controls.Add(this.label3);
      this.tabPage1.Controls.Add(this.ElementsLinkBox);
      this.tabPage1.Controls.Add(this.SerialTextBox);
      this.tabPage1.Controls.Add(this.AmountSTORNumBox);
      this.tabPage1.Controls.Add(this.PriceSTORNumBox);
      this.tabPage1.Controls.Add(this.SumSTORNumBox);
      this.tabPage1.Controls.Add(this.LotNumberNumBox);
      this.tabPage1.Controls.Add(this.ContractVCLibLinkBox);
      this.tabPage1.Controls.Add(this.ProductFormLinkBox);
      this.tabPage1.Controls.Add(this.AmountLabel);
      this.tabPage1.Controls.Add(this.BillOfGoodsVCLibLinkBox);
      this.tabPage1.Controls.Add(this.PriceLabel);
      this.tabPage1.Controls.Add(this.NomenclLabel);
      this.tabPage1.Controls.Add(this.SumLabel);
      this.tabPage1.Controls.Add(this.MeasurementsLabel);
      this.tabPage1.Controls.Add(this.DoseviewBox);
      this.tabPage1.Controls.Add(this.VATDbcComboBoxTbl);
      this.tabPage1.Controls.Add(this.label1);
      this.tabPage1.Controls.Add(this.ExpirationDateLabel);
      this.tabPage1.Controls.Add(this.ExpirationDateVCLibDateBox);
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage1.Size = new System.Drawing.Size(444, 371);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "Общие данные";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(6, 296);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(94, 13);
      this.label5.TabIndex = 108;
      this.label5.Text = "Код маркировки:";
      // 
      // MarkTextBox
      // 
      this.MarkTextBox.Location = new System.Drawing.Point(120, 293);
      this.MarkTextBox.Name = "MarkTextBox";
      this.MarkTextBox.Size = new System.Drawing.Size(318, 20);
      this.MarkTextBox.TabIndex = 107;
      // 
      // ContractLinkLabel
      // 
      this.ContractLinkLabel.AutoSize = true;
      this.ContractLinkLabel.Location = new System.Drawing.Point(6, 60);
      this.ContractLinkLabel.Name = "ContractLinkLabel";
      this.ContractLinkLabel.Size = new System.Drawing.Size(80, 13);
      this.ContractLinkLabel.TabIndex = 106;
      this.ContractLinkLabel.TabStop = true;
      this.ContractLinkLabel.Text = "Гос. контракт:";
      this.ContractLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ContractLinkLabel_LinkClicked);
      // 
      // OrdinalNumberNumBox
      // 
      this.OrdinalNumberNumBox.Editing = false;
      this.OrdinalNumberNumBox.Location = new System.Drawing.Point(121, 6);
      this.OrdinalNumberNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.OrdinalNumberNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.OrdinalNumberNumBox.Name = "OrdinalNumberNumBox";
      this.OrdinalNumberNumBox.Size = new System.Drawing.Size(92, 20);
      this.OrdinalNumberNumBox.TabIndex = 1;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(6, 9);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(109, 13);
      this.label4.TabIndex = 105;
      this.label4.Text = "Порядковый номер:";
      // 
      // ProducerPriceNumBox
      // 
      this.ProducerPriceNumBox.Editing = false;
      this.ProducerPriceNumBox.Location = new System.Drawing.Point(247, 240);
      this.ProducerPriceNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.ProducerPriceNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.ProducerPriceNumBox.Name = "ProducerPriceNumBox";
      this.ProducerPriceNumBox.Size = new System.Drawing.Size(92, 20);
      this.ProducerPriceNumBox.TabIndex = 14;
      // 
      // AbrDbcLinkBox
      // 
      this.AbrDbcLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.AbrDbcLinkBox.EnteredText = "";
      this.AbrDbcLinkBox.ForceReadOnly = true;
      this.AbrDbcLinkBox.Location = new System.Drawing.Point(120, 32);
      this.AbrDbcLinkBox.Name = "AbrDbcLinkBox";
      this.AbrDbcLinkBox.Size = new System.Drawing.Size(318, 20);
      this.AbrDbcLinkBox.TabIndex = 2;
      this.AbrDbcLinkBox.OnEdited += new System.EventHandler(this.AbrDbcLinkBox_OnEdited);
      this.AbrDbcLinkBox.OnSelecting += new System.EventHandler(this.AbrDbcLinkBox_OnSelecting);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(6, 35);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(76, 13);
      this.label2.TabIndex = 103;
      this.label2.Text = "Ист. финанс.:";
      // 
      // GKFillButton
      // 
      this.GKFillButton.Location = new System.Drawing.Point(363, 55);
      this.GKFillButton.Name = "GKFillButton";
      this.GKFillButton.Size = new System.Drawing.Size(75, 23);
      this.GKFillButton.TabIndex = 3;
      this.GKFillButton.Text = "Заполнить";
      this.GKFillButton.UseVisualStyleBackColor = true;
      this.GKFillButton.Click += new System.EventHandler(this.GKFillButton_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(6, 86);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(109, 13);
      this.label3.TabIndex = 98;
      this.label3.Text = "Элемент контракта:";
      // 
      // ElementsLinkBox
      // 
      this.ElementsLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ElementsLinkBox.Location = new System.Drawing.Point(120, 84);
      this.ElementsLinkBox.Name = "ElementsLinkBox";
      this.ElementsLinkBox.Size = new System.Drawing.Size(318, 20);
      this.ElementsLinkBox.TabIndex = 5;
      this.ElementsLinkBox.TabStop = false;
      this.ElementsLinkBox.OnSelecting += new System.EventHandler(this.ElementsLinkBox_OnSelecting);
      this.ElementsLinkBox.OnEdited += new System.EventHandler(this.ElementsLinkBox_OnEdited);
      // 
      // SerialTextBox
      // 
      this.SerialTextBox.Location = new System.Drawing.Point(247, 162);
      this.SerialTextBox.Name = "SerialTextBox";
      this.SerialTextBox.Size = new System.Drawing.Size(91, 20);
      this.SerialTextBox.TabIndex = 9;
      // 
      // AmountSTORNumBox
      // 
      this.AmountSTORNumBox.Editing = false;
      this.AmountSTORNumBox.Location = new System.Drawing.Point(121, 214);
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
      this.AmountSTORNumBox.TabIndex = 11;
      this.AmountSTORNumBox.OnEdited += new System.EventHandler(this.AmountSTORNumBox_OnEdited);
      // 
      // PriceSTORNumBox
      // 
      this.PriceSTORNumBox.Editing = false;
      this.PriceSTORNumBox.ForceReadOnly = true;
      this.PriceSTORNumBox.Location = new System.Drawing.Point(120, 240);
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
      this.PriceSTORNumBox.TabIndex = 13;
      this.PriceSTORNumBox.OnEdited += new System.EventHandler(this.PriceSTORNumBox_OnEdited);
      // 
      // SumSTORNumBox
      // 
      this.SumSTORNumBox.Editing = false;
      this.SumSTORNumBox.ForceReadOnly = true;
      this.SumSTORNumBox.Location = new System.Drawing.Point(120, 266);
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
      this.SumSTORNumBox.TabIndex = 15;
      // 
      // LotNumberNumBox
      // 
      this.LotNumberNumBox.Editing = false;
      this.LotNumberNumBox.Location = new System.Drawing.Point(120, 162);
      this.LotNumberNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.LotNumberNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.LotNumberNumBox.Name = "LotNumberNumBox";
      this.LotNumberNumBox.Size = new System.Drawing.Size(120, 20);
      this.LotNumberNumBox.TabIndex = 8;
      // 
      // ContractVCLibLinkBox
      // 
      this.ContractVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ContractVCLibLinkBox.EnteredText = "";
      this.ContractVCLibLinkBox.Location = new System.Drawing.Point(120, 58);
      this.ContractVCLibLinkBox.Name = "ContractVCLibLinkBox";
      this.ContractVCLibLinkBox.Size = new System.Drawing.Size(237, 20);
      this.ContractVCLibLinkBox.TabIndex = 4;
      this.ContractVCLibLinkBox.OnEdited += new System.EventHandler(this.ContractVCLibLinkBox_OnEdited);
      this.ContractVCLibLinkBox.OnSelecting += new System.EventHandler(this.ContractVCLibLinkBox_OnSelecting);
      // 
      // ProductFormLinkBox
      // 
      this.ProductFormLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ProductFormLinkBox.EnteredText = "";
      this.ProductFormLinkBox.ForceReadOnly = true;
      this.ProductFormLinkBox.Location = new System.Drawing.Point(247, 214);
      this.ProductFormLinkBox.Name = "ProductFormLinkBox";
      this.ProductFormLinkBox.Size = new System.Drawing.Size(92, 20);
      this.ProductFormLinkBox.TabIndex = 12;
      this.ProductFormLinkBox.OnEdited += new System.EventHandler(this.AmountSTORNumBox_OnEdited);
      this.ProductFormLinkBox.OnSelecting += new System.EventHandler(this.ProductFormLinkBox_OnSelecting);
      // 
      // AmountLabel
      // 
      this.AmountLabel.AutoSize = true;
      this.AmountLabel.Location = new System.Drawing.Point(6, 217);
      this.AmountLabel.Name = "AmountLabel";
      this.AmountLabel.Size = new System.Drawing.Size(69, 13);
      this.AmountLabel.TabIndex = 6;
      this.AmountLabel.Text = "Количество:";
      // 
      // BillOfGoodsVCLibLinkBox
      // 
      this.BillOfGoodsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.BillOfGoodsVCLibLinkBox.EnteredText = "";
      this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(120, 110);
      this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
      this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(318, 20);
      this.BillOfGoodsVCLibLinkBox.TabIndex = 6;
      this.BillOfGoodsVCLibLinkBox.OnEdited += new System.EventHandler(this.BillOfGoodsVCLibLinkBox_OnEdited);
      this.BillOfGoodsVCLibLinkBox.OnSelecting += new System.EventHandler(this.BillOfGoodsVCLibLinkBox_OnSelecting);
      // 
      // PriceLabel
      // 
      this.PriceLabel.AutoSize = true;
      this.PriceLabel.Location = new System.Drawing.Point(6, 243);
      this.PriceLabel.Name = "PriceLabel";
      this.PriceLabel.Size = new System.Drawing.Size(90, 13);
      this.PriceLabel.TabIndex = 22;
      this.PriceLabel.Text = "Цена/Цена Прв:";
      // 
      // NomenclLabel
      // 
      this.NomenclLabel.AutoSize = true;
      this.NomenclLabel.Location = new System.Drawing.Point(6, 113);
      this.NomenclLabel.Name = "NomenclLabel";
      this.NomenclLabel.Size = new System.Drawing.Size(84, 13);
      this.NomenclLabel.TabIndex = 2;
      this.NomenclLabel.Text = "Номенклатура:";
      // 
      // SumLabel
      // 
      this.SumLabel.AutoSize = true;
      this.SumLabel.Location = new System.Drawing.Point(6, 269);
      this.SumLabel.Name = "SumLabel";
      this.SumLabel.Size = new System.Drawing.Size(73, 13);
      this.SumLabel.TabIndex = 24;
      this.SumLabel.Text = "Сумма/НДС:";
      // 
      // MeasurementsLabel
      // 
      this.MeasurementsLabel.AutoSize = true;
      this.MeasurementsLabel.Location = new System.Drawing.Point(6, 139);
      this.MeasurementsLabel.Name = "MeasurementsLabel";
      this.MeasurementsLabel.Size = new System.Drawing.Size(52, 13);
      this.MeasurementsLabel.TabIndex = 15;
      this.MeasurementsLabel.Text = "Ед. изм.:";
      // 
      // DoseviewBox
      // 
      this.DoseviewBox.AllowDrop = true;
      this.DoseviewBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.DoseviewBox.ForceReadOnly = true;
      this.DoseviewBox.Location = new System.Drawing.Point(120, 136);
      this.DoseviewBox.Name = "DoseviewBox";
      this.DoseviewBox.Size = new System.Drawing.Size(318, 20);
      this.DoseviewBox.TabIndex = 7;
      // 
      // VATDbcComboBoxTbl
      // 
      this.VATDbcComboBoxTbl.ChoiceAttributeMode = true;
      this.VATDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.VATDbcComboBoxTbl.ForceReadOnly = true;
      this.VATDbcComboBoxTbl.FormattingEnabled = true;
      this.VATDbcComboBoxTbl.Location = new System.Drawing.Point(247, 266);
      this.VATDbcComboBoxTbl.Name = "VATDbcComboBoxTbl";
      this.VATDbcComboBoxTbl.Size = new System.Drawing.Size(92, 21);
      this.VATDbcComboBoxTbl.TabIndex = 16;
      this.VATDbcComboBoxTbl.OnEdited += new System.EventHandler(this.AmountSTORNumBox_OnEdited);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(6, 165);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(80, 13);
      this.label1.TabIndex = 17;
      this.label1.Text = "Номер/Серия:";
      // 
      // ExpirationDateLabel
      // 
      this.ExpirationDateLabel.AutoSize = true;
      this.ExpirationDateLabel.Location = new System.Drawing.Point(6, 191);
      this.ExpirationDateLabel.Name = "ExpirationDateLabel";
      this.ExpirationDateLabel.Size = new System.Drawing.Size(84, 13);
      this.ExpirationDateLabel.TabIndex = 28;
      this.ExpirationDateLabel.Text = "Срок годности:";
      // 
      // ExpirationDateVCLibDateBox
      // 
      this.ExpirationDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ExpirationDateVCLibDateBox.EditTextInShortDateFromat = true;
      this.ExpirationDateVCLibDateBox.Location = new System.Drawing.Point(120, 188);
      this.ExpirationDateVCLibDateBox.Name = "ExpirationDateVCLibDateBox";
      this.ExpirationDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
      this.ExpirationDateVCLibDateBox.TabIndex = 10;
      // 
      // MainTabControl
      // 
      this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.MainTabControl.Controls.Add(this.tabPage1);
      this.MainTabControl.Controls.Add(this.tabPage2);
      this.MainTabControl.Controls.Add(this.PatientsTabPage);
      this.MainTabControl.Controls.Add(this.MarkDocItemTabPage);
      this.MainTabControl.Location = new System.Drawing.Point(3, 3);
      this.MainTabControl.Name = "MainTabControl";
      this.MainTabControl.SelectedIndex = 0;
      this.MainTabControl.Size = new System.Drawing.Size(452, 397);
      this.MainTabControl.TabIndex = 0;
      this.MainTabControl.TabStop = false;
      // 
      // PatientsTabPage
      // 
      this.PatientsTabPage.Controls.Add(this.PatientsListView);
      this.PatientsTabPage.Location = new System.Drawing.Point(4, 22);
      this.PatientsTabPage.Name = "PatientsTabPage";
      this.PatientsTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.PatientsTabPage.Size = new System.Drawing.Size(444, 371);
      this.PatientsTabPage.TabIndex = 2;
      this.PatientsTabPage.Text = "Списания на пациентов";
      this.PatientsTabPage.UseVisualStyleBackColor = true;
      // 
      // PatientsListView
      // 
      this.PatientsListView.BackColor = System.Drawing.SystemColors.Window;
      this.PatientsListView.CanAddObjects = false;
      this.PatientsListView.CanDeleteObjects = false;
      this.PatientsListView.CanOpenObjects = false;
      this.PatientsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader1,
            this.columnHeader2});
      this.PatientsListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.PatientsListView.ForceReadOnly = true;
      this.PatientsListView.ForeColor = System.Drawing.SystemColors.WindowText;
      this.PatientsListView.FullRowSelect = true;
      this.PatientsListView.GridLines = true;
      this.PatientsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.PatientsListView.HideSelection = false;
      this.PatientsListView.Location = new System.Drawing.Point(3, 3);
      this.PatientsListView.MultiSelect = false;
      this.PatientsListView.Name = "PatientsListView";
      this.PatientsListView.SelectedObject = null;
      this.PatientsListView.ShowItemToolTips = true;
      this.PatientsListView.Size = new System.Drawing.Size(438, 365);
      this.PatientsListView.StyleType = null;
      this.PatientsListView.TabIndex = 25;
      this.PatientsListView.UseCompatibleStateImageBehavior = false;
      this.PatientsListView.View = System.Windows.Forms.View.Details;
      this.PatientsListView.ViewFilter = null;
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "Описание";
      this.columnHeader3.Width = 300;
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Кол-во";
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Вид упаковки";
      // 
      // MarkDocItemTabPage
      // 
      this.MarkDocItemTabPage.Controls.Add(this.MarkItemsLibListView);
      this.MarkDocItemTabPage.Location = new System.Drawing.Point(4, 22);
      this.MarkDocItemTabPage.Name = "MarkDocItemTabPage";
      this.MarkDocItemTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.MarkDocItemTabPage.Size = new System.Drawing.Size(444, 371);
      this.MarkDocItemTabPage.TabIndex = 4;
      this.MarkDocItemTabPage.Text = "МДЛП документы";
      this.MarkDocItemTabPage.UseVisualStyleBackColor = true;
      // 
      // MarkItemsLibListView
      // 
      this.MarkItemsLibListView.BackColor = System.Drawing.SystemColors.Info;
      this.MarkItemsLibListView.CanAddObjects = false;
      this.MarkItemsLibListView.CanDeleteObjects = false;
      this.MarkItemsLibListView.CanOpenObjects = false;
      this.MarkItemsLibListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader11,
            this.columnHeader12,
            this.columnHeader13,
            this.columnHeader14});
      this.MarkItemsLibListView.ContextMenuStrip = this.MarkContextMenuStrip;
      this.MarkItemsLibListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.MarkItemsLibListView.FocusColor = System.Drawing.SystemColors.Info;
      this.MarkItemsLibListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.MarkItemsLibListView.FullRowSelect = true;
      this.MarkItemsLibListView.GridLines = true;
      this.MarkItemsLibListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.MarkItemsLibListView.HideSelection = false;
      this.MarkItemsLibListView.Location = new System.Drawing.Point(3, 3);
      this.MarkItemsLibListView.MultiSelect = false;
      this.MarkItemsLibListView.Name = "MarkItemsLibListView";
      this.MarkItemsLibListView.SelectedObject = null;
      this.MarkItemsLibListView.ShowItemToolTips = true;
      this.MarkItemsLibListView.Size = new System.Drawing.Size(438, 365);
      this.MarkItemsLibListView.StyleType = null;
      this.MarkItemsLibListView.TabIndex = 3;
      this.MarkItemsLibListView.UseCompatibleStateImageBehavior = false;
      this.MarkItemsLibListView.View = System.Windows.Forms.View.Details;
      this.MarkItemsLibListView.ViewFilter = null;
      // 
      // columnHeader7
      // 
      this.columnHeader7.Text = "Дата создания";
      this.columnHeader7.Width = 113;
      // 
      // columnHeader8
      // 
      this.columnHeader8.Text = "Дата отправки";
      this.columnHeader8.Width = 115;
      // 
      // columnHeader9
      // 
      this.columnHeader9.Text = "Статус";
      this.columnHeader9.Width = 141;
      // 
      // columnHeader11
      // 
      this.columnHeader11.Text = "Схема";
      this.columnHeader11.Width = 65;
      // 
      // columnHeader12
      // 
      this.columnHeader12.Text = "Статус в МДЛП";
      this.columnHeader12.Width = 80;
      // 
      // columnHeader13
      // 
      this.columnHeader13.Text = "Тип сообщения";
      this.columnHeader13.Width = 80;
      // 
      // columnHeader14
      // 
      this.columnHeader14.Text = "Идентификатор в МДЛП";
      this.columnHeader14.Width = 88;
      // 
      // MarkContextMenuStrip
      // 
      this.MarkContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenDocToolStripMenuItem,
            this.GetStatusToolStripMenuItem,
            this.GetTiketToolStripMenuItem});
      this.MarkContextMenuStrip.Name = "MarkContextMenuStrip";
      this.MarkContextMenuStrip.Size = new System.Drawing.Size(275, 70);
      // 
      // OpenDocToolStripMenuItem
      // 
      this.OpenDocToolStripMenuItem.Name = "OpenDocToolStripMenuItem";
      this.OpenDocToolStripMenuItem.Size = new System.Drawing.Size(274, 22);
      this.OpenDocToolStripMenuItem.Text = "Открыть документ";
      this.OpenDocToolStripMenuItem.Click += new System.EventHandler(this.OpenDocToolStripMenuItem_Click);
      // 
      // GetStatusToolStripMenuItem
      // 
      this.GetStatusToolStripMenuItem.Name = "GetStatusToolStripMenuItem";
      this.GetStatusToolStripMenuItem.Size = new System.Drawing.Size(274, 22);
      this.GetStatusToolStripMenuItem.Text = "Получить статус документа в МДЛП";
      this.GetStatusToolStripMenuItem.Click += new System.EventHandler(this.GetStatusToolStripMenuItem_Click);
      // 
      // GetTiketToolStripMenuItem
      // 
      this.GetTiketToolStripMenuItem.Name = "GetTiketToolStripMenuItem";
      this.GetTiketToolStripMenuItem.Size = new System.Drawing.Size(274, 22);
      this.GetTiketToolStripMenuItem.Text = "Получить квитанцию";
      this.GetTiketToolStripMenuItem.Click += new System.EventHandler(this.GetTiketToolStripMenuItem_Click);
      // 
      // DestructionTypeComboBox
      // 
      this.DestructionTypeComboBox.ChoiceAttributeMode = true;
      this.DestructionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DestructionTypeComboBox.ForceReadOnly = true;
      this.DestructionTypeComboBox.FormattingEnabled = true;
      this.DestructionTypeComboBox.Location = new System.Drawing.Point(146, 319);
      this.DestructionTypeComboBox.Name = "DestructionTypeComboBox";
      this.DestructionTypeComboBox.Size = new System.Drawing.Size(152, 21);
      this.DestructionTypeComboBox.TabIndex = 109;
      this.DestructionTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.DestructionTypeComboBox_SelectedIndexChanged);
      // 
      // DestructionReasonComboBox
      // 
      this.DestructionReasonComboBox.ChoiceAttributeMode = true;
      this.DestructionReasonComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DestructionReasonComboBox.ForceReadOnly = true;
      this.DestructionReasonComboBox.FormattingEnabled = true;
      this.DestructionReasonComboBox.Location = new System.Drawing.Point(146, 346);
      this.DestructionReasonComboBox.Name = "DestructionReasonComboBox";
      this.DestructionReasonComboBox.Size = new System.Drawing.Size(292, 21);
      this.DestructionReasonComboBox.TabIndex = 110;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(6, 322);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(134, 13);
      this.label6.TabIndex = 111;
      this.label6.Text = "Основание уничтожения:";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(6, 349);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(121, 13);
      this.label7.TabIndex = 112;
      this.label7.Text = "Причина уничтожения:";
      // 
      // RoszdravDecisionTextBox
      // 
      this.RoszdravDecisionTextBox.ForceReadOnly = true;
      this.RoszdravDecisionTextBox.Location = new System.Drawing.Point(304, 319);
      this.RoszdravDecisionTextBox.Name = "RoszdravDecisionTextBox";
      this.RoszdravDecisionTextBox.Size = new System.Drawing.Size(134, 20);
      this.RoszdravDecisionTextBox.TabIndex = 113;
      // 
      // InvoiceItemForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.MainTabControl);
      this.FetchMode = GEst.UI.FetchMode.OnForm;
      this.MaximumSize = new System.Drawing.Size(458, 403);
      this.MinimumSize = new System.Drawing.Size(458, 403);
      this.Name = "InvoiceItemForm";
      this.Size = new System.Drawing.Size(458, 403);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.tabPage2.ResumeLayout(false);
      this.tabPage2.PerformLayout();
      this.tabPage1.ResumeLayout(false);
      this.tabPage1.PerformLayout();
      this.MainTabControl.ResumeLayout(false);
      this.PatientsTabPage.ResumeLayout(false);
      this.MarkDocItemTabPage.ResumeLayout(false);
      this.MarkContextMenuStrip.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
