/*
 * Edits a SUPPLIER link between a storage, a supplier and a marking scheme, with a main-supplier
 * flag. The storage box is made read-only in the designer, so storage is shown but not changed
 * here. Two OnSelecting handlers set hidden filters on the supplier and scheme link boxes just
 * before the user picks a value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GEst.Common;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;

using STOR.Entities;
using PHARM.Entities;

namespace STOR.Client {
    /// <summary>
    /// Форма детальной информации о поставщике
    /// </summary>
    public class SupplierForm : STORDataForm {

        #region Fields

        private System.ComponentModel.IContainer components;
        private VCLibLinkBox StorageVCLibLinkBox;
        private VCLibLinkBox SupplierVCLibLinkBox;
        private Label StorageLabel;
        private Label SupplierLabel;
        private DbcCheckBox MainSupplierDbcCheckBox;
        private Label SchemaLabel;
        private VCLibLinkBox SchemaLinkBox;

        #endregion

        #region Properties

        /// <summary>
        /// Представляемый объект.
        /// </summary>
        private SUPPLIER Supplier {
            // Casts the data object at the form's path; a mismatched type throws and null passes
            // through.
            get { return (SUPPLIER)DataObjectAtPath; }

        }

        #endregion

        #region Constructors

        public SupplierForm() {
            InitializeComponent();
        }

        #endregion

        #region Method

        /// <summary>
        /// Определяемая приложением инициализация всех элементов управления на форме.
        /// </summary>
        protected override void CustomInitControls() {
            // Four controls are bound in turn: storage, supplier, the main-supplier check box and
            // the scheme.
            StorageVCLibLinkBox.SetDataPath(SUPPLIER.sipStorage);
            Connect(StorageVCLibLinkBox);
            SupplierVCLibLinkBox.SetDataPath(SUPPLIER.sipSupplier);
            Connect(SupplierVCLibLinkBox);
            MainSupplierDbcCheckBox.SetDataPath(SUPPLIER.siaMainSupplier);
            Connect(MainSupplierDbcCheckBox);
            SchemaLinkBox.SetDataPath(SUPPLIER.sipMarkSchemes);
            Connect(SchemaLinkBox);
        }

        /// <summary>
        /// Фильтрация поставщиков по складу
        /// </summary>
        private void SupplierVCLibLinkBox_OnSelecting(object sender, EventArgs e) {
            // With no storage set, the filter is not touched, so any filter set on an earlier
            // selection remains. Example: a storage with StorageID 5 yields the criterion
            // STORAGE.siaStorageID = 5.
            if (Supplier.Storage != null) {
                Criteria storageCondition = new Criteria();
                storageCondition.Add(new Criterion(new Path(STORAGE.siaStorageID),
                    new ConstOperand(Supplier.Storage.StorageID.Value), true));
                SupplierVCLibLinkBox.HiddenFilter = storageCondition;
            }
        }

        /// <summary>
        /// Фильтрация схем по типу схемы
        /// </summary>
        private void SchemaLinkBox_OnSelecting(object sender, EventArgs e) {
            // Unlike the supplier filter, this one is rebuilt on every selection without
            // conditions. It compares the scheme type with choice value 1 of the STOR.MARK_SCHEMES
            // SchemaType choice.
            SchemaLinkBox.HiddenFilter = new Criterion(new Path(MARK_SCHEMES.sichSchemaType), 
                new ChoiceOperand(1, "STOR.MARK_SCHEMES", "SchemaType"), true);
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing) {
            // The container is disposed only on explicit disposal when it exists; base.Dispose
            // runs in every case.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            StorageLabel = new Label();
            SupplierLabel = new Label();
            StorageVCLibLinkBox = new VCLibLinkBox();
            SupplierVCLibLinkBox = new VCLibLinkBox();
            MainSupplierDbcCheckBox = new DbcCheckBox();
            SchemaLabel = new Label();
            SchemaLinkBox = new VCLibLinkBox();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // StorageLabel
            // 
            StorageLabel.AutoSize = true;
            StorageLabel.Location = new Point(6, 6);
            StorageLabel.Name = "StorageLabel";
            StorageLabel.Size = new Size(41, 13);
            StorageLabel.TabIndex = 0;
            StorageLabel.Text = "Склад:";
            // 
            // SupplierLabel
            // 
            SupplierLabel.AutoSize = true;
            SupplierLabel.Location = new Point(6, 32);
            SupplierLabel.Name = "SupplierLabel";
            SupplierLabel.Size = new Size(68, 13);
            SupplierLabel.TabIndex = 2;
            SupplierLabel.Text = "Поставщик:";
            // 
            // StorageVCLibLinkBox
            // 
            StorageVCLibLinkBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            StorageVCLibLinkBox.BorderStyle = BorderStyle.Fixed3D;
            StorageVCLibLinkBox.EnteredText = "";
            StorageVCLibLinkBox.ForceReadOnly = true;
            StorageVCLibLinkBox.Location = new Point(85, 3);
            StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
            StorageVCLibLinkBox.Size = new Size(398, 20);
            StorageVCLibLinkBox.TabIndex = 1;
            // 
            // SupplierVCLibLinkBox
            // 
            SupplierVCLibLinkBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            SupplierVCLibLinkBox.BorderStyle = BorderStyle.Fixed3D;
            SupplierVCLibLinkBox.EnteredText = "";
            SupplierVCLibLinkBox.Location = new Point(85, 29);
            SupplierVCLibLinkBox.Name = "SupplierVCLibLinkBox";
            SupplierVCLibLinkBox.Size = new Size(398, 20);
            SupplierVCLibLinkBox.TabIndex = 3;
            SupplierVCLibLinkBox.OnSelecting += new EventHandler(SupplierVCLibLinkBox_OnSelecting);
            // 
            // MainSupplierDbcCheckBox
            // 
            MainSupplierDbcCheckBox.AutoSize = true;
            MainSupplierDbcCheckBox.Location = new Point(9, 81);
            MainSupplierDbcCheckBox.Name = "MainSupplierDbcCheckBox";
            MainSupplierDbcCheckBox.Size = new Size(135, 17);
            MainSupplierDbcCheckBox.TabIndex = 6;
            MainSupplierDbcCheckBox.Text = "Основной поставщик";
            MainSupplierDbcCheckBox.UseVisualStyleBackColor = true;
            // 
            // SchemaLabel
            // 
            SchemaLabel.AutoSize = true;
            SchemaLabel.Location = new Point(6, 59);
            SchemaLabel.Name = "label1";
            SchemaLabel.Size = new Size(42, 13);
            SchemaLabel.TabIndex = 8;
            SchemaLabel.Text = "Схема:";
            // 
            // SchemaLinkBox
            // 
            SchemaLinkBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            SchemaLinkBox.BorderStyle = BorderStyle.Fixed3D;
            SchemaLinkBox.EnteredText = "";
            SchemaLinkBox.Location = new Point(85, 55);
            SchemaLinkBox.Name = "SchemaLinkBox";
            SchemaLinkBox.Size = new Size(398, 20);
            SchemaLinkBox.TabIndex = 7;
            SchemaLinkBox.OnSelecting += new EventHandler(SchemaLinkBox_OnSelecting);
            // 
            // SupplierForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(SchemaLabel);
            Controls.Add(SchemaLinkBox);
            Controls.Add(MainSupplierDbcCheckBox);
            Controls.Add(StorageLabel);
            Controls.Add(StorageVCLibLinkBox);
            Controls.Add(SupplierLabel);
            Controls.Add(SupplierVCLibLinkBox);
            FetchMode = FetchMode.Default;
            MaximumSize = new Size(486, 100);
            MinimumSize = new Size(486, 100);
            Name = "SupplierForm";
            Size = new Size(486, 100);
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
