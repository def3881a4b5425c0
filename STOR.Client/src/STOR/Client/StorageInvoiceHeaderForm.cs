/*
 * Drives the header of a storage invoice. CustomInitControls binds the header controls to
 * attributes of the invoice. On every refresh, RefreshData recomputes which tabs and buttons are
 * shown or enabled and what their captions say, using the invoice state, its type, its storage
 * settings and its mark scheme. On the prefill tab a scanned code is parsed and then matched to an
 * existing item, refilled with FillItem, or created by AddItem on a clone of the invoice; the item
 * is then saved and handed to SiPreviewForm. The marking buttons and menus save through
 * SiPreviewForm.SaveInvoice first, then run named processes, usually with a scheme code chosen by
 * a switch. The markMessage field links a message to the invoice: the constructor or
 * IncomMarkButton sets it, and Save writes the invoice id into it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using GEst;
using GEst.Client;
using GEst.Common;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.Expression;
using GEst.Processes;
using GEst.Processes.UI;
using GEst.UI;
using GEst.UI.Common;

using PHARM.Entities;

using STOR.Entities;
using VCLib.Common;
using VCLib.Extensions.BaseObject;
using VCLib.WinForms.Controls.ColoredPrivateItems;

using Process = VCLib.Common.Process;

namespace STOR.Client
{
	public partial class StorageInvoiceHeaderForm : STORDataForm
	{
		/// <summary>
		/// Casts DataObjectAtPath again on every access, so it always reflects the object currently
		/// bound to the form. An object that is not a STORAGE_INVOICE makes the cast throw.
		/// </summary>
		private STORAGE_INVOICE Invoice { get { return (STORAGE_INVOICE)DataObjectAtPath; } }

		/// <summary>
		/// Message to be tied to this invoice. Save writes the invoice id into it and saves it.
		/// IncomMarkButton_Click falls back to it when the invoice has no incoming message, and
		/// replaces it with whatever message it settles on.
		/// </summary>
		protected MARK_MESSAGE markMessage = null;

		/// <summary>
		/// Scheme given to the invoice by RVCheckBox_CheckedChanged when the box is ticked. It
		/// stays null when the form is built with the parameterless constructor.
		/// </summary>
		protected MARK_SCHEMES markSchema = null;

		/// <summary>
		/// Chains to the parameterless constructor so InitializeComponent has created CheckBox
		/// before it is touched here.
		/// </summary>
		public StorageInvoiceHeaderForm(MARK_MESSAGE mm, MARK_SCHEMES ms)
			: this()
		{
			this.markMessage = mm;
			this.markSchema = ms;
			if (mm != null)
			{
				// Ticking CheckBox raises CheckBox_CheckedChanged, which disables AddCheckBox, so
				// scans start in check mode for a message passed in.
				CheckBox.Checked = true;
			}
		}

		/// <summary>
		/// True until the end of the first RefreshData. It gates the one-time defaults (add mode
		/// for write-off types, DopPanel height) and makes the first FillMdlpPayTypeTextBox call
		/// skip the refetch.
		/// </summary>
		bool firstRefresh = true;

		public StorageInvoiceHeaderForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each control gets an attribute path and is then passed to Connect. That registers it
		/// with the form, so the base refresh and save go through it.
		/// </summary>
		protected override void CustomInitControls()
		{
			NumberDbcTextBox.SetDataPath(STORAGE_INVOICE.siaNumber);
			Connect(NumberDbcTextBox);

			DateVCLibDateBox.SetDataPath(STORAGE_INVOICE.siaDate);
			Connect(DateVCLibDateBox);

			StateComboBoxTbl.SetDataPath(STORAGE_INVOICE.sichState);
			Connect(StateComboBoxTbl);

			StorageVCLibLinkBox.SetDataPath(STORAGE_INVOICE.sipStorage);
			StorageVCLibLinkBox.DisplayLexem = new Path(STORAGE.siaName);
			Connect(StorageVCLibLinkBox);

			PostLinkBox.SetDataPath(STORAGE_INVOICE.sipResponsiblePerson);
			Connect(PostLinkBox);

			PaymentTypeLinkBox.SetDataPath(STORAGE_INVOICE.sipPaymentType);
			Connect(PaymentTypeLinkBox);

			SchemaLinkBox.SetDataPath(STORAGE_INVOICE.sipMarkSchemes);
			Connect(SchemaLinkBox);

			// Step.CurrentObject binds the preview to the invoice itself rather than to one
			// attribute of it.
			SiPreviewForm.SetDataPath(Step.CurrentObject);
			Connect(SiPreviewForm);

			// ElementsLinkBox gets an entity, fetch paths and a base filter but is never
			// connected. It is a free lookup whose selection only feeds the filters,
			// FindButton_Click and the price box.
			ElementsLinkBox.Entity = "STOR.CONTRACT_ELEMENTS";
			ElementsLinkBox.FetchAttributes = CONTRACT_ELEMENTS.GetPathsCollection();
			ElementsLinkBox.HiddenFilter = CONTRACT_ELEMENTS.GetCriteria();

			ElementsLinkBox.UseFullTextSearch = StorageClientModule.UseFullTextSearchForPreparat;
			ElementsLinkBox.SetSearchPath(new PathsList(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName)));

			// Both contract boxes bind the same attribute, one on the prefill tab and one on the
			// main tab. They share handlers, so a change in either one refreshes both.
			ContractVCLibLinkBox.SetDataPath(STORAGE_INVOICE.sipSupplierContract);
			Connect(ContractVCLibLinkBox);

			// This combo is connected to the contract box, not to the form. Its path is therefore
			// read from the selected contract, not from the invoice.
			TypeSupContrComboBox.SetDataPath(SUPPLIER_CONTRACT.sichContractType);
			ContractVCLibLinkBox.Connect(TypeSupContrComboBox);

			Contract1VCLibLinkBox.SetDataPath(STORAGE_INVOICE.sipSupplierContract);
			Connect(Contract1VCLibLinkBox);

			// The eight paths fill the eight columns declared in the designer, in the same order.
			// Reordering one list without the other shifts the column captions.
			MarkDocsListView.SetDataPath(new Path(STORAGE_INVOICE.sicMarkMessages));
			PathsList attributesMarkDocsListView = new PathsList();
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.siaCreateDate));
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.siaSendDateTime));
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.sichStatus));
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.sipSchema, BaseObject.SSDisplayName));
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.sichMarkStatus));
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.siaTiketError));
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.sichMessageType));
			attributesMarkDocsListView.Add(new Path(MARK_MESSAGE.siaIdDoc));

			MarkDocsListView.SmallImageList = null;
			MarkDocsListView.Attributes = attributesMarkDocsListView;
			// Rows are ordered on creation date with the OrderBy flag false.
			MarkDocsListView.ListViewItemSorter = new VCLibListViewComparer(new OrderBy(new Path(MARK_MESSAGE.siaCreateDate), false));
			Connect(MarkDocsListView);

			RVListView.SetDataPath(new Path(STORAGE_INVOICE.sicRegistratorMessages));
			// The same local variable is reused for the registrator list: three paths for its
			// three columns.
			attributesMarkDocsListView = new PathsList();
			attributesMarkDocsListView.Add(new Path(REGISTRATOR_MESSAGE.siaCreateDate));
			attributesMarkDocsListView.Add(new Path(REGISTRATOR_MESSAGE.siaSendDateTime));
			attributesMarkDocsListView.Add(new Path(REGISTRATOR_MESSAGE.sichStatus));
			RVListView.SmallImageList = null;
			RVListView.Attributes = attributesMarkDocsListView;
			RVListView.ListViewItemSorter = new VCLibListViewComparer(new OrderBy(new Path(REGISTRATOR_MESSAGE.siaCreateDate), false));
			Connect(RVListView);

			// The delete item is removed from the context menu when the module forbids it.
			// DeleteErrorMessageMenuItem_Click still checks the same flag again.
			if (!MarkClientModule.CanDeleteErrorMessage && MarkContextMenuStrip.Items.Contains(DeleteErrorMessageMenuItem))
			{
				MarkContextMenuStrip.Items.Remove(DeleteErrorMessageMenuItem);
			}
		}

		/// <summary>
		/// Later blocks overwrite enabled flags set by earlier ones. For example, RefusalButton can
		/// be turned off by the invoice type, by the loaded state, by scheme type 1 and by an
		/// unmarked storage, and no later step turns it back on. base.RefreshData runs last, after
		/// all flags are set.
		/// </summary>
		public override void RefreshData()
		{
			// The registrator tab is shown only when the invoice has registrator messages. The
			// Contains checks make repeated refreshes add or remove it at most once.
			if (Invoice.RegistratorMessages.Count > 0)
			{
				if (!MainTabControl.TabPages.Contains(RVTabPage))
				{
					MainTabControl.TabPages.Add(RVTabPage);
				}
			}
			else
			{
				if (MainTabControl.TabPages.Contains(RVTabPage))
				{
					MainTabControl.TabPages.Remove(RVTabPage);
				}
			}
			// Registrator sending is allowed only when the storage has a registrator dictionary
			// and the invoice is not a STORAGE_INVOICE_ADD.
			RVCheckBox.Enabled = Invoice.Storage != null && Invoice.Storage.WriteOffRegistratorsDictionary != null && !(Invoice is STORAGE_INVOICE_ADD);

			// State 1 with a Payment gives the caption that SpendButton_Click matches by opening
			// the payment. State 1 without a Payment offers to undo the posting, and state 0
			// offers to post. Any other state value leaves the caption as it was.
			if (Invoice.State.Value == 1)
			{
				if (Invoice.Payment == null)
				{
					SpendButton.Text = "Отменить проводку";
				}
				else
				{
					SpendButton.Text = "Открыть квитанцию";
				}
				FindButton.Enabled = false;
			}
			else if (Invoice.State.Value == 0)
			{
				SpendButton.Text = "Провести накладную";
				FindButton.Enabled = true;
			}

			// The form is read-only when there is no local storage, when the invoice is posted
			// (state 1) or loaded, or when it is tied to a storage application.
			if (LocalConfiguration.Storage == null || Invoice.State.Value == 1 || Invoice.Loaded.Value || Invoice.StorageApplication != null)
			{
				ForceReadOnly = true;
			}
			else
			{
				ForceReadOnly = false;
			}
			GetNumberButton.Enabled = !ForceReadOnly;

			// The marking and prefill tabs are removed for unmarked storages. Nothing in this form
			// adds them back, so they stay hidden for the life of the form.
			if (Invoice.Storage == null || !Invoice.Storage.Mark.Value)
			{
				MainTabControl.TabPages.Remove(MarkDocTabPage);
				MainTabControl.TabPages.Remove(HelpTabPage);
			}
			// A receipt without a source transfer invoice lets its prefill fields follow the
			// read-only flag. A receipt created from a transfer has its contract and payment type
			// locked instead.
			STORAGE_INVOICE_ADD sia = Invoice as STORAGE_INVOICE_ADD;
			if (sia != null)
			{
				if (sia.InvoiceWriteOffBetweenStorage == null)
				{
					ElementsLinkBox.ForceReadOnly = ForceReadOnly;
					LotNumberNumBox.Enabled = !ForceReadOnly;
					SerialTextBox.Enabled = !ForceReadOnly;
					ExpirationDateVCLibDateBox.Enabled = !ForceReadOnly;
					EAN13TextBox.Enabled = !ForceReadOnly;
				}
				else
				{
					Contract1VCLibLinkBox.ForceReadOnly = true;
					PaymentTypeLinkBox.ForceReadOnly = true;
				}
			}
			// For a loaded invoice, check mode is forced on and locked, so scans can only verify
			// items already present.
			if (Invoice.Loaded.Value)
			{
				CheckBox.Checked = true;
				CheckBox.Enabled = false;
				// For scheme code 431 and for write-off or medical-use invoices, the outgoing,
				// cancel and refusal buttons are switched off here. CancelButton is assigned again
				// a few lines below.
				if ((Invoice.MarkSchemes != null && Invoice.MarkSchemes.Code.Value == 431) || Invoice is INVOICE_WRITE_OFF || Invoice is STORAGE_INVOICE_FOR_MEDICAL_USE)
				{
					MarkButton.Enabled = false;
					CancelButton.Enabled = false;
					RefusalButton.Enabled = false;
				}
			}
			// Refusal is offered only on receipts and between-storage transfers.
			if ((!(Invoice is STORAGE_INVOICE_ADD)) && (!(Invoice is INVOICE_WRITE_OFF_BETWEEN_STORAGE)))
			{
				RefusalButton.Enabled = false;
			}

			MARK_MESSAGE outMessage = Invoice.GetAttribute(STORAGE_INVOICE.sipOutMarkMessage) as MARK_MESSAGE;
			MARK_MESSAGE incMessage = Invoice.GetAttribute(STORAGE_INVOICE.sipIncMarkMessage) as MARK_MESSAGE;

			// Cancel depends on whether an outgoing message exists, and it replaces every earlier
			// setting of CancelButton.
			CancelButton.Enabled = outMessage != null;

			// Scheme type 1 rules out the incoming request and refusal. Type 2 rules out the
			// outgoing send and cancel.
			if (Invoice.MarkSchemes != null)
			{
				if (Invoice.MarkSchemes.SchemaType.Value == 1)
				{
					IncomMarkButton.Enabled = false;
					RefusalButton.Enabled = false;
				}
				if (Invoice.MarkSchemes.SchemaType.Value == 2)
				{
					MarkButton.Enabled = false;
					CancelButton.Enabled = false;
				}
			}
			// Only on the first refresh, write-off and transfer invoices start in add mode, so
			// scans create items instead of searching for them.
			if (firstRefresh)
			{
				if (Invoice is INVOICE_WRITE_OFF_BETWEEN_STORAGE || Invoice is INVOICE_WRITE_OFF)
				{
					AddCheckBox.Checked = true;
				}
			}

			// The caption mirrors MarkButton_Click: with no outgoing message the button sends a
			// document, and with one it asks for that message's status.
			if (outMessage == null)
			{
				MarkButton.Text = "Подписать и отправить в МДЛП";
			}
			else
			{
				MarkButton.Text = "Получить статус документа в МДЛП";
			}
			STORAGE_INVOICE_ADD storageInvoiceAdd = Invoice as STORAGE_INVOICE_ADD;
			// True for a receipt whose source transfer invoice has a scheme of type 1. Such a
			// receipt loses every marking button, exactly like an unmarked storage.
			bool transferWithIncomingSchema = storageInvoiceAdd != null && storageInvoiceAdd.InvoiceWriteOffBetweenStorage != null && storageInvoiceAdd.InvoiceWriteOffBetweenStorage.MarkSchemes != null && storageInvoiceAdd.InvoiceWriteOffBetweenStorage.MarkSchemes.SchemaType.Value == 1;
			if (Invoice.Storage == null || !Invoice.Storage.Mark.Value || transferWithIncomingSchema)
			{
				MarkButton.Enabled = false;
				CancelButton.Enabled = false;
				IncomMarkButton.Enabled = false;
				RefusalButton.Enabled = false;
			}
			// When the module fills serial numbers itself, the manual lot, series, expiry and
			// barcode fields are disabled. This overrides the receipt settings above.
			if (MarkClientModule.IsLoaded() && MarkClientModule.FillSgtins)
			{
				LotNumberNumBox.Enabled = false;
				SerialTextBox.Enabled = false;
				ExpirationDateVCLibDateBox.Enabled = false;
				EAN13TextBox.Enabled = false;
			}

			// The extra panel height scales with the state combo height. With a height of 21 the
			// formulas give 21*3+24=87 for receipts, 21*2+18=60 for transfers and destruction, and
			// 21+12=33 otherwise.
			if (firstRefresh)
			{
				if (Invoice is STORAGE_INVOICE_ADD)
				{
					DopPanel.Size = new Size(DopPanel.Width, (StateComboBoxTbl.Height * 3) + 24);
				}
				else
				{
					if ((Invoice is INVOICE_WRITE_OFF_BETWEEN_STORAGE) || (Invoice is INVOICE_OF_DESTRUCTION))
					{
						DopPanel.Size = new Size(DopPanel.Width, (StateComboBoxTbl.Height * 2) + 18);
					}
					else
					{
						DopPanel.Size = new Size(DopPanel.Width, this.StateComboBoxTbl.Height + 12);
					}
				}
			}
			// The first refresh passes false and relies on the MDLP payment type already fetched
			// through GetRequiredAttributes. Later refreshes refetch that field before showing it.
			FillMdlpPayTypeTextBox(!firstRefresh);
			firstRefresh = false;
			base.RefreshData();
		}

		/// <summary>
		/// Adds every path that RefreshData and the handlers read, so the base load fetches them
		/// together. For example, the storage's IssuePlace is read by GetNumberButton_Click, and
		/// the storage's Mark flag is read by RefreshData. The StepAs paths resolve only when the
		/// invoice is a STORAGE_INVOICE_ADD.
		/// </summary>
		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			PathsCollection attributes = base.GetRequiredAttributes(context);
			attributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sichWriteOffType));
			attributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMark));
			attributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaNumber));
			attributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sipIssuePlace));
			attributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sipWriteOffRegistratorsDictionary));
			attributes.Add(new Path(STORAGE_INVOICE.siaLoaded));
			attributes.Add(new Path(STORAGE_INVOICE.sipStorageApplication));
			attributes.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, BaseObject.SSDisplayName));
			attributes.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.sichMarkType));
			attributes.Add(new Path(STORAGE_INVOICE.sipPaymentType, PAYMENT_TYPE.siaCode));
			attributes.Add(new Path(STORAGE_INVOICE.sipPaymentType, PAYMENT_TYPE.sichMarkType));
			attributes.Add(new Path(STORAGE_INVOICE.sicMarkMessages, MARK_MESSAGE.siaSendDateTime));
			attributes.Add(new Path(STORAGE_INVOICE.sicMarkMessages, MARK_MESSAGE.sichMessageType));
			attributes.Add(new Path(STORAGE_INVOICE.sipIncMarkMessage, MARK_MESSAGE.sichMessageType));
			attributes.Add(new Path(STORAGE_INVOICE.sipIncMarkMessage, MARK_MESSAGE.sichStatus));
			attributes.Add(new Path(STORAGE_INVOICE.sipOutMarkMessage));
			attributes.Add(new Path(STORAGE_INVOICE.siaShipmentDate));
			attributes.Add(new Path(STORAGE_INVOICE.sichState));
			attributes.Add(new Path(STORAGE_INVOICE.siaShipmentDocumentNumber));
			attributes.Add(new Path(STORAGE_INVOICE.sichMdlpPaymentType));
			attributes.Add(new Path(STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.sipMarkSchemes, MARK_SCHEMES.siaName));
			attributes.Add(new Path(STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.sichSchemaType));
			attributes.Add(new Path(STORAGE_INVOICE.silPayment));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.sichSchemaType));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.siaName));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipStorage, STORAGE.siaName));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.siaDate));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipSender, STORAGE.siaName));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipSender, STORAGE.siaMark));
			attributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipSender, STORAGE.siaMarkID));
			return attributes;
		}

		/// <summary>
		/// Validates the form, then forces unsaved changes to be saved. An invoice with a Payment
		/// opens that payment instead of running anything. Otherwise SpendInvoiceProcess runs, and
		/// the resulting state decides the message: 0 afterwards is reported as a cancellation,
		/// with optional deletion. The form closes after any successful run.
		/// </summary>
		private void SpendButton_Click(object sender, EventArgs e)
		{
			if (!IsValid())
			{
				return;
			}
			// Changes are detected on the object graph and through the form's dirty flag.
			// Answering No, or a failed DoSave, leaves the form without running anything.
			if (Invoice.IsModified(true) || _IsDirty)
			{

				DialogResult res = MessageBox.Show(this, "Для проводки накладной необходимо сохранить изменения.\n\rСохранить данные?", "Проведение накладной", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (res == DialogResult.Yes)
				{
					if (!DoSave())
					{
						return;
					}
				}
				else
				{
					return;
				}
			}

			if (Invoice.Payment != null)
			{
				OpenFormProcess.Run(Invoice.Payment.Clone(), true);
				DoRefresh();
				return;
			}
			string value;
			try
			{
				Process process = new Process("SpendInvoiceProcess", Invoice);
				process.NeedReturn = false;
				process.Run();

				// Refreshes before regenerating the preview, so the list is built from the state
				// the process left behind.
				DoRefresh();
				SiPreviewForm.GenerateList();

				value = "Накладная проведена успешно.";
				// The same process both posts and undoes a posting. State 0 after it ran means the
				// posting was undone, and storages with automatic write-off then offer to delete
				// the invoice.
				if (Invoice.State.Value == 0)
				{
					if (LocalConfiguration.Storage != null && LocalConfiguration.Storage.AutomaticWritingOff.Value && MessageBox.Show(this, "Накладная отменена.\n\rУдалить накладную?", "Проведение/отмена накладной", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						Invoice.Delete();
						value = "Накладная удалена.";
					}
					else
					{
						value = "Накладная отменена.";
					}
				}

				MessageBox.Show(value, "Обработка накладной", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				CloseFormProcess.Run(this);
			}
			catch (Exception ex)
			{
				// On failure the form is still refreshed and the preview rebuilt, so it shows
				// whatever the process managed to store before the exception handler reports it.
				DoRefresh();
				SiPreviewForm.GenerateList();
				ExceptionHandler.Catch(ex);
			}
		}

		/// <summary>
		/// A number is produced only when the date, the storage and the storage's issue place are
		/// all set. The value is written to the object, not through the control, so the form is
		/// marked dirty and the text box is refreshed by hand.
		/// </summary>
		private void GetNumberButton_Click(object sender, EventArgs e)
		{
			if (!Invoice.Date.IsNull && Invoice.Storage != null && Invoice.Storage.IssuePlace != null)
			{
				Invoice.Number.Value = GEN_NUMBERS.GetNumberName(Invoice).ToString();
				SetDirty();
				NumberDbcTextBox.RefreshData();
			}
			else
			{
				MessageBox.Show("Не указана дата, склад или место выдачи у склада!", "Присвоение номера накладной", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void PaymentTypeLinkBox_OnSelecting(object sender, EventArgs e)
		{
			// The filter is rebuilt each time the list opens, so it always matches the current
			// preview items.
			PaymentTypeLinkBox.HiddenFilter = GetCriteria();
		}

		/// <summary>
		/// Restricts payment types to the one code shared by the preview items, and codes of 0 are
		/// ignored. For codes {0,3,3}, payType becomes 3 and the filter is code = 3. For {3,5}, the
		/// mismatch resets payType to 0 and the filter becomes code = null. With no items at all,
		/// the criteria stay empty and nothing is restricted.
		/// </summary>
		protected Criteria GetCriteria()
		{
			Criteria criteria = new Criteria();
			if (SiPreviewForm.ItemsIniList.Count > 0)
			{
				int payType = 0;
				foreach (KeyValuePair<Guid, StorageInvoicePreviewForm.InviceItemListItem> item in SiPreviewForm.ItemsIniList)
				{
					if (item.Value.PaymentTypeCode != 0)
					{
						if (payType == 0)
						{
							payType = item.Value.PaymentTypeCode;
						}
						else if (payType != item.Value.PaymentTypeCode)
						{
							payType = 0;
							break;
						}
					}
				}
				if (payType != 0)
				{
					criteria.Add(new Criterion(new Path(PAYMENT_TYPE.siaCode), new ConstOperand(payType)));
				}
				else
				{
					criteria.Add(new Criterion(new Path(PAYMENT_TYPE.siaCode), new ConstOperand(null)));
				}
			}

			return criteria;
		}


		private void ContractVCLibLinkBox_OnSelecting(object sender, EventArgs e)
		{
			CONTRACT_ELEMENTS element = (CONTRACT_ELEMENTS)ElementsLinkBox.SelectedObject;
			// The base filter comes from the contract module. It uses the invoice, its payment
			// type and the goods of the selected contract element, if there is one.
			Criteria criteria = ContractClientModule.GetFilter(UIHelper.GetSchemaComponent(this), Invoice, Invoice.PaymentType, element != null ? element.BillOfGoods : null, null, true);
			// For outgoing invoices, only contracts with a positive remain on this storage are
			// allowed. OwnerQueryLevel = 1 compares the remain's contract with the contract row of
			// the outer query.
			if (!(Invoice is STORAGE_INVOICE_ADD))
			{
				CriterionExists criterionExists = new CriterionExists();
				criterionExists.EntityName = "STOR.REMAINS";

				Criteria conditions = new Criteria();
				conditions.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterThan));
				conditions.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(Invoice.Storage)));
				conditions.Add(new Criterion(new Path(REMAINS.sipSupplierContract), new Path(SUPPLIER_CONTRACT.siaSupplierContractID) { OwnerQueryLevel = 1 }));

				criterionExists.Condition = conditions;

				criteria.Add(criterionExists);
			}
			// Both boxes get the same filter because either one can raise this handler.
			ContractVCLibLinkBox.HiddenFilter = criteria;
			Contract1VCLibLinkBox.HiddenFilter = criteria;
		}

		private void ContractVCLibLinkBox_OnEdited(object sender, EventArgs e)
		{
			// The selected contract element belongs to the previous contract, so it is cleared
			// before both contract boxes are refreshed.
			ElementsLinkBox.SelectedObject = null;
			ElementsLinkBox.Refresh();
			ContractVCLibLinkBox.RefreshData();
			Contract1VCLibLinkBox.RefreshData();
			// Takes the payment type from the contract's annex only when the invoice has none yet.
			// It then updates the MDLP payment type box and marks the form dirty.
			if (Invoice.PaymentType == null && Invoice.SupplierContract != null && Invoice.SupplierContract.SupplierContractAbr != null)
			{
				Invoice.PaymentType = Invoice.SupplierContract.SupplierContractAbr.PaymentType;
				PaymentTypeLinkBox.RefreshData();
				FillMdlpPayTypeTextBox(false);
				SetDirty();
			}
			if (!(Invoice is STORAGE_INVOICE_ADD))
			{
				// SiPreviewForm.CleanInvoice(true) is called for every invoice type except
				// STORAGE_INVOICE_ADD.
				SiPreviewForm.CleanInvoice(true);
			}
		}

		private void ElementsLinkBox_OnSelecting(object sender, EventArgs e)
		{
			// Narrows the module's element filter by the invoice contract id and by the barcode
			// text when these are set. Outgoing invoices also require a remain on this storage
			// with the same goods, contract and annex as the element row, with no amount
			// condition.
			Criteria criteria = ContractClientModule.GetFilterForCE(Invoice, Invoice.Storage);
			if (Invoice.SupplierContract != null)
			{
				criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.siaSupplierContractID), new ConstOperand(Invoice.SupplierContract.SupplierContractID.Value)));
			}
			if (!String.IsNullOrEmpty(EAN13TextBox.Text))
			{
				criteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaEAN), new ConstOperand(EAN13TextBox.Text)));
			}
			if (!(Invoice is STORAGE_INVOICE_ADD))
			{
				CriterionExists criterionExists = new CriterionExists();
				criterionExists.EntityName = "STOR.REMAINS";

				Criteria conditions = new Criteria();
				conditions.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(Invoice.Storage)));
				conditions.Add(new Criterion(new Path(REMAINS.sipBillOfGoods), new Path(CONTRACT_ELEMENTS.sipBillOfGoods) { OwnerQueryLevel = 1 }));
				conditions.Add(new Criterion(new Path(REMAINS.sipSupplierContract), new Path(CONTRACT_ELEMENTS.sipSupplierContract) { OwnerQueryLevel = 1 }));
				conditions.Add(new Criterion(new Path(REMAINS.sipSupplierContractAbr), new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr) { OwnerQueryLevel = 1 }));

				criterionExists.Condition = conditions;
				criteria.Add(criterionExists);
			}
			ElementsLinkBox.HiddenFilter = criteria;
		}

		private void ContractLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the contract selected on the prefill tab. That box shares its attribute with
			// the box on the main tab.
			if (ContractVCLibLinkBox.SelectedObject != null)
			{
				OpenFormProcess.Run(ContractVCLibLinkBox.SelectedObject, true, "Storage");
			}
			else
			{
				MessageBox.Show("Не указан договор!", "Открытие договора!", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Saves the preview first, then parses the code with GetParametrs. Only the keys error,
		/// markCode, sgtin, date, EAN, gtin and proizvodSeria are read from the result. Check mode
		/// requires an existing item and refills it. Add mode refills an existing item or creates
		/// one through AddItem. With neither mode, the matching item is only selected in the
		/// preview.
		/// </summary>
		private void FindButton_Click(object sender, EventArgs e)
		{
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			try
			{
				if (!String.IsNullOrEmpty(MarkTextBox.Text))
				{
					Dictionary<string, string> par = STORAGE_INVOICE.GetParametrs(MarkTextBox.Text, ScannerCheckBox.Checked);
					if (!String.IsNullOrEmpty(par["error"]))
					{
						MessageBox.Show(par["error"], "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					string markCode = par["markCode"];

					// Maps serial number to preview item. Empty serial numbers are skipped, and
					// for a duplicate the first item wins.
					Dictionary<string, StorageInvoicePreviewForm.InviceItemListItem> dic = new Dictionary<string, StorageInvoicePreviewForm.InviceItemListItem>();
					foreach (var itemIni in SiPreviewForm.ItemsIniList)
					{
						StorageInvoicePreviewForm.InviceItemListItem ii = itemIni.Value;
						if (!String.IsNullOrEmpty(ii.Sgtin) && !dic.ContainsKey(ii.Sgtin))
						{
							dic.Add(ii.Sgtin, ii);
						}
					}

					StorageInvoicePreviewForm.InviceItemListItem iiLI;
					if (AddCheckBox.Checked || CheckBox.Checked)
					{
						INVOICE_ITEM iiInI = null;
						bool newItem = true;
						DateTime? expirationDate = null;
						// Lookups and edits work on siClone and its apartment. The resulting item
						// is then saved on its own through SaveProcess.
						STORAGE_INVOICE siClone = (STORAGE_INVOICE)Invoice.Clone();
						// The expiry date is used only when the picker's checkbox is ticked.
						// CleanButton_Click unticks it.
						if (ExpirationDateVCLibDateBox.Checked)
						{
							expirationDate = ExpirationDateVCLibDateBox.Value.Date;
						}
						if (CheckBox.Checked)
						{
							if (dic.TryGetValue(par["sgtin"], out iiLI))
							{
								iiInI = (INVOICE_ITEM)siClone.Apartment.GetInstance(INVOICE_ITEM.EntityName, iiLI.InviceItemId);
								iiInI = FillItem(siClone, iiInI, par, ElementsLinkBox.SelectedObject as CONTRACT_ELEMENTS, this.SerialTextBox.Text, this.PriceTextBox.Text, this.LotNumberNumBox.Text, expirationDate);
							}
							else
							{
								MessageBox.Show("Элемент с указанным кодом не найден!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
						}
						else if (dic.TryGetValue(par["sgtin"], out iiLI))
						{
							iiInI = (INVOICE_ITEM)siClone.Apartment.GetInstance(INVOICE_ITEM.EntityName, iiLI.InviceItemId);
							iiInI = FillItem(siClone, iiInI, par, ElementsLinkBox.SelectedObject as CONTRACT_ELEMENTS, this.SerialTextBox.Text, this.PriceTextBox.Text, this.LotNumberNumBox.Text, expirationDate);
						}
						else
						{
							// The preview item count is passed in so that a new item on a receipt
							// gets the next ordinal number.
							iiInI = AddItem(siClone, par, ElementsLinkBox.SelectedObject as CONTRACT_ELEMENTS, this.SerialTextBox.Text, this.PriceTextBox.Text, this.LotNumberNumBox.Text, expirationDate, this, SiPreviewForm.ItemsIniList.Count);
							if (iiInI == null)
							{
								return;
							}
							// When the module fills serial numbers, only the goods must be set.
							// Otherwise series, expiry date and goods are all required. A failed
							// check returns before the item is saved.
							if (MarkClientModule.IsLoaded() && MarkClientModule.FillSgtins)
							{
								if (iiInI.BillOfGoods == null)
								{
									MessageBox.Show("В элемент накладной не удалось проставить препарат!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}
							}
							else if (!(iiInI.BillOfGoods != null && !iiInI.Series.IsNull && !iiInI.ExpirationDate.IsNull))
							{
								MessageBox.Show("В элемент накладной не удалось проставить серию, срок годности или препарат!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
							// The flag passed to AddNewInviceItemListItem is false for items
							// AddItem created and true for existing items that were refilled.
							newItem = false;
						}

						// FillItem returns null after a bad lot or price, and then nothing is
						// added or saved.
						if (iiInI != null)
						{
							// An item is marked as checked when its serial number appears in the
							// preview's serial list.
							if (SiPreviewForm.SgtinsItemsIniList.ContainsKey(par["sgtin"]))
							{
								iiInI.MarkCheck.Value = true;
							}
							SiPreviewForm.AddNewInviceItemListItem(iiInI, newItem, true, true);
							SaveProcess.Create(iiInI).Run();
						}
						// The counter increases for every add or check scan that gets this far,
						// including scans where FillItem returned null. For example, text "4"
						// becomes "5".
						int count = 0;
						if (int.TryParse(ScanCountTextBox.Text, out count))
						{
							count = count + 1;
							ScanCountTextBox.Text = count.ToString();
						}
					}
					else
					{
						if (dic.TryGetValue(par["sgtin"], out iiLI))
						{
							// Switches the preview to the goods tab and refreshes it before
							// selecting, so the item is visible. Focus goes back to the code box
							// for the next scan.
							if (SiPreviewForm.MainTabControl.SelectedTab != SiPreviewForm.PreparatsTabPage)
							{
								SiPreviewForm.MainTabControl.SelectTab(SiPreviewForm.PreparatsTabPage);
								SiPreviewForm.RefreshData();
							}
							SiPreviewForm.SelectII(iiLI);
							MarkTextBox.Focus();
						}
						else
						{
							MessageBox.Show("Элемент с указанным кодом не найден!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Information);
							return;
						}
					}
				}
				else
				{
					MessageBox.Show("Поле, код маркировки, не заполнено!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch
			{
				MarkTextBox.Clear();
				throw;
			}
		}

		/// <summary>
		/// Static and given the form, so it works on any invoice copy. It runs only when the state
		/// is 0 and the storage is set, and it shows a message and returns null otherwise. Receipts
		/// create a child item from the code itself. Other invoices take the item from a matching
		/// remain. Both paths then set the scan flag, ordinal number and barcode.
		/// </summary>
		public static INVOICE_ITEM AddItem(STORAGE_INVOICE si, Dictionary<string, string> parametrs,
			CONTRACT_ELEMENTS ce, string serial, string price, string lot, DateTime? expirationDate,
			STORDataForm form, int count)
		{
			INVOICE_ITEM ii = null;
			if (si.State.Value == 0)
			{
				if (si.Storage != null)
				{
					if (si is STORAGE_INVOICE_ADD)
					{
						ii = (INVOICE_ITEM)si.InvoiceItems.AddNewChild();
						ii.GTINSerialNumber.Value = parametrs["sgtin"];

						string date = parametrs["date"];
						if (!String.IsNullOrEmpty(date))
						{
							// The date is read as two digits each for year after 2000, month and
							// day, and a day of 00 becomes 1. For example, "250731" gives
							// 2025-07-31 and "250700" gives 2025-07-01. Non-digits or fewer than
							// six characters throw.
							ii.ExpirationDate.Value = new DateTime(2000 + Int32.Parse(date.Substring(0, 2)), Int32.Parse(date.Substring(2, 2)), Int32.Parse(date.Substring(4, 2)) == 0 ? 1 : Int32.Parse(date.Substring(4, 2)));
						}
						// Four preview items give ordinal 5.
						ii.OrdinalNumber.Value = count + 1;
						FillItem(si, ii, parametrs, ce, serial, price, lot, expirationDate);
						if (si.MarkSchemes == null && !ii.GTINSerialNumber.IsEmpty)
						{
							// Only when the invoice has no scheme and the item got a serial
							// number. The scheme is then fetched and the form refreshed, so
							// RefreshData recomputes the buttons for it.
							si.MarkSchemes = (MARK_SCHEMES)si.Apartment.GetInstance(MARK_SCHEMES.EntityName, 416);
							// si is a copy of the form's invoice: the form's own, the one saved, takes it too.
							((STORAGE_INVOICE)form.DataObjectAtPath).MarkSchemes = (MARK_SCHEMES)form.DataObjectAtPath.Apartment.GetInstance(MARK_SCHEMES.EntityName, 416);
							si.FetchAttributes = new PathsCollection(new Path(STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.siaName));
							si.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.sichSchemaType));
							si.Fetch();
							form.RefreshData();
						}
					}
					else
					{
						// The remain must be on this storage, have a positive amount and carry
						// exactly the scanned serial number. Payment type, contract, element
						// contract and annex, series, price, expiry and lot are added only when
						// given. Bad price or lot text makes Parse throw.
						Criteria cr = new Criteria();
						cr.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(si.Storage)));
						cr.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterThan));
						cr.Add(new Criterion(new Path(REMAINS.siaGTINSerialNumber), new ConstOperand(parametrs["sgtin"])));

						if (si.PaymentType != null)
						{
							cr.Add(new Criterion(new Path(REMAINS.sipPaymentType), new BaseObjectOperand(si.PaymentType)));
						}

						if (si.SupplierContract != null)
						{
							cr.Add(new Criterion(new Path(REMAINS.sipSupplierContract), new BaseObjectOperand(si.SupplierContract)));
						}

						if (ce != null)
						{
							// This adds a second condition on the same contract path, so the
							// invoice contract and the element contract must both match.
							cr.Add(new Criterion(new Path(REMAINS.sipSupplierContract), new BaseObjectOperand(ce.SupplierContract)));

							if (ce.SupplierContractAbr != null)
							{
								cr.Add(new Criterion(new Path(REMAINS.sipSupplierContractAbr), new BaseObjectOperand(ce.SupplierContractAbr)));
							}
						}

						if (!String.IsNullOrEmpty(serial))
						{
							cr.Add(new Criterion(new Path(REMAINS.siaSeries), new ConstOperand(serial)));
						}

						if (!String.IsNullOrEmpty(price))
						{
							cr.Add(new Criterion(new Path(REMAINS.siaPrice), new ConstOperand(Decimal.Parse(price))));
						}

						if (expirationDate.HasValue)
						{
							cr.Add(new Criterion(new Path(REMAINS.siaExpirationDate), new ConstOperand(expirationDate.Value)));
						}

						if (!String.IsNullOrEmpty(lot))
						{
							cr.Add(new Criterion(new Path(REMAINS.siaLotNumber), new ConstOperand(Int32.Parse(lot))));
						}

						Query q = new Query(REMAINS.EntityName, cr);

						PathsCollection remainAttributes = new PathsCollection();
						remainAttributes.Add(new Path(REMAINS.siaLotNumber));
						remainAttributes.Add(new Path(REMAINS.siaSeries));
						remainAttributes.GetCollection(REMAINS.sipBillOfGoods).Add(BILL_OF_GOODS.GetPathsCollection());
						remainAttributes.Add(new Path(REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
						remainAttributes.Add(new Path(REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
						remainAttributes.Add(new Path(REMAINS.siaPackageCoefficientType));
						remainAttributes.Add(new Path(REMAINS.siaPackageCoefficient));
						remainAttributes.Add(new Path(REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode));
						remainAttributes.Add(new Path(REMAINS.siaComment));
						remainAttributes.Add(new Path(REMAINS.siaExpirationDate));
						remainAttributes.Add(new Path(REMAINS.siaGTINSerialNumber));
						remainAttributes.Add(new Path(REMAINS.siaPrice));
						remainAttributes.Add(new Path(REMAINS.sipSupplierContract));
						remainAttributes.Add(new Path(REMAINS.siaAmount));
						remainAttributes.Add(new Path(REMAINS.sichVAT));
						remainAttributes.Add(new Path(REMAINS.siaQuantityInPackage));
						remainAttributes.Add(new Path(REMAINS.siaProducerPrice));
						remainAttributes.Add(new Path(REMAINS.siaConversionId));
						remainAttributes.Add(new Path(REMAINS.sipStorageInvoiceAdd, BaseObject.SSDisplayName));
						remainAttributes.Add(new Path(REMAINS.sipPackageType, PACKAGE_TYPE.siaName));
						remainAttributes.Add(new Path(REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
						// Fetches RestOnDay with the invoice date as its parameter.
						remainAttributes.Add(new Path(Step.CurrentObject, new StepString("RestOnDay", new LexemList(new ConstOperand(si.Date.Value)))));

						q.ReturnAttributes = remainAttributes;
						QueryResult gResult = q.Run();

						REMAINS remain = null;
						// Exactly one remain is used directly. Several open a single-choice list
						// with the same filter, and the first selected row is taken. No remains
						// leave it null, which leads to the error below.
						if (gResult.Count == 1)
						{
							remain = (REMAINS)gResult[0];
						}
						else if (gResult.Count > 1)
						{
							StandardListFormParameters par = new StandardListFormParameters();
							par.Caption = "Остатки";
							par.Entity = REMAINS.EntityName;
							par.StyleType = "COLOR_TYPE";
							par.FetchAttributes = remainAttributes;
							if (!si.Date.IsNull)
							{
								LexemList parameters = new LexemList();
								parameters.Add(new ConstOperand(si.Date.Value));
								par.FetchAttributes.Add(new Path(new StepString("RestOnDay", parameters)));
							}
							par.HiddenFilterLexem = cr;
							par.SaveListState = false;
							par.MultiSelect = false;
							Object obj = OpenListProcess.Run(par, true);
							if (obj != null)
							{
								if (obj is QueryResult)
								{
									QueryResult result = (QueryResult)obj;
									foreach (BaseObject o in result)
									{
										remain = (REMAINS)o;
										break;
									}
								}
								else
								{
									remain = (REMAINS)obj;
								}
							}
						}

						if (remain != null)
						{
							// Quantity is 1. The package type comes from the remain's unit-price
							// link, and FillInvoisItem copies the remain before the totals are
							// recalculated.
							ii = (INVOICE_ITEM)si.Apartment.GetInstance(INVOICE_ITEM.EntityName, true);
							ii.Amount.Value = Decimal.One;
							REMAINS_LINK_PACKAGE_TYPE lnkUnitPrice = remain.GetAttribute(new Path(REMAINS.sipcUnitPrice)) as REMAINS_LINK_PACKAGE_TYPE;
							if (lnkUnitPrice != null)
							{
								ii.PackageType = lnkUnitPrice.PackageType;
							}
							INVOICE_ITEM.FillInvoisItem(ii, remain);
							ii.RecalculateItem();
							ii.OrdinalNumber.Value = count + 1;
						}
					}
					if (ii != null)
					{
						ii.ScanerCheck.Value = true;

						STORAGE_INVOICE_ADD newSAi = si as STORAGE_INVOICE_ADD;
						if (newSAi != null)
						{
							ii.StorageInvoiceAdd = newSAi;
						}
						// Takes the first item's ordinal after sorting by ordinal with the flag
						// true. It is applied only when neither branch above has set an ordinal.
						Int32 maxOrdinalNuber = 0;
						if (si.InvoiceItems.Count > 0)
						{
							si.InvoiceItems.Sort(new LexemList(INVOICE_ITEM.siaOrdinalNumber), new bool[] { true });
							INVOICE_ITEM maxIi = (INVOICE_ITEM)si.InvoiceItems[0];
							if (!maxIi.OrdinalNumber.IsNull)
							{
								maxOrdinalNuber = maxIi.OrdinalNumber.Value;
							}
						}
						if (ii.OrdinalNumber.IsNull)
						{
							ii.OrdinalNumber.Value = maxOrdinalNuber + 1;
						}

						// The full parsed code is stored, not only the serial number.
						ii.Barcode.Value = parametrs["markCode"];

						si.InvoiceItems.Add(ii);
					}
					else
					{
						MessageBox.Show("Не найден остаток на складе!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					MessageBox.Show("Не установлен склад!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				MessageBox.Show("Накладная проведена! Добавление элементов запрещено!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return ii;
		}

		/// <summary>
		/// Fetches all paths read below. If the item already carries the scan flag, nothing is
		/// changed and it is returned as is. Loaded invoices skip the filling and only get an
		/// ordinal, the barcode and the flag. Otherwise, empty fields are filled from the typed
		/// values, the parsed code and a contract element. It returns null on an unparseable lot or
		/// price.
		/// </summary>
		public static INVOICE_ITEM FillItem(STORAGE_INVOICE si, INVOICE_ITEM ii, Dictionary<string, string> parametrs, CONTRACT_ELEMENTS ce, string serial, string price, string lot, DateTime? expirationDate)
		{
			ii.FetchAttributes = new PathsCollection();
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaScanerCheck));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaAmount));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaLotNumber));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaSeries));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaPrice));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaExpirationDate));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipBillOfGoods, BILL_OF_GOODS.siaEAN));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipBillOfGoods, BILL_OF_GOODS.siaGtin));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sichVAT));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipSupplierContract));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaOrdinalNumber));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.siaBarcode));

			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipTotalPackageType));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipPackageType));
			ii.FetchAttributes.Add(new Path(ELEMENT.siaGTINSerialNumber));
			ii.FetchAttributes.Add(new Path(ELEMENT.siaTotalApplicationCount));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.siaOrdinalNumber));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.siaOrdinalNumber));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.sipPackageType));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType));
			ii.FetchAttributes.Add(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff));

			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcWriteOff, PRODUCT_FORM.sipPackageType));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcUnitPrice, PRODUCT_FORM.siaOrdinalNumber));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcWriteOff, PRODUCT_FORM.siaOrdinalNumber));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, PRODUCT_FORM.sipPackageType));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.siaPackageCoefficient));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.siaPackageCoefficientType));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, PRODUCT_FORM.siaWriteOff));
			ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
			ii.Fetch();

			if (!ii.ScanerCheck.Value)
			{
				if (!si.Loaded.Value)
				{
					// An empty or zero amount becomes 1 before the totals are recalculated.
					if (ii.Amount.IsNull || ii.Amount.Value == decimal.Zero)
					{
						ii.Amount.Value = Decimal.One;
					}
					ii.RecalculateItem();
					// A lot is taken from the text only when the item has none or 0. Text like
					// "12a" shows an error and returns null, and the amount change above is kept.
					if (ii.LotNumber.IsNull || ii.LotNumber.Value == 0)
					{
						if (!String.IsNullOrEmpty(lot))
						{
							Int32 lotTry;
							if (int.TryParse(lot, out lotTry))
							{
								ii.LotNumber.Value = lotTry;
							}
							else
							{
								MessageBox.Show("Не верно указана партия!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Information);
								return null;
							}
						}
					}
					// Series order: the value parsed from the code wins, and the typed serial is
					// used only if that is empty too.
					if (String.IsNullOrEmpty(ii.Series.Value) && !String.IsNullOrEmpty(parametrs["proizvodSeria"]))
					{
						ii.Series.Value = parametrs["proizvodSeria"];
					}
					if (String.IsNullOrEmpty(ii.Series.Value) && !String.IsNullOrEmpty(serial))
					{
						ii.Series.Value = serial;
					}
					if (ii.Price.IsNull || ii.Price.Value == Decimal.Zero)
					{
						if (!String.IsNullOrEmpty(price))
						{
							decimal priceDecimal = 0;
							if (Decimal.TryParse(price, out priceDecimal))
							{
								ii.Price.Value = priceDecimal;
							}
							else
							{
								MessageBox.Show("Не верно указана цена!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Information);
								return null;
							}
						}
					}
					if (ii.ExpirationDate.IsNull && expirationDate.HasValue)
					{
						ii.ExpirationDate.Value = expirationDate.Value;
					}
					// Goods are resolved only for items without them. The contract and annex are
					// first copied into the item's apartment.
					if (ii.BillOfGoods == null)
					{
						if (si.SupplierContract != null)
						{
							ii.SupplierContract = si.SupplierContract.GetTheSame<SUPPLIER_CONTRACT>(SUPPLIER_CONTRACT.GetPathsCollection(), ii.Apartment);

							if (si.SupplierContract.SupplierContractAbr != null)
							{
								ii.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)ii.Apartment.GetInstance(SUPPLIER_CONTRACT_ABR._Entity, si.SupplierContract.SupplierContractAbr.Abr.Value);
							}
						}

						if (ce != null)
						{
							INVOICE_ITEM.FillItemFromContractElement(ii, ce);
						}
						else
						{
							// Without a chosen element, the contract's elements are scanned for a
							// match on EAN or GTIN. The price must be empty or equal. VAT must
							// match for stored or mark-checked items, but not for new unchecked
							// ones. A second match resets ce to null and stops the scan with a
							// count of 2.
							Int32 coincCount = 0;
							if (si.SupplierContract != null)
							{
								foreach (CONTRACT_ELEMENTS celm in ii.SupplierContract.ContractElementss)
								{
									if (ii.Price.IsNull || ii.Price.Value == celm.Price.Value)
									{
										if (((ii.IsNew == false || (ii.MarkCheck.IsNull == false && ii.MarkCheck.Value == true)) && ii.VAT.Value == celm.VAT.Value)
											|| (ii.IsNew && (ii.MarkCheck.IsNull || ii.MarkCheck.Value == false)))
										{
											if ((celm.BillOfGoods.EAN.IsNull == false && parametrs["EAN"] == celm.BillOfGoods.EAN.Value) || (celm.BillOfGoods.Gtin.IsNull == false && parametrs["gtin"] == celm.BillOfGoods.Gtin.Value))
											{
												ce = celm;
												coincCount = coincCount + 1;
												if (coincCount > 1)
												{
													ce = null;
													break;
												}
											}
										}
									}
								}
							}

							// One match fills the item directly. Two or more open a list filtered
							// the same way, where an empty EAN or GTIN also qualifies. No match
							// leaves the goods empty.
							if (coincCount == 1 && ce != null)
							{
								INVOICE_ITEM.FillItemFromContractElement(ii, ce);
							}
							else if (coincCount > 1)
							{
								StandardListFormParameters par = new StandardListFormParameters();
								par.Caption = "Элемент договора";
								par.Entity = CONTRACT_ELEMENTS._Entity;
								par.StyleType = "COLOR_TYPE";
								par.FetchAttributes = CONTRACT_ELEMENTS.GetPathsCollection();
								Criteria cr = CONTRACT_ELEMENTS.GetCriteria();
								cr.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract), new BaseObjectOperand(ii.SupplierContract)));
								// Price is filtered for stored or mark-checked items. VAT is
								// filtered for stored items only.
								if (ii.IsNew == false || (ii.MarkCheck.IsNull == false && ii.MarkCheck.Value == true))
								{
									cr.Add(new Criterion(new Path(CONTRACT_ELEMENTS.siaPrice), new ConstOperand(ii.Price.Value)));
								}
								if (ii.IsNew == false)
								{
									cr.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sichVAT), new ConstOperand(ii.VAT.Value)));
								}
								Criteria eanCriteria = new Criteria(ConditionType.Or);
								eanCriteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaEAN), new ConstOperand(null)));
								eanCriteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaEAN), new ConstOperand(parametrs["EAN"])));
								cr.Add(eanCriteria);

								Criteria gtinCriteria = new Criteria(ConditionType.Or);
								gtinCriteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaGtin), new ConstOperand(null)));
								gtinCriteria.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaGtin), new ConstOperand(parametrs["gtin"])));
								cr.Add(gtinCriteria);

								par.HiddenFilterLexem = cr;
								par.SaveListState = false;
								par.MultiSelect = false;
								Object obj = OpenListProcess.Run(par, true);
								if (obj != null)
								{
									if (obj is QueryResult)
									{
										QueryResult result = (QueryResult)obj;
										foreach (BaseObject o in result)
										{
											ce = (CONTRACT_ELEMENTS)o;
											break;
										}
									}
									else
									{
										ce = (CONTRACT_ELEMENTS)obj;
									}
								}
								if (ce != null)
								{
									INVOICE_ITEM.FillItemFromContractElement(ii, ce);
								}
							}
						}
					}
				}
				// Asks for the highest stored ordinal on this invoice. A maximum of 7 gives 8. No
				// rows, or a value that is not an Int32, gives 1.
				if (ii.OrdinalNumber.IsNull)
				{
					QueryValue q = new QueryValue();
					q.EntityName = INVOICE_ITEM.EntityName;
					q.Value = new Maximum(INVOICE_ITEM.siaOrdinalNumber);
					Criteria cr = new Criteria();
					cr.Add(new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(si)));
					q.Condition = cr;
					QueryValueResult res = q.Run();
					if (res.Count == 1 && res[0][0] is Int32)
					{
						Int32 maxOrdinalNumber = (Int32)res[0][0];
						ii.OrdinalNumber.Value = maxOrdinalNumber + 1;
					}
					else
					{
						ii.OrdinalNumber.Value = 1;
					}
				}
				ii.Barcode.Value = parametrs["markCode"];
				// Setting the flag makes any later FillItem call on this item return it unchanged.
				ii.ScanerCheck.Value = true;
			}
			return ii;
		}

		/// <summary>
		/// In scanner mode each keystroke restarts the 500 ms timer. Scanner input arriving fast
		/// therefore triggers a single search once it pauses.
		/// </summary>
		private void MarkTextBox_TextChanged(object sender, EventArgs e)
		{
			if (ScannerCheckBox.Checked)
			{
				BarCodeTimer.Stop();
				BarCodeTimer.Start();
			}
		}

		/// <summary>
		/// Stops first so the timer does not repeat. Clearing the box raises TextChanged and starts
		/// the timer again, but that tick finds empty text and just stops.
		/// </summary>
		private void BarCodeTimer_Tick(object sender, EventArgs e)
		{
			BarCodeTimer.Stop();
			if (!String.IsNullOrEmpty(MarkTextBox.Text))
			{
				FindButton_Click(this, new EventArgs());
				MarkTextBox.Clear();
			}

		}

		/// <summary>
		/// Saves, then fetches the consumer data and the scheme. With RV ticked and a write-off,
		/// transfer or medical-use invoice, it creates a registrator document and stops. Otherwise
		/// an existing outgoing message gets a status request, and without one a document is sent
		/// under the resolved scheme code.
		/// </summary>
		private void MarkButton_Click(object sender, EventArgs e)
		{
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			try
			{
				Invoice.FetchAttributes = new PathsCollection();
				Invoice.FetchAttributes.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer));
				Invoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sicConsumers, CONSUMER.sipConsumer));
				Invoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sicConsumers, CONSUMER.sichWriteOffType));
				Invoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipMarkSchemes));
				Invoice.Fetch();

				if (Invoice.MarkSchemes == null)
				{
					MessageBox.Show("Не указана схема!", "Отправка документа в МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				CONSUMER storageConsumer = null;
				INVOICE_WRITE_OFF_BETWEEN_STORAGE noStorageInvoice = Invoice as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
				// Finds the storage's consumer entry for the invoice's consumer. Its write-off
				// type is needed for transfers.
				if (noStorageInvoice != null && noStorageInvoice.Consumer != null)
				{
					foreach (CONSUMER item in noStorageInvoice.Storage.Consumers)
					{
						if (BaseObject.Equals(noStorageInvoice.Consumer, item.Consumer))
						{
							storageConsumer = item;
							break;
						}
					}
				}
				if (RVCheckBox.Checked)
				{
					if (Invoice is INVOICE_WRITE_OFF_BETWEEN_STORAGE || Invoice is INVOICE_WRITE_OFF || Invoice is STORAGE_INVOICE_FOR_MEDICAL_USE)
					{
						if (Invoice is INVOICE_WRITE_OFF_BETWEEN_STORAGE)
						{
							if(storageConsumer == null || storageConsumer.WriteOffType.Value == 0)
							{
								MessageBox.Show("В настройках у получателя неправильно указан тип интеграции при списании!", "Отправка документа в РВ", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
						}
						// Registrator documents need the storage write-off type 2 and, for
						// transfers, a consumer entry with a non-zero type.
						if (Invoice.Storage.WriteOffType.Value != 2)
						{
							MessageBox.Show("В настройках склада не правильно указан тип интеграции при списании!", "Отправка документа в РВ", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
						Process process = new Process("CreateDocumentForRVProcess", Invoice);
						process.SetParameterValue("User", LocalConfiguration.CurrentUser.UserID.Value.ToString());
						process.SetParameterValue("Type", "STORAGE_INVOICE");
						process.Run();
						MessageBox.Show("Сообщение в РВ создано!", "Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
				}

				MARK_MESSAGE m = Invoice.GetAttribute(STORAGE_INVOICE.sipOutMarkMessage) as MARK_MESSAGE;
				if (m != null)
				{
					Process process = new Process("GetStatusDocument", m);
					process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
					process.Run();
				}
				else
				{
					Int32 guidSchema = 0;
					// Codes 601, 602 and 612 send the parent scheme's code, and any other code is
					// sent as is. For example, 602 with no parent scheme stays 0 and is reported
					// as an error.
					switch (Invoice.MarkSchemes.Code.Value)
					{
						case 601:
						case 602:
						case 612:
							if (Invoice.MarkSchemes.MarkSchemes != null)
							{
								guidSchema = Invoice.MarkSchemes.MarkSchemes.Code.Value;
							}
							break;
						default:
							guidSchema = Invoice.MarkSchemes.Code.Value;
							break;
					}
					if (guidSchema == 0)
					{
						MessageBox.Show("Не удалось определить схему движения товара!", "Отправка документа в МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					Process process = new Process("SendAndCreateDocumentToMark", Invoice);
					process.SetParameterValue("Storage", Invoice.Storage);
					process.SetParameterValue("Schema", guidSchema);
					process.Run();
					DoRefresh();
				}
			}
			catch (Exception ex)
			{
				RefreshData();
				SiPreviewForm.GenerateList();
				ExceptionHandler.Catch(ex);
			}
		}

		/// <summary>
		/// Saves, then finds a message for this invoice. It uses the invoice's incoming message or
		/// the markMessage field, otherwise an unlinked stored message, and as a last step the
		/// documents dialog. Depending on how it was found, the user is offered to match its data
		/// against the items or to open it.
		/// </summary>
		private void IncomMarkButton_Click(object sender, EventArgs e)
		{
			try
			{
				if (!SiPreviewForm.SaveInvoice())
				{
					return;
				}
				Invoice.FetchAttributes = new PathsCollection(new Path(STORAGE_INVOICE.sipIncMarkMessage));
				Invoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sipMarkSchemes));
				Invoice.Fetch();
				if (Invoice.MarkSchemes == null)
				{
					MessageBox.Show("Не установлена схема, проверьте настройки склада!", "Запрос документов из МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				MARK_MESSAGE mm = null;
				MARK_MESSAGE incMessage = Invoice.GetAttribute(STORAGE_INVOICE.sipIncMarkMessage) as MARK_MESSAGE;
				mm = incMessage != null ? incMessage : markMessage;
				MARK_SCHEMES ms = null;
				// Codes 415 and 416 resolve to the parent scheme, while 431, 601 and 602 use the
				// scheme itself. Any other code leaves ms null and aborts.
				switch (Invoice.MarkSchemes.Code.Value)
				{
					case 415:
					case 416:
						if (Invoice.MarkSchemes.MarkSchemes != null)
						{
							ms = Invoice.MarkSchemes.MarkSchemes;
						}
						break;
					case 431:
					case 601:
					case 602:
						ms = Invoice.MarkSchemes;
						break;
					default:
						break;
				}
				if (ms == null)
				{
					MessageBox.Show("Не удалось определить схему движения товара!", "Получение документа из МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				Boolean isCreated = false;
				if (mm == null)
				{
					Boolean isSearched = false;
					Query q = new Query();
					// Two rows are enough to tell a single hit from several.
					q.Top = 2;
					q.EntityName = MARK_MESSAGE.EntityName;
					Criteria cr = new Criteria();
					// Only messages not yet tied to an object, with status 4 or 1, mark status 4
					// and the resolved scheme, narrowed further by FillCriteriaForSI.
					cr.Add(new Criterion(new Path(MARK_MESSAGE.siaObjId), new ConstOperand(null)));

					Criteria conditionType = new Criteria(ConditionType.Or);
					conditionType.Add(new Criterion(new Path(MARK_MESSAGE.sichStatus), new ChoiceOperand(4, MARK_MESSAGE.EntityName, "Status")));
					conditionType.Add(new Criterion(new Path(MARK_MESSAGE.sichStatus), new ChoiceOperand(1, MARK_MESSAGE.EntityName, "Status")));
					cr.Add(conditionType);

					cr.Add(new Criterion(new Path(MARK_MESSAGE.sichMarkStatus), new ChoiceOperand(4, MARK_MESSAGE.EntityName, "MarkStatus")));
					cr.Add(new Criterion(new Path(MARK_MESSAGE.sipSchema), new BaseObjectOperand(ms)));

					STORAGE_INVOICE.FillCriteriaForSI(cr, Invoice, ms.Code.Value);

					q.Condition = cr;
					PathsCollection attributes = new PathsCollection();
					attributes.Add(new Path(MARK_MESSAGE.siaMessage));
					q.ReturnAttributes = attributes;
					QueryResult lmm = q.Run();
					if (lmm.Count == 1)
					{
						mm = (MARK_MESSAGE)lmm[0];
						isSearched = true;
					}
					else if (lmm.Count > 1)
					{
						StandardListFormParameters par = new StandardListFormParameters();
						par.Caption = "Сообщения в МДЛП";
						par.Entity = MARK_MESSAGE.EntityName;
						par.FetchAttributes = attributes;
						par.HiddenFilterLexem = cr;
						par.SaveListState = false;
						par.MultiSelect = false;
						Object obj = OpenListProcess.Run(par, true);
						if (obj != null)
						{
							if (obj is QueryResult)
							{
								QueryResult result = (QueryResult)obj;
								foreach (BaseObject o in result)
								{
									mm = (MARK_MESSAGE)o;
									isSearched = true;
									break;
								}
							}
							else
							{
								mm = (MARK_MESSAGE)obj;
								isSearched = true;
							}
						}
					}
					// A found message is tied to this invoice by its id and saved straight away.
					if (isSearched)
					{
						isCreated = true;
						mm.ObjId.Value = Invoice.InvoiceID.Value;
						mm.Save();
						DoRefresh();
					}
				}

				if (mm == null)
				{
					// The dialog gets the scheme and the invoice id. Receipts also pass the source
					// transfer's storage, date and number, or else the sender and shipment data
					// where set. Code 431 adds request type 1.
					Dictionary<String, Object> pars = new Dictionary<String, Object>();
					pars.Add("schema", ms);
					pars.Add("objId", Invoice.InvoiceID.Value);
					STORAGE_INVOICE_ADD sai = Invoice as STORAGE_INVOICE_ADD;
					if (sai != null)
					{
						if (ms.Code.Value == 431)
						{
							pars.Add("requestType", 1);
						}
						if (sai.InvoiceWriteOffBetweenStorage != null)
						{
							pars.Add("storage", sai.InvoiceWriteOffBetweenStorage.Storage);
							pars.Add("date", sai.InvoiceWriteOffBetweenStorage.Date.Value);
							pars.Add("number", sai.InvoiceWriteOffBetweenStorage.Number.Value);
						}
						else
						{
							if (sai.Sender != null)
							{
								pars.Add("storage", sai.Sender);
							}
							if (!sai.ShipmentDate.IsNull)
							{
								pars.Add("date", sai.ShipmentDate.Value);
							}
							if (!sai.ShipmentDocumentNumber.IsNull)
							{
								pars.Add("number", sai.ShipmentDocumentNumber.Value);
							}
						}
					}
					Process process1 = OpenFormProcess.Create(new DocumentsForm(pars) { SchemaComponent = UIHelper.GetSchemaComponent(this) });
					MARK_MESSAGE m = process1.Run()[process1] as MARK_MESSAGE;
					if (m != null)
					{
						mm = m;
						isCreated = true;
					}
				}
				if (mm != null)
				{
					// Keeps the message so Save ties it to the invoice again.
					markMessage = mm;
					// For a message that was already linked, matching is offered only when the
					// first preview item is not mark-checked. An empty preview falls through to
					// the open prompt.
					if (!isCreated)
					{
						if (SiPreviewForm.ItemsIniList.Count > 0)
						{
							foreach (var itemIni in SiPreviewForm.ItemsIniList)
							{
								isCreated = !itemIni.Value.MarkCheck;
								break;
							}
						}
					}

					if (isCreated)
					{
						if (MessageBox.Show(this, "Документ уже был получен! Сопоставить данные?", "Получение документа из МДЛП", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							mm.FetchAttributes = new PathsCollection(MARK_MESSAGE.siaMessage);
							mm.Fetch();
							// The message body is fetched and turned into documents, which
							// MarkCheck compares with the invoice.
							MarkCheck(MARK_MESSAGE.CreateDocumentsFromMark(mm.Message.Value));
						}
					}
					else
					{
						if (MessageBox.Show(this, "Документ уже был получен! Открыть его?", "Получение документа из МДЛП", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							OpenFormProcess.Run(new XmlViewForm(mm, Language.Russian) { SchemaComponent = UIHelper.GetSchemaComponent(this) });
						}
					}
				}
				else
				{
					MessageBox.Show("Документ не найден!", "Загрузка документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				RefreshData();
				SiPreviewForm.GenerateList();
				ExceptionHandler.Catch(ex);
			}
		}

		/// <summary>
		/// Saves, asks for a reason, and sends a refusal. The process is created before the dialog
		/// but runs only after the reason is given and the scheme code is in the refusal list.
		/// Closing the dialog runs nothing.
		/// </summary>
		private void RefusalButton_Click(object sender, EventArgs e)
		{

			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			try
			{
				Process process = new Process("SendAndCreateDocumentToMark", Invoice);
				process.SetParameterValue("Storage", Invoice.Storage);
				DeleteReasonForm dr = new DeleteReasonForm();
				if (dr.ShowDialog() == DialogResult.OK)
				{
					process.SetParameterValue("userText", dr.ReasonTextBox.Text);
				}
				else
				{
					return;
				}
				if (Invoice.MarkSchemes != null)
				{
					Int32 guidSchema = 0;
					// Every listed code sends schema 252. Any other code, or a missing scheme,
					// shows a warning instead.
					switch (Invoice.MarkSchemes.Code.Value)
					{
						case 254:
						case 314:
						case 315:
						case 331:
						case 332:
						case 336:
						case 337:
						case 351:
						case 361:
						case 362:
						case 381:
						case 415:
						case 416:
						case 417:
						case 471:
						case 472:
						case 473:
						case 481:
							guidSchema = 252;
							break;
						default:
							MessageBox.Show("На указанные документ нельзя создать отказ!", "Отказ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
					}
					process.SetParameterValue("Schema", guidSchema);
				}
				else
				{
					MessageBox.Show("Не установлена схема, проверьте настройки склада!", "Запрос документов из МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				process.Run();
				DoRefresh();
			}
			catch (Exception ex)
			{
				RefreshData();
				SiPreviewForm.GenerateList();
				ExceptionHandler.Catch(ex);
			}
		}

		/// <summary>
		/// Same flow as refusal, but the scheme code picks the cancelling schema. For example, 416
		/// sends 251 and 431 sends 250. Unlisted codes cannot be cancelled.
		/// </summary>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			try
			{
				Process process = new Process("SendAndCreateDocumentToMark", Invoice);
				process.SetParameterValue("Storage", Invoice.Storage);
				DeleteReasonForm dr = new DeleteReasonForm();
				if (dr.ShowDialog() == DialogResult.OK)
				{
					process.SetParameterValue("userText", dr.ReasonTextBox.Text);
				}
				else
				{
					return;
				}
				if (Invoice.MarkSchemes != null)
				{
					Int32 guidSchema = 0;
					switch (Invoice.MarkSchemes.Code.Value)
					{
						case 300:
						case 313:
						case 541:
						case 812:
							guidSchema = 250;
							break;

						case 254:
						case 314:
						case 315:
						case 331:
						case 332:
						case 336:
						case 337:
						case 351:
						case 361:
						case 362:
						case 381:
						case 415:
						case 416:
						case 417:
						case 471:
						case 472:
						case 473:
						case 481:
							guidSchema = 251;
							break;

						case 333:
						case 334:
						case 335:
						case 341:
						case 342:
						case 360:
						case 363:
						case 431:
						case 470:
							guidSchema = 250;
							break;
						default:
							MessageBox.Show("Данный документ нельзя отменить!", "Отмена", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
					}
					process.SetParameterValue("Schema", guidSchema);
				}
				else
				{
					MessageBox.Show("Не установлена схема, проверьте настройки склада!", "Запрос документов из МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				process.Run();
				DoRefresh();
			}
			catch (Exception ex)
			{
				RefreshData();
				SiPreviewForm.GenerateList();
				ExceptionHandler.Catch(ex);
			}

		}

		private void ElementsLinkBox_OnEdited(object sender, EventArgs e)
		{
			// Copies the element's price into the price box. Clearing the selection leaves the old
			// price in place.
			if (ElementsLinkBox.SelectedObject is CONTRACT_ELEMENTS element)
			{
				PriceTextBox.Text = element.Price.Value.ToString();
			}
		}

		private void OpenDocToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// With nothing selected, or a row that is not a message, the menu does nothing.
			if (MarkDocsListView.SelectedObject is MARK_MESSAGE)
			{
				new Process("OpenDocumentProcess", MarkDocsListView.SelectedObject).Run();
			}
		}

		private void GetStatusToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MarkDocsListView.SelectedObject is MARK_MESSAGE)
			{
				Process process = new Process("GetStatusDocument", MarkDocsListView.SelectedObject);
				// Status and receipt requests pass the client id of the local storage's accounting
				// system.
				process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				process.Run();
			}
		}

		private void GetTiketToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MarkDocsListView.SelectedObject is MARK_MESSAGE)
			{
				Process process = new Process("GetTicket", MarkDocsListView.SelectedObject);
				process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				process.Run();
			}
		}

		/// <summary>
		/// Add and check modes exclude each other: each box disables the other when it is ticked.
		/// </summary>
		private void AddCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			FindButton.Text = AddCheckBox.Checked ? "Добавить" : "Поиск";
			CheckBox.Enabled = !AddCheckBox.Checked;
		}

		/// <summary>
		/// Scanner mode searches through the timer, so the manual button is disabled. The box is
		/// cleared to drop any partial text.
		/// </summary>
		private void ScannerCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			FindButton.Enabled = !ScannerCheckBox.Checked;
			MarkTextBox.Clear();
		}

		/// <summary>
		/// Resets the prefill inputs. The expiry picker goes back to today but unticked, so
		/// FindButton_Click ignores it.
		/// </summary>
		private void CleanButton_Click(object sender, EventArgs e)
		{
			ElementsLinkBox.SelectedObject = null;
			EAN13TextBox.Text = String.Empty;
			LotNumberNumBox.Text = String.Empty;
			SerialTextBox.Text = String.Empty;
			ExpirationDateVCLibDateBox.Value = LocalConfiguration.GetDateTime().Date;
			ExpirationDateVCLibDateBox.Checked = false;
			PriceTextBox.Text = String.Empty;
			ElementsLinkBox.Refresh();
		}

		/// <summary>
		/// Opening the prefill tab loads the full contract attributes onto the invoice's contract.
		/// </summary>
		private void MainTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!DesignMode && MainTabControl.SelectedTab == HelpTabPage && Invoice.SupplierContract != null)
			{
				PathsCollection paths = new PathsCollection();
				paths.GetCollection(new Path(STORAGE_INVOICE.sipSupplierContract)).Add(SUPPLIER_CONTRACT.GetPathsCollection());
				Invoice.FetchAttributes = paths;
				Invoice.Fetch();
			}
		}

		private void SchemaLinkBox_OnEdited(object sender, EventArgs e)
		{
			// A new scheme changes which marking buttons apply, so the whole state is recomputed.
			RefreshData();
		}

		/// <summary>
		/// The base save runs first so the invoice id exists before it is written into the linked
		/// message.
		/// </summary>
		protected override void Save()
		{
			base.Save();
			if (this.markMessage != null)
			{
				this.markMessage.ObjId.Value = Invoice.InvoiceID.Value;
				this.markMessage.Save();
			}
		}

		private void DateVCLibDateBox_OnEdited(object sender, EventArgs e)
		{
			// For invoices other than receipts, a date change is saved straight away and the
			// preview list is rebuilt for the new date.
			if (!(Invoice is STORAGE_INVOICE_ADD) && !Invoice.Date.IsNull)
			{
				SetDirty();
				if (SiPreviewForm.SaveInvoice())
				{
					SiPreviewForm.GenerateList();
				}
			}
		}

		/// <summary>
		/// Saves, runs the item check with the documents built from the message, then refreshes the
		/// form and both preview lists.
		/// </summary>
		private void MarkCheck(object obj)
		{
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			Process process = new Process("CheckInvoiceItemFromMarkDocProcess", Invoice);
			process.SetParameterValue("Object", obj);
			process.Run();
			DoRefresh();
			SiPreviewForm.GenerateList();
			SiPreviewForm.GenerateSgtinsList();
		}

		private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			AddCheckBox.Enabled = !CheckBox.Checked;
		}

		private void SchemaLinkBox_OnSelecting(object sender, EventArgs e)
		{
			// Write-offs may pick only codes 415, 417, 531 or 552, and receipts 702 or 416. Every
			// other type is filtered on a null code.
			Criteria cr = new Criteria();
			if (Invoice is INVOICE_WRITE_OFF)
			{
				Criteria criteriaType = new Criteria(ConditionType.Or);
				criteriaType.Add(new Criterion(MARK_SCHEMES.siaCode, new ConstOperand(415)));
				criteriaType.Add(new Criterion(MARK_SCHEMES.siaCode, new ConstOperand(417)));
				criteriaType.Add(new Criterion(MARK_SCHEMES.siaCode, new ConstOperand(531)));
				criteriaType.Add(new Criterion(MARK_SCHEMES.siaCode, new ConstOperand(552)));
				cr.Add(criteriaType);
			}
			else if (Invoice is STORAGE_INVOICE_ADD)
			{
				Criteria criteriaType = new Criteria(ConditionType.Or);
				criteriaType.Add(new Criterion(MARK_SCHEMES.siaCode, new ConstOperand(702)));
				criteriaType.Add(new Criterion(MARK_SCHEMES.siaCode, new ConstOperand(416)));
				cr.Add(criteriaType);
			}
			else
			{
				cr.Add(new Criterion(new Path(MARK_SCHEMES.siaCode), new ConstOperand(null)));
			}
			SchemaLinkBox.HiddenFilter = cr;
		}

		/// <summary>
		/// A set payment type supplies its mark type. Without one, the invoice's own MDLP payment
		/// type is shown, refetched first when fetch is true. A null value clears the box.
		/// </summary>
		public void FillMdlpPayTypeTextBox(bool fetch)
		{
			if (Invoice.PaymentType != null)
			{
				if (!Invoice.PaymentType.MarkType.IsNull)
				{
					MdlpPayTypeTextBox.Text = Invoice.PaymentType.MarkType.ToString();
				}
				else
				{
					MdlpPayTypeTextBox.Text = null;
				}
			}
			else
			{
				if (fetch)
				{
					Invoice.FetchAttributes = new PathsCollection(new Path(STORAGE_INVOICE.sichMdlpPaymentType));
					Invoice.Fetch(true);
				}
				if (!Invoice.MdlpPaymentType.IsNull)
				{
					MdlpPayTypeTextBox.Text = Invoice.MdlpPaymentType.ToString();
				}
				else
				{
					MdlpPayTypeTextBox.Text = null;
				}
			}
			MdlpPayTypeTextBox.Refresh();
		}

		private void PaymentTypeLinkBox_OnEdited(object sender, EventArgs e)
		{
			// Refetches only when the payment type was cleared, because only then is the invoice's
			// own field shown.
			FillMdlpPayTypeTextBox(Invoice.PaymentType == null);
		}

		private void RVCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Clearing first means an unticked box with no matching consumer leaves the invoice
			// without a scheme.
			Invoice.MarkSchemes = null;
			if (RVCheckBox.Checked)
			{
				Invoice.MarkSchemes = markSchema;
			}
			else
			{
				INVOICE_WRITE_OFF_BETWEEN_STORAGE noStorageInvoice = Invoice as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
				if (noStorageInvoice != null && noStorageInvoice.Consumer != null)
				{
					// Takes the scheme of the consumer entry for the invoice's consumer, provided
					// its storage is marked. There is no break, so the last matching entry wins.
					foreach (CONSUMER item in noStorageInvoice.Storage.Consumers)
					{
						if (BaseObject.Equals(noStorageInvoice.Consumer, item.Consumer))
						{
							if (item.Storage.Mark.Value && item.MarkSchemes != null)
							{
								Invoice.MarkSchemes = item.MarkSchemes;
							}
						}
					}
				}
			}
			// The scheme is locked while RV is ticked and always for transfers.
			SchemaLinkBox.ForceReadOnly = RVCheckBox.Checked || (Invoice is INVOICE_WRITE_OFF_BETWEEN_STORAGE);
			SetDirty();
			SchemaLinkBox.RefreshData();
		}

		private void RVSendStripMenuItem_Click(object sender, EventArgs e)
		{
			// Each registrator action saves first, then acts on the selected registrator message
			// and refreshes.
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			if (RVListView.SelectedObject is REGISTRATOR_MESSAGE)
			{
				new Process("SendMessageToRvProcess", RVListView.SelectedObject).Run();
				DoRefresh();
			}
		}

		private void GetRvStatusStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			if (RVListView.SelectedObject is REGISTRATOR_MESSAGE)
			{
				new Process("GetMessageStatusFromRvProcess", RVListView.SelectedObject).Run();
				DoRefresh();
			}
		}

		private void RVCancelStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			if (RVListView.SelectedObject is REGISTRATOR_MESSAGE)
			{
				new Process("UndoSendMessageToRvProcess", RVListView.SelectedObject).Run();
				DoRefresh();
			}
		}

		/// <summary>
		/// Runs without saving first, using the accounting system's client id.
		/// </summary>
		private void RvOpenMdlpStripMenuItem_Click(object sender, EventArgs e)
		{
			if (RVListView.SelectedObject is REGISTRATOR_MESSAGE)
			{
				Process process = new Process("LinkRVMessageWithMarkMessageProcess", RVListView.SelectedObject);
				process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				process.Run();
			}
		}

		private void RVMdlpTiketStripMenuItem_Click(object sender, EventArgs e)
		{
			if (RVListView.SelectedObject is REGISTRATOR_MESSAGE)
			{
				Process process = new Process("LinkRVMessageWithMarkMessageTiketProcess", RVListView.SelectedObject);
				process.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				process.Run();
			}
		}

		private void RVListView_ItemActivate(object sender, EventArgs e)
		{
			if (RVListView.SelectedObject is REGISTRATOR_MESSAGE rm)
			{
				// Activating a registrator row opens it with the "Mark" form setting.
				OpenFormProcess.Run(rm, true, "Mark");
			}
		}

		private void DeleteErrorMessageMenuItem_Click(object sender, EventArgs e)
		{
			if (!MarkClientModule.CanDeleteErrorMessage)
			{
				return;
			}
			if (!SiPreviewForm.SaveInvoice())
			{
				return;
			}
			// The pattern variable shadows the markMessage field, which this handler leaves
			// unchanged.
			if (MarkDocsListView.SelectedObject is MARK_MESSAGE markMessage)
			{
				new Process("DeleteMarkMessageProcess", markMessage).Run();
				DoRefresh();
			}
		}
	}
}
