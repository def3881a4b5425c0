/*
 * Shows one storage's registrator messages in a list and runs server-side processes against them.
 * RefreshData reloads the bound storage, then LoadMessages queries REGISTRATOR_MESSAGE records
 * through the storage's registrator and rebuilds the rows, and UpdateAutoState syncs the
 * automatic-sending controls. Every action on messages ends in LoadMessages, so the list shows the
 * statuses the processes left behind, and the reload keeps the previous selection by comparing
 * entities with Equals. Each row's Tag holds its message, which SelectedMessages reads back, and
 * button enabling follows the selection count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Common;
using GEst.Expression;
using GEst.Processes.UI;
using GEst.UI;
using GEst.UI.Common;
using STOR.Entities;
using Process = VCLib.Common.Process;

namespace STOR.Client
{
    /// <summary>
    /// Messages to the write-off registrator (РВ) of a storage. MarkClientModule opens it for the
    /// user's STORAGE in the "RVMessages" context. It lists the REGISTRATOR_MESSAGE records of the
    /// storage's registrator (only the unsent ones unless asked otherwise), sends the selected
    /// ones (SendMessageToRvProcess), asks their status (GetMessageStatusFromRvProcess), opens
    /// them, gives the selected one's commands in the "EditMessage" context (with "Изменить ID
    /// сообщения") in its context menu, and starts or stops the automatic sending
    /// (StartAutoSendRVMessageProcess with Period in minutes and Count of messages per run,
    /// StopAutoSendRVMessageProcess).
    /// </summary>
    public class SendToRvDocumentForm : STORDataForm
    {
        /// <summary>
        /// The cap is applied by the query itself; the newest-first order is imposed afterwards,
        /// only on the rows it returned.
        /// </summary>
        private const int MaxMessages = 1000;

        private IContainer components;
        private Label StorageLabel;
        private DbcLabel StorageDbcLabel;
        private Label RvLabel;
        private DbcLabel RvDbcLabel;
        private CheckBox UnsentOnlyCheckBox;
        private ListView MessagesListView;
        private GEst.Client.UI.ContextMenuStrip MessagesMenu;
        private Button RefreshButton;
        private Button SendButton;
        private Button StatusButton;
        private Button OpenButton;
        private GroupBox AutoGroupBox;
        private Label PeriodLabel;
        private NumericUpDown PeriodNumericUpDown;
        private Label CountLabel;
        private NumericUpDown CountNumericUpDown;
        private Button StartButton;
        private Button StopButton;
        private Label AutoStateLabel;

        /// <summary>
        /// An as cast, so any other object yields null, and Registrator and the message list then
        /// stay empty.
        /// </summary>
        private STORAGE Storage { get { return DataObjectAtPath as STORAGE; } }

        private WRITE_OFF_REGISTRATORS_DICTIONARY Registrator
        {
            get { return Storage != null ? Storage.WriteOffRegistratorsDictionary : null; }
        }

        public SendToRvDocumentForm()
        {
            InitializeComponent();
            // The storage itself is not edited here: the window only has "Close".
            ForceReadOnly = true;
        }

        public override string Caption
        {
            get { return "Отправка сообщений на РВ"; }
        }

        protected override void CustomInitControls()
        {
            StorageDbcLabel.SetDataPath(STORAGE.siaName);
            Connect(StorageDbcLabel);
            RvDbcLabel.SetDataPath(new Path(STORAGE.sipWriteOffRegistratorsDictionary, WRITE_OFF_REGISTRATORS_DICTIONARY.siaName));
            Connect(RvDbcLabel);
        }

        public override void RefreshData()
        {
            base.RefreshData();
            LoadMessages();
            UpdateAutoState();
        }

        /// <summary>
        /// Always true: the storage is forced read-only, so nothing here has to be saved before the
        /// window closes.
        /// </summary>
        public override bool CanClose(bool discardData)
        {
            return true;
        }

        #region Messages

        private void LoadMessages()
        {
            // The selection is captured before Items.Clear wipes it, so the same messages can be
            // reselected in the rebuilt list.
            List<REGISTRATOR_MESSAGE> keep = SelectedMessages();
            MessagesListView.BeginUpdate();
            try
            {
                MessagesListView.Items.Clear();
                WRITE_OFF_REGISTRATORS_DICTIONARY rv = Registrator;
                // Without a registrator the list stays empty; the return still runs the finally,
                // which ends the update and disables the buttons.
                if (rv == null) return;

                Query q = new Query(REGISTRATOR_MESSAGE.EntityName);
                q.Top = MaxMessages;
                Criteria c = new Criteria();
                c.Add(new Criterion(new Path(REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary), new BaseObjectOperand(rv)));
                // The three unsent statuses, Draft, ResultWithErrors and Cancel, form one Or group
                // that is added beside the registrator condition.
                if (UnsentOnlyCheckBox.Checked)
                {
                    Criteria statuses = new Criteria(ConditionType.Or);
                    statuses.Add(new Criterion(new Path(REGISTRATOR_MESSAGE.sichStatus), new ChoiceOperand((int)MdlpMessageStatus.Draft, REGISTRATOR_MESSAGE.EntityName, "Status")));
                    statuses.Add(new Criterion(new Path(REGISTRATOR_MESSAGE.sichStatus), new ChoiceOperand((int)MdlpMessageStatus.ResultWithErrors, REGISTRATOR_MESSAGE.EntityName, "Status")));
                    statuses.Add(new Criterion(new Path(REGISTRATOR_MESSAGE.sichStatus), new ChoiceOperand((int)MdlpMessageStatus.Cancel, REGISTRATOR_MESSAGE.EntityName, "Status")));
                    c.Add(statuses);
                }
                q.Condition = c;

                // Messages without a creation date sort as DateTime.MinValue, so they fall to the
                // bottom of the newest-first list.
                IEnumerable<REGISTRATOR_MESSAGE> messages = q.Run().OfType<REGISTRATOR_MESSAGE>()
                    .OrderByDescending(m => m.CreateDate.IsNull ? DateTime.MinValue : m.CreateDate.Value);
                foreach (REGISTRATOR_MESSAGE m in messages)
                {
                    ListViewItem item = new ListViewItem(new[]
                    {
                        m.CreateDate.IsNull ? string.Empty : m.CreateDate.Value.ToString("dd.MM.yyyy HH:mm"),
                        m.SendDateTime.IsNull ? string.Empty : m.SendDateTime.Value.ToString("dd.MM.yyyy HH:mm"),
                        StatusText(m),
                        m.GetAttributeAsString(new Path(REGISTRATOR_MESSAGE.sipInvoice, BaseObject.SSDisplayName)) ?? string.Empty,
                    });
                    item.Tag = m;
                    // Reselects a row when its message equals one that was selected before the
                    // reload.
                    item.Selected = keep.Any(k => k.Equals(m));
                    MessagesListView.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // A failed query is reported through the shared handler rather than thrown,
                // leaving the list empty or partly filled.
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            finally
            {
                MessagesListView.EndUpdate();
                // Buttons are updated in the finally so they match the rebuilt selection on every
                // path, including the early return.
                UpdateButtons();
            }
        }

        private static string StatusText(REGISTRATOR_MESSAGE m)
        {
            if (m.Status.IsNull) return string.Empty;
            switch ((MdlpMessageStatus)m.Status.Value)
            {
                case MdlpMessageStatus.Draft: return "Черновик";
                case MdlpMessageStatus.WaitingForProcessing: return "Ожидает обработки";
                case MdlpMessageStatus.ProcessedWithErrors: return "Результат содержит ошибки";
                case MdlpMessageStatus.WaitingForReslt: return "Ошибки отсутствуют, ожидайте результата";
                case MdlpMessageStatus.ResultWithErrors: return "Ответ содержит ошибки";
                case MdlpMessageStatus.Cancel: return "Отменен";
                // An unknown status value is shown as its number rather than left blank.
                default: return m.Status.Value.ToString();
            }
        }

        private List<REGISTRATOR_MESSAGE> SelectedMessages()
        {
            // OfType skips rows whose Tag is not a REGISTRATOR_MESSAGE.
            return MessagesListView.SelectedItems.Cast<ListViewItem>()
                .Select(i => i.Tag).OfType<REGISTRATOR_MESSAGE>().ToList();
        }

        private void UpdateButtons()
        {
            int count = MessagesListView.SelectedItems.Count;
            SendButton.Enabled = count > 0;
            StatusButton.Enabled = count > 0;
            // Sending and status requests work on several messages at once; opening needs exactly
            // one.
            OpenButton.Enabled = count == 1;
        }

        /// <summary>Runs a process for every selected message, then lists the messages again.</summary>
        private void RunForSelected(string processName)
        {
            // Messages are processed one after another; an exception ends the loop, so later
            // messages are not run, while those already run keep their results and the list
            // reloads in any case.
            List<REGISTRATOR_MESSAGE> selected = SelectedMessages();
            if (selected.Count == 0) return;
            // The wait cursor is restored in the finally, even when a process throws.
            Cursor = Cursors.WaitCursor;
            try
            {
                foreach (REGISTRATOR_MESSAGE m in selected)
                {
                    Process p = new Process(processName, m);
                    p.Run();
                }
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
                LoadMessages();
            }
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            LoadMessages();
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            RunForSelected("SendMessageToRvProcess");
        }

        private void StatusButton_Click(object sender, EventArgs e)
        {
            RunForSelected("GetMessageStatusFromRvProcess");
        }

        private void OpenSelected()
        {
            List<REGISTRATOR_MESSAGE> selected = SelectedMessages();
            if (selected.Count != 1) return;
            try
            {
                // Opens in the "EditMessage" context, the same one the context menu uses; the list
                // reloads afterwards to show any edits.
                OpenFormProcess.Run(selected[0], true, "EditMessage");
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            LoadMessages();
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            OpenSelected();
        }

        private void MessagesListView_DoubleClick(object sender, EventArgs e)
        {
            OpenSelected();
        }

        /// <summary>The selected message's commands as MarkClientModule gives them in the "EditMessage" context.</summary>
        private void MessagesMenu_Opening(object sender, CancelEventArgs e)
        {
            List<REGISTRATOR_MESSAGE> selected = SelectedMessages();
            CommandCollection commands = new CommandCollection();
            // Commands are requested only for a single selection; with none or several the
            // collection stays empty and the menu is cancelled below.
            if (selected.Count == 1)
            {
                ((MarkClientModule)SchemaComponent).DefineCommands(commands, selected[0], "EditMessage", GEst.CommandsRequestType.Default);
            }
            // The callback works on the message selected when the menu opened, even if the
            // selection changes before a command is clicked, runs the command's process on it and
            // reloads the list.
            MessagesMenu.Fill(commands, command =>
            {
                try
                {
                    Process p = new Process(((ProcessCommand)command).ProcessName, selected[0]);
                    p.Run();
                }
                catch (Exception ex)
                {
                    GEst.Client.ExceptionHandler.Catch(ex);
                }
                LoadMessages();
            });
            // Cancelling the Opening event keeps an empty menu from appearing.
            e.Cancel = commands.Count == 0;
        }

        private void MessagesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void UnsentOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the filter re-queries at once; the checkbox starts checked, so the first
            // load shows unsent messages only.
            LoadMessages();
        }

        #endregion

        #region Automatic sending

        private void UpdateAutoState()
        {
            // Whether automatic sending runs is read from the static MarkClientModule.rvInfo
            // rather than kept by this form.
            bool running = MarkClientModule.rvInfo != null;
            AutoStateLabel.Text = running ? "Автоматическая отправка запущена" : "Автоматическая отправка остановлена";
            // Start needs a registrator and no running send; Stop is enabled only while one runs.
            StartButton.Enabled = !running && Registrator != null;
            StopButton.Enabled = running;
        }

        private void StartButton_Click(object sender, EventArgs e)
        {
            if (Registrator == null) return;
            try
            {
                Process p = new Process("StartAutoSendRVMessageProcess", Registrator);
                // Period is in minutes and Count in messages per run; the up-down boxes bound them
                // to 1–1440 and 1–1000 with defaults 5 and 10, and their decimal values are cast
                // to int.
                p.SetParameterValue("Period", (int)PeriodNumericUpDown.Value);
                p.SetParameterValue("Count", (int)CountNumericUpDown.Value);
                p.Run();
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            // State is refreshed even after a failure, since the buttons follow rvInfo, not
            // whether Run returned.
            UpdateAutoState();
            LoadMessages();
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            try
            {
                Process p = new Process("StopAutoSendRVMessageProcess", Registrator);
                p.Run();
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            // Stopping refreshes only the state label and buttons; the message list is not
            // reloaded.
            UpdateAutoState();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private static Button NewButton(string name, string text, int x, int y, int width, EventHandler click)
        {
            // Side buttons are anchored top-right so they follow the list's right edge when the
            // window widens, all 23 pixels high.
            Button b = new Button
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(x, y),
                Name = name,
                Size = new Size(width, 23),
                Text = text,
                UseVisualStyleBackColor = true,
            };
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Side buttons start at the list's top and are 29 pixels apart (74, 103, 132, 161), at x
        /// 636, just right of the 620-wide list at x 8, which ends at 628.
        /// </summary>
        private void InitializeComponent()
        {
            StorageLabel = new Label { AutoSize = true, Location = new Point(8, 9), Name = "StorageLabel", Text = "Склад:" };
            StorageDbcLabel = new DbcLabel { Location = new Point(60, 9), Name = "StorageDbcLabel", Size = new Size(300, 16), Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold) };
            RvLabel = new Label { AutoSize = true, Location = new Point(8, 29), Name = "RvLabel", Text = "РВ:" };
            RvDbcLabel = new DbcLabel { Location = new Point(60, 29), Name = "RvDbcLabel", Size = new Size(300, 16), Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold) };
            UnsentOnlyCheckBox = new CheckBox { AutoSize = true, Checked = true, Location = new Point(8, 50), Name = "UnsentOnlyCheckBox", Text = "Только неотправленные" };
            UnsentOnlyCheckBox.CheckedChanged += new EventHandler(UnsentOnlyCheckBox_CheckedChanged);

            MessagesListView = new ListView();
            MessagesListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            MessagesListView.Columns.Add("Создано", 110);
            MessagesListView.Columns.Add("Отправлено", 110);
            MessagesListView.Columns.Add("Статус", 180);
            MessagesListView.Columns.Add("Накладная", 200);
            MessagesListView.FullRowSelect = true;
            MessagesListView.HideSelection = false;
            MessagesListView.Location = new Point(8, 74);
            MessagesListView.Name = "MessagesListView";
            MessagesListView.Size = new Size(620, 300);
            MessagesListView.TabIndex = 0;
            MessagesListView.View = View.Details;
            MessagesListView.DoubleClick += new EventHandler(MessagesListView_DoubleClick);
            MessagesListView.SelectedIndexChanged += new EventHandler(MessagesListView_SelectedIndexChanged);
            MessagesMenu = new GEst.Client.UI.ContextMenuStrip { Name = "MessagesMenu" };
            MessagesMenu.Opening += new CancelEventHandler(MessagesMenu_Opening);
            MessagesListView.ContextMenuStrip = MessagesMenu;

            RefreshButton = NewButton("RefreshButton", "Обновить", 636, 74, 120, RefreshButton_Click);
            SendButton = NewButton("SendButton", "Отправить", 636, 103, 120, SendButton_Click);
            StatusButton = NewButton("StatusButton", "Запросить статус", 636, 132, 120, StatusButton_Click);
            OpenButton = NewButton("OpenButton", "Открыть", 636, 161, 120, OpenButton_Click);

            AutoGroupBox = new GroupBox();
            PeriodLabel = new Label { AutoSize = true, Location = new Point(8, 22), Name = "PeriodLabel", Text = "Период, мин:" };
            PeriodNumericUpDown = new NumericUpDown { Location = new Point(90, 20), Minimum = 1, Maximum = 1440, Value = 5, Name = "PeriodNumericUpDown", Size = new Size(60, 20) };
            CountLabel = new Label { AutoSize = true, Location = new Point(160, 22), Name = "CountLabel", Text = "Сообщений за раз:" };
            CountNumericUpDown = new NumericUpDown { Location = new Point(270, 20), Minimum = 1, Maximum = 1000, Value = 10, Name = "CountNumericUpDown", Size = new Size(60, 20) };
            StartButton = new Button { Location = new Point(340, 18), Name = "StartButton", Size = new Size(90, 23), Text = "Запустить", UseVisualStyleBackColor = true };
            StartButton.Click += new EventHandler(StartButton_Click);
            StopButton = new Button { Location = new Point(436, 18), Name = "StopButton", Size = new Size(90, 23), Text = "Остановить", UseVisualStyleBackColor = true };
            StopButton.Click += new EventHandler(StopButton_Click);
            AutoStateLabel = new Label { AutoSize = true, Location = new Point(8, 48), Name = "AutoStateLabel" };
            AutoGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            AutoGroupBox.Controls.Add(PeriodLabel);
            AutoGroupBox.Controls.Add(PeriodNumericUpDown);
            AutoGroupBox.Controls.Add(CountLabel);
            AutoGroupBox.Controls.Add(CountNumericUpDown);
            AutoGroupBox.Controls.Add(StartButton);
            AutoGroupBox.Controls.Add(StopButton);
            AutoGroupBox.Controls.Add(AutoStateLabel);
            AutoGroupBox.Location = new Point(8, 380);
            AutoGroupBox.Name = "AutoGroupBox";
            AutoGroupBox.Size = new Size(748, 70);
            AutoGroupBox.Text = "Автоматическая отправка";

            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(StorageLabel);
            Controls.Add(StorageDbcLabel);
            Controls.Add(RvLabel);
            Controls.Add(RvDbcLabel);
            Controls.Add(UnsentOnlyCheckBox);
            Controls.Add(MessagesListView);
            Controls.Add(RefreshButton);
            Controls.Add(SendButton);
            Controls.Add(StatusButton);
            Controls.Add(OpenButton);
            Controls.Add(AutoGroupBox);
            FetchMode = FetchMode.Default;
            MinimumSize = new Size(764, 458);
            Name = "SendToRvDocumentForm";
            Size = new Size(764, 458);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
