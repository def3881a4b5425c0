/*
 * Edits one accounting system record through four text boxes bound to its name, system id, client
 * id and secret code. InitializeComponent creates and places the labels and boxes.
 * CustomInitControls, the base form's override hook, then gives each box its attribute path and
 * connects it to the form. The form keeps a fixed 470 by 140 size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst.UI;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Form of an accounting system (ACCOUNTING_SYSTEM) registered in the marking service: its
    /// name, system id, client id and secret code.
    /// </summary>
    public class AccountingSystemForm : STORDataForm
    {
        private IContainer components;
        private Label NameLabel;
        private DbcTextBox NameDbcTextBox;
        private Label ASIDLabel;
        private DbcTextBox ASIDDbcTextBox;
        private Label ClientIdLabel;
        private DbcTextBox ClientIdDbcTextBox;
        private Label SecretCodeLabel;
        private DbcTextBox SecretCodeDbcTextBox;

        /// <summary>
        /// Casts whatever the base form holds at its data path, so any object of another type there
        /// throws InvalidCastException on access.
        /// </summary>
        private ACCOUNTING_SYSTEM AccountingSystem { get { return (ACCOUNTING_SYSTEM)DataObjectAtPath; } }

        public AccountingSystemForm()
        {
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            // Each box gets its attribute path before Connect, and the same pair of calls repeats
            // for every field.
            NameDbcTextBox.SetDataPath(ACCOUNTING_SYSTEM.siaName);
            Connect(NameDbcTextBox);
            ASIDDbcTextBox.SetDataPath(ACCOUNTING_SYSTEM.siaASID);
            Connect(ASIDDbcTextBox);
            ClientIdDbcTextBox.SetDataPath(ACCOUNTING_SYSTEM.siaClientId);
            Connect(ClientIdDbcTextBox);
            SecretCodeDbcTextBox.SetDataPath(ACCOUNTING_SYSTEM.siaSecretCode);
            Connect(SecretCodeDbcTextBox);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in the shown code, so the null check keeps this step
            // harmless.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label goes 3 pixels below the row's y so its text lines up with the 20-pixel box;
        /// for example, y 32 puts the label at 35.
        /// </summary>
        private static Label NewLabel(string name, string text, int y)
        {
            return new Label { AutoSize = true, Location = new Point(8, y + 3), Name = name, Text = text };
        }

        /// <summary>
        /// All boxes share x 150 and width 310, so they end at 460 inside the 470-wide form;
        /// tabIndex gives top-to-bottom tab order.
        /// </summary>
        private static DbcTextBox NewTextBox(string name, int y, int tabIndex)
        {
            return new DbcTextBox { Location = new Point(150, y), Name = name, Size = new Size(310, 20), TabIndex = tabIndex };
        }

        private void InitializeComponent()
        {
            NameLabel = NewLabel("NameLabel", "Наименование:", 6);
            ASIDLabel = NewLabel("ASIDLabel", "Идентификатор системы:", 32);
            ClientIdLabel = NewLabel("ClientIdLabel", "Идентификатор клиента:", 58);
            SecretCodeLabel = NewLabel("SecretCodeLabel", "Секретный код:", 84);
            NameDbcTextBox = NewTextBox("NameDbcTextBox", 6, 0);
            ASIDDbcTextBox = NewTextBox("ASIDDbcTextBox", 32, 1);
            ClientIdDbcTextBox = NewTextBox("ClientIdDbcTextBox", 58, 2);
            SecretCodeDbcTextBox = NewTextBox("SecretCodeDbcTextBox", 84, 3);
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // AccountingSystemForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(NameLabel);
            Controls.Add(NameDbcTextBox);
            Controls.Add(ASIDLabel);
            Controls.Add(ASIDDbcTextBox);
            Controls.Add(ClientIdLabel);
            Controls.Add(ClientIdDbcTextBox);
            Controls.Add(SecretCodeLabel);
            Controls.Add(SecretCodeDbcTextBox);
            FetchMode = FetchMode.ReLoad;
            MaximumSize = new Size(470, 112);
            MinimumSize = new Size(470, 112);
            Name = "AccountingSystemForm";
            Size = new Size(470, 112);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
