namespace STOR.Client
{
	partial class MdlpInventoryElementsForm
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
			this.RemainsLabel = new System.Windows.Forms.Label();
			this.JsonLabel = new System.Windows.Forms.Label();
			this.StatusLabel = new System.Windows.Forms.Label();
			this.MdlpStatusLabel = new System.Windows.Forms.Label();
			this.OwnerLabel = new System.Windows.Forms.Label();
			this.TotalWithdrawalPartLabel = new System.Windows.Forms.Label();
			this.RemainsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.StatusDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
			this.MdlpStatusDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
			this.OwnerDbcTextBox = new GEst.UI.DbcTextBox();
			this.TotalWithdrawalPartDbcTextBox = new GEst.UI.DbcTextBox();
			this.JsonTextBox = new GEst.UI.DbcTextBox();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// RemainsLabel
			// 
			this.RemainsLabel.AutoSize = true;
			this.RemainsLabel.Location = new System.Drawing.Point(6, 16);
			this.RemainsLabel.Name = "RemainsLabel";
			this.RemainsLabel.Size = new System.Drawing.Size(106, 13);
			this.RemainsLabel.TabIndex = 2;
			this.RemainsLabel.Text = "Остатки на складе:";
			// 
			// JsonLabel
			// 
			this.JsonLabel.AutoSize = true;
			this.JsonLabel.Location = new System.Drawing.Point(6, 143);
			this.JsonLabel.Name = "JsonLabel";
			this.JsonLabel.Size = new System.Drawing.Size(137, 13);
			this.JsonLabel.TabIndex = 4;
			this.JsonLabel.Text = "Полученная информация:";
			// 
			// StatusLabel
			// 
			this.StatusLabel.AutoSize = true;
			this.StatusLabel.Location = new System.Drawing.Point(6, 42);
			this.StatusLabel.Name = "StatusLabel";
			this.StatusLabel.Size = new System.Drawing.Size(44, 13);
			this.StatusLabel.TabIndex = 5;
			this.StatusLabel.Text = "Статус:";
			// 
			// MdlpStatusLabel
			// 
			this.MdlpStatusLabel.AutoSize = true;
			this.MdlpStatusLabel.Location = new System.Drawing.Point(6, 67);
			this.MdlpStatusLabel.Name = "MdlpStatusLabel";
			this.MdlpStatusLabel.Size = new System.Drawing.Size(90, 13);
			this.MdlpStatusLabel.TabIndex = 7;
			this.MdlpStatusLabel.Text = "Статус в МДЛП:";
			// 
			// OwnerLabel
			// 
			this.OwnerLabel.AutoSize = true;
			this.OwnerLabel.Location = new System.Drawing.Point(6, 92);
			this.OwnerLabel.Name = "OwnerLabel";
			this.OwnerLabel.Size = new System.Drawing.Size(85, 13);
			this.OwnerLabel.TabIndex = 9;
			this.OwnerLabel.Text = "Хозяин товара:";
			// 
			// TotalWithdrawalPartLabel
			// 
			this.TotalWithdrawalPartLabel.AutoSize = true;
			this.TotalWithdrawalPartLabel.Location = new System.Drawing.Point(6, 117);
			this.TotalWithdrawalPartLabel.Name = "TotalWithdrawalPartLabel";
			this.TotalWithdrawalPartLabel.Size = new System.Drawing.Size(96, 13);
			this.TotalWithdrawalPartLabel.TabIndex = 11;
			this.TotalWithdrawalPartLabel.Text = "Списанная часть:";
			// 
			// RemainsVCLibLinkBox
			// 
			this.RemainsVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.RemainsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.RemainsVCLibLinkBox.EnteredText = "";
			this.RemainsVCLibLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.RemainsVCLibLinkBox.Location = new System.Drawing.Point(149, 13);
			this.RemainsVCLibLinkBox.Name = "RemainsVCLibLinkBox";
			this.RemainsVCLibLinkBox.Size = new System.Drawing.Size(338, 20);
			this.RemainsVCLibLinkBox.TabIndex = 3;
			// 
			// StatusDbcComboBoxTbl
			// 
			this.StatusDbcComboBoxTbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.StatusDbcComboBoxTbl.ChoiceAttributeMode = true;
			this.StatusDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StatusDbcComboBoxTbl.FormattingEnabled = true;
			this.StatusDbcComboBoxTbl.Location = new System.Drawing.Point(149, 39);
			this.StatusDbcComboBoxTbl.Name = "StatusDbcComboBoxTbl";
			this.StatusDbcComboBoxTbl.Size = new System.Drawing.Size(338, 21);
			this.StatusDbcComboBoxTbl.TabIndex = 6;
			// 
			// MdlpStatusDbcComboBoxTbl
			// 
			this.MdlpStatusDbcComboBoxTbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.MdlpStatusDbcComboBoxTbl.ChoiceAttributeMode = true;
			this.MdlpStatusDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.MdlpStatusDbcComboBoxTbl.FormattingEnabled = true;
			this.MdlpStatusDbcComboBoxTbl.Location = new System.Drawing.Point(149, 64);
			this.MdlpStatusDbcComboBoxTbl.Name = "MdlpStatusDbcComboBoxTbl";
			this.MdlpStatusDbcComboBoxTbl.Size = new System.Drawing.Size(338, 21);
			this.MdlpStatusDbcComboBoxTbl.TabIndex = 8;
			// 
			// OwnerDbcTextBox
			// 
			this.OwnerDbcTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.OwnerDbcTextBox.Location = new System.Drawing.Point(149, 89);
			this.OwnerDbcTextBox.Name = "OwnerDbcTextBox";
			this.OwnerDbcTextBox.Size = new System.Drawing.Size(338, 20);
			this.OwnerDbcTextBox.TabIndex = 10;
			// 
			// TotalWithdrawalPartDbcTextBox
			// 
			this.TotalWithdrawalPartDbcTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.TotalWithdrawalPartDbcTextBox.Location = new System.Drawing.Point(149, 114);
			this.TotalWithdrawalPartDbcTextBox.Name = "TotalWithdrawalPartDbcTextBox";
			this.TotalWithdrawalPartDbcTextBox.Size = new System.Drawing.Size(338, 20);
			this.TotalWithdrawalPartDbcTextBox.TabIndex = 12;
			// 
			// JsonTextBox
			// 
			this.JsonTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.JsonTextBox.Location = new System.Drawing.Point(149, 140);
			this.JsonTextBox.Multiline = true;
			this.JsonTextBox.Name = "JsonTextBox";
			this.JsonTextBox.Size = new System.Drawing.Size(338, 177);
			this.JsonTextBox.TabIndex = 13;
			// 
			// MdlpInventoryElementsForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.JsonTextBox);
			this.Controls.Add(this.RemainsLabel);
			this.Controls.Add(this.RemainsVCLibLinkBox);
			this.Controls.Add(this.JsonLabel);
			this.Controls.Add(this.StatusLabel);
			this.Controls.Add(this.StatusDbcComboBoxTbl);
			this.Controls.Add(this.MdlpStatusLabel);
			this.Controls.Add(this.MdlpStatusDbcComboBoxTbl);
			this.Controls.Add(this.OwnerLabel);
			this.Controls.Add(this.OwnerDbcTextBox);
			this.Controls.Add(this.TotalWithdrawalPartLabel);
			this.Controls.Add(this.TotalWithdrawalPartDbcTextBox);
			this.FetchMode = GEst.UI.FetchMode.Auto;
			this.MinimumSize = new System.Drawing.Size(490, 320);
			this.Name = "MdlpInventoryElementsForm";
			this.Size = new System.Drawing.Size(490, 320);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private GEst.UI.VCLibLinkBox RemainsVCLibLinkBox;
		private GEst.UI.DbcComboBoxTbl StatusDbcComboBoxTbl;
		private GEst.UI.DbcComboBoxTbl MdlpStatusDbcComboBoxTbl;
		private GEst.UI.DbcTextBox OwnerDbcTextBox;
		private GEst.UI.DbcTextBox TotalWithdrawalPartDbcTextBox;
		private System.Windows.Forms.Label RemainsLabel;
		private System.Windows.Forms.Label JsonLabel;
		private System.Windows.Forms.Label StatusLabel;
		private System.Windows.Forms.Label MdlpStatusLabel;
		private System.Windows.Forms.Label OwnerLabel;
		private System.Windows.Forms.Label TotalWithdrawalPartLabel;
		private GEst.UI.DbcTextBox JsonTextBox;
	}
}
