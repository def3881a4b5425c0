/*
 * Edits an act of destruction and links it to the МДЛП documents of its destruction invoice.
 * CustomInitControls binds the date, number and method controls, and a list of the invoice's mark
 * messages filtered to schema code 542. RefreshData decides whether the form is editable and
 * whether the mark tab and button apply. The mark button first makes the user save pending
 * changes. It then either asks for the status of the act's existing mark message or, if there is
 * none, sends the invoice's document with the same schema code. The context-menu handlers run
 * open, status and ticket processes on the selected list row.
 */
using System;
using System.Windows.Forms;
using GEst;
using GEst.UI;
using GEst.UI.Common;
using GEst.Expression;
using STOR.Entities;
using GEst.Common;
using VCLib.Common;

namespace STOR.Client
{
    /// <summary>
    /// Форма для работы с актом уничтожения
    /// </summary>
    public class ActOfDestructionForm : STOR.Client.STORDataForm
    {	
        #region Contructors
		
		/// <summary>
        /// Конструктор
        /// </summary>
        public ActOfDestructionForm()
		{
			// Only builds the designer controls; data paths and bindings are attached later in
			// CustomInitControls.
			InitializeComponent();
		}

		#endregion

		#region Properties

        /// <summary>
        /// Получает объект данных типа ActOfDestruction, привязанный к форме
        /// </summary>
        private ACT_OF_DESTRUCTION ActOfDestruction
        {
            // A direct cast, so binding the form to an object of another type throws
            // InvalidCastException here rather than returning null.
            get { return (ACT_OF_DESTRUCTION)DataObjectAtPath; }
        }

		#endregion

		#region Initialization
		/// <summary>
		/// Выполняет инициализацию формы конкретными данными
		/// </summary>
		protected override void CustomInitControls()
		{
			// Each control gets its data path before Connect, which registers it with the form.
			ActDateVCLibDateBox.SetDataPath(ACT_OF_DESTRUCTION.siaActDate);
            Connect(ActDateVCLibDateBox);
			DestructionMethodDbcComboBoxTbl.SetDataPath(ACT_OF_DESTRUCTION.sichDestructionMethod);
            Connect(DestructionMethodDbcComboBoxTbl);
			ActNumberDbcTextBox.SetDataPath(ACT_OF_DESTRUCTION.siaActNumber);
            Connect(ActNumberDbcTextBox);
            // The list shows the mark messages of the linked destruction invoice, not messages
            // stored on the act itself.
            MarkDocsListView.SetDataPath(new Path(ACT_OF_DESTRUCTION.sipInvoiceOfDestruction, STORAGE_INVOICE.sicMarkMessages));
            // The eight paths follow the order of the eight column headers in InitializeComponent
            // (creation date, send date, status, schema, МДЛП status, error, message type, МДЛП
            // id), so reordering one requires reordering the other.
            PathsList attrs = new PathsList();
            attrs.Add(new Path(MARK_MESSAGE.siaCreateDate));
            attrs.Add(new Path(MARK_MESSAGE.siaSendDateTime));
            attrs.Add(new Path(MARK_MESSAGE.sichStatus));
            attrs.Add(new Path(MARK_MESSAGE.sipSchema, BaseObject.SSDisplayName));
            attrs.Add(new Path(MARK_MESSAGE.sichMarkStatus));
            attrs.Add(new Path(MARK_MESSAGE.siaTiketError));
            attrs.Add(new Path(MARK_MESSAGE.sichMessageType));
            attrs.Add(new Path(MARK_MESSAGE.siaIdDoc));
            MarkDocsListView.SmallImageList = null;
            MarkDocsListView.Attributes = attrs;
            MarkDocsListView.ListViewItemSorter = new VCLibListViewComparer(new OrderBy(new Path(MARK_MESSAGE.siaCreateDate), false));
            Criteria markFilter = new Criteria();
            // Keeps only messages whose schema code is 542, the same code MarkButton_Click passes
            // as "Schema" when sending.
            markFilter.Add(new Criterion(new Path(MARK_MESSAGE.sipSchema, MARK_SCHEMES.siaCode), new ConstOperand(542)));
            MarkDocsListView.ViewFilter = markFilter;
            Connect(MarkDocsListView);
		}
		#endregion
		#region Operations
		/// <summary>
		/// Задает список обязательных атрибутов объекта данных для инициализации формы
		/// </summary>
		/// <param name="context">Контекст инициализации формы</param>
		/// <returns>Список путей обязательных атрибутов</returns>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Adds the storage mark flag and the act's mark message, both of which RefreshData and
            // MarkButton_Click read.
            PathsCollection result = base.GetRequiredAttributes(context);
            result.Add(new Path(ACT_OF_DESTRUCTION.sipInvoiceOfDestruction, STORAGE_INVOICE.sipStorage, STORAGE.siaMark));
            result.Add(new Path(ACT_OF_DESTRUCTION.sipMarkMessage));
            return result;
        }
        public override void RefreshData()
        {
            // Editable only when the invoice belongs to the local storage and the act has no mark
            // message yet; e.g. a foreign storage, or an act already holding a message, gives
            // ForceReadOnly = true.
            ForceReadOnly = (BaseObject.Equals(LocalConfiguration.Storage, ActOfDestruction.InvoiceOfDestruction.Storage) && ActOfDestruction.GetAttribute(new Path(ACT_OF_DESTRUCTION.sipMarkMessage)) == null) ? false : true;
            // The button needs an editable form and a storage with marking switched on.
            MarkButton.Enabled = !ForceReadOnly && ActOfDestruction.InvoiceOfDestruction.Storage.Mark.Value;
            if (!ActOfDestruction.InvoiceOfDestruction.Storage.Mark.Value)
            {
                // The tab is removed but never added back in this class, so it stays hidden for
                // the rest of the form's life; the Contains check keeps repeated refreshes from
                // removing it twice.
                if (MainTabControl.TabPages.Contains(MarkTabPage))
                    MainTabControl.TabPages.Remove(MarkTabPage);
            }
            base.RefreshData();
        }
		#endregion

