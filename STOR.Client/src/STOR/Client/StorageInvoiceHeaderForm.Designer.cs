namespace STOR.Client
{
	partial class StorageInvoiceHeaderForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label4 = new System.Windows.Forms.Label();
			this.PostLinkBox = new GEst.UI.VCLibLinkBox();
			this.label2 = new System.Windows.Forms.Label();
			this.StorageVCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.label1 = new System.Windows.Forms.Label();
			this.StateComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
			this.SpendButton = new System.Windows.Forms.Button();
			this.NumberLabel = new System.Windows.Forms.Label();
			this.NumberDbcTextBox = new GEst.UI.DbcTextBox();
			this.DateLabel = new System.Windows.Forms.Label();
			this.DateVCLibDateBox = new GEst.UI.VCLibDateBox();
			this.SiPreviewForm = new STOR.Client.StorageInvoicePreviewForm();
			this.GetNumberButton = new System.Windows.Forms.Button();
			this.PaymentTypeLinkBox = new GEst.UI.VCLibLinkBox();
			this.PaymentTypeLabel = new System.Windows.Forms.Label();
			this.MainTabControl = new System.Windows.Forms.TabControl();
			this.InfoTabPage = new System.Windows.Forms.TabPage();
			this.MdlpPayTypeTextBox = new VCLib.WinForms.Controls.UI.TextBox();
			this.TypeSupContrComboBox = new GEst.UI.DbcComboBoxTbl();
			this.label12 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.Contract1VCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.ContractLinkLabel = new System.Windows.Forms.LinkLabel();
			this.HelpTabPage = new System.Windows.Forms.TabPage();
			this.ScanCountTextBox = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.ExpirationDateVCLibDateBox = new System.Windows.Forms.DateTimePicker();
			this.CleanButton = new System.Windows.Forms.Button();
			this.AddCheckBox = new System.Windows.Forms.CheckBox();
			this.CheckBox = new System.Windows.Forms.CheckBox();
			this.label11 = new System.Windows.Forms.Label();
			this.PriceTextBox = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.EAN13TextBox = new GEst.UI.DbcTextBox();
			this.ScannerCheckBox = new System.Windows.Forms.CheckBox();
			this.FindButton = new System.Windows.Forms.Button();
			this.LotNumberNumBox = new System.Windows.Forms.TextBox();
			this.SerialTextBox = new System.Windows.Forms.TextBox();
			this.ContractVCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.label7 = new System.Windows.Forms.Label();
			this.MarkTextBox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.ExpirationDateLabel = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.ElementsLinkBox = new GEst.UI.LinkBox();
			this.MarkDocTabPage = new System.Windows.Forms.TabPage();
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
			this.DeleteErrorMessageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RVTabPage = new System.Windows.Forms.TabPage();
			this.RVListView = new GEst.UI.VCLibListView();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.RvMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.RVSendStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.GetRvStatusStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RVCancelStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RvOpenMdlpStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RVMdlpTiketStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MarkButton = new System.Windows.Forms.Button();
			this.BarCodeTimer = new System.Windows.Forms.Timer(this.components);
			this.label10 = new System.Windows.Forms.Label();
			this.SchemaLinkBox = new GEst.UI.VCLibLinkBox();
			this.IncomMarkButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.RefusalButton = new System.Windows.Forms.Button();
			this.RVCheckBox = new System.Windows.Forms.CheckBox();
			this.DopPanel = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
			this.MainTabControl.SuspendLayout();
			this.InfoTabPage.SuspendLayout();
			this.HelpTabPage.SuspendLayout();
			this.MarkDocTabPage.SuspendLayout();
			this.MarkContextMenuStrip.SuspendLayout();
			this.RVTabPage.SuspendLayout();
			this.RvMenuStrip.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(35, 13);
			this.label4.TabIndex = 38;
			this.label4.Text = "МОЛ:";
			// 
			// PostLinkBox
			// 
			this.PostLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PostLinkBox.EnteredText = "";
			this.PostLinkBox.ForceReadOnly = true;
			this.PostLinkBox.Location = new System.Drawing.Point(95, 85);
			this.PostLinkBox.Name = "PostLinkBox";
			this.PostLinkBox.Size = new System.Drawing.Size(607, 20);
			this.PostLinkBox.TabIndex = 6;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 116);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(41, 13);
			this.label2.TabIndex = 34;
			this.label2.Text = "Склад:";
			// 
			// StorageVCLibLinkBox
			// 
			this.StorageVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.StorageVCLibLinkBox.EnteredText = "";
			this.StorageVCLibLinkBox.ForceReadOnly = true;
			this.StorageVCLibLinkBox.Location = new System.Drawing.Point(95, 112);
			this.StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
			this.StorageVCLibLinkBox.Size = new System.Drawing.Size(607, 20);
			this.StorageVCLibLinkBox.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 13);
			this.label1.TabIndex = 32;
			this.label1.Text = "Состояние:";
			// 
			// StateComboBoxTbl
			// 
			this.StateComboBoxTbl.ChoiceAttributeMode = true;
			this.StateComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StateComboBoxTbl.ForceReadOnly = true;
			this.StateComboBoxTbl.FormattingEnabled = true;
			this.StateComboBoxTbl.Location = new System.Drawing.Point(95, 6);
			this.StateComboBoxTbl.Name = "StateComboBoxTbl";
			this.StateComboBoxTbl.Size = new System.Drawing.Size(129, 21);
			this.StateComboBoxTbl.TabIndex = 2;
			// 
			// SpendButton
			// 
			this.SpendButton.Location = new System.Drawing.Point(627, 6);
			this.SpendButton.Name = "SpendButton";
			this.SpendButton.Size = new System.Drawing.Size(75, 47);
			this.SpendButton.TabIndex = 8;
			this.SpendButton.Text = "Провести накладную";
			this.SpendButton.UseVisualStyleBackColor = true;
			this.SpendButton.Click += new System.EventHandler(this.SpendButton_Click);
			// 
			// NumberLabel
			// 
			this.NumberLabel.AutoSize = true;
			this.NumberLabel.Location = new System.Drawing.Point(420, 9);
			this.NumberLabel.Name = "NumberLabel";
			this.NumberLabel.Size = new System.Drawing.Size(44, 13);
			this.NumberLabel.TabIndex = 26;
			this.NumberLabel.Text = "Номер:";
			// 
			// NumberDbcTextBox
			// 
			this.NumberDbcTextBox.Location = new System.Drawing.Point(470, 6);
			this.NumberDbcTextBox.Name = "NumberDbcTextBox";
			this.NumberDbcTextBox.Size = new System.Drawing.Size(117, 20);
			this.NumberDbcTextBox.TabIndex = 1;
			// 
			// DateLabel
			// 
			this.DateLabel.AutoSize = true;
			this.DateLabel.Location = new System.Drawing.Point(230, 9);
			this.DateLabel.Name = "DateLabel";
			this.DateLabel.Size = new System.Drawing.Size(36, 13);
			this.DateLabel.TabIndex = 29;
			this.DateLabel.Text = "Дата:";
			// 
			// DateVCLibDateBox
			// 
			this.DateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.DateVCLibDateBox.EditTextInShortDateFromat = true;
			this.DateVCLibDateBox.Location = new System.Drawing.Point(272, 6);
			this.DateVCLibDateBox.Name = "DateVCLibDateBox";
			this.DateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
			this.DateVCLibDateBox.TabIndex = 0;
			this.DateVCLibDateBox.OnEdited += new System.EventHandler(this.DateVCLibDateBox_OnEdited);
			// 
			// SiPreviewForm
			// 
			this.SiPreviewForm.DisplayAttributes = null;
			this.SiPreviewForm.DisplayFormat = null;
			this.SiPreviewForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SiPreviewForm.InModalState = false;
			this.SiPreviewForm.IsolationLevel = System.Data.IsolationLevel.Unspecified;
			this.SiPreviewForm.Location = new System.Drawing.Point(0, 234);
			this.SiPreviewForm.MinimumSize = new System.Drawing.Size(722, 395);
			this.SiPreviewForm.Name = "SiPreviewForm";
			this.SiPreviewForm.ShowErrorsForm = true;
			this.SiPreviewForm.Size = new System.Drawing.Size(722, 402);
			this.SiPreviewForm.TabIndex = 1;
			// 
			// GetNumberButton
			// 
			this.GetNumberButton.Location = new System.Drawing.Point(593, 6);
			this.GetNumberButton.Name = "GetNumberButton";
			this.GetNumberButton.Size = new System.Drawing.Size(28, 20);
			this.GetNumberButton.TabIndex = 43;
			this.GetNumberButton.TabStop = false;
			this.GetNumberButton.Text = "№";
			this.GetNumberButton.UseVisualStyleBackColor = true;
			this.GetNumberButton.Click += new System.EventHandler(this.GetNumberButton_Click);
			// 
			// PaymentTypeLinkBox
			// 
			this.PaymentTypeLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PaymentTypeLinkBox.EnteredText = "";
			this.PaymentTypeLinkBox.Location = new System.Drawing.Point(95, 33);
			this.PaymentTypeLinkBox.Name = "PaymentTypeLinkBox";
			this.PaymentTypeLinkBox.Size = new System.Drawing.Size(297, 20);
			this.PaymentTypeLinkBox.TabIndex = 3;
			this.PaymentTypeLinkBox.OnEdited += new System.EventHandler(this.PaymentTypeLinkBox_OnEdited);
			this.PaymentTypeLinkBox.OnSelecting += new System.EventHandler(this.PaymentTypeLinkBox_OnSelecting);
			// 
			// PaymentTypeLabel
			// 
			this.PaymentTypeLabel.AutoSize = true;
			this.PaymentTypeLabel.Location = new System.Drawing.Point(6, 36);
			this.PaymentTypeLabel.Name = "PaymentTypeLabel";
			this.PaymentTypeLabel.Size = new System.Drawing.Size(84, 13);
			this.PaymentTypeLabel.TabIndex = 51;
			this.PaymentTypeLabel.Text = "Источник фин.:";
			// 
			// MainTabControl
			// 
			this.MainTabControl.Controls.Add(this.InfoTabPage);
			this.MainTabControl.Controls.Add(this.HelpTabPage);
			this.MainTabControl.Controls.Add(this.MarkDocTabPage);
			this.MainTabControl.Controls.Add(this.RVTabPage);
			this.MainTabControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.MainTabControl.Location = new System.Drawing.Point(0, 0);
			this.MainTabControl.Name = "MainTabControl";
			this.MainTabControl.SelectedIndex = 0;
			this.MainTabControl.Size = new System.Drawing.Size(722, 161);
			this.MainTabControl.TabIndex = 0;
			this.MainTabControl.SelectedIndexChanged += new System.EventHandler(this.MainTabControl_SelectedIndexChanged);
			// 
			// InfoTabPage
			// 
			this.InfoTabPage.Controls.Add(this.MdlpPayTypeTextBox);
			this.InfoTabPage.Controls.Add(this.TypeSupContrComboBox);
			this.InfoTabPage.Controls.Add(this.label12);
			this.InfoTabPage.Controls.Add(this.label3);
			this.InfoTabPage.Controls.Add(this.Contract1VCLibLinkBox);
			this.InfoTabPage.Controls.Add(this.DateVCLibDateBox);
			this.InfoTabPage.Controls.Add(this.PaymentTypeLinkBox);
			this.InfoTabPage.Controls.Add(this.DateLabel);
			this.InfoTabPage.Controls.Add(this.PaymentTypeLabel);
			this.InfoTabPage.Controls.Add(this.ContractLinkLabel);
			this.InfoTabPage.Controls.Add(this.NumberDbcTextBox);
			this.InfoTabPage.Controls.Add(this.GetNumberButton);
			this.InfoTabPage.Controls.Add(this.NumberLabel);
			this.InfoTabPage.Controls.Add(this.SpendButton);
			this.InfoTabPage.Controls.Add(this.label4);
			this.InfoTabPage.Controls.Add(this.StateComboBoxTbl);
			this.InfoTabPage.Controls.Add(this.PostLinkBox);
			this.InfoTabPage.Controls.Add(this.label1);
			this.InfoTabPage.Controls.Add(this.label2);
			this.InfoTabPage.Controls.Add(this.StorageVCLibLinkBox);
			this.InfoTabPage.Location = new System.Drawing.Point(4, 22);
			this.InfoTabPage.Name = "InfoTabPage";
			this.InfoTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.InfoTabPage.Size = new System.Drawing.Size(714, 135);
			this.InfoTabPage.TabIndex = 0;
			this.InfoTabPage.Text = "Основная информация";
			this.InfoTabPage.UseVisualStyleBackColor = true;
			// 
			// MdlpPayTypeTextBox
			// 
			this.MdlpPayTypeTextBox.Enabled = false;
			this.MdlpPayTypeTextBox.Location = new System.Drawing.Point(470, 33);
			this.MdlpPayTypeTextBox.Name = "MdlpPayTypeTextBox";
			this.MdlpPayTypeTextBox.ReadOnly = true;
			this.MdlpPayTypeTextBox.Size = new System.Drawing.Size(151, 20);
			this.MdlpPayTypeTextBox.TabIndex = 56;
			this.MdlpPayTypeTextBox.WatermarkText = null;
			// 
			// TypeSupContrComboBox
			// 
			this.TypeSupContrComboBox.ChoiceAttributeMode = true;
			this.TypeSupContrComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.TypeSupContrComboBox.ForceReadOnly = true;
			this.TypeSupContrComboBox.FormattingEnabled = true;
			this.TypeSupContrComboBox.Location = new System.Drawing.Point(470, 59);
			this.TypeSupContrComboBox.Name = "TypeSupContrComboBox";
			this.TypeSupContrComboBox.Size = new System.Drawing.Size(232, 21);
			this.TypeSupContrComboBox.TabIndex = 55;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(419, 62);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(45, 13);
			this.label12.TabIndex = 54;
			this.label12.Text = "Тип ГК:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(398, 36);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(66, 13);
			this.label3.TabIndex = 52;
			this.label3.Text = "ИФ МДЛП:";
			// 
			// Contract1VCLibLinkBox
			// 
			this.Contract1VCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Contract1VCLibLinkBox.EnteredText = "";
			this.Contract1VCLibLinkBox.Location = new System.Drawing.Point(95, 59);
			this.Contract1VCLibLinkBox.Name = "Contract1VCLibLinkBox";
			this.Contract1VCLibLinkBox.Size = new System.Drawing.Size(297, 20);
			this.Contract1VCLibLinkBox.TabIndex = 5;
			this.Contract1VCLibLinkBox.OnEdited += new System.EventHandler(this.ContractVCLibLinkBox_OnEdited);
			this.Contract1VCLibLinkBox.OnSelecting += new System.EventHandler(this.ContractVCLibLinkBox_OnSelecting);
			// 
			// ContractLinkLabel
			// 
			this.ContractLinkLabel.AutoSize = true;
			this.ContractLinkLabel.Location = new System.Drawing.Point(6, 62);
			this.ContractLinkLabel.Name = "ContractLinkLabel";
			this.ContractLinkLabel.Size = new System.Drawing.Size(80, 13);
			this.ContractLinkLabel.TabIndex = 4;
			this.ContractLinkLabel.TabStop = true;
			this.ContractLinkLabel.Text = "Гос. контракт:";
			this.ContractLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ContractLinkLabel_LinkClicked);
			// 
			// HelpTabPage
			// 
			this.HelpTabPage.Controls.Add(this.ScanCountTextBox);
			this.HelpTabPage.Controls.Add(this.label13);
			this.HelpTabPage.Controls.Add(this.ExpirationDateVCLibDateBox);
			this.HelpTabPage.Controls.Add(this.CleanButton);
			this.HelpTabPage.Controls.Add(this.AddCheckBox);
			this.HelpTabPage.Controls.Add(this.CheckBox);
			this.HelpTabPage.Controls.Add(this.label11);
			this.HelpTabPage.Controls.Add(this.PriceTextBox);
			this.HelpTabPage.Controls.Add(this.label9);
			this.HelpTabPage.Controls.Add(this.label8);
			this.HelpTabPage.Controls.Add(this.EAN13TextBox);
			this.HelpTabPage.Controls.Add(this.ScannerCheckBox);
			this.HelpTabPage.Controls.Add(this.FindButton);
			this.HelpTabPage.Controls.Add(this.LotNumberNumBox);
			this.HelpTabPage.Controls.Add(this.SerialTextBox);
			this.HelpTabPage.Controls.Add(this.ContractVCLibLinkBox);
			this.HelpTabPage.Controls.Add(this.label7);
			this.HelpTabPage.Controls.Add(this.MarkTextBox);
			this.HelpTabPage.Controls.Add(this.label6);
			this.HelpTabPage.Controls.Add(this.ExpirationDateLabel);
			this.HelpTabPage.Controls.Add(this.label5);
			this.HelpTabPage.Controls.Add(this.ElementsLinkBox);
			this.HelpTabPage.Location = new System.Drawing.Point(4, 22);
			this.HelpTabPage.Name = "HelpTabPage";
			this.HelpTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.HelpTabPage.Size = new System.Drawing.Size(714, 135);
			this.HelpTabPage.TabIndex = 1;
			this.HelpTabPage.Text = "Предзаполнение";
			this.HelpTabPage.UseVisualStyleBackColor = true;
			// 
			// ScanCountTextBox
			// 
			this.ScanCountTextBox.Enabled = false;
			this.ScanCountTextBox.Location = new System.Drawing.Point(608, 84);
			this.ScanCountTextBox.Name = "ScanCountTextBox";
			this.ScanCountTextBox.Size = new System.Drawing.Size(94, 20);
			this.ScanCountTextBox.TabIndex = 125;
			this.ScanCountTextBox.Text = "0";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(513, 87);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(89, 13);
			this.label13.TabIndex = 126;
			this.label13.Text = "Отсканировано:";
			// 
			// ExpirationDateVCLibDateBox
			// 
			this.ExpirationDateVCLibDateBox.Checked = false;
			this.ExpirationDateVCLibDateBox.Enabled = false;
			this.ExpirationDateVCLibDateBox.Location = new System.Drawing.Point(370, 58);
			this.ExpirationDateVCLibDateBox.Name = "ExpirationDateVCLibDateBox";
			this.ExpirationDateVCLibDateBox.ShowCheckBox = true;
			this.ExpirationDateVCLibDateBox.Size = new System.Drawing.Size(164, 20);
			this.ExpirationDateVCLibDateBox.TabIndex = 124;
			// 
			// CleanButton
			// 
			this.CleanButton.Location = new System.Drawing.Point(607, 4);
			this.CleanButton.Name = "CleanButton";
			this.CleanButton.Size = new System.Drawing.Size(95, 23);
			this.CleanButton.TabIndex = 123;
			this.CleanButton.Text = "Очистить";
			this.CleanButton.UseVisualStyleBackColor = true;
			this.CleanButton.Click += new System.EventHandler(this.CleanButton_Click);
			// 
			// AddCheckBox
			// 
			this.AddCheckBox.AutoSize = true;
			this.AddCheckBox.Location = new System.Drawing.Point(205, 84);
			this.AddCheckBox.Name = "AddCheckBox";
			this.AddCheckBox.Size = new System.Drawing.Size(76, 17);
			this.AddCheckBox.TabIndex = 121;
			this.AddCheckBox.Text = "Добавить";
			this.AddCheckBox.UseVisualStyleBackColor = true;
			this.AddCheckBox.CheckedChanged += new System.EventHandler(this.AddCheckBox_CheckedChanged);
			// 
			// CheckBox
			// 
			this.CheckBox.AutoSize = true;
			this.CheckBox.Location = new System.Drawing.Point(123, 84);
			this.CheckBox.Name = "CheckBox";
			this.CheckBox.Size = new System.Drawing.Size(76, 17);
			this.CheckBox.TabIndex = 122;
			this.CheckBox.TabStop = false;
			this.CheckBox.Text = "Проверка";
			this.CheckBox.UseVisualStyleBackColor = true;
			this.CheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(9, 9);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(80, 13);
			this.label11.TabIndex = 120;
			this.label11.Text = "Гос. контракт:";
			// 
			// PriceTextBox
			// 
			this.PriceTextBox.Enabled = false;
			this.PriceTextBox.Location = new System.Drawing.Point(608, 58);
			this.PriceTextBox.Name = "PriceTextBox";
			this.PriceTextBox.Size = new System.Drawing.Size(94, 20);
			this.PriceTextBox.TabIndex = 7;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(566, 61);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(36, 13);
			this.label9.TabIndex = 119;
			this.label9.Text = "Цена:";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(540, 35);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(62, 13);
			this.label8.TabIndex = 117;
			this.label8.Text = "Штрих-код:";
			// 
			// EAN13TextBox
			// 
			this.EAN13TextBox.Enabled = false;
			this.EAN13TextBox.ForceReadOnly = true;
			this.EAN13TextBox.Location = new System.Drawing.Point(608, 32);
			this.EAN13TextBox.Name = "EAN13TextBox";
			this.EAN13TextBox.Size = new System.Drawing.Size(94, 20);
			this.EAN13TextBox.TabIndex = 3;
			this.EAN13TextBox.TabStop = false;
			// 
			// ScannerCheckBox
			// 
			this.ScannerCheckBox.AutoSize = true;
			this.ScannerCheckBox.Checked = true;
			this.ScannerCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ScannerCheckBox.Location = new System.Drawing.Point(625, 110);
			this.ScannerCheckBox.Name = "ScannerCheckBox";
			this.ScannerCheckBox.Size = new System.Drawing.Size(63, 17);
			this.ScannerCheckBox.TabIndex = 10;
			this.ScannerCheckBox.TabStop = false;
			this.ScannerCheckBox.Text = "Сканер";
			this.ScannerCheckBox.UseVisualStyleBackColor = true;
			this.ScannerCheckBox.CheckedChanged += new System.EventHandler(this.ScannerCheckBox_CheckedChanged);
			// 
			// FindButton
			// 
			this.FindButton.Enabled = false;
			this.FindButton.Location = new System.Drawing.Point(540, 106);
			this.FindButton.Name = "FindButton";
			this.FindButton.Size = new System.Drawing.Size(79, 23);
			this.FindButton.TabIndex = 9;
			this.FindButton.Text = "Поиск";
			this.FindButton.UseVisualStyleBackColor = true;
			this.FindButton.Click += new System.EventHandler(this.FindButton_Click);
			// 
			// LotNumberNumBox
			// 
			this.LotNumberNumBox.Enabled = false;
			this.LotNumberNumBox.Location = new System.Drawing.Point(123, 58);
			this.LotNumberNumBox.Name = "LotNumberNumBox";
			this.LotNumberNumBox.Size = new System.Drawing.Size(40, 20);
			this.LotNumberNumBox.TabIndex = 4;
			// 
			// SerialTextBox
			// 
			this.SerialTextBox.Enabled = false;
			this.SerialTextBox.Location = new System.Drawing.Point(169, 58);
			this.SerialTextBox.Name = "SerialTextBox";
			this.SerialTextBox.Size = new System.Drawing.Size(105, 20);
			this.SerialTextBox.TabIndex = 5;
			// 
			// ContractVCLibLinkBox
			// 
			this.ContractVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ContractVCLibLinkBox.EnteredText = "";
			this.ContractVCLibLinkBox.ForceReadOnly = true;
			this.ContractVCLibLinkBox.Location = new System.Drawing.Point(123, 6);
			this.ContractVCLibLinkBox.Name = "ContractVCLibLinkBox";
			this.ContractVCLibLinkBox.Size = new System.Drawing.Size(411, 20);
			this.ContractVCLibLinkBox.TabIndex = 1;
			this.ContractVCLibLinkBox.OnEdited += new System.EventHandler(this.ContractVCLibLinkBox_OnEdited);
			this.ContractVCLibLinkBox.OnSelecting += new System.EventHandler(this.ContractVCLibLinkBox_OnSelecting);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(9, 110);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(94, 13);
			this.label7.TabIndex = 110;
			this.label7.Text = "Код маркировки:";
			// 
			// MarkTextBox
			// 
			this.MarkTextBox.Location = new System.Drawing.Point(123, 107);
			this.MarkTextBox.Name = "MarkTextBox";
			this.MarkTextBox.Size = new System.Drawing.Size(411, 20);
			this.MarkTextBox.TabIndex = 8;
			this.MarkTextBox.TextChanged += new System.EventHandler(this.MarkTextBox_TextChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(9, 61);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 13);
			this.label6.TabIndex = 112;
			this.label6.Text = "Номер/Серия:";
			// 
			// ExpirationDateLabel
			// 
			this.ExpirationDateLabel.AutoSize = true;
			this.ExpirationDateLabel.Location = new System.Drawing.Point(280, 61);
			this.ExpirationDateLabel.Name = "ExpirationDateLabel";
			this.ExpirationDateLabel.Size = new System.Drawing.Size(84, 13);
			this.ExpirationDateLabel.TabIndex = 113;
			this.ExpirationDateLabel.Text = "Срок годности:";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(9, 34);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(109, 13);
			this.label5.TabIndex = 107;
			this.label5.Text = "Элемент контракта:";
			// 
			// ElementsLinkBox
			// 
			this.ElementsLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ElementsLinkBox.ForceReadOnly = true;
			this.ElementsLinkBox.Location = new System.Drawing.Point(123, 32);
			this.ElementsLinkBox.Name = "ElementsLinkBox";
			this.ElementsLinkBox.Size = new System.Drawing.Size(411, 20);
			this.ElementsLinkBox.TabIndex = 2;
			this.ElementsLinkBox.OnSelecting += new System.EventHandler(this.ElementsLinkBox_OnSelecting);
			this.ElementsLinkBox.OnEdited += new System.EventHandler(this.ElementsLinkBox_OnEdited);
			// 
			// MarkDocTabPage
			// 
			this.MarkDocTabPage.Controls.Add(this.MarkDocsListView);
			this.MarkDocTabPage.Location = new System.Drawing.Point(4, 22);
			this.MarkDocTabPage.Name = "MarkDocTabPage";
			this.MarkDocTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.MarkDocTabPage.Size = new System.Drawing.Size(714, 135);
			this.MarkDocTabPage.TabIndex = 2;
			this.MarkDocTabPage.Text = "МДЛП документы";
			this.MarkDocTabPage.UseVisualStyleBackColor = true;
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
			this.MarkDocsListView.HeaderImages = null;
			this.MarkDocsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.MarkDocsListView.HideSelection = false;
			this.MarkDocsListView.Location = new System.Drawing.Point(3, 3);
			this.MarkDocsListView.MultiSelect = false;
			this.MarkDocsListView.Name = "MarkDocsListView";
			this.MarkDocsListView.OwnerDraw = true;
			this.MarkDocsListView.SelectedObject = null;
			this.MarkDocsListView.ShowItemToolTips = true;
			this.MarkDocsListView.Size = new System.Drawing.Size(708, 129);
			this.MarkDocsListView.StyleType = null;
			this.MarkDocsListView.TabIndex = 1;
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
			this.GetTiketToolStripMenuItem,
			this.DeleteErrorMessageMenuItem});
			this.MarkContextMenuStrip.Name = "MarkContextMenuStrip";
			this.MarkContextMenuStrip.Size = new System.Drawing.Size(275, 92);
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
			// DeleteErrorMessageMenuItem
			// 
			this.DeleteErrorMessageMenuItem.Name = "DeleteErrorMessageMenuItem";
			this.DeleteErrorMessageMenuItem.Size = new System.Drawing.Size(274, 22);
			this.DeleteErrorMessageMenuItem.Text = "Удалить";
			this.DeleteErrorMessageMenuItem.Click += new System.EventHandler(this.DeleteErrorMessageMenuItem_Click);
			// 
			// RVTabPage
			// 
			this.RVTabPage.Controls.Add(this.RVListView);
			this.RVTabPage.Location = new System.Drawing.Point(4, 22);
			this.RVTabPage.Name = "RVTabPage";
			this.RVTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.RVTabPage.Size = new System.Drawing.Size(714, 135);
			this.RVTabPage.TabIndex = 3;
			this.RVTabPage.Text = "РВ документы";
			this.RVTabPage.UseVisualStyleBackColor = true;
			// 
			// RVListView
			// 
			this.RVListView.BackColor = System.Drawing.SystemColors.Info;
			this.RVListView.CanAddObjects = false;
			this.RVListView.CanDeleteObjects = false;
			this.RVListView.CanOpenObjects = false;
			this.RVListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader8,
			this.columnHeader9,
			this.columnHeader11});
			this.RVListView.ContextMenuStrip = this.RvMenuStrip;
			this.RVListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RVListView.FocusColor = System.Drawing.SystemColors.Info;
			this.RVListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.RVListView.FullRowSelect = true;
			this.RVListView.GridLines = true;
			this.RVListView.HeaderImages = null;
			this.RVListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.RVListView.HideSelection = false;
			this.RVListView.Location = new System.Drawing.Point(3, 3);
			this.RVListView.MultiSelect = false;
			this.RVListView.Name = "RVListView";
			this.RVListView.OwnerDraw = true;
			this.RVListView.SelectedObject = null;
			this.RVListView.ShowItemToolTips = true;
			this.RVListView.Size = new System.Drawing.Size(708, 129);
			this.RVListView.StyleType = null;
			this.RVListView.TabIndex = 2;
			this.RVListView.UseCompatibleStateImageBehavior = false;
			this.RVListView.View = System.Windows.Forms.View.Details;
			this.RVListView.ViewFilter = null;
			this.RVListView.ItemActivate += new System.EventHandler(this.RVListView_ItemActivate);
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Дата создания";
			this.columnHeader8.Width = 113;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Дата отправки";
			this.columnHeader9.Width = 117;
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "Статус";
			this.columnHeader11.Width = 463;
			// 
			// RvMenuStrip
			// 
			this.RvMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.RVSendStripMenuItem,
			this.GetRvStatusStripMenuItem,
			this.RVCancelStripMenuItem,
			this.RvOpenMdlpStripMenuItem,
			this.RVMdlpTiketStripMenuItem});
			this.RvMenuStrip.Name = "MarkContextMenuStrip";
			this.RvMenuStrip.Size = new System.Drawing.Size(301, 114);
			// 
			// RVSendStripMenuItem
			// 
			this.RVSendStripMenuItem.Name = "RVSendStripMenuItem";
			this.RVSendStripMenuItem.Size = new System.Drawing.Size(300, 22);
			this.RVSendStripMenuItem.Text = "Отправить";
			this.RVSendStripMenuItem.Click += new System.EventHandler(this.RVSendStripMenuItem_Click);
			// 
			// GetRvStatusStripMenuItem
			// 
			this.GetRvStatusStripMenuItem.Name = "GetRvStatusStripMenuItem";
			this.GetRvStatusStripMenuItem.Size = new System.Drawing.Size(300, 22);
			this.GetRvStatusStripMenuItem.Text = "Запросить статус";
			this.GetRvStatusStripMenuItem.Click += new System.EventHandler(this.GetRvStatusStripMenuItem_Click);
			// 
			// RVCancelStripMenuItem
			// 
			this.RVCancelStripMenuItem.Name = "RVCancelStripMenuItem";
			this.RVCancelStripMenuItem.Size = new System.Drawing.Size(300, 22);
			this.RVCancelStripMenuItem.Text = "Отменить";
			this.RVCancelStripMenuItem.Click += new System.EventHandler(this.RVCancelStripMenuItem_Click);
			// 
			// RvOpenMdlpStripMenuItem
			// 
			this.RvOpenMdlpStripMenuItem.Name = "RvOpenMdlpStripMenuItem";
			this.RvOpenMdlpStripMenuItem.Size = new System.Drawing.Size(300, 22);
			this.RvOpenMdlpStripMenuItem.Text = "Открыть документ из МДЛП";
			this.RvOpenMdlpStripMenuItem.Click += new System.EventHandler(this.RvOpenMdlpStripMenuItem_Click);
			// 
			// RVMdlpTiketStripMenuItem
			// 
			this.RVMdlpTiketStripMenuItem.Name = "RVMdlpTiketStripMenuItem";
			this.RVMdlpTiketStripMenuItem.Size = new System.Drawing.Size(300, 22);
			this.RVMdlpTiketStripMenuItem.Text = "Открыть квитанцию документа из МДЛП";
			this.RVMdlpTiketStripMenuItem.Click += new System.EventHandler(this.RVMdlpTiketStripMenuItem_Click);
			// 
			// MarkButton
			// 
			this.MarkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.MarkButton.Location = new System.Drawing.Point(59, 29);
			this.MarkButton.Name = "MarkButton";
			this.MarkButton.Size = new System.Drawing.Size(197, 23);
			this.MarkButton.TabIndex = 10;
			this.MarkButton.Text = "Подписать и отправить в МДЛП";
			this.MarkButton.UseVisualStyleBackColor = true;
			this.MarkButton.Click += new System.EventHandler(this.MarkButton_Click);
			// 
			// BarCodeTimer
			// 
			this.BarCodeTimer.Interval = 500;
			this.BarCodeTimer.Tick += new System.EventHandler(this.BarCodeTimer_Tick);
			// 
			// label10
			// 
			this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(8, 6);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(42, 13);
			this.label10.TabIndex = 36;
			this.label10.Text = "Схема:";
			// 
			// SchemaLinkBox
			// 
			this.SchemaLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.SchemaLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.SchemaLinkBox.EnteredText = "";
			this.SchemaLinkBox.ForceReadOnly = true;
			this.SchemaLinkBox.Location = new System.Drawing.Point(59, 3);
			this.SchemaLinkBox.Name = "SchemaLinkBox";
			this.SchemaLinkBox.Size = new System.Drawing.Size(660, 20);
			this.SchemaLinkBox.TabIndex = 35;
			this.SchemaLinkBox.OnEdited += new System.EventHandler(this.SchemaLinkBox_OnEdited);
			this.SchemaLinkBox.OnSelecting += new System.EventHandler(this.SchemaLinkBox_OnSelecting);
			// 
			// IncomMarkButton
			// 
			this.IncomMarkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.IncomMarkButton.Location = new System.Drawing.Point(407, 29);
			this.IncomMarkButton.Name = "IncomMarkButton";
			this.IncomMarkButton.Size = new System.Drawing.Size(204, 23);
			this.IncomMarkButton.TabIndex = 37;
			this.IncomMarkButton.Text = "Запросить документ из МДЛП";
			this.IncomMarkButton.UseVisualStyleBackColor = true;
			this.IncomMarkButton.Click += new System.EventHandler(this.IncomMarkButton_Click);
			// 
			// CancelButton
			// 
			this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CancelButton.Location = new System.Drawing.Point(262, 29);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(135, 23);
			this.CancelButton.TabIndex = 38;
			this.CancelButton.Text = "Отменить действие";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// RefusalButton
			// 
			this.RefusalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.RefusalButton.Location = new System.Drawing.Point(617, 29);
			this.RefusalButton.Name = "RefusalButton";
			this.RefusalButton.Size = new System.Drawing.Size(102, 23);
			this.RefusalButton.TabIndex = 39;
			this.RefusalButton.Text = "Отказ";
			this.RefusalButton.UseVisualStyleBackColor = true;
			this.RefusalButton.Click += new System.EventHandler(this.RefusalButton_Click);
			// 
			// RVCheckBox
			// 
			this.RVCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.RVCheckBox.AutoSize = true;
			this.RVCheckBox.Location = new System.Drawing.Point(10, 33);
			this.RVCheckBox.Name = "RVCheckBox";
			this.RVCheckBox.Size = new System.Drawing.Size(40, 17);
			this.RVCheckBox.TabIndex = 40;
			this.RVCheckBox.Text = "РВ";
			this.RVCheckBox.UseVisualStyleBackColor = true;
			this.RVCheckBox.CheckedChanged += new System.EventHandler(this.RVCheckBox_CheckedChanged);
			// 
			// DopPanel
			// 
			this.DopPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.DopPanel.Location = new System.Drawing.Point(0, 161);
			this.DopPanel.MaximumSize = new System.Drawing.Size(722, 73);
			this.DopPanel.MinimumSize = new System.Drawing.Size(722, 73);
			this.DopPanel.Name = "DopPanel";
			this.DopPanel.Size = new System.Drawing.Size(722, 73);
			this.DopPanel.TabIndex = 41;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.SchemaLinkBox);
			this.panel2.Controls.Add(this.RVCheckBox);
			this.panel2.Controls.Add(this.MarkButton);
			this.panel2.Controls.Add(this.RefusalButton);
			this.panel2.Controls.Add(this.label10);
			this.panel2.Controls.Add(this.CancelButton);
			this.panel2.Controls.Add(this.IncomMarkButton);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 636);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(722, 60);
			this.panel2.TabIndex = 42;
			// 
			// StorageInvoiceHeaderForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.SiPreviewForm);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.DopPanel);
			this.Controls.Add(this.MainTabControl);
			this.FetchMode = default(GEst.UI.FetchMode);
			this.MinimumSize = new System.Drawing.Size(722, 696);
			this.Name = "StorageInvoiceHeaderForm";
			this.Size = new System.Drawing.Size(722, 696);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
			this.MainTabControl.ResumeLayout(false);
			this.InfoTabPage.ResumeLayout(false);
			this.InfoTabPage.PerformLayout();
			this.HelpTabPage.ResumeLayout(false);
			this.HelpTabPage.PerformLayout();
			this.MarkDocTabPage.ResumeLayout(false);
			this.MarkContextMenuStrip.ResumeLayout(false);
			this.RVTabPage.ResumeLayout(false);
			this.RvMenuStrip.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label NumberLabel;
		private System.Windows.Forms.Label DateLabel;
		private System.Windows.Forms.Button GetNumberButton;
		private System.Windows.Forms.Label PaymentTypeLabel;
		protected GEst.UI.VCLibLinkBox PaymentTypeLinkBox;
		protected GEst.UI.VCLibLinkBox PostLinkBox;
		protected GEst.UI.DbcComboBoxTbl StateComboBoxTbl;
		protected GEst.UI.DbcTextBox NumberDbcTextBox;
		protected GEst.UI.VCLibDateBox DateVCLibDateBox;
		protected StorageInvoicePreviewForm SiPreviewForm;
		protected System.Windows.Forms.Button SpendButton;
		private System.Windows.Forms.TabControl MainTabControl;
		private System.Windows.Forms.TabPage InfoTabPage;
		private System.Windows.Forms.TabPage HelpTabPage;
		private System.Windows.Forms.Label label5;
		private GEst.UI.LinkBox ElementsLinkBox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label ExpirationDateLabel;
		private System.Windows.Forms.LinkLabel ContractLinkLabel;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox MarkTextBox;
		private GEst.UI.VCLibLinkBox ContractVCLibLinkBox;
		private System.Windows.Forms.TextBox SerialTextBox;
		private System.Windows.Forms.TextBox LotNumberNumBox;
		private System.Windows.Forms.Button FindButton;
		private System.Windows.Forms.CheckBox ScannerCheckBox;
		private System.Windows.Forms.Timer BarCodeTimer;
		private System.Windows.Forms.Label label8;
		private GEst.UI.DbcTextBox EAN13TextBox;
		private System.Windows.Forms.TextBox PriceTextBox;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button MarkButton;
		private System.Windows.Forms.Label label10;
		private GEst.UI.VCLibLinkBox Contract1VCLibLinkBox;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button IncomMarkButton;
		protected GEst.UI.VCLibLinkBox SchemaLinkBox;
		private System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Button RefusalButton;
		private System.Windows.Forms.TabPage MarkDocTabPage;
		private System.Windows.Forms.CheckBox AddCheckBox;
		private System.Windows.Forms.ContextMenuStrip MarkContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem OpenDocToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem GetStatusToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem GetTiketToolStripMenuItem;
		private System.Windows.Forms.Button CleanButton;
		private System.Windows.Forms.DateTimePicker ExpirationDateVCLibDateBox;
		protected System.Windows.Forms.CheckBox CheckBox;
		internal GEst.UI.VCLibListView MarkDocsListView;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.ColumnHeader ColumnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private GEst.UI.VCLibLinkBox StorageVCLibLinkBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label12;
		private GEst.UI.DbcComboBoxTbl TypeSupContrComboBox;
		private System.Windows.Forms.TextBox ScanCountTextBox;
		private System.Windows.Forms.Label label13;
		private VCLib.WinForms.Controls.UI.TextBox MdlpPayTypeTextBox;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		public System.Windows.Forms.CheckBox RVCheckBox;
		private System.Windows.Forms.TabPage RVTabPage;
		internal GEst.UI.VCLibListView RVListView;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.ContextMenuStrip RvMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem RVSendStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem GetRvStatusStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem RVCancelStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem RvOpenMdlpStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem RVMdlpTiketStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem DeleteErrorMessageMenuItem;
		private System.Windows.Forms.Panel DopPanel;
		private System.Windows.Forms.Panel panel2;
	}
}
