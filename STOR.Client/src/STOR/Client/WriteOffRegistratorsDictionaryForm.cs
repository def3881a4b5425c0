/*
 * Edits one WRITE_OFF_REGISTRATORS_DICTIONARY record: name, address, port, login, password, device
 * id and a filter condition over STOR.REGISTRATOR_MESSAGE. The constructor builds the controls
 * through InitializeComponent. The CustomInitControls override then binds each control to its
 * attribute path and connects it to the form, and gives the filter editor its entity name along
 * the way. Unlike PostForm, this panel sets a minimum size but no maximum, so its condition area
 * can be enlarged.
 */
using System.Windows.Forms;
using System.ComponentModel;

using GEst.UI;
using GEst.Expression;

using STOR.Entities;

namespace STOR.Client
{
    public class WriteOffRegistratorsDictionaryForm : STORDataForm
    {
        #region поля

        private IContainer components;
        private DbcTextBox AdressDbcTextBox;
        private DbcTextBox NameDbcTextBox;
        /// <summary>
        /// InitializeComponent limits it to 0 through 65535, the range of an unsigned 16-bit
        /// number.
        /// </summary>
        private STORNumBox PortSTORNumBox;
        private Label AdressLabel;
        private Label NameLabel;
        private Label label1;
        private DbcTextBox LoginTextBox;
        private Label label2;
        private DbcTextBox PasswordTextBox;
        private Label label3;
        private DbcTextBox IDTextBox;
        private GroupBox ConditionGroupBox;
        /// <summary>
        /// Docked to fill the condition group box and bound to the record's condition attribute.
        /// </summary>
        private VCLib.Client.dbcFilterEditor FilterEditor;
        #endregion

        #region свойства

        /// <summary>
        /// A direct cast, so a data object of another type throws InvalidCastException and null
        /// gives null.
        /// </summary>
        WRITE_OFF_REGISTRATORS_DICTIONARY WriteOffRegistratorsDictionary { get { return (WRITE_OFF_REGISTRATORS_DICTIONARY)this.DataObjectAtPath; } }

        #endregion

        #region методы

        /// <summary>
        /// Конструктор формы
        /// </summary>
        public WriteOffRegistratorsDictionaryForm()
        {
            // The controls must exist before CustomInitControls binds them.
            InitializeComponent();            
        }
        /// <summary>
        /// Инициализация контролов
        /// </summary>
        protected override void CustomInitControls()
		{
			// Every field is bound the same way: data path first, then Connect.
			this.AdressDbcTextBox.SetDataPath(WRITE_OFF_REGISTRATORS_DICTIONARY.siaAdress);
			this.Connect(this.AdressDbcTextBox);
			this.NameDbcTextBox.SetDataPath(WRITE_OFF_REGISTRATORS_DICTIONARY.siaName);
			this.Connect(this.NameDbcTextBox);
            // The port box is a STORNumBox, not a text box, but it binds through the same two
            // calls.
            this.PortSTORNumBox.SetDataPath(WRITE_OFF_REGISTRATORS_DICTIONARY.siaPort);
            this.Connect(this.PortSTORNumBox);            
            this.LoginTextBox.SetDataPath(WRITE_OFF_REGISTRATORS_DICTIONARY.siaLogin);
            this.Connect(this.LoginTextBox);
            this.PasswordTextBox.SetDataPath(WRITE_OFF_REGISTRATORS_DICTIONARY.siaPassword);
            this.Connect(this.PasswordTextBox);
            this.IDTextBox.SetDataPath(WRITE_OFF_REGISTRATORS_DICTIONARY.siaDeviceId);
            this.Connect(this.IDTextBox);
            this.FilterEditor.SetDataPath(WRITE_OFF_REGISTRATORS_DICTIONARY.siaCondition);
            // InitializeComponent leaves EntName null, so this line is where the filter editor
            // gets its entity name.
            this.FilterEditor.EntName = "STOR.REGISTRATOR_MESSAGE";
            this.Connect(this.FilterEditor);            
        }

        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal releases the designer container, and only if one was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base form is disposed in both cases.
            base.Dispose(disposing);
        }

