/*
 * Shows one grouped stock-remains record with read-only header fields and, below them, a list of
 * the STOR.REMAINS rows that match it. CustomInitControls binds the storage, bill-of-goods,
 * package-type, amount and price boxes to GROUPED_REMAINS attributes and sets up the embedded
 * list. On the first RefreshData, the list gets a hidden filter built from the record's storage,
 * bill of goods and price, plus amount above zero, and is refreshed once. GetRequiredAttributes
 * requests those three filter attributes so they are loaded when the filter is built.
 */
using System.Drawing;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Common.Client;
using GEst.Common.UI;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using GEst.Client;
using STOR.Entities;

namespace STOR.Client
{
	public class GroupedRemainsForm : STORDataForm
	{
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Hides the base member with a typed view of DataObjectAtPath; the cast throws if the
		/// bound object is not a GROUPED_REMAINS.
		/// </summary>
		new private GROUPED_REMAINS GroupedRemains
		{
			get { return (GROUPED_REMAINS)base.DataObjectAtPath; }
		}
		
		private GEst.UI.STORNumBox AmountSTORNumBox;
		private GEst.UI.STORNumBox PriceSTORNumBox;
		private GEst.UI.VCLibLinkBox BillOfGoodsVCLibLinkBox;
		private GEst.UI.VCLibLinkBox StorageVCLibLinkBox;
		private GEst.UI.VCLibLinkBox PackageTypeVCLibLinkBox;
		private System.Windows.Forms.Label AmountLabel;
		private System.Windows.Forms.Label PriceLabel;
		private System.Windows.Forms.Label BillOfGoodsLabel;
		private System.Windows.Forms.Label StorageLabel;
		private System.Windows.Forms.GroupBox RemainsGroupBox;
		private GEst.UI.StandardListForm RemainsStandardListForm;

		public GroupedRemainsForm()
		{
			InitializeComponent();
		}

		protected override void CustomInitControls()
		{
			AmountSTORNumBox.SetDataPath(GROUPED_REMAINS.siaAmount);
			Connect(AmountSTORNumBox);

			PriceSTORNumBox.SetDataPath(GROUPED_REMAINS.siaPrice);
			Connect(PriceSTORNumBox);

			BillOfGoodsVCLibLinkBox.SetDataPath(GROUPED_REMAINS.sipBillOfGoods);
			Connect(BillOfGoodsVCLibLinkBox);

			StorageVCLibLinkBox.SetDataPath(GROUPED_REMAINS.sipStorage);
			Connect(StorageVCLibLinkBox);

			PackageTypeVCLibLinkBox.SetDataPath(GROUPED_REMAINS.sipPackageType);
			Connect(PackageTypeVCLibLinkBox);

			StandardListFormParameters slfp = new StandardListFormParameters();
			slfp.Entity = "STOR.REMAINS";
			slfp.CheckBoxes = false;
			slfp.ShowFilterBar = true;
			RemainsStandardListForm.Initialize(slfp, false);
		}

		/// <summary>
		/// Makes the hidden filter be built only once, from the data object bound at the first
		/// refresh; later refreshes keep that filter.
		/// </summary>
		bool firstRefresh = true;
		
