/*
 * Binds a payment-type link box and an alias text box to a SUPPLIER_CONTRACT_ABR object and
 * creates the record through a button, since the Save override is empty. RefreshData derives
 * read-only state from IsNew, so the form is editable and Create is enabled only while the object
 * is new. On click, a separate instance is obtained using the entered alias as key. It is marked
 * new, and the alias and payment type are copied onto it. It is then saved and the form is closed.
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
    /// Описание класса "Форма абревиатуры".
    /// </summary>
    public class SupplierContractAbrForm : STORDataForm {

        #region Fields

        private System.ComponentModel.IContainer components;
        private VCLibLinkBox PaymentTypeVCLibLinkBox;
        private Label PaymentTypeLabel;
        private Label AbrLabel;
        private DbcTextBox AbrDbcTextBox;
        private Button CreateButton;

        #endregion

        #region Properties

        /// <summary>
        /// Представляемый объект.
        /// </summary>
        private SUPPLIER_CONTRACT_ABR SupplierContractAbr {
            // A reference cast: an object of another type at the path throws InvalidCastException,
            // and a null object passes through as null.
            get { return (SUPPLIER_CONTRACT_ABR)DataObjectAtPath; }

        }

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор формы.
        /// </summary>
        public SupplierContractAbrForm() {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Определяемая приложением инициализация всех элементов управления на форме.
        /// </summary>
        protected override void CustomInitControls() {
            // Each control gets its attribute path first and is then connected to the form, once
            // per control.
            PaymentTypeVCLibLinkBox.SetDataPath(SUPPLIER_CONTRACT_ABR.sipPaymentType);
            Connect(PaymentTypeVCLibLinkBox);
            AbrDbcTextBox.SetDataPath(SUPPLIER_CONTRACT_ABR.siaAlias);
            Connect(AbrDbcTextBox);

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
            // Closing is never blocked, whatever discardData is.
            return true;
        }

        /// <summary>
        /// Обновляет содержимое формы в соответствии с данными представляемого объекта.
        /// </summary>
        public override void RefreshData() {
            // Example: a freshly created object (IsNew true) gives ForceReadOnly false, so it
            // stays editable; an object loaded from storage is locked.
            ForceReadOnly = !SupplierContractAbr.IsNew;
            // The button tracks the same flag, so Create cannot be clicked once the object exists.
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
            // Both checks must pass. If the object is no longer new or validation fails, the click
            // does nothing and the form stays open.
            if (SupplierContractAbr.IsNew && IsValid()) {
                // The record that is saved is this separate instance, keyed by the alias, and not
                // the object the form edits.
                SUPPLIER_CONTRACT_ABR newSupplierContractAbr =
                    (SUPPLIER_CONTRACT_ABR)BaseObject.GetInstance("STOR.SUPPLIER_CONTRACT_ABR",
                    SupplierContractAbr.Alias.Value);
                newSupplierContractAbr.SetIsNewFlag();
                newSupplierContractAbr.Alias.Value = SupplierContractAbr.Alias.Value;
                // The payment type is copied only when one was chosen. It is fetched again by its
                // code through the new object's Apartment instead of reusing the edited object's
                // reference.
                if (SupplierContractAbr.PaymentType != null)
                newSupplierContractAbr.PaymentType =
                    (PAYMENT_TYPE)newSupplierContractAbr.Apartment.GetInstance("STOR.PAYMENT_TYPE",
                    SupplierContractAbr.PaymentType.Code.Value);
                newSupplierContractAbr.Save();
                // Closing happens only after Save returns; if Save throws, the form stays open.
                CloseFormProcess.Run(this, false);
            }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing) {
            // The container is disposed only on an explicit dispose with a non-null container;
            // base disposal always runs.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            PaymentTypeLabel = new Label();
            PaymentTypeVCLibLinkBox = new VCLibLinkBox();
            AbrLabel = new Label();
            AbrDbcTextBox = new DbcTextBox();
            CreateButton = new Button();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // PaymentTypeLabel
            // 
            PaymentTypeLabel.AutoSize = true;
            PaymentTypeLabel.Location = new Point(6, 35);
            PaymentTypeLabel.Name = "PaymentTypeLabel";
            PaymentTypeLabel.Size = new Size(147, 13);
            PaymentTypeLabel.TabIndex = 0;
            PaymentTypeLabel.Text = "Источник финансирования:";
            // 
            // PaymentTypeVCLibLinkBox
            // 
            PaymentTypeVCLibLinkBox.BorderStyle = BorderStyle.Fixed3D;
            PaymentTypeVCLibLinkBox.EnteredText = "";
            PaymentTypeVCLibLinkBox.Location = new Point(159, 32);
            PaymentTypeVCLibLinkBox.Name = "PaymentTypeVCLibLinkBox";
            PaymentTypeVCLibLinkBox.Size = new Size(310, 20);
            PaymentTypeVCLibLinkBox.TabIndex = 1;
            // 
            // AbrLabel
            // 
            AbrLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AbrLabel.AutoSize = true;
            AbrLabel.Location = new Point(6, 6);
            AbrLabel.Name = "AbrLabel";
            AbrLabel.Size = new Size(31, 13);
            AbrLabel.TabIndex = 4;
            AbrLabel.Text = "АБР:";
            // 
            // AbrDbcTextBox
            // 
            AbrDbcTextBox.Location = new Point(159, 6);
            AbrDbcTextBox.Name = "AbrDbcTextBox";
            AbrDbcTextBox.Size = new Size(310, 20);
            AbrDbcTextBox.TabIndex = 0;
            // 
            // CreateButton
            // 
            CreateButton.Location = new Point(394, 58);
            CreateButton.Name = "CreateButton";
            CreateButton.Size = new Size(75, 23);
            CreateButton.TabIndex = 2;
            CreateButton.Text = "Создать";
            CreateButton.UseVisualStyleBackColor = true;
            CreateButton.Click += new EventHandler(CreateButton_Click);
            // 
            // SupplierContractAbrForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(CreateButton);
            Controls.Add(AbrLabel);
            Controls.Add(AbrDbcTextBox);
            Controls.Add(PaymentTypeLabel);
            Controls.Add(PaymentTypeVCLibLinkBox);
            FetchMode = FetchMode.Default;
            FormSaveBehaviour = SaveBehaviour.Default;
            MaximumSize = new Size(472, 85);
            MinimumSize = new Size(472, 85);
            Name = "SupplierContractAbrForm";
            Size = new Size(472, 85);
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
