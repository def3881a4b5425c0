namespace STOR.Client
{
    partial class ImportElementsForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ErrorDbcTextBox = new GEst.UI.DbcTextBox();
            this.LoadDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.UsersVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.FileNameDbcTextBox = new GEst.UI.DbcTextBox();
            this.ErrorLabel = new System.Windows.Forms.Label();
            this.LoadDateLabel = new System.Windows.Forms.Label();
            this.UsersLabel = new System.Windows.Forms.Label();
            this.FileNameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ErrorLabel
            // 
            this.ErrorLabel.AutoSize = true;
            this.ErrorLabel.Location = new System.Drawing.Point(6, 84);
            this.ErrorLabel.Name = "ErrorLabel";
            this.ErrorLabel.Size = new System.Drawing.Size(50, 13);
            this.ErrorLabel.TabIndex = 0;
            this.ErrorLabel.Text = "Ошибка:";
            // 
            // LoadDateLabel
            // 
            this.LoadDateLabel.AutoSize = true;
            this.LoadDateLabel.Location = new System.Drawing.Point(6, 6);
            this.LoadDateLabel.Name = "LoadDateLabel";
            this.LoadDateLabel.Size = new System.Drawing.Size(85, 13);
            this.LoadDateLabel.TabIndex = 2;
            this.LoadDateLabel.Text = "Дата загрузки:";
            // 
            // UsersLabel
            // 
            this.UsersLabel.AutoSize = true;
            this.UsersLabel.Location = new System.Drawing.Point(6, 32);
            this.UsersLabel.Name = "UsersLabel";
            this.UsersLabel.Size = new System.Drawing.Size(131, 13);
            this.UsersLabel.TabIndex = 4;
            this.UsersLabel.Text = "Пользователи системы:";
            // 
            // FileNameLabel
            // 
            this.FileNameLabel.AutoSize = true;
            this.FileNameLabel.Location = new System.Drawing.Point(6, 58);
            this.FileNameLabel.Name = "FileNameLabel";
            this.FileNameLabel.Size = new System.Drawing.Size(121, 13);
            this.FileNameLabel.TabIndex = 6;
            this.FileNameLabel.Text = "Наименование файла:";
            // 
            // ErrorDbcTextBox
            // 
            this.ErrorDbcTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ErrorDbcTextBox.ForceReadOnly = true;
            this.ErrorDbcTextBox.Location = new System.Drawing.Point(143, 81);
            this.ErrorDbcTextBox.Multiline = true;
            this.ErrorDbcTextBox.Name = "ErrorDbcTextBox";
            this.ErrorDbcTextBox.Size = new System.Drawing.Size(460, 120);
            this.ErrorDbcTextBox.TabIndex = 3;
            // 
            // LoadDateVCLibDateBox
            // 
            this.LoadDateVCLibDateBox.EditTextInShortDateFromat = true;
            this.LoadDateVCLibDateBox.ForceReadOnly = true;
            this.LoadDateVCLibDateBox.Location = new System.Drawing.Point(143, 3);
            this.LoadDateVCLibDateBox.Name = "LoadDateVCLibDateBox";
            this.LoadDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.LoadDateVCLibDateBox.TabIndex = 0;
            // 
            // UsersVCLibLinkBox
            // 
            this.UsersVCLibLinkBox.EnteredText = "";
            this.UsersVCLibLinkBox.ForceReadOnly = true;
            this.UsersVCLibLinkBox.Location = new System.Drawing.Point(143, 29);
            this.UsersVCLibLinkBox.Name = "UsersVCLibLinkBox";
            this.UsersVCLibLinkBox.Size = new System.Drawing.Size(224, 20);
            this.UsersVCLibLinkBox.TabIndex = 1;
            // 
            // FileNameDbcTextBox
            // 
            this.FileNameDbcTextBox.ForceReadOnly = true;
            this.FileNameDbcTextBox.Location = new System.Drawing.Point(143, 55);
            this.FileNameDbcTextBox.Name = "FileNameDbcTextBox";
            this.FileNameDbcTextBox.Size = new System.Drawing.Size(224, 20);
            this.FileNameDbcTextBox.TabIndex = 2;
            // 
            // ImportElementsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ErrorLabel);
            this.Controls.Add(this.ErrorDbcTextBox);
            this.Controls.Add(this.LoadDateLabel);
            this.Controls.Add(this.LoadDateVCLibDateBox);
            this.Controls.Add(this.UsersLabel);
            this.Controls.Add(this.UsersVCLibLinkBox);
            this.Controls.Add(this.FileNameLabel);
            this.Controls.Add(this.FileNameDbcTextBox);
            this.FetchMode = GEst.UI.FetchMode.AutoSending;
            this.FormSaveBehaviour = GEst.UI.SaveBehaviour.WithDontTouchData;
            this.MinimumSize = new System.Drawing.Size(607, 206);
            this.Name = "ImportElementsForm";
            this.Size = new System.Drawing.Size(607, 206);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GEst.UI.DbcTextBox ErrorDbcTextBox;
        private GEst.UI.VCLibDateBox LoadDateVCLibDateBox;
        private GEst.UI.VCLibLinkBox UsersVCLibLinkBox;
        private GEst.UI.DbcTextBox FileNameDbcTextBox;
        private System.Windows.Forms.Label ErrorLabel;
        private System.Windows.Forms.Label LoadDateLabel;
        private System.Windows.Forms.Label UsersLabel;
        private System.Windows.Forms.Label FileNameLabel;
    }
}
