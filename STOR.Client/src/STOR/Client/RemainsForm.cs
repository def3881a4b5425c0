/*
 * Shows one stock balance (REMAINS) in a read-only panel: product, storage, series, lot, amount,
 * prices, expiration date, package types, comment, and a list of the invoice items behind the
 * balance. The constructor builds and lays out the controls in InitializeComponent.
 * CustomInitControls then gives each control a REMAINS path and connects it to the form. The
 * default package type box is the only control with an event handler. Before its picker opens, the
 * handler limits the choices to package types that have a product form for the balance's current
 * product. GetRequiredAttributes makes the form load that product with the balance. Every data
 * control except the list sets ForceReadOnly, and the list cannot add or delete objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Expression;
using GEst.UI.My;
using GEst.UI;
using PHARM.Entities;
using STOR.Entities;

namespace STOR.Client
{
    public class RemainsForm : STORDataForm
    {
        #region Controls
        /// <summary>
        /// Casts the form's bound object. This assumes the form is only opened on REMAINS objects
        /// and throws otherwise.
        /// </summary>
        private STOR.Entities.REMAINS Remains
        {
            // A null bound object casts to null without an exception, so callers such as the
            // selection handler then fail on the member access instead of the cast.
            get { return (STOR.Entities.REMAINS)this.DataObjectAtPath; }
        }
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    
        private GEst.UI.VCLibLinkBox StorageVCLibLinkBox;
        private System.Windows.Forms.Label DivisionStorageLabel;
        private GEst.UI.VCLibLinkBox BillOfGoodsVCLibLinkBox;
        private System.Windows.Forms.Label MedicamentLabel;
        private System.Windows.Forms.Label label2;
        private GEst.UI.STORNumBox SeriaNumBox;
        private System.Windows.Forms.Label label1;
        private GEst.UI.STORNumBox LotNumberNumBox;
        private GEst.UI.STORNumBox AmountSTORNumBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private GEst.UI.VCLibListView PreparatListView;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label ExpirationDateLabel;
        private GEst.UI.VCLibDateBox ExpirationDateVCLibDateBox;
        private System.Windows.Forms.Label PriceLabel;
        private GEst.UI.STORNumBox PriceSTORNumBox;
        private GEst.UI.DbcTextBox CommetTextBox;
        private System.Windows.Forms.Label label3;
        private GEst.UI.STORNumBox SumNumBox;
        private System.Windows.Forms.Label label5;
        private GEst.UI.VCLibLinkBox PackTypeLinkBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox1;
        private GEst.UI.VCLibLinkBox DefaultPakTypeLinkBox;
        private System.Windows.Forms.Label label7;
        private STORNumBox ProducerPriceNumBox;

        #endregion Controls

        public RemainsForm()
        {
            // CustomInitControls binds fields that are assigned here, so no binding works until
            // InitializeComponent has run.
            InitializeComponent();
        }

        /// <summary>
        /// Binds each control to one REMAINS attribute. Every control is also connected to the
        /// form, because setting a data path alone leaves the control unbound.
        /// </summary>
        protected override void CustomInitControls()
        {
            this.StorageVCLibLinkBox.SetDataPath(REMAINS.sipStorage);
            this.Connect(this.StorageVCLibLinkBox);

            this.CommetTextBox.SetDataPath(REMAINS.siaComment);
            this.Connect(this.CommetTextBox);            

            this.BillOfGoodsVCLibLinkBox.SetDataPath(REMAINS.sipBillOfGoods);
            this.Connect(this.BillOfGoodsVCLibLinkBox);

            // The list shows the balance's invoice items. Each path added below fills one column
            // in the order the headers are added in InitializeComponent: name, quantity, package
            // form, invoice date, invoice number, invoice type. Reordering either list without the
            // other mismatches columns and headers.
            this.PreparatListView.SetDataPath(new Path(REMAINS.sicInvoiceItems));
            // Each entry is a path resolved from one invoice item, not from the balance.
            PathsList preparatListViewAttributes = new PathsList();
            // The first column follows the item's product link and shows that product's display
            // name rather than a stored name attribute.
            preparatListViewAttributes.Add(new Path(new ILexem[]{ELEMENT.sipBillOfGoods, BaseObject.SSDisplayName}));
            preparatListViewAttributes.Add(new Path(ELEMENT.siaAmount));
            preparatListViewAttributes.Add(new Path(new ILexem[] { ELEMENT.sipPackageType, PACKAGE_TYPE.siaName }));
            // The last three columns come from the storage invoice that owns the item, not from
            // the item itself.
            preparatListViewAttributes.Add(new Path(new ILexem[] { INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaDate }));
            preparatListViewAttributes.Add(new Path(new ILexem[] { INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaNumber }));
            // The type column shows the kind of object the storage invoice is, taken from the
            // object's type rather than from a data attribute.
            preparatListViewAttributes.Add(new Path(new ILexem[] { INVOICE_ITEM.sipStorageInvoice, BaseObject.SSObjectType }));
            // As with every other control here, the paths are set before Connect: the list's data
            // path and then its column paths.
            this.PreparatListView.Attributes = preparatListViewAttributes;
            this.Connect(this.PreparatListView);

            this.ProducerPriceNumBox.SetDataPath(REMAINS.siaProducerPrice);
            this.Connect(this.ProducerPriceNumBox);

            this.SeriaNumBox.SetDataPath(REMAINS.siaSeries);
            this.Connect(this.SeriaNumBox);

            this.LotNumberNumBox.SetDataPath(REMAINS.siaLotNumber);
            this.Connect(this.LotNumberNumBox);

            this.AmountSTORNumBox.SetDataPath(REMAINS.siaAmount);
            this.Connect(this.AmountSTORNumBox);

            this.ExpirationDateVCLibDateBox.SetDataPath(REMAINS.siaExpirationDate);
            this.Connect(this.ExpirationDateVCLibDateBox);

            this.PriceSTORNumBox.SetDataPath(REMAINS.siaPrice);
            this.Connect(this.PriceSTORNumBox);

            this.SumNumBox.SetDataPath(REMAINS.siaSum);
            this.Connect(this.SumNumBox);

            this.PackTypeLinkBox.SetDataPath(REMAINS.sipPackageType);
            this.Connect(this.PackTypeLinkBox);

            this.DefaultPakTypeLinkBox.SetDataPath(REMAINS.sipDefaultPackageType);
            this.Connect(this.DefaultPakTypeLinkBox);
        }

        /// <summary>
        /// Runs each time the default package box opens its picker, so the filter always reflects
        /// the product the balance currently links to. Only package types with a matching
        /// PHARM.PRODUCT_FORM row can be picked.
        /// </summary>
        private void DefaultPakTypeLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // The filter is an existence test on product forms, not a plain condition on package
            // types. It stays a subquery evaluated per candidate row.
            CriterionExists exist = new CriterionExists();
            // Names the table whose rows are tested. The subquery runs against product forms even
            // though the picker lists package types.
            exist.EntityName = "PHARM.PRODUCT_FORM";
            Criteria cs = new Criteria();
            
            // BillOfGoods is read here on every selection. GetRequiredAttributes asks for it so
            // the value is loaded with the balance.
            if (Remains.BillOfGoods != null)
            {
                // Worked case: if the balance links to product P, a package type T can be picked
                // only when some product form row has BillOfGoods equal to P and a package type
                // whose ID equals T's ID.
                cs.Add(new Criterion(new Path(PRODUCT_FORM.sipBillOfGoods),
                                     new BaseObjectOperand(Remains.BillOfGoods)));
            }
            else
            {
                // With no product set, the operand is built from the entity name rather than an
                // object, so the existence test still has a product condition to evaluate.
                cs.Add(new Criterion(new Path(PRODUCT_FORM.sipBillOfGoods), new BaseObjectOperand("PHARM.BILL_OF_GOODS")));
            }
            // OwnerQueryLevel = 1 points this side at the enclosing query, so each product form's
            // package type ID is compared with the ID of the package type being listed. Without it
            // both sides would refer to the product form row.
            cs.Add(new Criterion(new Path(new ILexem[]{PRODUCT_FORM.sipPackageType, PACKAGE_TYPE.siaPackageTypeID}), new Path(PACKAGE_TYPE.siaPackageTypeID) {OwnerQueryLevel = 1}));
            // Both criteria, the product match and the package type ID match, go into the single
            // existence test.
            exist.Condition = cs;
            // HiddenFilter is replaced on every call, so a filter from an earlier product never
            // carries over.
            this.DefaultPakTypeLinkBox.HiddenFilter = exist;
        }
        #region Common

        /// <summary>
        /// Adds the product path to whatever the base form requires. Dropping it could leave
        /// BillOfGoods unloaded when the selection filter reads it.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // The base paths are extended rather than replaced, so anything the base form needs is
            // still loaded.
            PathsCollection attrs = base.GetRequiredAttributes(context);
            attrs.Add(new Path(REMAINS.sipBillOfGoods));
            return attrs;
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // When disposing is false, the component container is left alone and only the base
            // cleanup runs.
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            // The base class disposes last, after this form's own components.
            base.Dispose( disposing );
        }

        #region Code funct InitializeComponent 
        /// <summary>
        /// Creates the controls, places them, and wires the default package box's OnSelecting event
        /// to the filter handler. The six list column headers are added in the same order as the
        /// column paths in CustomInitControls. The layout is suspended while the controls are set
        /// up and resumed at the end, and the inherited error and preset providers are wrapped in
        /// BeginInit and EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DivisionStorageLabel = new System.Windows.Forms.Label();
            this.MedicamentLabel = new System.Windows.Forms.Label();
            this.StorageVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SeriaNumBox = new GEst.UI.STORNumBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LotNumberNumBox = new GEst.UI.STORNumBox();
            this.AmountSTORNumBox = new GEst.UI.STORNumBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.PreparatListView = new GEst.UI.VCLibListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.CommetTextBox = new GEst.UI.DbcTextBox();
            this.ExpirationDateLabel = new System.Windows.Forms.Label();
            this.ExpirationDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.PriceLabel = new System.Windows.Forms.Label();
            this.PriceSTORNumBox = new GEst.UI.STORNumBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SumNumBox = new GEst.UI.STORNumBox();
            this.label5 = new System.Windows.Forms.Label();
            this.PackTypeLinkBox = new GEst.UI.VCLibLinkBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.DefaultPakTypeLinkBox = new GEst.UI.VCLibLinkBox();
            this.label7 = new System.Windows.Forms.Label();
            this.ProducerPriceNumBox = new GEst.UI.STORNumBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // DivisionStorageLabel
            // 
            this.DivisionStorageLabel.AutoSize = true;
            this.DivisionStorageLabel.Location = new System.Drawing.Point(3, 10);
            this.DivisionStorageLabel.Name = "DivisionStorageLabel";
            this.DivisionStorageLabel.Size = new System.Drawing.Size(41, 13);
            this.DivisionStorageLabel.TabIndex = 0;
            this.DivisionStorageLabel.Text = "Склад:";
            // 
            // MedicamentLabel
            // 
            this.MedicamentLabel.AutoSize = true;
            this.MedicamentLabel.Location = new System.Drawing.Point(3, 39);
            this.MedicamentLabel.Name = "MedicamentLabel";
            this.MedicamentLabel.Size = new System.Drawing.Size(78, 13);
            this.MedicamentLabel.TabIndex = 8;
            this.MedicamentLabel.Text = "Номенклатур:";
            // 
            // StorageVCLibLinkBox
            // 
            this.StorageVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.StorageVCLibLinkBox.EnteredText = "";
            this.StorageVCLibLinkBox.ForceReadOnly = true;
            this.StorageVCLibLinkBox.Location = new System.Drawing.Point(113, 10);
            this.StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
            this.StorageVCLibLinkBox.Size = new System.Drawing.Size(456, 20);
            this.StorageVCLibLinkBox.TabIndex = 0;
            // 
            // BillOfGoodsVCLibLinkBox
            // 
            this.BillOfGoodsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BillOfGoodsVCLibLinkBox.EnteredText = "";
            this.BillOfGoodsVCLibLinkBox.ForceReadOnly = true;
            this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(113, 36);
            this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
            this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(456, 20);
            this.BillOfGoodsVCLibLinkBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(215, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 28;
            this.label2.Text = "Серия:";
            // 
            // SeriaNumBox
            // 
            this.SeriaNumBox.Editing = false;
            this.SeriaNumBox.ForceReadOnly = true;
            this.SeriaNumBox.Location = new System.Drawing.Point(268, 62);
            this.SeriaNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.SeriaNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SeriaNumBox.Name = "SeriaNumBox";
            this.SeriaNumBox.Size = new System.Drawing.Size(83, 20);
            this.SeriaNumBox.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 65);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 25;
            this.label1.Text = "Номер партии:";
            // 
            // LotNumberNumBox
            // 
            this.LotNumberNumBox.Editing = false;
            this.LotNumberNumBox.ForceReadOnly = true;
            this.LotNumberNumBox.Location = new System.Drawing.Point(113, 62);
            this.LotNumberNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.LotNumberNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.LotNumberNumBox.Name = "LotNumberNumBox";
            this.LotNumberNumBox.Size = new System.Drawing.Size(79, 20);
            this.LotNumberNumBox.TabIndex = 3;
            // 
            // AmountSTORNumBox
            // 
            this.AmountSTORNumBox.Editing = false;
            this.AmountSTORNumBox.ForceReadOnly = true;
            this.AmountSTORNumBox.Location = new System.Drawing.Point(113, 88);
            this.AmountSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.AmountSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.AmountSTORNumBox.Name = "AmountSTORNumBox";
            this.AmountSTORNumBox.Size = new System.Drawing.Size(79, 20);
            this.AmountSTORNumBox.TabIndex = 31;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 91);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 13);
            this.label4.TabIndex = 32;
            this.label4.Text = "Остаток:";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(3, 217);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(563, 233);
            this.tabControl1.TabIndex = 33;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.PreparatListView);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(555, 207);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Элементы";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // PreparatListView
            // 
            this.PreparatListView.BackColor = System.Drawing.SystemColors.Info;
            this.PreparatListView.CanAddObjects = false;
            this.PreparatListView.CanDeleteObjects = false;
            this.PreparatListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader6,
            this.columnHeader2,
            this.columnHeader1,
            this.columnHeader5});
            this.PreparatListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreparatListView.FocusColor = System.Drawing.SystemColors.Info;
            this.PreparatListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.PreparatListView.FullRowSelect = true;
            this.PreparatListView.GridLines = true;
            this.PreparatListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.PreparatListView.HideSelection = false;
            this.PreparatListView.Location = new System.Drawing.Point(3, 3);
            this.PreparatListView.MultiSelect = false;
            this.PreparatListView.Name = "PreparatListView";
            this.PreparatListView.SelectedObject = null;
            this.PreparatListView.ShowItemToolTips = true;
            this.PreparatListView.Size = new System.Drawing.Size(549, 201);
            this.PreparatListView.StyleType = null;
            this.PreparatListView.TabIndex = 1;
            this.PreparatListView.UseCompatibleStateImageBehavior = false;
            this.PreparatListView.View = System.Windows.Forms.View.Details;
            this.PreparatListView.ViewFilter = null;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Наименование";
            this.columnHeader3.Width = 125;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Кол-во";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Форма поставки";
            this.columnHeader6.Width = 135;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Дата";
            this.columnHeader2.Width = 61;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "№ накладной";
            this.columnHeader1.Width = 84;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Тип";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.CommetTextBox);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(555, 207);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Комментарий";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // CommetTextBox
            // 
            this.CommetTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CommetTextBox.ForceReadOnly = true;
            this.CommetTextBox.Location = new System.Drawing.Point(3, 3);
            this.CommetTextBox.Multiline = true;
            this.CommetTextBox.Name = "CommetTextBox";
            this.CommetTextBox.Size = new System.Drawing.Size(549, 201);
            this.CommetTextBox.TabIndex = 3;
            // 
            // ExpirationDateLabel
            // 
            this.ExpirationDateLabel.AutoSize = true;
            this.ExpirationDateLabel.Location = new System.Drawing.Point(359, 65);
            this.ExpirationDateLabel.Name = "ExpirationDateLabel";
            this.ExpirationDateLabel.Size = new System.Drawing.Size(84, 13);
            this.ExpirationDateLabel.TabIndex = 35;
            this.ExpirationDateLabel.Text = "Срок годности:";
            // 
            // ExpirationDateVCLibDateBox
            // 
            this.ExpirationDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ExpirationDateVCLibDateBox.EditTextInShortDateFromat = true;
            this.ExpirationDateVCLibDateBox.ForceReadOnly = true;
            this.ExpirationDateVCLibDateBox.Location = new System.Drawing.Point(449, 62);
            this.ExpirationDateVCLibDateBox.Name = "ExpirationDateVCLibDateBox";
            this.ExpirationDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.ExpirationDateVCLibDateBox.TabIndex = 34;
            // 
            // PriceLabel
            // 
            this.PriceLabel.AutoSize = true;
            this.PriceLabel.Location = new System.Drawing.Point(215, 91);
            this.PriceLabel.Name = "PriceLabel";
            this.PriceLabel.Size = new System.Drawing.Size(36, 13);
            this.PriceLabel.TabIndex = 37;
            this.PriceLabel.Text = "Цена:";
            // 
            // PriceSTORNumBox
            // 
            this.PriceSTORNumBox.Editing = false;
            this.PriceSTORNumBox.ForceReadOnly = true;
            this.PriceSTORNumBox.Location = new System.Drawing.Point(268, 88);
            this.PriceSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.PriceSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.PriceSTORNumBox.Name = "PriceSTORNumBox";
            this.PriceSTORNumBox.Size = new System.Drawing.Size(83, 20);
            this.PriceSTORNumBox.TabIndex = 36;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(378, 91);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 13);
            this.label3.TabIndex = 39;
            this.label3.Text = "Стоимость:";
            // 
            // SumNumBox
            // 
            this.SumNumBox.Editing = false;
            this.SumNumBox.ForceReadOnly = true;
            this.SumNumBox.Location = new System.Drawing.Point(449, 88);
            this.SumNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.SumNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SumNumBox.Name = "SumNumBox";
            this.SumNumBox.Size = new System.Drawing.Size(117, 20);
            this.SumNumBox.TabIndex = 38;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(81, 13);
            this.label5.TabIndex = 41;
            this.label5.Text = "Минимальная:";
            // 
            // PackTypeLinkBox
            // 
            this.PackTypeLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PackTypeLinkBox.EnteredText = "";
            this.PackTypeLinkBox.ForceReadOnly = true;
            this.PackTypeLinkBox.Location = new System.Drawing.Point(113, 19);
            this.PackTypeLinkBox.Name = "PackTypeLinkBox";
            this.PackTypeLinkBox.Size = new System.Drawing.Size(444, 20);
            this.PackTypeLinkBox.TabIndex = 40;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 48);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(101, 13);
            this.label6.TabIndex = 43;
            this.label6.Text = "Для отображения:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.DefaultPakTypeLinkBox);
            this.groupBox1.Controls.Add(this.PackTypeLinkBox);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(3, 140);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(563, 71);
            this.groupBox1.TabIndex = 44;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Форма выпуска";
            // 
            // DefaultPakTypeLinkBox
            // 
            this.DefaultPakTypeLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DefaultPakTypeLinkBox.EnteredText = "";
            this.DefaultPakTypeLinkBox.ForceReadOnly = true;
            this.DefaultPakTypeLinkBox.Location = new System.Drawing.Point(113, 45);
            this.DefaultPakTypeLinkBox.Name = "DefaultPakTypeLinkBox";
            this.DefaultPakTypeLinkBox.Size = new System.Drawing.Size(444, 20);
            this.DefaultPakTypeLinkBox.TabIndex = 44;
            this.DefaultPakTypeLinkBox.OnSelecting += new System.EventHandler(this.DefaultPakTypeLinkBox_OnSelecting);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 117);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 13);
            this.label7.TabIndex = 47;
            this.label7.Text = "Цена Прв:";
            // 
            // ProducerPriceNumBox
            // 
            this.ProducerPriceNumBox.Editing = false;
            this.ProducerPriceNumBox.ForceReadOnly = true;
            this.ProducerPriceNumBox.Location = new System.Drawing.Point(113, 114);
            this.ProducerPriceNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.ProducerPriceNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ProducerPriceNumBox.Name = "ProducerPriceNumBox";
            this.ProducerPriceNumBox.Size = new System.Drawing.Size(79, 20);
            this.ProducerPriceNumBox.TabIndex = 48;
            // 
            // RemainsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ProducerPriceNumBox);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.SumNumBox);
            this.Controls.Add(this.PriceLabel);
            this.Controls.Add(this.PriceSTORNumBox);
            this.Controls.Add(this.ExpirationDateLabel);
            this.Controls.Add(this.ExpirationDateVCLibDateBox);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.AmountSTORNumBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SeriaNumBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LotNumberNumBox);
            this.Controls.Add(this.DivisionStorageLabel);
            this.Controls.Add(this.StorageVCLibLinkBox);
            this.Controls.Add(this.MedicamentLabel);
            this.Controls.Add(this.BillOfGoodsVCLibLinkBox);
            this.FetchMode = GEst.UI.FetchMode.ChildrenInUpdate;
            this.MinimumSize = new System.Drawing.Size(569, 450);
            this.Name = "RemainsForm";
            this.Size = new System.Drawing.Size(569, 450);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion Component Designer generated code
    }
}
