namespace STOR.Client
{
    partial class ShippingContainerForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SSCCLabel = new System.Windows.Forms.Label();
            this.SSCC_ParentLabel = new System.Windows.Forms.Label();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.SSCCDbcTextBox = new GEst.UI.DbcTextBox();
            this.SSCC_ParentVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.ShippingContainersDbcListView2 = new GEst.UI.DbcListView2();
            this.PriceSTORNumBox = new GEst.UI.STORNumBox();
            this.Vat_ValueSTORNumBox = new GEst.UI.STORNumBox();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.MainTabPage = new System.Windows.Forms.TabPage();
            this.InfoMdlpTextBox = new System.Windows.Forms.TextBox();
            this.InfoMdlpLabel = new System.Windows.Forms.Label();
            this.SumLabel = new System.Windows.Forms.Label();
            this.VATDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.OrdNumberNumBox = new GEst.UI.STORNumBox();
            this.label6 = new System.Windows.Forms.Label();
            this.SgtinsTextBox = new System.Windows.Forms.TextBox();
            this.SSCCCountTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.RecursiveCheckBox = new GEst.UI.DbcCheckBox();
            this.AbrDbcLinkBox = new GEst.UI.VCLibLinkBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ElementsLinkBox = new GEst.UI.LinkBox();
            this.ContractVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.NomenclLabel = new System.Windows.Forms.Label();
            this.SerialTextBox = new GEst.UI.DbcTextBox();
            this.LotNumberNumBox = new GEst.UI.STORNumBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ExpirationDateLabel = new System.Windows.Forms.Label();
            this.ExpirationDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.DocsTabPage = new System.Windows.Forms.TabPage();
            this.MarkDocsListView = new GEst.UI.VCLibListView();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.MarkContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.OpenDocToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetTiketToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CommentTabPage = new System.Windows.Forms.TabPage();
            this.CommetTextBox = new GEst.UI.DbcTextBox();
            this.FillFromMdlpLinkLabe = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpProvider)).BeginInit();
            this.MainTabControl.SuspendLayout();
            this.MainTabPage.SuspendLayout();
            this.DocsTabPage.SuspendLayout();
            this.MarkContextMenuStrip.SuspendLayout();
            this.CommentTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // SSCCLabel
            // 
            this.SSCCLabel.AutoSize = true;
            this.SSCCLabel.Location = new System.Drawing.Point(10, 9);
            this.SSCCLabel.Name = "SSCCLabel";
            this.SSCCLabel.Size = new System.Drawing.Size(38, 13);
            this.SSCCLabel.TabIndex = 0;
            this.SSCCLabel.Text = "SSCC:";
            // 
            // SSCC_ParentLabel
            // 
            this.SSCC_ParentLabel.AutoSize = true;
            this.SSCC_ParentLabel.Location = new System.Drawing.Point(8, 241);
            this.SSCC_ParentLabel.Name = "SSCC_ParentLabel";
            this.SSCC_ParentLabel.Size = new System.Drawing.Size(113, 13);
            this.SSCC_ParentLabel.TabIndex = 2;
            this.SSCC_ParentLabel.Text = "Родительский SSCC:";
            // 
            // PriceLabel
            // 
            this.PriceLabel.AutoSize = true;
            this.PriceLabel.Location = new System.Drawing.Point(8, 191);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(36, 13);
            this.PriceLabel.TabIndex = 10;
            this.PriceLabel.Text = "Цена:";
            // 
            // SSCCDbcTextBox
            // 
            this.SSCCDbcTextBox.Location = new System.Drawing.Point(150, 6);
            this.SSCCDbcTextBox.Name = "SSCCDbcTextBox";
            this.SSCCDbcTextBox.Size = new System.Drawing.Size(146, 20);
            this.SSCCDbcTextBox.TabIndex = 0;
            // 
            // SSCC_ParentVCLibLinkBox
            // 
            this.SSCC_ParentVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SSCC_ParentVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SSCC_ParentVCLibLinkBox.EnteredText = "";
            this.SSCC_ParentVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.SSCC_ParentVCLibLinkBox.ForceReadOnly = true;
            this.SSCC_ParentVCLibLinkBox.Location = new System.Drawing.Point(150, 240);
            this.SSCC_ParentVCLibLinkBox.Name = "SSCC_ParentVCLibLinkBox";
            this.SSCC_ParentVCLibLinkBox.Size = new System.Drawing.Size(475, 20);
            this.SSCC_ParentVCLibLinkBox.TabIndex = 11;
            // 
            // ShippingContainersDbcListView2
            // 
            this.ShippingContainersDbcListView2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ShippingContainersDbcListView2.CanAddObjects = false;
            this.ShippingContainersDbcListView2.CanDeleteObjects = false;
            this.ShippingContainersDbcListView2.CanOpenObjects = true;
            this.ShippingContainersDbcListView2.ForceReadOnly = false;
            this.ShippingContainersDbcListView2.FullRowSelect = true;
            this.ShippingContainersDbcListView2.GridLines = true;
            this.ShippingContainersDbcListView2.HideSelection = false;
            this.ShippingContainersDbcListView2.Location = new System.Drawing.Point(6, 264);
            this.ShippingContainersDbcListView2.Name = "ShippingContainersDbcListView2";
            this.ShippingContainersDbcListView2.OwnerDraw = true;
            this.ShippingContainersDbcListView2.SelectedObject = null;
            this.ShippingContainersDbcListView2.ShowItemToolTips = true;
            this.ShippingContainersDbcListView2.Size = new System.Drawing.Size(621, 116);
            this.ShippingContainersDbcListView2.StyleType = null;
            this.ShippingContainersDbcListView2.TabIndex = 12;
            this.ShippingContainersDbcListView2.UseCompatibleStateImageBehavior = false;
            this.ShippingContainersDbcListView2.View = System.Windows.Forms.View.Details;
            // 
            // PriceSTORNumBox
            // 
            this.PriceSTORNumBox.Editing = false;
            this.PriceSTORNumBox.Location = new System.Drawing.Point(150, 188);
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
            this.PriceSTORNumBox.TabIndex = 9;
            this.PriceSTORNumBox.OnEdited += new System.EventHandler(this.PriceSTORNumBox_OnEdited);
            // 
            // Vat_ValueSTORNumBox
            // 
            this.Vat_ValueSTORNumBox.Editing = false;
            this.Vat_ValueSTORNumBox.Location = new System.Drawing.Point(150, 214);
            this.Vat_ValueSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.Vat_ValueSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.Vat_ValueSTORNumBox.Name = "Vat_ValueSTORNumBox";
            this.Vat_ValueSTORNumBox.Size = new System.Drawing.Size(97, 20);
            this.Vat_ValueSTORNumBox.TabIndex = 10;
            this.Vat_ValueSTORNumBox.OnEdited += new System.EventHandler(this.PriceSTORNumBox_OnEdited);
            // 
            // MainTabControl
            // 
            this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainTabControl.Controls.Add(this.MainTabPage);
            this.MainTabControl.Controls.Add(this.DocsTabPage);
            this.MainTabControl.Controls.Add(this.CommentTabPage);
            this.MainTabControl.Location = new System.Drawing.Point(3, 3);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(644, 438);
            this.MainTabControl.TabIndex = 0;
            // 
            // MainTabPage
            // 
            this.MainTabPage.Controls.Add(this.InfoMdlpTextBox);
            this.MainTabPage.Controls.Add(this.InfoMdlpLabel);
            this.MainTabPage.Controls.Add(this.SumLabel);
            this.MainTabPage.Controls.Add(this.VATDbcComboBoxTbl);
            this.MainTabPage.Controls.Add(this.OrdNumberNumBox);
            this.MainTabPage.Controls.Add(this.label6);
            this.MainTabPage.Controls.Add(this.SgtinsTextBox);
            this.MainTabPage.Controls.Add(this.SSCCCountTextBox);
            this.MainTabPage.Controls.Add(this.label5);
            this.MainTabPage.Controls.Add(this.RecursiveCheckBox);
            this.MainTabPage.Controls.Add(this.AbrDbcLinkBox);
            this.MainTabPage.Controls.Add(this.label4);
            this.MainTabPage.Controls.Add(this.Vat_ValueSTORNumBox);
            this.MainTabPage.Controls.Add(this.PriceSTORNumBox);
            this.MainTabPage.Controls.Add(this.PriceLabel);
            this.MainTabPage.Controls.Add(this.label2);
            this.MainTabPage.Controls.Add(this.label3);
            this.MainTabPage.Controls.Add(this.ElementsLinkBox);
            this.MainTabPage.Controls.Add(this.ContractVCLibLinkBox);
            this.MainTabPage.Controls.Add(this.BillOfGoodsVCLibLinkBox);
            this.MainTabPage.Controls.Add(this.NomenclLabel);
            this.MainTabPage.Controls.Add(this.SerialTextBox);
            this.MainTabPage.Controls.Add(this.LotNumberNumBox);
            this.MainTabPage.Controls.Add(this.label1);
            this.MainTabPage.Controls.Add(this.ExpirationDateLabel);
            this.MainTabPage.Controls.Add(this.ExpirationDateVCLibDateBox);
            this.MainTabPage.Controls.Add(this.SSCCDbcTextBox);
            this.MainTabPage.Controls.Add(this.SSCCLabel);
            this.MainTabPage.Controls.Add(this.SSCC_ParentLabel);
            this.MainTabPage.Controls.Add(this.SSCC_ParentVCLibLinkBox);
            this.MainTabPage.Controls.Add(this.ShippingContainersDbcListView2);
            this.MainTabPage.Location = new System.Drawing.Point(4, 22);
            this.MainTabPage.Name = "MainTabPage";
            this.MainTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.MainTabPage.Size = new System.Drawing.Size(636, 412);
            this.MainTabPage.TabIndex = 0;
            this.MainTabPage.Text = "Основные данные";
            this.MainTabPage.UseVisualStyleBackColor = true;
            // 
            // InfoMdlpTextBox
            // 
            this.InfoMdlpTextBox.Enabled = false;
            this.InfoMdlpTextBox.Location = new System.Drawing.Point(379, 155);
            this.InfoMdlpTextBox.Multiline = true;
            this.InfoMdlpTextBox.Name = "InfoMdlpTextBox";
            this.InfoMdlpTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.InfoMdlpTextBox.Size = new System.Drawing.Size(246, 79);
            this.InfoMdlpTextBox.TabIndex = 118;
            // 
            // InfoMdlpLabel
            // 
            this.InfoMdlpLabel.AutoSize = true;
            this.InfoMdlpLabel.Location = new System.Drawing.Point(443, 139);
            this.InfoMdlpLabel.Name = "InfoMdlpLabel";
            this.InfoMdlpLabel.Size = new System.Drawing.Size(128, 13);
            this.InfoMdlpLabel.TabIndex = 117;
            this.InfoMdlpLabel.Text = "Информация из МДЛП:";
            // 
            // SumLabel
            // 
            this.SumLabel.AutoSize = true;
            this.SumLabel.Location = new System.Drawing.Point(10, 217);
            this.SumLabel.Name = "SumLabel";
            this.SumLabel.Size = new System.Drawing.Size(73, 13);
            this.SumLabel.TabIndex = 115;
            this.SumLabel.Text = "Сумма/НДС:";
            // 
            // VATDbcComboBoxTbl
            // 
            this.VATDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.VATDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VATDbcComboBoxTbl.ForceReadOnly = true;
            this.VATDbcComboBoxTbl.FormattingEnabled = true;
            this.VATDbcComboBoxTbl.Location = new System.Drawing.Point(253, 214);
            this.VATDbcComboBoxTbl.Name = "VATDbcComboBoxTbl";
            this.VATDbcComboBoxTbl.Size = new System.Drawing.Size(97, 21);
            this.VATDbcComboBoxTbl.TabIndex = 114;
            // 
            // OrdNumberNumBox
            // 
            this.OrdNumberNumBox.Editing = false;
            this.OrdNumberNumBox.Location = new System.Drawing.Point(547, 6);
            this.OrdNumberNumBox.MaxDecimal = 0;
            this.OrdNumberNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.OrdNumberNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.OrdNumberNumBox.Name = "OrdNumberNumBox";
            this.OrdNumberNumBox.Size = new System.Drawing.Size(80, 20);
            this.OrdNumberNumBox.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(524, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(21, 13);
            this.label6.TabIndex = 112;
            this.label6.Text = "№:";
            // 
            // SgtinsTextBox
            // 
            this.SgtinsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SgtinsTextBox.Enabled = false;
            this.SgtinsTextBox.Location = new System.Drawing.Point(256, 386);
            this.SgtinsTextBox.Name = "SgtinsTextBox";
            this.SgtinsTextBox.Size = new System.Drawing.Size(100, 20);
            this.SgtinsTextBox.TabIndex = 14;
            // 
            // SSCCCountTextBox
            // 
            this.SSCCCountTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SSCCCountTextBox.Enabled = false;
            this.SSCCCountTextBox.Location = new System.Drawing.Point(150, 386);
            this.SSCCCountTextBox.Name = "SSCCCountTextBox";
            this.SSCCCountTextBox.Size = new System.Drawing.Size(100, 20);
            this.SSCCCountTextBox.TabIndex = 13;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 389);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(120, 13);
            this.label5.TabIndex = 109;
            this.label5.Text = "Кол-во SSCC/SGTINS:";
            // 
            // RecursiveCheckBox
            // 
            this.RecursiveCheckBox.AutoSize = true;
            this.RecursiveCheckBox.Location = new System.Drawing.Point(302, 8);
            this.RecursiveCheckBox.Name = "RecursiveCheckBox";
            this.RecursiveCheckBox.Size = new System.Drawing.Size(161, 17);
            this.RecursiveCheckBox.TabIndex = 107;
            this.RecursiveCheckBox.Text = "Полное расформирование";
            this.RecursiveCheckBox.UseVisualStyleBackColor = true;
            // 
            // AbrDbcLinkBox
            // 
            this.AbrDbcLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AbrDbcLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.AbrDbcLinkBox.EnteredText = "";
            this.AbrDbcLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.AbrDbcLinkBox.ForceReadOnly = true;
            this.AbrDbcLinkBox.Location = new System.Drawing.Point(150, 32);
            this.AbrDbcLinkBox.Name = "AbrDbcLinkBox";
            this.AbrDbcLinkBox.Size = new System.Drawing.Size(476, 20);
            this.AbrDbcLinkBox.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 35);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 106;
            this.label4.Text = "Ист. финанс.:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 104;
            this.label2.Text = "Контракт:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(109, 13);
            this.label3.TabIndex = 103;
            this.label3.Text = "Элемент контракта:";
            // 
            // ElementsLinkBox
            // 
            this.ElementsLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ElementsLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ElementsLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ElementsLinkBox.Location = new System.Drawing.Point(150, 84);
            this.ElementsLinkBox.Name = "ElementsLinkBox";
            this.ElementsLinkBox.Size = new System.Drawing.Size(475, 20);
            this.ElementsLinkBox.TabIndex = 4;
            this.ElementsLinkBox.TabStop = false;
            this.ElementsLinkBox.OnSelecting += new System.EventHandler(this.ElementsLinkBox_OnSelecting);
            this.ElementsLinkBox.OnEdited += new System.EventHandler(this.ElementsLinkBox_OnEdited);
            // 
            // ContractVCLibLinkBox
            // 
            this.ContractVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ContractVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ContractVCLibLinkBox.EnteredText = "";
            this.ContractVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ContractVCLibLinkBox.Location = new System.Drawing.Point(150, 58);
            this.ContractVCLibLinkBox.Name = "ContractVCLibLinkBox";
            this.ContractVCLibLinkBox.Size = new System.Drawing.Size(475, 20);
            this.ContractVCLibLinkBox.TabIndex = 3;
            this.ContractVCLibLinkBox.OnEdited += new System.EventHandler(this.ContractVCLibLinkBox_OnEdited);
            this.ContractVCLibLinkBox.OnSelecting += new System.EventHandler(this.ContractVCLibLinkBox_OnSelecting);
            // 
            // BillOfGoodsVCLibLinkBox
            // 
            this.BillOfGoodsVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BillOfGoodsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BillOfGoodsVCLibLinkBox.EnteredText = "";
            this.BillOfGoodsVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(150, 110);
            this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
            this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(475, 20);
            this.BillOfGoodsVCLibLinkBox.TabIndex = 5;
            this.BillOfGoodsVCLibLinkBox.OnSelecting += new System.EventHandler(this.BillOfGoodsVCLibLinkBox_OnSelecting);
            // 
            // NomenclLabel
            // 
            this.NomenclLabel.AutoSize = true;
            this.NomenclLabel.Location = new System.Drawing.Point(8, 114);
            this.NomenclLabel.Name = "NomenclLabel";
            this.NomenclLabel.Size = new System.Drawing.Size(84, 13);
            this.NomenclLabel.TabIndex = 99;
            this.NomenclLabel.Text = "Номенклатура:";
            // 
            // SerialTextBox
            // 
            this.SerialTextBox.Location = new System.Drawing.Point(276, 136);
            this.SerialTextBox.Name = "SerialTextBox";
            this.SerialTextBox.Size = new System.Drawing.Size(97, 20);
            this.SerialTextBox.TabIndex = 7;
            // 
            // LotNumberNumBox
            // 
            this.LotNumberNumBox.Editing = false;
            this.LotNumberNumBox.Location = new System.Drawing.Point(150, 136);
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
            this.LotNumberNumBox.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 139);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 32;
            this.label1.Text = "Номер/Серия:";
            // 
            // ExpirationDateLabel
            // 
            this.ExpirationDateLabel.AutoSize = true;
            this.ExpirationDateLabel.Location = new System.Drawing.Point(8, 165);
            this.ExpirationDateLabel.Name = "ExpirationDateLabel";
            this.ExpirationDateLabel.Size = new System.Drawing.Size(84, 13);
            this.ExpirationDateLabel.TabIndex = 33;
            this.ExpirationDateLabel.Text = "Срок годности:";
            // 
            // ExpirationDateVCLibDateBox
            // 
            this.ExpirationDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ExpirationDateVCLibDateBox.EditTextInShortDateFromat = true;
            this.ExpirationDateVCLibDateBox.Location = new System.Drawing.Point(150, 162);
            this.ExpirationDateVCLibDateBox.Name = "ExpirationDateVCLibDateBox";
            this.ExpirationDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.ExpirationDateVCLibDateBox.TabIndex = 8;
            // 
            // DocsTabPage
            // 
            this.DocsTabPage.Controls.Add(this.MarkDocsListView);
            this.DocsTabPage.Location = new System.Drawing.Point(4, 22);
            this.DocsTabPage.Name = "DocsTabPage";
            this.DocsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.DocsTabPage.Size = new System.Drawing.Size(636, 412);
            this.DocsTabPage.TabIndex = 1;
            this.DocsTabPage.Text = "Документы в МДЛП";
            this.DocsTabPage.UseVisualStyleBackColor = true;
            // 
            // MarkDocsListView
            // 
            this.MarkDocsListView.BackColor = System.Drawing.SystemColors.Info;
            this.MarkDocsListView.CanAddObjects = false;
            this.MarkDocsListView.CanDeleteObjects = false;
            this.MarkDocsListView.CanOpenObjects = false;
            this.MarkDocsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader10,
            this.ColumnHeader2,
            this.columnHeader3,
            this.columnHeader1,
            this.columnHeader4,
            this.columnHeader7,
            this.columnHeader5,
            this.columnHeader6});
            this.MarkDocsListView.ContextMenuStrip = this.MarkContextMenuStrip;
            this.MarkDocsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MarkDocsListView.FocusColor = System.Drawing.SystemColors.Info;
            this.MarkDocsListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MarkDocsListView.FullRowSelect = true;
            this.MarkDocsListView.GridLines = true;
            this.MarkDocsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.MarkDocsListView.HideSelection = false;
            this.MarkDocsListView.Location = new System.Drawing.Point(3, 3);
            this.MarkDocsListView.MultiSelect = false;
            this.MarkDocsListView.Name = "MarkDocsListView";
            this.MarkDocsListView.SelectedObject = null;
            this.MarkDocsListView.ShowItemToolTips = true;
            this.MarkDocsListView.Size = new System.Drawing.Size(630, 406);
            this.MarkDocsListView.StyleType = null;
            this.MarkDocsListView.TabIndex = 2;
            this.MarkDocsListView.UseCompatibleStateImageBehavior = false;
            this.MarkDocsListView.View = System.Windows.Forms.View.Details;
            this.MarkDocsListView.ViewFilter = null;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Дата создания";
            this.columnHeader10.Width = 113;
            // 
            // ColumnHeader2
            // 
            this.ColumnHeader2.Text = "Дата отправки";
            this.ColumnHeader2.Width = 115;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Статус";
            this.columnHeader3.Width = 141;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Схема";
            this.columnHeader1.Width = 65;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Статус в МДЛП";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Ошибка";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Тип сообщения";
            this.columnHeader5.Width = 80;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Идентификатор в МДЛП";
            this.columnHeader6.Width = 88;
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
            // CommentTabPage
            // 
            this.CommentTabPage.Controls.Add(this.CommetTextBox);
            this.CommentTabPage.Location = new System.Drawing.Point(4, 22);
            this.CommentTabPage.Name = "CommentTabPage";
            this.CommentTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.CommentTabPage.Size = new System.Drawing.Size(636, 412);
            this.CommentTabPage.TabIndex = 2;
            this.CommentTabPage.Text = "Комментарий";
            this.CommentTabPage.UseVisualStyleBackColor = true;
            // 
            // CommetTextBox
            // 
            this.CommetTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CommetTextBox.Location = new System.Drawing.Point(3, 3);
            this.CommetTextBox.Multiline = true;
            this.CommetTextBox.Name = "CommetTextBox";
            this.CommetTextBox.Size = new System.Drawing.Size(630, 406);
            this.CommetTextBox.TabIndex = 3;
            // 
            // FillFromMdlpLinkLabe
            // 
            this.FillFromMdlpLinkLabe.AutoSize = true;
            this.FillFromMdlpLinkLabe.Location = new System.Drawing.Point(527, 6);
            this.FillFromMdlpLinkLabe.Name = "FillFromMdlpLinkLabe";
            this.FillFromMdlpLinkLabe.Size = new System.Drawing.Size(113, 13);
            this.FillFromMdlpLinkLabe.TabIndex = 116;
            this.FillFromMdlpLinkLabe.TabStop = true;
            this.FillFromMdlpLinkLabe.Text = "Заполнить из МДЛП";
            this.FillFromMdlpLinkLabe.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FillFromMdlpLinkLabe_LinkClicked);
            // 
            // ShippingContainerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FillFromMdlpLinkLabe);
            this.Controls.Add(this.MainTabControl);
            this.FetchMode = GEst.UI.FetchMode.foSmart;
            this.MaximumSize = new System.Drawing.Size(647, 443);
            this.MinimumSize = new System.Drawing.Size(647, 443);
            this.Name = "ShippingContainerForm";
            this.Size = new System.Drawing.Size(647, 443);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpProvider)).EndInit();
            this.MainTabControl.ResumeLayout(false);
            this.MainTabPage.ResumeLayout(false);
            this.MainTabPage.PerformLayout();
            this.DocsTabPage.ResumeLayout(false);
            this.MarkContextMenuStrip.ResumeLayout(false);
            this.CommentTabPage.ResumeLayout(false);
            this.CommentTabPage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GEst.UI.DbcTextBox SSCCDbcTextBox;
        private GEst.UI.VCLibLinkBox SSCC_ParentVCLibLinkBox;
        private GEst.UI.DbcListView2 ShippingContainersDbcListView2;
        private GEst.UI.STORNumBox PriceSTORNumBox;
        private GEst.UI.STORNumBox Vat_ValueSTORNumBox;
        private System.Windows.Forms.Label SSCCLabel;
        private System.Windows.Forms.Label SSCC_ParentLabel;
        private System.Windows.Forms.Label PriceLabel;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.TabPage MainTabPage;
        private System.Windows.Forms.TabPage DocsTabPage;
        internal GEst.UI.VCLibListView MarkDocsListView;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader ColumnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ContextMenuStrip MarkContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem OpenDocToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem GetStatusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem GetTiketToolStripMenuItem;
        private GEst.UI.DbcTextBox SerialTextBox;
        private GEst.UI.STORNumBox LotNumberNumBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label ExpirationDateLabel;
        private GEst.UI.VCLibDateBox ExpirationDateVCLibDateBox;
        private System.Windows.Forms.Label label3;
        private GEst.UI.LinkBox ElementsLinkBox;
        private GEst.UI.VCLibLinkBox ContractVCLibLinkBox;
        private GEst.UI.VCLibLinkBox BillOfGoodsVCLibLinkBox;
        private System.Windows.Forms.Label NomenclLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage CommentTabPage;
        private GEst.UI.DbcTextBox CommetTextBox;
        private GEst.UI.VCLibLinkBox AbrDbcLinkBox;
        private System.Windows.Forms.Label label4;
        private GEst.UI.DbcCheckBox RecursiveCheckBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox SgtinsTextBox;
        private System.Windows.Forms.TextBox SSCCCountTextBox;
        private System.Windows.Forms.Label label6;
        private GEst.UI.STORNumBox OrdNumberNumBox;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.Label SumLabel;
        private GEst.UI.DbcComboBoxTbl VATDbcComboBoxTbl;
        internal System.Windows.Forms.LinkLabel FillFromMdlpLinkLabe;
        private System.Windows.Forms.Label InfoMdlpLabel;
        private System.Windows.Forms.TextBox InfoMdlpTextBox;

    }
}
