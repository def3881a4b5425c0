/*
 * A fixed-size editing panel for one GOODS_SUPPLIER record, with text, number, date and check-box
 * controls for its fields. The constructor builds every control through InitializeComponent. The
 * CustomInitControls override of STORDataForm then binds each control to one field path of the
 * record, calling SetDataPath and then Connect. The GoodsSupplier property reads the inherited
 * DataObjectAtPath as a GOODS_SUPPLIER. Dispose releases the designer container before the base
 * cleanup.
 */
using System.Drawing;
using System.Windows.Forms;
using VCLib.Expressions;
using GEst.UI;
using System.Runtime.Remoting;
using GEst;
using GEst.UI.Common;
using GEst.UI.ControlAcces;
using STOR.Entities;
using PHARM.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Connect, DataObjectAtPath, errorProvider and FetchMode come from STORDataForm, so this class
    /// only declares controls, lays them out and binds them.
    /// </summary>
    public class GoodsSupplierForm : STORDataForm
    {
        #region Объявления контролов 

        /// <summary>
        /// These fields are the bound editors, each paired with a field path in CustomInitControls.
        /// The declaration order here has no effect on tab order or layout, which
        /// InitializeComponent sets.
        /// </summary>
        GEst.UI.STORNumBox CodeSTORNumBox;
        GEst.UI.DbcTextBox NameDbcTextBox;
        GEst.UI.DbcTextBox AdressDbcTextBox;
        GEst.UI.DbcTextBox OGRNDbcTextBox;
        GEst.UI.DbcTextBox ShortNameDbcTextBox;
        GEst.UI.DbcTextBox EmailDbcTextBox;
        GEst.UI.VCLibDateBox BeginDateVCLibDateBox;
        GEst.UI.VCLibDateBox EndDateVCLibDateBox;
        GEst.UI.DbcCheckBox ActualDbcCheckBox;
        private System.Windows.Forms.Label CodeLabel;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.Label AdressLabel;
        private System.Windows.Forms.Label OGRNLabel;
        private System.Windows.Forms.Label ShortNameLabel;
        private System.Windows.Forms.Label EmailLabel;
        private System.Windows.Forms.Label BeginDateLabel;
        private System.Windows.Forms.Label EndDateLabel;
        private System.ComponentModel.IContainer components;
        DbcTextBox MarkIdTextBox;
        /// <summary>
        /// The generically named labels are paired with boxes only by position. label1 sits beside
        /// MarkIdTextBox, label3 beside OtherIDNumBox, label4 (ИНН, y=195) beside InnCodeTextBox
        /// (y=192), and label5 (КПП, y=221) beside KppCodeTextBox (y=218). Moving a box means
        /// moving its label by hand.
        /// </summary>
        private Label label1;
        private Label label3;
        private DbcNumBox OtherIDNumBox;
        private Label label5;
        private DbcTextBox InnCodeTextBox;
        private DbcTextBox KppCodeTextBox;
        private Label label4;

        #endregion

        /// <summary>
        /// Casts the bound data object on every call; an object of another type throws
        /// InvalidCastException.
        /// </summary>
        private GOODS_SUPPLIER GoodsSupplier
        {
            get
            {
                return (GOODS_SUPPLIER)DataObjectAtPath;
            }
        }

        public GoodsSupplierForm()

        {
            // This call creates every control field. CustomInitControls dereferences those fields,
            // so binding before this call would throw NullReferenceException.
            InitializeComponent();
        }

        #region Инициализация контролов 

        /// <summary>
        /// Each control is given its data path before Connect, so the order within a pair matters;
        /// a control left out of this list is shown but never loads or saves its field.
        /// </summary>
        protected override void CustomInitControls()
        {
            #region Устанавливаем привязки контролов к данным

            // The code box is created with ForceReadOnly and Editing off, so this binding only
            // displays the stored code; the form never writes it.
            CodeSTORNumBox.SetDataPath(GOODS_SUPPLIER.siaCode);
            Connect(CodeSTORNumBox);
            // The ID box's MinValue and MaxValue in InitializeComponent (0..100) are the designer's
            // defaults, as the code box's; typed input is not capped at 100.
            OtherIDNumBox.SetDataPath(GOODS_SUPPLIER.siaOtherId);
            Connect(OtherIDNumBox);
            // The remaining editors take TabIndex 1 through 12 in InitializeComponent. The
            // numbering runs in rows, not in the order these bindings are made.
            NameDbcTextBox.SetDataPath(GOODS_SUPPLIER.siaName);
            Connect(NameDbcTextBox);
            AdressDbcTextBox.SetDataPath(GOODS_SUPPLIER.siaAdress);
            Connect(AdressDbcTextBox);
            OGRNDbcTextBox.SetDataPath(GOODS_SUPPLIER.siaOGRN);
            Connect(OGRNDbcTextBox);
            ShortNameDbcTextBox.SetDataPath(GOODS_SUPPLIER.siaShortName);
            Connect(ShortNameDbcTextBox);
            EmailDbcTextBox.SetDataPath(GOODS_SUPPLIER.siaEmail);
            Connect(EmailDbcTextBox);
            BeginDateVCLibDateBox.SetDataPath(GOODS_SUPPLIER.siaBeginDate);
            Connect(BeginDateVCLibDateBox);
            EndDateVCLibDateBox.SetDataPath(GOODS_SUPPLIER.siaEndDate);
            Connect(EndDateVCLibDateBox);
            // The check box's caption is its own Text, so it has no separate label field.
            ActualDbcCheckBox.SetDataPath(GOODS_SUPPLIER.siaActual);
            Connect(ActualDbcCheckBox);
            MarkIdTextBox.SetDataPath(GOODS_SUPPLIER.siaMarkID);
            Connect(MarkIdTextBox);
            // INN and KPP boxes accept at most 13 characters each, set by MaxLength in
            // InitializeComponent.
            InnCodeTextBox.SetDataPath(GOODS_SUPPLIER.siaInn);
            Connect(InnCodeTextBox);
            KppCodeTextBox.SetDataPath(GOODS_SUPPLIER.siaKpp);
            Connect(KppCodeTextBox);


            #endregion
        }



        #endregion

        #region Объявления и инициализация контролов

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not from a finalizer, then
        /// lets the base release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base is called even when disposing is false, so its cleanup runs on both paths.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Minimum and maximum size both equal the panel size, 623 by 243, so the panel never
        /// resizes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoodsSupplierForm));
            CodeLabel = new System.Windows.Forms.Label();
            NameLabel = new System.Windows.Forms.Label();
            AdressLabel = new System.Windows.Forms.Label();
            OGRNLabel = new System.Windows.Forms.Label();
            ShortNameLabel = new System.Windows.Forms.Label();
            EmailLabel = new System.Windows.Forms.Label();
            BeginDateLabel = new System.Windows.Forms.Label();
            EndDateLabel = new System.Windows.Forms.Label();
            CodeSTORNumBox = new GEst.UI.STORNumBox();
            NameDbcTextBox = new GEst.UI.DbcTextBox();
            AdressDbcTextBox = new GEst.UI.DbcTextBox();
            OGRNDbcTextBox = new GEst.UI.DbcTextBox();
            ShortNameDbcTextBox = new GEst.UI.DbcTextBox();
            EmailDbcTextBox = new GEst.UI.DbcTextBox();
            BeginDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            EndDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            ActualDbcCheckBox = new GEst.UI.DbcCheckBox();
            label1 = new Label();
            MarkIdTextBox = new GEst.UI.DbcTextBox();
            label3 = new Label();
            OtherIDNumBox = new GEst.UI.DbcNumBox();
            label5 = new Label();
            InnCodeTextBox = new DbcTextBox();
            KppCodeTextBox = new DbcTextBox();
            label4 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            SuspendLayout();
            // 
            // CodeLabel
            // 
            CodeLabel.AutoSize = true;
            CodeLabel.Location = new System.Drawing.Point(12, 13);
            CodeLabel.Name = "CodeLabel";
            CodeLabel.Size = new System.Drawing.Size(29, 13);
            CodeLabel.TabIndex = 0;
            CodeLabel.Text = "Код:";
            // 
            // NameLabel
            // 
            NameLabel.AutoSize = true;
            NameLabel.Location = new System.Drawing.Point(248, 13);
            NameLabel.Name = "NameLabel";
            NameLabel.Size = new System.Drawing.Size(86, 13);
            NameLabel.TabIndex = 2;
            NameLabel.Text = "Наименование:";
            // 
            // AdressLabel
            // 
            AdressLabel.AutoSize = true;
            AdressLabel.Location = new System.Drawing.Point(13, 65);
            AdressLabel.Name = "AdressLabel";
            AdressLabel.Size = new System.Drawing.Size(41, 13);
            AdressLabel.TabIndex = 4;
            AdressLabel.Text = "Адрес:";
            // 
            // OGRNLabel
            // 
            OGRNLabel.AutoSize = true;
            OGRNLabel.Location = new System.Drawing.Point(13, 91);
            OGRNLabel.Name = "OGRNLabel";
            OGRNLabel.Size = new System.Drawing.Size(39, 13);
            OGRNLabel.TabIndex = 6;
            OGRNLabel.Text = "ОГРН:";
            // 
            // ShortNameLabel
            // 
            ShortNameLabel.AutoSize = true;
            ShortNameLabel.Location = new System.Drawing.Point(12, 39);
            ShortNameLabel.Name = "ShortNameLabel";
            ShortNameLabel.Size = new System.Drawing.Size(157, 13);
            ShortNameLabel.TabIndex = 8;
            ShortNameLabel.Text = "Сокращенное наименование:";
            // 
            // EmailLabel
            // 
            EmailLabel.AutoSize = true;
            EmailLabel.Location = new System.Drawing.Point(301, 91);
            EmailLabel.Name = "EmailLabel";
            EmailLabel.Size = new System.Drawing.Size(40, 13);
            EmailLabel.TabIndex = 10;
            EmailLabel.Text = "Почта:";
            // 
            // BeginDateLabel
            // 
            BeginDateLabel.AutoSize = true;
            BeginDateLabel.Location = new System.Drawing.Point(13, 117);
            BeginDateLabel.Name = "BeginDateLabel";
            BeginDateLabel.Size = new System.Drawing.Size(45, 13);
            BeginDateLabel.TabIndex = 12;
            BeginDateLabel.Text = "Дата с:";
            // 
            // EndDateLabel
            // 
            EndDateLabel.AutoSize = true;
            EndDateLabel.Location = new System.Drawing.Point(301, 117);
            EndDateLabel.Name = "EndDateLabel";
            EndDateLabel.Size = new System.Drawing.Size(22, 13);
            EndDateLabel.TabIndex = 14;
            EndDateLabel.Text = "по:";
            // 
            // CodeSTORNumBox
            // 
            CodeSTORNumBox.Editing = false;
            CodeSTORNumBox.ForceReadOnly = true;
            CodeSTORNumBox.Location = new System.Drawing.Point(175, 10);
            CodeSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            CodeSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            CodeSTORNumBox.Name = "CodeSTORNumBox";
            CodeSTORNumBox.Size = new System.Drawing.Size(67, 20);
            CodeSTORNumBox.TabIndex = 0;
            // 
            // NameDbcTextBox
            // 
            NameDbcTextBox.Location = new System.Drawing.Point(340, 10);
            NameDbcTextBox.Name = "NameDbcTextBox";
            NameDbcTextBox.Size = new System.Drawing.Size(279, 20);
            NameDbcTextBox.TabIndex = 1;
            // 
            // AdressDbcTextBox
            // 
            AdressDbcTextBox.Location = new System.Drawing.Point(175, 62);
            AdressDbcTextBox.Name = "AdressDbcTextBox";
            AdressDbcTextBox.Size = new System.Drawing.Size(444, 20);
            AdressDbcTextBox.TabIndex = 3;
            // 
            // OGRNDbcTextBox
            // 
            OGRNDbcTextBox.Location = new System.Drawing.Point(175, 88);
            OGRNDbcTextBox.Name = "OGRNDbcTextBox";
            OGRNDbcTextBox.Size = new System.Drawing.Size(120, 20);
            OGRNDbcTextBox.TabIndex = 4;
            // 
            // ShortNameDbcTextBox
            // 
            ShortNameDbcTextBox.Location = new System.Drawing.Point(175, 36);
            ShortNameDbcTextBox.Name = "ShortNameDbcTextBox";
            ShortNameDbcTextBox.Size = new System.Drawing.Size(444, 20);
            ShortNameDbcTextBox.TabIndex = 2;
            // 
            // EmailDbcTextBox
            // 
            EmailDbcTextBox.Location = new System.Drawing.Point(347, 88);
            EmailDbcTextBox.Name = "EmailDbcTextBox";
            EmailDbcTextBox.Size = new System.Drawing.Size(272, 20);
            EmailDbcTextBox.TabIndex = 5;
            // 
            // BeginDateVCLibDateBox
            // 
            BeginDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            BeginDateVCLibDateBox.EditTextInShortDateFromat = true;
            BeginDateVCLibDateBox.Location = new System.Drawing.Point(175, 114);
            BeginDateVCLibDateBox.Name = "BeginDateVCLibDateBox";
            BeginDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            BeginDateVCLibDateBox.TabIndex = 6;
            // 
            // EndDateVCLibDateBox
            // 
            EndDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            EndDateVCLibDateBox.EditTextInShortDateFromat = true;
            EndDateVCLibDateBox.Location = new System.Drawing.Point(347, 114);
            EndDateVCLibDateBox.Name = "EndDateVCLibDateBox";
            EndDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            EndDateVCLibDateBox.TabIndex = 7;
            // 
            // ActualDbcCheckBox
            // 
            ActualDbcCheckBox.AutoSize = true;
            ActualDbcCheckBox.Location = new System.Drawing.Point(545, 114);
            ActualDbcCheckBox.Name = "ActualDbcCheckBox";
            ActualDbcCheckBox.Size = new System.Drawing.Size(74, 17);
            ActualDbcCheckBox.TabIndex = 8;
            ActualDbcCheckBox.Text = "Активное";
            ActualDbcCheckBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 140);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(94, 13);
            label1.TabIndex = 18;
            label1.Text = "Код маркировки:";
            // 
            // MarkIdTextBox
            // 
            MarkIdTextBox.Location = new System.Drawing.Point(175, 140);
            MarkIdTextBox.Name = "MarkIdTextBox";
            MarkIdTextBox.Size = new System.Drawing.Size(292, 20);
            MarkIdTextBox.TabIndex = 9;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(12, 169);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(131, 13);
            label3.TabIndex = 60;
            label3.Text = "ID в других программах:";
            // 
            // OtherIDNumBox
            // 
            OtherIDNumBox.AllowDrop = true;
            OtherIDNumBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            OtherIDNumBox.Location = new System.Drawing.Point(175, 166);
            OtherIDNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            OtherIDNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            OtherIDNumBox.Name = "OtherIDNumBox";
            OtherIDNumBox.Size = new System.Drawing.Size(116, 20);
            OtherIDNumBox.TabIndex = 10;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(13, 221);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(30, 13);
            label5.TabIndex = 64;
            label5.Text = "КПП";
            // 
            // InnCodeTextBox
            // 
            InnCodeTextBox.Location = new System.Drawing.Point(175, 192);
            InnCodeTextBox.MaxLength = 13;
            InnCodeTextBox.Name = "InnCodeTextBox";
            InnCodeTextBox.Size = new System.Drawing.Size(116, 20);
            InnCodeTextBox.TabIndex = 11;
            // 
            // KppCodeTextBox
            // 
            KppCodeTextBox.Location = new System.Drawing.Point(175, 218);
            KppCodeTextBox.MaxLength = 13;
            KppCodeTextBox.Name = "KppCodeTextBox";
            KppCodeTextBox.Size = new System.Drawing.Size(116, 20);
            KppCodeTextBox.TabIndex = 12;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(13, 195);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(31, 13);
            label4.TabIndex = 63;
            label4.Text = "ИНН";
            // 
            // GoodsSupplierForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label5);
            Controls.Add(InnCodeTextBox);
            Controls.Add(KppCodeTextBox);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(OtherIDNumBox);
            Controls.Add(MarkIdTextBox);
            Controls.Add(label1);
            Controls.Add(CodeLabel);
            Controls.Add(CodeSTORNumBox);
            Controls.Add(NameLabel);
            Controls.Add(NameDbcTextBox);
            Controls.Add(AdressLabel);
            Controls.Add(AdressDbcTextBox);
            Controls.Add(OGRNLabel);
            Controls.Add(OGRNDbcTextBox);
            Controls.Add(ShortNameLabel);
            Controls.Add(ShortNameDbcTextBox);
            Controls.Add(EmailLabel);
            Controls.Add(EmailDbcTextBox);
            Controls.Add(BeginDateLabel);
            Controls.Add(BeginDateVCLibDateBox);
            Controls.Add(EndDateLabel);
            Controls.Add(EndDateVCLibDateBox);
            Controls.Add(ActualDbcCheckBox);
            FetchMode = GEst.UI.FetchMode.Default;
            MaximumSize = new System.Drawing.Size(623, 243);
            MinimumSize = new System.Drawing.Size(623, 243);
            Name = "GoodsSupplierForm";
            Size = new System.Drawing.Size(623, 243);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
    }


}
