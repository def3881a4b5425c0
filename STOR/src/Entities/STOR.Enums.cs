namespace STOR.Entities
{
	// Named values of the choice attributes, for code that compares or sets them as
	// (int)Enum.Member. Each value is the choice constant of its entity (the nested _X classes),
	// so a renumbered choice is renumbered here too.

	/// <summary>
	/// State of an invoice (STORAGE_INVOICE.State), as the invoice lists filter it.
	/// </summary>
	public enum InvoiceState
	{
		/// <summary>Непроведенный</summary>
		New = STORAGE_INVOICE._State._0,
		/// <summary>Проведенный</summary>
		Active = STORAGE_INVOICE._State._1,
	}

	/// <summary>
	/// State of an invoice (STORAGE_INVOICE.State), as the invoice forms read it.
	/// </summary>
	public enum INVOICE_STATE
	{
		/// <summary>Проведенный</summary>
		Posted = STORAGE_INVOICE._State._1,
	}

	/// <summary>
	/// State of an invoice (STORAGE_INVOICE.State), as the server processes read it.
	/// </summary>
	public enum StatesInvoice
	{
		/// <summary>Непроведенный</summary>
		NotHeld = STORAGE_INVOICE._State._0,
		/// <summary>Проведенный</summary>
		Held = STORAGE_INVOICE._State._1,
	}

	/// <summary>
	/// Status of a storage application (STORAGE_APPLICATION.Status) as the application lists
	/// filter it: open are New, NewByOtherStorage and Accepted; closed are Closed, Canceled and
	/// StornoFromRecipient.
	/// </summary>
	public enum StorageApplicationStatus
	{
		/// <summary>Новая, не отправлена</summary>
		New = STORAGE_APPLICATION._Status._0,
		/// <summary>Отправлена: new for the supplying storage</summary>
		NewByOtherStorage = STORAGE_APPLICATION._Status._1,
		/// <summary>Принята, выполнена частично</summary>
		Accepted = STORAGE_APPLICATION._Status._2,
		/// <summary>Выполнена: the supplying storage has made its invoices</summary>
		Closed = STORAGE_APPLICATION._Status._3,
		/// <summary>Отменена</summary>
		Canceled = STORAGE_APPLICATION._Status._4,
		/// <summary>Отменена получателем заявки (the supplying storage); it may be sent again</summary>
		StornoFromRecipient = STORAGE_APPLICATION._Status._5,
	}

	/// <summary>
	/// Status of a storage application (STORAGE_APPLICATION.Status) in the send/accept process:
	/// the requesting storage sends (NotSend or Fromwarehouse to Send), the supplying storage
	/// turns it back (Send to Acceptable) or makes its invoices (Invoiced). Acceptable and
	/// Fromwarehouse are the same status seen from the two storages.
	/// </summary>
	public enum StatesStorageApp
	{
		NotSend = STORAGE_APPLICATION._Status._0,
		Send = STORAGE_APPLICATION._Status._1,
		Invoiced = STORAGE_APPLICATION._Status._3,
		Acceptable = STORAGE_APPLICATION._Status._5,
		Fromwarehouse = STORAGE_APPLICATION._Status._5,
	}

	/// <summary>
	/// Status of an inventory document (INVENTORY_DOCUMENT.Status) as the document lists filter
	/// it: "Открытые" (Open), "Закрытые" (Canceled: counting closed, not yet held) and
	/// "Проведенные" (Close). The values follow the document's course 0, 1, 2 (see
	/// StatesInventoryDocument), which the document form's buttons rely on.
	/// </summary>
	public enum InventoryDocumentStatus
	{
		Open = INVENTORY_DOCUMENT._Status._0,
		Canceled = INVENTORY_DOCUMENT._Status._1,
		Close = INVENTORY_DOCUMENT._Status._2,
	}

	/// <summary>
	/// Status of an inventory document (INVENTORY_DOCUMENT.Status) in the holding process:
	/// Builded becomes Formed once every element is counted, Formed becomes Held once the
	/// surplus and shortage invoices are made.
	/// </summary>
	public enum StatesInventoryDocument
	{
		Builded = INVENTORY_DOCUMENT._Status._0,
		Formed = INVENTORY_DOCUMENT._Status._1,
		Held = INVENTORY_DOCUMENT._Status._2,
	}

	/// <summary>
	/// Statuses of documents that may no longer be changed or deleted: an inventory document
	/// being held (Deployed) or held (Approved), a storage application partly or fully executed.
	/// </summary>
	public enum DocumentStatus
	{
		/// <summary>INVENTORY_DOCUMENT.Status: counting closed, the save checks the balances</summary>
		Deployed = INVENTORY_DOCUMENT._Status._1,
		/// <summary>INVENTORY_DOCUMENT.Status: held</summary>
		Approved = INVENTORY_DOCUMENT._Status._2,
		/// <summary>STORAGE_APPLICATION.Status: executed in part</summary>
		PartlyCompleted = STORAGE_APPLICATION._Status._2,
		/// <summary>STORAGE_APPLICATION.Status: executed</summary>
		Completed = STORAGE_APPLICATION._Status._3,
	}

	/// <summary>
	/// Reason of a write-off (INVOICE_WRITE_OFF.Reason) set by the processes that make one.
	/// </summary>
	public enum REASON_FOR_INVOICE_WRITE_OFF
	{
		/// <summary>
		/// The shortage of an inventory: "Самопроизвольная утеря товара". It is 6 or more, as a
		/// write-off of marked goods under scheme 552 requires.
		/// </summary>
		InventoryDocument = INVOICE_WRITE_OFF._Reason._13,
	}

	/// <summary>
	/// Type of a scanned inventory element (SCANNED_INVENTORY_ELEMENTS.Type); an element without
	/// a type is compared with its remains when the inventory is held.
	/// </summary>
	public enum SCANNED_INVENTORY_ELEMENTS_TYPES
	{
		/// <summary>The code was not found on the shelf: it goes into the shortage write-off.</summary>
		Writeoff = SCANNED_INVENTORY_ELEMENTS._Type._1,
	}

	/// <summary>
	/// Status of a message to the disposal registrator (REGISTRATOR_MESSAGE.Status). Draft and
	/// WaitingForProcessing have the codes of "Создано" and "Сообщение отправлено" of
	/// MARK_MESSAGE.Status, so they are also compared with MDLP messages.
	/// </summary>
	public enum MdlpMessageStatus
	{
		/// <summary>Черновик</summary>
		Draft = REGISTRATOR_MESSAGE._Status._0,
		/// <summary>Ожидает обработки</summary>
		WaitingForProcessing = REGISTRATOR_MESSAGE._Status._1,
		/// <summary>Результат содержит ошибки</summary>
		ProcessedWithErrors = REGISTRATOR_MESSAGE._Status._2,
		/// <summary>Ошибки отсутствуют, ожидайте результата</summary>
		WaitingForReslt = REGISTRATOR_MESSAGE._Status._3,
		/// <summary>Ответ содержит ошибки</summary>
		ResultWithErrors = REGISTRATOR_MESSAGE._Status._4,
		/// <summary>Отменен</summary>
		Cancel = REGISTRATOR_MESSAGE._Status._5,
	}

	/// <summary>
	/// Status of a message to MDLP (MARK_MESSAGE.Status): the ones from which it may be sent.
	/// </summary>
	public enum MarkMessageStatus
	{
		/// <summary>Создано</summary>
		Draft = MARK_MESSAGE._Status._0,
		/// <summary>Ошибка</summary>
		ResultWithErrors = MARK_MESSAGE._Status._4,
	}

	/// <summary>
	/// Codes of MDLP: document (schema) codes, message types and statuses.
	/// </summary>
	public static class MDLP
	{
		/// <summary>
		/// Code of the incoming MDLP document (MARK_SCHEMES.Code of MARK_MESSAGE.Schema).
		/// </summary>
		public enum MdlpMessageTypeId
		{
			/// <summary>601: уведомление о перемещении (передаче) товара получателю</summary>
			SERVICE_NEW_OPERATION_TYPE = 601,
		}

		/// <summary>
		/// Codes of the MDLP documents STOR makes (MARK_SCHEMES.Code). The "WriteOff" variant of a
		/// disposal registrator report is the one for codes the report could not withdraw.
		/// </summary>
		public enum MdlpMessageSchemaId
		{
			/// <summary>252: отказ получателя от приемки</summary>
			ServiceReceivingRefuseAccept = 252,
			/// <summary>10511: отчет РВ о розничной продаже</summary>
			DISPOSALRetailSale = 10511,
			/// <summary>10513: отчет РВ об ошибках кодов розничной продажи</summary>
			DISPOSALRetailSaleWriteOff = 10513,
			/// <summary>10521: отчет РВ об отпуске по рецепту</summary>
			DISPOSALSaleWholesaleToPerson = 10521,
			/// <summary>10523: отчет РВ об ошибках кодов отпуска по рецепту</summary>
			DISPOSALSaleWholesaleToPersonWriteOff = 10523,
			/// <summary>10531: отчет РВ о выдаче для медицинского применения</summary>
			ForOwnNeeds = 10531,
			/// <summary>10532: отчет РВ об ошибках кодов выдачи для медицинского применения</summary>
			ForOwnNeedsWriteOff = 10532,
		}

		/// <summary>
		/// Message types: of a message to the disposal registrator (REGISTRATOR_MESSAGE.MessageType)
		/// and of a message to MDLP (MARK_MESSAGE.MessageType).
		/// </summary>
		public enum MdlpMessageType
		{
			/// <summary>MARK_MESSAGE.MessageType 0: a document STOR sent, with its receipt</summary>
			StatusReceiptPackage = MARK_MESSAGE._MessageType._0,
			/// <summary>REGISTRATOR_MESSAGE.MessageType: проверка кодов маркировки</summary>
			RvCheckCodeRequest = REGISTRATOR_MESSAGE._MessageType._1,
			/// <summary>REGISTRATOR_MESSAGE.MessageType: отчет о выбытии</summary>
			RVRequestDisposalReport = REGISTRATOR_MESSAGE._MessageType._2,
			/// <summary>REGISTRATOR_MESSAGE.MessageType: регистрация операции</summary>
			RVRequestAddOperation = REGISTRATOR_MESSAGE._MessageType._3,
		}

		/// <summary>
		/// Reasons of a write-off (INVOICE_WRITE_OFF.Reason) that decide how MDLP is told: the
		/// reason codes are sent as they are, 5 as a transfer to the supplier, 24 and 26 with the
		/// export country.
		/// </summary>
		public enum MdlpInvoiceWriteOffFormId
		{
			/// <summary>Only expired goods may be written off for this reason.</summary>
			Expired = INVOICE_WRITE_OFF._Reason._2,
			BreackageLegalProperties = INVOICE_WRITE_OFF._Reason._3,
			WithdrawalDestroy = INVOICE_WRITE_OFF._Reason._4,
			/// <summary>Sent to MDLP as a transfer (415) to the write-off's supplier.</summary>
			WithdrawalWholesale = INVOICE_WRITE_OFF._Reason._5,
			WithdrawalExport = INVOICE_WRITE_OFF._Reason._24,
			WithdrawalExportFromTheForm = INVOICE_WRITE_OFF._Reason._26,
		}

		/// <summary>
		/// Processing status of a document in MDLP (MARK_MESSAGE.MarkStatus).
		/// </summary>
		public enum MdlpMessageMarkStatus
		{
			/// <summary>Processed by MDLP; with 6, a status that is not asked for again.</summary>
			DocumentAccepted = MARK_MESSAGE._MarkStatus._4,
		}
	}

	/// <summary>States of a payment (PAYMENT.State).</summary>
	public enum PaymentStates
	{
		Completed = PAYMENT._State._3,
		ErrorDuringProcessing = PAYMENT._State._2,
	}

	/// <summary>How an inventory element was made (INVENTORY_ELEMENTS.CreateType): filled from the rest (Old) or added by the user (New).</summary>
	public enum CreateTypes
	{
		Old = INVENTORY_ELEMENTS._CreateType._0,
		New = INVENTORY_ELEMENTS._CreateType._1,
	}

	/// <summary>An inventory element added by the user, with no base document: its remains or scans must make up its amount.</summary>
	public enum InventoryElementCreateType
	{
		WithoutBaseDocument = INVENTORY_ELEMENTS._CreateType._1,
	}

	/// <summary>Kinds of supplier contract the posting checks tell apart.</summary>
	public enum TypesContract
	{
		Cession = SUPPLIER_CONTRACT._ContractType._4,
	}

	/// <summary>States of an invoice (STORAGE_INVOICE.State): Registered is entered and not posted.</summary>
	public enum StorageInvoiceState
	{
		Registered = STORAGE_INVOICE._State._0,
	}

	/// <summary>A scan only shown in the inventory (SCANNED_INVENTORY_ELEMENTS.Type), not counted.</summary>
	public enum ScannedInventoryElementsType
	{
		Show = SCANNED_INVENTORY_ELEMENTS._Type._0,
	}

	/// <summary>States of an MDLP inventory document (MDLP_INVENTORY_DOCUMENT.Status), compared with it as they are.</summary>
	public static class MDLP_INVENTORY_DOCUMENT_STATES_
	{
		/// <summary>Checked against the marking register to the end (FillMdlpInventoryDocumentProcess): it may be
		/// deleted; while it is being checked it may not.</summary>
		public const int PROCESS = MDLP_INVENTORY_DOCUMENT._Status._6;
	}

	public enum MDLPInventoryDocumentStatus
	{
		/// <summary>Checked to the end: a storage's accounting system may start another one.</summary>
		MDLPStatusSent = MDLP_INVENTORY_DOCUMENT._Status._6,
	}

	/// <summary>Processing states of an MDLP document (MARK_MESSAGE.MarkStatus), compared with it as they are.</summary>
	public static class MARK_STATES_
	{
		public const int Completed = MARK_MESSAGE._MarkStatus._4;
	}

	/// <summary>States of an invoice (STORAGE_INVOICE.State), compared with it as they are: a draft is not posted.</summary>
	public static class StorageInvoiceStates
	{
		public const int DRAFT = STORAGE_INVOICE._State._0;
	}
}
