namespace STOR.Client
{
	partial class CashTransactionsForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(STOR.Client.CashTransactionsForm));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.DocsTabPage = new System.Windows.Forms.TabPage();
			this.PaymentsStandardListForm = new GEst.UI.StandardListForm();
			this.MainTabControl = new System.Windows.Forms.TabControl();
			this.label3 = new System.Windows.Forms.Label();
			this.KkmLinkBox = new GEst.UI.LinkBox();
			this.GetReportXjButton = new System.Windows.Forms.Button();
			this.StorageLinkBox = new GEst.UI.LinkBox();
			this.label1 = new System.Windows.Forms.Label();
			this.PostLinkBox = new GEst.UI.LinkBox();
			this.label2 = new System.Windows.Forms.Label();
			this.CloseShiftButton = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.KkmStatusTextBox = new System.Windows.Forms.TextBox();
			this.RefreshButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.helpProvider)).BeginInit();
			this.DocsTabPage.SuspendLayout();
			this.MainTabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "apply.png");
			this.imageList1.Images.SetKeyName(1, "delete1.gif");
			// 
			// DocsTabPage
			// 
			this.DocsTabPage.Controls.Add(this.PaymentsStandardListForm);
			this.DocsTabPage.Location = new System.Drawing.Point(4, 22);
			this.DocsTabPage.Name = "DocsTabPage";
			this.DocsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.DocsTabPage.Size = new System.Drawing.Size(845, 468);
			this.DocsTabPage.TabIndex = 0;
			this.DocsTabPage.Text = "Квитанции оплаты";
			this.DocsTabPage.UseVisualStyleBackColor = true;
			// 
			// PaymentsStandardListForm
			// 
			this.PaymentsStandardListForm.AutoRefreshAllowed = false;
			this.PaymentsStandardListForm.AutoScroll = true;
			this.PaymentsStandardListForm.AutoScrollMinSize = new System.Drawing.Size(0, 132);
			this.PaymentsStandardListForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PaymentsStandardListForm.ForceReadOnly = false;
			this.PaymentsStandardListForm.HideSelection = false;
			this.PaymentsStandardListForm.Location = new System.Drawing.Point(3, 3);
			this.PaymentsStandardListForm.Name = "PaymentsStandardListForm";
			this.PaymentsStandardListForm.ProcessIndicatorVisible = false;
			this.PaymentsStandardListForm.Size = new System.Drawing.Size(839, 462);
			this.PaymentsStandardListForm.TabIndex = 2;
			// 
			// MainTabControl
			// 
			this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.MainTabControl.Controls.Add(this.DocsTabPage);
			this.MainTabControl.Location = new System.Drawing.Point(3, 82);
			this.MainTabControl.Name = "MainTabControl";
			this.MainTabControl.SelectedIndex = 0;
			this.MainTabControl.Size = new System.Drawing.Size(853, 494);
			this.MainTabControl.TabIndex = 9;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(9, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(33, 13);
			this.label3.TabIndex = 31;
			this.label3.Text = "ККМ:";
			// 
			// KkmLinkBox
			// 
			this.KkmLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.KkmLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.KkmLinkBox.Location = new System.Drawing.Point(104, 30);
			this.KkmLinkBox.Name = "KkmLinkBox";
			this.KkmLinkBox.Size = new System.Drawing.Size(190, 20);
			this.KkmLinkBox.TabIndex = 48;
			this.KkmLinkBox.OnEdited += new System.EventHandler(this.KkmLinkBox_OnEdited);
			// 
			// GetReportXjButton
			// 
			this.GetReportXjButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.GetReportXjButton.Location = new System.Drawing.Point(695, 2);
			this.GetReportXjButton.Name = "GetReportXjButton";
			this.GetReportXjButton.Size = new System.Drawing.Size(161, 23);
			this.GetReportXjButton.TabIndex = 49;
			this.GetReportXjButton.Text = "Получить отчет X";
			this.GetReportXjButton.UseVisualStyleBackColor = true;
			this.GetReportXjButton.Click += new System.EventHandler(this.GetReportXjButton_Click);
			// 
			// StorageLinkBox
			// 
			this.StorageLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.StorageLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.StorageLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.StorageLinkBox.ForceReadOnly = true;
			this.StorageLinkBox.Location = new System.Drawing.Point(104, 4);
			this.StorageLinkBox.Name = "StorageLinkBox";
			this.StorageLinkBox.Size = new System.Drawing.Size(585, 20);
			this.StorageLinkBox.TabIndex = 51;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 13);
			this.label1.TabIndex = 50;
			this.label1.Text = "Склад:";
			// 
			// PostLinkBox
			// 
			this.PostLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.PostLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PostLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.PostLinkBox.ForceReadOnly = true;
			this.PostLinkBox.Location = new System.Drawing.Point(104, 56);
			this.PostLinkBox.Name = "PostLinkBox";
			this.PostLinkBox.Size = new System.Drawing.Size(585, 20);
			this.PostLinkBox.TabIndex = 53;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 59);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(89, 13);
			this.label2.TabIndex = 52;
			this.label2.Text = "Ответственный:";
			// 
			// CloseShiftButton
			// 
			this.CloseShiftButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseShiftButton.Location = new System.Drawing.Point(695, 28);
			this.CloseShiftButton.Name = "CloseShiftButton";
			this.CloseShiftButton.Size = new System.Drawing.Size(161, 23);
			this.CloseShiftButton.TabIndex = 54;
			this.CloseShiftButton.Text = "Закрыть смену";
			this.CloseShiftButton.UseVisualStyleBackColor = true;
			this.CloseShiftButton.Click += new System.EventHandler(this.CloseShiftButton_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(300, 33);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(44, 13);
			this.label4.TabIndex = 55;
			this.label4.Text = "Статус:";
			// 
			// KkmStatusTextBox
			// 
			this.KkmStatusTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.KkmStatusTextBox.Enabled = false;
			this.KkmStatusTextBox.Location = new System.Drawing.Point(350, 30);
			this.KkmStatusTextBox.Name = "KkmStatusTextBox";
			this.KkmStatusTextBox.ReadOnly = true;
			this.KkmStatusTextBox.Size = new System.Drawing.Size(303, 20);
			this.KkmStatusTextBox.TabIndex = 56;
			// 
			// RefreshButton
			// 
			this.RefreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.RefreshButton.Image = global::STOR.Client.Properties.Resources.reload2;
			this.RefreshButton.Location = new System.Drawing.Point(659, 28);
			this.RefreshButton.Name = "RefreshButton";
			this.RefreshButton.Size = new System.Drawing.Size(30, 23);
			this.RefreshButton.TabIndex = 57;
			this.RefreshButton.UseVisualStyleBackColor = true;
			this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
			// 
			// CashTransactionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.RefreshButton);
			this.Controls.Add(this.KkmStatusTextBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.CloseShiftButton);
			this.Controls.Add(this.PostLinkBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.StorageLinkBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.GetReportXjButton);
			this.Controls.Add(this.KkmLinkBox);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.MainTabControl);
			this.FetchMode = GEst.UI.FetchMode.Selected;
			this.MinimumSize = new System.Drawing.Size(859, 580);
			this.Name = "CashTransactionsForm";
			this.Size = new System.Drawing.Size(859, 580);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.helpProvider)).EndInit();
			this.DocsTabPage.ResumeLayout(false);
			this.MainTabControl.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.TabPage DocsTabPage;
		private System.Windows.Forms.TabControl MainTabControl;
		private System.Windows.Forms.Label label3;
		private GEst.UI.LinkBox KkmLinkBox;
		private GEst.UI.StandardListForm PaymentsStandardListForm;
		private System.Windows.Forms.Button GetReportXjButton;
		private GEst.UI.LinkBox StorageLinkBox;
		private System.Windows.Forms.Label label1;
		private GEst.UI.LinkBox PostLinkBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button CloseShiftButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox KkmStatusTextBox;
        private System.Windows.Forms.Button RefreshButton;

	}
}
