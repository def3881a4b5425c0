/*
 * Binds a single alias text box to a SUPPLIER_CONTRACT_GROUP object and creates the group through
 * a Create button, because the Save override does nothing. RefreshData locks the form and disables
 * the button for any object that is not new. The click handler then builds a separate instance
 * keyed by the alias, flags it new, copies the alias, saves it and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Processes.UI;
using GEst.Processes.Data;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using Newtonsoft.Json.Linq;

using VCLib.Client;
using STOR.Entities;
using PHARM.Entities;

namespace STOR.Client {
    /// <summary>
    /// Описание класса "Форма группы договоров поставщика".
    /// </summary>
    public class SupplierContractGroupForm : STORDataForm {

        #region Fields

        private System.ComponentModel.IContainer components;
        private DbcTextBox AliasDbcTextBox;
        private Label AliasLabel;
        private Button CreateButton;

        #endregion

        #region Properties

        /// <summary>
        /// Представляемый объект.
        /// </summary>
        private SUPPLIER_CONTRACT_GROUP SupplierContractGroup {
            // Casts the object at the form's data path. A different type throws
            // InvalidCastException, while null stays null.
            get { return (SUPPLIER_CONTRACT_GROUP)DataObjectAtPath; }

        }

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор формы.
        /// </summary>
        public SupplierContractGroupForm() {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Определяемая приложением инициализация всех элементов управления на форме.
        /// </summary>
        protected override void CustomInitControls() {
            // The alias attribute is the only field bound on this form.
            AliasDbcTextBox.SetDataPath(SUPPLIER_CONTRACT_GROUP.siaAlias);
            Connect(AliasDbcTextBox);
        }

        /// <summary>
        /// Возвращает набор команд для ленты формы.
        /// </summary>
        public override CommandCollection FormCommands {
            get { return null; }
        }

        /// <summary>
        /// Возвращает набор команд для контекстного меню формы.
        /// </summary>
        public override CommandCollection ContextCommands {
            get { return null; }
        }

        /// <summary>
        /// Определяемая приложением функция, выполняемая при закрытии формы.
        /// </summary>
        public override bool CanClose(bool discardData) {
            // Always allows closing, with or without discarding data.
            return true;
        }

        /// <summary>
        /// Обновляет содержимое формы в соответствии с данными представляемого объекта.
        /// </summary>
        public override void RefreshData() {
            // New objects stay editable; existing groups are displayed read-only.
            ForceReadOnly = !SupplierContractGroup.IsNew;
            // Disabling Create for existing groups means a group can only be created from a new
            // object.
            CreateButton.Enabled = !ForceReadOnly;
            base.RefreshData();
        }

        /// <summary>
        /// Сохраняет данные, введенные на форму, в базе данных.
        /// </summary>
        protected override void Save() {
        }

        #endregion

        private void CreateButton_Click(object sender, EventArgs e) {
            // The click has no effect unless the object is still new and IsValid succeeds.
            if (SupplierContractGroup.IsNew && IsValid()) {
                // The entered alias is the key for the instance that gets saved. SetIsNewFlag and
                // the copied alias prepare it before Save.
                SUPPLIER_CONTRACT_GROUP newSupplierContractGroup =
                    (SUPPLIER_CONTRACT_GROUP)BaseObject.GetInstance("STOR.SUPPLIER_CONTRACT_GROUP",
                    SupplierContractGroup.Alias.Value);
                newSupplierContractGroup.SetIsNewFlag();
                newSupplierContractGroup.Alias.Value = SupplierContractGroup.Alias.Value;
                newSupplierContractGroup.Save();
                // The form closes only after a successful Save; an exception from Save leaves it
                // open.
                CloseFormProcess.Run(this, false);
            }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing) {
            // Managed components are released only when disposing is true and the container was
            // created.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            AliasLabel = new Label();
            AliasDbcTextBox = new DbcTextBox();
            CreateButton = new Button();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // AliasLabel
            // 
            AliasLabel.AutoSize = true;
            AliasLabel.Location = new Point(12, 6);
            AliasLabel.Name = "AliasLabel";
            AliasLabel.Size = new Size(86, 13);
            AliasLabel.TabIndex = 0;
            AliasLabel.Text = "Наименование:";
            // 
            // AliasDbcTextBox
            // 
            AliasDbcTextBox.Location = new Point(104, 3);
            AliasDbcTextBox.Name = "AliasDbcTextBox";
            AliasDbcTextBox.Size = new Size(383, 20);
            AliasDbcTextBox.TabIndex = 1;
            // 
            // CreateButton
            // 
            CreateButton.Location = new Point(412, 29);
            CreateButton.Name = "CreateButton";
            CreateButton.Size = new Size(75, 23);
            CreateButton.TabIndex = 3;
            CreateButton.Text = "Создать";
            CreateButton.UseVisualStyleBackColor = true;
            CreateButton.Click += new EventHandler(CreateButton_Click);
            // 
            // SupplierContractGroupForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(CreateButton);
            Controls.Add(AliasLabel);
            Controls.Add(AliasDbcTextBox);
            FetchMode = FetchMode.Default;
            MaximumSize = new Size(490, 55);
            MinimumSize = new Size(490, 55);
            Name = "SupplierContractGroupForm";
            Size = new Size(490, 55);
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
