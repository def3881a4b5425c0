/*
 * Edits a single KKM_SETTINGS object through data-bound controls. CustomInitControls gives each
 * text and number box an attribute path and connects it, then binds the posts list to the link
 * collection. InitializeComponent routes the list's add and delete links to OnAdd and OnDel.
 * RefreshData sets read-only mode from the object's storage before the base refresh. Both link
 * handlers change KkmPostLinks on the object itself, then reload the list and mark the form dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VCLib.Entities;
using STOR.Entities;

using GEst.Common;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.Expression;
using GEst.Processes;
using GEst.Processes.UI;
using GEst.Types;
using GEst.UI;
using GEst.UI.Common;
using GEst.Units;
using VCLib.Common;

namespace STOR.Client
{
	/// <summary>
	/// Edits one KKM_SETTINGS object: the register's connection fields, the seller's name and tax
	/// number printed on receipts, and the linked posts allowed to use it.
	/// </summary>
	public class KkmSettingsForm : STORDataForm
	{
		private System.ComponentModel.IContainer components = null;

		private GEst.UI.DbcTextBox HostDbcTextBox;
		/// <summary>
		/// InitializeComponent limits this box to values from 0 to 65535.
		/// </summary>
		private GEst.UI.STORNumBox PortSTORNumBox;
		private GEst.UI.DbcTextBox LoginDbcTextBox;
		private GEst.UI.DbcTextBox PasswordDbcTextBox;
		/// <summary>
		/// InitializeComponent limits this box to values from 0 to 100.
		/// </summary>
		private GEst.UI.STORNumBox DeviceNumberSTORNumBox;
		private GEst.UI.DbcTextBox TimeOutDbcTextBox;
		private GEst.UI.DbcTextBox FioDbcTextBox;
		private GEst.UI.DbcTextBox InnDbcTextBox;
		/// <summary>
		/// It has one column, titled "ФИО", which matches the single attribute path set in
		/// CustomInitControls.
		/// </summary>
		private GEst.UI.DbcListView PostsDbcListView2;
		private System.Windows.Forms.Label HostLabel;
		private System.Windows.Forms.Label PortLabel;
		private System.Windows.Forms.Label LoginLabel;
		private System.Windows.Forms.Label PasswordLabel;
		private System.Windows.Forms.Label DeviceNumberLabel;
		private System.Windows.Forms.Label TimeOutLabel;
		private System.Windows.Forms.Label FioLabel;
		private System.Windows.Forms.Label InnLabel;
		private System.Windows.Forms.Label PostsLabel;
		private System.Windows.Forms.GroupBox ConnectionSettingsGroupBox;
		private System.Windows.Forms.GroupBox PrintGroupBox;
		private System.Windows.Forms.LinkLabel addPostLinkLabel;
		private System.Windows.Forms.LinkLabel delPostLinkLabel;
		private System.Windows.Forms.Label label1;
		private GEst.UI.DbcTextBox kkmTextBox;
		private System.Windows.Forms.ColumnHeader columnHeader1;

		/// <summary>
		/// The explicit cast runs on every access and throws InvalidCastException if the object at
		/// the form's path is some other type.
		/// </summary>
		KKM_SETTINGS KkmSettings
		{
			get
			{
				return (KKM_SETTINGS)DataObjectAtPath;
			}
		}

		public KkmSettingsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each bound control takes the same two calls: first set its attribute path, then Connect
		/// it to the form.
		/// </summary>
		protected override void CustomInitControls()
		{
			this.kkmTextBox.SetDataPath(BASE_KKM_SETTINGS.siaKkmName);
			this.Connect(this.kkmTextBox);

			this.HostDbcTextBox.SetDataPath(BASE_KKM_SETTINGS.siaHost);
			this.Connect(this.HostDbcTextBox);

			this.PortSTORNumBox.SetDataPath(BASE_KKM_SETTINGS.siaPort);
			this.Connect(this.PortSTORNumBox);

			this.LoginDbcTextBox.SetDataPath(BASE_KKM_SETTINGS.siaLogin);
			this.Connect(this.LoginDbcTextBox);

			this.PasswordDbcTextBox.SetDataPath(BASE_KKM_SETTINGS.siaPassword);
			this.Connect(this.PasswordDbcTextBox);

			this.DeviceNumberSTORNumBox.SetDataPath(BASE_KKM_SETTINGS.siaDeviceNumber);
			this.Connect(this.DeviceNumberSTORNumBox);

			this.TimeOutDbcTextBox.SetDataPath(BASE_KKM_SETTINGS.siaTimeOut);
			this.Connect(this.TimeOutDbcTextBox);

			this.FioDbcTextBox.SetDataPath(BASE_KKM_SETTINGS.siaFio);
			this.Connect(this.FioDbcTextBox);

			this.InnDbcTextBox.SetDataPath(BASE_KKM_SETTINGS.siaInn);
			this.Connect(this.InnDbcTextBox);

			// The posts list is bound to the link collection and shows only the linked post's full
			// name.
			PostsDbcListView2.SetDataPath(new Path(KKM_SETTINGS.sicKkmPostLinks));

			// The attribute list and the column list line up one to one, so this single path fills
			// the single column.
			PathsList attrs = new PathsList();
			attrs.Add(new Path(KKM_POST_LINK.sipPost, POST.siaFIo));
			PostsDbcListView2.Attributes = attrs;

			// Clicks on these two link labels raise the list's OnAdd and OnDel events, which the
			// handlers below take over.
			PostsDbcListView2.SetAddButton(addPostLinkLabel);
			PostsDbcListView2.SetDelButton(delPostLinkLabel);
			this.Connect(PostsDbcListView2);
		}

		public override void RefreshData()
		{
			// Other sites' settings open read-only: any storage other than the local one forces
			// ForceReadOnly. The flag is set before base.RefreshData so the bound controls are
			// refreshed with it already in effect.
			ForceReadOnly = !KkmSettings.Storage.Equals(LocalConfiguration.Storage);
			base.RefreshData();
		}

		private void PostsDbcListView2_OnAdd(object sender, DbcListViewCancelEventArgs e)
		{
			CriterionExists existsCriterion = new CriterionExists();
			existsCriterion.EntityName = "STOR.POST";
			// The storage client module is looked up from this form, so the post filter comes from
			// the module the form runs under.
			ComponentInfo cInfo = UIHelper.GetComponent<StorageClientModule>(this, StorageClientModule.Key).CI;
			// The picker only offers posts that pass the local storage's post filter, wrapped as
			// an exists-criterion on STOR.POST and passed as a hidden filter the user cannot
			// clear.
			existsCriterion.Condition = cInfo.Get<StorageClientModule>().GetPostFilter(LocalConfiguration.Storage);

			StandardListFormParameters sflp = new StandardListFormParameters();
			sflp.Entity = "STOR.POST";
			// The picker is multi-select, so OpenListModalMultiSelect below can return zero, one
			// or several posts.
			sflp.AutoSelectNewObject = true;

			sflp.FetchAttributes
				= new PathsCollection
				{
					new Path(POST.siaFIo)
				};

			sflp.HiddenFilterLexem = existsCriterion;

			// Each selected post gets a new link row. Posts already linked are not filtered out,
			// so picking one twice adds a duplicate link. Cancelling the picker adds nothing, but
			// the list is still refreshed and the form marked dirty.
			foreach (POST p in OpenListProcess.OpenListModalMultiSelect(sflp))
			{
				(KkmSettings.KkmPostLinks.AddNewChild()
					as KKM_POST_LINK).Post = p;
			}

			// Links are changed on the data object directly, not through the list control, so the
			// list has to be reloaded and the form marked dirty by hand, or the change would not
			// show and might not be saved.
			PostsDbcListView2.RefreshData();
			SetDirty();
		}

		private void PostsDbcListView2_OnDel(object sender, DbcListViewCancelEventArgs e)
		{
			// The designer turns MultiSelect off, so this list normally holds at most one link,
			// but the loop below takes any count.
			List<BaseObject> links = e.DataObjects;
			// With nothing selected there is nothing to confirm, so the dialog is skipped.
			if (links.Count <= 0)
				return;

			// The default button is "No", so pressing Enter does not delete the links.
			if (MessageBox.Show(this, "Вы действительно хотите удалить связь?", "Удаление", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
				== DialogResult.Yes)
			{
				// foreach casts each BaseObject to KKM_POST_LINK, so any other object type in the
				// list throws InvalidCastException.
				foreach (KKM_POST_LINK link in links)
				{
					KkmSettings.KkmPostLinks.Remove(link);
				}

				// As in OnAdd, the list is reloaded and the form marked dirty by hand, since the
				// collection was changed outside the control.
				PostsDbcListView2.RefreshData();
				SetDirty();
			}
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only when disposing is true; the base class is
			// called in either case.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HostLabel = new System.Windows.Forms.Label();
			this.PortLabel = new System.Windows.Forms.Label();
			this.LoginLabel = new System.Windows.Forms.Label();
			this.PasswordLabel = new System.Windows.Forms.Label();
			this.DeviceNumberLabel = new System.Windows.Forms.Label();
			this.TimeOutLabel = new System.Windows.Forms.Label();
			this.FioLabel = new System.Windows.Forms.Label();
			this.InnLabel = new System.Windows.Forms.Label();
			this.PostsLabel = new System.Windows.Forms.Label();
			this.HostDbcTextBox = new GEst.UI.DbcTextBox();
			this.PortSTORNumBox = new GEst.UI.STORNumBox();
			this.LoginDbcTextBox = new GEst.UI.DbcTextBox();
			this.PasswordDbcTextBox = new GEst.UI.DbcTextBox();
			this.DeviceNumberSTORNumBox = new GEst.UI.STORNumBox();
			this.TimeOutDbcTextBox = new GEst.UI.DbcTextBox();
			this.FioDbcTextBox = new GEst.UI.DbcTextBox();
			this.InnDbcTextBox = new GEst.UI.DbcTextBox();
			this.PostsDbcListView2 = new GEst.UI.DbcListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.ConnectionSettingsGroupBox = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.kkmTextBox = new GEst.UI.DbcTextBox();
			this.PrintGroupBox = new System.Windows.Forms.GroupBox();
			this.addPostLinkLabel = new System.Windows.Forms.LinkLabel();
			this.delPostLinkLabel = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.helpProvider)).BeginInit();
			this.ConnectionSettingsGroupBox.SuspendLayout();
			this.PrintGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// HostLabel
			// 
			this.HostLabel.AutoSize = true;
			this.HostLabel.Location = new System.Drawing.Point(10, 50);
			this.HostLabel.Name = "HostLabel";
			this.HostLabel.Size = new System.Drawing.Size(34, 13);
			this.HostLabel.TabIndex = 0;
			this.HostLabel.Text = "Хост:";
			// 
			// PortLabel
			// 
			this.PortLabel.AutoSize = true;
			this.PortLabel.Location = new System.Drawing.Point(10, 75);
			this.PortLabel.Name = "PortLabel";
			this.PortLabel.Size = new System.Drawing.Size(35, 13);
			this.PortLabel.TabIndex = 2;
			this.PortLabel.Text = "Порт:";
			// 
			// LoginLabel
			// 
			this.LoginLabel.AutoSize = true;
			this.LoginLabel.Location = new System.Drawing.Point(10, 100);
			this.LoginLabel.Name = "LoginLabel";
			this.LoginLabel.Size = new System.Drawing.Size(41, 13);
			this.LoginLabel.TabIndex = 4;
			this.LoginLabel.Text = "Логин:";
			// 
			// PasswordLabel
			// 
			this.PasswordLabel.AutoSize = true;
			this.PasswordLabel.Location = new System.Drawing.Point(10, 125);
			this.PasswordLabel.Name = "PasswordLabel";
			this.PasswordLabel.Size = new System.Drawing.Size(48, 13);
			this.PasswordLabel.TabIndex = 6;
			this.PasswordLabel.Text = "Пароль:";
			// 
			// DeviceNumberLabel
			// 
			this.DeviceNumberLabel.AutoSize = true;
			this.DeviceNumberLabel.Location = new System.Drawing.Point(10, 150);
			this.DeviceNumberLabel.Name = "DeviceNumberLabel";
			this.DeviceNumberLabel.Size = new System.Drawing.Size(104, 13);
			this.DeviceNumberLabel.TabIndex = 8;
			this.DeviceNumberLabel.Text = "Номер устройства:";
			// 
			// TimeOutLabel
			// 
			this.TimeOutLabel.AutoSize = true;
			this.TimeOutLabel.Location = new System.Drawing.Point(10, 175);
			this.TimeOutLabel.Name = "TimeOutLabel";
			this.TimeOutLabel.Size = new System.Drawing.Size(96, 13);
			this.TimeOutLabel.TabIndex = 10;
			this.TimeOutLabel.Text = "Время ожидания:";
			// 
			// FioLabel
			// 
			this.FioLabel.AutoSize = true;
			this.FioLabel.Location = new System.Drawing.Point(6, 19);
			this.FioLabel.Name = "FioLabel";
			this.FioLabel.Size = new System.Drawing.Size(88, 13);
			this.FioLabel.TabIndex = 12;
			this.FioLabel.Text = "ФИО продавца:";
			// 
			// InnLabel
			// 
			this.InnLabel.AutoSize = true;
			this.InnLabel.Location = new System.Drawing.Point(6, 44);
			this.InnLabel.Name = "InnLabel";
			this.InnLabel.Size = new System.Drawing.Size(85, 13);
			this.InnLabel.TabIndex = 14;
			this.InnLabel.Text = "ИНН продавца:";
			// 
			// PostsLabel
			// 
			this.PostsLabel.AutoSize = true;
			this.PostsLabel.Location = new System.Drawing.Point(12, 296);
			this.PostsLabel.Name = "PostsLabel";
			this.PostsLabel.Size = new System.Drawing.Size(69, 13);
			this.PostsLabel.TabIndex = 16;
			this.PostsLabel.Text = "Сотрудники:";
			// 
			// HostDbcTextBox
			// 
			this.HostDbcTextBox.Location = new System.Drawing.Point(223, 50);
			this.HostDbcTextBox.Name = "HostDbcTextBox";
			this.HostDbcTextBox.Size = new System.Drawing.Size(239, 20);
			this.HostDbcTextBox.TabIndex = 1;
			// 
			// PortSTORNumBox
			// 
			this.PortSTORNumBox.Editing = false;
			this.PortSTORNumBox.Location = new System.Drawing.Point(223, 75);
			this.PortSTORNumBox.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.PortSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.PortSTORNumBox.Name = "PortSTORNumBox";
			this.PortSTORNumBox.Size = new System.Drawing.Size(239, 20);
			this.PortSTORNumBox.TabIndex = 2;
			// 
			// LoginDbcTextBox
			// 
			this.LoginDbcTextBox.Location = new System.Drawing.Point(223, 100);
			this.LoginDbcTextBox.Name = "LoginDbcTextBox";
			this.LoginDbcTextBox.Size = new System.Drawing.Size(239, 20);
			this.LoginDbcTextBox.TabIndex = 3;
			// 
			// PasswordDbcTextBox
			// 
			this.PasswordDbcTextBox.Location = new System.Drawing.Point(223, 125);
			this.PasswordDbcTextBox.Name = "PasswordDbcTextBox";
			this.PasswordDbcTextBox.Size = new System.Drawing.Size(239, 20);
			this.PasswordDbcTextBox.TabIndex = 4;
			// 
			// DeviceNumberSTORNumBox
			// 
			this.DeviceNumberSTORNumBox.Editing = false;
			this.DeviceNumberSTORNumBox.Location = new System.Drawing.Point(223, 150);
			this.DeviceNumberSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.DeviceNumberSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.DeviceNumberSTORNumBox.Name = "DeviceNumberSTORNumBox";
			this.DeviceNumberSTORNumBox.Size = new System.Drawing.Size(239, 20);
			this.DeviceNumberSTORNumBox.TabIndex = 5;
			// 
			// TimeOutDbcTextBox
			// 
			this.TimeOutDbcTextBox.Location = new System.Drawing.Point(223, 175);
			this.TimeOutDbcTextBox.Name = "TimeOutDbcTextBox";
			this.TimeOutDbcTextBox.Size = new System.Drawing.Size(239, 20);
			this.TimeOutDbcTextBox.TabIndex = 6;
			// 
			// FioDbcTextBox
			// 
			this.FioDbcTextBox.Location = new System.Drawing.Point(223, 16);
			this.FioDbcTextBox.Name = "FioDbcTextBox";
			this.FioDbcTextBox.Size = new System.Drawing.Size(239, 20);
			this.FioDbcTextBox.TabIndex = 0;
			// 
			// InnDbcTextBox
			// 
			this.InnDbcTextBox.Location = new System.Drawing.Point(223, 41);
			this.InnDbcTextBox.Name = "InnDbcTextBox";
			this.InnDbcTextBox.Size = new System.Drawing.Size(239, 20);
			this.InnDbcTextBox.TabIndex = 1;
			// 
			// PostsDbcListView2
			// 
			this.PostsDbcListView2.CanOpenObjects = false;
			this.PostsDbcListView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.PostsDbcListView2.FullRowSelect = true;
			this.PostsDbcListView2.GridLines = true;
			this.PostsDbcListView2.HeaderImages = null;
			this.PostsDbcListView2.HideSelection = false;
			this.PostsDbcListView2.Location = new System.Drawing.Point(7, 315);
			this.PostsDbcListView2.MultiSelect = false;
			this.PostsDbcListView2.Name = "PostsDbcListView2";
			this.PostsDbcListView2.OwnerDraw = true;
			this.PostsDbcListView2.SelectedObject = null;
			this.PostsDbcListView2.ShowItemToolTips = true;
			this.PostsDbcListView2.Size = new System.Drawing.Size(469, 165);
			this.PostsDbcListView2.StyleType = null;
			this.PostsDbcListView2.TabIndex = 4;
			this.PostsDbcListView2.UseCompatibleStateImageBehavior = false;
			this.PostsDbcListView2.View = System.Windows.Forms.View.Details;
			this.PostsDbcListView2.ViewFilter = null;
			this.PostsDbcListView2.OnAdd += new GEst.UI.DbcListViewCancelEventHandler(this.PostsDbcListView2_OnAdd);
			this.PostsDbcListView2.OnDel += new GEst.UI.DbcListViewCancelEventHandler(this.PostsDbcListView2_OnDel);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "ФИО";
			this.columnHeader1.Width = 174;
			// 
			// ConnectionSettingsGroupBox
			// 
			this.ConnectionSettingsGroupBox.Controls.Add(this.label1);
			this.ConnectionSettingsGroupBox.Controls.Add(this.kkmTextBox);
			this.ConnectionSettingsGroupBox.Controls.Add(this.HostLabel);
			this.ConnectionSettingsGroupBox.Controls.Add(this.TimeOutDbcTextBox);
			this.ConnectionSettingsGroupBox.Controls.Add(this.HostDbcTextBox);
			this.ConnectionSettingsGroupBox.Controls.Add(this.TimeOutLabel);
			this.ConnectionSettingsGroupBox.Controls.Add(this.PortLabel);
			this.ConnectionSettingsGroupBox.Controls.Add(this.DeviceNumberSTORNumBox);
			this.ConnectionSettingsGroupBox.Controls.Add(this.PortSTORNumBox);
			this.ConnectionSettingsGroupBox.Controls.Add(this.DeviceNumberLabel);
			this.ConnectionSettingsGroupBox.Controls.Add(this.LoginLabel);
			this.ConnectionSettingsGroupBox.Controls.Add(this.PasswordDbcTextBox);
			this.ConnectionSettingsGroupBox.Controls.Add(this.LoginDbcTextBox);
			this.ConnectionSettingsGroupBox.Controls.Add(this.PasswordLabel);
			this.ConnectionSettingsGroupBox.Location = new System.Drawing.Point(6, 5);
			this.ConnectionSettingsGroupBox.Name = "ConnectionSettingsGroupBox";
			this.ConnectionSettingsGroupBox.Size = new System.Drawing.Size(469, 207);
			this.ConnectionSettingsGroupBox.TabIndex = 0;
			this.ConnectionSettingsGroupBox.TabStop = false;
			this.ConnectionSettingsGroupBox.Text = "Настройки подключения";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(10, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(118, 13);
			this.label1.TabIndex = 12;
			this.label1.Text = "Наименование кассы";
			// 
			// kkmTextBox
			// 
			this.kkmTextBox.Location = new System.Drawing.Point(223, 23);
			this.kkmTextBox.Name = "kkmTextBox";
			this.kkmTextBox.Size = new System.Drawing.Size(239, 20);
			this.kkmTextBox.TabIndex = 0;
			// 
			// PrintGroupBox
			// 
			this.PrintGroupBox.Controls.Add(this.FioLabel);
			this.PrintGroupBox.Controls.Add(this.InnDbcTextBox);
			this.PrintGroupBox.Controls.Add(this.InnLabel);
			this.PrintGroupBox.Controls.Add(this.FioDbcTextBox);
			this.PrintGroupBox.Location = new System.Drawing.Point(6, 218);
			this.PrintGroupBox.Name = "PrintGroupBox";
			this.PrintGroupBox.Size = new System.Drawing.Size(469, 73);
			this.PrintGroupBox.TabIndex = 1;
			this.PrintGroupBox.TabStop = false;
			this.PrintGroupBox.Text = "Настройки печати чеков";
			// 
			// addPostLinkLabel
			// 
			this.addPostLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.addPostLinkLabel.AutoSize = true;
			this.addPostLinkLabel.Location = new System.Drawing.Point(361, 297);
			this.addPostLinkLabel.Name = "addPostLinkLabel";
			this.addPostLinkLabel.Size = new System.Drawing.Size(57, 13);
			this.addPostLinkLabel.TabIndex = 2;
			this.addPostLinkLabel.TabStop = true;
			this.addPostLinkLabel.Text = "Добавить";
			// 
			// delPostLinkLabel
			// 
			this.delPostLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.delPostLinkLabel.AutoSize = true;
			this.delPostLinkLabel.Location = new System.Drawing.Point(424, 297);
			this.delPostLinkLabel.Name = "delPostLinkLabel";
			this.delPostLinkLabel.Size = new System.Drawing.Size(50, 13);
			this.delPostLinkLabel.TabIndex = 3;
			this.delPostLinkLabel.TabStop = true;
			this.delPostLinkLabel.Text = "Удалить";
			// 
			// KkmSettingsForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.addPostLinkLabel);
			this.Controls.Add(this.delPostLinkLabel);
			this.Controls.Add(this.PrintGroupBox);
			this.Controls.Add(this.ConnectionSettingsGroupBox);
			this.Controls.Add(this.PostsLabel);
			this.Controls.Add(this.PostsDbcListView2);
			this.FetchMode = GEst.UI.FetchMode.SingleObject;
			this.MaximumSize = new System.Drawing.Size(483, 486);
			this.MinimumSize = new System.Drawing.Size(483, 486);
			this.Name = "KkmSettingsForm";
			this.Size = new System.Drawing.Size(483, 486);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.helpProvider)).EndInit();
			this.ConnectionSettingsGroupBox.ResumeLayout(false);
			this.ConnectionSettingsGroupBox.PerformLayout();
			this.PrintGroupBox.ResumeLayout(false);
			this.PrintGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
