/*
 * Lists the registrator senders the server reports and lets the user remove them. Opening the form
 * and the "Обновить" button both go through LoadSenders. LoadSenders clears the list and refills
 * it from the string[,] that GetListRVSenderProcess returns, keeping each row's third column as a
 * Guid in the item's Tag. "Удалить" runs DeleteRVFromThreadProcess once per selected item with
 * that Tag and then reloads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GEst.Common;
using GEst.UI.Common;
using Process = VCLib.Common.Process;

namespace STOR.Client
{
    /// <summary>
    /// The users working with the write-off registrators (РВ), opened modally by MarkClientModule's
    /// ManageRVUserProcess: the senders the server keeps (GetListRVSenderProcess: registrator, user and registrator
    /// id per row); "Удалить" takes the selected registrator's sender off the list (DeleteRVFromThreadProcess with
    /// the registrator's id).
    /// </summary>
    public class SendToRvManageFormForm : BaseForm
    {
        private ListView SendersListView;
        private Button RefreshButton;
        private Button DeleteButton;

        public SendToRvManageFormForm()
        {
            InitializeComponent();
        }

        public override string Caption
        {
            get { return "Пользователи, работающие с РВ"; }
        }

        public override CommandCollection FormCommands
        {
            get { return new CommandCollection { FormCommand.CreateDefault("Закрыть", FormCommand.Cancel) }; }
        }

        protected override void CustomInitControls()
        {
            LoadSenders();
        }

        private void LoadSenders()
        {
            // Clearing first means a failed load leaves only the rows added before the failure,
            // never the previous list.
            SendersListView.Items.Clear();
            try
            {
                Process p = new Process("GetListRVSenderProcess", null);
                string[,] senders = p.Run()[p] as string[,];
                // A result that is not a string[,] leaves the list empty. Rows are read along the
                // first dimension, with three columns each.
                for (int i = 0; senders != null && i < senders.GetLength(0); i++)
                {
                    ListViewItem item = new ListViewItem(new[] { senders[i, 0], senders[i, 1] });
                    // new Guid throws on a malformed third column, and the catch below then ends
                    // the loading at that row.
                    item.Tag = new Guid(senders[i, 2]);
                    SendersListView.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            LoadSenders();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (ListViewItem item in SendersListView.SelectedItems)
                {
                    // The first delete that throws ends the loop, and the remaining selected
                    // senders stay on the list.
                    new Process("DeleteRVFromThreadProcess", item.Tag).Run();
                }
            }
            catch (Exception ex)
            {
                GEst.Client.ExceptionHandler.Catch(ex);
            }
            // This sits outside the try, so the list is reloaded even after a failed delete.
            LoadSenders();
        }

        private void InitializeComponent()
        {
            SendersListView = new ListView
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                FullRowSelect = true,
                HideSelection = false,
                Location = new Point(8, 8),
                Name = "SendersListView",
                Size = new Size(380, 300),
                View = View.Details,
            };
            SendersListView.Columns.Add("РВ", 180);
            SendersListView.Columns.Add("Пользователь", 180);
            RefreshButton = new Button { Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(396, 8), Name = "RefreshButton", Size = new Size(110, 23), Text = "Обновить" };
            RefreshButton.Click += new EventHandler(RefreshButton_Click);
            DeleteButton = new Button { Anchor = AnchorStyles.Top | AnchorStyles.Right, Location = new Point(396, 37), Name = "DeleteButton", Size = new Size(110, 23), Text = "Удалить" };
            DeleteButton.Click += new EventHandler(DeleteButton_Click);
            SuspendLayout();
            Controls.Add(SendersListView);
            Controls.Add(RefreshButton);
            Controls.Add(DeleteButton);
            MinimumSize = new Size(514, 316);
            Name = "SendToRvManageFormForm";
            Size = new Size(514, 316);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
