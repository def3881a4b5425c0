using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GEst.Common;
using GEst.Expression;
using GEst.Processes.UI;
using GEst.UI.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using STOR.Entities;
using Process = VCLib.Common.Process;

namespace STOR.Client
{
    /// <summary>
    /// Management of the write-off registrators (РВ), opened modally by MarkClientModule's
    /// ManageRVUserProcess. The user picks a registrator (the storage's own is preselected),
    /// asks the device for its state, settings or device information (GetRVStatusProcess,
    /// GetRVSettingsProcess, GetInformationRvProcess; the answer is shown as formatted JSON), or
    /// opens the registrator's record to change its address and user credentials.
    /// </summary>
    public class SendToRvManageFormForm : BaseForm
    {
        private Label RvLabel;
        private ComboBox RvComboBox;
        private Button OpenRvButton;
        private Button StatusButton;
        private Button SettingsButton;
        private Button DeviceInfoButton;
        private System.Windows.Forms.TextBox ResultTextBox;

        public SendToRvManageFormForm()
        {
            InitializeComponent();
        }

        public override string Caption
        {
            get { return "Управление РВ"; }
        }

        public override CommandCollection FormCommands
        {
            get { return new CommandCollection { FormCommand.CreateDefault("Закрыть", FormCommand.Cancel) }; }
        }

        /// <summary>The registrator chosen in the list, or null.</summary>
        public WRITE_OFF_REGISTRATORS_DICTIONARY SelectedRegistrator
        {
            get
            {
                RvItem item = RvComboBox.SelectedItem as RvItem;
                return item != null ? item.Registrator : null;
            }
        }

        protected override void CustomInitControls()
        {
            LoadRegistrators();
        }

        private sealed class RvItem
        {
            public RvItem(WRITE_OFF_REGISTRATORS_DICTIONARY rv) { Registrator = rv; }
            public WRITE_OFF_REGISTRATORS_DICTIONARY Registrator { get; private set; }
            public override string ToString()
            {
                return Registrator.Name.IsNull ? Registrator.DisplayName : Registrator.Name.Value;
            }
        }

        private void LoadRegistrators()
        {
            RvComboBox.Items.Clear();
            try
            {
                Query q = new Query(WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName);
                foreach (WRITE_OFF_REGISTRATORS_DICTIONARY rv in q.Run().OfType<WRITE_OFF_REGISTRATORS_DICTIONARY>())
                {
                    RvComboBox.Items.Add(new RvItem(rv));
                }
                WRITE_OFF_REGISTRATORS_DICTIONARY own = LocalConfiguration.Storage != null
                    ? LocalConfiguration.Storage.WriteOffRegistratorsDictionary
                    : null;
                int index = 0;
                for (int i = 0; i < RvComboBox.Items.Count; i++)
                {
                    if (own != null && ((RvItem)RvComboBox.Items[i]).Registrator.Equals(own))
                    {
                        index = i;
                        break;
                    }
                }
                if (RvComboBox.Items.Count > 0) RvComboBox.SelectedIndex = index;
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool has = SelectedRegistrator != null;
            OpenRvButton.Enabled = has;
            StatusButton.Enabled = has;
            SettingsButton.Enabled = has;
            DeviceInfoButton.Enabled = has;
        }

        /// <summary>Asks the registrator through a MarkClientModule process and shows its answer.</summary>
        private void Ask(string processName)
        {
            WRITE_OFF_REGISTRATORS_DICTIONARY rv = SelectedRegistrator;
            if (rv == null) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                Process p = new Process(processName, rv);
                VCLib.Common.ProcessOutput output = p.Run();
                string message = output != null ? output["message"] as string : null;
                ResultTextBox.Text = Beautify(message);
            }
            catch (Exception ex)
            {
                ResultTextBox.Text = string.Empty;
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>Indents a JSON answer; any other text is shown as it is.</summary>
        private static string Beautify(string message)
        {
            if (string.IsNullOrEmpty(message)) return string.Empty;
            try
            {
                return JToken.Parse(message).ToString(Formatting.Indented).Replace("\n", Environment.NewLine).Replace("\r\r", "\r");
            }
            catch (JsonException)
            {
                return message;
            }
        }

        private void RvComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResultTextBox.Text = string.Empty;
            UpdateButtons();
        }

        private void OpenRvButton_Click(object sender, EventArgs e)
        {
            WRITE_OFF_REGISTRATORS_DICTIONARY rv = SelectedRegistrator;
            if (rv == null) return;
            try
            {
                OpenFormProcess.Run(rv, true);
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            RvComboBox.Refresh();
        }

        private void StatusButton_Click(object sender, EventArgs e)
        {
            Ask("GetRVStatusProcess");
        }

        private void SettingsButton_Click(object sender, EventArgs e)
        {
            Ask("GetRVSettingsProcess");
        }

        private void DeviceInfoButton_Click(object sender, EventArgs e)
        {
            Ask("GetInformationRvProcess");
        }

        private static Button NewButton(string name, string text, int x, int y, int width, EventHandler click)
        {
            Button b = new Button
            {
                Location = new Point(x, y),
                Name = name,
                Size = new Size(width, 23),
                Text = text,
                UseVisualStyleBackColor = true,
            };
            b.Click += click;
            return b;
        }

        private void InitializeComponent()
        {
            RvLabel = new Label { AutoSize = true, Location = new Point(8, 11), Name = "RvLabel", Text = "РВ:" };
            RvComboBox = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Location = new Point(40, 8),
                Name = "RvComboBox",
                Size = new Size(360, 21),
                TabIndex = 0,
            };
            RvComboBox.SelectedIndexChanged += new EventHandler(RvComboBox_SelectedIndexChanged);
            OpenRvButton = NewButton("OpenRvButton", "Открыть РВ", 408, 7, 110, OpenRvButton_Click);
            StatusButton = NewButton("StatusButton", "Статус", 8, 38, 110, StatusButton_Click);
            SettingsButton = NewButton("SettingsButton", "Настройки", 124, 38, 110, SettingsButton_Click);
            DeviceInfoButton = NewButton("DeviceInfoButton", "Об устройстве", 240, 38, 110, DeviceInfoButton_Click);
            ResultTextBox = new System.Windows.Forms.TextBox
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Font = new Font(FontFamily.GenericMonospace, 9F),
                Location = new Point(8, 68),
                Multiline = true,
                Name = "ResultTextBox",
                ReadOnly = true,
                ScrollBars = ScrollBars.Both,
                Size = new Size(510, 260),
                TabIndex = 4,
                WordWrap = false,
            };
            SuspendLayout();
            Controls.Add(RvLabel);
            Controls.Add(RvComboBox);
            Controls.Add(OpenRvButton);
            Controls.Add(StatusButton);
            Controls.Add(SettingsButton);
            Controls.Add(DeviceInfoButton);
            Controls.Add(ResultTextBox);
            MinimumSize = new Size(526, 336);
            Name = "SendToRvManageFormForm";
            Size = new Size(526, 336);
            Text = "Управление РВ";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