        #region Handlers
        private void MarkButton_Click(object sender, EventArgs e)
        {
            // Unsaved edits must be stored before sending. Answering No, or a failed DoSave,
            // leaves without running any process.
            if (ActOfDestruction.IsModified(true) || _IsDirty)
            {
                if (MessageBox.Show(this, "Необходимо сохранить изменения.\n\rСохранить данные?", "Обработка данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (!DoSave())
                        return;
                    DoRefresh();
                }
                else 
                    return;
            }
            // An act that already has a mark message only has its status asked for; nothing is
            // sent again.
            MARK_MESSAGE mark = ActOfDestruction.GetAttribute(new Path(ACT_OF_DESTRUCTION.sipMarkMessage)) as MARK_MESSAGE;
            if (mark != null)
            {
                Process getDoc = new Process("GetStatusDocument", mark);
                getDoc.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
                getDoc.Run();
            }
            else
            {
                // Replaces the invoice's fetch list with this single path, so the Fetch below
                // reloads just the outgoing mark message.
                ActOfDestruction.InvoiceOfDestruction.FetchAttributes = new PathsCollection();
                ActOfDestruction.InvoiceOfDestruction.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipOutMarkMessage));
                ActOfDestruction.InvoiceOfDestruction.Fetch(false);
                // Sending proceeds only if the invoice already has an outgoing МДЛП document;
                // otherwise an error box is shown.
                if (ActOfDestruction.InvoiceOfDestruction.GetAttribute(STORAGE_INVOICE.sipOutMarkMessage) is MARK_MESSAGE)
                {
                    Process sendDoc = new Process("SendAndCreateDocumentToMark", ActOfDestruction.InvoiceOfDestruction);
                    sendDoc.SetParameterValue("Storage", ActOfDestruction.InvoiceOfDestruction.Storage);
                    sendDoc.SetParameterValue("Schema", 542);
                    sendDoc.Run();
                    // Refreshes so RefreshData can re-evaluate read-only state once the act may
                    // hold a mark message.
                    DoRefresh();
                }
                else
                    MessageBox.Show("У накладной передачи на уничтожение, отсутствует документ в МДЛП!", "Отправка документа в МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OpenDocToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected; with none, the handler does
            // nothing.
            MARK_MESSAGE document = MarkDocsListView.SelectedObject as MARK_MESSAGE;
            if (document != null)
            {
                Process openDoc = new Process("OpenDocumentProcess", document);
                openDoc.Run();
            }
        }

        private void GetStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MARK_MESSAGE document = MarkDocsListView.SelectedObject as MARK_MESSAGE;
            if (document != null)
            {
                // Same status request as the mark button, but for whichever list row is selected.
                Process getStatus = new Process("GetStatusDocument", document);
                getStatus.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
                getStatus.Run();
            }
        }

