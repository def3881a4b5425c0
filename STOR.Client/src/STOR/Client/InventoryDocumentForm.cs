/*
 * A WinForms editor for an inventory document, built on STORDataForm. CustomInitControls binds
 * each edit control to a document attribute, and RefreshData derives read-only mode and button
 * states from the document's status and storage. Most actions first call SaveForm, which stops
 * them unless unsaved changes are saved. They then run a named process or open an element form,
 * then call DoRefresh to reload. When a lookup opens, its HiddenFilter is rebuilt from the
 * contract, abbreviation and payment type already chosen. Editing any of those three clears the
 * element list and saves at once.
 */
using System;
using System.Windows.Forms;
using GEst;
using GEst.Common;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using STOR.Entities;
using GEst.Client;

namespace STOR.Client
{
	/// <summary>
	/// Описание формы инвентаризации
	/// </summary>
	public class InventoryDocumentForm : STORDataForm
	{
		public InventoryDocumentForm()
		{
			InitializeComponent();
		}

		#region Реквизиты интерфейса

		/// <summary>
		/// Each control gets an attribute path and is then registered with Connect. The list view
		/// is bound to the element collection through an explicit Path rather than a bare
		/// attribute.
		/// </summary>
		protected override void CustomInitControls()
		{
			DateRaldaViaDateBox.SetDataPath(INVENTORY_DOCUMENT.siaDate);
			this.Connect(DateRaldaViaDateBox);
			NumberDbcTextBox.SetDataPath(INVENTORY_DOCUMENT.siaNumber);
			this.Connect(NumberDbcTextBox);
			PostRaldaViaLinkBox.SetDataPath(INVENTORY_DOCUMENT.sipPost);
			this.Connect(PostRaldaViaLinkBox);
			PaymentTypeLinkBox.SetDataPath(INVENTORY_DOCUMENT.sipPaymentType);
			this.Connect(PaymentTypeLinkBox);
            SumSTORNumBox.SetDataPath(INVENTORY_DOCUMENT.siaSum);
            this.Connect(SumSTORNumBox);
            AbrDbcLinkBox.SetDataPath(INVENTORY_DOCUMENT.sipSupplierContractAbr);
			this.Connect(AbrDbcLinkBox);
			StorageRaldaViaLinkBox.SetDataPath(INVENTORY_DOCUMENT.sipStorage);
			this.Connect(StorageRaldaViaLinkBox);
			StatusComboBoxTbl.SetDataPath(INVENTORY_DOCUMENT.sichStatus);
			this.Connect(StatusComboBoxTbl);
			ContractLinkBox.SetDataPath(INVENTORY_DOCUMENT.sipSupplierContract);
			this.Connect(ContractLinkBox);
			PreparatListView.SetDataPath(new Path(INVENTORY_DOCUMENT.sicInventoryElementss));
			Connect(PreparatListView);
		}
		#endregion

		#region Свойства

		/// <summary>
		/// Casts DataObjectAtPath again on every access, so it always reflects the object currently
		/// bound. It throws if that object is not an INVENTORY_DOCUMENT.
		/// </summary>
		INVENTORY_DOCUMENT InventoryDocument
		{
			get { return ((INVENTORY_DOCUMENT)DataObjectAtPath); }
		}
		#endregion

		#region Методы
        /// <summary>
        /// Обновление контролов формы
        /// </summary>
        public override void RefreshData()
		{
			// Any status other than 0, or a missing storage, makes the form read-only. This method
			// only ever sets ForceReadOnly to true, never back to false. Example: status 1 makes
			// it read-only, which disables the remains, fill and number buttons. For status 2 the
			// inventarisation button's Enabled follows ForceReadOnly, which this check has already
			// made true. For other statuses, Enabled keeps its previous value.
			if (InventoryDocument.Status.Value != 0
               || InventoryDocument.Storage == null)
				ForceReadOnly = true;
            // Кнопки загрузки остатков и заполнения не активны, если форма в режиме просмотра или не задан склад
            RemainsButton.Enabled = !ForceReadOnly;
            FillAmountButton.Enabled = !ForceReadOnly;
            // Кнопка генерации номера не активный, если форма в режиме просмотра
            GetNumberButton.Enabled = !ForceReadOnly;

			// Функционал инвентаризации и конца инциализации действие одинаковее - только разные кнопки для пользователя
			if (InventoryDocument.Status.Value == 1)
				SetInventarisationButton.Text = "Провести инвентаризацию";
			else
				SetInventarisationButton.Text = "Закрыть инвентаризацию";
			// Кнопка проведения доступна только при редактировании
			if (InventoryDocument.Status.Value == 2)
				SetInventarisationButton.Enabled = !ForceReadOnly;
			
			base.RefreshData();
		}

