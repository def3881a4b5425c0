/*
 * Lists the cash registers from a query result and lets the user pick one. The constructor stores
 * the result and fills the list once. Each row keeps its register in Tag, and SelectedKkm reads it
 * back from the selected row. Pressing OK puts the selection into Data through ExecCommand before
 * the base command handling runs, and a double-click puts it there and closes the form directly.
 * Cancel clears Data. The first row is preselected, so OK works without a click whenever the query
 * found at least one register.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GEst.Common;
using GEst.Processes.UI;
using GEst.UI.Common;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Modal choice of one cash register (KKM_SETTINGS) among those a query found. PaymentForm
    /// opens it through OpenFormProcess.Run(form, true) and casts the result to KKM_SETTINGS: the
    /// form's Data is the chosen register once OK is pressed (or a row double-clicked), and stays
    /// null when the choice is cancelled, so the caller gets null.
    /// </summary>
    public class KkmSelectForm : BaseForm
    {
        /// <summary>
        /// The query result the list is built from; null leaves the list empty.
        /// </summary>
        private readonly QueryResult registers;
        private ListView KkmListView;
        private ColumnHeader NameColumn;
        private ColumnHeader DeviceNumberColumn;
        private ColumnHeader HostColumn;

        public KkmSelectForm(QueryResult registers)
        {
            this.registers = registers;
            InitializeComponent();
            FillList();
        }

        public override string Caption
        {
            get { return "Выбор кассы"; }
        }

        public override CommandCollection FormCommands
        {
            get
            {
                return new CommandCollection
                {
                    FormCommand.CreateDefault("OK", FormCommand.OK),
                    FormCommand.Create("Отмена", FormCommand.Cancel),
                };
            }
        }

        /// <summary>The register of the selected row, or null.</summary>
        public KKM_SETTINGS SelectedKkm
        {
            get
            {
                // MultiSelect is off, so at most one row is selected; the as-cast gives null for a
                // row whose Tag is not a register.
                return KkmListView.SelectedItems.Count > 0 ? KkmListView.SelectedItems[0].Tag as KKM_SETTINGS : null;
            }
        }

        public override object ExecCommand(Command command)
        {
            FormCommand fc = command as FormCommand;
            if (fc != null && fc.Id == FormCommand.OK)
            {
                // With nothing selected, a warning is shown and null is returned before
                // base.ExecCommand, so the OK command goes no further.
                if (SelectedKkm == null)
                {
                    System.Windows.Forms.MessageBox.Show(this, "Выберите кассу!", Caption, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return null;
                }
                Data = SelectedKkm;
            }
            else if (fc != null && fc.Id == FormCommand.Cancel)
            {
                Data = null;
            }
            // Every other command, and OK once Data is set, goes on to the base handling.
            return base.ExecCommand(command);
        }

        private void FillList()
        {
            KkmListView.Items.Clear();
            if (registers == null) return;
            // Objects in the result that are not KKM_SETTINGS are skipped.
            foreach (BaseObject bo in registers)
            {
                KKM_SETTINGS kkm = bo as KKM_SETTINGS;
                if (kkm == null) continue;
                // The name falls back to DisplayName when KkmName is null, and the device number
                // is blank when null. The address is the host alone, or host:port when a port is
                // set; for example, host kkm1 with port 5555 gives kkm1:5555.
                ListViewItem item = new ListViewItem(new[]
                {
                    kkm.KkmName.IsNull ? kkm.DisplayName : kkm.KkmName.Value,
                    kkm.DeviceNumber.IsNull ? string.Empty : kkm.DeviceNumber.Value.ToString(),
                    kkm.Host.IsNull ? string.Empty : (kkm.Port.IsNull ? kkm.Host.Value : kkm.Host.Value + ":" + kkm.Port.Value),
                });
                item.Tag = kkm;
                KkmListView.Items.Add(item);
            }
            // Preselecting and focusing the first row means OK succeeds at once when the list is
            // not empty.
            if (KkmListView.Items.Count > 0)
            {
                KkmListView.Items[0].Selected = true;
                KkmListView.Items[0].Focused = true;
            }
        }

        private void KkmListView_DoubleClick(object sender, EventArgs e)
        {
            // A double-click that leaves no row selected does nothing.
            if (SelectedKkm == null) return;
            Data = SelectedKkm;
            CloseFormProcess.Run(this, false);
        }

        private void InitializeComponent()
        {
            KkmListView = new ListView();
            NameColumn = new ColumnHeader();
            DeviceNumberColumn = new ColumnHeader();
            HostColumn = new ColumnHeader();
            SuspendLayout();
            NameColumn.Text = "Касса";
            NameColumn.Width = 200;
            DeviceNumberColumn.Text = "Номер";
            DeviceNumberColumn.Width = 70;
            HostColumn.Text = "Адрес";
            HostColumn.Width = 150;
            // 
            // KkmListView
            // 
            KkmListView.Columns.AddRange(new[] { NameColumn, DeviceNumberColumn, HostColumn });
            KkmListView.Dock = DockStyle.Fill;
            KkmListView.FullRowSelect = true;
            KkmListView.HideSelection = false;
            KkmListView.MultiSelect = false;
            KkmListView.Name = "KkmListView";
            KkmListView.TabIndex = 0;
            KkmListView.View = View.Details;
            KkmListView.DoubleClick += new EventHandler(KkmListView_DoubleClick);
            // 
            // KkmSelectForm
            // 
            Controls.Add(KkmListView);
            MinimumSize = new Size(300, 150);
            Name = "KkmSelectForm";
            Size = new Size(440, 220);
            Text = "Выбор кассы";
            ResumeLayout(false);
        }
    }
}