        private void GetTiketToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MARK_MESSAGE document = MarkDocsListView.SelectedObject as MARK_MESSAGE;
            if (document != null)
            {
                // Asks for the ticket of the selected message, passing the local storage's client
                // id.
                Process getTicket = new Process("GetTicket", document);
                getTicket.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
                getTicket.Run();
            }
        }
        #endregion Handlers

        #region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container, which owns the context menu created with it.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ActDateLabel = new System.Windows.Forms.Label();
            this.DestructionMethodLabel = new System.Windows.Forms.Label();
            this.ActNumberLabel = new System.Windows.Forms.Label();
            this.ActDateVCLibDateBox = new GEst.UI.VCLibDateBox();
            this.DestructionMethodDbcComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.ActNumberDbcTextBox = new GEst.UI.DbcTextBox();
            this.MarkButton = new System.Windows.Forms.Button();
            this.MainTabControl = new System.Windows.Forms.TabControl();
            this.ActTabPage = new System.Windows.Forms.TabPage();
            this.MarkTabPage = new System.Windows.Forms.TabPage();
            this.MarkDocsListView = new GEst.UI.VCLibListView();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.MarkContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.OpenDocToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetTiketToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.MainTabControl.SuspendLayout();
            this.ActTabPage.SuspendLayout();
            this.MarkTabPage.SuspendLayout();
            this.MarkContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ActDateLabel
            // 
            this.ActDateLabel.AutoSize = true;
            this.ActDateLabel.Location = new System.Drawing.Point(8, 9);
            this.ActDateLabel.Name = "ActDateLabel";
            this.ActDateLabel.Size = new System.Drawing.Size(62, 13);
            this.ActDateLabel.TabIndex = 2;
            this.ActDateLabel.Text = "Дата акта:";
            // 
            // DestructionMethodLabel
            // 
            this.DestructionMethodLabel.AutoSize = true;
            this.DestructionMethodLabel.Location = new System.Drawing.Point(8, 61);
            this.DestructionMethodLabel.Name = "DestructionMethodLabel";
            this.DestructionMethodLabel.Size = new System.Drawing.Size(115, 13);
            this.DestructionMethodLabel.TabIndex = 4;
            this.DestructionMethodLabel.Text = "Способ уничтожения:";
            // 
            // ActNumberLabel
            // 
            this.ActNumberLabel.AutoSize = true;
            this.ActNumberLabel.Location = new System.Drawing.Point(8, 35);
            this.ActNumberLabel.Name = "ActNumberLabel";
            this.ActNumberLabel.Size = new System.Drawing.Size(70, 13);
            this.ActNumberLabel.TabIndex = 6;
            this.ActNumberLabel.Text = "Номер акта:";
            // 
            // ActDateVCLibDateBox
            // 
            this.ActDateVCLibDateBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ActDateVCLibDateBox.EditTextInShortDateFromat = true;
            this.ActDateVCLibDateBox.Location = new System.Drawing.Point(129, 6);
            this.ActDateVCLibDateBox.Name = "ActDateVCLibDateBox";
            this.ActDateVCLibDateBox.Size = new System.Drawing.Size(120, 20);
            this.ActDateVCLibDateBox.TabIndex = 0;
            // 
            // DestructionMethodDbcComboBoxTbl
            // 
            this.DestructionMethodDbcComboBoxTbl.ChoiceAttributeMode = true;
            this.DestructionMethodDbcComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DestructionMethodDbcComboBoxTbl.FormattingEnabled = true;
            this.DestructionMethodDbcComboBoxTbl.Location = new System.Drawing.Point(129, 58);
            this.DestructionMethodDbcComboBoxTbl.Name = "DestructionMethodDbcComboBoxTbl";
            this.DestructionMethodDbcComboBoxTbl.Size = new System.Drawing.Size(488, 21);
            this.DestructionMethodDbcComboBoxTbl.TabIndex = 2;
            // 
            // ActNumberDbcTextBox
            // 
            this.ActNumberDbcTextBox.Location = new System.Drawing.Point(129, 32);
            this.ActNumberDbcTextBox.Name = "ActNumberDbcTextBox";
            this.ActNumberDbcTextBox.Size = new System.Drawing.Size(120, 20);
            this.ActNumberDbcTextBox.TabIndex = 1;
            // 
            // MarkButton
            // 
            this.MarkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MarkButton.Location = new System.Drawing.Point(6, 85);
            this.MarkButton.Name = "MarkButton";
            this.MarkButton.Size = new System.Drawing.Size(611, 23);
            this.MarkButton.TabIndex = 3;
            this.MarkButton.Text = "Подписать и отправить в МДЛП";
            this.MarkButton.UseVisualStyleBackColor = true;
            this.MarkButton.Click += new System.EventHandler(this.MarkButton_Click);
            // 
            // MainTabControl
            // 
            this.MainTabControl.Controls.Add(this.ActTabPage);
            this.MainTabControl.Controls.Add(this.MarkTabPage);
            this.MainTabControl.Location = new System.Drawing.Point(6, 3);
            this.MainTabControl.Name = "MainTabControl";
            this.MainTabControl.SelectedIndex = 0;
            this.MainTabControl.Size = new System.Drawing.Size(631, 141);
            this.MainTabControl.TabIndex = 0;
            // 
            // ActTabPage
            // 
            this.ActTabPage.Controls.Add(this.ActDateVCLibDateBox);
            this.ActTabPage.Controls.Add(this.MarkButton);
            this.ActTabPage.Controls.Add(this.ActNumberDbcTextBox);
            this.ActTabPage.Controls.Add(this.ActDateLabel);
            this.ActTabPage.Controls.Add(this.ActNumberLabel);
            this.ActTabPage.Controls.Add(this.DestructionMethodDbcComboBoxTbl);
            this.ActTabPage.Controls.Add(this.DestructionMethodLabel);
            this.ActTabPage.Location = new System.Drawing.Point(4, 22);
            this.ActTabPage.Name = "ActTabPage";
            this.ActTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.ActTabPage.Size = new System.Drawing.Size(623, 115);
            this.ActTabPage.TabIndex = 0;
            this.ActTabPage.Text = "Акт уничтожения";
            this.ActTabPage.UseVisualStyleBackColor = true;
            // 
            // MarkTabPage
            // 
            this.MarkTabPage.Controls.Add(this.MarkDocsListView);
            this.MarkTabPage.Location = new System.Drawing.Point(4, 22);
            this.MarkTabPage.Name = "MarkTabPage";
            this.MarkTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.MarkTabPage.Size = new System.Drawing.Size(623, 115);
            this.MarkTabPage.TabIndex = 1;
            this.MarkTabPage.Text = "Документы в МДЛП";
            this.MarkTabPage.UseVisualStyleBackColor = true;
            // 
            // MarkDocsListView
            // 
            this.MarkDocsListView.BackColor = System.Drawing.SystemColors.Info;
            this.MarkDocsListView.CanAddObjects = false;
            this.MarkDocsListView.CanDeleteObjects = false;
            this.MarkDocsListView.CanOpenObjects = false;
            this.MarkDocsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader10,
            this.ColumnHeader2,
            this.columnHeader3,
            this.columnHeader1,
            this.columnHeader4,
            this.columnHeader7,
            this.columnHeader5,
            this.columnHeader6});
            this.MarkDocsListView.ContextMenuStrip = this.MarkContextMenuStrip;
            this.MarkDocsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MarkDocsListView.FocusColor = System.Drawing.SystemColors.Info;
            this.MarkDocsListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MarkDocsListView.FullRowSelect = true;
            this.MarkDocsListView.GridLines = true;
            this.MarkDocsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.MarkDocsListView.HideSelection = false;
            this.MarkDocsListView.Location = new System.Drawing.Point(3, 3);
            this.MarkDocsListView.MultiSelect = false;
            this.MarkDocsListView.Name = "MarkDocsListView";
            this.MarkDocsListView.SelectedObject = null;
            this.MarkDocsListView.ShowItemToolTips = true;
            this.MarkDocsListView.Size = new System.Drawing.Size(617, 109);
            this.MarkDocsListView.StyleType = null;
            this.MarkDocsListView.TabIndex = 2;
            this.MarkDocsListView.UseCompatibleStateImageBehavior = false;
            this.MarkDocsListView.View = System.Windows.Forms.View.Details;
            this.MarkDocsListView.ViewFilter = null;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Дата создания";
            this.columnHeader10.Width = 113;
            // 
            // ColumnHeader2
            // 
            this.ColumnHeader2.Text = "Дата отправки";
            this.ColumnHeader2.Width = 115;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Статус";
            this.columnHeader3.Width = 141;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Схема";
            this.columnHeader1.Width = 65;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Статус в МДЛП";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Ошибка";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Тип сообщения";
            this.columnHeader5.Width = 80;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Идентификатор в МДЛП";
            this.columnHeader6.Width = 88;
            // 
            // MarkContextMenuStrip
            // 
            this.MarkContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenDocToolStripMenuItem,
            this.GetStatusToolStripMenuItem,
            this.GetTiketToolStripMenuItem});
            this.MarkContextMenuStrip.Name = "MarkContextMenuStrip";
            this.MarkContextMenuStrip.Size = new System.Drawing.Size(275, 70);
            // 
            // OpenDocToolStripMenuItem
            // 
            this.OpenDocToolStripMenuItem.Name = "OpenDocToolStripMenuItem";
            this.OpenDocToolStripMenuItem.Size = new System.Drawing.Size(274, 22);
            this.OpenDocToolStripMenuItem.Text = "Открыть документ";
            this.OpenDocToolStripMenuItem.Click += new System.EventHandler(this.OpenDocToolStripMenuItem_Click);
            // 
            // GetStatusToolStripMenuItem
            // 
            this.GetStatusToolStripMenuItem.Name = "GetStatusToolStripMenuItem";
            this.GetStatusToolStripMenuItem.Size = new System.Drawing.Size(274, 22);
            this.GetStatusToolStripMenuItem.Text = "Получить статус документа в МДЛП";
            this.GetStatusToolStripMenuItem.Click += new System.EventHandler(this.GetStatusToolStripMenuItem_Click);
            // 
            // GetTiketToolStripMenuItem
            // 
            this.GetTiketToolStripMenuItem.Name = "GetTiketToolStripMenuItem";
            this.GetTiketToolStripMenuItem.Size = new System.Drawing.Size(274, 22);
            this.GetTiketToolStripMenuItem.Text = "Получить квитанцию";
            this.GetTiketToolStripMenuItem.Click += new System.EventHandler(this.GetTiketToolStripMenuItem_Click);
            // 
            // ActOfDestructionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainTabControl);
            this.FetchMode = default(GEst.UI.FetchMode);
            this.MaximumSize = new System.Drawing.Size(640, 146);
            this.MinimumSize = new System.Drawing.Size(640, 146);
            this.Name = "ActOfDestructionForm";
            this.Size = new System.Drawing.Size(640, 146);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.MainTabControl.ResumeLayout(false);
            this.ActTabPage.ResumeLayout(false);
            this.ActTabPage.PerformLayout();
            this.MarkTabPage.ResumeLayout(false);
            this.MarkContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private Label ActDateLabel;
        private Label DestructionMethodLabel;
        private Label ActNumberLabel;
        private VCLibDateBox ActDateVCLibDateBox;
        private DbcComboBoxTbl DestructionMethodDbcComboBoxTbl;
        private DbcTextBox ActNumberDbcTextBox;
        private Button MarkButton;
        private TabControl MainTabControl;
        private TabPage ActTabPage;
        private TabPage MarkTabPage;
        /// <summary>
        /// Internal, unlike the other controls, so code in the same assembly can reach the list.
        /// </summary>
        internal VCLibListView MarkDocsListView;
        private ColumnHeader columnHeader10;
        private ColumnHeader ColumnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ContextMenuStrip MarkContextMenuStrip;
        private ToolStripMenuItem OpenDocToolStripMenuItem;
        private ToolStripMenuItem GetStatusToolStripMenuItem;
        private ToolStripMenuItem GetTiketToolStripMenuItem;
        #endregion
	}
}
