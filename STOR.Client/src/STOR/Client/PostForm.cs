/*
 * Edits one POST record on a fixed-size panel built on STORDataForm: hire and dismissal dates,
 * last, first and father's name, SNILS and INN. The constructor builds the controls through
 * InitializeComponent. The CustomInitControls override then binds each control to its POST
 * attribute path and connects it to the form. The panel sets FetchMode to ReLoad.
 */
using System.Windows.Forms;
using System.ComponentModel;

using GEst.UI;
using GEst.Expression;

using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Представляет должности лиц выдающих разрешения
    /// </summary>
    public class PostForm : STORDataForm
    {
        #region свойства
        /// <summary>
        /// This is a direct cast: a data object of another type throws InvalidCastException, while
        /// null passes through as null.
        /// </summary>
        POST Post { get { return (POST)this.DataObjectAtPath; } }
        #endregion

        #region поля

        /// <summary>
        /// Designer container for components; Dispose releases it only when it is not null.
        /// </summary>
        private IContainer components;
        private VCLibDateBox DateBeginVCLibDateBox;
        private VCLibDateBox DateEndVCLibDateBox;
        private DbcTextBox FirstNameDbcTextBox;
        /// <summary>
        /// The box tab indexes 0 to 4 follow the rows from top to bottom. Last name (y 61, index 2)
        /// therefore comes before first name (y 86, index 3), although first name is declared
        /// first.
        /// </summary>
        private DbcTextBox LastNameDbcTextBox;
        private DbcTextBox FatherNameDbcTextBox;
        private Label DateBeginLabel;
        private Label DateEndLabel;
        private Label FirstNameLabel;
        private Label LastNameLabel;
        private Label FatherNameLabel;
        private Label label1;
        private STORMaskedTextBox SnilsTextBox;
        private Label label2;
        private DbcTextBox InnTextBox;
        #endregion

        #region методы    
        
        /// <summary>
        /// Конструктор класса
        /// </summary>       
        public PostForm()
        {
            // Creates and places every control, so the fields that CustomInitControls dereferences
            // are set before it runs.
            InitializeComponent();
        }
        /// <summary>
        /// Инициализация контролов
        /// </summary>
        protected override void CustomInitControls()
		{
			// Each field gets its data path first and is then connected to the form.
			this.DateBeginVCLibDateBox.SetDataPath(POST.siaDateBegin);
			this.Connect(this.DateBeginVCLibDateBox);
			this.DateEndVCLibDateBox.SetDataPath(POST.siaDateEnd);
			this.Connect(this.DateEndVCLibDateBox);
			this.FirstNameDbcTextBox.SetDataPath(POST.siaFirstName);
			this.Connect(this.FirstNameDbcTextBox);
			this.LastNameDbcTextBox.SetDataPath(POST.siaLastName);
			this.Connect(this.LastNameDbcTextBox);
			this.FatherNameDbcTextBox.SetDataPath(POST.siaFatherName);
			this.Connect(this.FatherNameDbcTextBox);
            // The mask takes eleven digits in groups of 3, 3, 3 and 2, for example 123-456-789 01.
            this.SnilsTextBox.SetDataPath(POST.siaSnils);
            this.Connect(this.SnilsTextBox);
            this.InnTextBox.SetDataPath(POST.siaInn);
			this.Connect(this.InnTextBox);            
		}

        protected override void Dispose(bool disposing)
        {
            // The container is released only on explicit disposal; when called with disposing
            // false, managed objects are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        #region Код, автоматически созаднный конструктором Windows
        /// <summary>
        /// Minimum and maximum size are both 470 by 162, so the panel cannot be resized. The lowest
        /// row starts at y 137 and, being 20 high, ends at 157, inside that height.
        /// </summary>
        private void InitializeComponent()
        {
            this.DateBeginLabel = new System.Windows.Forms.Label();
            this.DateEndLabel = new System.Windows.Forms.Label();
            this.FirstNameLabel = new System.Windows.Forms.Label();
            this.LastNameLabel = new System.Windows.Forms.Label();
            this.FatherNameLabel = new System.Windows.Forms.Label();
            this.DateBeginVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.DateEndVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.FirstNameDbcTextBox = new GEst.UI.DbcTextBox();
            this.LastNameDbcTextBox = new GEst.UI.DbcTextBox();
            this.FatherNameDbcTextBox = new GEst.UI.DbcTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SnilsTextBox = new GEst.UI.STORMaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.InnTextBox = new GEst.UI.DbcTextBox();
           
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // DateBeginLabel
            // 
            this.DateBeginLabel.AutoSize = true;
            this.DateBeginLabel.Location = new System.Drawing.Point(12, 10);
            this.DateBeginLabel.Name = "DateBeginLabel";
            this.DateBeginLabel.Size = new System.Drawing.Size(129, 13);
            this.DateBeginLabel.TabIndex = 0;
            this.DateBeginLabel.Text = "Дата приема на работу:";
            // 
            // DateEndLabel
            // 
            this.DateEndLabel.AutoSize = true;
            this.DateEndLabel.Location = new System.Drawing.Point(12, 35);
            this.DateEndLabel.Name = "DateEndLabel";
            this.DateEndLabel.Size = new System.Drawing.Size(98, 13);
            this.DateEndLabel.TabIndex = 2;
            this.DateEndLabel.Text = "Дата увольнения:";
            // 
            // FirstNameLabel
            // 
            this.FirstNameLabel.AutoSize = true;
            this.FirstNameLabel.Location = new System.Drawing.Point(12, 89);
            this.FirstNameLabel.Name = "FirstNameLabel";
            this.FirstNameLabel.Size = new System.Drawing.Size(32, 13);
            this.FirstNameLabel.TabIndex = 4;
            this.FirstNameLabel.Text = "Имя:";
            // 
            // LastNameLabel
            // 
            this.LastNameLabel.AutoSize = true;
            this.LastNameLabel.Location = new System.Drawing.Point(12, 64);
            this.LastNameLabel.Name = "LastNameLabel";
            this.LastNameLabel.Size = new System.Drawing.Size(59, 13);
            this.LastNameLabel.TabIndex = 6;
            this.LastNameLabel.Text = "Фамилия:";
            // 
            // FatherNameLabel
            // 
            this.FatherNameLabel.AutoSize = true;
            this.FatherNameLabel.Location = new System.Drawing.Point(12, 115);
            this.FatherNameLabel.Name = "FatherNameLabel";
            this.FatherNameLabel.Size = new System.Drawing.Size(57, 13);
            this.FatherNameLabel.TabIndex = 8;
            this.FatherNameLabel.Text = "Отчество:";
            // 
            // DateBeginVCLibDateBox
            // 
            this.DateBeginVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DateBeginVCLibDateBox.EditTextInShortDateFromat = true;
            this.DateBeginVCLibDateBox.Location = new System.Drawing.Point(240, 10);
            this.DateBeginVCLibDateBox.Name = "DateBeginVCLibDateBox";
            this.DateBeginVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.DateBeginVCLibDateBox.TabIndex = 0;
            // 
            // DateEndVCLibDateBox
            // 
            this.DateEndVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DateEndVCLibDateBox.EditTextInShortDateFromat = true;
            this.DateEndVCLibDateBox.Location = new System.Drawing.Point(240, 35);
            this.DateEndVCLibDateBox.Name = "DateEndVCLibDateBox";
            this.DateEndVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.DateEndVCLibDateBox.TabIndex = 1;
            // 
            // FirstNameDbcTextBox
            // 
            this.FirstNameDbcTextBox.Location = new System.Drawing.Point(240, 86);
            this.FirstNameDbcTextBox.Name = "FirstNameDbcTextBox";
            this.FirstNameDbcTextBox.Size = new System.Drawing.Size(224, 20);
            this.FirstNameDbcTextBox.TabIndex = 3;
            // 
            // LastNameDbcTextBox
            // 
            this.LastNameDbcTextBox.Location = new System.Drawing.Point(240, 61);
            this.LastNameDbcTextBox.Name = "LastNameDbcTextBox";
            this.LastNameDbcTextBox.Size = new System.Drawing.Size(224, 20);
            this.LastNameDbcTextBox.TabIndex = 2;
            // 
            // FatherNameDbcTextBox
            // 
            this.FatherNameDbcTextBox.Location = new System.Drawing.Point(240, 112);
            this.FatherNameDbcTextBox.Name = "FatherNameDbcTextBox";
            this.FatherNameDbcTextBox.Size = new System.Drawing.Size(224, 20);
            this.FatherNameDbcTextBox.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Снилс:";
            // 
            // SnilsTextBox
            // 
            this.SnilsTextBox.Editing = false;
            this.SnilsTextBox.Location = new System.Drawing.Point(240, 137);
            this.SnilsTextBox.Mask = "999-999-999 99";
            this.SnilsTextBox.Name = "SnilsTextBox";
            this.SnilsTextBox.Size = new System.Drawing.Size(87, 20);
            this.SnilsTextBox.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(333, 140);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Инн:";
            // 
            // InnTextBox
            // 
            this.InnTextBox.Location = new System.Drawing.Point(369, 138);
            this.InnTextBox.Name = "InnTextBox";
            this.InnTextBox.Size = new System.Drawing.Size(91, 20);
            this.InnTextBox.TabIndex = 12;
            // 
            // PostForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.InnTextBox);
            this.Controls.Add(this.SnilsTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.DateBeginLabel);
            this.Controls.Add(this.DateBeginVCLibDateBox);
            this.Controls.Add(this.DateEndLabel);
            this.Controls.Add(this.DateEndVCLibDateBox);
            this.Controls.Add(this.FirstNameLabel);
            this.Controls.Add(this.FirstNameDbcTextBox);
            this.Controls.Add(this.LastNameLabel);
            this.Controls.Add(this.LastNameDbcTextBox);
            this.Controls.Add(this.FatherNameLabel);
            this.Controls.Add(this.FatherNameDbcTextBox);
            this.FetchMode = GEst.UI.FetchMode.ReLoad;
            this.MaximumSize = new System.Drawing.Size(470, 162);
            this.MinimumSize = new System.Drawing.Size(470, 162);
            this.Name = "PostForm";
            this.Size = new System.Drawing.Size(470, 162);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
