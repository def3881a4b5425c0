/*
 * Edits a payment type through five bound controls: a whole-number code, a name, a marking-type
 * drop-down list, and two links to other records for financing and the kind of payment.
 * InitializeComponent creates and places them. CustomInitControls binds each one to its attribute
 * path and connects it, in the same top-to-bottom order as the tab indices. The form keeps a fixed
 * 470 by 140 size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst.UI;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Form of a payment type, the source of financing (PAYMENT_TYPE): code, name, marking type,
    /// financing and the kind of payment. The modules open it read-only when the dictionaries
    /// may not be edited (ForceReadOnly).
    /// </summary>
    public class PaymentTypeForm : STORDataForm
    {
        private IContainer components;
        private Label CodeLabel;
        private DbcNumBox CodeDbcNumBox;
        private Label NameLabel;
        private DbcTextBox NameDbcTextBox;
        private Label MarkTypeLabel;
        private DbcComboBoxTbl MarkTypeComboBoxTbl;
        private Label FinanceLabel;
        private VCLibLinkBox FinanceLinkBox;
        private Label PaymentTypeLabel;
        private VCLibLinkBox PaymentTypeLinkBox;

        private PAYMENT_TYPE PaymentType { get { return (PAYMENT_TYPE)DataObjectAtPath; } }

        public PaymentTypeForm()
        {
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            // CodeDbcNumBox has MaxDecimal 0, so the code is entered as a whole number.
            CodeDbcNumBox.SetDataPath(PAYMENT_TYPE.siaCode);
            Connect(CodeDbcNumBox);
            NameDbcTextBox.SetDataPath(PAYMENT_TYPE.siaName);
            Connect(NameDbcTextBox);
            // The combo box uses the DropDownList style, so a marking type can only be picked from
            // the list, never typed.
            MarkTypeComboBoxTbl.SetDataPath(PAYMENT_TYPE.sichMarkType);
            Connect(MarkTypeComboBoxTbl);
            FinanceLinkBox.SetDataPath(PAYMENT_TYPE.sipFinance);
            Connect(FinanceLinkBox);
            PaymentTypeLinkBox.SetDataPath(PAYMENT_TYPE.sipPaymentType);
            Connect(PaymentTypeLinkBox);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in the shown code, so the null check keeps this step
            // harmless.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows are 26 pixels apart starting at 6, and each label goes 3 pixels lower to line up
        /// with its control; for example, y 110 puts the label at 113.
        /// </summary>
        private static Label NewLabel(string name, string text, int y)
        {
            return new Label { AutoSize = true, Location = new Point(8, y + 3), Name = name, Text = text };
        }

        private void InitializeComponent()
        {
            CodeLabel = NewLabel("CodeLabel", "Код:", 6);
            NameLabel = NewLabel("NameLabel", "Наименование:", 32);
            MarkTypeLabel = NewLabel("MarkTypeLabel", "Тип маркировки:", 58);
            FinanceLabel = NewLabel("FinanceLabel", "Финансирование:", 84);
            PaymentTypeLabel = NewLabel("PaymentTypeLabel", "Вид оплаты:", 110);
            CodeDbcNumBox = new DbcNumBox();
            NameDbcTextBox = new DbcTextBox();
            MarkTypeComboBoxTbl = new DbcComboBoxTbl();
            FinanceLinkBox = new VCLibLinkBox();
            PaymentTypeLinkBox = new VCLibLinkBox();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // CodeDbcNumBox
            // 
            CodeDbcNumBox.Location = new Point(130, 6);
            CodeDbcNumBox.MaxDecimal = 0;
            CodeDbcNumBox.Name = "CodeDbcNumBox";
            CodeDbcNumBox.Size = new Size(100, 20);
            CodeDbcNumBox.TabIndex = 0;
            // 
            // NameDbcTextBox
            // 
            NameDbcTextBox.Location = new Point(130, 32);
            NameDbcTextBox.Name = "NameDbcTextBox";
            NameDbcTextBox.Size = new Size(330, 20);
            NameDbcTextBox.TabIndex = 1;
            // 
            // MarkTypeComboBoxTbl
            // 
            MarkTypeComboBoxTbl.ChoiceAttributeMode = true;
            MarkTypeComboBoxTbl.DropDownStyle = ComboBoxStyle.DropDownList;
            MarkTypeComboBoxTbl.Location = new Point(130, 58);
            MarkTypeComboBoxTbl.Name = "MarkTypeComboBoxTbl";
            MarkTypeComboBoxTbl.Size = new Size(330, 21);
            MarkTypeComboBoxTbl.TabIndex = 2;
            // 
            // FinanceLinkBox
            // 
            FinanceLinkBox.BorderStyle = BorderStyle.Fixed3D;
            FinanceLinkBox.EnteredText = "";
            FinanceLinkBox.Location = new Point(130, 84);
            FinanceLinkBox.Name = "FinanceLinkBox";
            FinanceLinkBox.Size = new Size(330, 20);
            FinanceLinkBox.TabIndex = 3;
            // 
            // PaymentTypeLinkBox
            // 
            PaymentTypeLinkBox.BorderStyle = BorderStyle.Fixed3D;
            PaymentTypeLinkBox.EnteredText = "";
            PaymentTypeLinkBox.Location = new Point(130, 110);
            PaymentTypeLinkBox.Name = "PaymentTypeLinkBox";
            PaymentTypeLinkBox.Size = new Size(330, 20);
            PaymentTypeLinkBox.TabIndex = 4;
            // 
            // PaymentTypeForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(CodeLabel);
            Controls.Add(CodeDbcNumBox);
            Controls.Add(NameLabel);
            Controls.Add(NameDbcTextBox);
            Controls.Add(MarkTypeLabel);
            Controls.Add(MarkTypeComboBoxTbl);
            Controls.Add(FinanceLabel);
            Controls.Add(FinanceLinkBox);
            Controls.Add(PaymentTypeLabel);
            Controls.Add(PaymentTypeLinkBox);
            FetchMode = FetchMode.ReLoad;
            MaximumSize = new Size(470, 140);
            MinimumSize = new Size(470, 140);
            Name = "PaymentTypeForm";
            Size = new Size(470, 140);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