		public override void RefreshData()
		{
			if (firstRefresh)
			{
				Criteria hiddenCriteria = new Criteria();
				hiddenCriteria.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(GroupedRemains.Storage, null)));
				hiddenCriteria.Add(new Criterion(new Path(REMAINS.sipBillOfGoods), new BaseObjectOperand(GroupedRemains.BillOfGoods, null)));
				// Only rows with a positive amount are listed; storage, bill of goods and price
				// must match the grouped record exactly.
				hiddenCriteria.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.Greater));
				hiddenCriteria.Add(new Criterion(new Path(REMAINS.siaPrice), new ConstOperand(GroupedRemains.Price.Value)));
				RemainsStandardListForm.ListParams.HiddenFilterLexem = hiddenCriteria;
				// The designer sets AutoRefreshAllowed to false, so this explicit call is what
				// first fills the list.
				RemainsStandardListForm.RefreshList(true, false);
				firstRefresh = false;
			}
			base.RefreshData();
		}
		
		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			// Adds the attributes read in RefreshData to whatever the base form already requires.
			PathsCollection result = base.GetRequiredAttributes(context);
			result.Add(GROUPED_REMAINS.sipStorage);
			result.Add(GROUPED_REMAINS.sipBillOfGoods);
			result.Add(GROUPED_REMAINS.siaPrice);
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.AmountLabel = new System.Windows.Forms.Label();
			this.PriceLabel = new System.Windows.Forms.Label();
			this.BillOfGoodsLabel = new System.Windows.Forms.Label();
			this.StorageLabel = new System.Windows.Forms.Label();
			this.AmountSTORNumBox = new GEst.UI.STORNumBox();
			this.PriceSTORNumBox = new GEst.UI.STORNumBox();
			this.BillOfGoodsVCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.StorageVCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.PackageTypeVCLibLinkBox = new GEst.UI.VCLibLinkBox();
			this.RemainsGroupBox = new System.Windows.Forms.GroupBox();
			this.RemainsStandardListForm = new GEst.UI.StandardListForm();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.RemainsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// AmountLabel
			// 
			this.AmountLabel.AutoSize = true;
			this.AmountLabel.Location = new System.Drawing.Point(6, 58);
			this.AmountLabel.Name = "AmountLabel";
			this.AmountLabel.Size = new System.Drawing.Size(69, 13);
			this.AmountLabel.TabIndex = 0;
			this.AmountLabel.Text = "Количество:";
			// 
			// PriceLabel
			// 
			this.PriceLabel.AutoSize = true;
			this.PriceLabel.Location = new System.Drawing.Point(6, 84);
			this.PriceLabel.Name = "PriceLabel";
			this.PriceLabel.Size = new System.Drawing.Size(36, 13);
			this.PriceLabel.TabIndex = 2;
			this.PriceLabel.Text = "Цена:";
			// 
			// BillOfGoodsLabel
			// 
			this.BillOfGoodsLabel.AutoSize = true;
			this.BillOfGoodsLabel.Location = new System.Drawing.Point(6, 32);
			this.BillOfGoodsLabel.Name = "BillOfGoodsLabel";
			this.BillOfGoodsLabel.Size = new System.Drawing.Size(78, 13);
			this.BillOfGoodsLabel.TabIndex = 6;
			this.BillOfGoodsLabel.Text = "Номенклатур:";
			// 
			// StorageLabel
			// 
			this.StorageLabel.AutoSize = true;
			this.StorageLabel.Location = new System.Drawing.Point(6, 6);
			this.StorageLabel.Name = "StorageLabel";
			this.StorageLabel.Size = new System.Drawing.Size(41, 13);
			this.StorageLabel.TabIndex = 8;
			this.StorageLabel.Text = "Склад:";
			// 
			// AmountSTORNumBox
			// 
			this.AmountSTORNumBox.Editing = false;
			this.AmountSTORNumBox.ForceReadOnly = true;
			this.AmountSTORNumBox.Location = new System.Drawing.Point(113, 55);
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
			this.AmountSTORNumBox.Size = new System.Drawing.Size(66, 20);
			this.AmountSTORNumBox.TabIndex = 1;
			// 
			// PriceSTORNumBox
			// 
			this.PriceSTORNumBox.Editing = false;
			this.PriceSTORNumBox.ForceReadOnly = true;
			this.PriceSTORNumBox.Location = new System.Drawing.Point(113, 81);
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
			this.PriceSTORNumBox.Size = new System.Drawing.Size(66, 20);
			this.PriceSTORNumBox.TabIndex = 3;
			// 
			// BillOfGoodsVCLibLinkBox
			// 
			this.BillOfGoodsVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.BillOfGoodsVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.BillOfGoodsVCLibLinkBox.EnteredText = "";
			this.BillOfGoodsVCLibLinkBox.ForceReadOnly = true;
			this.BillOfGoodsVCLibLinkBox.Location = new System.Drawing.Point(113, 29);
			this.BillOfGoodsVCLibLinkBox.Name = "BillOfGoodsVCLibLinkBox";
			this.BillOfGoodsVCLibLinkBox.Size = new System.Drawing.Size(362, 20);
			this.BillOfGoodsVCLibLinkBox.TabIndex = 7;
			// 
			// StorageVCLibLinkBox
			// 
			this.StorageVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.StorageVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.StorageVCLibLinkBox.EnteredText = "";
			this.StorageVCLibLinkBox.ForceReadOnly = true;
			this.StorageVCLibLinkBox.Location = new System.Drawing.Point(113, 3);
			this.StorageVCLibLinkBox.Name = "StorageVCLibLinkBox";
			this.StorageVCLibLinkBox.Size = new System.Drawing.Size(362, 20);
			this.StorageVCLibLinkBox.TabIndex = 9;
			// 
			// PackageTypeVCLibLinkBox
			// 
			this.PackageTypeVCLibLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.PackageTypeVCLibLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PackageTypeVCLibLinkBox.EnteredText = "";
			this.PackageTypeVCLibLinkBox.ForceReadOnly = true;
			this.PackageTypeVCLibLinkBox.Location = new System.Drawing.Point(185, 81);
			this.PackageTypeVCLibLinkBox.Name = "PackageTypeVCLibLinkBox";
			this.PackageTypeVCLibLinkBox.Size = new System.Drawing.Size(290, 20);
			this.PackageTypeVCLibLinkBox.TabIndex = 11;
			// 
			// RemainsGroupBox
			// 
			this.RemainsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.RemainsGroupBox.Controls.Add(this.RemainsStandardListForm);
			this.RemainsGroupBox.Location = new System.Drawing.Point(3, 107);
			this.RemainsGroupBox.Name = "RemainsGroupBox";
			this.RemainsGroupBox.Size = new System.Drawing.Size(472, 341);
			this.RemainsGroupBox.TabIndex = 12;
			this.RemainsGroupBox.TabStop = false;
			this.RemainsGroupBox.Text = "Остатки";
			// 
			// RemainsStandardListForm
			// 
			this.RemainsStandardListForm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.RemainsStandardListForm.AutoRefreshAllowed = false;
			this.RemainsStandardListForm.AutoScroll = true;
			this.RemainsStandardListForm.AutoScrollMinSize = new System.Drawing.Size(0, 132);
			this.RemainsStandardListForm.ForceReadOnly = false;
			this.RemainsStandardListForm.HideSelection = false;
			this.RemainsStandardListForm.Location = new System.Drawing.Point(6, 19);
			this.RemainsStandardListForm.Name = "RemainsStandardListForm";
			this.RemainsStandardListForm.ProcessIndicatorVisible = false;
			this.RemainsStandardListForm.Size = new System.Drawing.Size(460, 316);
			this.RemainsStandardListForm.TabIndex = 1;
			// 
			// GroupedRemainsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.RemainsGroupBox);
			this.Controls.Add(this.AmountLabel);
			this.Controls.Add(this.AmountSTORNumBox);
			this.Controls.Add(this.PriceLabel);
			this.Controls.Add(this.PriceSTORNumBox);
			this.Controls.Add(this.BillOfGoodsLabel);
			this.Controls.Add(this.BillOfGoodsVCLibLinkBox);
			this.Controls.Add(this.StorageLabel);
			this.Controls.Add(this.StorageVCLibLinkBox);
			this.Controls.Add(this.PackageTypeVCLibLinkBox);
			this.FetchMode = GEst.UI.FetchMode.Default;
			this.MinimumSize = new System.Drawing.Size(478, 451);
			this.Name = "GroupedRemainsForm";
			this.Size = new System.Drawing.Size(478, 451);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.RemainsGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
