namespace STOR.Client
{
	partial class DefectStorageInvoiceForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.label4 = new System.Windows.Forms.Label();
            this.PostLinkBox = new GEst.UI.VCLibLinkBox();
            this.label2 = new System.Windows.Forms.Label();
            this.StorageVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.NumberDbcTextBox = new GEst.UI.DbcTextBox();
            this.DateLabel = new System.Windows.Forms.Label();
            this.DateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.PreparatListView = new GEst.UI.VCLibListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.InvoiceWriteOffBetweenStorageLinkBox = new GEst.UI.VCLibLinkBox();
            this.label3 = new System.Windows.Forms.Label();
            this.StorageFromLabel = new System.Windows.Forms.Label();
            this.ConsumerVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.ReasonLabel = new System.Windows.Forms.Label();
            this.ReasonDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.PaymentTypeLinkBox = new GEst.UI.VCLibLinkBox();
            this.PaymentTypeLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 59);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 38;
            this.label4.Text = "МОЛ";
            // 
            // PostLinkBox
            // 
            this.PostLinkBox.EnteredText = "";
            this.PostLinkBox.ForceReadOnly = true;
            this.PostLinkBox.Location = new System.Drawing.Point(93, 56);
            this.PostLinkBox.Name = "PostLinkBox";
            this.PostLinkBox.Size = new System.Drawing.Size(454, 20);
            this.PostLinkBox.TabIndex = 37;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 34;
            this.label2.Text = "Склад:";
            // 
            // StorageVCLibLinkBox
            // 
            this.StorageVCLibLinkBox.EnteredText = "";
            this.StorageVCLibLinkBox.ForceReadOnly = true;
            this.StorageVCLibLinkBox.Location = new System.Drawing.Point(93, 83);
            this.StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
            this.StorageVCLibLinkBox.Size = new System.Drawing.Size(454, 20);
            this.StorageVCLibLinkBox.TabIndex = 30;
            // 
            // NumberLabel
            // 
            this.NumberLabel.AutoSize = true;
            this.NumberLabel.Location = new System.Drawing.Point(219, 6);
            this.NumberLabel.Name = "NumberLabel";
            this.NumberLabel.Size = new System.Drawing.Size(44, 13);
            this.NumberLabel.TabIndex = 26;
            this.NumberLabel.Text = "Номер:";
            // 
            // NumberDbcTextBox
            // 
            this.NumberDbcTextBox.ForceReadOnly = true;
            this.NumberDbcTextBox.Location = new System.Drawing.Point(269, 3);
            this.NumberDbcTextBox.Name = "NumberDbcTextBox";
            this.NumberDbcTextBox.Size = new System.Drawing.Size(135, 20);
            this.NumberDbcTextBox.TabIndex = 28;
            // 
            // DateLabel
            // 
            this.DateLabel.AutoSize = true;
            this.DateLabel.Location = new System.Drawing.Point(3, 6);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(36, 13);
            this.DateLabel.TabIndex = 29;
            this.DateLabel.Text = "Дата:";
            // 
            // DateVCLibDateBox
            // 
            this.DateVCLibDateBox.EditTextInShortDateFromat = true;
            this.DateVCLibDateBox.ForceReadOnly = true;
            this.DateVCLibDateBox.Location = new System.Drawing.Point(93, 3);
            this.DateVCLibDateBox.Name = "DateVCLibDateBox";
            this.DateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.DateVCLibDateBox.TabIndex = 27;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(3, 109);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(544, 189);
            this.tabControl1.TabIndex = 42;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.PreparatListView);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(536, 163);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Препараты";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // PreparatListView
            // 
            this.PreparatListView.BackColor = System.Drawing.SystemColors.Info;
            this.PreparatListView.CanAddObjects = false;
            this.PreparatListView.CanDeleteObjects = false;
            this.PreparatListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader1,
            this.columnHeader4,
            this.columnHeader2,
            this.columnHeader5});
            this.PreparatListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreparatListView.FocusColor = System.Drawing.SystemColors.Info;
            this.PreparatListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.PreparatListView.FullRowSelect = true;
            this.PreparatListView.GridLines = true;
            this.PreparatListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.PreparatListView.HideSelection = false;
            this.PreparatListView.Location = new System.Drawing.Point(3, 3);
            this.PreparatListView.MultiSelect = false;
            this.PreparatListView.Name = "PreparatListView";
            this.PreparatListView.SelectedObject = null;
            this.PreparatListView.ShowItemToolTips = true;
            this.PreparatListView.Size = new System.Drawing.Size(530, 157);
            this.PreparatListView.StyleType = null;
            this.PreparatListView.TabIndex = 1;
            this.PreparatListView.UseCompatibleStateImageBehavior = false;
            this.PreparatListView.View = System.Windows.Forms.View.Details;
            this.PreparatListView.ViewFilter = null;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Наименование";
            this.columnHeader3.Width = 282;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Ед.изм.";
            this.columnHeader1.Width = 65;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Кол-во";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Серия";
            this.columnHeader2.Width = 52;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Партия";
            // 
            // InvoiceWriteOffBetweenStorageLinkBox
            // 
            this.InvoiceWriteOffBetweenStorageLinkBox.EnteredText = "";
            this.InvoiceWriteOffBetweenStorageLinkBox.ForceReadOnly = true;
            this.InvoiceWriteOffBetweenStorageLinkBox.Location = new System.Drawing.Point(92, 304);
            this.InvoiceWriteOffBetweenStorageLinkBox.Name = "InvoiceWriteOffBetweenStorageLinkBox";
            this.InvoiceWriteOffBetweenStorageLinkBox.Size = new System.Drawing.Size(455, 20);
            this.InvoiceWriteOffBetweenStorageLinkBox.TabIndex = 43;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 307);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 13);
            this.label3.TabIndex = 44;
            this.label3.Text = "Накладная:";
            // 
            // StorageFromLabel
            // 
            this.StorageFromLabel.AutoSize = true;
            this.StorageFromLabel.Location = new System.Drawing.Point(6, 333);
            this.StorageFromLabel.Name = "StorageFromLabel";
            this.StorageFromLabel.Size = new System.Drawing.Size(70, 13);
            this.StorageFromLabel.TabIndex = 45;
            this.StorageFromLabel.Text = "Склад(куда):";
            // 
            // ConsumerVCLibLinkBox
            // 
            this.ConsumerVCLibLinkBox.EnteredText = "";
            this.ConsumerVCLibLinkBox.ForceReadOnly = true;
            this.ConsumerVCLibLinkBox.Location = new System.Drawing.Point(92, 330);
            this.ConsumerVCLibLinkBox.Name = "ConsumerVCLibLinkBox";
            this.ConsumerVCLibLinkBox.Size = new System.Drawing.Size(455, 20);
            this.ConsumerVCLibLinkBox.TabIndex = 46;
            // 
            // ReasonLabel
            // 
            this.ReasonLabel.AutoSize = true;
            this.ReasonLabel.Location = new System.Drawing.Point(6, 358);
            this.ReasonLabel.Name = "ReasonLabel";
            this.ReasonLabel.Size = new System.Drawing.Size(53, 13);
            this.ReasonLabel.TabIndex = 47;
            this.ReasonLabel.Text = "Причина:";
            // 
            // ReasonDbcComboBoxTbl
            // 
            this.ReasonDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.ReasonDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ReasonDbcComboBoxTbl.ForceReadOnly = true;
            this.ReasonDbcComboBoxTbl.FormattingEnabled = true;
            this.ReasonDbcComboBoxTbl.Location = new System.Drawing.Point(92, 355);
            this.ReasonDbcComboBoxTbl.Name = "ReasonDbcComboBoxTbl";
            this.ReasonDbcComboBoxTbl.Size = new System.Drawing.Size(170, 21);
            this.ReasonDbcComboBoxTbl.TabIndex = 48;
            // 
            // PaymentTypeLinkBox
            // 
            this.PaymentTypeLinkBox.EnteredText = "";
            this.PaymentTypeLinkBox.ForceReadOnly = true;
            this.PaymentTypeLinkBox.Location = new System.Drawing.Point(93, 29);
            this.PaymentTypeLinkBox.Name = "PaymentTypeLinkBox";
            this.PaymentTypeLinkBox.Size = new System.Drawing.Size(120, 20);
            this.PaymentTypeLinkBox.TabIndex = 50;
            // 
            // PaymentTypeLabel
            // 
            this.PaymentTypeLabel.AutoSize = true;
            this.PaymentTypeLabel.Location = new System.Drawing.Point(3, 31);
            this.PaymentTypeLabel.Name = "PaymentTypeLabel";
            this.PaymentTypeLabel.Size = new System.Drawing.Size(84, 13);
            this.PaymentTypeLabel.TabIndex = 49;
            this.PaymentTypeLabel.Text = "Источник фин.:";
            // 
            // DefectStorageInvoiceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PaymentTypeLinkBox);
            this.Controls.Add(this.PaymentTypeLabel);
            this.Controls.Add(this.ReasonLabel);
            this.Controls.Add(this.ReasonDbcComboBoxTbl);
            this.Controls.Add(this.StorageFromLabel);
            this.Controls.Add(this.ConsumerVCLibLinkBox);
            this.Controls.Add(this.InvoiceWriteOffBetweenStorageLinkBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.PostLinkBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.StorageVCLibLinkBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.NumberDbcTextBox);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.DateVCLibDateBox);
            this.FetchMode = GEst.UI.FetchMode.Auto;
            this.FormSaveBehaviour = GEst.UI.SaveBehaviour.Auto;
            this.MaximumSize = new System.Drawing.Size(550, 381);
            this.MinimumSize = new System.Drawing.Size(550, 381);
            this.Name = "DefectStorageInvoiceForm";
            this.Size = new System.Drawing.Size(550, 381);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion

        private System.Windows.Forms.Label label4;
        private GEst.UI.VCLibLinkBox PostLinkBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label NumberLabel;
        private GEst.UI.DbcTextBox NumberDbcTextBox;
        private System.Windows.Forms.Label DateLabel;
        private GEst.UI.VCLibDateBox DateVCLibDateBox;
        protected GEst.UI.VCLibLinkBox StorageVCLibLinkBox;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        protected GEst.UI.VCLibListView PreparatListView;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private GEst.UI.VCLibLinkBox InvoiceWriteOffBetweenStorageLinkBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label StorageFromLabel;
        private GEst.UI.VCLibLinkBox ConsumerVCLibLinkBox;
        private System.Windows.Forms.Label ReasonLabel;
        private GEst.UI.DbcComboBoxTbl ReasonDbcComboBoxTbl;
        private GEst.UI.VCLibLinkBox PaymentTypeLinkBox;
        private System.Windows.Forms.Label PaymentTypeLabel;

    }
}
