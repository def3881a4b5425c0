namespace STOR.Client
{
    partial class GroupedInvoiceItemForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupedInvoiceItemForm));
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.AbrDbcLinkBox = new GEst.UI.VCLibLinkBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SerialTextBox = new GEst.UI.DbcTextBox();
            this.AmountSTORNumBox = new GEst.UI.STORNumBox();
            this.PriceSTORNumBox = new GEst.UI.STORNumBox();
            this.SumSTORNumBox = new GEst.UI.STORNumBox();
            this.ContractVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.ProductFormLinkBox = new GEst.UI.VCLibLinkBox();
            this.AmountLabel = new System.Windows.Forms.Label();
            this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.NomenclLabel = new System.Windows.Forms.Label();
            this.SumLabel = new System.Windows.Forms.Label();
            this.MeasurementsLabel = new System.Windows.Forms.Label();
            this.DoseviewBox = new GEst.UI.DbcTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ExpirationDateLabel = new System.Windows.Forms.Label();
            this.ExpirationDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.CommetTextBox = new GEst.UI.DbcTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.MainTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainTabControl
            // 
            this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainTabControl.Controls.Add(this.tabPage1);
            this.MainTabControl.Controls.Add(this.tabPage2);
            this.MainTabControl.Location = new System.Drawing.Point(3, 3);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(452, 263);
            this.MainTabControl.TabIndex = 1;
            this.MainTabControl.TabStop = false;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.AbrDbcLinkBox);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.SerialTextBox);
            this.tabPage1.Controls.Add(this.AmountSTORNumBox);
            this.tabPage1.Controls.Add(this.PriceSTORNumBox);
            this.tabPage1.Controls.Add(this.SumSTORNumBox);
            this.tabPage1.Controls.Add(this.ContractVCLibLinkBox);
            this.tabPage1.Controls.Add(this.ProductFormLinkBox);
            this.tabPage1.Controls.Add(this.AmountLabel);
            this.tabPage1.Controls.Add(this.BillOfGoodsVCLibLinkBox);
            this.tabPage1.Controls.Add(this.PriceLabel);
            this.tabPage1.Controls.Add(this.NomenclLabel);
            this.tabPage1.Controls.Add(this.SumLabel);
            this.tabPage1.Controls.Add(this.MeasurementsLabel);
            this.tabPage1.Controls.Add(this.DoseviewBox);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.ExpirationDateLabel);
            this.tabPage1.Controls.Add(this.ExpirationDateVCLibDateBox);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(444, 237);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Общие данные";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // AbrDbcLinkBox
            // 
            this.AbrDbcLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AbrDbcLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AbrDbcLinkBox.EnteredText = "";
            this.AbrDbcLinkBox.ForceReadOnly = true;
            this.AbrDbcLinkBox.Location = new System.Drawing.Point(122, 6);
            this.AbrDbcLinkBox.Name = "AbrDbcLinkBox";
            this.AbrDbcLinkBox.Size = new System.Drawing.Size(312, 20);
            this.AbrDbcLinkBox.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 103;
            this.label3.Text = "Гос. контракт:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 103;
            this.label2.Text = "Ист. финанс.:";
            // 
            // SerialTextBox
            // 
            this.SerialTextBox.Location = new System.Drawing.Point(122, 110);
            this.SerialTextBox.Name = "SerialTextBox";
            this.SerialTextBox.Size = new System.Drawing.Size(119, 20);
            this.SerialTextBox.TabIndex = 9;
            // 
            // AmountSTORNumBox
            // 
            this.AmountSTORNumBox.Editing = false;
            this.AmountSTORNumBox.Location = new System.Drawing.Point(122, 162);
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
            this.AmountSTORNumBox.Size = new System.Drawing.Size(119, 20);
            this.AmountSTORNumBox.TabIndex = 11;
            // 
            // PriceSTORNumBox
            // 
            this.PriceSTORNumBox.Editing = false;
            this.PriceSTORNumBox.ForceReadOnly = true;
            this.PriceSTORNumBox.Location = new System.Drawing.Point(122, 188);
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
            this.PriceSTORNumBox.Size = new System.Drawing.Size(119, 20);
            this.PriceSTORNumBox.TabIndex = 13;
            // 
            // SumSTORNumBox
            // 
            this.SumSTORNumBox.Editing = false;
            this.SumSTORNumBox.ForceReadOnly = true;
            this.SumSTORNumBox.Location = new System.Drawing.Point(122, 214);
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
            this.SumSTORNumBox.Size = new System.Drawing.Size(119, 20);
            this.SumSTORNumBox.TabIndex = 15;
            // 
            // ContractVCLibLinkBox
            // 
            this.ContractVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ContractVCLibLinkBox.EnteredText = "";
            this.ContractVCLibLinkBox.Location = new System.Drawing.Point(122, 32);
            this.ContractVCLibLinkBox.Name = "ContractVCLibLinkBox";
            this.ContractVCLibLinkBox.Size = new System.Drawing.Size(312, 20);
            this.ContractVCLibLinkBox.TabIndex = 4;
            // 
            // ProductFormLinkBox
            // 
            this.ProductFormLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ProductFormLinkBox.EnteredText = "";
            this.ProductFormLinkBox.ForceReadOnly = true;
            this.ProductFormLinkBox.Location = new System.Drawing.Point(249, 162);
            this.ProductFormLinkBox.Name = "ProductFormLinkBox";
            this.ProductFormLinkBox.Size = new System.Drawing.Size(185, 20);
            this.ProductFormLinkBox.TabIndex = 12;
            // 
            // AmountLabel
            // 
            this.AmountLabel.AutoSize = true;
            this.AmountLabel.Location = new System.Drawing.Point(8, 165);
            this.AmountLabel.Name = "AmountLabel";
            this.AmountLabel.Size = new System.Drawing.Size(69, 13);
            this.AmountLabel.TabIndex = 6;
            this.AmountLabel.Text = "Количество:";
            // 
            // BillOfGoodsVCLibLinkBox
            // 
            this.BillOfGoodsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.BillOfGoodsVCLibLinkBox.EnteredText = "";
            this.BillOfGoodsVCLibLinkBox.ForceEditable = true;
            this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(122, 58);
            this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
            this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(313, 20);
            this.BillOfGoodsVCLibLinkBox.TabIndex = 6;
            // 
            // PriceLabel
            // 
            this.PriceLabel.AutoSize = true;
            this.PriceLabel.Location = new System.Drawing.Point(8, 191);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(36, 13);
            this.PriceLabel.TabIndex = 22;
            this.PriceLabel.Text = "Цена:";
            // 
            // NomenclLabel
            // 
            this.NomenclLabel.AutoSize = true;
            this.NomenclLabel.Location = new System.Drawing.Point(8, 61);
            this.NomenclLabel.Name = "NomenclLabel";
            this.NomenclLabel.Size = new System.Drawing.Size(84, 13);
            this.NomenclLabel.TabIndex = 2;
            this.NomenclLabel.Text = "Номенклатура:";
            // 
            // SumLabel
            // 
            this.SumLabel.AutoSize = true;
            this.SumLabel.Location = new System.Drawing.Point(8, 217);
            this.SumLabel.Name = "SumLabel";
            this.SumLabel.Size = new System.Drawing.Size(44, 13);
            this.SumLabel.TabIndex = 24;
            this.SumLabel.Text = "Сумма:";
            // 
            // MeasurementsLabel
            // 
            this.MeasurementsLabel.AutoSize = true;
            this.MeasurementsLabel.Location = new System.Drawing.Point(8, 87);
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
            this.DoseviewBox.Location = new System.Drawing.Point(122, 84);
            this.DoseviewBox.Name = "DoseviewBox";
            this.DoseviewBox.Size = new System.Drawing.Size(312, 20);
            this.DoseviewBox.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 113);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 17;
            this.label1.Text = "Номер/Серия:";
            // 
            // ExpirationDateLabel
            // 
            this.ExpirationDateLabel.AutoSize = true;
            this.ExpirationDateLabel.Location = new System.Drawing.Point(8, 139);
            this.ExpirationDateLabel.Name = "ExpirationDateLabel";
            this.ExpirationDateLabel.Size = new System.Drawing.Size(84, 13);
            this.ExpirationDateLabel.TabIndex = 28;
            this.ExpirationDateLabel.Text = "Срок годности:";
            // 
            // ExpirationDateVCLibDateBox
            // 
            this.ExpirationDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ExpirationDateVCLibDateBox.EditTextInShortDateFromat = true;
            this.ExpirationDateVCLibDateBox.Location = new System.Drawing.Point(122, 136);
            this.ExpirationDateVCLibDateBox.Name = "ExpirationDateVCLibDateBox";
            this.ExpirationDateVCLibDateBox.Size = new System.Drawing.Size(119, 20);
            this.ExpirationDateVCLibDateBox.TabIndex = 10;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.CommetTextBox);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(444, 237);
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
            this.CommetTextBox.Size = new System.Drawing.Size(438, 231);
            this.CommetTextBox.TabIndex = 2;
            // 
            // GroupedInvoiceItemForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainTabControl);
            this.FetchMode = GEst.UI.FetchMode.ExtendedBase;
            this.MaximumSize = new System.Drawing.Size(458, 269);
            this.MinimumSize = new System.Drawing.Size(458, 269);
            this.Name = "GroupedInvoiceItemForm";
            this.Size = new System.Drawing.Size(458, 269);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.MainTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private GEst.UI.VCLibLinkBox AbrDbcLinkBox;
        private System.Windows.Forms.Label label2;
        private GEst.UI.DbcTextBox SerialTextBox;
        private GEst.UI.STORNumBox AmountSTORNumBox;
        private GEst.UI.STORNumBox PriceSTORNumBox;
        private GEst.UI.STORNumBox SumSTORNumBox;
        private GEst.UI.VCLibLinkBox ContractVCLibLinkBox;
        private GEst.UI.VCLibLinkBox ProductFormLinkBox;
        private System.Windows.Forms.Label AmountLabel;
        private GEst.UI.VCLibLinkBox BillOfGoodsVCLibLinkBox;
        private System.Windows.Forms.Label PriceLabel;
        private System.Windows.Forms.Label NomenclLabel;
        private System.Windows.Forms.Label SumLabel;
        private System.Windows.Forms.Label MeasurementsLabel;
        private GEst.UI.DbcTextBox DoseviewBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label ExpirationDateLabel;
        private GEst.UI.VCLibDateBox ExpirationDateVCLibDateBox;
        private System.Windows.Forms.TabPage tabPage2;
        private GEst.UI.DbcTextBox CommetTextBox;
        private System.Windows.Forms.Label label3;
    }
}
