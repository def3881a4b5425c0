namespace STOR.Client
{
    partial class PaymentForm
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
            this.CostLabel = new System.Windows.Forms.Label();
            this.PaymentNumberLabel = new System.Windows.Forms.Label();
            this.ContractTypeLabel = new System.Windows.Forms.Label();
            this.CashCostLabel = new System.Windows.Forms.Label();
            this.PaymentNumberSTORNumBox = new GEst.UI.STORNumBox();
            this.StateDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.ContractTypeDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.CardMoneyNumBox = new GEst.UI.STORNumBox();
            this.MakePaymentButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.PayCardButton = new GEst.UI.GlassButton();
            this.PayCashButton = new GEst.UI.GlassButton();
            this.MixPayButton = new GEst.UI.GlassButton();
            this.SumLabel = new GEst.UI.DbcLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.CashCostSTORNumBox = new GEst.UI.STORNumBox();
            this.HideCashMoneyNumBox = new GEst.UI.STORNumBox();
            this.label3 = new System.Windows.Forms.Label();
            this.kkmTextBox = new GEst.UI.DbcTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // CostLabel
            // 
            this.CostLabel.AutoSize = true;
            this.CostLabel.Location = new System.Drawing.Point(9, 70);
            this.CostLabel.Name = "CostLabel";
            this.CostLabel.Size = new System.Drawing.Size(117, 13);
            this.CostLabel.TabIndex = 2;
            this.CostLabel.Text = "Сумма к оплате(руб.):";
            // 
            // PaymentNumberLabel
            // 
            this.PaymentNumberLabel.AutoSize = true;
            this.PaymentNumberLabel.Location = new System.Drawing.Point(219, 6);
            this.PaymentNumberLabel.Name = "PaymentNumberLabel";
            this.PaymentNumberLabel.Size = new System.Drawing.Size(44, 13);
            this.PaymentNumberLabel.TabIndex = 4;
            this.PaymentNumberLabel.Text = "Номер:";
            // 
            // ContractTypeLabel
            // 
            this.ContractTypeLabel.AutoSize = true;
            this.ContractTypeLabel.Location = new System.Drawing.Point(10, 6);
            this.ContractTypeLabel.Name = "ContractTypeLabel";
            this.ContractTypeLabel.Size = new System.Drawing.Size(29, 13);
            this.ContractTypeLabel.TabIndex = 8;
            this.ContractTypeLabel.Text = "Тип:";
            // 
            // CashCostLabel
            // 
            this.CashCostLabel.AutoSize = true;
            this.CashCostLabel.Location = new System.Drawing.Point(10, 147);
            this.CashCostLabel.Name = "CashCostLabel";
            this.CashCostLabel.Size = new System.Drawing.Size(125, 13);
            this.CashCostLabel.TabIndex = 12;
            this.CashCostLabel.Text = "Платежная карта(руб.):";
            // 
            // PaymentNumberSTORNumBox
            // 
            this.PaymentNumberSTORNumBox.Editing = false;
            this.PaymentNumberSTORNumBox.ForceReadOnly = true;
            this.PaymentNumberSTORNumBox.Location = new System.Drawing.Point(269, 3);
            this.PaymentNumberSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.PaymentNumberSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.PaymentNumberSTORNumBox.Name = "PaymentNumberSTORNumBox";
            this.PaymentNumberSTORNumBox.Size = new System.Drawing.Size(93, 20);
            this.PaymentNumberSTORNumBox.TabIndex = 5;
            // 
            // StateDbcComboBoxTbl
            // 
            this.StateDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.StateDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StateDbcComboBoxTbl.ForceReadOnly = true;
            this.StateDbcComboBoxTbl.FormattingEnabled = true;
            this.StateDbcComboBoxTbl.Location = new System.Drawing.Point(418, 3);
            this.StateDbcComboBoxTbl.Name = "StateDbcComboBoxTbl";
            this.StateDbcComboBoxTbl.Size = new System.Drawing.Size(146, 21);
            this.StateDbcComboBoxTbl.TabIndex = 7;
            // 
            // ContractTypeDbcComboBoxTbl
            // 
            this.ContractTypeDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.ContractTypeDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ContractTypeDbcComboBoxTbl.ForceReadOnly = true;
            this.ContractTypeDbcComboBoxTbl.FormattingEnabled = true;
            this.ContractTypeDbcComboBoxTbl.Location = new System.Drawing.Point(57, 3);
            this.ContractTypeDbcComboBoxTbl.Name = "ContractTypeDbcComboBoxTbl";
            this.ContractTypeDbcComboBoxTbl.Size = new System.Drawing.Size(156, 21);
            this.ContractTypeDbcComboBoxTbl.TabIndex = 9;
            // 
            // CardMoneyNumBox
            // 
            this.CardMoneyNumBox.Editing = false;
            this.CardMoneyNumBox.ForceReadOnly = true;
            this.CardMoneyNumBox.Location = new System.Drawing.Point(474, 144);
            this.CardMoneyNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.CardMoneyNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.CardMoneyNumBox.Name = "CardMoneyNumBox";
            this.CardMoneyNumBox.Size = new System.Drawing.Size(90, 20);
            this.CardMoneyNumBox.TabIndex = 13;
            // 
            // MakePaymentButton
            // 
            this.MakePaymentButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MakePaymentButton.Location = new System.Drawing.Point(6, 196);
            this.MakePaymentButton.Name = "MakePaymentButton";
            this.MakePaymentButton.Size = new System.Drawing.Size(561, 50);
            this.MakePaymentButton.TabIndex = 4;
            this.MakePaymentButton.Text = "Провести оплату";
            this.MakePaymentButton.UseVisualStyleBackColor = true;
            this.MakePaymentButton.Click += new System.EventHandler(this.MakePaymentButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(368, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Статус:";
            // 
            // PayCardButton
            // 
            this.PayCardButton.BackColor = System.Drawing.Color.White;
            this.PayCardButton.Enabled = false;
            this.PayCardButton.ForeColor = System.Drawing.Color.Black;
            this.PayCardButton.GlowColor = System.Drawing.Color.LightSkyBlue;
            this.PayCardButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.PayCardButton.Location = new System.Drawing.Point(12, 98);
            this.PayCardButton.Name = "PayCardButton";
            this.PayCardButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.PayCardButton.Size = new System.Drawing.Size(180, 40);
            this.PayCardButton.TabIndex = 0;
            this.PayCardButton.Text = "Оплата картой";
            this.PayCardButton.Click += new System.EventHandler(this.PayCardButton_Click);
            // 
            // PayCashButton
            // 
            this.PayCashButton.BackColor = System.Drawing.Color.White;
            this.PayCashButton.Enabled = false;
            this.PayCashButton.ForeColor = System.Drawing.Color.Black;
            this.PayCashButton.GlowColor = System.Drawing.Color.LightSkyBlue;
            this.PayCashButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.PayCashButton.Location = new System.Drawing.Point(198, 98);
            this.PayCashButton.Name = "PayCashButton";
            this.PayCashButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.PayCashButton.Size = new System.Drawing.Size(180, 40);
            this.PayCashButton.TabIndex = 1;
            this.PayCashButton.Text = "Оплата наличными";
            this.PayCashButton.Click += new System.EventHandler(this.PayCashButton_Click);
            // 
            // MixPayButton
            // 
            this.MixPayButton.BackColor = System.Drawing.Color.White;
            this.MixPayButton.Enabled = false;
            this.MixPayButton.ForeColor = System.Drawing.Color.Black;
            this.MixPayButton.GlowColor = System.Drawing.Color.LightSkyBlue;
            this.MixPayButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.MixPayButton.Location = new System.Drawing.Point(384, 98);
            this.MixPayButton.Name = "MixPayButton";
            this.MixPayButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.MixPayButton.Size = new System.Drawing.Size(180, 40);
            this.MixPayButton.TabIndex = 2;
            this.MixPayButton.Text = "Смешанная оплата";
            this.MixPayButton.Click += new System.EventHandler(this.MixPayButton_Click);
            // 
            // SumLabel
            // 
            this.SumLabel.AutoSize = true;
            this.SumLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.SumLabel.Location = new System.Drawing.Point(466, 62);
            this.SumLabel.Name = "SumLabel";
            this.SumLabel.Size = new System.Drawing.Size(98, 24);
            this.SumLabel.TabIndex = 18;
            this.SumLabel.Text = "dbcLabel1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 173);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Наличные(руб.):";
            // 
            // CashCostSTORNumBox
            // 
            this.CashCostSTORNumBox.Editing = false;
            this.CashCostSTORNumBox.ForceReadOnly = true;
            this.CashCostSTORNumBox.Location = new System.Drawing.Point(474, 170);
            this.CashCostSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.CashCostSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.CashCostSTORNumBox.Name = "CashCostSTORNumBox";
            this.CashCostSTORNumBox.Size = new System.Drawing.Size(90, 20);
            this.CashCostSTORNumBox.TabIndex = 20;
            this.CashCostSTORNumBox.OnEdited += new System.EventHandler(this.CashCostSTORNumBox_OnEdited);
            // 
            // HideCashMoneyNumBox
            // 
            this.HideCashMoneyNumBox.Editing = false;
            this.HideCashMoneyNumBox.ForceReadOnly = true;
            this.HideCashMoneyNumBox.Location = new System.Drawing.Point(474, 170);
            this.HideCashMoneyNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.HideCashMoneyNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.HideCashMoneyNumBox.Name = "HideCashMoneyNumBox";
            this.HideCashMoneyNumBox.Size = new System.Drawing.Size(90, 20);
            this.HideCashMoneyNumBox.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "Касса:";
            // 
            // kkmTextBox
            // 
            this.kkmTextBox.ForceReadOnly = true;
            this.kkmTextBox.Location = new System.Drawing.Point(57, 30);
            this.kkmTextBox.Name = "kkmTextBox";
            this.kkmTextBox.Size = new System.Drawing.Size(507, 20);
            this.kkmTextBox.TabIndex = 23;
            // 
            // PaymentForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.kkmTextBox);
            this.Controls.Add(this.HideCashMoneyNumBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CashCostSTORNumBox);
            this.Controls.Add(this.SumLabel);
            this.Controls.Add(this.MixPayButton);
            this.Controls.Add(this.PayCashButton);
            this.Controls.Add(this.PayCardButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.MakePaymentButton);
            this.Controls.Add(this.CostLabel);
            this.Controls.Add(this.PaymentNumberLabel);
            this.Controls.Add(this.PaymentNumberSTORNumBox);
            this.Controls.Add(this.StateDbcComboBoxTbl);
            this.Controls.Add(this.ContractTypeLabel);
            this.Controls.Add(this.ContractTypeDbcComboBoxTbl);
            this.Controls.Add(this.CashCostLabel);
            this.Controls.Add(this.CardMoneyNumBox);
            this.FetchMode = default(GEst.UI.FetchMode);
            this.MaximumSize = new System.Drawing.Size(567, 249);
            this.MinimumSize = new System.Drawing.Size(567, 249);
            this.Name = "PaymentForm";
            this.Size = new System.Drawing.Size(567, 249);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private GEst.UI.STORNumBox PaymentNumberSTORNumBox;
        private GEst.UI.DbcComboBoxTbl StateDbcComboBoxTbl;
        private GEst.UI.DbcComboBoxTbl ContractTypeDbcComboBoxTbl;
        private GEst.UI.STORNumBox CardMoneyNumBox;
        private System.Windows.Forms.Label CostLabel;
        private System.Windows.Forms.Label PaymentNumberLabel;
        private System.Windows.Forms.Label ContractTypeLabel;
        private System.Windows.Forms.Label CashCostLabel;
        private System.Windows.Forms.Button MakePaymentButton;
        private System.Windows.Forms.Label label1;
        private GEst.UI.GlassButton PayCardButton;
        private GEst.UI.GlassButton PayCashButton;
        private GEst.UI.GlassButton MixPayButton;
        private GEst.UI.DbcLabel SumLabel;
        private System.Windows.Forms.Label label2;
        private GEst.UI.STORNumBox CashCostSTORNumBox;
        private GEst.UI.STORNumBox HideCashMoneyNumBox;
        private System.Windows.Forms.Label label3;
        private GEst.UI.DbcTextBox kkmTextBox;
    }
}
