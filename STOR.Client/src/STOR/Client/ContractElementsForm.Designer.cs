using PHARM.Entities;
using GEst.Common;
using GEst.UI;
using GEst.Expression;
using System.Windows.Forms;
using STOR.Entities;

namespace STOR.Client
{
    public partial class ContractElementsForm
    {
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SupplierContractLabel = new System.Windows.Forms.Label();
            this.AmountLabel = new System.Windows.Forms.Label();
            this.BillOfGoodsLabel = new System.Windows.Forms.Label();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.SupplierContractVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.AmountSTORNumBox = new GEst.UI.STORNumBox();
            this.PackageTypeVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.PriceSTORNumBox = new GEst.UI.STORNumBox();
            this.SumSTORNumBox = new GEst.UI.STORNumBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LotNumBox = new GEst.UI.STORNumBox();
            this.AbrDbcLinkBox = new GEst.UI.VCLibLinkBox();
            this.label2 = new System.Windows.Forms.Label();
            this.VATLabel = new System.Windows.Forms.Label();
            this.VATDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.label4 = new System.Windows.Forms.Label();
            this.OrdinalNumberNumBox = new GEst.UI.STORNumBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // SupplierContractLabel
            // 
            this.SupplierContractLabel.AutoSize = true;
            this.SupplierContractLabel.Location = new System.Drawing.Point(3, 6);
            this.SupplierContractLabel.Name = "SupplierContractLabel";
            this.SupplierContractLabel.Size = new System.Drawing.Size(133, 13);
            this.SupplierContractLabel.TabIndex = 0;
            this.SupplierContractLabel.Text = "Договор от поставщика:";
            // 
            // AmountLabel
            // 
            this.AmountLabel.AutoSize = true;
            this.AmountLabel.Location = new System.Drawing.Point(3, 84);
            this.AmountLabel.Name = "AmountLabel";
            this.AmountLabel.Size = new System.Drawing.Size(69, 13);
            this.AmountLabel.TabIndex = 2;
            this.AmountLabel.Text = "Количество:";
            // 
            // BillOfGoodsLabel
            // 
            this.BillOfGoodsLabel.AutoSize = true;
            this.BillOfGoodsLabel.Location = new System.Drawing.Point(3, 58);
            this.BillOfGoodsLabel.Name = "BillOfGoodsLabel";
            this.BillOfGoodsLabel.Size = new System.Drawing.Size(128, 13);
            this.BillOfGoodsLabel.TabIndex = 6;
            this.BillOfGoodsLabel.Text = "Номенклатура товаров:";
            // 
            // PriceLabel
            // 
            this.PriceLabel.AutoSize = true;
            this.PriceLabel.Location = new System.Drawing.Point(3, 110);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(36, 13);
            this.PriceLabel.TabIndex = 8;
            this.PriceLabel.Text = "Цена:";
            // 
            // SupplierContractVCLibLinkBox
            // 
            this.SupplierContractVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SupplierContractVCLibLinkBox.EnteredText = "";
            this.SupplierContractVCLibLinkBox.ForceReadOnly = true;
            this.SupplierContractVCLibLinkBox.Location = new System.Drawing.Point(142, 3);
            this.SupplierContractVCLibLinkBox.Name = "SupplierContractVCLibLinkBox";
            this.SupplierContractVCLibLinkBox.Size = new System.Drawing.Size(400, 20);
            this.SupplierContractVCLibLinkBox.TabIndex = 0;
            // 
            // AmountSTORNumBox
            // 
            this.AmountSTORNumBox.Editing = false;
            this.AmountSTORNumBox.Location = new System.Drawing.Point(142, 81);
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
            this.AmountSTORNumBox.Size = new System.Drawing.Size(73, 20);
            this.AmountSTORNumBox.TabIndex = 3;
            this.AmountSTORNumBox.OnEdited += new System.EventHandler(this.PriceSTORNumBox_OnEdited);
            this.AmountSTORNumBox.Enter += new System.EventHandler(this.AmountSTORNumBox_Enter);
            // 
            // PackageTypeVCLibLinkBox
            // 
            this.PackageTypeVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PackageTypeVCLibLinkBox.EnteredText = "";
            this.PackageTypeVCLibLinkBox.ForceReadOnly = true;
            this.PackageTypeVCLibLinkBox.Location = new System.Drawing.Point(221, 81);
            this.PackageTypeVCLibLinkBox.Name = "PackageTypeVCLibLinkBox";
            this.PackageTypeVCLibLinkBox.Size = new System.Drawing.Size(321, 20);
            this.PackageTypeVCLibLinkBox.TabIndex = 4;
            // 
            // BillOfGoodsVCLibLinkBox
            // 
            this.BillOfGoodsVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BillOfGoodsVCLibLinkBox.EnteredText = "";
            this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(142, 55);
            this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
            this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(400, 20);
            this.BillOfGoodsVCLibLinkBox.TabIndex = 2;
            this.BillOfGoodsVCLibLinkBox.OnEdited += new System.EventHandler(this.BillOfGoodsVCLibLinkBox_OnEdited);
            // 
            // PriceSTORNumBox
            // 
            this.PriceSTORNumBox.Editing = false;
            this.PriceSTORNumBox.Location = new System.Drawing.Point(142, 107);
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
            this.PriceSTORNumBox.Size = new System.Drawing.Size(73, 20);
            this.PriceSTORNumBox.TabIndex = 5;
            this.PriceSTORNumBox.OnEdited += new System.EventHandler(this.PriceSTORNumBox_OnEdited);
            // 
            // SumSTORNumBox
            // 
            this.SumSTORNumBox.Editing = false;
            this.SumSTORNumBox.ForceReadOnly = true;
            this.SumSTORNumBox.Location = new System.Drawing.Point(221, 107);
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
            this.SumSTORNumBox.Size = new System.Drawing.Size(145, 20);
            this.SumSTORNumBox.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 136);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Номер лота:";
            // 
            // LotNumBox
            // 
            this.LotNumBox.Editing = false;
            this.LotNumBox.ForceReadOnly = true;
            this.LotNumBox.Location = new System.Drawing.Point(142, 133);
            this.LotNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.LotNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.LotNumBox.Name = "LotNumBox";
            this.LotNumBox.Size = new System.Drawing.Size(224, 20);
            this.LotNumBox.TabIndex = 8;
            // 
            // AbrDbcLinkBox
            // 
            this.AbrDbcLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AbrDbcLinkBox.EnteredText = "";
            this.AbrDbcLinkBox.Location = new System.Drawing.Point(142, 29);
            this.AbrDbcLinkBox.Name = "AbrDbcLinkBox";
            this.AbrDbcLinkBox.Size = new System.Drawing.Size(224, 20);
            this.AbrDbcLinkBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 60;
            this.label2.Text = "Ист. финанс.:";
            // 
            // VATLabel
            // 
            this.VATLabel.AutoSize = true;
            this.VATLabel.Location = new System.Drawing.Point(382, 109);
            this.VATLabel.Name = "VATLabel";
            this.VATLabel.Size = new System.Drawing.Size(34, 13);
            this.VATLabel.TabIndex = 62;
            this.VATLabel.Text = "НДС:";
            // 
            // VATDbcComboBoxTbl
            // 
            this.VATDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.VATDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VATDbcComboBoxTbl.FormattingEnabled = true;
            this.VATDbcComboBoxTbl.Location = new System.Drawing.Point(422, 106);
            this.VATDbcComboBoxTbl.Name = "VATDbcComboBoxTbl";
            this.VATDbcComboBoxTbl.Size = new System.Drawing.Size(120, 21);
            this.VATDbcComboBoxTbl.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 162);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(109, 13);
            this.label4.TabIndex = 63;
            this.label4.Text = "Порядковый номер:";
            // 
            // OrdinalNumberNumBox
            // 
            this.OrdinalNumberNumBox.Editing = false;
            this.OrdinalNumberNumBox.Location = new System.Drawing.Point(142, 159);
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
            this.OrdinalNumberNumBox.Size = new System.Drawing.Size(73, 20);
            this.OrdinalNumberNumBox.TabIndex = 64;
            // 
            // ContractElementsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.OrdinalNumberNumBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.VATLabel);
            this.Controls.Add(this.VATDbcComboBoxTbl);
            this.Controls.Add(this.AbrDbcLinkBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LotNumBox);
            this.Controls.Add(this.SupplierContractLabel);
            this.Controls.Add(this.SupplierContractVCLibLinkBox);
            this.Controls.Add(this.AmountLabel);
            this.Controls.Add(this.AmountSTORNumBox);
            this.Controls.Add(this.PackageTypeVCLibLinkBox);
            this.Controls.Add(this.BillOfGoodsLabel);
            this.Controls.Add(this.BillOfGoodsVCLibLinkBox);
            this.Controls.Add(this.PriceLabel);
            this.Controls.Add(this.PriceSTORNumBox);
            this.Controls.Add(this.SumSTORNumBox);
            this.FetchMode = GEst.UI.FetchMode.PreferAlwaysNew;
            this.FormSaveBehaviour = GEst.UI.SaveBehaviour.SaveOnExit;
            this.MaximumSize = new System.Drawing.Size(545, 183);
            this.MinimumSize = new System.Drawing.Size(545, 183);
            this.Name = "ContractElementsForm";
            this.Size = new System.Drawing.Size(545, 183);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private GEst.UI.VCLibLinkBox SupplierContractVCLibLinkBox;
        private STORNumBox AmountSTORNumBox;
        private GEst.UI.VCLibLinkBox PackageTypeVCLibLinkBox;
        private GEst.UI.VCLibLinkBox BillOfGoodsVCLibLinkBox;
        private STORNumBox PriceSTORNumBox;
        private STORNumBox SumSTORNumBox;
        private System.Windows.Forms.Label SupplierContractLabel;
        private System.Windows.Forms.Label AmountLabel;
        private System.Windows.Forms.Label BillOfGoodsLabel;
        private System.Windows.Forms.Label PriceLabel;
        private System.Windows.Forms.Label label1;
        private STORNumBox LotNumBox;
        private GEst.UI.VCLibLinkBox AbrDbcLinkBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label VATLabel;
        private DbcComboBoxTbl VATDbcComboBoxTbl;
        private System.Windows.Forms.Label label4;
        private STORNumBox OrdinalNumberNumBox;

    }
}
