/*
 * Edits an issue place's name and lists its storages by name and number. The list is bound to the
 * place's storage collection but locked: it is read-only, and adding and deleting are turned off.
 * The name box and the list are anchored so they stretch when the form is resized above its 470 by
 * 210 minimum.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst.Expression;
using GEst.UI;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Form of an issue place (ISSUE_PLACE): its name and the storages that issue goods there.
    /// </summary>
    public class IssuePlaceForm : STORDataForm
    {
        private IContainer components;
        private Label NameLabel;
        private DbcTextBox NameDbcTextBox;
        private Label StoragesLabel;
        private DbcListView StoragesListView;

        /// <summary>
        /// Casts the object at the form's data path; any other type there throws on access.
        /// </summary>
        private ISSUE_PLACE IssuePlace { get { return (ISSUE_PLACE)DataObjectAtPath; } }

        public IssuePlaceForm()
        {
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            NameDbcTextBox.SetDataPath(ISSUE_PLACE.siaName);
            Connect(NameDbcTextBox);

            // The storages are linked to the place from the storage side (STORAGE.IssuePlace),
            // so the list only shows them.
            StoragesListView.SetDataPath(new Path(ISSUE_PLACE.sicStorages));
            // The list columns appear in this order: storage name, then storage number.
            PathsList attributes = new PathsList();
            attributes.Add(new Path(STORAGE.siaName));
            attributes.Add(new Path(STORAGE.siaNumber));
            StoragesListView.Attributes = attributes;
            // Besides ForceReadOnly, adding and deleting are both disabled, so the list offers no
            // way to add or remove storages.
            StoragesListView.ForceReadOnly = true;
            StoragesListView.CanAddObjects = false;
            StoragesListView.CanDeleteObjects = false;
            Connect(StoragesListView);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in the shown code, so the null check keeps this step
            // harmless.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            NameLabel = new Label();
            NameDbcTextBox = new DbcTextBox();
            StoragesLabel = new Label();
            StoragesListView = new DbcListView();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // NameLabel
            // 
            NameLabel.AutoSize = true;
            NameLabel.Location = new Point(8, 10);
            NameLabel.Name = "NameLabel";
            NameLabel.Text = "Наименование:";
            // 
            // NameDbcTextBox
            // 
            NameDbcTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            NameDbcTextBox.Location = new Point(110, 7);
            NameDbcTextBox.Name = "NameDbcTextBox";
            NameDbcTextBox.Size = new Size(352, 20);
            NameDbcTextBox.TabIndex = 0;
            // 
            // StoragesLabel
            // 
            StoragesLabel.AutoSize = true;
            StoragesLabel.Location = new Point(8, 36);
            StoragesLabel.Name = "StoragesLabel";
            StoragesLabel.Text = "Склады:";
            // 
            // StoragesListView
            // 
            StoragesListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            StoragesListView.Location = new Point(8, 54);
            StoragesListView.Name = "StoragesListView";
            StoragesListView.Size = new Size(454, 150);
            StoragesListView.TabIndex = 1;
            // 
            // IssuePlaceForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(NameLabel);
            Controls.Add(NameDbcTextBox);
            Controls.Add(StoragesLabel);
            Controls.Add(StoragesListView);
            FetchMode = FetchMode.ReLoad;
            MinimumSize = new Size(470, 210);
            Name = "IssuePlaceForm";
            Size = new Size(470, 210);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
