/*
 * Lists today's payments for one cash register (KKM) and operates that register through a
 * KkmClient. CustomInitControls limits the register box to registers of the local storage that are
 * linked to the current post, preselects one only when exactly one matches, and builds the payment
 * list filtered by that register and today's creation date. Editing the register box later
 * rebuilds the list filter and replaces _kkmClient. The X-report, close-shift and refresh buttons
 * all act through _kkmClient and leave the register untouched while it is null.
 */
using System;
using System.Data;
using System.Windows.Forms;
using GEst.Expression;
using GEst.UI;
using STOR.Entities;
using VCLib.Client.KkmIntegration;

namespace STOR.Client
{
    public partial class CashTransactionsForm : STORDataForm
	{
		/// <summary>
		/// Stays null until a register is chosen; every button handler checks it before calling it.
		/// </summary>
		KkmClient _kkmClient = null;
		/// <summary>
		/// While true, KkmLinkBox_OnEdited does nothing, so choosing the register during
		/// CustomInitControls does not rebuild or refresh the list a second time.
		/// </summary>
		bool firstRefresh = true;

		public CashTransactionsForm()
		{
			InitializeComponent();
		}

        protected override void CustomInitControls()
		{
			this.KkmLinkBox.Entity = STOR.Entities.KKM_SETTINGS.entityName;
			this.KkmLinkBox.FetchAttributes = new PathsCollection();
			this.KkmLinkBox.FetchAttributes.Add(VCLib.Entities.BASE_KKM_SETTINGS.siaKkmName);

			Criteria hiddenCriteria = new Criteria();
            // First condition: the register's storage must be the locally configured storage.
            hiddenCriteria.Add(new Criterion(new Path(new StepAs(KKM_SETTINGS.entityName), KKM_SETTINGS.sipStorage),new BaseObjectOperand(LocalConfiguration.Storage)));

            // Second condition: the register must have at least one post-link child whose post is
            // the current post.
            CriterionChildExists criterionChild = new CriterionChildExists();
            criterionChild.Path = new Path(new StepAs(KKM_SETTINGS.entityName), KKM_SETTINGS.sicKkmPostLinks);
            criterionChild.EntityName = KKM_POST_LINK._Entity;
            criterionChild.Condition = new Criterion(new Path(KKM_POST_LINK.sipPost),new BaseObjectOperand(LocalConfiguration.CurrentPost));

            hiddenCriteria.Add(criterionChild);

            // The same criteria both limit what the box offers and pick the register to preselect
            // below.
            KkmLinkBox.HiddenFilter = hiddenCriteria;            

            KKM_SETTINGS kkmSettings = null;
            Query kkmSettingsQuery = new Query(KKM_SETTINGS.entityName);
            kkmSettingsQuery.ReturnAttributes = KKM_SETTINGS.GetPathsCollection();
            kkmSettingsQuery.Condition = hiddenCriteria;
            GEst.Common.QueryResult queryResult = kkmSettingsQuery.Run();
            // Only one unambiguous match is preselected; with zero or several matches kkmSettings
            // stays null and the user must choose.
            if (queryResult.Count == 1)
            {
                kkmSettings = queryResult[0] as KKM_SETTINGS;
                this.KkmLinkBox.SelectedObject = kkmSettings;
            }
            // Edits in the register box re-filter the list and switch the register client once
            // the box has been set up here.
            this.firstRefresh = false;


            GEst.Common.UI.StandardListFormParameters standardListFormParameters = new GEst.Common.UI.StandardListFormParameters();

            standardListFormParameters.Entity = STOR.Entities.PAYMENT._Entity;
            standardListFormParameters.CheckBoxes = false;
            standardListFormParameters.ShowFilterBar = true;
            standardListFormParameters.MultiSelect = false;

            
            Criteria preferedFilter = new Criteria();

            if(kkmSettings != null)
            {
                // The client gets the register settings, the current post's FIO attribute as a
                // string, and its INN value.
                this._kkmClient = KkmClient.GetInstance(kkmSettings, LocalConfiguration.CurrentPost.GetAttributeAsString(new Path(POST.siaFIo)),LocalConfiguration.CurrentPost.Inn.Value);
                preferedFilter.Add(new Criterion(new Path(PAYMENT.sipKkmSettings), new BaseObjectOperand(kkmSettings)));
            }
            else
            {
                preferedFilter.Add(new Criterion(new Path(PAYMENT.sipKkmSettings), new BaseObjectOperand(KKM_SETTINGS.entityName)));
            }

            standardListFormParameters.HiddenFilterLexem = preferedFilter;


            Criteria preferedFilterDate = new Criteria();
            // Today's window starts at midnight of the local date, inclusive, and the next
            // criterion bounds it at midnight of the following day with the oL operator.
            preferedFilterDate.Add(new Criterion(new Path(PAYMENT.siaCreateDate), new ConstOperand(LocalConfiguration.GetDateTime().Date), CriterionOperator.GreaterOrEqual));
            preferedFilterDate.Add(new Criterion(new Path(PAYMENT.siaCreateDate), new ConstOperand(LocalConfiguration.GetDateTime().Date.AddDays(1)), CriterionOperator.oL));
            
            // The register condition goes into HiddenFilterLexem and the date window into
            // PreferedFilterLexem, so they are passed separately.
            standardListFormParameters.PreferedFilterLexem = preferedFilterDate;

            this.PaymentsStandardListForm.StatusPanelVisible = true;
            this.PaymentsStandardListForm.Initialize(standardListFormParameters, false);
            this.PaymentsStandardListForm.RefreshList(true, true);

			this.StorageLinkBox.Entity = STOR.Entities.STORAGE._Entity;
			this.StorageLinkBox.SelectedObject = LocalConfiguration.Storage;
			this.PostLinkBox.Entity = STOR.Entities.POST._Entity;
			this.PostLinkBox.SelectedObject = LocalConfiguration.CurrentPost;
            

            // Calls the refresh handler once at load to fill the status box, which shows the "not
            // chosen" message when no register was preselected.
            this.RefreshButton_Click(this, new EventArgs()); 
		}

