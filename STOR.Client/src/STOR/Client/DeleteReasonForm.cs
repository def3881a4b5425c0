/*
 * Asks for a free-text reason in a modal dialog whose OK button is enabled only while the trimmed
 * text is not empty; AcceptButton and CancelButton map Enter and Escape to OK and Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace STOR.Client
{
    /// <summary>
    /// Dialog that asks the reason of a refusal or cancellation sent to the marking service. The
    /// caller shows it with ShowDialog and, on OK, reads the text from ReasonTextBox. OK stays
    /// disabled until some reason is typed.
    /// </summary>
    public class DeleteReasonForm : Form
    {
        private Label ReasonLabel;
        /// <summary>The reason the user typed; read by the caller after OK.</summary>
        public System.Windows.Forms.TextBox ReasonTextBox;
        private Button OkButton;
        private Button CancelButtonControl;

        public DeleteReasonForm()
        {
            InitializeComponent();
        }

        private void ReasonTextBox_TextChanged(object sender, EventArgs e)
        {
            // Trimming keeps OK disabled for text made only of spaces or line breaks; MaxLength
            // caps the input at 1000 characters.
            OkButton.Enabled = ReasonTextBox.Text.Trim().Length > 0;
        }

        private void InitializeComponent()
        {
            ReasonLabel = new Label();
            ReasonTextBox = new System.Windows.Forms.TextBox();
            OkButton = new Button();
            CancelButtonControl = new Button();
            SuspendLayout();
            // 
            // ReasonLabel
            // 
            ReasonLabel.AutoSize = true;
            ReasonLabel.Location = new Point(9, 9);
            ReasonLabel.Name = "ReasonLabel";
            ReasonLabel.Text = "Укажите причину:";
            // 
            // ReasonTextBox
            // 
            ReasonTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ReasonTextBox.Location = new Point(12, 28);
            ReasonTextBox.MaxLength = 1000;
            ReasonTextBox.Multiline = true;
            ReasonTextBox.Name = "ReasonTextBox";
            ReasonTextBox.ScrollBars = ScrollBars.Vertical;
            ReasonTextBox.Size = new Size(360, 90);
            ReasonTextBox.TabIndex = 0;
            ReasonTextBox.TextChanged += new EventHandler(ReasonTextBox_TextChanged);
            // 
            // OkButton
            // 
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.DialogResult = DialogResult.OK;
            OkButton.Enabled = false;
            OkButton.Location = new Point(216, 126);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(75, 23);
            OkButton.TabIndex = 1;
            OkButton.Text = "OK";
            OkButton.UseVisualStyleBackColor = true;
            // 
            // CancelButtonControl
            // 
            CancelButtonControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CancelButtonControl.DialogResult = DialogResult.Cancel;
            CancelButtonControl.Location = new Point(297, 126);
            CancelButtonControl.Name = "CancelButtonControl";
            CancelButtonControl.Size = new Size(75, 23);
            CancelButtonControl.TabIndex = 2;
            CancelButtonControl.Text = "Отмена";
            CancelButtonControl.UseVisualStyleBackColor = true;
            // 
            // DeleteReasonForm
            // 
            AcceptButton = OkButton;
            CancelButton = CancelButtonControl;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 161);
            Controls.Add(ReasonLabel);
            Controls.Add(ReasonTextBox);
            Controls.Add(OkButton);
            Controls.Add(CancelButtonControl);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MinimizeBox = false;
            MaximizeBox = false;
            MinimumSize = new Size(300, 180);
            Name = "DeleteReasonForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Причина";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
