/*
 * Shows one STORAGE_REST_ON_DAY record in a fixed-size data form: its date, opening and closing
 * rest, incoming and outgoing amounts, and a read-only link to the stock remains. The constructor
 * builds and lays out the controls, and the CustomInitControls override binds each one to a field
 * path of the record and connects it to the base form.
 */
using System.Drawing;
using System.Windows.Forms;

using GEst.UI;
using GEst.UI.Common;
using GEst.Expression;

using STOR.Entities;

namespace STOR.Client
{
    public class StorageRestOnDayForm : STORDataForm
    {
        private System.ComponentModel.IContainer components;

        #region controls

        private VCLibDateBox DateVCLibDateBox;
        private STORNumBox RestInSTORNumBox;
        private STORNumBox RestOutSTORNumBox;
        private STORNumBox OverInSTORNumBox;
        private STORNumBox OverOutSTORNumBox;
        private VCLibLinkBox RemainVCLibLinkBox;

        private Label DateLabel;
        private Label RestInLabel;
        private Label RestOutLabel;
        private Label OverInLabel;
        private Label OverOutLabel;
        private Label RemainLabel;

        #endregion

        #region служебные свойства

        /// <summary>
        /// Explicit cast of the base form's bound object: a null object gives null, and an object
        /// of another type throws InvalidCastException.
        /// </summary>
        private STORAGE_REST_ON_DAY StorageRestOnDay
        {
            get
            {
                return (STORAGE_REST_ON_DAY)this.DataObjectAtPath;
            }
        }

        #endregion

        #region Инициализация

        public StorageRestOnDayForm() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each of the six editors first gets the path of its record field and is then registered
        /// with the form through Connect. The labels are left unbound.
        /// </summary>
        protected override void CustomInitControls()
        {
            DateVCLibDateBox.SetDataPath(STORAGE_REST_ON_DAY.siaDate);
            this.Connect(DateVCLibDateBox);

            RestInSTORNumBox.SetDataPath(STORAGE_REST_ON_DAY.siaRestIn);
            this.Connect(RestInSTORNumBox);

            RestOutSTORNumBox.SetDataPath(STORAGE_REST_ON_DAY.siaRestOut);
            this.Connect(RestOutSTORNumBox);

            OverInSTORNumBox.SetDataPath(STORAGE_REST_ON_DAY.siaOverIn);
            this.Connect(OverInSTORNumBox);

            OverOutSTORNumBox.SetDataPath(STORAGE_REST_ON_DAY.siaOverOut);
            this.Connect(OverOutSTORNumBox);

            RemainVCLibLinkBox.SetDataPath(STORAGE_REST_ON_DAY.sipRemain);
            this.Connect(RemainVCLibLinkBox);
        }