		public override string Caption
		{
			get
			{
				return "Кассовые операции";
			}
		}

        private void KkmLinkBox_OnEdited(object sender, EventArgs e)
        {
            if (!this.firstRefresh)
            {
                Criteria preferedFilter = new Criteria();

                KKM_SETTINGS kkmSettings = this.KkmLinkBox.SelectedObject as KKM_SETTINGS;
                if (kkmSettings != null)
                {
                    this._kkmClient = KkmClient.GetInstance(kkmSettings, LocalConfiguration.CurrentPost.GetAttributeAsString(new Path(POST.siaFIo)), LocalConfiguration.CurrentPost.Inn.Value);
                    preferedFilter.Add(new Criterion(new Path(PAYMENT.sipKkmSettings), new BaseObjectOperand(kkmSettings)));
                }
                else
                {
                    // Dropping the client when the box is cleared makes the report, close-shift
                    // and refresh buttons skip the register.
                    this._kkmClient = null;
                    preferedFilter.Add(new Criterion(new Path(PAYMENT.sipKkmSettings), new BaseObjectOperand(KKM_SETTINGS.entityName)));
                }

                // Only the hidden register filter is replaced, and the list is reloaded with it.
                this.PaymentsStandardListForm.SetHiddenFilter(preferedFilter);
                this.PaymentsStandardListForm.RefreshList(true, true);                
            }
        }

        private void GetReportXjButton_Click(object sender, EventArgs e)
		{
            // Nothing happens and no message appears when no register is selected.
            if (this._kkmClient != null)
            {
                this._kkmClient.GetReport();
            }
		}

        private void CloseShiftButton_Click(object sender, EventArgs e)
        {
            if (this._kkmClient != null)
            {
                this._kkmClient.CloseShift();
            } 
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            if(this._kkmClient != null)
            {
             
                // The return skips the fallback text below.
                this.KkmStatusTextBox.Text = this._kkmClient.GetStringStatusKkm();
                return;
            }

            this.KkmStatusTextBox.Text = "ККМ не выбран!";
        }
	}
}
