namespace STOR.Client
{
    partial class DocumentsForm
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentsForm));
            this.label1 = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.DocsTabPage = new System.Windows.Forms.TabPage();
            this.DocsStandardListForm = new GEst.UI.StandardListForm();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.DocsButton = new System.Windows.Forms.Button();
            this.SenderLinkBox = new GEst.UI.LinkBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.StartDateDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.EndDateDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label7 = new System.Windows.Forms.Label();
            this.RequestTypeСomboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.StatusComboBox = new System.Windows.Forms.ComboBox();
            this.CountNumBox = new System.Windows.Forms.TextBox();
            this.OrderNumBox = new System.Windows.Forms.TextBox();
            this.SchemaLinkBox = new GEst.UI.LinkBox();
            this.CreateObjButton = new System.Windows.Forms.Button();
            this.TotalRecordsTextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.AllPlaceCheckBox = new System.Windows.Forms.CheckBox();
            this.SenderCheckBox = new System.Windows.Forms.CheckBox();
            this.CyclicLoadingCheckBox = new System.Windows.Forms.CheckBox();
            this.TiketСheckBox = new System.Windows.Forms.CheckBox();
            this.ShowcaseCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpProvider)).BeginInit();
            this.DocsTabPage.SuspendLayout();
            this.MainTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 26;
            this.label1.Text = "Дата с:";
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
            this.DocsTabPage.Controls.Add(this.DocsStandardListForm);
            this.DocsTabPage.Location = new System.Drawing.Point(4, 22);
            this.DocsTabPage.Name = "DocsTabPage";
            this.DocsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.DocsTabPage.Size = new System.Drawing.Size(845, 353);
            this.DocsTabPage.TabIndex = 0;
            this.DocsTabPage.Text = "Документы";
            this.DocsTabPage.UseVisualStyleBackColor = true;
            // 
            // DocsStandardListForm
            // 
            this.DocsStandardListForm.AutoRefreshAllowed = false;
            this.DocsStandardListForm.AutoScroll = true;
            this.DocsStandardListForm.AutoScrollMinSize = new System.Drawing.Size(0, 132);
            this.DocsStandardListForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DocsStandardListForm.ForceReadOnly = false;
            this.DocsStandardListForm.HideSelection = false;
            this.DocsStandardListForm.Location = new System.Drawing.Point(3, 3);
            this.DocsStandardListForm.Name = "DocsStandardListForm";
            this.DocsStandardListForm.ProcessIndicatorVisible = false;
            this.DocsStandardListForm.Size = new System.Drawing.Size(839, 347);
            this.DocsStandardListForm.TabIndex = 2;
            // 
            // MainTabControl
            // 
            this.MainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainTabControl.Controls.Add(this.DocsTabPage);
            this.MainTabControl.Location = new System.Drawing.Point(3, 198);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(853, 379);
            this.MainTabControl.TabIndex = 9;
            // 
            // DocsButton
            // 
            this.DocsButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DocsButton.Location = new System.Drawing.Point(3, 135);
            this.DocsButton.Name = "DocsButton";
            this.DocsButton.Size = new System.Drawing.Size(849, 23);
            this.DocsButton.TabIndex = 8;
            this.DocsButton.Text = "Запросить документы";
            this.DocsButton.UseVisualStyleBackColor = true;
            this.DocsButton.Click += new System.EventHandler(this.DocsButton_Click);
            // 
            // SenderLinkBox
            // 
            this.SenderLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SenderLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SenderLinkBox.Location = new System.Drawing.Point(87, 56);
            this.SenderLinkBox.Name = "SenderLinkBox";
            this.SenderLinkBox.Size = new System.Drawing.Size(669, 20);
            this.SenderLinkBox.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 59);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 33;
            this.label4.Text = "Отправитель:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(253, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(22, 13);
            this.label2.TabIndex = 29;
            this.label2.Text = "по:";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(126, 85);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(111, 13);
            this.label5.TabIndex = 36;
            this.label5.Text = "Количество записей";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(5, 85);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(70, 13);
            this.label6.TabIndex = 37;
            this.label6.Text = "Запросить с";
            // 
            // StartDateDateTimePicker
            // 
            this.StartDateDateTimePicker.Checked = false;
            this.StartDateDateTimePicker.Location = new System.Drawing.Point(87, 30);
            this.StartDateDateTimePicker.Name = "StartDateDateTimePicker";
            this.StartDateDateTimePicker.ShowCheckBox = true;
            this.StartDateDateTimePicker.Size = new System.Drawing.Size(160, 20);
            this.StartDateDateTimePicker.TabIndex = 1;
            // 
            // EndDateDateTimePicker
            // 
            this.EndDateDateTimePicker.Checked = false;
            this.EndDateDateTimePicker.Location = new System.Drawing.Point(281, 30);
            this.EndDateDateTimePicker.Name = "EndDateDateTimePicker";
            this.EndDateDateTimePicker.ShowCheckBox = true;
            this.EndDateDateTimePicker.Size = new System.Drawing.Size(160, 20);
            this.EndDateDateTimePicker.TabIndex = 2;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(619, 85);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 42;
            this.label7.Text = "Тип запроса:";
            // 
            // RequestTypeСomboBox
            // 
            this.RequestTypeСomboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RequestTypeСomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.RequestTypeСomboBox.Items.AddRange(new object[] {
            "Входящие документы",
            "Исходящие документы"});
            this.RequestTypeСomboBox.Location = new System.Drawing.Point(699, 82);
            this.RequestTypeСomboBox.Name = "RequestTypeСomboBox";
            this.RequestTypeСomboBox.Size = new System.Drawing.Size(153, 21);
            this.RequestTypeСomboBox.TabIndex = 6;
            this.RequestTypeСomboBox.SelectedIndexChanged += new System.EventHandler(this.RequestTypeСomboBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 31;
            this.label3.Text = "Схема:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(5, 111);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(44, 13);
            this.label8.TabIndex = 45;
            this.label8.Text = "Статус:";
            // 
            // StatusComboBox
            // 
            this.StatusComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StatusComboBox.Enabled = false;
            this.StatusComboBox.Items.AddRange(new object[] {
            "Загрузка документа",
            "Документ включен в группу",
            "Первичная обработка документа",
            "Обработка документа системой",
            "Подготовка ответа",
            "Документ обработан, ответ подготовлен",
            "Ошибка обработки",
            "Ошибка обработки, ответ подготовлен"});
            this.StatusComboBox.Location = new System.Drawing.Point(87, 108);
            this.StatusComboBox.Name = "StatusComboBox";
            this.StatusComboBox.Size = new System.Drawing.Size(765, 21);
            this.StatusComboBox.TabIndex = 7;
            // 
            // CountNumBox
            // 
            this.CountNumBox.Location = new System.Drawing.Point(243, 82);
            this.CountNumBox.Name = "CountNumBox";
            this.CountNumBox.Size = new System.Drawing.Size(63, 20);
            this.CountNumBox.TabIndex = 5;
            // 
            // OrderNumBox
            // 
            this.OrderNumBox.Location = new System.Drawing.Point(87, 82);
            this.OrderNumBox.Name = "OrderNumBox";
            this.OrderNumBox.Size = new System.Drawing.Size(33, 20);
            this.OrderNumBox.TabIndex = 4;
            // 
            // SchemaLinkBox
            // 
            this.SchemaLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SchemaLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SchemaLinkBox.Location = new System.Drawing.Point(87, 4);
            this.SchemaLinkBox.Name = "SchemaLinkBox";
            this.SchemaLinkBox.Size = new System.Drawing.Size(765, 20);
            this.SchemaLinkBox.TabIndex = 48;
            // 
            // CreateObjButton
            // 
            this.CreateObjButton.Location = new System.Drawing.Point(3, 164);
            this.CreateObjButton.Name = "CreateObjButton";
            this.CreateObjButton.Size = new System.Drawing.Size(234, 23);
            this.CreateObjButton.TabIndex = 49;
            this.CreateObjButton.Text = "Создать накладную";
            this.CreateObjButton.UseVisualStyleBackColor = true;
            this.CreateObjButton.Click += new System.EventHandler(this.CreateObjButton_Click);
            // 
            // TotalRecordsTextBox
            // 
            this.TotalRecordsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TotalRecordsTextBox.Enabled = false;
            this.TotalRecordsTextBox.Location = new System.Drawing.Point(789, 164);
            this.TotalRecordsTextBox.Name = "TotalRecordsTextBox";
            this.TotalRecordsTextBox.ReadOnly = true;
            this.TotalRecordsTextBox.Size = new System.Drawing.Size(63, 20);
            this.TotalRecordsTextBox.TabIndex = 50;
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(647, 167);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(136, 13);
            this.label9.TabIndex = 51;
            this.label9.Text = "Итоговое кол-во записей";
            // 
            // AllPlaceCheckBox
            // 
            this.AllPlaceCheckBox.AutoSize = true;
            this.AllPlaceCheckBox.Location = new System.Drawing.Point(447, 32);
            this.AllPlaceCheckBox.Name = "AllPlaceCheckBox";
            this.AllPlaceCheckBox.Size = new System.Drawing.Size(179, 17);
            this.AllPlaceCheckBox.TabIndex = 52;
            this.AllPlaceCheckBox.Text = "Не учитывать место хранения";
            this.AllPlaceCheckBox.UseVisualStyleBackColor = true;
            // 
            // SenderCheckBox
            // 
            this.SenderCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SenderCheckBox.AutoSize = true;
            this.SenderCheckBox.Location = new System.Drawing.Point(762, 58);
            this.SenderCheckBox.Name = "SenderCheckBox";
            this.SenderCheckBox.Size = new System.Drawing.Size(90, 17);
            this.SenderCheckBox.TabIndex = 53;
            this.SenderCheckBox.Text = "Поставщики";
            this.SenderCheckBox.UseVisualStyleBackColor = true;
            this.SenderCheckBox.CheckedChanged += new System.EventHandler(this.SenderCheckBox_CheckedChanged);
            // 
            // CyclicLoadingCheckBox
            // 
            this.CyclicLoadingCheckBox.AutoSize = true;
            this.CyclicLoadingCheckBox.Location = new System.Drawing.Point(312, 84);
            this.CyclicLoadingCheckBox.Name = "CyclicLoadingCheckBox";
            this.CyclicLoadingCheckBox.Size = new System.Drawing.Size(142, 17);
            this.CyclicLoadingCheckBox.TabIndex = 54;
            this.CyclicLoadingCheckBox.Text = "Циклическая загрузка";
            this.CyclicLoadingCheckBox.UseVisualStyleBackColor = true;
            // 
            // TiketСheckBox
            // 
            this.TiketСheckBox.AutoSize = true;
            this.TiketСheckBox.Location = new System.Drawing.Point(632, 32);
            this.TiketСheckBox.Name = "TiketСheckBox";
            this.TiketСheckBox.Size = new System.Drawing.Size(119, 17);
            this.TiketСheckBox.TabIndex = 55;
            this.TiketСheckBox.Text = "Запрос квитанций";
            this.TiketСheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowcaseCheckBox
            // 
            this.ShowcaseCheckBox.AutoSize = true;
            this.ShowcaseCheckBox.Location = new System.Drawing.Point(757, 32);
            this.ShowcaseCheckBox.Name = "ShowcaseCheckBox";
            this.ShowcaseCheckBox.Size = new System.Drawing.Size(68, 17);
            this.ShowcaseCheckBox.TabIndex = 56;
            this.ShowcaseCheckBox.Text = "Витрина";
            this.ShowcaseCheckBox.UseVisualStyleBackColor = true;
            // 
            // DocumentsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ShowcaseCheckBox);
            this.Controls.Add(this.TiketСheckBox);
            this.Controls.Add(this.CyclicLoadingCheckBox);
            this.Controls.Add(this.SenderCheckBox);
            this.Controls.Add(this.AllPlaceCheckBox);
            this.Controls.Add(this.TotalRecordsTextBox);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.CreateObjButton);
            this.Controls.Add(this.SchemaLinkBox);
            this.Controls.Add(this.OrderNumBox);
            this.Controls.Add(this.CountNumBox);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.StatusComboBox);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.RequestTypeСomboBox);
            this.Controls.Add(this.EndDateDateTimePicker);
            this.Controls.Add(this.StartDateDateTimePicker);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.SenderLinkBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.DocsButton);
            this.Controls.Add(this.MainTabControl);
            this.Controls.Add(this.label1);
            this.FetchMode = GEst.UI.FetchMode.Default;
            this.MinimumSize = new System.Drawing.Size(697, 580);
            this.Name = "DocumentsForm";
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

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.TabPage DocsTabPage;
        private System.Windows.Forms.TabControl MainTabControl;
        private System.Windows.Forms.Button DocsButton;
        private GEst.UI.LinkBox SenderLinkBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.DateTimePicker StartDateDateTimePicker;
        private System.Windows.Forms.DateTimePicker EndDateDateTimePicker;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox RequestTypeСomboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox StatusComboBox;
        private System.Windows.Forms.TextBox CountNumBox;
        private System.Windows.Forms.TextBox OrderNumBox;
        private GEst.UI.LinkBox SchemaLinkBox;
        private GEst.UI.StandardListForm DocsStandardListForm;
        private System.Windows.Forms.Button CreateObjButton;
        private System.Windows.Forms.TextBox TotalRecordsTextBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox AllPlaceCheckBox;
        private System.Windows.Forms.CheckBox SenderCheckBox;
        private System.Windows.Forms.CheckBox CyclicLoadingCheckBox;
        private System.Windows.Forms.CheckBox TiketСheckBox;
        private System.Windows.Forms.CheckBox ShowcaseCheckBox;




    }
}
