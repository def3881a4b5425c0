namespace STOR.Client
{
	partial class RegistratorMessageForm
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
			this.StatusLabel = new System.Windows.Forms.Label();
			this.ObjIdLabel = new System.Windows.Forms.Label();
			this.MdlpRequestIdLabel = new System.Windows.Forms.Label();
			this.WriteOffRegistratorsDictionaryLabel = new System.Windows.Forms.Label();
			this.MessageTypeLabel = new System.Windows.Forms.Label();
			this.StatusDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
			this.ObjIdDbcTextBox = new GEst.UI.DbcTextBox();
			this.MdlpRequestIdDbcTextBox = new GEst.UI.DbcTextBox();
			this.WriteOffRegistratorsDictionaryVCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.MessageTypeDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
			this.NewIdButton = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.RequestTabPage = new System.Windows.Forms.TabPage();
			this.ResponceTabPage = new System.Windows.Forms.TabPage();
			this.ResponceDbcTextBox = new GEst.UI.DbcFormatedTextBox();
			this.RequestTextBox = new GEst.UI.DbcFormatedTextBox();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.RequestTabPage.SuspendLayout();
			this.ResponceTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// StatusLabel
			// 
			this.StatusLabel.AutoSize = true;
			this.StatusLabel.Location = new System.Drawing.Point(13, 63);
			this.StatusLabel.Name = "StatusLabel";
			this.StatusLabel.Size = new System.Drawing.Size(44, 13);
			this.StatusLabel.TabIndex = 8;
			this.StatusLabel.Text = "Статус:";
			// 
			// ObjIdLabel
			// 
			this.ObjIdLabel.AutoSize = true;
			this.ObjIdLabel.Location = new System.Drawing.Point(13, 11);
			this.ObjIdLabel.Name = "ObjIdLabel";
			this.ObjIdLabel.Size = new System.Drawing.Size(185, 13);
			this.ObjIdLabel.TabIndex = 10;
			this.ObjIdLabel.Text = "Идентификатор объекта отправки:";
			// 
			// MdlpRequestIdLabel
			// 
			this.MdlpRequestIdLabel.AutoSize = true;
			this.MdlpRequestIdLabel.Location = new System.Drawing.Point(13, 36);
			this.MdlpRequestIdLabel.Name = "MdlpRequestIdLabel";
			this.MdlpRequestIdLabel.Size = new System.Drawing.Size(148, 13);
			this.MdlpRequestIdLabel.TabIndex = 12;
			this.MdlpRequestIdLabel.Text = "Идентификатор для МДЛП:";
			// 
			// WriteOffRegistratorsDictionaryLabel
			// 
			this.WriteOffRegistratorsDictionaryLabel.AutoSize = true;
			this.WriteOffRegistratorsDictionaryLabel.Location = new System.Drawing.Point(13, 91);
			this.WriteOffRegistratorsDictionaryLabel.Name = "WriteOffRegistratorsDictionaryLabel";
			this.WriteOffRegistratorsDictionaryLabel.Size = new System.Drawing.Size(196, 13);
			this.WriteOffRegistratorsDictionaryLabel.TabIndex = 18;
			this.WriteOffRegistratorsDictionaryLabel.Text = "Справочник регистраторов выбытия:";
			// 
			// MessageTypeLabel
			// 
			this.MessageTypeLabel.AutoSize = true;
			this.MessageTypeLabel.Location = new System.Drawing.Point(13, 117);
			this.MessageTypeLabel.Name = "MessageTypeLabel";
			this.MessageTypeLabel.Size = new System.Drawing.Size(89, 13);
			this.MessageTypeLabel.TabIndex = 26;
			this.MessageTypeLabel.Text = "Тип сообщения:";
			// 
			// StatusDbcComboBoxTbl
			// 
			this.StatusDbcComboBoxTbl.ChoiceAttributeMode = true;
			this.StatusDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StatusDbcComboBoxTbl.FormattingEnabled = true;
			this.StatusDbcComboBoxTbl.Location = new System.Drawing.Point(216, 60);
			this.StatusDbcComboBoxTbl.Name = "StatusDbcComboBoxTbl";
			this.StatusDbcComboBoxTbl.Size = new System.Drawing.Size(224, 21);
			this.StatusDbcComboBoxTbl.TabIndex = 9;
			// 
			// ObjIdDbcTextBox
			// 
			this.ObjIdDbcTextBox.ForceReadOnly = true;
			this.ObjIdDbcTextBox.Location = new System.Drawing.Point(216, 8);
			this.ObjIdDbcTextBox.Name = "ObjIdDbcTextBox";
			this.ObjIdDbcTextBox.Size = new System.Drawing.Size(224, 20);
			this.ObjIdDbcTextBox.TabIndex = 11;
			// 
			// MdlpRequestIdDbcTextBox
			// 
			this.MdlpRequestIdDbcTextBox.Location = new System.Drawing.Point(216, 34);
			this.MdlpRequestIdDbcTextBox.Name = "MdlpRequestIdDbcTextBox";
			this.MdlpRequestIdDbcTextBox.Size = new System.Drawing.Size(224, 20);
			this.MdlpRequestIdDbcTextBox.TabIndex = 13;
			// 
			// WriteOffRegistratorsDictionaryVCLibLinkBox
			// 
			this.WriteOffRegistratorsDictionaryVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.WriteOffRegistratorsDictionaryVCLibLinkBox.EnteredText = "";
			this.WriteOffRegistratorsDictionaryVCLibLinkBox.Location = new System.Drawing.Point(216, 88);
			this.WriteOffRegistratorsDictionaryVCLibLinkBox.Name = "WriteOffRegistratorsDictionaryVCLibLinkBox";
			this.WriteOffRegistratorsDictionaryVCLibLinkBox.Size = new System.Drawing.Size(305, 20);
			this.WriteOffRegistratorsDictionaryVCLibLinkBox.TabIndex = 19;
			// 
			// MessageTypeDbcComboBoxTbl
			// 
			this.MessageTypeDbcComboBoxTbl.ChoiceAttributeMode = true;
			this.MessageTypeDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.MessageTypeDbcComboBoxTbl.FormattingEnabled = true;
			this.MessageTypeDbcComboBoxTbl.Location = new System.Drawing.Point(216, 114);
			this.MessageTypeDbcComboBoxTbl.Name = "MessageTypeDbcComboBoxTbl";
			this.MessageTypeDbcComboBoxTbl.Size = new System.Drawing.Size(224, 21);
			this.MessageTypeDbcComboBoxTbl.TabIndex = 27;
			// 
			// NewIdButton
			// 
			this.NewIdButton.Location = new System.Drawing.Point(446, 32);
			this.NewIdButton.Name = "NewIdButton";
			this.NewIdButton.Size = new System.Drawing.Size(75, 23);
			this.NewIdButton.TabIndex = 28;
			this.NewIdButton.Text = "Новый ID";
			this.NewIdButton.UseVisualStyleBackColor = true;
			this.NewIdButton.Click += new System.EventHandler(this.NewIdButton_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.RequestTabPage);
			this.tabControl1.Controls.Add(this.ResponceTabPage);
			this.tabControl1.Location = new System.Drawing.Point(3, 141);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(521, 149);
			this.tabControl1.TabIndex = 29;
			// 
			// RequestTabPage
			// 
			this.RequestTabPage.Controls.Add(this.RequestTextBox);
			this.RequestTabPage.Location = new System.Drawing.Point(4, 22);
			this.RequestTabPage.Name = "RequestTabPage";
			this.RequestTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.RequestTabPage.Size = new System.Drawing.Size(513, 123);
			this.RequestTabPage.TabIndex = 0;
			this.RequestTabPage.Text = "Запрос";
			this.RequestTabPage.UseVisualStyleBackColor = true;
			// 
			// ResponceTabPage
			// 
			this.ResponceTabPage.Controls.Add(this.ResponceDbcTextBox);
			this.ResponceTabPage.Location = new System.Drawing.Point(4, 22);
			this.ResponceTabPage.Name = "ResponceTabPage";
			this.ResponceTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.ResponceTabPage.Size = new System.Drawing.Size(513, 123);
			this.ResponceTabPage.TabIndex = 1;
			this.ResponceTabPage.Text = "Ответ";
			this.ResponceTabPage.UseVisualStyleBackColor = true;
			// 
			// ResponceDbcTextBox
			// 
			this.ResponceDbcTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ResponceDbcTextBox.Language = VCLib.WinForms.Controls.ColoredPrivateItems.Language.Json;
			this.ResponceDbcTextBox.Location = new System.Drawing.Point(3, 3);
			this.ResponceDbcTextBox.Name = "ResponceDbcTextBox";
			this.ResponceDbcTextBox.Size = new System.Drawing.Size(507, 117);
			this.ResponceDbcTextBox.TabIndex = 4;
			// 
			// RequestTextBox
			// 
			this.RequestTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RequestTextBox.Language = VCLib.WinForms.Controls.ColoredPrivateItems.Language.Json;
			this.RequestTextBox.Location = new System.Drawing.Point(3, 3);
			this.RequestTextBox.Name = "RequestTextBox";
			this.RequestTextBox.Size = new System.Drawing.Size(507, 117);
			this.RequestTextBox.TabIndex = 5;
			// 
			// RegistratorMessageForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.NewIdButton);
			this.Controls.Add(this.StatusLabel);
			this.Controls.Add(this.StatusDbcComboBoxTbl);
			this.Controls.Add(this.ObjIdLabel);
			this.Controls.Add(this.ObjIdDbcTextBox);
			this.Controls.Add(this.MdlpRequestIdLabel);
			this.Controls.Add(this.MdlpRequestIdDbcTextBox);
			this.Controls.Add(this.WriteOffRegistratorsDictionaryLabel);
			this.Controls.Add(this.WriteOffRegistratorsDictionaryVCLibLinkBox);
			this.Controls.Add(this.MessageTypeLabel);
			this.Controls.Add(this.MessageTypeDbcComboBoxTbl);
			this.FetchMode = GEst.UI.FetchMode.Auto;
			this.MinimumSize = new System.Drawing.Size(527, 293);
			this.Name = "RegistratorMessageForm";
			this.Size = new System.Drawing.Size(527, 293);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.RequestTabPage.ResumeLayout(false);
			this.ResponceTabPage.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private GEst.UI.DbcComboBoxTbl StatusDbcComboBoxTbl;
		private GEst.UI.DbcTextBox ObjIdDbcTextBox;
		private GEst.UI.DbcTextBox MdlpRequestIdDbcTextBox;
		private GEst.UI.VCLibLinkBox WriteOffRegistratorsDictionaryVCLibLinkBox;
		private GEst.UI.DbcComboBoxTbl MessageTypeDbcComboBoxTbl;
		private System.Windows.Forms.Label StatusLabel;
		private System.Windows.Forms.Label ObjIdLabel;
		private System.Windows.Forms.Label MdlpRequestIdLabel;
		private System.Windows.Forms.Label WriteOffRegistratorsDictionaryLabel;
		private System.Windows.Forms.Label MessageTypeLabel;
		private System.Windows.Forms.Button NewIdButton;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage RequestTabPage;
		private System.Windows.Forms.TabPage ResponceTabPage;
		private GEst.UI.DbcFormatedTextBox RequestTextBox;
		private GEst.UI.DbcFormatedTextBox ResponceDbcTextBox;
	}
}