        /// <summary>
        /// The condition box is anchored on all sides and the editor is docked inside it, so only
        /// the filter area grows with the form. Its top at 133 plus its minimum height of 240 gives
        /// 373, just inside the form's minimum height of 376.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WriteOffRegistratorsDictionaryForm));
            this.AdressLabel = new System.Windows.Forms.Label();
            this.NameLabel = new System.Windows.Forms.Label();
            this.AdressDbcTextBox = new GEst.UI.DbcTextBox();
            this.NameDbcTextBox = new GEst.UI.DbcTextBox();
            this.PortSTORNumBox = new GEst.UI.STORNumBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LoginTextBox = new GEst.UI.DbcTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.PasswordTextBox = new GEst.UI.DbcTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.IDTextBox = new GEst.UI.DbcTextBox();
            this.ConditionGroupBox = new System.Windows.Forms.GroupBox();
            this.FilterEditor = new VCLib.Client.dbcFilterEditor();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.ConditionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdressLabel
            // 
            this.AdressLabel.AutoSize = true;
            this.AdressLabel.Location = new System.Drawing.Point(6, 32);
            this.AdressLabel.Name = "AdressLabel";
            this.AdressLabel.Size = new System.Drawing.Size(41, 13);
            this.AdressLabel.TabIndex = 0;
            this.AdressLabel.Text = "Адрес:";
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Location = new System.Drawing.Point(6, 6);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(86, 13);
            this.NameLabel.TabIndex = 2;
            this.NameLabel.Text = "Наименование:";
            // 
            // AdressDbcTextBox
            // 
            this.AdressDbcTextBox.Location = new System.Drawing.Point(98, 29);
            this.AdressDbcTextBox.Name = "AdressDbcTextBox";
            this.AdressDbcTextBox.Size = new System.Drawing.Size(224, 20);
            this.AdressDbcTextBox.TabIndex = 1;
            // 
            // NameDbcTextBox
            // 
            this.NameDbcTextBox.Location = new System.Drawing.Point(98, 3);
            this.NameDbcTextBox.Name = "NameDbcTextBox";
            this.NameDbcTextBox.Size = new System.Drawing.Size(389, 20);
            this.NameDbcTextBox.TabIndex = 0;
            // 
            // PortSTORNumBox
            // 
            this.PortSTORNumBox.Editing = false;
            this.PortSTORNumBox.Location = new System.Drawing.Point(328, 29);
            this.PortSTORNumBox.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.PortSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.PortSTORNumBox.Name = "PortSTORNumBox";
            this.PortSTORNumBox.Size = new System.Drawing.Size(84, 20);
            this.PortSTORNumBox.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Логин:";
            // 
            // LoginTextBox
            // 
            this.LoginTextBox.Location = new System.Drawing.Point(98, 55);
            this.LoginTextBox.Name = "LoginTextBox";
            this.LoginTextBox.Size = new System.Drawing.Size(224, 20);
            this.LoginTextBox.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 84);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Пароль:";
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.Location = new System.Drawing.Point(98, 81);
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.Size = new System.Drawing.Size(224, 20);
            this.PasswordTextBox.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 110);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(19, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Id:";
            // 
            // IDTextBox
            // 
            this.IDTextBox.Location = new System.Drawing.Point(98, 107);
            this.IDTextBox.Name = "IDTextBox";
            this.IDTextBox.Size = new System.Drawing.Size(224, 20);
            this.IDTextBox.TabIndex = 8;
            // 
            // ConditionGroupBox
            // 
            this.ConditionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ConditionGroupBox.Controls.Add(this.FilterEditor);
            this.ConditionGroupBox.Location = new System.Drawing.Point(3, 133);
            this.ConditionGroupBox.MinimumSize = new System.Drawing.Size(484, 240);
            this.ConditionGroupBox.Name = "ConditionGroupBox";
            this.ConditionGroupBox.Size = new System.Drawing.Size(484, 240);
            this.ConditionGroupBox.TabIndex = 9;
            this.ConditionGroupBox.TabStop = false;
            this.ConditionGroupBox.Text = "Фильтр на отправляемые пакеты";
            // 
            // FilterEditor
            // 
            this.FilterEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FilterEditor.EntName = null;
            this.FilterEditor.HideAttributesTree = false;
            this.FilterEditor.Location = new System.Drawing.Point(3, 16);
            this.FilterEditor.Name = "FilterEditor";
            this.FilterEditor.ShowCalculated = true;
            this.FilterEditor.Size = new System.Drawing.Size(478, 221);
            this.FilterEditor.TabIndex = 5;
            // 
            // WriteOffRegistratorsDictionaryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ConditionGroupBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.IDTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.PasswordTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LoginTextBox);
            this.Controls.Add(this.AdressLabel);
            this.Controls.Add(this.AdressDbcTextBox);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.NameDbcTextBox);
            this.Controls.Add(this.PortSTORNumBox);
            this.FetchMode = GEst.UI.FetchMode.ReLoad;
            this.MinimumSize = new System.Drawing.Size(490, 376);
            this.Name = "WriteOffRegistratorsDictionaryForm";
            this.Size = new System.Drawing.Size(490, 376);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ConditionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
