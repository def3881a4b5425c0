/*
 * Edits one inventory line and records its counted stock in one of two ways. Unmarked stock is
 * counted in a grid of remains rows, where each edited quantity is converted and the rows are
 * summed into the actual amount. Marked stock is counted by scanning codes. The first RefreshData
 * loads the stored scans and the storage's serial-coded remains into two dictionaries.
 * FindButton_Click, run by the button or the debounce timer, checks each code against them, stores
 * a scan record and updates the actual amount. Document status, create type, the storage marking
 * flag and the selected tab decide which tabs and controls are usable.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Types;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.Expression;
using GEst.Processes;
using GEst.Processes.LowLevel;
using GEst.Processes.UI;
using GEst.Controls;
using GEst.Controls.SimpleControls;
using GEst.UI;
using GEst.UI.Common;
using G_Est.Helpers;

using VCLib.Common;
using VCLib.Extensions.BaseObject;

using STOR.Entities;
using PHARM.Entities;
using Newtonsoft.Json.Linq;
using GEst.Utils;

namespace STOR.Client
{
    /// <summary>
    /// A data form whose bound object is an inventory line. All reads go through the
    /// InventoryElements property, so every path this form touches must be fetched first through
    /// GetRequiredAttributes, or the reads in RefreshData and the handlers see unloaded values.
    /// </summary>
    public class InventoryElementsForm : STORDataForm
    {
        #region Variables
        /// <summary>
        /// Maps each serial code to remains for the marked-goods tab. It is built once, on the
        /// first refresh, from positive remains at the document's storage. Each entry also records
        /// whether ValidRemains accepted that remains. The map stays null when the storage has no
        /// marking; RefreshData then disables every scan control.
        /// </summary>
        private Dictionary<string, Remain> dictRemains;
        /// <summary>
        /// Holds the scans already recorded for this line, keyed by Sgtin. It is loaded on the
        /// first refresh and kept in step by FindButton_Click, DeleteItem and
        /// ScannedItemsListView_ItemActivate. Its Count plus one also gives the ordinal of the next
        /// new scan, so removing entries can make a later ordinal repeat an earlier one.
        /// </summary>
        private Dictionary<string, SCANNED_INVENTORY_ELEMENTS> sgtins;
        #endregion

        #region Components
        /// <summary>
        /// Owns components created with it, such as BarCodeTimer, and is disposed together with
        /// them in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private STORNumBox AccountingNumberSTORNumBox;
        private STORNumBox AccountingNumberPriceSTORNumBox;
        private STORNumBox ActualAmountSTORNumBox;
        private STORNumBox LotNumberSTORNumBox;
        private DbcTextBox SeriesDbcTextBox;
        private STORNumBox PriceSTORNumBox;
        private VCLibLinkBox PackageTypeVCLibLinkBox;
        private VCLibLinkBox SupplierContractVCLibLinkBox;
        private VCLibLinkBox BillOfGoodsVCLibLinkBox;
        private VCLibDateBox ExpirationDateVCLibDateBox;
        private VCLibLinkBox PaymentTypeVCLibLinkBox;
        private VCLibLinkBox SupplierContractAbrVCLibLinkBox;
        private VCLibLinkBox PackageTypePriceVCLibLinkBox;
        private Label AccountingNumberLabel;
        private Label AccountingNumberPriceLabel;
        private Label ActualAmountLabel;
        private Label SeriesLabel;
        private Label PriceLabel;
        private Label SupplierContractLabel;
        private Label BillOfGoodsLabel;
        private Label ExpirationDateLabel;
        private Label PaymentTypeLabel;
        private Label SupplierContractAbrLabel;
        private DbcDataGridView RemainsDbcDataGridView;
        private LinkLabel FindRemainsLinkLabel;
        private Label label1;
        private LinkBox ContractElementLinkBox;
        private DbcComboBoxTbl VATDbcComboBoxTbl;
        private TabControl TabControl;
        private TabPage RemainsTabPage;
        private TabPage MarkTabPage;
        /// <summary>
        /// The Tag of each row holds the SCANNED_INVENTORY_ELEMENTS object that the row shows.
        /// ScannedRow, DeleteItem and ScannedItemsListView_ItemActivate read it back from there, so
        /// a row added without a Tag would break those casts.
        /// </summary>
        private SmartListView ScannedItemsListView;
        private ColumnHeader TypeColumnHeader;
        private ColumnHeader SgtinСolumnHeader;
        private ColumnHeader RemainColumnHeader;
        private ColumnHeader BarcodeСolumnHeader;
        private CheckBox ScannerCheckBox;
        private Button FindButton;
        private Label label7;
        private TextBox MarkTextBox;
        /// <summary>
        /// Debounce timer for scanner input. MarkTextBox_TextChanged restarts it on each keystroke,
        /// and BarCodeTimer_Tick stops it before handling the code.
        /// </summary>
        private Timer BarCodeTimer;
        private ColumnHeader NumberColumnHeader;
        private ColumnHeader ContractColumnHeader;
        private ColumnHeader AbrСolumnHeader;
        private ColumnHeader AmountColumnHeader;
        private ColumnHeader PackageTypeHeader;
        #endregion
        #region Private fields

        /// <summary>
        /// Guards the one-time loading in RefreshData. The scan list, both dictionaries and the tab
        /// removals happen only on the first refresh of this form instance, and every later refresh
        /// only reapplies the enabling rules.
        /// </summary>
        bool firstRefresh = true;
        #endregion
        #region Properties
        /// <summary>
        /// Casts the form's bound object to an inventory line. The cast throws if the form is bound
        /// to any other type, and each access reads DataObjectAtPath again.
        /// </summary>
        private INVENTORY_ELEMENTS InventoryElements
        {
            get
            {
                return (INVENTORY_ELEMENTS)this.DataObjectAtPath;
            }
        }
        #endregion
        #region Constructor & Dispose
        /// <summary>
        /// Only builds the controls. Data paths are attached later in CustomInitControls, and the
        /// data itself arrives through RefreshData.
        /// </summary>
        public InventoryElementsForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Disposes the component container, which holds BarCodeTimer, before the base form
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Creates and lays out every control and wires the handlers used below: the scan text box,
        /// the timer, the tab control, the list view, the remains grid and the two link boxes. The
        /// scanner option starts checked and FindButton starts disabled, so by default a code is
        /// submitted by the timer. The nine list view columns are added here, and AddItem writes
        /// one value for each of them in the same order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AccountingNumberLabel = new System.Windows.Forms.Label();
            this.AccountingNumberPriceLabel = new System.Windows.Forms.Label();
            this.ActualAmountLabel = new System.Windows.Forms.Label();
            this.SeriesLabel = new System.Windows.Forms.Label();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.SupplierContractLabel = new System.Windows.Forms.Label();
            this.BillOfGoodsLabel = new System.Windows.Forms.Label();
            this.ExpirationDateLabel = new System.Windows.Forms.Label();
            this.PaymentTypeLabel = new System.Windows.Forms.Label();
            this.SupplierContractAbrLabel = new System.Windows.Forms.Label();
            this.AccountingNumberSTORNumBox = new GEst.UI.STORNumBox();
            this.AccountingNumberPriceSTORNumBox = new GEst.UI.STORNumBox();
            this.ActualAmountSTORNumBox = new GEst.UI.STORNumBox();
            this.LotNumberSTORNumBox = new GEst.UI.STORNumBox();
            this.SeriesDbcTextBox = new GEst.UI.DbcTextBox();
            this.PriceSTORNumBox = new GEst.UI.STORNumBox();
            this.PackageTypeVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.SupplierContractVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.ExpirationDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.PaymentTypeVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.SupplierContractAbrVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.PackageTypePriceVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.FindRemainsLinkLabel = new System.Windows.Forms.LinkLabel();
            this.RemainsDbcDataGridView = new GEst.UI.DbcDataGridView();
            this.label1 = new System.Windows.Forms.Label();
            this.ContractElementLinkBox = new GEst.UI.LinkBox();
            this.VATDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.TabControl = new System.Windows.Forms.TabControl();
            this.RemainsTabPage = new System.Windows.Forms.TabPage();
            this.MarkTabPage = new System.Windows.Forms.TabPage();
            this.ScannedItemsListView = new GEst.Controls.SimpleControls.SmartListView();
            this.NumberColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.TypeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SgtinСolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.RemainColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.AmountColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ContractColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.AbrСolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.BarcodeСolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ScannerCheckBox = new System.Windows.Forms.CheckBox();
            this.FindButton = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.MarkTextBox = new System.Windows.Forms.TextBox();
            this.BarCodeTimer = new System.Windows.Forms.Timer(this.components);
            this.PackageTypeHeader = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RemainsDbcDataGridView)).BeginInit();
            this.TabControl.SuspendLayout();
            this.RemainsTabPage.SuspendLayout();
            this.MarkTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // AccountingNumberLabel
            // 
            this.AccountingNumberLabel.AutoSize = true;
            this.AccountingNumberLabel.Location = new System.Drawing.Point(8, 214);
            this.AccountingNumberLabel.Name = "AccountingNumberLabel";
            this.AccountingNumberLabel.Size = new System.Drawing.Size(167, 13);
            this.AccountingNumberLabel.TabIndex = 0;
            this.AccountingNumberLabel.Text = "Учетное количество(списание):";
            // 
            // AccountingNumberPriceLabel
            // 
            this.AccountingNumberPriceLabel.AutoSize = true;
            this.AccountingNumberPriceLabel.Location = new System.Drawing.Point(8, 240);
            this.AccountingNumberPriceLabel.Name = "AccountingNumberPriceLabel";
            this.AccountingNumberPriceLabel.Size = new System.Drawing.Size(113, 13);
            this.AccountingNumberPriceLabel.TabIndex = 2;
            this.AccountingNumberPriceLabel.Text = "Учетное количество:";
            // 
            // ActualAmountLabel
            // 
            this.ActualAmountLabel.AutoSize = true;
            this.ActualAmountLabel.Location = new System.Drawing.Point(8, 266);
            this.ActualAmountLabel.Name = "ActualAmountLabel";
            this.ActualAmountLabel.Size = new System.Drawing.Size(140, 13);
            this.ActualAmountLabel.TabIndex = 4;
            this.ActualAmountLabel.Text = "Фактическое количество:";
            // 
            // SeriesLabel
            // 
            this.SeriesLabel.AutoSize = true;
            this.SeriesLabel.Location = new System.Drawing.Point(8, 136);
            this.SeriesLabel.Name = "SeriesLabel";
            this.SeriesLabel.Size = new System.Drawing.Size(83, 13);
            this.SeriesLabel.TabIndex = 8;
            this.SeriesLabel.Text = "Партия/Серия:";
            // 
            // PriceLabel
            // 
            this.PriceLabel.AutoSize = true;
            this.PriceLabel.Location = new System.Drawing.Point(8, 188);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(65, 13);
            this.PriceLabel.TabIndex = 10;
            this.PriceLabel.Text = "Цена/НДС:";
            // 
            // SupplierContractLabel
            // 
            this.SupplierContractLabel.AutoSize = true;
            this.SupplierContractLabel.Location = new System.Drawing.Point(8, 6);
            this.SupplierContractLabel.Name = "SupplierContractLabel";
            this.SupplierContractLabel.Size = new System.Drawing.Size(133, 13);
            this.SupplierContractLabel.TabIndex = 16;
            this.SupplierContractLabel.Text = "Договор от поставщика:";
            // 
            // BillOfGoodsLabel
            // 
            this.BillOfGoodsLabel.AutoSize = true;
            this.BillOfGoodsLabel.Location = new System.Drawing.Point(8, 110);
            this.BillOfGoodsLabel.Name = "BillOfGoodsLabel";
            this.BillOfGoodsLabel.Size = new System.Drawing.Size(128, 13);
            this.BillOfGoodsLabel.TabIndex = 18;
            this.BillOfGoodsLabel.Text = "Номенклатура товаров:";
            // 
            // ExpirationDateLabel
            // 
            this.ExpirationDateLabel.AutoSize = true;
            this.ExpirationDateLabel.Location = new System.Drawing.Point(8, 162);
            this.ExpirationDateLabel.Name = "ExpirationDateLabel";
            this.ExpirationDateLabel.Size = new System.Drawing.Size(84, 13);
            this.ExpirationDateLabel.TabIndex = 20;
            this.ExpirationDateLabel.Text = "Срок годности:";
            // 
            // PaymentTypeLabel
            // 
            this.PaymentTypeLabel.AutoSize = true;
            this.PaymentTypeLabel.Location = new System.Drawing.Point(8, 84);
            this.PaymentTypeLabel.Name = "PaymentTypeLabel";
            this.PaymentTypeLabel.Size = new System.Drawing.Size(147, 13);
            this.PaymentTypeLabel.TabIndex = 24;
            this.PaymentTypeLabel.Text = "Источник финансирования:";
            // 
            // SupplierContractAbrLabel
            // 
            this.SupplierContractAbrLabel.AutoSize = true;
            this.SupplierContractAbrLabel.Location = new System.Drawing.Point(8, 58);
            this.SupplierContractAbrLabel.Name = "SupplierContractAbrLabel";
            this.SupplierContractAbrLabel.Size = new System.Drawing.Size(131, 13);
            this.SupplierContractAbrLabel.TabIndex = 26;
            this.SupplierContractAbrLabel.Text = "Аббревиатура договора:";
            // 
            // AccountingNumberSTORNumBox
            // 
            this.AccountingNumberSTORNumBox.Editing = false;
            this.AccountingNumberSTORNumBox.ForceReadOnly = true;
            this.AccountingNumberSTORNumBox.Location = new System.Drawing.Point(221, 211);
            this.AccountingNumberSTORNumBox.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.AccountingNumberSTORNumBox.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.AccountingNumberSTORNumBox.Name = "AccountingNumberSTORNumBox";
            this.AccountingNumberSTORNumBox.Size = new System.Drawing.Size(120, 20);
            this.AccountingNumberSTORNumBox.TabIndex = 9;
            // 
            // AccountingNumberPriceSTORNumBox
            // 
            this.AccountingNumberPriceSTORNumBox.Editing = false;
            this.AccountingNumberPriceSTORNumBox.ForceReadOnly = true;
            this.AccountingNumberPriceSTORNumBox.Location = new System.Drawing.Point(221, 237);
            this.AccountingNumberPriceSTORNumBox.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.AccountingNumberPriceSTORNumBox.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.AccountingNumberPriceSTORNumBox.Name = "AccountingNumberPriceSTORNumBox";
            this.AccountingNumberPriceSTORNumBox.Size = new System.Drawing.Size(120, 20);
            this.AccountingNumberPriceSTORNumBox.TabIndex = 11;
            // 
            // ActualAmountSTORNumBox
            // 
            this.ActualAmountSTORNumBox.Editing = false;
            this.ActualAmountSTORNumBox.ForceReadOnly = true;
            this.ActualAmountSTORNumBox.Location = new System.Drawing.Point(221, 263);
            this.ActualAmountSTORNumBox.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.ActualAmountSTORNumBox.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.ActualAmountSTORNumBox.Name = "ActualAmountSTORNumBox";
            this.ActualAmountSTORNumBox.Size = new System.Drawing.Size(120, 20);
            this.ActualAmountSTORNumBox.TabIndex = 13;
            // 
            // LotNumberSTORNumBox
            // 
            this.LotNumberSTORNumBox.Editing = false;
            this.LotNumberSTORNumBox.Location = new System.Drawing.Point(221, 133);
            this.LotNumberSTORNumBox.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.LotNumberSTORNumBox.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.LotNumberSTORNumBox.Name = "LotNumberSTORNumBox";
            this.LotNumberSTORNumBox.Size = new System.Drawing.Size(37, 20);
            this.LotNumberSTORNumBox.TabIndex = 5;
            // 
            // SeriesDbcTextBox
            // 
            this.SeriesDbcTextBox.Location = new System.Drawing.Point(264, 133);
            this.SeriesDbcTextBox.Name = "SeriesDbcTextBox";
            this.SeriesDbcTextBox.Size = new System.Drawing.Size(77, 20);
            this.SeriesDbcTextBox.TabIndex = 6;
            // 
            // PriceSTORNumBox
            // 
            this.PriceSTORNumBox.Editing = false;
            this.PriceSTORNumBox.ForceReadOnly = true;
            this.PriceSTORNumBox.Location = new System.Drawing.Point(221, 185);
            this.PriceSTORNumBox.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.PriceSTORNumBox.MinValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.PriceSTORNumBox.Name = "PriceSTORNumBox";
            this.PriceSTORNumBox.Size = new System.Drawing.Size(120, 20);
            this.PriceSTORNumBox.TabIndex = 8;
            // 
            // PackageTypeVCLibLinkBox
            // 
            this.PackageTypeVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PackageTypeVCLibLinkBox.EnteredText = "";
            this.PackageTypeVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.PackageTypeVCLibLinkBox.ForceReadOnly = true;
            this.PackageTypeVCLibLinkBox.Location = new System.Drawing.Point(347, 211);
            this.PackageTypeVCLibLinkBox.Name = "PackageTypeVCLibLinkBox";
            this.PackageTypeVCLibLinkBox.Size = new System.Drawing.Size(224, 20);
            this.PackageTypeVCLibLinkBox.TabIndex = 10;
            // 
            // SupplierContractVCLibLinkBox
            // 
            this.SupplierContractVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.SupplierContractVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SupplierContractVCLibLinkBox.EnteredText = "";
            this.SupplierContractVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.SupplierContractVCLibLinkBox.Location = new System.Drawing.Point(221, 3);
            this.SupplierContractVCLibLinkBox.Name = "SupplierContractVCLibLinkBox";
            this.SupplierContractVCLibLinkBox.Size = new System.Drawing.Size(544, 20);
            this.SupplierContractVCLibLinkBox.TabIndex = 0;
            this.SupplierContractVCLibLinkBox.OnEdited += new System.EventHandler(this.SupplierContractVCLibLinkBox_OnEdited);
            this.SupplierContractVCLibLinkBox.OnSelecting += new System.EventHandler(this.SupplierContractVCLibLinkBox_OnSelecting);
            // 
            // BillOfGoodsVCLibLinkBox
            // 
            this.BillOfGoodsVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.BillOfGoodsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.BillOfGoodsVCLibLinkBox.EnteredText = "";
            this.BillOfGoodsVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.BillOfGoodsVCLibLinkBox.ForceReadOnly = true;
            this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(221, 107);
            this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
            this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(544, 20);
            this.BillOfGoodsVCLibLinkBox.TabIndex = 4;
            // 
            // ExpirationDateVCLibDateBox
            // 
            this.ExpirationDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ExpirationDateVCLibDateBox.EditTextInShortDateFromat = true;
            this.ExpirationDateVCLibDateBox.Location = new System.Drawing.Point(221, 159);
            this.ExpirationDateVCLibDateBox.Name = "ExpirationDateVCLibDateBox";
            this.ExpirationDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.ExpirationDateVCLibDateBox.TabIndex = 7;
            // 
            // PaymentTypeVCLibLinkBox
            // 
            this.PaymentTypeVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.PaymentTypeVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PaymentTypeVCLibLinkBox.EnteredText = "";
            this.PaymentTypeVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.PaymentTypeVCLibLinkBox.ForceReadOnly = true;
            this.PaymentTypeVCLibLinkBox.Location = new System.Drawing.Point(221, 81);
            this.PaymentTypeVCLibLinkBox.Name = "PaymentTypeVCLibLinkBox";
            this.PaymentTypeVCLibLinkBox.Size = new System.Drawing.Size(544, 20);
            this.PaymentTypeVCLibLinkBox.TabIndex = 3;
            // 
            // SupplierContractAbrVCLibLinkBox
            // 
            this.SupplierContractAbrVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.SupplierContractAbrVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SupplierContractAbrVCLibLinkBox.EnteredText = "";
            this.SupplierContractAbrVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.SupplierContractAbrVCLibLinkBox.ForceReadOnly = true;
            this.SupplierContractAbrVCLibLinkBox.Location = new System.Drawing.Point(221, 55);
            this.SupplierContractAbrVCLibLinkBox.Name = "SupplierContractAbrVCLibLinkBox";
            this.SupplierContractAbrVCLibLinkBox.Size = new System.Drawing.Size(544, 20);
            this.SupplierContractAbrVCLibLinkBox.TabIndex = 2;
            // 
            // PackageTypePriceVCLibLinkBox
            // 
            this.PackageTypePriceVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PackageTypePriceVCLibLinkBox.EnteredText = "";
            this.PackageTypePriceVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.PackageTypePriceVCLibLinkBox.ForceReadOnly = true;
            this.PackageTypePriceVCLibLinkBox.Location = new System.Drawing.Point(347, 237);
            this.PackageTypePriceVCLibLinkBox.Name = "PackageTypePriceVCLibLinkBox";
            this.PackageTypePriceVCLibLinkBox.Size = new System.Drawing.Size(224, 20);
            this.PackageTypePriceVCLibLinkBox.TabIndex = 12;
            // 
            // FindRemainsLinkLabel
            // 
            this.FindRemainsLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FindRemainsLinkLabel.AutoSize = true;
            this.FindRemainsLinkLabel.Location = new System.Drawing.Point(656, 319);
            this.FindRemainsLinkLabel.Name = "FindRemainsLinkLabel";
            this.FindRemainsLinkLabel.Size = new System.Drawing.Size(100, 13);
            this.FindRemainsLinkLabel.TabIndex = 0;
            this.FindRemainsLinkLabel.TabStop = true;
            this.FindRemainsLinkLabel.Text = "Добавить остатки";
            this.FindRemainsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FindRemainsLinkLabel_LinkClicked);
            // 
            // RemainsDbcDataGridView
            // 
            this.RemainsDbcDataGridView.CanAddObjects = false;
            this.RemainsDbcDataGridView.CanDeleteObjects = false;
            this.RemainsDbcDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RemainsDbcDataGridView.Context = null;
            this.RemainsDbcDataGridView.DataObject = null;
            this.RemainsDbcDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RemainsDbcDataGridView.ForceEditable = false;
            this.RemainsDbcDataGridView.ForceReadOnly = false;
            this.RemainsDbcDataGridView.Location = new System.Drawing.Point(3, 3);
            this.RemainsDbcDataGridView.Name = "RemainsDbcDataGridView";
            this.RemainsDbcDataGridView.ParentControl = null;
            this.RemainsDbcDataGridView.Size = new System.Drawing.Size(748, 176);
            this.RemainsDbcDataGridView.StyleType = null;
            this.RemainsDbcDataGridView.TabIndex = 1;
            this.RemainsDbcDataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.RemainsDbcDataGridView_EditingControlShowing);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Элемент контракта:";
            // 
            // ContractElementLinkBox
            // 
            this.ContractElementLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ContractElementLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ContractElementLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ContractElementLinkBox.Location = new System.Drawing.Point(221, 29);
            this.ContractElementLinkBox.Name = "ContractElementLinkBox";
            this.ContractElementLinkBox.Size = new System.Drawing.Size(544, 20);
            this.ContractElementLinkBox.TabIndex = 1;
            this.ContractElementLinkBox.OnSelecting += new System.EventHandler(this.ContractElementLinkBox_OnSelecting);
            this.ContractElementLinkBox.OnEdited += new System.EventHandler(this.ContractElementLinkBox_OnEdited);
            // 
            // VATDbcComboBoxTbl
            // 
            this.VATDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.VATDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VATDbcComboBoxTbl.ForceReadOnly = true;
            this.VATDbcComboBoxTbl.FormattingEnabled = true;
            this.VATDbcComboBoxTbl.Location = new System.Drawing.Point(347, 185);
            this.VATDbcComboBoxTbl.Name = "VATDbcComboBoxTbl";
            this.VATDbcComboBoxTbl.Size = new System.Drawing.Size(92, 21);
            this.VATDbcComboBoxTbl.TabIndex = 29;
            // 
            // TabControl
            // 
            this.TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.TabControl.Controls.Add(this.RemainsTabPage);
            this.TabControl.Controls.Add(this.MarkTabPage);
            this.TabControl.Location = new System.Drawing.Point(3, 316);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Size = new System.Drawing.Size(762, 208);
            this.TabControl.TabIndex = 30;
            this.TabControl.SelectedIndexChanged += new System.EventHandler(this.TabControl_SelectedIndexChanged);
            // 
            // RemainsTabPage
            // 
            this.RemainsTabPage.Controls.Add(this.RemainsDbcDataGridView);
            this.RemainsTabPage.Location = new System.Drawing.Point(4, 22);
            this.RemainsTabPage.Name = "RemainsTabPage";
            this.RemainsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.RemainsTabPage.Size = new System.Drawing.Size(754, 182);
            this.RemainsTabPage.TabIndex = 0;
            this.RemainsTabPage.Text = "Не маркированный товар";
            this.RemainsTabPage.UseVisualStyleBackColor = true;
            // 
            // MarkTabPage
            // 
            this.MarkTabPage.Controls.Add(this.ScannedItemsListView);
            this.MarkTabPage.Location = new System.Drawing.Point(4, 22);
            this.MarkTabPage.Name = "MarkTabPage";
            this.MarkTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.MarkTabPage.Size = new System.Drawing.Size(754, 182);
            this.MarkTabPage.TabIndex = 1;
            this.MarkTabPage.Text = "Маркированный товар";
            this.MarkTabPage.UseVisualStyleBackColor = true;
            // 
            // ScannedItemsListView
            // 
            this.ScannedItemsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NumberColumnHeader,
            this.TypeColumnHeader,
            this.SgtinСolumnHeader,
            this.RemainColumnHeader,
            this.AmountColumnHeader,
            this.PackageTypeHeader,
            this.ContractColumnHeader,
            this.AbrСolumnHeader,
            this.BarcodeСolumnHeader});
            this.ScannedItemsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ScannedItemsListView.FullRowSelect = true;
            this.ScannedItemsListView.GridLines = true;
            this.ScannedItemsListView.HeaderImages = null;
            this.ScannedItemsListView.HideSelection = false;
            this.ScannedItemsListView.Location = new System.Drawing.Point(3, 3);
            this.ScannedItemsListView.Name = "ScannedItemsListView";
            this.ScannedItemsListView.OwnerDraw = true;
            this.ScannedItemsListView.ShowItemToolTips = true;
            this.ScannedItemsListView.Size = new System.Drawing.Size(748, 176);
            this.ScannedItemsListView.TabIndex = 2;
            this.ScannedItemsListView.UseCompatibleStateImageBehavior = false;
            this.ScannedItemsListView.View = System.Windows.Forms.View.Details;
            this.ScannedItemsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ScannedItemsListView_ColumnClick);
            this.ScannedItemsListView.ItemActivate += new System.EventHandler(this.ScannedItemsListView_ItemActivate);
            this.ScannedItemsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ScannedItemsListView_KeyDown);
            // 
            // NumberColumnHeader
            // 
            this.NumberColumnHeader.Text = "№";
            this.NumberColumnHeader.Width = 25;
            // 
            // TypeColumnHeader
            // 
            this.TypeColumnHeader.Text = "Тип";
            this.TypeColumnHeader.Width = 50;
            // 
            // SgtinСolumnHeader
            // 
            this.SgtinСolumnHeader.Text = "Sgtin";
            this.SgtinСolumnHeader.Width = 100;
            // 
            // RemainColumnHeader
            // 
            this.RemainColumnHeader.Text = "Остаток";
            this.RemainColumnHeader.Width = 200;
            // 
            // AmountColumnHeader
            // 
            this.AmountColumnHeader.Text = "Количество";
            // 
            // ContractColumnHeader
            // 
            this.ContractColumnHeader.Text = "Договор";
            this.ContractColumnHeader.Width = 100;
            // 
            // AbrСolumnHeader
            // 
            this.AbrСolumnHeader.Text = "АБР";
            this.AbrСolumnHeader.Width = 100;
            // 
            // BarcodeСolumnHeader
            // 
            this.BarcodeСolumnHeader.Text = "Штрих код";
            this.BarcodeСolumnHeader.Width = 100;
            // 
            // ScannerCheckBox
            // 
            this.ScannerCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ScannerCheckBox.AutoSize = true;
            this.ScannerCheckBox.Checked = true;
            this.ScannerCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ScannerCheckBox.Location = new System.Drawing.Point(702, 289);
            this.ScannerCheckBox.Name = "ScannerCheckBox";
            this.ScannerCheckBox.Size = new System.Drawing.Size(63, 17);
            this.ScannerCheckBox.TabIndex = 113;
            this.ScannerCheckBox.TabStop = false;
            this.ScannerCheckBox.Text = "Сканер";
            this.ScannerCheckBox.UseVisualStyleBackColor = true;
            this.ScannerCheckBox.CheckedChanged += new System.EventHandler(this.ScannerCheckBox_CheckedChanged);
            // 
            // FindButton
            // 
            this.FindButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FindButton.Enabled = false;
            this.FindButton.Location = new System.Drawing.Point(617, 287);
            this.FindButton.Name = "FindButton";
            this.FindButton.Size = new System.Drawing.Size(79, 23);
            this.FindButton.TabIndex = 112;
            this.FindButton.Text = "Поиск";
            this.FindButton.UseVisualStyleBackColor = true;
            this.FindButton.Click += new System.EventHandler(this.FindButton_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 292);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(94, 13);
            this.label7.TabIndex = 114;
            this.label7.Text = "Код маркировки:";
            // 
            // MarkTextBox
            // 
            this.MarkTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.MarkTextBox.Location = new System.Drawing.Point(221, 289);
            this.MarkTextBox.Name = "MarkTextBox";
            this.MarkTextBox.Size = new System.Drawing.Size(390, 20);
            this.MarkTextBox.TabIndex = 111;
            this.MarkTextBox.TextChanged += new System.EventHandler(this.MarkTextBox_TextChanged);
            // 
            // BarCodeTimer
            // 
            this.BarCodeTimer.Interval = 500;
            this.BarCodeTimer.Tick += new System.EventHandler(this.BarCodeTimer_Tick);
            // 
            // PackageTypeHeader
            // 
            this.PackageTypeHeader.Text = "Вид упаковки";
            // 
            // InventoryElementsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FindRemainsLinkLabel);
            this.Controls.Add(this.TabControl);
            this.Controls.Add(this.ScannerCheckBox);
            this.Controls.Add(this.FindButton);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.MarkTextBox);
            this.Controls.Add(this.VATDbcComboBoxTbl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ContractElementLinkBox);
            this.Controls.Add(this.AccountingNumberLabel);
            this.Controls.Add(this.AccountingNumberSTORNumBox);
            this.Controls.Add(this.AccountingNumberPriceLabel);
            this.Controls.Add(this.AccountingNumberPriceSTORNumBox);
            this.Controls.Add(this.ActualAmountLabel);
            this.Controls.Add(this.ActualAmountSTORNumBox);
            this.Controls.Add(this.LotNumberSTORNumBox);
            this.Controls.Add(this.SeriesLabel);
            this.Controls.Add(this.SeriesDbcTextBox);
            this.Controls.Add(this.PriceLabel);
            this.Controls.Add(this.PriceSTORNumBox);
            this.Controls.Add(this.PackageTypeVCLibLinkBox);
            this.Controls.Add(this.SupplierContractLabel);
            this.Controls.Add(this.SupplierContractVCLibLinkBox);
            this.Controls.Add(this.BillOfGoodsLabel);
            this.Controls.Add(this.BillOfGoodsVCLibLinkBox);
            this.Controls.Add(this.ExpirationDateLabel);
            this.Controls.Add(this.ExpirationDateVCLibDateBox);
            this.Controls.Add(this.PaymentTypeLabel);
            this.Controls.Add(this.PaymentTypeVCLibLinkBox);
            this.Controls.Add(this.SupplierContractAbrLabel);
            this.Controls.Add(this.SupplierContractAbrVCLibLinkBox);
            this.Controls.Add(this.PackageTypePriceVCLibLinkBox);
            this.FetchMode = GEst.UI.FetchMode.Default;
            this.MinimumSize = new System.Drawing.Size(768, 527);
            this.Name = "InventoryElementsForm";
            this.Size = new System.Drawing.Size(768, 527);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RemainsDbcDataGridView)).EndInit();
            this.TabControl.ResumeLayout(false);
            this.RemainsTabPage.ResumeLayout(false);
            this.MarkTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Web Generated Code

        /// <summary>
        /// Binds each display or edit control to an attribute path of the line and registers it
        /// with the form through Connect. ContractElementLinkBox gets no data path and is not
        /// connected. It is set up as a picker over contract items, and
        /// ContractElementLinkBox_OnEdited copies its selection onto the line.
        /// </summary>
        protected override void CustomInitControls()
        {
            // The contract box narrows its choices in SupplierContractVCLibLinkBox_OnSelecting
            // and, on a scanner-created line, clears the dependent fields in
            // SupplierContractVCLibLinkBox_OnEdited.
            this.SupplierContractVCLibLinkBox.SetDataPath(INVENTORY_ELEMENTS.sipSupplierContract);
            this.Connect(this.SupplierContractVCLibLinkBox);

            this.ContractElementLinkBox.Entity = "STOR.CONTRACT_ELEMENTS";
            // These fetch paths include the item's package type, price and VAT, and the unit-price
            // and write-off product forms of its product. ContractElementLinkBox_OnEdited reads
            // those values from the selected item.
            this.ContractElementLinkBox.FetchAttributes = new PathsCollection();
            this.ContractElementLinkBox.FetchAttributes.Add(CONTRACT_ELEMENTS.sipPackageType);
            this.ContractElementLinkBox.FetchAttributes.Add(CONTRACT_ELEMENTS.siaPrice);
            this.ContractElementLinkBox.FetchAttributes.Add(CONTRACT_ELEMENTS.sichVAT);
            this.ContractElementLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
            this.ContractElementLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
            this.ContractElementLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaDoseView));
            this.ContractElementLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName));
            // The payment type is reached through the item's contract abbreviation. The copy in
            // ContractElementLinkBox_OnEdited takes it by the same route.
            this.ContractElementLinkBox.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, BaseObject.SSDisplayName));
            // Whether full-text search is used follows a module-wide setting. Either way, the
            // search runs over the product display name set on the next line.
            this.ContractElementLinkBox.UseFullTextSearch = StorageClientModule.UseFullTextSearchForPreparat;
            this.ContractElementLinkBox.SetSearchPath(new PathsList(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName)));

            this.SupplierContractAbrVCLibLinkBox.SetDataPath(INVENTORY_ELEMENTS.sipSupplierContractAbr);
            this.Connect(this.SupplierContractAbrVCLibLinkBox);

            this.PaymentTypeVCLibLinkBox.SetDataPath(INVENTORY_ELEMENTS.sipPaymentType);
            this.Connect(this.PaymentTypeVCLibLinkBox);


            this.BillOfGoodsVCLibLinkBox.SetDataPath(INVENTORY_ELEMENTS.sipBillOfGoods);
            this.Connect(this.BillOfGoodsVCLibLinkBox);

            this.LotNumberSTORNumBox.SetDataPath(INVENTORY_ELEMENTS.siaLotNumber);
            this.Connect(this.LotNumberSTORNumBox);

            this.SeriesDbcTextBox.SetDataPath(INVENTORY_ELEMENTS.siaSeries);
            this.Connect(this.SeriesDbcTextBox);

            this.ExpirationDateVCLibDateBox.SetDataPath(INVENTORY_ELEMENTS.siaExpirationDate);
            this.Connect(this.ExpirationDateVCLibDateBox);

            this.PriceSTORNumBox.SetDataPath(INVENTORY_ELEMENTS.siaPrice);
            this.Connect(this.PriceSTORNumBox);

            this.VATDbcComboBoxTbl.SetDataPath(INVENTORY_ELEMENTS.sichVAT);
            this.Connect(this.VATDbcComboBoxTbl);

            this.AccountingNumberSTORNumBox.SetDataPath(INVENTORY_ELEMENTS.siaAccountingNumber);
            this.Connect(this.AccountingNumberSTORNumBox);

            this.AccountingNumberPriceSTORNumBox.SetDataPath(INVENTORY_ELEMENTS.siaAccountingNumberPrice);
            this.Connect(this.AccountingNumberPriceSTORNumBox);

            this.PackageTypeVCLibLinkBox.SetDataPath(INVENTORY_ELEMENTS.sipPackageType);
            this.Connect(this.PackageTypeVCLibLinkBox);

            this.PackageTypePriceVCLibLinkBox.SetDataPath(INVENTORY_ELEMENTS.sipPackageTypePrice);
            this.Connect(this.PackageTypePriceVCLibLinkBox);

            this.ActualAmountSTORNumBox.SetDataPath(INVENTORY_ELEMENTS.siaActualAmount);
            this.Connect(this.ActualAmountSTORNumBox);

            // The grid is bound to the line's child collection of remains rows. Each column below
            // reads a path relative to one such row.
            this.RemainsDbcDataGridView.SetDataPath(INVENTORY_ELEMENTS.sicInventoryElementsRemainss);
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.sipRemains, BaseObject.SSDisplayName), null, null, null) { HeaderText = "Наименование", Width = 300 });
            // The quantity column edits through a number box, and the first package type column
            // edits through a link box with its own data path. The other columns pass no editor
            // type. RemainsDbcDataGridView_EditingControlShowing hooks those two editors so that
            // edits recalculate the total.
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.siaSpecifiedQuantity), typeof(STORNumBox), null, null) { HeaderText = "Кол-во", Width = 50 });
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.sipSpecifiedPackageType, BaseObject.SSDisplayName), new Path(INVENTORY_ELEMENTS_REMAINS.sipSpecifiedPackageType), typeof(VCLibLinkBox), null, null) { HeaderText = "Вид упаковки", Width = 50 });
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.sipRemains, REMAINS.siaAmount), null, null, null) { HeaderText = "Остаток", Width = 50 });
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.sipRemains, REMAINS.sipPackageType, BaseObject.SSDisplayName), null, null, null) { HeaderText = "Вид упаковки", Width = 50 });
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.sipSupplierContract, BaseObject.SSDisplayName), null, null, null) { HeaderText = "Договор", Width = 100 });
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaName), null, null, null) { HeaderText = "Источник финансирования", Width = 100 });
            this.RemainsDbcDataGridView.Columns.Add(new DbcDataGridViewColumn(new Path(INVENTORY_ELEMENTS_REMAINS.sipSupplierContractAbr, BaseObject.SSDisplayName), null, null, null) { HeaderText = "АБР", Width = 100 });
            this.Connect(this.RemainsDbcDataGridView);
        }
        #endregion


        #region Refresh data
        /// <summary>
        /// Sets which controls, tabs and links are usable from the document status, the line's
        /// create type, the storage marking flag and the selected tab. On the first call it also
        /// loads the scan list and the serial-coded remains lookup. Later calls, such as those from
        /// CleanFields and ContractElementLinkBox_OnEdited, only reapply the enabling rules and the
        /// actual-amount lock. The steps run in order, and later checks override the flags set by
        /// earlier ones.
        /// </summary>
        public override void RefreshData()
        {
            // At first the add-remains link is shown only for lines not created by scanner, and
            // only while the remains tab is selected. It starts disabled, and the form-created
            // branch below enables it.
            this.FindRemainsLinkLabel.Visible = (this.InventoryElements.CreateType.Value != VCLibConst.TYPE_SCANER && this.TabControl.SelectedTab == RemainsTabPage);
            this.FindRemainsLinkLabel.Enabled = false;
            // The scan box, search button and scanner option start out enabled together, and only
            // while the marked-goods tab is selected. The checks below can turn them off again.
            this.MarkTextBox.Enabled = (this.TabControl.SelectedTab == MarkTabPage);
            this.FindButton.Enabled = (this.MarkTextBox.Enabled);
            this.ScannerCheckBox.Enabled = this.MarkTextBox.Enabled;
            // Any document status other than created locks the whole form, including scanning;
            // this check runs before the create-type branches so they cannot re-enable anything.
            if (this.InventoryElements.InventoryDocument.Status.Value != VCLibConst.STATUS_CREATED)
            {
                // Setting the form read-only here also makes the editable branch that follows be
                // skipped.
                this.ForceReadOnly = true;
                this.ContractElementLinkBox.ForceReadOnly = true;
                this.MarkTextBox.Enabled = false;
                this.FindButton.Enabled = false;
                this.ScannerCheckBox.Enabled = false;
            }
            // Entered only when the document is in created status, unless ForceReadOnly was
            // already set on the form by other means.
            if (!this.ForceReadOnly)
            {
                // Lines created from the form are bound to their remains: the identifying fields
                // are fixed and only the remains grid and the add-remains link are editable.
                if (this.InventoryElements.CreateType.Value == VCLibConst.TYPE_FORM)
                {
                    this.ContractElementLinkBox.ForceReadOnly = true;
                    this.SupplierContractVCLibLinkBox.ForceReadOnly = true;
                    this.SeriesDbcTextBox.ForceReadOnly = true;
                    this.LotNumberSTORNumBox.ForceReadOnly = true;
                    this.ExpirationDateVCLibDateBox.ForceReadOnly = true;
                    this.FindRemainsLinkLabel.Enabled = true;
                    this.RemainsDbcDataGridView.ForceReadOnly = false;
                }
                else
                {
                    this.FindRemainsLinkLabel.Enabled = false;
                    this.RemainsDbcDataGridView.ForceEditable = false;
                    // For other create types the scan controls follow the storage marking flag.
                    this.MarkTextBox.Enabled = this.InventoryElements.InventoryDocument.Storage.Mark.Value;
                    this.FindButton.Enabled = this.InventoryElements.InventoryDocument.Storage.Mark.Value;
                    this.ScannerCheckBox.Enabled = this.InventoryElements.InventoryDocument.Storage.Mark.Value;
                }
            }

            // This marking check runs after the create-type branches, so an unmarked storage
            // disables scanning even for lines that those branches just enabled.
            if (!this.InventoryElements.InventoryDocument.Storage.Mark.Value)
            {
                // Without marking on the storage there is no scan tab at all, and the scan
                // controls stay disabled whatever the earlier steps set.
                this.TabControl.TabPages.Remove(this.MarkTabPage);
                this.MarkTextBox.Enabled = false;
                this.FindButton.Enabled = false;
                this.ScannerCheckBox.Enabled = false;
            }
            else
            if (firstRefresh)
            {
                // The flag is cleared before loading. Refreshes later in this form's life skip the
                // queries and keep the lookups built here, even if the line's contract, product or
                // other fields change afterwards.
                firstRefresh = false;
                //Заполним список остатков
                this.ScannedItemsListView.Items.Clear();
                // Both maps are recreated on this first load, replacing the null values they hold
                // until then.
                this.dictRemains = new Dictionary<string, Remain>();
                this.sgtins = new Dictionary<string, SCANNED_INVENTORY_ELEMENTS>();

                // Reads the stored scans of this line with the attributes that AddItem shows, plus
                // the remains display name, package size and rest on the document date.
                Query query = new Query();
                query.EntityName = SCANNED_INVENTORY_ELEMENTS._Entity;
                PathsCollection returnAttributes = new PathsCollection();
                returnAttributes.Add(SCANNED_INVENTORY_ELEMENTS.siaOrdinalNumber);
                returnAttributes.Add(SCANNED_INVENTORY_ELEMENTS.sichType);
                returnAttributes.Add(SCANNED_INVENTORY_ELEMENTS.siaAmount);
                returnAttributes.Add(SCANNED_INVENTORY_ELEMENTS.siaSgtin);
                returnAttributes.Add(SCANNED_INVENTORY_ELEMENTS.siaSpecifiedQuantity);
                returnAttributes.Add(new Path(SCANNED_INVENTORY_ELEMENTS.sipSpecifiedPackageType, BaseObject.SSDisplayName));
                returnAttributes.Add(new Path(SCANNED_INVENTORY_ELEMENTS.sipRemains, BaseObject.SSDisplayName));
                returnAttributes.Add(new Path(SCANNED_INVENTORY_ELEMENTS.sipRemains, REMAINS.siaQuantityInPackage));
                // The rest-on-day value is asked for at the document date, so quantities reflect
                // stock on the count date rather than the current balance.
                returnAttributes.Add(new Path(SCANNED_INVENTORY_ELEMENTS.sipRemains, new StepString("RestOnDay", new LexemList(new ConstOperand(this.InventoryElements.InventoryDocument.Date.Value))))); returnAttributes.Add(SCANNED_INVENTORY_ELEMENTS.siaBarcode);
                returnAttributes.Add(SCANNED_INVENTORY_ELEMENTS.siaScannedInventoryElementsID);
                returnAttributes.Add(new Path(SCANNED_INVENTORY_ELEMENTS.sipSupplierContractAbr, BaseObject.SSDisplayName));
                returnAttributes.Add(new Path(SCANNED_INVENTORY_ELEMENTS.sipSupplierContract, BaseObject.SSDisplayName));
                query.ReturnAttributes = returnAttributes;

                Criteria criteria = new Criteria();
                // Restricts the query to scans whose parent is this line.
                criteria.Add(new Criterion(new Path(SCANNED_INVENTORY_ELEMENTS.sipInventoryElements), new BaseObjectOperand(this.InventoryElements)));
                query.Condition = criteria;
                foreach (SCANNED_INVENTORY_ELEMENTS item in query.Run())
                {
                    AddItem(item);
                    // Keyed by Sgtin, so a duplicate code among stored scans would throw here.
                    // FindButton_Click relies on this map to tell a rescan from a new code.
                    sgtins.Add(item.Sgtin.Value, item);
                }
                // Redraws the list once, after all stored scans have been added.
                this.ScannedItemsListView.Refresh();

                // Builds the serial-coded remains lookup from positive remains at the document's
                // storage. Each line field that is set adds an equality criterion, and fields left
                // empty add none, so an empty line matches all serial-coded stock at the storage.
                Query queryRemains = new Query();
                queryRemains.EntityName = REMAINS.RelativeUri;

                criteria = new Criteria();
                // An amount greater than zero excludes remains that are already used up.
                criteria.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.mtMore));
                criteria.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(this.InventoryElements.InventoryDocument.Storage)));
                // The trailing true appears to negate the test, so only remains that carry a
                // serial code are loaded into the scan lookup. The paired query in the
                // form-created branch keeps the opposite set.
                criteria.Add(new Criterion(new Path(REMAINS.siaGTINSerialNumber), new ConstOperand(String.Empty), true));
                if (this.InventoryElements.SupplierContract != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContract), new BaseObjectOperand(this.InventoryElements.SupplierContract)));
                }
                if (this.InventoryElements.SupplierContractAbr != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContractAbr), new BaseObjectOperand(this.InventoryElements.SupplierContractAbr)));
                }
                if (this.InventoryElements.PaymentType != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipPaymentType), new BaseObjectOperand(this.InventoryElements.PaymentType)));
                }

                if (this.InventoryElements.PackageType != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipPackageType), new BaseObjectOperand(this.InventoryElements.PackageType)));
                }
                if (this.InventoryElements.BillOfGoods != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipBillOfGoods), new BaseObjectOperand(this.InventoryElements.BillOfGoods)));
                }
                if (!this.InventoryElements.LotNumber.IsNull)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.siaLotNumber), new ConstOperand(this.InventoryElements.LotNumber.Value)));
                }
                if (!this.InventoryElements.Series.IsNull)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.siaSeries), new ConstOperand(this.InventoryElements.Series.Value)));
                }
                if (!this.InventoryElements.Price.IsNull)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.siaPrice), new ConstOperand(this.InventoryElements.Price.Value)));
                }
                if (!this.InventoryElements.ExpirationDate.IsNull)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.siaExpirationDate), new ConstOperand(this.InventoryElements.ExpirationDate.Value)));
                }

                queryRemains.Condition = criteria;
                // Returns the fields that ValidRemains compares, plus the package size and the
                // rest on the document date. FindButton_Click divides that rest by the package
                // size to get a scan's amount.
                queryRemains.ReturnAttributes = new PathsCollection();
                queryRemains.ReturnAttributes.Add(new Path(BaseObject.SSDisplayName));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.siaGTINSerialNumber));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.sipSupplierContract));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.sipSupplierContractAbr));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.sipPaymentType));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.sipPackageType));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.siaQuantityInPackage));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.sipBillOfGoods));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.siaLotNumber));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.siaSeries));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.siaPrice));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.siaExpirationDate));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.sipSupplierContract));
                queryRemains.ReturnAttributes.Add(new Path(REMAINS.sipSupplierContractAbr));
                queryRemains.ReturnAttributes.Add(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(InventoryElements.InventoryDocument.Date.Value)))));
                foreach (REMAINS remains in queryRemains.Run())
                {
                    // Keyed by the serial code, so two remains sharing a code would make Add throw
                    // and abort the refresh. Entries that fail ValidRemains are still kept, so a
                    // scan of them can be rejected with a message instead of being treated as an
                    // unknown code.
                    dictRemains.Add(remains.GTINSerialNumber.Value, new Remain(ValidRemains(remains), remains));
                }
                // Hide the marked-goods tab only when there is nothing to scan into it and nothing
                // already scanned; either list being non-empty keeps it.
                if (dictRemains.Count == 0 && ScannedItemsListView.Items.Count == 0)
                {
                    this.TabControl.TabPages.Remove(this.MarkTabPage);
                }
                // For form-created lines, the remains tab stays only when at least one matching
                // unmarked remains exists. The check uses the same criteria as
                // FindRemainsLinkLabel_LinkClicked, so the tab is shown only if that link would
                // find something. Other lines drop the tab as soon as stored scans exist.
                if (this.InventoryElements.CreateType.Value == VCLibConst.TYPE_FORM)
                {
                    //Запрос проверк на наличие остатков
                    QueryValue queryValue = new QueryValue();
                    queryValue.Top = 1;
                    queryValue.EntityName = REMAINS.RelativeUri;
                    queryValue.Value = REMAINS.siaRemainsID;
                    criteria = new Criteria();
                    criteria.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.mtMore));
                    //Если маркируемый товар
                    if (this.InventoryElements.InventoryDocument.Storage.Mark.Value)
                    {
                        // On a marked storage, only remains with an empty serial code are counted
                        // here, because the serial-coded ones are counted on the scan tab.
                        criteria.Add(new Criterion(new Path(REMAINS.siaGTINSerialNumber), new ConstOperand(String.Empty)));
                    }
                    criteria.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(this.InventoryElements.InventoryDocument.Storage)));
                    if (this.InventoryElements.SupplierContract != null)
                    {
                        // Only the most specific of contract, abbreviation and payment type is
                        // used. When a contract is set, the other two are left out of this filter.
                        criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContract), new BaseObjectOperand(this.InventoryElements.SupplierContract)));
                    }
                    else if (this.InventoryElements.SupplierContractAbr != null)
                    {
                        criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContractAbr), new BaseObjectOperand(this.InventoryElements.SupplierContractAbr)));
                    }
                    else if (this.InventoryElements.PaymentType != null)
                    {
                        criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType), new BaseObjectOperand(this.InventoryElements.PaymentType)));
                    }
                    // Unlike the filters used to load the scan lookup, these fields are always
                    // added as criteria, even when they are null.
                    criteria.Add(new Criterion(new Path(REMAINS.sipPackageType), new BaseObjectOperand(this.InventoryElements.PackageType)));
                    criteria.Add(new Criterion(new Path(REMAINS.sipBillOfGoods), new BaseObjectOperand(this.InventoryElements.BillOfGoods)));
                    criteria.Add(new Criterion(new Path(REMAINS.siaLotNumber), new ConstOperand(this.InventoryElements.LotNumber.Value)));
                    criteria.Add(new Criterion(new Path(REMAINS.siaSeries), new ConstOperand(this.InventoryElements.Series.Value)));
                    criteria.Add(new Criterion(new Path(REMAINS.siaPrice), new ConstOperand(this.InventoryElements.Price.Value)));
                    criteria.Add(new Criterion(new Path(REMAINS.siaExpirationDate), new ConstOperand(this.InventoryElements.ExpirationDate.Value)));
                    // Requires the remains to have a package-type link flagged as unit price for
                    // the line's price package type, so remains priced in another package do not
                    // count.
                    CriterionChildExists criterionChildExists = new CriterionChildExists();
                    criterionChildExists.Path = new Path(REMAINS.sicRemainsLinkPackageTypes);
                    criterionChildExists.EntityName = REMAINS_LINK_PACKAGE_TYPE.RelativeUri;
                    Criteria criteriaCE = new Criteria();
                    criteriaCE.Add(new Criterion(new Path(REMAINS_LINK_PACKAGE_TYPE.siaUnitPrice), new ConstOperand(true)));
                    criteriaCE.Add(new Criterion(new Path(REMAINS_LINK_PACKAGE_TYPE.sipPackageType), new BaseObjectOperand(this.InventoryElements.PackageTypePrice)));
                    criterionChildExists.Condition = criteriaCE;
                    criteria.Add(criterionChildExists);
                    queryValue.Condition = criteria;
                    // Top is 1 because only existence matters. When no matching unmarked stock
                    // exists, the remains tab and its link are removed.
                    if (queryValue.Run().Count == 0)
                    {
                        this.TabControl.TabPages.Remove(this.RemainsTabPage);
                        this.FindRemainsLinkLabel.Visible = false;
                    }
                }
                else if (ScannedItemsListView.Items.Count > 0)
                {
                    // A line that was not created from the form and already has stored scans loses
                    // its remains tab and the add-remains link.
                    this.TabControl.TabPages.Remove(this.RemainsTabPage);
                    this.FindRemainsLinkLabel.Visible = false;
                }
                // Called directly so that control enabling matches whichever tab is now selected
                // after tabs were removed.
                TabControl_SelectedIndexChanged(this, new EventArgs());
            }

            // The actual amount is read-only whenever it is derived: from remains rows for
            // form-created lines, or from scans once any exist.
            this.ActualAmountSTORNumBox.ForceReadOnly = this.InventoryElements.CreateType.Value == VCLibConst.TYPE_FORM || this.ScannedItemsListView.Items.Count > 0;
            // The base refresh runs last, after every flag above has been set.
            base.RefreshData();
        }
        #endregion
        #region Required attributes
        /// <summary>
        /// Everything RefreshData, the filters and the scan logic read through InventoryElements
        /// has to be listed here, or it is not fetched with the object.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Starts from the base form's paths and adds the paths this form reads.
            PathsCollection requiredAttributes = base.GetRequiredAttributes(context);
            // Status, date and the storage marking flag drive RefreshData, the rest-on-day column
            // in every remains query, and the enabling of the scan controls.
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipInventoryDocument, INVENTORY_DOCUMENT.sichStatus));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipInventoryDocument, INVENTORY_DOCUMENT.siaDate));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipInventoryDocument, INVENTORY_DOCUMENT.sipStorage, STORAGE.siaMark));
            // The contract, abbreviation, payment type, package types, product, lot, series, price
            // and expiry listed here are the fields that the remains filters and ValidRemains
            // compare.
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipSupplierContract));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipSupplierContractAbr));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipPaymentType));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.siaAccountingNumberPrice));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.siaActualAmount));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipPackageType));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipPackageTypePrice, BaseObject.SSDisplayName));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.siaLotNumber));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.siaSeries));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.siaPrice));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.siaExpirationDate));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sichCreateType));
            // The remains of each remains row is needed by FindRemainsLinkLabel_LinkClicked to
            // exclude IDs that are already linked, and by RecalculateItem to choose how a row is
            // converted.
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sicInventoryElementsRemainss, INVENTORY_ELEMENTS_REMAINS.sipRemains));

            // Product paths include its unit-price and write-off product forms with their package
            // type names, and the product's type.
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaName));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaDoseView));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName));
            requiredAttributes.Add(new Path(INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sichProductType));
            return requiredAttributes;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Appends remains that match the line and are not already linked. Each remains row is
        /// added only once, because linked IDs are excluded below.
        /// </summary>
        private void FindRemainsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Does nothing unless the line was created from the form. RefreshData enables the link
            // only in that case.
            if (this.InventoryElements.CreateType.Value == VCLibConst.TYPE_FORM)
            {
                //Добавляет остатки соответствующие элементу
                Query query = new Query();
                query.EntityName = REMAINS.RelativeUri;
                PathsCollection returnAttributes = new PathsCollection();
                // The return attributes also serve as the fetch list for GetTheSame below. Each
                // new grid row therefore gets a remains object that already holds what the grid
                // columns display.
                returnAttributes.Add(BaseObject.SSDisplayName);
                returnAttributes.Add(REMAINS.siaAmount);
                returnAttributes.Add(REMAINS.siaQuantityInPackage);
                returnAttributes.Add(new Path(REMAINS.sipPackageType, BaseObject.SSDisplayName));
                returnAttributes.Add(new Path(REMAINS.sipSupplierContract, BaseObject.SSDisplayName));
                returnAttributes.Add(new Path(REMAINS.sipStorageInvoiceAdd, BaseObject.SSDisplayName));
                returnAttributes.Add(new Path(REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaName));
                returnAttributes.Add(new Path(REMAINS.sipSupplierContractAbr, BaseObject.SSDisplayName));
                returnAttributes.Add(new Path(REMAINS.siaPackageCoefficientType));
                returnAttributes.Add(new Path(REMAINS.siaPackageCoefficient));
                // The rest on the document date is fetched so that the row amount computed below
                // reflects stock on the count date.
                returnAttributes.Add(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(InventoryElements.InventoryDocument.Date.Value)))));
                query.ReturnAttributes = returnAttributes;

                Criteria criteria = new Criteria();
                criteria.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.mtMore));
                //Если маркируемый товар
                if (InventoryElements.InventoryDocument.Storage.Mark.Value)
                {
                    // As in RefreshData, on a marked storage only remains without a serial code
                    // are offered here, so marked stock is never added as a grid row.
                    criteria.Add(new Criterion(new Path(REMAINS.siaGTINSerialNumber), new ConstOperand(String.Empty)));
                }
                criteria.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(InventoryElements.InventoryDocument.Storage)));
                if (InventoryElements.SupplierContract != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContract), new BaseObjectOperand(InventoryElements.SupplierContract)));
                }
                else if (InventoryElements.SupplierContractAbr != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContractAbr), new BaseObjectOperand(InventoryElements.SupplierContractAbr)));
                }
                else if (InventoryElements.PaymentType != null)
                {
                    criteria.Add(new Criterion(new Path(REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType), new BaseObjectOperand(InventoryElements.PaymentType)));
                }
                // Package type, product, lot, series, price and expiry must match the line
                // exactly. This mirrors the existence check in RefreshData, so the link adds the
                // remains that check found.
                criteria.Add(new Criterion(new Path(REMAINS.sipPackageType), new BaseObjectOperand(InventoryElements.PackageType)));
                criteria.Add(new Criterion(new Path(REMAINS.sipBillOfGoods), new BaseObjectOperand(InventoryElements.BillOfGoods)));
                criteria.Add(new Criterion(new Path(REMAINS.siaLotNumber), new ConstOperand(InventoryElements.LotNumber.Value)));
                criteria.Add(new Criterion(new Path(REMAINS.siaSeries), new ConstOperand(InventoryElements.Series.Value)));
                criteria.Add(new Criterion(new Path(REMAINS.siaPrice), new ConstOperand(InventoryElements.Price.Value)));
                criteria.Add(new Criterion(new Path(REMAINS.siaExpirationDate), new ConstOperand(InventoryElements.ExpirationDate.Value)));
                // Only remains with a unit-price link to the line's price package type qualify.
                // This keeps each new row's amount in that package.
                CriterionChildExists criterionChildExists = new CriterionChildExists();
                criterionChildExists.Path = new Path(REMAINS.sicRemainsLinkPackageTypes);
                criterionChildExists.EntityName = REMAINS_LINK_PACKAGE_TYPE.RelativeUri;
                Criteria criteriaCE = new Criteria();
                criteriaCE.Add(new Criterion(new Path(REMAINS_LINK_PACKAGE_TYPE.siaUnitPrice), new ConstOperand(true)));
                criteriaCE.Add(new Criterion(new Path(REMAINS_LINK_PACKAGE_TYPE.sipPackageType), new BaseObjectOperand(InventoryElements.PackageTypePrice)));
                criterionChildExists.Condition = criteriaCE;
                criteria.Add(criterionChildExists);
                // Collects the IDs of remains already attached to the line. Rows without remains
                // contribute nothing, and with no IDs the exclusion criterion is skipped entirely.
                LexemList lexemList = new LexemList();
                foreach (INVENTORY_ELEMENTS_REMAINS ier in InventoryElements.InventoryElementsRemainss)
                {
                    if (ier.Remains != null)
                    {
                        lexemList.Add(new ConstOperand(ier.Remains.RemainsID.Value));
                    }
                }
                if (lexemList.Count > 0)
                {
                    // The not-equal list excludes the remains already attached to this line, so
                    // clicking again does not add duplicates.
                    criteria.Add(new Criterion(new Path(REMAINS.siaRemainsID), lexemList, CriterionOperator.matNotEqual, true));
                }

                query.Condition = criteria;
                
                // Each matching remains becomes a new child row of the line.
                foreach (REMAINS remains in query.Run())
                {
                    INVENTORY_ELEMENTS_REMAINS ier = (INVENTORY_ELEMENTS_REMAINS)this.InventoryElements.InventoryElementsRemainss.AddNewChild();
                    // The remains is re-fetched into the row's apartment with the same attributes.
                    // Its contract and abbreviation are then copied to the row so the grid's
                    // contract columns show them.
                    ier.Remains = remains.GetTheSame(returnAttributes, ier.Apartment);
                    ier.SupplierContract = ier.Remains.SupplierContract;
                    ier.SupplierContractAbr = ier.Remains.SupplierContractAbr;
                    // Divides by QuantityInPackage to convert the day's rest into package units.
                    // For example, a rest of 30 with 10 per package gives 3. A zero
                    // QuantityInPackage would throw DivideByZeroException.
                    ier.Amount.Value = (decimal)remains.GetAttribute(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(InventoryElements.InventoryDocument.Date.Value))))) / remains.QuantityInPackage.Value;
                    // The entered quantity starts equal to the computed amount, and the specified
                    // package type is the line's price package. The row therefore reads as counted
                    // in full until the user edits it.
                    ier.SpecifiedQuantity.Value = ier.Amount.Value;
                    ier.SpecifiedPackageType = InventoryElements.PackageTypePrice;
                }
                // The new child rows count as unsaved edits, so the form is marked dirty before
                // the grid is refreshed.
                this.SetDirty();
                // Redraws only the grid. ActualAmount is not recomputed here; that happens the
                // next time RecalculateItem runs for a row.
                this.RemainsDbcDataGridView.RefreshData();
            }
        }

        /// <summary>
        /// Only scanner-created lines copy their data from the chosen contract item. The counted
        /// amounts are reset to zero, and the package types are taken from the unit-price and
        /// write-off product forms when those exist.
        /// </summary>
        private void ContractElementLinkBox_OnEdited(object sender, EventArgs e)
        {
            // Lines not created by scanner ignore a change of contract item.
            if (this.InventoryElements.CreateType.Value == VCLibConst.TYPE_SCANER)
            {
                // Clearing the selection leads to CleanFields instead of a copy.
                CONTRACT_ELEMENTS contractElements = this.ContractElementLinkBox.SelectedObject as CONTRACT_ELEMENTS;
                if (contractElements != null)
                {
                    this.InventoryElements.SupplierContract = contractElements.SupplierContract;
                    this.InventoryElements.SupplierContractAbr = contractElements.SupplierContractAbr;
                    // A contract item without an abbreviation leaves the payment type empty.
                    this.InventoryElements.PaymentType = (contractElements.SupplierContractAbr != null) ? contractElements.SupplierContractAbr.PaymentType : null;
                    this.InventoryElements.BillOfGoods = contractElements.BillOfGoods;
                    // Price and VAT are copied as values, while the contract, abbreviation and
                    // product are copied as references.
                    this.InventoryElements.Price.Value = contractElements.Price.Value;
                    this.InventoryElements.VAT.Value = contractElements.VAT.Value;
                    // Both accounting numbers are reset to zero for the newly chosen item.
                    this.InventoryElements.AccountingNumber.Value = 0;
                    this.InventoryElements.AccountingNumberPrice.Value = 0;

                    // The cUnitPrice and cWriteOff attributes are read by name. If the product
                    // lacks either form, the line keeps its current package type for that role.
                    PRODUCT_FORM productFormCU = this.InventoryElements.BillOfGoods.GetAttribute(new StepString("cUnitPrice")) as PRODUCT_FORM;
                    if (productFormCU != null)
                    {
                        this.InventoryElements.PackageTypePrice = productFormCU.PackageType;
                    }

                    PRODUCT_FORM productFormCW = this.InventoryElements.BillOfGoods.GetAttribute(new StepString("cWriteOff")) as PRODUCT_FORM;
                    if (productFormCW != null)
                    {
                        this.InventoryElements.PackageType = productFormCW.PackageType;
                    }
                    this.SetDirty();
                    // Refreshing reapplies control enabling only, because the one-time loading
                    // does not run again.
                    this.RefreshData();
                }
                else
                {
                    CleanFields();
                }
            }
        }

        /// <summary>
        /// Changing the contract on a scanner-created line makes the chosen item stale, so it is
        /// cleared along with the fields derived from it.
        /// </summary>
        private void SupplierContractVCLibLinkBox_OnEdited(object sender, EventArgs e)
        {
            if (this.InventoryElements.CreateType.Value == VCLibConst.TYPE_SCANER)
            {
                // The picker is cleared first; CleanFields then clears the copied fields, marks
                // the form dirty and refreshes.
                ContractElementLinkBox.SelectedObject = null;
                CleanFields();
            }
        }

        /// <summary>
        /// Once a contract is set, the picker is limited to that single contract. Otherwise the
        /// picker uses the document's payment-type and abbreviation filter.
        /// </summary>
        private void SupplierContractVCLibLinkBox_OnSelecting(object sender, EventArgs e)
        {
            Criteria criteria = new Criteria();
            if (this.InventoryElements.SupplierContract != null)
            {
                // Filtering by the current contract's ID leaves the picker offering only that
                // contract.
                criteria.Add(new Criterion(new Path(SUPPLIER_CONTRACT.siaSupplierContractID), new ConstOperand(this.InventoryElements.SupplierContract.SupplierContractID.Value)));
            }
            else
            {
                // Otherwise the module helper builds the filter from the document's payment type
                // and abbreviation, and the empty Criteria created above is replaced.
                criteria = ContractClientModule.GetFilter(UIHelper.GetSchemaComponent(this), null, InventoryElements.InventoryDocument.PaymentType, null, InventoryElements.InventoryDocument.SupplierContractAbr, true);
            }
            SupplierContractVCLibLinkBox.HiddenFilter = criteria;
        }

        /// <summary>
        /// Limits the contract-item picker to items that the module filter allows for the
        /// document's storage. Every one of contract, abbreviation and payment type that is set on
        /// the line is applied together, unlike the either-or choice in the remains queries.
        /// </summary>
        private void ContractElementLinkBox_OnSelecting(object sender, EventArgs e)
        {
            Criteria criteria = ContractClientModule.GetFilterForCE(null, InventoryElements.InventoryDocument.Storage);
            if (this.InventoryElements.SupplierContract != null)
            {
                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.siaSupplierContractID), new ConstOperand(this.InventoryElements.SupplierContract.SupplierContractID.Value)));
            }
            if (this.InventoryElements.SupplierContractAbr != null)
            {
                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr), new BaseObjectOperand(this.InventoryElements.SupplierContractAbr)));
            }
            if (this.InventoryElements.PaymentType != null)
            {
                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType), new BaseObjectOperand(this.InventoryElements.PaymentType)));
            }
            // The entity's own criteria are appended after the line-specific ones.
            criteria.Add(CONTRACT_ELEMENTS.GetCriteria());
            // Assigned on every open, so the filter always reflects the line's current values.
            this.ContractElementLinkBox.HiddenFilter = criteria;
        }

        #endregion

        /// <summary>
        /// Resets everything ContractElementLinkBox_OnEdited fills in. SupplierContract itself is
        /// left as it is.
        /// </summary>
        private void CleanFields()
        {
            // Clears the fields copied from a contract item. References are set to null, and
            // values are marked null rather than zero, which differs from the zeros
            // ContractElementLinkBox_OnEdited writes.
            InventoryElements.BillOfGoods = null;
            InventoryElements.SupplierContractAbr = null;
            InventoryElements.PaymentType = null;
            InventoryElements.Price.IsNull = true;
            InventoryElements.PackageTypePrice = null;
            InventoryElements.PackageType = null;
            InventoryElements.AccountingNumber.IsNull = true;
            InventoryElements.AccountingNumberPrice.IsNull = true;
            InventoryElements.VAT.IsNull = true;
            this.SetDirty();
            // Refreshing shows the cleared values. Because firstRefresh is already false, the
            // lookups are not rebuilt.
            this.RefreshData();
        }

        private void ScannerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // When the scanner option is on, input is submitted by the timer, so the manual search
            // button is disabled. Switching modes clears any partial code.
            FindButton.Enabled = !ScannerCheckBox.Checked;
            MarkTextBox.Clear();
        }

        /// <summary>
        /// Handles one marking code. It either re-activates a stored minus scan, records a scan of
        /// known stock, or records a one-unit plus scan of unknown stock. Each recorded scan is
        /// written at once through a kernel process, its amount is added to the line's actual
        /// amount, and the line is saved. The method is reached from the button and from the
        /// debounce timer.
        /// </summary>
        private void FindButton_Click(object sender, EventArgs e)
        {
            // An empty box does nothing.
            if (!String.IsNullOrEmpty(this.MarkTextBox.Text))
            {
                // Fetch list for the remains copied onto a new scan of known stock. It holds what
                // the list row and later edits read from that remains.
                PathsCollection requiredAttributes = new PathsCollection();
                requiredAttributes.Add(new Path(BaseObject.SSDisplayName));
                requiredAttributes.Add(new Path(REMAINS.siaQuantityInPackage));
                requiredAttributes.Add(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(InventoryElements.InventoryDocument.Date.Value)))));

                // The parser's result is expected to hold the keys error, markCode and sgtin. An
                // empty error value means the code was accepted.
                Dictionary<String, String> dict = STORAGE_INVOICE.GetParametrs(this.MarkTextBox.Text, this.ScannerCheckBox.Checked);
                if (!String.IsNullOrEmpty(dict["error"]))
                {
                    // A parse error stops here and leaves the text in the box for manual entry.
                    MessageBox.Show(dict["error"], "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The full mark code is stored as the barcode. The Sgtin is the key used for both
                // lookups.
                string barCode = dict["markCode"];
                string sgtin = dict["sgtin"];
                SCANNED_INVENTORY_ELEMENTS scannedItem = null;
                // A known code is acted on only if it was stored as a minus. Rescanning clears the
                // type, restores the amount into the total and redraws the row. Any other known
                // code is silently ignored.
                if (sgtins.TryGetValue(sgtin, out scannedItem))
                {
                    if (scannedItem.Type.Value == VCLibConst.ACTION_MINUS)
                    {
                        // Runs before anything changes, so a scanner-created line switches tabs
                        // and, when no rows are shown, resets its total first.
                        SwitchToScanCounting();
                        // DeleteItem first runs SaveForm and may prompt; the list row is removed
                        // before it is re-added below.
                        DeleteItem(scannedItem);
                        scannedItem.Type.IsNull = true;
                        scannedItem.Barcode.Value = barCode;
                        // The update is written before the total changes. AddItem then shows the
                        // row again, now without a type and therefore in the default colour.
                        KernelUpdateProcess.Create(scannedItem).Run();
                        // Adds the restored amount to the line total. For example, a total of 5
                        // with a scan of 2 becomes 7.
                        InventoryElements.ActualAmount.Value += scannedItem.Amount.Value;
                        InventoryElements.Save();
                        AddItem(scannedItem);
                    }
                }
                else
                {
                    Remain remain;
                    // Known stock at this storage, looked up by Sgtin.
                    if (dictRemains.TryGetValue(sgtin, out remain))
                    {
                        // The code belongs to stock at this storage, but if it does not match this
                        // line's fields it is refused and the text is kept for correction.
                        if (remain.isValid)
                        {
                            // A new scan object in its own apartment. The line, remains, contract
                            // and abbreviation are copied into that apartment with GetTheSame.
                            scannedItem = SCANNED_INVENTORY_ELEMENTS.GetInstance(true, null);
                            scannedItem.InventoryElements = InventoryElements.GetTheSame(scannedItem.Apartment);
                            // The ordinal is one more than the number of known codes. AddItem with
                            // change finds the row by its scan object.
                            scannedItem.OrdinalNumber.Value = sgtins.Count + 1;
                            scannedItem.Sgtin.Value = sgtin;
                            scannedItem.Barcode.Value = barCode;
                            // Same package conversion as in FindRemainsLinkLabel_LinkClicked. For
                            // example, a rest of 12 with 6 per package gives 2. A zero
                            // QuantityInPackage throws.
                            scannedItem.Amount.Value = (decimal)remain.remains.GetAttribute(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(InventoryElements.InventoryDocument.Date.Value))))) / remain.remains.QuantityInPackage.Value;
                            scannedItem.SpecifiedQuantity.Value = scannedItem.Amount.Value;
                            scannedItem.Remains = remain.remains.GetTheSame(requiredAttributes, scannedItem.Apartment);
                            scannedItem.SpecifiedPackageType = InventoryElements.PackageTypePrice;
                            // Only the display names of the contract and abbreviation are fetched,
                            // which is what the list row shows.
                            scannedItem.SupplierContract = remain.remains.SupplierContract.GetTheSame(new PathsCollection(new Path(BaseObject.SSDisplayName)), scannedItem.Apartment);
                            scannedItem.SupplierContractAbr = remain.remains.SupplierContractAbr.GetTheSame(new PathsCollection(new Path(BaseObject.SSDisplayName)), scannedItem.Apartment);

                            // The tab switch and total reset happen before AddItem. On the first
                            // scan, SwitchToScanCounting therefore still sees an empty list and
                            // zeroes the total before this scan's amount is added.
                            SwitchToScanCounting();
                            AddItem(scannedItem);
                            // Registering the Sgtin sends a later scan of the same code to the
                            // known-code branch, where anything other than a minus scan is
                            // ignored.
                            sgtins.Add(sgtin, scannedItem);

                            // In this branch the insert runs before the total is raised and saved.
                            KernelInsertProcess.Create(scannedItem).Run();
                            InventoryElements.ActualAmount.Value += scannedItem.Amount.Value;
                            InventoryElements.Save();
                        }
                        else
                        {
                            MessageBox.Show("Товар не соответствует текущему элементу инвентаризации!", "Сканирование товара", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Returning here skips the list refresh at the end. The rejected text
                            // stays in the box unless the timer path clears it.
                            return;
                        }
                    }
                    else
                    {
                        // For an unknown code, the count of one package is added as a plus scan. A
                        // contract and abbreviation are needed, and if the line lacks either one
                        // the user picks a contract item.
                        SUPPLIER_CONTRACT supplierContract = null;
                        SUPPLIER_CONTRACT_ABR supplierContractAbr = null;
                        // The contract-item picker opens only when the line lacks a contract or an
                        // abbreviation. Otherwise the line's own pair is used.
                        if (InventoryElements.SupplierContract == null || InventoryElements.SupplierContractAbr == null)
                        {
                            StandardListFormParameters parameters = new StandardListFormParameters();
                            parameters.Caption = "Элементы контракта";
                            parameters.Entity = CONTRACT_ELEMENTS._Entity;
                            parameters.FetchAttributes = new PathsCollection();
                            parameters.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr, BaseObject.SSDisplayName));
                            parameters.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipSupplierContract, BaseObject.SSDisplayName));
                            parameters.FetchAttributes.Add(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, BaseObject.SSDisplayName));
                            // Single selection, and the list layout is not saved between openings.
                            parameters.SaveListState = false;
                            parameters.MultiSelect = false;

                            // Uses the same storage-based filter as
                            // ContractElementLinkBox_OnSelecting, narrowed further to the line's
                            // product and price.
                            Criteria criteria = ContractClientModule.GetFilterForCE(null, InventoryElements.InventoryDocument.Storage);
                            if (this.InventoryElements.SupplierContract != null)
                            {
                                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.siaSupplierContractID), new ConstOperand(this.InventoryElements.SupplierContract.SupplierContractID.Value)));
                            }
                            if (this.InventoryElements.SupplierContractAbr != null)
                            {
                                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr), new BaseObjectOperand(this.InventoryElements.SupplierContractAbr)));
                            }
                            if (this.InventoryElements.PaymentType != null)
                            {
                                criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType), new BaseObjectOperand(this.InventoryElements.PaymentType)));
                            }
                            criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods), new BaseObjectOperand(this.InventoryElements.BillOfGoods)));
                            criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.siaPrice), new ConstOperand(this.InventoryElements.Price.Value)));
                            criteria.Add(CONTRACT_ELEMENTS.GetCriteria());
                            parameters.HiddenFilterLexem = criteria;
                            // Opens the list modally. A null result means nothing was chosen, and
                            // no scan is recorded.
                            object selectResult = OpenListProcess.Run(parameters, true);
                            
                            CONTRACT_ELEMENTS contractElements = null;
                            if (selectResult != null)
                            {
                                QueryResult queryResult = selectResult as QueryResult;
                                if ((queryResult != null) && (queryResult.Count > 0))
                                {
                                    contractElements = (CONTRACT_ELEMENTS)queryResult[0];
                                }
                                else
                                {
                                    // The list process may return either a single object or a
                                    // query result, so both forms are handled.
                                    contractElements = (CONTRACT_ELEMENTS)selectResult;
                                }
                                // The contract always comes from the chosen item.
                                supplierContract = contractElements.SupplierContract;
                                // The abbreviation comes from the item first and from its contract
                                // otherwise. With neither, the check below records nothing.
                                if (contractElements.SupplierContractAbr != null)
                                {
                                    supplierContractAbr = contractElements.SupplierContractAbr;
                                }
                                else if (contractElements.SupplierContract.SupplierContractAbr != null)
                                {
                                    supplierContractAbr = contractElements.SupplierContract.SupplierContractAbr;
                                }
                            }
                        }
                        else
                        {
                            supplierContract = InventoryElements.SupplierContract;
                            supplierContractAbr = InventoryElements.SupplierContractAbr;
                        }
                        // If the user cancels the picker or no abbreviation is found, nothing is
                        // recorded and the code stays in the box.
                        if (supplierContract != null && supplierContractAbr != null)
                        {
                            scannedItem = SCANNED_INVENTORY_ELEMENTS.GetInstance(true, null);
                            scannedItem.InventoryElements = InventoryElements.GetTheSame(scannedItem.Apartment);
                            scannedItem.OrdinalNumber.Value = sgtins.Count + 1;
                            // New codes are typed as plus, which is the only type DeleteItem will
                            // remove.
                            scannedItem.Type.Value = VCLibConst.ACTION_PLUS;
                            scannedItem.Sgtin.Value = sgtin;
                            scannedItem.Barcode.Value = barCode;
                            // One unit is recorded, and the quantity shown matches it in the
                            // line's price package.
                            scannedItem.Amount.Value = 1;
                            scannedItem.SpecifiedQuantity.Value = 1;
                            scannedItem.SpecifiedPackageType = InventoryElements.PackageTypePrice;
                            scannedItem.SupplierContract = supplierContract.GetTheSame(new PathsCollection(BaseObject.SSDisplayName), scannedItem.Apartment);
                            scannedItem.SupplierContractAbr = supplierContractAbr.GetTheSame(new PathsCollection(BaseObject.SSDisplayName), scannedItem.Apartment);
                            SwitchToScanCounting();
                            AddItem(scannedItem);
                            sgtins.Add(sgtin, scannedItem);

                            InventoryElements.ActualAmount.Value += scannedItem.Amount.Value;
                            // Here the line is saved before the scan is inserted, the reverse of
                            // the order in the known-stock branch.
                            InventoryElements.Save();

                            KernelInsertProcess.Create(scannedItem).Run();
                            // Only this branch clears the box itself. The other outcomes leave the
                            // text to the timer path or the user.
                            MarkTextBox.Clear();
                        }
                    }
                }

                this.ScannedItemsListView.Refresh();
                // Redraws the amount box after any branch that changed the total.
                ActualAmountSTORNumBox.RefreshData();
            }
        }

        /// <summary>
        /// The first scan on a scanner-created line switches it to scan counting: the
        /// remains tab goes away and the amount starts again from zero.
        /// </summary>
        private void SwitchToScanCounting()
        {
            if (this.InventoryElements.CreateType.Value == VCLibConst.TYPE_SCANER)
            {
                // Makes sure the scan tab exists, since the first refresh may have removed it when
                // nothing was scannable.
                if (!TabControl.TabPages.Contains(MarkTabPage))
                {
                    TabControl.TabPages.Add(MarkTabPage);
                }
                if (TabControl.TabPages.Contains(RemainsTabPage))
                {
                    TabControl.TabPages.Remove(RemainsTabPage);
                }
                FindRemainsLinkLabel.Visible = false;
                // From now on the amount comes only from scans, so manual editing is locked.
                ActualAmountSTORNumBox.ForceReadOnly = true;
                // The reset happens only while no scan row is shown, so only the first scan
                // restarts the total.
                if (ScannedItemsListView.Items.Count == 0)
                {
                    InventoryElements.ActualAmount.Value = 0;
                }
            }
        }

        /// <summary>
        /// The columns must follow the order set in the designer. The change flag replaces the row
        /// holding the same scan instead of appending.
        /// </summary>
        private void AddItem(SCANNED_INVENTORY_ELEMENTS sie, bool change = false)
        {
            // Builds one value for each column. Untyped scans show an empty type, and missing
            // references show empty text.
            var lvItem = new ListViewItem(new string[] {
                 sie.OrdinalNumber.Value.ToString()
                , (sie.Type.IsNull)?"":sie.Type.ToString(null, null)
                , sie.Sgtin.Value
                , (sie.Remains!=null)?sie.Remains.DisplayName:""
                , sie.SpecifiedQuantity.Value.ToString()
                , (sie.SpecifiedPackageType!=null)?sie.SpecifiedPackageType.DisplayName:""
                , (sie.SupplierContract!=null)?sie.SupplierContract.DisplayName:""
                , (sie.SupplierContractAbr!=null)?sie.SupplierContractAbr.DisplayName:""
                , sie.Barcode.Value});
            // Minus scans are shown in red and other typed scans in green. Untyped rows keep the
            // default colour.
            if (!sie.Type.IsNull)
            {
                if (sie.Type.Value == VCLibConst.ACTION_MINUS)
                {
                    lvItem.ForeColor = Color.Red;
                }
                else
                {
                    lvItem.ForeColor = Color.Green;
                }
            }
            // Storing the scan in the Tag lets the delete and edit handlers find it from the row.
            lvItem.Tag = sie;
            if (change)
            {
                // With change set, the new row replaces the one that holds an equal scan. If no
                // such row is found, nothing is added.
                ListViewItem row = ScannedRow(sie);
                if (row != null)
                {
                    ScannedItemsListView.Items[row.Index] = lvItem;
                }
            }
            else
            {
                // A normal add appends at the end, regardless of the current sort order.
                ScannedItemsListView.Items.Add(lvItem);
            }
        }

        /// <summary>
        /// The list row that shows this scan (the same object by key), or null.
        /// </summary>
        private ListViewItem ScannedRow(SCANNED_INVENTORY_ELEMENTS sie)
        {
            foreach (ListViewItem item in this.ScannedItemsListView.Items)
            {
                // Compares each row's Tag with the given scan through BaseObject.Equals, so a
                // fresh object returned from the scan form still finds its row.
                if (BaseObject.Equals((SCANNED_INVENTORY_ELEMENTS)item.Tag, sie))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Restarting the timer on each keystroke means the code is handled only after 500 ms with
        /// no further input, which lets a whole scanner burst arrive first.
        /// </summary>
        private void MarkTextBox_TextChanged(object sender, EventArgs e)
        {
            // Only in scanner mode. With the option off, the code waits for FindButton.
            if (this.ScannerCheckBox.Checked)
            {
                this.BarCodeTimer.Stop();
                this.BarCodeTimer.Start();
            }
        }

        private void BarCodeTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so that one pause in input submits the code exactly once.
            this.BarCodeTimer.Stop();
            if (!String.IsNullOrEmpty(this.MarkTextBox.Text))
            {
                FindButton_Click(this, new EventArgs());
                // The box is cleared after every automatic attempt, including rejected ones.
                this.MarkTextBox.Clear();
            }
        }

        #region AforeCloseTab
        /// <summary>
        /// Returns false when there are unsaved changes and the user declines or the save fails.
        /// Callers then abandon their action.
        /// </summary>
        private bool SaveForm()
        {
            // Unsaved edits are detected either on the line itself or through the form's dirty
            // flag.
            if (this.InventoryElements.IsModified(true) || _IsDirty)
            {
                // Answering no aborts the caller's action without saving.
                if (MessageBox.Show(this, "Необходимо сохранить изменения.\n\rСохранить данные?", "Сохранение данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (!this.DoSave())
                    {
                        return false;
                    }
                    // After a successful save, the form is refreshed from the saved data.
                    base.DoRefresh();
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Invelsrem
        /// <summary>
        /// Pairs a remains with the result of ValidRemains taken when the lookup was built. The
        /// flag is not recomputed if the line's fields change later.
        /// </summary>
        private struct Remain
        {
            public bool isValid;
            public REMAINS remains;

            public Remain(bool valid, REMAINS rem)
            {
                this.isValid = valid;
                this.remains = rem;
            }

        }
        #endregion

        #region Valid
        /// <summary>
        /// Each field set on the line must equal the remains value. Unset fields match anything.
        /// The isValid variable is never changed, so any fall-through returns true.
        /// </summary>
        private bool ValidRemains(REMAINS r)
        {
            bool isValid = true;

            if (InventoryElements.SupplierContract != null && !BaseObject.Equals(InventoryElements.SupplierContract, r.SupplierContract))
            {
                return false;
            }

            if (InventoryElements.SupplierContractAbr != null && !BaseObject.Equals(InventoryElements.SupplierContractAbr, r.SupplierContractAbr))
            {
                return false;
            }

            // Payment type is read as a raw attribute and compared with object.Equals, unlike the
            // BaseObject.Equals used for the other references.
            if (InventoryElements.PaymentType != null && !object.Equals(InventoryElements.PaymentType, r.GetAttribute(REMAINS.sipPaymentType)))
            {
                return false;
            }

            if (InventoryElements.PackageType != null && !BaseObject.Equals(InventoryElements.PackageType, r.PackageType))
            {
                return false;
            }

            if (InventoryElements.BillOfGoods != null && !BaseObject.Equals(InventoryElements.BillOfGoods, r.BillOfGoods))
            {
                return false;
            }

            if (!InventoryElements.LotNumber.IsNull && InventoryElements.LotNumber.Value != r.LotNumber.Value)
            {
                return false;
            }

            if (!InventoryElements.Series.IsNull && InventoryElements.Series.Value != r.Series.Value)
            {
                return false;
            }

            if (!InventoryElements.Price.IsNull && InventoryElements.Price.Value != r.Price.Value)
            {
                return false;
            }

            if (!InventoryElements.ExpirationDate.IsNull && InventoryElements.ExpirationDate.Value != r.ExpirationDate.Value)
            {
                return false;
            }

            return isValid;
        }
        #endregion

        /// <summary>
        /// Recomputes the scan controls and the add-remains link for the current tab. RefreshData
        /// also calls it directly after removing tabs.
        /// </summary>
        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Scanning is allowed only while the document is in created status and the scan tab is
            // showing.
            this.MarkTextBox.Enabled = InventoryElements.InventoryDocument.Status.Value == VCLibConst.STATUS_CREATED && TabControl.SelectedTab == MarkTabPage;
            this.FindButton.Enabled = this.MarkTextBox.Enabled;
            this.ScannerCheckBox.Enabled = this.MarkTextBox.Enabled;
            // Here the link's visibility depends only on the selected tab, not on the create type
            // used in RefreshData.
            this.FindRemainsLinkLabel.Visible = (this.TabControl.SelectedTab == RemainsTabPage); ;
        }

        #region SortScannedItemsListView
        /// <summary>
        /// Default sort is on column 1. That branch parses x.Text, which is the column 0 number, so
        /// sorting on column 1 orders by ordinal.
        /// </summary>
        private bool sgtinsAscending = true;
        /// <summary>
        /// Column last used for sorting. A refresh without needSortNew reuses it.
        /// </summary>
        private int sgtinsOldSortIndex = 1;

        /// <summary>
        /// Sorts on the clicked column and records it as the new sort column.
        /// </summary>
        private void ScannedItemsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            RefreshScannedItemsListView(null, e.Column, true);
        }

        /// <summary>
        /// Обновление списка индивидуальных кодов.
        /// </summary>
        private void RefreshScannedItemsListView(string prefilter = null, int sortIndex = 1, bool needSortNew = false)
        {           
            // The rows are copied out, the list is emptied, and the rows are added back in sorted
            // order.
            ListViewItem[] itemList = new ListViewItem[ScannedItemsListView.Items.Count];
            this.ScannedItemsListView.Items.CopyTo(itemList, 0);
            List<ListViewItem> lvitemList = new List<ListViewItem>();
            lvitemList.AddRange(itemList);
            this.ScannedItemsListView.Items.Clear();

            // Without needSortNew, the previous sort column is used again.
            int sortI = this.sgtinsOldSortIndex;
            if (needSortNew)
            {
                this.sgtinsOldSortIndex = sortIndex;
                sortI = sortIndex;
            }
            
            lvitemList.Sort((x, y) => {
                    if (sortI == 1)
                    {
                        // int.Parse throws if the first column's text is not a whole number.
                        // AddItem writes the ordinal there.
                        int mx = int.Parse(x.Text);
                        int my = int.Parse(y.Text);

                        return this.sgtinsAscending ? 
                            mx.CompareTo(my) : 
                            my.CompareTo(mx);
                    }
                    else
                    {
                        // For the other columns, ListViewItem.ToString is compared, not the text
                        // of the clicked column.
                        return this.sgtinsAscending ? 
                            x.ToString().CompareTo(y.ToString()) : 
                            y.ToString().CompareTo(x.ToString());
                    }
            });

            // The ascending flag flips after the sort, so the new order takes effect on the next
            // click.
            if (needSortNew && this.sgtinsOldSortIndex == sortIndex)
            {
                this.sgtinsAscending = !this.sgtinsAscending;
            }
            foreach (ListViewItem lvItem in lvitemList)
            {
                ScannedItemsListView.Items.Add(lvItem);
            }
        }
        #endregion

        private void ScannedItemsListView_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key removes the selected scans through DeleteItem, but only while the
            // list is enabled.
            if (e.KeyCode == Keys.Delete && ScannedItemsListView.Enabled)
            {
                DeleteItem();
            }
        }

        /// <summary>
        /// With sieDel set, only the list row is removed and nothing is deleted from storage. The
        /// rescan path re-adds the row itself.
        /// </summary>
        private void DeleteItem(SCANNED_INVENTORY_ELEMENTS sieDel = null)
        {
            // Unsaved changes must be saved first, and nothing is removed while the form is
            // read-only.
            if (SaveForm() && !this.ForceReadOnly)
            {
                if (sieDel != null)
                {
                    // Removes only the row that shows this scan. The scan record and its sgtins
                    // entry are kept.
                    this.ScannedItemsListView.Items.Remove(ScannedRow(sieDel));
                    ScannedItemsListView.Refresh();
                    return;
                }
                // With nothing selected, the call does nothing.
                if (ScannedItemsListView.SelectedItems.Count > 0)
                {
                    List<ListViewItem> rm = new List<ListViewItem>();
                    // All deletions go into one process so that they run together, followed by a
                    // single save of the new total.
                    Process deleteProcess = new Process("BLANK_PROCESS");
                    decimal removed = 0;
                    foreach (ListViewItem item in ScannedItemsListView.SelectedItems)
                    {
                        // Each row's Tag holds its scan.
                        SCANNED_INVENTORY_ELEMENTS sieInst = (SCANNED_INVENTORY_ELEMENTS)item.Tag;
                        // A single non-plus row in the selection aborts the whole deletion before
                        // anything runs. Amounts are subtracted only after the whole selection
                        // passes.
                        if (sieInst.Type.IsNull || sieInst.Type.Value != VCLibConst.ACTION_PLUS)
                        {
                            MessageBox.Show("Удаление разрешено только объектов с типом добавление!", "Удаление", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        if (sieInst.Type.Value == VCLibConst.ACTION_PLUS)
                        {
                            removed += sieInst.Amount.Value;
                        }
                        rm.Add(item);
                        deleteProcess.Add(KernelDeleteProcess.Create(sieInst));
                    }
                    // The line total drops by the sum of the selected plus amounts. For example,
                    // removing scans of 1 and 2 from a total of 10 leaves 7. The total is lowered
                    // in memory before the deletions run and saved after them.
                    this.InventoryElements.ActualAmount.Value -= removed;
                    deleteProcess.Run();
                    // The save happens only when the total was marked edited.
                    if (this.InventoryElements.ActualAmount.WasEdited)
                    {
                        this.InventoryElements.Save();
                    }
                    // Rows and their sgtins entries are dropped only after the deletions run, so
                    // those codes can later be scanned again as new.
                    foreach (ListViewItem item in rm)
                    {
                        sgtins.Remove(((SCANNED_INVENTORY_ELEMENTS)item.Tag).Sgtin.Value);
                        this.ScannedItemsListView.Items.Remove(item);
                    }
                    ScannedItemsListView.Refresh();
                    // Shows the reduced total.
                    ActualAmountSTORNumBox.RefreshData();
                }
            }
        }

        /// <summary>
        /// Only plus or untyped scans are editable. The total moves by the change in amount, so 3
        /// reduced to 1 subtracts 2.
        /// </summary>
        private void ScannedItemsListView_ItemActivate(object sender, EventArgs e)
        {
            // Editing needs created status and a selection, and only the first selected row is
            // opened.
            if (this.InventoryElements.InventoryDocument.Status.Value == VCLibConst.STATUS_CREATED && this.ScannedItemsListView.SelectedIndices.Count > 0)
            {
                SCANNED_INVENTORY_ELEMENTS sie = (SCANNED_INVENTORY_ELEMENTS)this.ScannedItemsListView.SelectedItems[0].Tag;
                if (sie.Type.IsNull || sie.Type.Value == VCLibConst.ACTION_PLUS)
                {
                    // The old amount is kept so that only the change can be applied to the total.
                    decimal amount = sie.Amount.Value;
                    // Opens the scan's own form. A null result means the edit was not accepted,
                    // and nothing changes.
                    sie = OpenFormProcess.Run(sie, true, null, null) as SCANNED_INVENTORY_ELEMENTS;
                    if (sie != null)
                    {
                        // Only the difference is applied, so the other scans' share of the total
                        // is untouched. An unchanged amount adds nothing.
                        if (amount > sie.Amount.Value)
                        {
                            InventoryElements.ActualAmount.Value -= amount - sie.Amount.Value;
                        }
                        else if (amount < sie.Amount.Value)
                        {
                            InventoryElements.ActualAmount.Value += sie.Amount.Value - amount;
                        }
                        // The map entry is replaced by the object returned from the form, keyed by
                        // its possibly new Sgtin.
                        sgtins[sie.Sgtin.Value] = sie;
                        // The line is saved even when the amount did not change.
                        InventoryElements.Save();
                    }
                }
                else
                {
                    // Minus scans are left as they are, and their row is not redrawn.
                    sie = null;
                }
                if (sie != null)
                {
                    // Replaces the row in place rather than appending a new one.
                    this.AddItem(sie, true);
                    this.ScannedItemsListView.Refresh();
                    this.ActualAmountSTORNumBox.RefreshData();
                }
            }
        }

        /// <summary>
        /// Handlers are unsubscribed before subscribing because the grid reuses its editing
        /// controls, and subscribing again would fire the recalculation more than once.
        /// </summary>
        private void RemainsDbcDataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid exposes one editing control at a time: a number box for the quantity column
            // and a link box for the package type column.
            STORNumBox nb = this.RemainsDbcDataGridView.EditingControl as STORNumBox;
            if (nb != null)
            {
                nb.OnEdited -= nb_OnEdited;
                nb.OnEdited += nb_OnEdited;
            }
            VCLibLinkBox pt = this.RemainsDbcDataGridView.EditingControl as VCLibLinkBox;
            if (pt != null)
            {
                pt.OnEdited -= pt_OnEdited;
                pt.OnSelecting -= pt_OnSelecting;
                pt.OnSelecting += pt_OnSelecting;
                pt.OnEdited += pt_OnEdited;
            }
        }

        private void pt_OnEdited(object sender, EventArgs e)
        {
            // The link box's DataObject is the grid row being edited.
            INVENTORY_ELEMENTS_REMAINS ier = (INVENTORY_ELEMENTS_REMAINS)((VCLibLinkBox)sender).DataObject;
            RecalculateItem(ier);
        }

        /// <summary>
        /// Package choices are limited to types linked to the row's remains, or, when the row has
        /// no remains, to the line's product forms. OwnerQueryLevel 1 ties the check to the outer
        /// package-type row.
        /// </summary>
        private void pt_OnSelecting(object sender, EventArgs e)
        {
            // Both filters are reset so that a filter set for a previous row does not carry over.
            var vc = (VCLibLinkBox)sender;
            INVENTORY_ELEMENTS_REMAINS ier = (INVENTORY_ELEMENTS_REMAINS)vc.DataObject;
            vc.PreferredFilter = null;
            vc.HiddenFilter = null;
            if (ier.Remains != null)
            {
                Criteria criteria = new Criteria();
                CriterionExists criterionChildExists = new CriterionExists();
                criterionChildExists.EntityName = REMAINS_LINK_PACKAGE_TYPE.RelativeUri;
                Criteria criteriaCE = new Criteria();
                // Matches the links of this row's remains whose package type equals the candidate
                // type in the outer query.
                criteriaCE.Add(new Criterion(new Path(REMAINS_LINK_PACKAGE_TYPE.sipRemains), new ConstOperand(ier.Remains.RemainsID.Value)));
                criteriaCE.Add(new Criterion(new Path(REMAINS_LINK_PACKAGE_TYPE.sipPackageType), new Path(PACKAGE_TYPE.siaPackageTypeID) { OwnerQueryLevel = 1 }));
                criterionChildExists.Condition = criteriaCE;
                criteria.Add(criterionChildExists);
                vc.HiddenFilter = criteria;
            }
            else
            {
                Criteria criteria = new Criteria();
                CriterionExists criterionChildExists = new CriterionExists();
                criterionChildExists.EntityName = PRODUCT_FORM.RelativeUri;
                Criteria criteriaCE = new Criteria();
                // Matches the product forms of the line's product. This branch requires the line
                // to have a product set.
                criteriaCE.Add(new Criterion(new Path(PRODUCT_FORM.sipBillOfGoods), new ConstOperand(ier.InventoryElements.BillOfGoods.BillOfGoodsID.Value)));
                criteriaCE.Add(new Criterion(new Path(PRODUCT_FORM.sipPackageType), new Path(PACKAGE_TYPE.siaPackageTypeID) { OwnerQueryLevel = 1 }));
                criterionChildExists.Condition = criteriaCE;
                criteria.Add(criterionChildExists);
                vc.HiddenFilter = criteria;
            }
        }

        private void nb_OnEdited(object sender, EventArgs e)
        {
            // The number box's DataObject is the grid row being edited.
            INVENTORY_ELEMENTS_REMAINS ier = (INVENTORY_ELEMENTS_REMAINS)((STORNumBox)sender).DataObject;
            RecalculateItem(ier);
        }

        /// <summary>
        /// Converts the row's entered quantity into the line's price package, then rebuilds
        /// ActualAmount from every remains row. Rows with a null amount are skipped.
        /// </summary>
        private void RecalculateItem(INVENTORY_ELEMENTS_REMAINS ier)
        {
            // Rows without remains are converted through the product's package forms, and rows
            // with remains through the remains.
            if (ier.Remains == null)
            {
                if (ier.InventoryElements.BillOfGoods != null)
                {
                    // Without a package type or a quantity, the row's amount is left as it was.
                    if (ier.SpecifiedPackageType != null && !ier.SpecifiedQuantity.IsNull)
                    {
                        // The result is expressed in the line's price package type, the same unit
                        // as the other rows.
                        ier.Amount.Value = INVOICE_ITEM.GetBgAmount(ier.InventoryElements.BillOfGoods, ier.SpecifiedQuantity.Value, ier.SpecifiedPackageType, InventoryElements.PackageTypePrice); ;
                    }
                }
                else
                {
                    // With no product on the line there is nothing to convert, so the row is
                    // zeroed.
                    ier.Amount.Value = 0;
                    ier.SpecifiedQuantity.Value = 0;
                }
            }
            else
            {
                if (ier.SpecifiedPackageType != null && !ier.SpecifiedQuantity.IsNull)
                {
                    // Same conversion into the price package, but based on the row's remains.
                    ier.Amount.Value = INVOICE_ITEM.GetRemainsAmount(ier.Remains, ier.SpecifiedQuantity.Value, ier.SpecifiedPackageType, InventoryElements.PackageTypePrice);
                }
            }
            // The total is rebuilt from zero rather than adjusted. For example, rows of 2, null
            // and 3 give 5.
            InventoryElements.ActualAmount.Value = 0;
            foreach (INVENTORY_ELEMENTS_REMAINS rem in InventoryElements.InventoryElementsRemainss)
            {
                if (!rem.Amount.IsNull)
                {
                    InventoryElements.ActualAmount.Value += rem.Amount.Value;
                }
            }
            // Marks the form dirty so the change is saved with the line, then redraws the amount
            // box.
            this.SetDirty();
            this.ActualAmountSTORNumBox.RefreshData();
        }
    }
}
