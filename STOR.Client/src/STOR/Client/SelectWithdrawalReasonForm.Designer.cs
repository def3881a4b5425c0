namespace STOR.Client
{
    partial class SelectWithdrawalReasonForm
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.WithdrawalReasonComboBox = new System.Windows.Forms.ComboBox();
            this.ReasonReturnComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // WithdrawalReasonComboBox
            // 
            this.WithdrawalReasonComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WithdrawalReasonComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WithdrawalReasonComboBox.FormattingEnabled = true;
            this.WithdrawalReasonComboBox.Location = new System.Drawing.Point(159, 3);
            this.WithdrawalReasonComboBox.Name = "WithdrawalReasonComboBox";
            this.WithdrawalReasonComboBox.Size = new System.Drawing.Size(502, 21);
            this.WithdrawalReasonComboBox.TabIndex = 0;
            // 
            // ReasonReturnComboBox
            // 
            this.ReasonReturnComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReasonReturnComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ReasonReturnComboBox.FormattingEnabled = true;
            this.ReasonReturnComboBox.Location = new System.Drawing.Point(159, 30);
            this.ReasonReturnComboBox.Name = "ReasonReturnComboBox";
            this.ReasonReturnComboBox.Size = new System.Drawing.Size(502, 21);
            this.ReasonReturnComboBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Причина вывода из оборота";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Причина возврата ";
            // 
            // SelectWithdrawalReasonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ReasonReturnComboBox);
            this.Controls.Add(this.WithdrawalReasonComboBox);
            this.MaximumSize = new System.Drawing.Size(664, 54);
            this.MinimumSize = new System.Drawing.Size(664, 54);
            this.Name = "SelectWithdrawalReasonForm";
            this.Size = new System.Drawing.Size(664, 54);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox WithdrawalReasonComboBox;
        public System.Windows.Forms.ComboBox ReasonReturnComboBox;
    }
}
