/*
 * Edits a REGISTRATOR_MESSAGE record. CustomInitControls pairs each control with a field constant
 * of the entity and passes it to Connect. RefreshData allows editing only in the "Edit" context.
 * The new-ID button puts a fresh GUID in place of the MDLP request id, both in its own field and
 * inside the request text.
 */
using System;
using System.Windows.Forms;

using GEst.Expression;
using STOR.Entities;
using VCLib.WinForms.Controls;

namespace STOR.Client
{	public partial class RegistratorMessageForm : STORDataForm
	{	private REGISTRATOR_MESSAGE RegistratorMessage{ get { return (REGISTRATOR_MESSAGE)DataObjectAtPath; } }

#region инициализация

		/// <summary>
		/// Конструктор формы
		/// </summary>
		public RegistratorMessageForm()
		{	InitializeComponent();
		}
		/// <summary>
		/// Добавляет привязки данных для полей формы
		/// </summary>
		protected override void CustomInitControls()
		{   // привязки данных для полей формы
			RequestTextBox.SetDataPath(REGISTRATOR_MESSAGE.siaRequest);
			Connect(RequestTextBox);

			StatusDbcComboBoxTbl.SetDataPath(REGISTRATOR_MESSAGE.sichStatus);
			Connect(StatusDbcComboBoxTbl);

			ObjIdDbcTextBox.SetDataPath(REGISTRATOR_MESSAGE.siaObjId);
			Connect(ObjIdDbcTextBox);

			MdlpRequestIdDbcTextBox.SetDataPath(REGISTRATOR_MESSAGE.siaMdlpRequestId);
			Connect(MdlpRequestIdDbcTextBox);

			WriteOffRegistratorsDictionaryVCLibLinkBox.SetDataPath(REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary);
			Connect(WriteOffRegistratorsDictionaryVCLibLinkBox);

			MessageTypeDbcComboBoxTbl.SetDataPath(REGISTRATOR_MESSAGE.sichMessageType);
			Connect(MessageTypeDbcComboBoxTbl);

			ResponceDbcTextBox.SetDataPath(REGISTRATOR_MESSAGE.siaResponse);
			Connect(ResponceDbcTextBox);
		}

#endregion
#region перекрытые методы
		/// <summary>
		/// Вывод данных на экран
		/// </summary>
		public override void RefreshData()
		{	ForceReadOnly = Context != "Edit";
			// Any other context, null included, leaves the form read-only and hides the new-ID
			// button.
			NewIdButton.Visible = Context == "Edit";
			base.RefreshData();
		}

#endregion
#region обработки событий

		private void NewIdButton_Click(object sender, EventArgs e)
		{
			var guid = Guid.NewGuid();
			// This must run before MdlpRequestId is overwritten, because it searches Request for
			// the old id's ToString text. Every exact, case-sensitive match is replaced, so an old
			// id that appears twice is changed in both places.
			RegistratorMessage.Request.Value = RegistratorMessage.Request.Value.Replace(RegistratorMessage.MdlpRequestId.Value.ToString(), guid.ToString());
			RegistratorMessage.MdlpRequestId.Value = guid;
			// Both boxes are refreshed by hand so they show the values just written to the entity.
			MdlpRequestIdDbcTextBox.RefreshData();
			RequestTextBox.RefreshData();
			SetDirty();
		}

#endregion
	}
}