        /// <summary>
        /// Очистка использованных ресурсов.
        /// </summary>
        /// <param name="disposing">true, если управляемый ресурс должен быть удален; иначе — false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so the null check keeps Dispose from
            // failing. The base form is disposed either way.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DateLabel = new Label();
            RestInLabel = new Label();
            RestOutLabel = new Label();
            OverInLabel = new Label();
            OverOutLabel = new Label();
            RemainLabel = new Label();
            DateVCLibDateBox = new VCLibDateBox();
            RestInSTORNumBox = new STORNumBox();
            RestOutSTORNumBox = new STORNumBox();
            OverInSTORNumBox = new STORNumBox();
            OverOutSTORNumBox = new STORNumBox();
            RemainVCLibLinkBox = new VCLibLinkBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // DateLabel
            // 
            DateLabel.AutoSize = true;
            DateLabel.Location = new System.Drawing.Point(6, 6);
            DateLabel.Name = "DateLabel";
            DateLabel.Size = new System.Drawing.Size(36, 13);
            DateLabel.TabIndex = 0;
            DateLabel.Text = "Дата:";
            // 
            // RestInLabel
            // 
            RestInLabel.AutoSize = true;
            RestInLabel.Location = new System.Drawing.Point(6, 32);
            RestInLabel.Name = "RestInLabel";
            RestInLabel.Size = new System.Drawing.Size(126, 13);
            RestInLabel.TabIndex = 2;
            RestInLabel.Text = "Остаток на начало дня:";
            // 
            // RestOutLabel
            // 
            RestOutLabel.AutoSize = true;
            RestOutLabel.Location = new System.Drawing.Point(6, 58);
            RestOutLabel.Name = "RestOutLabel";
            RestOutLabel.Size = new System.Drawing.Size(121, 13);
            RestOutLabel.TabIndex = 4;
            RestOutLabel.Text = "Остаток на конец дня:";
            // 
            // OverInLabel
            // 
            OverInLabel.AutoSize = true;
            OverInLabel.Location = new System.Drawing.Point(6, 84);
            OverInLabel.Name = "OverInLabel";
            OverInLabel.Size = new System.Drawing.Size(47, 13);
            OverInLabel.TabIndex = 6;
            OverInLabel.Text = "Приход:";
            // 
            // OverOutLabel
            // 
            OverOutLabel.AutoSize = true;
            OverOutLabel.Location = new System.Drawing.Point(6, 110);
            OverOutLabel.Name = "OverOutLabel";
            OverOutLabel.Size = new System.Drawing.Size(46, 13);
            OverOutLabel.TabIndex = 8;
            OverOutLabel.Text = "Расход:";
            // 
            // RemainLabel
            // 
            RemainLabel.AutoSize = true;
            RemainLabel.Location = new System.Drawing.Point(6, 136);
            RemainLabel.Name = "RemainLabel";
            RemainLabel.Size = new System.Drawing.Size(144, 13);
            RemainLabel.TabIndex = 10;
            RemainLabel.Text = "Остатки товара на складе:";
            // 
            // DateVCLibDateBox
            // 
            DateVCLibDateBox.EditTextInShortDateFromat = true;
            DateVCLibDateBox.Location = new System.Drawing.Point(156, 3);
            DateVCLibDateBox.Name = "DateVCLibDateBox";
            DateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            DateVCLibDateBox.TabIndex = 1;
            // 
            // RestInSTORNumBox
            // 
            RestInSTORNumBox.Editing = false;
            RestInSTORNumBox.Location = new System.Drawing.Point(156, 29);
            RestInSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            RestInSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            RestInSTORNumBox.Name = "RestInSTORNumBox";
            RestInSTORNumBox.Size = new System.Drawing.Size(58, 20);
            RestInSTORNumBox.TabIndex = 3;
            // 
            // RestOutSTORNumBox
            // 
            RestOutSTORNumBox.Editing = false;
            RestOutSTORNumBox.Location = new System.Drawing.Point(156, 55);
            RestOutSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            RestOutSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            RestOutSTORNumBox.Name = "RestOutSTORNumBox";
            RestOutSTORNumBox.Size = new System.Drawing.Size(58, 20);
            RestOutSTORNumBox.TabIndex = 5;
            // 
            // OverInSTORNumBox
            // 
            OverInSTORNumBox.Editing = false;
            OverInSTORNumBox.Location = new System.Drawing.Point(156, 81);
            OverInSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            OverInSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            OverInSTORNumBox.Name = "OverInSTORNumBox";
            OverInSTORNumBox.Size = new System.Drawing.Size(58, 20);
            OverInSTORNumBox.TabIndex = 7;
            // 
            // OverOutSTORNumBox
            // 
            OverOutSTORNumBox.Editing = false;
            OverOutSTORNumBox.Location = new System.Drawing.Point(156, 107);
            OverOutSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            OverOutSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            OverOutSTORNumBox.Name = "OverOutSTORNumBox";
            OverOutSTORNumBox.Size = new System.Drawing.Size(58, 20);
            OverOutSTORNumBox.TabIndex = 9;
            // 
            // RemainVCLibLinkBox
            // 
            RemainVCLibLinkBox.EnteredText = "";
            RemainVCLibLinkBox.ForceReadOnly = true;
            RemainVCLibLinkBox.Location = new System.Drawing.Point(156, 133);
            RemainVCLibLinkBox.Name = "RemainVCLibLinkBox";
            RemainVCLibLinkBox.Size = new System.Drawing.Size(224, 20);
            RemainVCLibLinkBox.TabIndex = 11;
            // 
            // StorageRestOnDayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(DateLabel);
            this.Controls.Add(DateVCLibDateBox);
            this.Controls.Add(RestInLabel);
            this.Controls.Add(RestInSTORNumBox);
            this.Controls.Add(RestOutLabel);
            this.Controls.Add(RestOutSTORNumBox);
            this.Controls.Add(OverInLabel);
            this.Controls.Add(OverInSTORNumBox);
            this.Controls.Add(OverOutLabel);
            this.Controls.Add(OverOutSTORNumBox);
            this.Controls.Add(RemainLabel);
            this.Controls.Add(RemainVCLibLinkBox);
            this.FetchMode = GEst.UI.FetchMode.NotSet;
            this.FormSaveBehaviour = GEst.UI.SaveBehaviour.Confirm;
            this.MaximumSize = new Size(385, 158);
            this.MinimumSize = new Size(385, 158);
            this.Name = "StorageRestOnDayForm";
            this.Size = new System.Drawing.Size(385, 158);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
