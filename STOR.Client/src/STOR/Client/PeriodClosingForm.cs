/*
 * Binds a PERIOD_CLOSING entity to a fixed-size panel of five labelled fields. InitializeComponent
 * builds and places the controls, then the base form's CustomInitControls hook fills in a missing
 * storage on a new record and attaches each box to an entity path through SetDataPath and Connect,
 * so the boxes show and edit the object behind DataObjectAtPath.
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
    /// Form of a reporting-period closing (PERIOD_CLOSING), opened by PeriodClosingClientModule in
    /// the "Close" context: the storage, the date the period is closed up to and the actual
    /// (accounting) date. The creation date is set by the server on the first save and the user
    /// by the entity, so both are only shown.
    /// </summary>
    public class PeriodClosingForm : STORDataForm
    {
        private IContainer components;
        private Label StorageLabel;
        private VCLibLinkBox StorageLinkBox;
        private Label CloseDateLabel;
        private VCLibDateBox CloseDateBox;
        private Label ActualDateLabel;
        private VCLibDateBox ActualDateBox;
        private Label CreateDateLabel;
        private VCLibDateBox CreateDateBox;
        private Label UsersLabel;
        private VCLibLinkBox UsersLinkBox;

        /// <summary>
        /// A direct cast: null passes through, which is why CustomInitControls checks for it, but a
        /// non-null object of another type throws InvalidCastException.
        /// </summary>
        private PERIOD_CLOSING PeriodClosing { get { return (PERIOD_CLOSING)DataObjectAtPath; } }

        public PeriodClosingForm()
        {
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            // A new closing is made for the user's storage unless the caller set one.
            if (PeriodClosing != null && PeriodClosing.IsNew && PeriodClosing.Storage == null
                && LocalConfiguration.Storage != null)
            {
                PeriodClosing.Storage = LocalConfiguration.Storage;
                // Marks the form as changed, because the storage was set in code rather than
                // through a bound control.
                SetDirty();
            }

            StorageLinkBox.SetDataPath(PERIOD_CLOSING.sipStorage);
            StorageLinkBox.DisplayLexem = new Path(STORAGE.siaName);
            Connect(StorageLinkBox);

            CloseDateBox.SetDataPath(PERIOD_CLOSING.siaCloseDate);
            Connect(CloseDateBox);

            ActualDateBox.SetDataPath(PERIOD_CLOSING.siaActualDate);
            Connect(ActualDateBox);

            CreateDateBox.SetDataPath(PERIOD_CLOSING.siaCreateDate);
            CreateDateBox.ForceReadOnly = true;
            Connect(CreateDateBox);

            UsersLinkBox.SetDataPath(PERIOD_CLOSING.sipUsers);
            UsersLinkBox.ForceReadOnly = true;
            Connect(UsersLinkBox);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private static Label NewLabel(string name, string text, int y)
        {
            return new Label { AutoSize = true, Location = new Point(8, y + 3), Name = name, Text = text };
        }

        /// <summary>
        /// Labels sit at x 8 with a 3-pixel drop so their text lines up with the 20-pixel box on
        /// the same row; rows start 26 pixels apart (6, 32, 58, 84, 110), and equal minimum and
        /// maximum sizes fix the panel at 470 by 138.
        /// </summary>
        private void InitializeComponent()
        {
            StorageLabel = NewLabel("StorageLabel", "Склад:", 6);
            CloseDateLabel = NewLabel("CloseDateLabel", "Период закрыт по:", 32);
            ActualDateLabel = NewLabel("ActualDateLabel", "Дата учета:", 58);
            CreateDateLabel = NewLabel("CreateDateLabel", "Дата создания:", 84);
            UsersLabel = NewLabel("UsersLabel", "Пользователь:", 110);
            StorageLinkBox = new VCLibLinkBox();
            CloseDateBox = new VCLibDateBox();
            ActualDateBox = new VCLibDateBox();
            CreateDateBox = new VCLibDateBox();
            UsersLinkBox = new VCLibLinkBox();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // StorageLinkBox
            // 
            StorageLinkBox.BorderStyle = BorderStyle.Fixed3D;
            StorageLinkBox.EnteredText = "";
            StorageLinkBox.Location = new Point(130, 6);
            StorageLinkBox.Name = "StorageLinkBox";
            StorageLinkBox.Size = new Size(330, 20);
            StorageLinkBox.TabIndex = 0;
            // 
            // CloseDateBox
            // 
            CloseDateBox.BorderStyle = BorderStyle.Fixed3D;
            CloseDateBox.EditTextInShortDateFromat = true;
            CloseDateBox.Location = new Point(130, 32);
            CloseDateBox.Name = "CloseDateBox";
            CloseDateBox.Size = new Size(120, 20);
            CloseDateBox.TabIndex = 1;
            // 
            // ActualDateBox
            // 
            ActualDateBox.BorderStyle = BorderStyle.Fixed3D;
            ActualDateBox.EditTextInShortDateFromat = true;
            ActualDateBox.Location = new Point(130, 58);
            ActualDateBox.Name = "ActualDateBox";
            ActualDateBox.Size = new Size(120, 20);
            ActualDateBox.TabIndex = 2;
            // 
            // CreateDateBox
            // 
            CreateDateBox.BorderStyle = BorderStyle.Fixed3D;
            CreateDateBox.EditTextInShortDateFromat = true;
            CreateDateBox.Location = new Point(130, 84);
            CreateDateBox.Name = "CreateDateBox";
            CreateDateBox.Size = new Size(120, 20);
            CreateDateBox.TabIndex = 3;
            // 
            // UsersLinkBox
            // 
            UsersLinkBox.BorderStyle = BorderStyle.Fixed3D;
            UsersLinkBox.EnteredText = "";
            UsersLinkBox.Location = new Point(130, 110);
            UsersLinkBox.Name = "UsersLinkBox";
            UsersLinkBox.Size = new Size(330, 20);
            UsersLinkBox.TabIndex = 4;
            // 
            // PeriodClosingForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(StorageLabel);
            Controls.Add(StorageLinkBox);
            Controls.Add(CloseDateLabel);
            Controls.Add(CloseDateBox);
            Controls.Add(ActualDateLabel);
            Controls.Add(ActualDateBox);
            Controls.Add(CreateDateLabel);
            Controls.Add(CreateDateBox);
            Controls.Add(UsersLabel);
            Controls.Add(UsersLinkBox);
            FetchMode = FetchMode.ReLoad;
            MaximumSize = new Size(470, 138);
            MinimumSize = new Size(470, 138);
            Name = "PeriodClosingForm";
            Size = new Size(470, 138);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
