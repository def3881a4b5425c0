/*
 * Shows a list of REMAINS records in a panel that fills the form, with a strip along the bottom
 * that shows stock totals and an SGTIN search box. When a list search finishes, the list's current
 * filter is run again as a query for amount and sum. Each record's values are cached by RemainsID
 * along with the grand totals, and later selection changes total the selected rows from that
 * cache. Text typed or scanned into the box restarts a 500 ms timer. When the timer fires, the
 * code is parsed, the list jumps to the matching record and the box is cleared. Caption, FormID,
 * commands and change tracking are handed to the wrapped list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GEst;
using GEst.Actions.UI;
using GEst.Cls.Rights;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Interfaces;
using GEst.Processes.UI;
using GEst.UI.Reports;
using VCLib.Client;
using VCLib.Common;
using STOR.Entities;

namespace STOR.Client
{
    /// <summary>
    /// Форма "Выкладка товара"
    /// </summary>
    public class OpenRemainsForm : STORDataForm, IObjectChangeNotificationTracker
    {
        #region Поля
        private IContainer components;
        private Timer BarCodeTimer;
        private TextBox MarkTextBox;
        private Label AmountLabel;
        private Label FindLabel;
        private Panel ListPanel;
        private Panel AdditionalPanel;

        // список с пользовательским фильтром
        private UserFiltersList userFilterList;
        #endregion

        #region Конструктор

        public OpenRemainsForm(UserFiltersList list)
        {
            // Creates the child controls, so the list can only be docked into ListPanel after this
            // call.
            InitializeComponent();

            this.userFilterList = list;
            ((Control)this.userFilterList).Dock = DockStyle.Fill;
            // The wrapped list's List must be a StandardListForm, because this cast and those in
            // later handlers throw otherwise.
            StandardListForm f = (StandardListForm)this.userFilterList.List;
            f.SearchCompleteFinished += new EventHandler(List_SearchCompleteFinished);
            StandardListForm list1 = (StandardListForm)this.userFilterList.List;
            list1.SelectedItemChanged += new EventHandler(List_SelectedItemChanged);
            this.ListPanel.Controls.Add((Control)this.userFilterList);
        }
        #endregion

        #region Обработчики событий формы

        /// <summary>
        /// Per-record cache keyed by RemainsID, holding [amount, sum]. It stays null until a search
        /// returns rows, so until then selection changes leave the label as it is.
        /// </summary>
        private Dictionary<Guid, decimal[]> sums;

        private decimal fullAmount;

        private decimal fullSum;

        /// <summary>
        /// После поиска обновляем полную сумму
        /// </summary>
        private void List_SearchCompleteFinished(object sender, EventArgs e)
        {
            base.SendFormStatusChanged();
            StandardListForm l = (StandardListForm)userFilterList.List;
            // Uses the list's own entity and filter, so the totals cover every record that matches
            // the filter, not just the rows loaded on screen.
            Query query = new Query(l.ListParams.Entity, (ILexem)l.GetCurrentFilter()) { ReturnAttributes = new PathsCollection { REMAINS.siacAmount, REMAINS.siaSum } };
            QueryResult qr = query.Run();
            // When the query returns nothing, the previous cache, totals and label text are kept.
            if (qr != null && qr.Count > 0)
            {
                sums = new Dictionary<Guid,decimal[]>();
                fullAmount = 0;
                fullSum = 0;
                foreach (REMAINS r in qr)
                {
                    decimal amount = (decimal)r.GetAttribute(REMAINS.siacAmount);
                    decimal sum = (decimal)r.GetAttribute(REMAINS.siaSum);
                    fullAmount += amount;
                    fullSum += sum;
                    // Dictionary.Add throws if two rows share a RemainsID, and .Value throws on a
                    // null id.
                    sums.Add(r.RemainsID.Value, new decimal[] { amount, sum });
                }
                // Refreshes the label straight away, so the new totals appear without waiting for
                // a selection change.
                List_SelectedItemChanged(this, new EventArgs());
            }
        }

        private void List_SelectedItemChanged(object sender, EventArgs e)
        {
            if (sums != null)
            {
                decimal currentAmount = 0;
                decimal currentSum = 0;
                foreach (REMAINS r in ((StandardListForm)userFilterList.List).GetSelectedObjects(true))
                {
                    decimal[] v;
                    // Selected records missing from the cache, such as rows added after the last
                    // search, add nothing to the selection totals.
                    if (sums.TryGetValue(r.RemainsID.Value, out v))
                    {
                        currentAmount += v[0];
                        currentSum += v[1];
                    }
                }
                int ww = AmountLabel.Width;
                // Amounts show up to six decimals and sums up to two, with trailing zeros dropped.
                AmountLabel.Text = string.Format("Количество на складе: {0:0.######}, на сумму {1:0.##}. Выделено: {2:0.######}, на сумму {3:0.##}", fullAmount, fullSum, currentAmount, currentSum);
                AmountLabel.Width = AmountLabel.PreferredSize.Width;
                // Keeps the label's right edge in place while its width follows the text. For
                // example, at X=548 with width 123 and a new width of 400, X becomes
                // 548+123-400=271.
                AmountLabel.Location = new System.Drawing.Point(AmountLabel.Location.X + ww - AmountLabel.Width, AmountLabel.Location.Y);
                ww = MarkTextBox.Width;
                // The text box, and then the find label, are moved so each sits just left of the
                // control to its right.
                MarkTextBox.Location = new Point(AmountLabel.Location.X - ww, MarkTextBox.Location.Y);
                ww = FindLabel.Width;
                FindLabel.Location = new Point(MarkTextBox.Location.X - ww, FindLabel.Location.Y);
            }
        }
        #endregion

        public override String Caption
        {
            get {
                return this.userFilterList.Caption;
            }
        }

        public override string FormID
        {
            get
            {
                return this.userFilterList.FormID;
            }
        }

        #region Реализация IObjectChangeNotificationTracker

        /// <summary>
        /// Возвращает список отслеживаемых типов данных. 
        /// </summary>
        public List<String> GetEntitiesToTrack()
        {
            return this.userFilterList.GetEntitiesToTrack();
        }

        /// <summary>
        /// Обрабатывает информацию об измененных объектах. 
        /// </summary>
        public void TrackChanges(KernelProcess changedObjects)
        {
            this.userFilterList.TrackChanges(changedObjects);
        }
        #endregion
        #region Обработчики событий

        private void MarkTextBox_TextChanged(object sender, EventArgs e)
        {
            // Restarting the timer on every change delays the search until 500 ms after the last
            // character, so a scanner can finish entering the whole code first.
            BarCodeTimer.Stop();
            BarCodeTimer.Start();
        }
        #endregion

        private void BarCodeTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes one tick handle the input only once.
            BarCodeTimer.Stop();
            if (!string.IsNullOrEmpty(MarkTextBox.Text))
            {
                FindButton_Click(this, new EventArgs());
                // Clearing raises TextChanged and restarts the timer. The next tick finds the box
                // empty and just stops.
                MarkTextBox.Clear();
            }
        }

        private void FindButton_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(MarkTextBox.Text))
            {
                var par = STORAGE_INVOICE.GetParametrs(MarkTextBox.Text, true);
                // A non-empty "error" entry is shown as the message and nothing is searched.
                // Otherwise the "sgtin" entry is matched.
                if (string.IsNullOrEmpty(par["error"]))
                {

                    GEst.Expression.Query q = new GEst.Expression.Query { EntityName = "STOR.REMAINS" };

                    Criteria filter = new Criteria();
                    // Adds the list's hidden filter, so the search only finds records the list
                    // itself could show.
                    if (((StandardListForm)userFilterList.List).ListParams.HiddenFilterLexem != null)
                    {
                        filter.Add(((StandardListForm)userFilterList.List).ListParams.HiddenFilterLexem);
                    }
                    filter.Add(new Criterion(REMAINS.siaGTINSerialNumber, new GEst.Expression.ConstOperand(par["sgtin"])));
                    q.Condition = filter;

                    GEst.Common.QueryResult qr = q.Run();

                    // The list goes only to the first match, and the selection is cleared first so
                    // that row ends up as the only one selected.
                    if (qr.Count > 0)
                    {
                        ((StandardListForm)userFilterList.List).ClearSelection();
                        ((StandardListForm)userFilterList.List).GoToObject(qr[0]);
                        ((StandardListForm)userFilterList.List).SetFocusOnList();
                    }
                    else
                    {
                        MessageBox.Show("Препарат не найден!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    MessageBox.Show(par["error"], "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public override object ExecCommand(Command command)
        {
            return userFilterList.ExecCommand(command);
        }

        public override GEst.Common.CommandCollection ContextCommands
        {
            get
            {
                if (userFilterList != null)
                {
                    return userFilterList.ContextCommands;
                }
                return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The container owns BarCodeTimer, so disposing it also disposes the timer.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код конструктора

        /// <summary>
        /// ListPanel fills the form and AdditionalPanel is docked to the bottom, 36 px high. The
        /// controls on AdditionalPanel are anchored bottom-right, so they follow the right edge
        /// when the form is resized.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            BarCodeTimer = new Timer(components);
            MarkTextBox = new TextBox();
            AmountLabel = new Label();
            FindLabel = new Label();
            ListPanel = new Panel();
            AdditionalPanel = new Panel();
            ((ISupportInitialize)errorProvider).BeginInit();
            ((ISupportInitialize)presetProvider).BeginInit();
            AdditionalPanel.SuspendLayout();
            SuspendLayout();
            //
            // BarCodeTimer
            //
            BarCodeTimer.Interval = 500;
            BarCodeTimer.Tick += new EventHandler(BarCodeTimer_Tick);
            //
            // MarkTextBox
            //
            MarkTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            MarkTextBox.Location = new Point(292, 7);
            MarkTextBox.Margin = new Padding(4);
            MarkTextBox.Name = "MarkTextBox";
            MarkTextBox.Size = new Size(247, 20);
            MarkTextBox.TabIndex = 8;
            MarkTextBox.TextChanged += new EventHandler(MarkTextBox_TextChanged);
            //
            // AmountLabel
            //
            AmountLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            AmountLabel.Location = new Point(548, 7);
            AmountLabel.Margin = new Padding(4, 0, 4, 0);
            AmountLabel.Name = "AmountLabel";
            AmountLabel.Size = new Size(123, 25);
            AmountLabel.TabIndex = 14;
            AmountLabel.TextAlign = ContentAlignment.MiddleRight;
            //
            // FindLabel
            //
            FindLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            FindLabel.AutoSize = true;
            FindLabel.Location = new Point(164, 11);
            FindLabel.Margin = new Padding(4, 0, 4, 0);
            FindLabel.Name = "FindLabel";
            FindLabel.Size = new Size(90, 13);
            FindLabel.TabIndex = 15;
            FindLabel.Text = "Поиск по SGTIN";
            //
            // ListPanel
            //
            ListPanel.BackColor = SystemColors.Control;
            ListPanel.Dock = DockStyle.Fill;
            ListPanel.Location = new Point(0, 0);
            ListPanel.Name = "ListPanel";
            ListPanel.Size = new Size(675, 304);
            ListPanel.TabIndex = 16;
            //
            // AdditionalPanel
            //
            AdditionalPanel.BackColor = SystemColors.Control;
            AdditionalPanel.Controls.Add(AmountLabel);
            AdditionalPanel.Controls.Add(FindLabel);
            AdditionalPanel.Controls.Add(MarkTextBox);
            AdditionalPanel.Dock = DockStyle.Bottom;
            AdditionalPanel.Location = new Point(0, 304);
            AdditionalPanel.Name = "AdditionalPanel";
            AdditionalPanel.Size = new Size(675, 36);
            AdditionalPanel.TabIndex = 17;
            //
            // OpenRemainsForm
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ListPanel);
            Controls.Add(AdditionalPanel);
            FetchMode = GEst.UI.FetchMode.None;
            Margin = new Padding(7, 6, 7, 6);
            MinimumSize = new Size(675, 340);
            Name = "OpenRemainsForm";
            Size = new Size(675, 340);
            ((ISupportInitialize)errorProvider).EndInit();
            ((ISupportInitialize)presetProvider).EndInit();
            AdditionalPanel.ResumeLayout(false);
            AdditionalPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
