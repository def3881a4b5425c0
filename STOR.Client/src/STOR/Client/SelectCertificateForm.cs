/*
 * Lets the user pick one X.509 certificate and hands it back to the caller. The static
 * SelectCertificate copies the store into a collection, builds the dialog, has Fill turn each
 * certificate into a list row whose Tag is that certificate, and shows the dialog modally. The
 * result is read back through SelectedCertificate from the selected row's Tag. The static
 * lastChoice dictionary is shared by every instance for the life of the process and maps a context
 * key to a thumbprint, which Fill uses to preselect the matching row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace STOR.Client
{
    /// <summary>
    /// Dialog that picks a signing certificate from the current user's personal store
    /// (X509Store My, CurrentUser). SelectCertificate shows it and returns the chosen certificate,
    /// or null when the store has none or the user cancels. The last choice per context is
    /// remembered for the session and preselected next time.
    /// </summary>
    public class SelectCertificateForm : Form
    {
        /// <summary>Thumbprint of the last certificate chosen, by the caller's context.</summary>
        private static readonly Dictionary<string, string> lastChoice = new Dictionary<string, string>();

        private Label MessageLabel;
        private ListView CertificatesListView;
        private ColumnHeader SubjectColumn;
        private ColumnHeader IssuerColumn;
        private ColumnHeader ValidToColumn;
        private Button OkButton;
        private Button CancelButtonControl;

        public SelectCertificateForm()
        {
            InitializeComponent();
        }

        /// <summary>The certificate of the selected row, or null.</summary>
        public X509Certificate2 SelectedCertificate
        {
            get
            {
                // MultiSelect is off, so at most one row is selected; a row whose Tag is not a
                // certificate yields null.
                return CertificatesListView.SelectedItems.Count > 0
                    ? CertificatesListView.SelectedItems[0].Tag as X509Certificate2
                    : null;
            }
        }

        /// <summary>
        /// Shows the choice of a certificate from the user's personal store.
        /// </summary>
        /// <param name="owner">The caller (a client module or a form); a Control owns the dialog.</param>
        /// <param name="caption">The dialog's title.</param>
        /// <param name="message">The text above the list.</param>
        /// <param name="context">The key the last choice is remembered under.</param>
        /// <returns>The chosen certificate, or null.</returns>
        public static X509Certificate2 SelectCertificate(object owner, string caption, string message, string context)
        {
            X509Certificate2Collection certificates = new X509Certificate2Collection();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                // OpenExistingOnly makes Open fail rather than create a missing store; the failure
                // lands in the catch below and the collection stays empty.
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                certificates.AddRange(store.Certificates);
            }
            catch (Exception)
            {
                // A missing or unreadable store is treated as an empty one.
            }
            finally
            {
                // Runs on every path, including after a failed Open.
                store.Close();
            }

            // An empty store ends here with a warning, and the dialog is never built.
            if (certificates.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("В личном хранилище пользователя нет сертификатов!",
                    caption ?? "Сертификат", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return null;
            }

            // A null context is stored under the empty key, so all callers without a context share
            // one remembered choice; when nothing is remembered TryGetValue leaves last null and
            // Fill falls back to the first row.
            string key = context ?? string.Empty;
            string last;
            lastChoice.TryGetValue(key, out last);

            using (SelectCertificateForm form = new SelectCertificateForm())
            {
                if (!string.IsNullOrEmpty(caption)) form.Text = caption;
                if (!string.IsNullOrEmpty(message)) form.MessageLabel.Text = message;
                form.Fill(certificates, last);

                // A Control implements IWin32Window and owns the dialog directly; any other owner,
                // such as a client module, falls back to the active visible form, and with none
                // the dialog is shown without an owner.
                IWin32Window window = owner as IWin32Window;
                if (window == null)
                {
                    Form active = Form.ActiveForm;
                    if (active != null && active.Visible) window = active;
                }
                DialogResult result = window != null ? form.ShowDialog(window) : form.ShowDialog();
                // Cancel, closing the window or any result other than OK returns null and leaves
                // the remembered choice unchanged.
                if (result != DialogResult.OK) return null;

                X509Certificate2 chosen = form.SelectedCertificate;
                // Only a real choice updates the memory; keying by thumbprint lets the next Fill
                // find the same certificate whatever order the store returns.
                if (chosen != null) lastChoice[key] = chosen.Thumbprint;
                return chosen;
            }
        }

        private void Fill(X509Certificate2Collection certificates, string selectThumbprint)
        {
            // Redrawing is suspended while the rows are rebuilt, and the finally resumes it even
            // if reading a certificate throws.
            CertificatesListView.BeginUpdate();
            try
            {
                CertificatesListView.Items.Clear();
                DateTime now = DateTime.Now;
                foreach (X509Certificate2 cert in certificates)
                {
                    // The simple name is shown when the certificate has one, otherwise the full
                    // distinguished name; the true flag asks for the issuer's name instead of the
                    // subject's.
                    string subject = cert.GetNameInfo(X509NameType.SimpleName, false);
                    if (string.IsNullOrEmpty(subject)) subject = cert.Subject;
                    string issuer = cert.GetNameInfo(X509NameType.SimpleName, true);
                    if (string.IsNullOrEmpty(issuer)) issuer = cert.Issuer;
                    ListViewItem item = new ListViewItem(new[] { subject, issuer, cert.NotAfter.ToShortDateString() });
                    item.Tag = cert;
                    item.ToolTipText = cert.Subject;
                    // Certificates out of their validity period are shown grey.
                    if (cert.NotAfter < now || cert.NotBefore > now) item.ForeColor = SystemColors.GrayText;
                    CertificatesListView.Items.Add(item);
                    // Thumbprints are hex strings, so they are compared without regard to letter
                    // case.
                    if (selectThumbprint != null && string.Equals(cert.Thumbprint, selectThumbprint, StringComparison.OrdinalIgnoreCase))
                    {
                        item.Selected = true;
                        item.Focused = true;
                    }
                }
                // If no remembered thumbprint matched, the first row is selected so OK is usable
                // at once.
                if (CertificatesListView.SelectedItems.Count == 0 && CertificatesListView.Items.Count > 0)
                {
                    CertificatesListView.Items[0].Selected = true;
                    CertificatesListView.Items[0].Focused = true;
                }
            }
            finally
            {
                CertificatesListView.EndUpdate();
            }
            // Called after EndUpdate, so OK reflects the final selection.
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            OkButton.Enabled = SelectedCertificate != null;
        }

        private void CertificatesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void CertificatesListView_DoubleClick(object sender, EventArgs e)
        {
            // A double-click with no selected row is ignored; otherwise setting DialogResult
            // closes the modal dialog just as OK does.
            if (SelectedCertificate == null) return;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The two buttons carry DialogResult values and are set as AcceptButton and CancelButton,
        /// so clicks, Enter and Escape close the dialog without click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            MessageLabel = new Label();
            CertificatesListView = new ListView();
            SubjectColumn = new ColumnHeader();
            IssuerColumn = new ColumnHeader();
            ValidToColumn = new ColumnHeader();
            OkButton = new Button();
            CancelButtonControl = new Button();
            SuspendLayout();
            // 
            // MessageLabel
            // 
            MessageLabel.AutoSize = true;
            MessageLabel.Location = new Point(9, 9);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.Text = "Выберите сертификат";
            // 
            // CertificatesListView
            // 
            SubjectColumn.Text = "Владелец";
            SubjectColumn.Width = 220;
            IssuerColumn.Text = "Издатель";
            IssuerColumn.Width = 180;
            ValidToColumn.Text = "Действителен по";
            ValidToColumn.Width = 100;
            CertificatesListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            CertificatesListView.Columns.AddRange(new[] { SubjectColumn, IssuerColumn, ValidToColumn });
            CertificatesListView.FullRowSelect = true;
            CertificatesListView.HideSelection = false;
            CertificatesListView.Location = new Point(12, 28);
            CertificatesListView.MultiSelect = false;
            CertificatesListView.Name = "CertificatesListView";
            CertificatesListView.ShowItemToolTips = true;
            CertificatesListView.Size = new Size(520, 200);
            CertificatesListView.TabIndex = 0;
            CertificatesListView.View = View.Details;
            CertificatesListView.SelectedIndexChanged += new EventHandler(CertificatesListView_SelectedIndexChanged);
            CertificatesListView.DoubleClick += new EventHandler(CertificatesListView_DoubleClick);
            // 
            // OkButton
            // 
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.DialogResult = DialogResult.OK;
            OkButton.Location = new Point(376, 236);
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
            CancelButtonControl.Location = new Point(457, 236);
            CancelButtonControl.Name = "CancelButtonControl";
            CancelButtonControl.Size = new Size(75, 23);
            CancelButtonControl.TabIndex = 2;
            CancelButtonControl.Text = "Отмена";
            CancelButtonControl.UseVisualStyleBackColor = true;
            // 
            // SelectCertificateForm
            // 
            AcceptButton = OkButton;
            CancelButton = CancelButtonControl;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(544, 271);
            Controls.Add(MessageLabel);
            Controls.Add(CertificatesListView);
            Controls.Add(OkButton);
            Controls.Add(CancelButtonControl);
            MinimizeBox = false;
            MaximizeBox = false;
            MinimumSize = new Size(400, 200);
            Name = "SelectCertificateForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Сертификат";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
