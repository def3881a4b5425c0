/*
 * Edits one supplier application through data-bound controls. InitializeComponent builds and
 * places the controls. CustomInitControls then fills defaults for a new application and binds each
 * control to an attribute path of the current SUPPLIER_APPLICATION, calling SetDataPath before
 * Connect. The items list is bound to the application's item collection, shows six columns and is
 * wired to the Add and Delete buttons. RefreshData keeps those buttons disabled while the form is
 * read-only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Form of an application to a supplier (SUPPLIER_APPLICATION): number, date, storage,
    /// supplier, responsible person, comment, and the application's items (each opened in
    /// SupplierApplicationItemsForm). The sum and amount are totals of the items and only shown.
    /// </summary>
    public class SupplierApplicationForm : STORDataForm
    {
        private IContainer components;
        private Label NumberLabel;
        private DbcTextBox NumberDbcTextBox;
        private Label DateLabel;
        private VCLibDateBox DateVCLibDateBox;
        private Label StorageLabel;
        private VCLibLinkBox StorageLinkBox;
        private Label SupplierLabel;
        private VCLibLinkBox SupplierLinkBox;
        private Label PostLabel;
        private VCLibLinkBox PostLinkBox;
        private Label CommentLabel;
        private DbcTextBox CommentDbcTextBox;
        private Label SumLabel;
        private DbcNumBox SumDbcNumBox;
        private Label AmountLabel;
        private DbcNumBox AmountDbcNumBox;
        private DbcListView ItemsListView;
        private Button AddButton;
        private Button DeleteButton;

        /// <summary>
        /// Casts DataObjectAtPath, so a null object stays null and an object of another type throws
        /// InvalidCastException.
        /// </summary>
        private SUPPLIER_APPLICATION CurrentApplication { get { return (SUPPLIER_APPLICATION)DataObjectAtPath; } }

        public SupplierApplicationForm()
        {
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            // A new application gets today's date, the user's storage and the user's post.
            SUPPLIER_APPLICATION app = CurrentApplication;
            // A null application skips the defaults, and so does one that is not new. Each default
            // is applied only while its field is still empty, so values already set on the new
            // object are kept.
            if (app != null && app.IsNew)
            {
                if (app.Date.IsNull)
                {
                    // Taking .Date drops the time part, so only the calendar day is stored.
                    app.Date.Value = LocalConfiguration.GetDateTime().Date;
                }
                if (app.Storage == null && LocalConfiguration.Storage != null)
                {
                    app.Storage = LocalConfiguration.Storage;
                }
                if (app.Post == null && LocalConfiguration.CurrentPost != null)
                {
                    app.Post = LocalConfiguration.CurrentPost;
                }
            }

            NumberDbcTextBox.SetDataPath(SUPPLIER_APPLICATION.siaNumber);
            Connect(NumberDbcTextBox);
            DateVCLibDateBox.SetDataPath(SUPPLIER_APPLICATION.siaDate);
            Connect(DateVCLibDateBox);
            StorageLinkBox.SetDataPath(SUPPLIER_APPLICATION.sipStorage);
            // The storage box shows the storage's name for the selected link.
            StorageLinkBox.DisplayLexem = new Path(STORAGE.siaName);
            Connect(StorageLinkBox);
            SupplierLinkBox.SetDataPath(SUPPLIER_APPLICATION.sipSupplier);
            // Typed text is matched against the supplier's name when searching.
            SupplierLinkBox.SetSearchPath(new PathsList(new Path(GOODS_SUPPLIER.siaName)));
            Connect(SupplierLinkBox);
            PostLinkBox.SetDataPath(SUPPLIER_APPLICATION.sipPost);
            Connect(PostLinkBox);
            CommentDbcTextBox.SetDataPath(SUPPLIER_APPLICATION.siaComment);
            Connect(CommentDbcTextBox);
            SumDbcNumBox.SetDataPath(SUPPLIER_APPLICATION.siaSum);
            // The box is forced read-only before Connect, so the value can be shown but not typed
            // in.
            SumDbcNumBox.ForceReadOnly = true;
            Connect(SumDbcNumBox);
            AmountDbcNumBox.SetDataPath(SUPPLIER_APPLICATION.siaAmount);
            AmountDbcNumBox.ForceReadOnly = true;
            Connect(AmountDbcNumBox);

            ItemsListView.SetDataPath(new Path(SUPPLIER_APPLICATION.sicSupplierApplicationItemss));
            PathsList attributes = new PathsList();
            // Reference columns show the referenced object's display name, while amount, price and
            // sum are read straight from the item.
            attributes.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipBillOfGoods, BaseObject.SSDisplayName));
            attributes.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipPackageType, BaseObject.SSDisplayName));
            attributes.Add(new Path(SUPPLIER_APPLICATION_ITEMS.siaAmount));
            attributes.Add(new Path(SUPPLIER_APPLICATION_ITEMS.siaPrice));
            attributes.Add(new Path(SUPPLIER_APPLICATION_ITEMS.siaSum));
            attributes.Add(new Path(SUPPLIER_APPLICATION_ITEMS.sipSupplierContract, BaseObject.SSDisplayName));
            ItemsListView.Attributes = attributes;
            // The list view drives these buttons, so no click handlers are attached in this form.
            ItemsListView.SetAddButton(AddButton);
            ItemsListView.SetDelButton(DeleteButton);
            Connect(ItemsListView);
        }

        public override void RefreshData()
        {
            base.RefreshData();
            // This runs on every refresh after the base refresh, so the buttons follow any change
            // to ForceReadOnly made between refreshes.
            AddButton.Enabled = !ForceReadOnly;
            DeleteButton.Enabled = !ForceReadOnly;
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private static Label NewLabel(string name, string text, int x, int y)
        {
            // Adding 3 to y lowers the text to line up with the 20-pixel box on the same row, for
            // example y 32 puts the label at 35.
            return new Label { AutoSize = true, Location = new Point(x, y + 3), Name = name, Text = text };
        }

        private static VCLibLinkBox NewLinkBox(string name, int x, int y, int width, int tabIndex)
        {
            return new VCLibLinkBox
            {
                BorderStyle = BorderStyle.Fixed3D,
                EnteredText = "",
                Location = new Point(x, y),
                Name = name,
                Size = new Size(width, 20),
                TabIndex = tabIndex,
            };
        }

        /// <summary>
        /// Rows are 26 pixels apart, at y 6, 32, 58, 84, 110 and 136. Editors start at x 110, and
        /// the right column starts at x 360. Layout is suspended and errorProvider initialization
        /// is bracketed while controls are added. The list stretches with the form, and the buttons
        /// stay pinned to its bottom edge.
        /// </summary>
        private void InitializeComponent()
        {
            NumberLabel = NewLabel("NumberLabel", "Номер:", 8, 6);
            DateLabel = NewLabel("DateLabel", "Дата:", 280, 6);
            StorageLabel = NewLabel("StorageLabel", "Склад:", 8, 32);
            SupplierLabel = NewLabel("SupplierLabel", "Поставщик:", 8, 58);
            PostLabel = NewLabel("PostLabel", "Ответственный:", 8, 84);
            CommentLabel = NewLabel("CommentLabel", "Комментарий:", 8, 110);
            SumLabel = NewLabel("SumLabel", "Сумма:", 8, 136);
            AmountLabel = NewLabel("AmountLabel", "Количество:", 280, 136);
            NumberDbcTextBox = new DbcTextBox { Location = new Point(110, 6), Name = "NumberDbcTextBox", Size = new Size(150, 20), TabIndex = 0 };
            DateVCLibDateBox = new VCLibDateBox
            {
                BorderStyle = BorderStyle.Fixed3D,
                EditTextInShortDateFromat = true,
                Location = new Point(360, 6),
                Name = "DateVCLibDateBox",
                Size = new Size(120, 20),
                TabIndex = 1,
            };
            StorageLinkBox = NewLinkBox("StorageLinkBox", 110, 32, 370, 2);
            SupplierLinkBox = NewLinkBox("SupplierLinkBox", 110, 58, 370, 3);
            PostLinkBox = NewLinkBox("PostLinkBox", 110, 84, 370, 4);
            CommentDbcTextBox = new DbcTextBox { Location = new Point(110, 110), Name = "CommentDbcTextBox", Size = new Size(370, 20), TabIndex = 5 };
            SumDbcNumBox = new DbcNumBox { Location = new Point(110, 136), Name = "SumDbcNumBox", Size = new Size(150, 20), TabIndex = 6, MaxDecimal = 2 };
            AmountDbcNumBox = new DbcNumBox { Location = new Point(360, 136), Name = "AmountDbcNumBox", Size = new Size(120, 20), TabIndex = 7 };
            ItemsListView = new DbcListView();
            AddButton = new Button();
            DeleteButton = new Button();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // ItemsListView
            // 
            ItemsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ItemsListView.Location = new Point(8, 164);
            ItemsListView.Name = "ItemsListView";
            ItemsListView.Size = new Size(472, 200);
            ItemsListView.TabIndex = 8;
            // 
            // AddButton
            // 
            AddButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            AddButton.Location = new Point(8, 370);
            AddButton.Name = "AddButton";
            AddButton.Size = new Size(90, 23);
            AddButton.TabIndex = 9;
            AddButton.Text = "Добавить";
            AddButton.UseVisualStyleBackColor = true;
            // 
            // DeleteButton
            // 
            DeleteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            DeleteButton.Location = new Point(104, 370);
            DeleteButton.Name = "DeleteButton";
            DeleteButton.Size = new Size(90, 23);
            DeleteButton.TabIndex = 10;
            DeleteButton.Text = "Удалить";
            DeleteButton.UseVisualStyleBackColor = true;
            // 
            // SupplierApplicationForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(NumberLabel);
            Controls.Add(NumberDbcTextBox);
            Controls.Add(DateLabel);
            Controls.Add(DateVCLibDateBox);
            Controls.Add(StorageLabel);
            Controls.Add(StorageLinkBox);
            Controls.Add(SupplierLabel);
            Controls.Add(SupplierLinkBox);
            Controls.Add(PostLabel);
            Controls.Add(PostLinkBox);
            Controls.Add(CommentLabel);
            Controls.Add(CommentDbcTextBox);
            Controls.Add(SumLabel);
            Controls.Add(SumDbcNumBox);
            Controls.Add(AmountLabel);
            Controls.Add(AmountDbcNumBox);
            Controls.Add(ItemsListView);
            Controls.Add(AddButton);
            Controls.Add(DeleteButton);
            FetchMode = FetchMode.ReLoad;
            MinimumSize = new Size(488, 400);
            Name = "SupplierApplicationForm";
            Size = new Size(488, 400);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