		/// <summary>
		/// Дополнительные обязательные для заполнения поля
		/// </summary>
		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			// Adds to the base list the storage number and issue place, the payment type, and each
			// element's price and create type. It also adds the payment type code, reached either
			// through the document's abbreviation or through the contract's abbreviation.
			PathsCollection attrs = base.GetRequiredAttributes(context);
			attrs.Add(new Path(INVENTORY_DOCUMENT.sipStorage, STORAGE.siaNumber));
			attrs.Add(new Path(INVENTORY_DOCUMENT.sipStorage, STORAGE.sipIssuePlace));
			attrs.Add(new Path(INVENTORY_DOCUMENT.sipPaymentType));
			attrs.Add(new Path(INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.siaAccountingNumberPrice));
			attrs.Add(new Path(INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sichCreateType));
			attrs.Add(new Path(INVENTORY_DOCUMENT.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode));
            attrs.Add(new Path(INVENTORY_DOCUMENT.sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode));
            return attrs;
		}

		/// <summary>
		/// Обработчик нажатия кнопки загрузки остатков
		/// </summary>
		private void RemainsButton_Click(object sender, EventArgs e)
		{
			// Если были элементы - удаляем
			if (InventoryDocument.InventoryElementss.Count > 0
				&& MessageBox.Show(this, "Список элементов будет удален. Продолжить?", "Получение остатков",
								   MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return;
			// Запускаем прцоесс заполнения формы и обновляем контролы
			if (SaveForm())
			{
				// Runs only after SaveForm returns true, meaning nothing was unsaved or the user
				// agreed and the save succeeded. Answering No to the confirmation returns before
				// anything is saved or run. The confirmation appears only when elements exist.
				new VCLib.Common.Process("FillInventoryDocumentProcess", InventoryDocument).Run();
				DoRefresh();
			}
		}

		/// <summary>
		/// Обработчик нажатия кнопки заполнения фактического кол-ва
		/// </summary>
		private void FillAmountButton_Click(object sender, EventArgs e)
		{
			// Only elements with CreateType 0 are touched; manually added ones (CreateType 1, set
			// in PreparatListView_OnAdd) keep their entered amount. Example: an automatic element
			// with AccountingNumberPrice 12 gets ActualAmount 12. DoSave then persists the whole
			// document.
			if (SaveForm())
			{
				// Копируем данные по расчетному кол-ву в фактическое
				foreach (INVENTORY_ELEMENTS inventoryElement in InventoryDocument.InventoryElementss)
				{
					if (inventoryElement.CreateType.Value == 0)
						inventoryElement.ActualAmount.Value = inventoryElement.AccountingNumberPrice.Value;
				}
				DoSave();
			}
		}

		/// <summary>
		/// Обработчик нажатия кнопки проведения инквентаризации
		/// </summary>
		private void SetInventarisationButton_Click(object sender, EventArgs e)
		{
			// Если у документа указан склад и склад из конфигурации не null и не равны - выводим ошибку
			if (InventoryDocument.Storage != null && LocalConfiguration.Storage != null && !InventoryDocument.Storage.Equals(LocalConfiguration.Storage))
			{
				// The storage check applies only when both the document's storage and the
				// configured storage are set. If either is null, the check is skipped.
				MessageBox.Show("Склад пользователя не совпадает со складом в документе инвентаризации!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Проверяем документ на полноту
			foreach (INVENTORY_ELEMENTS elm in InventoryDocument.InventoryElementss)
			{
				// Stops at the first element missing either ActualAmount or AccountingNumber. An
				// empty element list passes this loop.
				if ((elm.ActualAmount.IsNull) || (elm.AccountingNumber.IsNull))
				{
					MessageBox.Show("Документ заполнен не полностью!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			// Все показатели заполнены - проводим документ
			if (SaveForm())
			{
				// Exceptions from the process go to ExceptionHandler.Catch instead of propagating.
				// The finally block reloads the form whether or not the process failed, so status
				// and buttons are redrawn in both cases.
				try
				{
					new VCLib.Common.Process("SpendInventoryDocument", InventoryDocument).Run();
				}
				catch (Exception ex)
				{
					GEst.Client.ExceptionHandler.Catch(ex);
				}
				finally
				{
					DoRefresh();
				}
			}
		}

		/// <summary>
		/// Обработчик нажатия кнопки печати
		/// </summary>
		private void PrintButton_Click(object sender, EventArgs e)
		{
			// The report is built from a clone of the document, and only the first entry of the
			// returned array is used. A null entry means no file is opened.
			VCLib.Common.Collections.ReportResult result = Utils.GenerateReport(InventoryDocument.Clone(), "InventoryDocument")[0];
			if (result != null)
				VCLib.Client.Utils.OpenFile(result);
		}

		/// <summary>
		/// Обработчик нажатия кнопки генерации номера
		/// </summary>
		private void GetNumberButton_Click(object sender, System.EventArgs e)
		{
			// Both a date and a storage are required before a number is generated. Because the
			// value is written straight into the entity rather than through the bound box,
			// SetDirty marks the form as modified. Only NumberDbcTextBox is then redrawn.
			if (!InventoryDocument.Date.IsNull && InventoryDocument.Storage != null)
			{
				InventoryDocument.Number.Value = (GEN_NUMBERS.GetNumberName(InventoryDocument)).ToString();
				SetDirty();
				NumberDbcTextBox.RefreshData();
			}
			else
				MessageBox.Show("Не указана дата или отделение!", "Присвоение номера накладной", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

        /// <summary>
        /// Обработчик события выбора аббревиатуры
        /// </summary>
        private void AbrDbcLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // With a contract, the filter is an OR of two conditions. The first is the contract's
            // own abbreviation. The second is any abbreviation whose Abr matches a
            // CONTRACT_ELEMENTS row of this contract; OwnerQueryLevel 1 points that comparison at
            // the outer candidate row. Without a contract but with a payment type, the filter
            // keeps abbreviations of that payment type; with neither, no filter is applied.
            Criteria crit = new Criteria();
            // Если в документе указан договор - создаем фильтр
            if (InventoryDocument.SupplierContract != null)
            {
                Criteria critOr = new Criteria(ConditionType.OR);
                if (InventoryDocument.SupplierContract.SupplierContractAbr != null)
                {
                    critOr.Add(new Criterion(new Path(SUPPLIER_CONTRACT_ABR.siaAbr), new ConstOperand(InventoryDocument.SupplierContract.SupplierContractAbr.Abr.Value)));
                }
                CriterionExists exists = new CriterionExists();
                exists.EntityName = "STOR.CONTRACT_ELEMENTS";
                Criteria existsCond = new Criteria();
                existsCond.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract), new BaseObjectOperand(InventoryDocument.SupplierContract)));
                existsCond.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.siaAbr), new Path(SUPPLIER_CONTRACT_ABR.siaAbr) { OwnerQueryLevel = 1 }));
                exists.Condition = existsCond;
                critOr.Add(exists);
                crit.Add(critOr);
                AbrDbcLinkBox.HiddenFilter = crit;
            }
            // иначе, если документ содержит источник финансирования - оставляем фильтр только по нему
            else if (InventoryDocument.PaymentType != null)
                AbrDbcLinkBox.HiddenFilter = new Criterion(SUPPLIER_CONTRACT_ABR.sipPaymentType, new BaseObjectOperand(InventoryDocument.PaymentType));
            else
                AbrDbcLinkBox.HiddenFilter = null;
        }

        /// <summary>
        /// Обработчик события выбора договора поставки
        /// </summary>
        private void ContractLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // Builds the contract filter from the document's payment type and abbreviation via
            // ContractClientModule.GetFilter. It is rebuilt each time the lookup opens, so it
            // reflects the current values.
            Criteria critOr = ContractClientModule.GetFilter(UIHelper.GetSchemaComponent(this), null, InventoryDocument.PaymentType, null, InventoryDocument.SupplierContractAbr, true);
            ContractLinkBox.HiddenFilter = critOr;
        }

        /// <summary>
        /// Обработчик события выбора источника финансирования
        /// </summary>
        private void PaymentTypeLinkBox_OnSelecting(object sender, EventArgs e)
        {
            // This mirrors the abbreviation filter but matches on payment type code. With a
            // contract, the candidate code must equal the code of the contract abbreviation's
            // payment type, or appear in that contract's CONTRACT_ELEMENTS through their
            // abbreviation.
            Criteria crit = new Criteria();
            // Если документ содержит договор поставки - идет отбор по нему
            if (InventoryDocument.SupplierContract != null)
            {
                Criteria critOr = new Criteria(ConditionType.OR);
                if (InventoryDocument.SupplierContract.SupplierContractAbr != null && InventoryDocument.SupplierContract.SupplierContractAbr.PaymentType != null)
                {
                    critOr.Add(new Criterion(new Path(PAYMENT_TYPE.siaCode), new ConstOperand(InventoryDocument.SupplierContract.SupplierContractAbr.PaymentType.Code.Value)));
                }
                CriterionExists exists = new CriterionExists();
                exists.EntityName = "STOR.CONTRACT_ELEMENTS";
                Criteria existsCond = new Criteria();
                existsCond.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContract), new BaseObjectOperand(InventoryDocument.SupplierContract)));
                existsCond.Add(new Criterion(new Path(CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode), new Path(PAYMENT_TYPE.siaCode) { OwnerQueryLevel = 1 }));
                exists.Condition = existsCond;

