namespace STOR.Client
{
	partial class ImportInvoiceForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportInvoiceForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ImportInvoiceButton = new System.Windows.Forms.Button();
            this.RealImpordInvoiceButton = new System.Windows.Forms.Button();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.ButtonGroupBox = new System.Windows.Forms.GroupBox();
            this.StandardListForm = new GEst.UI.StandardListForm();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.ButtonGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            // 
            // ImportInvoiceButton
            // 
            this.ImportInvoiceButton.Location = new System.Drawing.Point(6, 12);
            this.ImportInvoiceButton.Name = "ImportInvoiceButton";
            this.ImportInvoiceButton.Size = new System.Drawing.Size(175, 23);
            this.ImportInvoiceButton.TabIndex = 4;
            this.ImportInvoiceButton.Text = "Загрузить накладные";
            this.ImportInvoiceButton.UseVisualStyleBackColor = true;
            this.ImportInvoiceButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // RealImpordInvoiceButton
            // 
            this.RealImpordInvoiceButton.Location = new System.Drawing.Point(187, 12);
            this.RealImpordInvoiceButton.Name = "RealImpordInvoiceButton";
            this.RealImpordInvoiceButton.Size = new System.Drawing.Size(175, 23);
            this.RealImpordInvoiceButton.TabIndex = 6;
            this.RealImpordInvoiceButton.Text = "Обработать накладные";
            this.RealImpordInvoiceButton.UseVisualStyleBackColor = true;
            this.RealImpordInvoiceButton.Click += new System.EventHandler(this.RealImpordInvoiceButton_Click);
            // 
            // DeleteButton
            // 
            this.DeleteButton.Location = new System.Drawing.Point(368, 12);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(175, 23);
            this.DeleteButton.TabIndex = 7;
            this.DeleteButton.Text = "Очистить";
            this.DeleteButton.UseVisualStyleBackColor = true;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // ButtonGroupBox
            // 
            this.ButtonGroupBox.Controls.Add(this.ImportInvoiceButton);
            this.ButtonGroupBox.Controls.Add(this.DeleteButton);
            this.ButtonGroupBox.Controls.Add(this.RealImpordInvoiceButton);
            this.ButtonGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.ButtonGroupBox.Location = new System.Drawing.Point(0, 0);
            this.ButtonGroupBox.Name = "ButtonGroupBox";
            this.ButtonGroupBox.Size = new System.Drawing.Size(760, 43);
            this.ButtonGroupBox.TabIndex = 8;
            this.ButtonGroupBox.TabStop = false;
            // 
            // StandardListForm
            // 
            this.StandardListForm.AutoRefreshAllowed = false;
            this.StandardListForm.AutoScroll = true;
            this.StandardListForm.AutoScrollMinSize = new System.Drawing.Size(0, 132);
            this.StandardListForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StandardListForm.ForceReadOnly = false;
            this.StandardListForm.HideSelection = false;
            this.StandardListForm.Location = new System.Drawing.Point(0, 43);
            this.StandardListForm.Name = "StandardListForm";
            this.StandardListForm.ProcessIndicatorVisible = false;
            this.StandardListForm.Size = new System.Drawing.Size(760, 617);
            this.StandardListForm.TabIndex = 0;
            // 
            // ImportInvoiceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StandardListForm);
            this.Controls.Add(this.ButtonGroupBox);
            this.FetchMode = GEst.UI.FetchMode.Auto;
            this.MinimumSize = new System.Drawing.Size(760, 660);
            this.Name = "ImportInvoiceForm";
            this.Size = new System.Drawing.Size(760, 660);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.ButtonGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button ImportInvoiceButton;
        private System.Windows.Forms.Button RealImpordInvoiceButton;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.GroupBox ButtonGroupBox;
        private GEst.UI.StandardListForm StandardListForm;
    }
}
