/*
 * Supplies a dialog body with two drop-down lists, one of withdrawal reasons and one of return
 * reasons, which callers read through the public combo boxes. The form offers a single default OK
 * command. Closing with data discarded clears both selections.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GEst.Common;
using GEst.UI;
using GEst.UI.Common;

namespace STOR.Client
{
    public partial class SelectWithdrawalReasonForm : BaseForm
    {
        /// <summary>
        /// Backing field for FormCommands; it stays null until the property is first read.
        /// </summary>
        private CommandCollection formCommands;

        #region Properties
        public override string Caption
        {
            get { return "Выбор даты"; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override CommandCollection FormCommands
        {
            get
            {
                // The collection is built only on first access, so every later read returns the
                // same collection with its one OK command.
                if (formCommands == null)
                {
                    formCommands = new CommandCollection();
                    //Add OK
                    formCommands.Add(FormCommand.CreateDefault("OK", "DefaultCommandOK"));
                }
                return formCommands;
            }
        }
        #endregion
        
        public SelectWithdrawalReasonForm()
        {
            this.InitializeComponent();
            // Items are added after InitializeComponent has created the combo boxes. Both lists
            // use the DropDownList style, so only these thirteen withdrawal entries and two return
            // entries can be chosen.
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота по причине списания");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате реэкспорта");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате отбора образцов");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате отпуска по льготному рецепту");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате выдачи для оказания мед.помощи");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате отгрузки незарегистрированному участнику");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате выборочного контроля");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате отгрузки в ЕАЭС");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате розничной продажи");            
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате экспорта");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в целях клинических исследований");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота в результате отпуска по документам");
            WithdrawalReasonComboBox.Items.Add("Выведен из оборота по причине экспорта вне РФ");
            ReasonReturnComboBox.Items.Add("Возврат надлежащего качества");
            ReasonReturnComboBox.Items.Add("Возврат ненадлежащего качества");
        }

        public override bool CanClose(bool discardData)
        {
            // Discarding sets both selections to null, so a caller reading SelectedItem after a
            // cancelled dialog gets no reason. The base class still decides whether the form may
            // close.
            if (discardData)
            {
                WithdrawalReasonComboBox.SelectedItem = null;
                ReasonReturnComboBox.SelectedItem = null;
            }
            return base.CanClose(discardData);
        }
    }
}