                critOr.Add(exists);
                crit.Add(critOr);
                PaymentTypeLinkBox.HiddenFilter = crit;
            }
            // иначе, если документ содержит группу аббревиатур - добавляем фильтр
            else if (InventoryDocument.SupplierContractAbr != null && InventoryDocument.SupplierContractAbr.PaymentType != null)
            {
                // This branch is reached only when there is no contract. If an abbreviation exists
                // but has no payment type, the filter is cleared instead.
                crit.Add(new Criterion(new Path(PAYMENT_TYPE.siaCode), new ConstOperand(InventoryDocument.SupplierContractAbr.PaymentType.Code.Value)));
                PaymentTypeLinkBox.HiddenFilter = crit;
            }
            else
                PaymentTypeLinkBox.HiddenFilter = null;
        }

		/// <summary>
		/// Метод предложения сохранения формы
		/// </summary>
		private bool SaveForm()
		{
			// Returns true without prompting when neither the entity nor _IsDirty shows a change.
			// If the user answers Yes, it saves; a failed save returns false, and a successful one
			// reloads before returning true. If the user answers No, it returns false, and every
			// caller then aborts its action.
			if (InventoryDocument.IsModified() || _IsDirty)
			{
				if (MessageBox.Show(this, "Необходимо сохранить изменения.\n\rСохранить данные?", "Сохранение данных",
									MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					if (!DoSave())
						return false;
					DoRefresh();
				}
				else
					return false;
			}
			return true;
		}

		/// <summary>
		/// Обработчик события "Добавления элемента"
		/// </summary>
		private void PreparatListView_OnAdd(object sender, DbcListViewCancelEventArgs e)
		{
			// Set before anything else, so it holds on every exit, including when SaveForm
			// declines.
			e.Handled = true;
			// The new element is created from a clone of the document's collection and marked
			// CreateType 1. It inherits whichever of contract, abbreviation and payment type the
			// document has. If OpenFormProcess returns null, nothing was created and no reload
			// happens.
			if (SaveForm())
			{
				// Создаем элемент
				INVENTORY_ELEMENTS inventoryElements = (INVENTORY_ELEMENTS)((INVENTORY_DOCUMENT)InventoryDocument.Clone()).InventoryElementss.AddNewChild();
				// Тип создания - ручной
				inventoryElements.CreateType.Value = 1;
				// Задаем данные из документа инвентаризации
				if (InventoryDocument.SupplierContract != null)
					inventoryElements.SupplierContract = InventoryDocument.SupplierContract;
				if (InventoryDocument.SupplierContractAbr != null)
					inventoryElements.SupplierContractAbr = InventoryDocument.SupplierContractAbr;
				if (InventoryDocument.PaymentType != null)
					inventoryElements.PaymentType = InventoryDocument.PaymentType;
				// Запускаем окно элемента
				inventoryElements = GEst.Processes.UI.OpenFormProcess.Run(inventoryElements, true, null, null, new Path(INVENTORY_DOCUMENT.sicInventoryElementss)) as INVENTORY_ELEMENTS;
				// Если элемент создан - обновляем форму
				if (inventoryElements != null)
					DoRefresh();
			}
		}

		/// <summary>
		/// Обработчик события "Удаления элемента"
		/// </summary>
		private void PreparatListView_OnDel(object sender, DbcListViewCancelEventArgs e)
		{
			e.Handled = true;
			if (SaveForm())
			{
				// Nothing happens without a selection. Elements with CreateType 0 are refused;
				// others are deleted only after a second confirmation.
				INVENTORY_ELEMENTS inventoryElements = PreparatListView.SelectedObject as INVENTORY_ELEMENTS;
				if (inventoryElements != null)
				{
					if (inventoryElements.CreateType.Value == 0)
					{
						MessageBox.Show("Удаление данных, созданных автоматически, запрещено!", "Ошибка удаления",
											MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					// Запрашиваем подтверждение удаления
					if (MessageBox.Show("Вы уверены, что хотите удалить выбранный объект?", "Удаление данных", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						// Удаляем объект
						GEst.Processes.DeleteProcess.Run(inventoryElements);
						// Обновляем
						DoRefresh();
					}
				}
			}
		}

        /// <summary>
        /// Изменение договора поставки или источника финансирования
        /// </summary>
        private void AbrDbcLinkBox_OnEdited(object sender, EventArgs e)
        {
            // Shared OnEdited handler for the abbreviation, payment type and contract boxes, as
            // wired in InitializeComponent. It removes every element without asking and saves
            // immediately, as InfoLabel warns.
            InventoryDocument.InventoryElementss.RemoveAll();
            this.DoSave();
        }

        /// <summary>
        /// Обработчик события открытия элемента - сохраняем форму, открываем элемент и обновляем форму
        /// </summary>
        private void PreparatListView_OnOpen(object sender, DbcListViewEventArgs e)
        {
            if (SaveForm())
            {
                // Opens a clone of the selected element in its own form, then reloads this form
                // once Run returns.
                GEst.Processes.UI.OpenFormProcess.Create(PreparatListView.SelectedObject.Clone()).Run();
                DoRefresh();
            }
        }
		#endregion

		#region Методы, сгенерированные дизайнером
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit dispose, before the base
			// class cleans up.
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wires the list view's add, open and delete events, each button's
		/// Click, and the three link boxes' OnSelecting and OnEdited events. The post, storage,
		/// status and sum controls are forced read-only here. FillAmountButton starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.DateLabel = new System.Windows.Forms.Label();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.PostLabel = new System.Windows.Forms.Label();
            this.PaymentTypeLabel = new System.Windows.Forms.Label();
            this.StorageLabel = new System.Windows.Forms.Label();
            this.DateRaldaViaDateBox = new GEst.UI.VCLibDateBox();
            this.NumberDbcTextBox = new GEst.UI.DbcTextBox();
            this.PostRaldaViaLinkBox = new GEst.UI.VCLibLinkBox();
            this.StorageRaldaViaLinkBox = new GEst.UI.VCLibLinkBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.PreparatListView = new GEst.UI.DbcListView2();
            this.RemainsButton = new System.Windows.Forms.Button();
            this.StatusComboBoxTbl = new GEst.UI.DbcComboBoxTbl();
            this.label1 = new System.Windows.Forms.Label();
            this.FillAmountButton = new System.Windows.Forms.Button();
            this.SetInventarisationButton = new System.Windows.Forms.Button();
            this.PrintButton = new System.Windows.Forms.Button();
            this.PaymentTypeLinkBox = new GEst.UI.VCLibLinkBox();
            this.GetNumberButton = new System.Windows.Forms.Button();
            this.AbrDbcLinkBox = new GEst.UI.VCLibLinkBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SumLabel = new System.Windows.Forms.Label();
            this.SumSTORNumBox = new GEst.UI.STORNumBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ContractLinkBox = new GEst.UI.VCLibLinkBox();
            this.InfoLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // DateLabel
            // 
            this.DateLabel.AutoSize = true;
            this.DateLabel.Location = new System.Drawing.Point(6, 6);
            this.DateLabel.Name = "DateLabel";
            this.DateLabel.Size = new System.Drawing.Size(93, 13);
            this.DateLabel.TabIndex = 0;
            this.DateLabel.Text = "Дата документа:";
            // 
            // NumberLabel
            // 
            this.NumberLabel.AutoSize = true;
            this.NumberLabel.Location = new System.Drawing.Point(229, 6);
            this.NumberLabel.Name = "NumberLabel";
            this.NumberLabel.Size = new System.Drawing.Size(101, 13);
            this.NumberLabel.TabIndex = 2;
            this.NumberLabel.Text = "Номер документа:";
            // 
            // PostLabel
            // 
            this.PostLabel.AutoSize = true;
            this.PostLabel.Location = new System.Drawing.Point(6, 32);
            this.PostLabel.Name = "PostLabel";
            this.PostLabel.Size = new System.Drawing.Size(68, 13);
            this.PostLabel.TabIndex = 4;
            this.PostLabel.Text = "Должность:";
            // 
            // PaymentTypeLabel
            // 
            this.PaymentTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PaymentTypeLabel.AutoSize = true;
            this.PaymentTypeLabel.Location = new System.Drawing.Point(553, 6);
            this.PaymentTypeLabel.Name = "PaymentTypeLabel";
            this.PaymentTypeLabel.Size = new System.Drawing.Size(84, 13);
            this.PaymentTypeLabel.TabIndex = 6;
            this.PaymentTypeLabel.Text = "Источник фин.:";
            // 
            // StorageLabel
            // 
            this.StorageLabel.AutoSize = true;
            this.StorageLabel.Location = new System.Drawing.Point(6, 58);
            this.StorageLabel.Name = "StorageLabel";
            this.StorageLabel.Size = new System.Drawing.Size(41, 13);
            this.StorageLabel.TabIndex = 8;
            this.StorageLabel.Text = "Склад:";
            // 
            // DateRaldaViaDateBox
            // 
            this.DateRaldaViaDateBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DateRaldaViaDateBox.EditTextInShortDateFromat = true;
            this.DateRaldaViaDateBox.Location = new System.Drawing.Point(103, 3);
            this.DateRaldaViaDateBox.Name = "DateRaldaViaDateBox";
            this.DateRaldaViaDateBox.Size = new System.Drawing.Size(120, 20);
            this.DateRaldaViaDateBox.TabIndex = 0;
            // 
            // NumberDbcTextBox
            // 
            this.NumberDbcTextBox.Location = new System.Drawing.Point(336, 3);
            this.NumberDbcTextBox.Name = "NumberDbcTextBox";
            this.NumberDbcTextBox.Size = new System.Drawing.Size(95, 20);
            this.NumberDbcTextBox.TabIndex = 1;
            // 
            // PostRaldaViaLinkBox
            // 
            this.PostRaldaViaLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PostRaldaViaLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PostRaldaViaLinkBox.EnteredText = "";
            this.PostRaldaViaLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.PostRaldaViaLinkBox.ForceReadOnly = true;
            this.PostRaldaViaLinkBox.Location = new System.Drawing.Point(103, 29);
            this.PostRaldaViaLinkBox.Name = "PostRaldaViaLinkBox";
            this.PostRaldaViaLinkBox.Size = new System.Drawing.Size(444, 20);
            this.PostRaldaViaLinkBox.TabIndex = 2;
            // 
            // StorageRaldaViaLinkBox
            // 
            this.StorageRaldaViaLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StorageRaldaViaLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.StorageRaldaViaLinkBox.EnteredText = "";
            this.StorageRaldaViaLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.StorageRaldaViaLinkBox.ForceReadOnly = true;
            this.StorageRaldaViaLinkBox.Location = new System.Drawing.Point(103, 55);
            this.StorageRaldaViaLinkBox.Name = "StorageRaldaViaLinkBox";
            this.StorageRaldaViaLinkBox.Size = new System.Drawing.Size(444, 20);
            this.StorageRaldaViaLinkBox.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.PreparatListView);
            this.groupBox2.Location = new System.Drawing.Point(3, 136);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(755, 295);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Элементы";
            // 
            // PreparatListView
            // 
            this.PreparatListView.CanOpenObjects = true;
            this.PreparatListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreparatListView.ForceReadOnly = false;
            this.PreparatListView.FullRowSelect = true;
            this.PreparatListView.GridLines = true;
            this.PreparatListView.HideSelection = false;
            this.PreparatListView.Location = new System.Drawing.Point(3, 16);
            this.PreparatListView.Name = "PreparatListView";
            this.PreparatListView.OwnerDraw = true;
            this.PreparatListView.SelectedObject = null;
            this.PreparatListView.ShowItemToolTips = true;
            this.PreparatListView.Size = new System.Drawing.Size(749, 276);
            this.PreparatListView.StyleType = null;
            this.PreparatListView.TabIndex = 3;
            this.PreparatListView.UseCompatibleStateImageBehavior = false;
            this.PreparatListView.View = System.Windows.Forms.View.Details;
            this.PreparatListView.OnAdd += new GEst.UI.DbcListViewCancelEventHandler(this.PreparatListView_OnAdd);
            this.PreparatListView.OnOpen += new GEst.UI.DbcListViewEventHandler(this.PreparatListView_OnOpen);
            this.PreparatListView.OnDel += new GEst.UI.DbcListViewCancelEventHandler(this.PreparatListView_OnDel);
            // 
            // RemainsButton
            // 
            this.RemainsButton.Location = new System.Drawing.Point(5, 106);
            this.RemainsButton.Name = "RemainsButton";
            this.RemainsButton.Size = new System.Drawing.Size(178, 23);
            this.RemainsButton.TabIndex = 7;
            this.RemainsButton.Text = "Получить остатки со склада";
            this.RemainsButton.UseVisualStyleBackColor = true;
            this.RemainsButton.Click += new System.EventHandler(this.RemainsButton_Click);
            // 
            // StatusComboBoxTbl
            // 
            this.StatusComboBoxTbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusComboBoxTbl.ChoiceAttributeMode = true;
            this.StatusComboBoxTbl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StatusComboBoxTbl.ForceReadOnly = true;
            this.StatusComboBoxTbl.FormattingEnabled = true;
            this.StatusComboBoxTbl.Location = new System.Drawing.Point(640, 54);
            this.StatusComboBoxTbl.Name = "StatusComboBoxTbl";
            this.StatusComboBoxTbl.Size = new System.Drawing.Size(118, 21);
            this.StatusComboBoxTbl.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(590, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 45;
            this.label1.Text = "Статус:";
            // 
            // FillAmountButton
            // 
            this.FillAmountButton.Location = new System.Drawing.Point(190, 107);
            this.FillAmountButton.Name = "FillAmountButton";
            this.FillAmountButton.Size = new System.Drawing.Size(183, 23);
            this.FillAmountButton.TabIndex = 8;
            this.FillAmountButton.Text = "Заполнить фактическое кол-во";
            this.FillAmountButton.UseVisualStyleBackColor = true;
            this.FillAmountButton.Visible = false;
            this.FillAmountButton.Click += new System.EventHandler(this.FillAmountButton_Click);
            // 
            // SetInventarisationButton
            // 
            this.SetInventarisationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SetInventarisationButton.Location = new System.Drawing.Point(3, 438);
            this.SetInventarisationButton.Name = "SetInventarisationButton";
            this.SetInventarisationButton.Size = new System.Drawing.Size(204, 23);
            this.SetInventarisationButton.TabIndex = 11;
            this.SetInventarisationButton.Text = "Закрыть инвентаризацию";
            this.SetInventarisationButton.UseVisualStyleBackColor = true;
            this.SetInventarisationButton.Click += new System.EventHandler(this.SetInventarisationButton_Click);
            // 
            // PrintButton
            // 
            this.PrintButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.PrintButton.Location = new System.Drawing.Point(683, 435);
            this.PrintButton.Name = "PrintButton";
            this.PrintButton.Size = new System.Drawing.Size(75, 23);
            this.PrintButton.TabIndex = 12;
            this.PrintButton.Text = "Печать";
            this.PrintButton.UseVisualStyleBackColor = true;
            this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
            // 
            // PaymentTypeLinkBox
            // 
            this.PaymentTypeLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PaymentTypeLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PaymentTypeLinkBox.EnteredText = "";
            this.PaymentTypeLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.PaymentTypeLinkBox.Location = new System.Drawing.Point(643, 4);
            this.PaymentTypeLinkBox.Name = "PaymentTypeLinkBox";
            this.PaymentTypeLinkBox.Size = new System.Drawing.Size(115, 20);
            this.PaymentTypeLinkBox.TabIndex = 4;
            this.PaymentTypeLinkBox.OnEdited += new System.EventHandler(this.AbrDbcLinkBox_OnEdited);
            this.PaymentTypeLinkBox.OnSelecting += new System.EventHandler(this.PaymentTypeLinkBox_OnSelecting);
            // 
            // GetNumberButton
            // 
            this.GetNumberButton.Location = new System.Drawing.Point(437, 2);
            this.GetNumberButton.Name = "GetNumberButton";
            this.GetNumberButton.Size = new System.Drawing.Size(28, 20);
            this.GetNumberButton.TabIndex = 59;
            this.GetNumberButton.TabStop = false;
            this.GetNumberButton.Text = "№";
            this.GetNumberButton.UseVisualStyleBackColor = true;
            this.GetNumberButton.Click += new System.EventHandler(this.GetNumberButton_Click);
            // 
            // AbrDbcLinkBox
            // 
            this.AbrDbcLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AbrDbcLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AbrDbcLinkBox.EnteredText = "";
            this.AbrDbcLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.AbrDbcLinkBox.Location = new System.Drawing.Point(643, 30);
            this.AbrDbcLinkBox.Name = "AbrDbcLinkBox";
            this.AbrDbcLinkBox.Size = new System.Drawing.Size(115, 20);
            this.AbrDbcLinkBox.TabIndex = 5;
            this.AbrDbcLinkBox.OnEdited += new System.EventHandler(this.AbrDbcLinkBox_OnEdited);
            this.AbrDbcLinkBox.OnSelecting += new System.EventHandler(this.AbrDbcLinkBox_OnSelecting);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(553, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 61;
            this.label2.Text = "Аббревиатура:";
            // 
            // SumLabel
            // 
            this.SumLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SumLabel.AutoSize = true;
            this.SumLabel.Location = new System.Drawing.Point(213, 443);
            this.SumLabel.Name = "SumLabel";
            this.SumLabel.Size = new System.Drawing.Size(44, 13);
            this.SumLabel.TabIndex = 62;
            this.SumLabel.Text = "Сумма:";
            // 
            // SumSTORNumBox
            // 
            this.SumSTORNumBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SumSTORNumBox.Editing = false;
            this.SumSTORNumBox.ForceReadOnly = true;
            this.SumSTORNumBox.Location = new System.Drawing.Point(263, 440);
            this.SumSTORNumBox.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.SumSTORNumBox.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.SumSTORNumBox.Name = "SumSTORNumBox";
            this.SumSTORNumBox.Size = new System.Drawing.Size(141, 20);
            this.SumSTORNumBox.TabIndex = 63;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 84);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 13);
            this.label3.TabIndex = 65;
            this.label3.Text = "Договор:";
            // 
            // ContractLinkBox
            // 
            this.ContractLinkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ContractLinkBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ContractLinkBox.EnteredText = "";
            this.ContractLinkBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ContractLinkBox.Location = new System.Drawing.Point(103, 81);
            this.ContractLinkBox.Name = "ContractLinkBox";
            this.ContractLinkBox.Size = new System.Drawing.Size(655, 20);
            this.ContractLinkBox.TabIndex = 64;
            this.ContractLinkBox.OnEdited += new System.EventHandler(this.AbrDbcLinkBox_OnEdited);
            this.ContractLinkBox.OnSelecting += new System.EventHandler(this.ContractLinkBox_OnSelecting);
            // 
            // InfoLabel
            // 
            this.InfoLabel.ForeColor = System.Drawing.Color.Maroon;
            this.InfoLabel.Location = new System.Drawing.Point(379, 106);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(376, 27);
            this.InfoLabel.TabIndex = 66;
            this.InfoLabel.Text = "Внимание! При изменении договора, аббревиатуры или источника финансирования элемен" +
                "ты инвентаризации удаляются!";
            this.InfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // InventoryDocumentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ContractLinkBox);
            this.Controls.Add(this.SumSTORNumBox);
            this.Controls.Add(this.SumLabel);
            this.Controls.Add(this.AbrDbcLinkBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.GetNumberButton);
            this.Controls.Add(this.PaymentTypeLinkBox);
            this.Controls.Add(this.PrintButton);
            this.Controls.Add(this.SetInventarisationButton);
            this.Controls.Add(this.FillAmountButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.StatusComboBoxTbl);
            this.Controls.Add(this.RemainsButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.DateLabel);
            this.Controls.Add(this.DateRaldaViaDateBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.NumberDbcTextBox);
            this.Controls.Add(this.PostLabel);
            this.Controls.Add(this.PostRaldaViaLinkBox);
            this.Controls.Add(this.PaymentTypeLabel);
            this.Controls.Add(this.StorageLabel);
            this.Controls.Add(this.StorageRaldaViaLinkBox);
            this.FetchMode = GEst.UI.FetchMode.Process;
            this.MinimumSize = new System.Drawing.Size(763, 464);
            this.Name = "InventoryDocumentForm";
            this.Size = new System.Drawing.Size(763, 464);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.presetProvider)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		/// <summary>
		/// Designer-created controls. Those bound in CustomInitControls read and write document
		/// attributes; the labels are static text.
		/// </summary>
		private VCLibDateBox DateRaldaViaDateBox;
		private DbcTextBox NumberDbcTextBox;
		private VCLibLinkBox PostRaldaViaLinkBox;
		private VCLibLinkBox StorageRaldaViaLinkBox;
		private System.Windows.Forms.Label DateLabel;
		private System.Windows.Forms.Label NumberLabel;
		private System.Windows.Forms.Label PostLabel;
		private System.Windows.Forms.Label PaymentTypeLabel;
		private System.Windows.Forms.Label StorageLabel;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button RemainsButton;
		private DbcComboBoxTbl StatusComboBoxTbl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button FillAmountButton;
		private System.Windows.Forms.Button SetInventarisationButton;
		private System.Windows.Forms.Button PrintButton;
		private VCLibLinkBox PaymentTypeLinkBox;
		private System.Windows.Forms.Button GetNumberButton;
        private VCLibLinkBox AbrDbcLinkBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label SumLabel;
        private STORNumBox SumSTORNumBox;
        private System.Windows.Forms.Label label3;
        private VCLibLinkBox ContractLinkBox;
        private DbcListView2 PreparatListView;
        private System.Windows.Forms.Label InfoLabel;
	}
}
