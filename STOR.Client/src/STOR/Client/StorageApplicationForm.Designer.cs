namespace STOR.Client
{
    partial class StorageApplicationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer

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

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.StorageLabel = new System.Windows.Forms.Label();
            this.SupplierLabel = new System.Windows.Forms.Label();
            this.DateLabel = new System.Windows.Forms.Label();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.StorageVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.SupplierVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.DateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.NumberDbcTextBox = new GEst.UI.DbcTextBox();
            this.StatusDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ElementsDataGrid = new GEst.UI.DbcDataGridView();
            this.PaymentTypeLinkBox = new GEst.UI.VCLibLinkBox();
            this.PaymentTypeLabel = new System.Windows.Forms.Label();
            this.SendButton = new System.Windows.Forms.Button();
            this.FillButton = new System.Windows.Forms.Button();
            this.IssuedGoodsDataGrid = new GEst.UI.DbcDataGridView();
            this.PrintButton = new System.Windows.Forms.Button();
            this.GetNumberButton = new System.Windows.Forms.Button();
            this.FillFromOldButton = new System.Windows.Forms.Button();
            this.ExectButton = new System.Windows.Forms.Button();
            this.RealisMedsGroupBox = new System.Windows.Forms.GroupBox();
            this.ItemCountTextBox = new GEst.UI.DbcTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SsccButton = new System.Windows.Forms.Button();
            this.SgtinButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ScannerCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.MarkItemsDataGridView = new GEst.UI.DbcDataGridView();
            this.ADDButton = new System.Windows.Forms.Button();
            this.MarkTextBox = new System.Windows.Forms.TextBox();
            this.MarkCodeTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ElementsDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IssuedGoodsDataGrid)).BeginInit();
            this.RealisMedsGroupBox.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MarkItemsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // StorageLabel
            // 
            this.StorageLabel.AutoSize = true;
            this.StorageLabel.Location = new System.Drawing.Point(3, 32);
            this.StorageLabel.Name = "StorageLabel";
            this.StorageLabel.Size = new System.Drawing.Size(41, 13);
            this.StorageLabel.TabIndex = 0;
            this.StorageLabel.Text = "Склад:";
            // 
            // SupplierLabel
            // 
            this.SupplierLabel.AutoSize = true;
            this.SupplierLabel.Location = new System.Drawing.Point(3, 58);
            this.SupplierLabel.Name = "SupplierLabel";
            this.SupplierLabel.Size = new System.Drawing.Size(104, 13);
            this.SupplierLabel.TabIndex = 2;
            this.SupplierLabel.Text = "Поставщик(склад):";
            // 
            // DateLabel
            // 
            this.DateLabel.AutoSize = true;
            this.DateLabel.Location = new System.Drawing.Point(3, 6);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(75, 13);
            this.DateLabel.TabIndex = 4;
            this.DateLabel.Text = "Дата заявки:";
            // 
            // NumberLabel
            // 
            this.NumberLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NumberLabel.AutoSize = true;
            this.NumberLabel.Location = new System.Drawing.Point(239, 6);
            this.NumberLabel.Name = "NumberLabel";
            this.NumberLabel.Size = new System.Drawing.Size(83, 13);
            this.NumberLabel.TabIndex = 6;
            this.NumberLabel.Text = "Номер заявки:";
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.Location = new System.Drawing.Point(254, 83);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(44, 13);
            this.StatusLabel.TabIndex = 8;
            this.StatusLabel.Text = "Статус:";
            // 
            // StorageVCLibLinkBox
            // 
            this.StorageVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.StorageVCLibLinkBox.EnteredText = "";
            this.StorageVCLibLinkBox.ForceReadOnly = true;
            this.StorageVCLibLinkBox.Location = new System.Drawing.Point(113, 29);
            this.StorageVCLibLinkBox.MinimumSize = new System.Drawing.Size(505, 20);
            this.StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
            this.StorageVCLibLinkBox.Size = new System.Drawing.Size(505, 20);
            this.StorageVCLibLinkBox.TabIndex = 2;
            // 
            // SupplierVCLibLinkBox
            // 
            this.SupplierVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SupplierVCLibLinkBox.EnteredText = "";
            this.SupplierVCLibLinkBox.Location = new System.Drawing.Point(113, 55);
            this.SupplierVCLibLinkBox.MinimumSize = new System.Drawing.Size(505, 20);
            this.SupplierVCLibLinkBox.Name = "SupplierVCLibLinkBox";
            this.SupplierVCLibLinkBox.Size = new System.Drawing.Size(505, 20);
            this.SupplierVCLibLinkBox.TabIndex = 3;
            this.SupplierVCLibLinkBox.OnSelecting += new System.EventHandler(this.SupplierVCLibLinkBox_OnSelecting);
            // 
            // DateVCLibDateBox
            // 
            this.DateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DateVCLibDateBox.EditTextInShortDateFromat = true;
            this.DateVCLibDateBox.Location = new System.Drawing.Point(113, 3);
            this.DateVCLibDateBox.Name = "DateVCLibDateBox";
            this.DateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.DateVCLibDateBox.TabIndex = 0;
            // 
            // NumberDbcTextBox
            // 
            this.NumberDbcTextBox.Location = new System.Drawing.Point(328, 3);
            this.NumberDbcTextBox.Name = "NumberDbcTextBox";
            this.NumberDbcTextBox.Size = new System.Drawing.Size(259, 20);
            this.NumberDbcTextBox.TabIndex = 1;
            // 
            // StatusDbcComboBoxTbl
            // 
            this.StatusDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.StatusDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StatusDbcComboBoxTbl.ForceReadOnly = true;
            this.StatusDbcComboBoxTbl.FormattingEnabled = true;
            this.StatusDbcComboBoxTbl.Location = new System.Drawing.Point(304, 80);
            this.StatusDbcComboBoxTbl.Name = "StatusDbcComboBoxTbl";
            this.StatusDbcComboBoxTbl.Size = new System.Drawing.Size(143, 21);
            this.StatusDbcComboBoxTbl.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.ElementsDataGrid);
            this.groupBox1.Location = new System.Drawing.Point(3, 136);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(857, 168);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Элементы заявки";
            // 
            // ElementsDataGrid
            // 
            this.ElementsDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ElementsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ElementsDataGrid.Context = null;
            this.ElementsDataGrid.DataObject = null;
            this.ElementsDataGrid.ForceEditable = false;
            this.ElementsDataGrid.ForceReadOnly = false;
            this.ElementsDataGrid.Location = new System.Drawing.Point(6, 19);
            this.ElementsDataGrid.Name = "ElementsDataGrid";
            this.ElementsDataGrid.ParentControl = null;
            this.ElementsDataGrid.Size = new System.Drawing.Size(845, 143);
            this.ElementsDataGrid.StyleType = null;
            this.ElementsDataGrid.TabIndex = 16;
            this.ElementsDataGrid.OnAdd += new GEst.UI.DbcListViewCancelEventHandler(this.ElementsDataGrid_OnAdd);
            this.ElementsDataGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.ElementsDataGrid_EditingControlShowing);
            // 
            // PaymentTypeLinkBox
            // 
            this.PaymentTypeLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PaymentTypeLinkBox.EnteredText = "";
            this.PaymentTypeLinkBox.Location = new System.Drawing.Point(113, 81);
            this.PaymentTypeLinkBox.Name = "PaymentTypeLinkBox";
            this.PaymentTypeLinkBox.Size = new System.Drawing.Size(135, 20);
            this.PaymentTypeLinkBox.TabIndex = 4;
            // 
            // PaymentTypeLabel
            // 
            this.PaymentTypeLabel.AutoSize = true;
            this.PaymentTypeLabel.Location = new System.Drawing.Point(3, 84);
            this.PaymentTypeLabel.Name = "PaymentTypeLabel";
            this.PaymentTypeLabel.Size = new System.Drawing.Size(84, 13);
            this.PaymentTypeLabel.TabIndex = 53;
            this.PaymentTypeLabel.Text = "Источник фин.:";
            // 
            // SendButton
            // 
            this.SendButton.Location = new System.Drawing.Point(113, 107);
            this.SendButton.Name = "SendButton";
            this.SendButton.Size = new System.Drawing.Size(135, 23);
            this.SendButton.TabIndex = 54;
            this.SendButton.Text = "Отправить заявку";
            this.SendButton.UseVisualStyleBackColor = true;
            this.SendButton.Click += new System.EventHandler(this.SendButton_Click);
            // 
            // FillButton
            // 
            this.FillButton.Enabled = false;
            this.FillButton.Location = new System.Drawing.Point(304, 107);
            this.FillButton.Name = "FillButton";
            this.FillButton.Size = new System.Drawing.Size(143, 23);
            this.FillButton.TabIndex = 56;
            this.FillButton.Text = "Заполнить";
            this.FillButton.UseVisualStyleBackColor = true;
            this.FillButton.Click += new System.EventHandler(this.FillButton_Click);
            // 
            // IssuedGoodsDataGrid
            // 
            this.IssuedGoodsDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.IssuedGoodsDataGrid.CanAddObjects = false;
            this.IssuedGoodsDataGrid.CanDeleteObjects = false;
            this.IssuedGoodsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.IssuedGoodsDataGrid.Context = null;
            this.IssuedGoodsDataGrid.DataObject = null;
            this.IssuedGoodsDataGrid.ForceEditable = false;
            this.IssuedGoodsDataGrid.ForceReadOnly = false;
            this.IssuedGoodsDataGrid.Location = new System.Drawing.Point(5, 19);
            this.IssuedGoodsDataGrid.Name = "IssuedGoodsDataGrid";
            this.IssuedGoodsDataGrid.ParentControl = null;
            this.IssuedGoodsDataGrid.Size = new System.Drawing.Size(845, 170);
            this.IssuedGoodsDataGrid.StyleType = null;
            this.IssuedGoodsDataGrid.TabIndex = 15;
            this.IssuedGoodsDataGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.InvoiceItemDataGrid_EditingControlShowing);
            // 
            // PrintButton
            // 
            this.PrintButton.Location = new System.Drawing.Point(453, 79);
            this.PrintButton.Name = "PrintButton";
            this.PrintButton.Size = new System.Drawing.Size(96, 23);
            this.PrintButton.TabIndex = 58;
            this.PrintButton.Text = "Печать";
            this.PrintButton.UseVisualStyleBackColor = true;
            this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
            // 
            // GetNumberButton
            // 
            this.GetNumberButton.Location = new System.Drawing.Point(593, 2);
            this.GetNumberButton.Name = "GetNumberButton";
            this.GetNumberButton.Size = new System.Drawing.Size(25, 23);
            this.GetNumberButton.TabIndex = 59;
            this.GetNumberButton.Text = "№";
            this.GetNumberButton.UseVisualStyleBackColor = true;
            this.GetNumberButton.Click += new System.EventHandler(this.GetNumberButton_Click);
            // 
            // FillFromOldButton
            // 
            this.FillFromOldButton.Location = new System.Drawing.Point(624, 3);
            this.FillFromOldButton.Name = "FillFromOldButton";
            this.FillFromOldButton.Size = new System.Drawing.Size(133, 23);
            this.FillFromOldButton.TabIndex = 60;
            this.FillFromOldButton.Text = "Выбрать";
            this.FillFromOldButton.UseVisualStyleBackColor = true;
            this.FillFromOldButton.Click += new System.EventHandler(this.FillFromOldButton_Click);
            // 
            // ExectButton
            // 
            this.ExectButton.Location = new System.Drawing.Point(453, 107);
            this.ExectButton.Name = "ExectButton";
            this.ExectButton.Size = new System.Drawing.Size(96, 23);
            this.ExectButton.TabIndex = 61;
            this.ExectButton.Text = "Обработать";
            this.ExectButton.UseVisualStyleBackColor = true;
            this.ExectButton.Click += new System.EventHandler(this.ExectButton_Click);
            // 
            // RealisMedsGroupBox
            // 
            this.RealisMedsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RealisMedsGroupBox.Controls.Add(this.ItemCountTextBox);
            this.RealisMedsGroupBox.Controls.Add(this.label2);
            this.RealisMedsGroupBox.Controls.Add(this.SsccButton);
            this.RealisMedsGroupBox.Controls.Add(this.IssuedGoodsDataGrid);
            this.RealisMedsGroupBox.Controls.Add(this.SgtinButton);
            this.RealisMedsGroupBox.Controls.Add(this.label1);
            this.RealisMedsGroupBox.Controls.Add(this.ScannerCheckBox);
            this.RealisMedsGroupBox.Controls.Add(this.groupBox3);
            this.RealisMedsGroupBox.Controls.Add(this.ADDButton);
            this.RealisMedsGroupBox.Controls.Add(this.MarkTextBox);
            this.RealisMedsGroupBox.Location = new System.Drawing.Point(4, 310);
            this.RealisMedsGroupBox.Name = "RealisMedsGroupBox";
            this.RealisMedsGroupBox.Size = new System.Drawing.Size(856, 354);
            this.RealisMedsGroupBox.TabIndex = 63;
            this.RealisMedsGroupBox.TabStop = false;
            this.RealisMedsGroupBox.Text = "Отпускаемый товар";
            // 
            // ItemCountTextBox
            // 
            this.ItemCountTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ItemCountTextBox.Enabled = false;
            this.ItemCountTextBox.ForceReadOnly = true;
            this.ItemCountTextBox.Location = new System.Drawing.Point(791, 197);
            this.ItemCountTextBox.Name = "ItemCountTextBox";
            this.ItemCountTextBox.Size = new System.Drawing.Size(59, 20);
            this.ItemCountTextBox.TabIndex = 131;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(708, 200);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 130;
            this.label2.Text = "Кол-во sgtins: ";
            // 
            // SsccButton
            // 
            this.SsccButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SsccButton.Location = new System.Drawing.Point(610, 195);
            this.SsccButton.Name = "SsccButton";
            this.SsccButton.Size = new System.Drawing.Size(75, 23);
            this.SsccButton.TabIndex = 129;
            this.SsccButton.Text = "SSCC";
            this.SsccButton.UseVisualStyleBackColor = true;
            this.SsccButton.Click += new System.EventHandler(this.SsccButton_Click);
            // 
            // SgtinButton
            // 
            this.SgtinButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SgtinButton.Location = new System.Drawing.Point(529, 195);
            this.SgtinButton.Name = "SgtinButton";
            this.SgtinButton.Size = new System.Drawing.Size(75, 23);
            this.SgtinButton.TabIndex = 128;
            this.SgtinButton.Text = "Sgtin";
            this.SgtinButton.UseVisualStyleBackColor = true;
            this.SgtinButton.Click += new System.EventHandler(this.SgtinButton_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 199);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 126;
            this.label1.Text = "Код маркировки:";
            // 
            // ScannerCheckBox
            // 
            this.ScannerCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ScannerCheckBox.AutoSize = true;
            this.ScannerCheckBox.Checked = true;
            this.ScannerCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ScannerCheckBox.Location = new System.Drawing.Point(379, 199);
            this.ScannerCheckBox.Name = "ScannerCheckBox";
            this.ScannerCheckBox.Size = new System.Drawing.Size(63, 17);
            this.ScannerCheckBox.TabIndex = 127;
            this.ScannerCheckBox.TabStop = false;
            this.ScannerCheckBox.Text = "Сканер";
            this.ScannerCheckBox.UseVisualStyleBackColor = true;
            this.ScannerCheckBox.CheckedChanged += new System.EventHandler(this.ScannerCheckBox_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.MarkItemsDataGridView);
            this.groupBox3.Location = new System.Drawing.Point(5, 225);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(844, 123);
            this.groupBox3.TabIndex = 64;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Маркированный товар";
            // 
            // MarkItemsDataGridView
            // 
            this.MarkItemsDataGridView.CanAddObjects = false;
            this.MarkItemsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MarkItemsDataGridView.Context = null;
            this.MarkItemsDataGridView.DataObject = null;
            this.MarkItemsDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MarkItemsDataGridView.ForceEditable = false;
            this.MarkItemsDataGridView.ForceReadOnly = false;
            this.MarkItemsDataGridView.Location = new System.Drawing.Point(3, 16);
            this.MarkItemsDataGridView.Name = "MarkItemsDataGridView";
            this.MarkItemsDataGridView.ParentControl = null;
            this.MarkItemsDataGridView.Size = new System.Drawing.Size(838, 104);
            this.MarkItemsDataGridView.StyleType = null;
            this.MarkItemsDataGridView.TabIndex = 15;
            // 
            // ADDButton
            // 
            this.ADDButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ADDButton.Location = new System.Drawing.Point(448, 195);
            this.ADDButton.Name = "ADDButton";
            this.ADDButton.Size = new System.Drawing.Size(75, 23);
            this.ADDButton.TabIndex = 125;
            this.ADDButton.Text = "Добавить";
            this.ADDButton.UseVisualStyleBackColor = true;
            this.ADDButton.Click += new System.EventHandler(this.ADDButton_Click);
            // 
            // MarkTextBox
            // 
            this.MarkTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MarkTextBox.Location = new System.Drawing.Point(103, 197);
            this.MarkTextBox.Name = "MarkTextBox";
            this.MarkTextBox.Size = new System.Drawing.Size(270, 20);
            this.MarkTextBox.TabIndex = 124;
            this.MarkTextBox.TextChanged += new System.EventHandler(this.MarkTextBox_TextChanged);
            // 
            // MarkCodeTimer
            // 
            this.MarkCodeTimer.Interval = 500;
            this.MarkCodeTimer.Tick += new System.EventHandler(this.MarkCodeTimer_Tick);
            // 
            // StorageApplicationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RealisMedsGroupBox);
            this.Controls.Add(this.ExectButton);
            this.Controls.Add(this.FillFromOldButton);
            this.Controls.Add(this.GetNumberButton);
            this.Controls.Add(this.PrintButton);
            this.Controls.Add(this.FillButton);
            this.Controls.Add(this.SendButton);
            this.Controls.Add(this.PaymentTypeLinkBox);
            this.Controls.Add(this.PaymentTypeLabel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.StorageLabel);
            this.Controls.Add(this.StorageVCLibLinkBox);
            this.Controls.Add(this.SupplierLabel);
            this.Controls.Add(this.SupplierVCLibLinkBox);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.DateVCLibDateBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.NumberDbcTextBox);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.StatusDbcComboBoxTbl);
            this.FetchMode = GEst.UI.FetchMode.ToDetail;
            this.MinimumSize = new System.Drawing.Size(700, 542);
            this.Name = "StorageApplicationForm";
            this.Size = new System.Drawing.Size(863, 667);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ElementsDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IssuedGoodsDataGrid)).EndInit();
            this.RealisMedsGroupBox.ResumeLayout(false);
            this.RealisMedsGroupBox.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MarkItemsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label StorageLabel;
        private System.Windows.Forms.Label SupplierLabel;
        private System.Windows.Forms.Label DateLabel;
        private System.Windows.Forms.Label NumberLabel;
        private System.Windows.Forms.Label StatusLabel;
        private GEst.UI.VCLibLinkBox StorageVCLibLinkBox;
        private GEst.UI.VCLibLinkBox SupplierVCLibLinkBox;
        private GEst.UI.VCLibDateBox DateVCLibDateBox;
        private GEst.UI.DbcTextBox NumberDbcTextBox;
        private GEst.UI.DbcComboBoxTbl StatusDbcComboBoxTbl;
        private System.Windows.Forms.GroupBox groupBox1;
        private GEst.UI.VCLibLinkBox PaymentTypeLinkBox;
        private System.Windows.Forms.Label PaymentTypeLabel;
        private System.Windows.Forms.Button SendButton;
        private System.Windows.Forms.Button FillButton;
        private GEst.UI.DbcDataGridView IssuedGoodsDataGrid;
        private GEst.UI.DbcDataGridView ElementsDataGrid;
        private System.Windows.Forms.Button PrintButton;
        private System.Windows.Forms.Button GetNumberButton;
        private System.Windows.Forms.Button FillFromOldButton;
        private System.Windows.Forms.Button ExectButton;
        private System.Windows.Forms.GroupBox RealisMedsGroupBox;
        private System.Windows.Forms.GroupBox groupBox3;
        private GEst.UI.DbcDataGridView MarkItemsDataGridView;
        private System.Windows.Forms.CheckBox ScannerCheckBox;
        private System.Windows.Forms.Button ADDButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox MarkTextBox;
        private System.Windows.Forms.Button SgtinButton;
        private System.Windows.Forms.Button SsccButton;
        private System.Windows.Forms.Timer MarkCodeTimer;
        private System.Windows.Forms.Label label2;
        private GEst.UI.DbcTextBox ItemCountTextBox;
    }
}
