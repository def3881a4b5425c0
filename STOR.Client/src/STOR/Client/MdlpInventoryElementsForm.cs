/*
 * Shows one MDLP_INVENTORY_ELEMENTS record as a form that cannot be edited. CustomInitControls
 * gives each designer control a field constant of that entity and then passes it to Connect.
 * RefreshData locks the form before every refresh.
 */
using System.Windows.Forms;
using GEst.Expression;
using STOR.Entities;
using VCLib.WinForms.Controls;

namespace STOR.Client
{   public partial class MdlpInventoryElementsForm : STORDataForm
	{	private MDLP_INVENTORY_ELEMENTS MdlpInventoryElements{ get { return (MDLP_INVENTORY_ELEMENTS)DataObjectAtPath; } }

#region инициализация
		public MdlpInventoryElementsForm()		
		{	InitializeComponent();
		}

		protected override void CustomInitControls()
		{   // привязки данных для полей на основной странице
			RemainsVCLibLinkBox.SetDataPath(MDLP_INVENTORY_ELEMENTS.sipRemains);
			Connect(RemainsVCLibLinkBox);

			StatusDbcComboBoxTbl.SetDataPath(MDLP_INVENTORY_ELEMENTS.sichStatus);
			Connect(StatusDbcComboBoxTbl);

			MdlpStatusDbcComboBoxTbl.SetDataPath(MDLP_INVENTORY_ELEMENTS.sichMdlpStatus);
			Connect(MdlpStatusDbcComboBoxTbl);

			OwnerDbcTextBox.SetDataPath(MDLP_INVENTORY_ELEMENTS.siaOwner);
			Connect(OwnerDbcTextBox);

			TotalWithdrawalPartDbcTextBox.SetDataPath(MDLP_INVENTORY_ELEMENTS.siaTotalWithdrawalPart);
			Connect(TotalWithdrawalPartDbcTextBox);

			JsonTextBox.SetDataPath(MDLP_INVENTORY_ELEMENTS.siaJson);
			Connect(JsonTextBox);
		}
		
#endregion
#region перекрытые методы

		/// <summary>
		/// ForceReadOnly is set on every refresh, before base.RefreshData runs, whatever context
		/// opened the form.
		/// </summary>
		public override void RefreshData()
		{	ForceReadOnly = true;
			base.RefreshData();
		}


#endregion
	}
}
