/*
 * Defines an invoice line entity on top of ELEMENT. It exposes typed accessors over the inherited
 * Fields store, factory lookups, defaults, colour styles and validation rules, plus static helpers
 * that fill a line from other sources. GetBgAmount converts an amount between package types by the
 * goods' coefficients, and GetRemainsAmount does the same by a remains record's coefficients;
 * RecalculateItem, FillInvoisItem and InternalValidate use them to keep TotalApplicationCount in
 * step with Amount and PackageType. FillItemFromContractElement and FillInvoisItem copy data in
 * from a contract element or a remains record. FillItemFromMark matches marking and box codes from
 * a notification against a storage invoice's lines and containers. GetRequiredAttributes lists the
 * paths that GetStyle and InternalValidate read, so those methods and that list change together.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GEst;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Common.UI;
using GEst.Description;
using GEst.Expression;
using Newtonsoft.Json;
using PHARM.Entities;
using STOR.MarkServiceTypeAutoCreating;
using VCLib.Exceptions;
using VCLib.Extensions.BaseObject;

#endregion

namespace STOR.Entities
{
    /// <summary>
	/// Объект "Элемент медицинской накладной". Таблица в БД "INVOICE_ITEM".
	/// </summary>
	[Serializable()]
	public class INVOICE_ITEM: ELEMENT
    {

        /// <summary>
        /// Имя атрибута "Цена производителя". Псевдоним в БД "PRODUCER_PRICE".
        /// </summary>
        public const string aProducerPrice = "ProducerPrice"; 

        /// <summary>
        /// Имя атрибута "Отметить". Псевдоним в БД "MARK_CHECK".
        /// </summary>
        public const string aMarkCheck = "MarkCheck"; 

        /// <summary>
        /// Имя атрибута "Сканер". Псевдоним в БД "SCANER_CHECK".
        /// </summary>
        public const string aScanerCheck = "ScanerCheck"; 

        /// <summary>
        /// Имя атрибута "Barcode". Псевдоним в БД "BARCODE".
        /// </summary>
        public const string aBarcode = "Barcode";

        /// <summary>
        /// Имя атрибута "Кол-во упак.". Псевдоним в БД "QUANTITY_IN_PACKAGE".
        /// </summary>
        public const string aQuantityInPackage = "QuantityInPackage";

        /// <summary>
        /// Имя атрибута "Сумма". Псевдоним в БД "SUM".
        /// </summary>
        public const string aSum = "Sum";

        /// <summary>
        /// Имя атрибута "Итого". Псевдоним в БД "TOTAL_AMOUNT".
        /// </summary>
        public const string aTotalAmount = "TotalAmount"; 

        /// <summary>
        /// Имя атрибута "Цена реализации". Псевдоним в БД "Selling_Price".
        /// </summary>
        public const string aSellingPrice = "SellingPrice"; 

        /// <summary>
        /// Имя атрибута "Инвойс". Псевдоним в БД "STORAGE_INVOICE".
        /// </summary>
        public const string pStorageInvoice = "StorageInvoice"; 

        /// <summary>
        /// Имя атрибута "Остаток". Псевдоним в БД "REMAINS".
        /// </summary>
        public const string pRemains = "Remains"; 

        /// <summary>
        /// Имя атрибута "Вид оплаты". Псевдоним в БД "PAYMENT_TYPE".
        /// </summary>
        public const string pPaymentType = "PaymentType"; 

        /// <summary>
        /// Имя атрибута "Договор". Псевдоним в БД "SUPPLIER_CONTRACT".
        /// </summary>
        public const string pSupplierContract = "SupplierContract"; 

        /// <summary>
        /// Имя атрибута "Элемент контракта". Псевдоним в БД "CONTRACT_ELEMENTS".
        /// </summary>
        public const string pContractElements = "ContractElements"; 

        /// <summary>
        /// Имя атрибута "Склад". Псевдоним в БД "STORAGE".
        /// </summary>
        public const string pStorage = "Storage"; 

        /// <summary>
        /// Имя атрибута "Предварительный остаток". Псевдоним в БД "PREPARE_REMAINS".
        /// </summary>
        public const string pPrepareRemains = "PrepareRemains"; 

        /// <summary>
        /// Имя атрибута "Доп. свойства документа". Псевдоним в БД "STORAGE_INVOICE_ADD".
        /// </summary>
        public const string pStorageInvoiceAdd = "StorageInvoiceAdd"; 

        /// <summary>
        /// Имя атрибута "Контрагент". Псевдоним в БД "SUPPLIER_CONTRACT_ABR".
        /// </summary>
        public const string pSupplierContractAbr = "SupplierContractAbr";

        /// <summary>
        /// Имя атрибута "Распакованная SSCC". Псевдоним в БД "UNPACK_SSCC_MARK_MESSAGE".
        /// </summary>
        public const string pUnpackSSCCMarkMessage = "UnpackSSCCMarkMessage"; 

        /// <summary>
        /// Имя атрибута "Информация о SSCC". Псевдоним в БД "INFO_SSCC_MARK_MESSAGE".
        /// </summary>
        public const string pInfoSSCCMarkMessage = "InfoSSCCMarkMessage";

        /// <summary>
        /// Имя атрибута "Элемент инвойса". Псевдоним в БД "INVOICE_ITEM".
        /// </summary>
        public const string pInvoiceItem = "InvoiceItem"; 

        /// <summary>
        /// Имя атрибута "Сообщение". Псевдоним в БД "REGISTRATOR_MESSAGE".
        /// </summary>
        public const string pRegistratorMessage = "RegistratorMessage"; 

        /// <summary>
        /// Имя атрибута "Короб". Псевдоним в БД "SSCC".
        /// </summary>
        public const string pSSCC = "SSCC"; 

        /// <summary>
        /// Имя атрибута "Дополнительные коды маркировки". Псевдоним в БД "INVOICE_ITEM_ADD".
        /// </summary>
        public const string lInvoiceItemAdd = "InvoiceItemAdd";

        /// <summary>
        /// Имя атрибута "Дополнительные реквизиты для уничтожения". Псевдоним в БД "DESTRUCTION_ITEM_INFO".
        /// </summary>
        public const string lDestructionItemInfo = "DestructionItemInfo"; 

        /// <summary>
        /// Имя атрибута "Выдача препарата пациенту". Псевдоним в БД "PATIENT_DRUG_DELIVERY".
        /// </summary>
        public const string cPatientDrugDeliverys = "PatientDrugDeliverys"; 

        /// <summary>
        /// Имя атрибута "Сообщения MessageRecord". Псевдоним в БД "MESSAGE_RECORD".
        /// </summary>
        public const string cMarkMessages = "MarkMessages";

        /// <summary>
        /// Описание объекта в базе данных.
        /// </summary>
        public new const string ObjectDescription = "Элемент медицинской накладной";

        /// <summary>
        /// Сущность объекта для базы данных.
        /// </summary>
		public new const string _Entity = "STOR.INVOICE_ITEM";
		/// <summary>
		/// sigClassName, EntityName and _ElementCode all hold the same value as _Entity, so the
		/// four names always refer to one entity string and change together.
		/// </summary>
		public const string sigClassName = _Entity;
		public const string EntityName = _Entity;
		public const string _ElementCode = _Entity;

        /// <summary>
        /// Конструктор нового объекта.
        /// </summary>
		public INVOICE_ITEM() : base("STOR.INVOICE_ITEM") { }

        /// <summary>
        /// Конструктор нового объекта.
        /// </summary>
		protected INVOICE_ITEM(string DataName) : base(DataName) { }

        /// <summary>
        /// Constructor for an instance bound to a description, apartment and primary key value; the
        /// KernelGetObject override below is its caller here.
        /// </summary>
        protected INVOICE_ITEM(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }

        /// <summary>
        /// Конструктор для клонирования объектов.
        /// </summary>
        protected INVOICE_ITEM(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #region BaseObject

        /// <summary>
        /// Both factory overrides return INVOICE_ITEM, so objects built through them keep this
        /// class and its accessors instead of a bare base instance.
        /// </summary>
        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) {
			return new INVOICE_ITEM(od, apartment, pkValue);
		}

		/// <summary>
		/// The parameterless form passes this instance's DataName, so the new object shares the
		/// entity name of the one it was made from.
		/// </summary>
		protected override BaseObject KernelGetObject() {
			return new INVOICE_ITEM(DataName);
		}




		#endregion

		#region Атрибуты
		/// <summary>
		/// Получает атрибут "Цена производителя" (Псевдоним в БД - "PRODUCER_PRICE").
		/// </summary>
		public DecimalField ProducerPrice {
			// Each attribute accessor looks the field up by its name constant and casts it; if the
			// stored field has another type the cast throws InvalidCastException, so a constant
			// and its field type must match.
			get { return (DecimalField)Fields[aProducerPrice]; }			
		}


		/// <summary>
		/// Получает атрибут "Отметить" (Псевдоним в БД - "MARK_CHECK").
		/// </summary>
		public BoolField MarkCheck {
			get { return (BoolField)Fields[aMarkCheck]; }			
		}
		
		

		/// <summary>
		/// Получает атрибут "Сканер" (Псевдоним в БД - "SCANER_CHECK").
		/// </summary>
		public BoolField ScanerCheck {
			get { return (BoolField)Fields[aScanerCheck]; }			
		}
		
		/// <summary>
		/// Получает атрибут "Barcode" (Псевдоним в БД - "BARCODE").
		/// </summary>
		public StringField Barcode {
			get { return (StringField)Fields[aBarcode]; }	
		}

		/// <summary>
		/// Получает атрибут "Кол-во упак." (Псевдоним в БД - "QUANTITY_IN_PACKAGE").
		/// </summary>
		public DecimalField QuantityInPackage
		{
			get { return (DecimalField)Fields[aQuantityInPackage]; }
		}

		/// <summary>
		/// Получает атрибут "Цена реализации" (Псевдоним в БД - "SELLING_PRICE").
		/// </summary>
		public DecimalField SellingPrice
		{
			get { return (DecimalField)Fields[aSellingPrice]; }
		}
		

        #endregion

        #region Объектные свойства

        /// <summary>
        /// Получает или задает значение свойства "Инвойс" (Псевдоним в БД - "STORAGE_INVOICE").
        /// </summary>
		public STORAGE_INVOICE StorageInvoice {
            // Object links read and write the referenced object through the field's Value; a
            // reference cast of null yields null, so an unset link reads as null rather than
            // throwing.
            get { return (STORAGE_INVOICE)Fields[pStorageInvoice].Value; }
            set { Fields[pStorageInvoice].Value = value; }
		}

        /// <summary>
        /// Получает или задает значение свойства "Остаток" (Псевдоним в БД - "REMAINS").
        /// </summary>
		public REMAINS Remains {
            get { return (REMAINS)Fields[pRemains].Value; }
            set { Fields[pRemains].Value = value; }
		}

        /// <summary>
        /// Получает или задает значение свойства "Договор" (Псевдоним в БД - "SUPPLIER_CONTRACT").
        /// </summary>
		public SUPPLIER_CONTRACT SupplierContract {
            get { return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; }
            set { Fields[pSupplierContract].Value = value; }
		}

        /// <summary>
        /// Получает или задает значение свойства "Предварительный остаток" (Псевдоним в БД - "PREPARE_REMAINS").
        /// </summary>
		public REMAINS PrepareRemains {
            get { return (REMAINS)Fields[pPrepareRemains].Value; }
            set { Fields[pPrepareRemains].Value = value; }
		}

        /// <summary>
        /// Получает или задает значение свойства "Доп. свойства документа" (Псевдоним в БД - "STORAGE_INVOICE_ADD").
        /// </summary>
        public STORAGE_INVOICE_ADD StorageInvoiceAdd {
            // Initialize sets this link from StorageInvoice when that invoice is a
            // STORAGE_INVOICE_ADD, and FillInvoisItem copies it from a remains record.
            get { return (STORAGE_INVOICE_ADD)Fields[pStorageInvoiceAdd].Value; }
            set { Fields[pStorageInvoiceAdd].Value = value; }
        }

        /// <summary>
        /// Получает или задает значение свойства "Контрагент" (Псевдоним в БД - "SUPPLIER_CONTRACT_ABR").
        /// </summary>
		public SUPPLIER_CONTRACT_ABR SupplierContractAbr {
            get { return (SUPPLIER_CONTRACT_ABR)Fields[pSupplierContractAbr].Value; }
            set { Fields[pSupplierContractAbr].Value = value; }
        }

        /// <summary>
        /// Получает или задает значение свойства "Элемент инвойса" (Псевдоним в БД - "INVOICE_ITEM").
        /// </summary>
		public INVOICE_ITEM InvoiceItem {
            get { return (INVOICE_ITEM)Fields[pInvoiceItem].Value; }
            set { Fields[pInvoiceItem].Value = value; }
		}

        /// <summary>
        /// Получает или задает значение свойства "Короб" (Псевдоним в БД - "SSCC").
        /// </summary>
		public SHIPPING_CONTAINER SSCC {
            get { return (SHIPPING_CONTAINER)Fields[pSSCC].Value; }
            set { Fields[pSSCC].Value = value; }
		}

        /// <summary>
        /// Получает или задает значение свойства "Дополнительные коды маркировки" (Псевдоним в БД - "INVOICE_ITEM_ADD").
        /// </summary>
        public INVOICE_ITEM InvoiceItemAdd
        {
            // This link is typed as INVOICE_ITEM, so it points at another line of this same class.
            get { return (INVOICE_ITEM)Fields[lInvoiceItemAdd].Value; }
            set { Fields[lInvoiceItemAdd].Value = value; }
        }

        /// <summary>
        /// Получает или задает значение свойства "Дополнительные реквизиты для уничтожения" (Псевдоним в БД - "DESTRUCTION_ITEM_INFO").
        /// </summary>
        public DESTRUCTION_ITEM_INFO DestructionItemInfo {
            get { return (DESTRUCTION_ITEM_INFO)Fields[lDestructionItemInfo].Value; }
            set { Fields[lDestructionItemInfo].Value = value; }
        }

        /// <summary>
        /// Получает коллекцию дочерних объектов "Выдача препарата пациенту" (Псевдоним в БД - "PATIENT_DRUG_DELIVERY").
        /// </summary>
		public ChildList PatientDrugDeliverys {
			// Child collections return the field object itself cast to ChildList, not its Value;
			// members are read or added through the returned list.
			get { return (ChildList)Fields[cPatientDrugDeliverys]; }			
		}


        /// <summary>
        /// Получает коллекцию дочерних объектов "Сообщения MessageRecord" (Псевдоним в БД - "MESSAGE_RECORD").
        /// </summary>
		public ChildList MarkMessages {
			get { return (ChildList)Fields[cMarkMessages]; }			
		}
		
		#endregion

        #region Методы

        /// <summary>
        /// Возвращает новый экземпляр объекта "Элемент медицинской накладной" (Сущность в 
        /// базе данных - "STOR.INVOICE_ITEM").
        /// </summary>
        public static INVOICE_ITEM GetInstance(bool isNew = true, Apartment apartment = null) 
		{
		    // With no apartment the inherited static GetInstance creates the object; with one,
		    // creation goes through that apartment, the same kind of call
		    // FillItemFromContractElement makes on ii.Apartment for linked objects.
		    return apartment == null
		           ? (INVOICE_ITEM) GetInstance(_Entity, isNew)
		           : (INVOICE_ITEM) apartment.GetInstance(_Entity, isNew);
		}

        /// <summary>
        /// Возвращает экземпляр объекта "Элемент медицинской накладной" (Сущность в базе 
        /// данных - "STOR.INVOICE_ITEM") с указанным значением первичного ключа.
        /// </summary>
        /// <param name="primaryKey">Значение первичного ключа.</param>
        public static INVOICE_ITEM GetInstance(object primaryKey, Apartment apartment = null) 
		{
			// A call with only a bool argument binds to the overload above, since bool to bool
			// beats bool to object; to load by a key, pass a non-bool value.
			return apartment == null
			       ? (INVOICE_ITEM) GetInstance(_Entity, primaryKey)
			       : (INVOICE_ITEM) apartment.GetInstance(_Entity, primaryKey);
		}

        #endregion

        #region Переопределение

        /// <summary>
        /// base.Initialize runs first, so the defaults below are written after, and take the place
        /// of, anything the base sets on the same fields.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            // Both flags start false; FillItemFromMark sets MarkCheck true for lines whose code
            // appears in a notification, and GetStyle colours a line purple when ScanerCheck is
            // true.
            MarkCheck.Value = false;
            ScanerCheck.Value = false;

            // The as-cast yields null both when StorageInvoice is unset and when it is another
            // invoice kind, so StorageInvoiceAdd is left unchanged in those cases.
            STORAGE_INVOICE_ADD ca = StorageInvoice as STORAGE_INVOICE_ADD;
            if (ca != null) {
                StorageInvoiceAdd = ca;
            }
            // A new line starts at one unit per package and a zero selling price;
            // FillQuantityInPackage and FillInvoisItem may later replace QuantityInPackage.
            QuantityInPackage.Value = 1;
            SellingPrice.Value = 0;
        }

        /// <summary>
        /// Sets TotalPackageType and TotalApplicationCount from Amount and PackageType. Without
        /// PrepareRemains, the target type comes from the goods' "cWriteOff" product form. With
        /// PrepareRemains, it comes from the remains' "cWriteOff" link. Sum is Amount at Price, where both are set.
        /// </summary>
        public void RecalculateItem()
        {
            // Sum is written only when both operands are set, so clearing Amount or Price leaves
            // the previous Sum in place. Example: Amount 2.5 and Price 40 give Sum 100.
            if (!Amount.IsNull && !Price.IsNull)
                Fields[aSum].Value = Amount.Value * Price.Value;

            // Without a remains link, QuantityInPackage is refreshed as well; the remains branch
            // below never touches it.
            if (PrepareRemains == null)
            {
                if (BillOfGoods != null)
                {
                    // If the goods exist but return no cWriteOff form, neither TotalPackageType
                    // nor TotalApplicationCount is changed on this path.
                    var pf = BillOfGoods.GetAttribute("cWriteOff") as PRODUCT_FORM;
                    if (pf != null)
                    {
                        // The count is recomputed only with both a source package type and an
                        // amount; otherwise the old count stays while TotalPackageType is still
                        // moved to the write-off type.
                        if (PackageType != null && !Amount.IsNull)
                        {
                            TotalApplicationCount.Value = GetBgAmount(BillOfGoods, Amount.Value, PackageType, pf.PackageType);
                        }
                        TotalPackageType = pf.PackageType;
                    }
                }
                else
                {
                    // With no goods both converted fields are cleared, so totals from an earlier
                    // product do not remain on the line.
                    TotalPackageType = null;
                    TotalApplicationCount.IsNull = true;
                }

                // Runs after TotalPackageType is settled, because it reads that value to pick its
                // coefficient.
                FillQuantityInPackage();

                return;
            }

            // For a line tied to a remains record, the record's cWriteOff link sets the target
            // type, and the conversion uses the record's coefficients through GetRemainsAmount
            // rather than the goods'.
            var rlpt = PrepareRemains.GetAttribute("cWriteOff") as REMAINS_LINK_PACKAGE_TYPE;
            if (rlpt != null)
            {
                if (PackageType != null && !Amount.IsNull)
                {
                    // GetRemainsAmount has no null guard, so PackageType is checked here and
                    // rlpt.PackageType must be set. Example: Amount 2 with coefficient 10 and a
                    // multiplying coefficient type gives 20.
                    TotalApplicationCount.Value = GetRemainsAmount(PrepareRemains, Amount.Value, PackageType, rlpt.PackageType);
                }
                TotalPackageType = rlpt.PackageType;
            } 
            else
            {
                // When the remains give no cWriteOff link, both converted fields are cleared,
                // unlike the goods branch, which leaves them as they were when the form is
                // missing.
                TotalPackageType = null;
                TotalApplicationCount.IsNull = true;
            }
        }

		#endregion

		/// <summary>
		/// Returns an eleven-row, two-column array; each row repeats one attribute name in both
		/// columns, covering series, price, goods, comment, contract, expiration, document extras,
		/// storage, counterparty, marking code and conversion id.
		/// </summary>
		public static string[,] keyArray()
		{
			return new string[,]{
				{INVOICE_ITEM.aSeries, INVOICE_ITEM.aSeries},
				{INVOICE_ITEM.aPrice, INVOICE_ITEM.aPrice},
				{INVOICE_ITEM.pBillOfGoods, INVOICE_ITEM.pBillOfGoods},
				{INVOICE_ITEM.aComment, INVOICE_ITEM.aComment},
				{INVOICE_ITEM.pSupplierContract, INVOICE_ITEM.pSupplierContract},
				{INVOICE_ITEM.aExpirationDate, INVOICE_ITEM.aExpirationDate},
				{INVOICE_ITEM.pStorageInvoiceAdd, INVOICE_ITEM.pStorageInvoiceAdd},
				{INVOICE_ITEM.pStorage, INVOICE_ITEM.pStorage},
				{INVOICE_ITEM.pSupplierContractAbr, INVOICE_ITEM.pSupplierContractAbr},
				{INVOICE_ITEM.aGTINSerialNumber, INVOICE_ITEM.aGTINSerialNumber},
				{INVOICE_ITEM.aConversionId, INVOICE_ITEM.aConversionId},
			};
		}

	    /// <summary>
	    /// Path steps built from the same strings as the attribute constants; GetRequiredAttributes
	    /// and FillItemFromMark combine them into Path objects, so each string must stay equal to
	    /// its constant.
	    /// </summary>
	    public static readonly StepString siaProducerPrice = new StepString("ProducerPrice");
	    public static readonly StepString siaMarkCheck = new StepString("MarkCheck");
	    public static readonly StepString siaScanerCheck = new StepString("ScanerCheck");
	    public static readonly StepString siaBarcode = new StepString("Barcode");
        public static readonly StepString siaQuantityInPackage = new StepString("QuantityInPackage");
        public static readonly StepString siaSum = new StepString("Sum");
        public static readonly StepString siaTotalAmount = new StepString("TotalAmount");
        public static readonly StepString siaSellingPrice = new StepString("SellingPrice");

        /// <summary>
        /// Steps for the object links; sipStorageInvoice starts most of the validation paths in
        /// GetRequiredAttributes.
        /// </summary>
        public static readonly StepString sipStorageInvoice = new StepString("StorageInvoice");
        public static readonly StepString sipRemains = new StepString("Remains");
        public static readonly StepString sipPaymentType = new StepString("PaymentType");
        public static readonly StepString sipSupplierContract = new StepString("SupplierContract");
        public static readonly StepString sipContractElements = new StepString("ContractElements");
        public static readonly StepString sipStorage = new StepString("Storage");
        public static readonly StepString sipPrepareRemains = new StepString("PrepareRemains");
        public static readonly StepString sipStorageInvoiceAdd = new StepString("StorageInvoiceAdd");
        public static readonly StepString sipSupplierContractAbr = new StepString("SupplierContractAbr");
        public static readonly StepString sipUnpackSSCCMarkMessage = new StepString("UnpackSSCCMarkMessage");
        public static readonly StepString sipInfoSSCCMarkMessage = new StepString("InfoSSCCMarkMessage");
        public static readonly StepString sipInvoiceItem = new StepString("InvoiceItem");
        public static readonly StepString sipRegistratorMessage = new StepString("RegistratorMessage");
        public static readonly StepString sipSSCC = new StepString("SSCC");

        /// <summary>
        /// silDestructionItemInfo also serves as the error key for every destruction rule at the
        /// end of InternalValidate.
        /// </summary>
        public static readonly StepString silInvoiceItemAdd = new StepString("InvoiceItemAdd");
        public static readonly StepString silDestructionItemInfo = new StepString("DestructionItemInfo");

        public static readonly StepString sicPatientDrugDeliverys = new StepString("PatientDrugDeliverys");
        public static readonly StepString sicMarkMessages = new StepString("MarkMessages");

        /// <summary>
        /// Starts from the base set and adds paths by context. StyleContext gets exactly the three
        /// fields GetStyle tests. ValidationContext gets what InternalValidate, GetBgAmount and
        /// GetRemainsAmount walk through.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context) {
            var rvl = base.GetRequiredAttributes(context);
            if (context is StyleContext) {
                rvl.Add(siaAmount);
                rvl.Add(new Path(siaExpirationDate));
                rvl.Add(new Path(siaScanerCheck));
            }
            else if (context is ValidationContext) {
                rvl.Add(siaExpirationDate);
                // StepAs narrows the invoice to one entity before stepping on, so these paths
                // reach members that only that invoice kind has, such as the write-off reason and
                // date used by the expiration rule.
                rvl.Add(new Path(sipStorageInvoice, new StepAs("STOR.INVOICE_WRITE_OFF"), INVOICE_WRITE_OFF.sichReason));
                rvl.Add(new Path(sipStorageInvoice, new StepAs("STOR.INVOICE_WRITE_OFF"), STORAGE_INVOICE.siaDate));
                rvl.Add(new Path(sipStorageInvoice, new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage));
                rvl.Add(new Path(siaAmount));
                rvl.Add(new Path(siaSeries));
                rvl.Add(new Path(siaGTINSerialNumber));
                rvl.Add(new Path(sipPackageType));
                rvl.Add(new Path(sipTotalPackageType));
                rvl.Add(new Path(siaTotalAmount));
                rvl.Add(new Path(siaTotalApplicationCount));
                // Invoice date, the contract's type and the storage's Mark flag feed the
                // blocked-series rule, the contract-match rule and the marking-code rules in
                // InternalValidate.
                rvl.Add(new Path(sipStorageInvoice, STORAGE_INVOICE.siaDate));
                rvl.Add(new Path(sipStorageInvoice, STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sichTypeOfContract));
                rvl.Add(new Path(sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.siaMark));
                // Rate drives the fractional-amount rule. Series number, expiration and Active
                // drive the blocked-series rule. The product forms and their package types are
                // what the package checks and GetBgAmount read.
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.siaRate));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.siaGtin));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.siaEAN));
                rvl.Add(new Path(sipBillOfGoods, BaseObject.SSDisplayName));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.sicSeriess, SERIES.siaSerialNumber));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.sicSeriess, SERIES.siaExpirationDate));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.sicSeriess, SERIES.siaActive));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType));
                rvl.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.sipPackageType));
                // Remains-side paths match the goods-side ones for lines with a PrepareRemains,
                // whose conversion goes through the remains' own coefficients.
                rvl.Add(new Path(sipPrepareRemains, REMAINS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
                rvl.Add(new Path(sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, PRODUCT_FORM.sipPackageType));
                rvl.Add(new Path(siaBarcode));

                // Consumer paths cover a between-storage transfer's consumer and the storage's
                // consumer list with its write-off types.
                rvl.Add(new Path(sipStorageInvoice, new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer));
                rvl.Add(new Path(sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.sicConsumers, CONSUMER.sipConsumer));
                rvl.Add(new Path(sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.sicConsumers, CONSUMER.sichWriteOffType));

                // Destruction details are listed for the required-field checks at the end of
                // InternalValidate.
                rvl.Add(new Path(silDestructionItemInfo, DESTRUCTION_ITEM_INFO.siaRoszdravDecision));
                rvl.Add(new Path(silDestructionItemInfo, DESTRUCTION_ITEM_INFO.sichDestructionReason));
            }
            return rvl;
        }

        /// <summary>
        /// Returns a colour name for a style type, or the base style when no rule matches; each
        /// branch returns on the first rule that fits.
        /// </summary>
        public override string GetStyle(string styleType, string context) {
            if (styleType == "COLOR_TYPE") {
                if (!Amount.IsNull) {
                    // COLOR_TYPE: any positive amount is GREEN; zero, negative or unset falls
                    // through to the base.
                    if (Amount.Value > 0) {
                        return "GREEN";
                    }
                }
            }
            else if (styleType == "COLOR_TYPE2") {
                if (!ExpirationDate.IsNull) {
                    // Expired lines, and lines expiring within 90 days of the configured current
                    // time, are RED. An expiration exactly 90 days ahead still counts; one 91 days
                    // ahead does not.
                    if (ExpirationDate.Value <= LocalConfiguration.GetDateTime().AddDays(90)) {
                        return "RED";
                    }
                }
                // RED takes precedence: the scanner flag is only tested when the expiration rule
                // did not return.
                if (!ScanerCheck.IsNull) {
                    if (ScanerCheck.Value) {
                        return "PURPLE";
                    }
                }
            }
            return base.GetStyle(styleType, context);
        }

        /// <summary>
        /// Adds this entity's errors to the base result, keyed by this object and the step of the
        /// field at fault. The series, storage and later rules dereference StorageInvoice without a
        /// null check, so a line must belong to an invoice before it is validated.
        /// </summary>
        protected override ValidateErrorsCollection InternalValidate(ValidationContext context) {
            var rvl = base.InternalValidate(context);
            // Write-off invoices with reason value 2 reject a product whose expiration is still
            // after the invoice date. An invoice dated on or after the expiration passes.
            if (StorageInvoice is INVOICE_WRITE_OFF) {
                var io = (INVOICE_WRITE_OFF)StorageInvoice;
                if (!ExpirationDate.IsNull) {
                    if (!io.Date.IsNull) {
                        if (io.Reason.Value == 2) {
                            if (ExpirationDate.Value > io.Date.Value) {
                                rvl[this, siaExpirationDate] = "Срок годности препарата еще не истек";
                            }
                        }
                    }
                }
            }
            else {
                // Other invoices are checked only if they are a STORAGE_INVOICE_ADD with no
                // between-storage write-off link. Those get the expiration sanity check and, while
                // State is 0, the package consistency checks.
                var si = StorageInvoice as STORAGE_INVOICE_ADD;
                if (si != null) {
                    if (si.InvoiceWriteOffBetweenStorage == null) {
                        if (!ExpirationDate.IsNull) {
                            // Any expiration earlier than the start of the year 2000 is reported
                            // as mistyped.
                            if (ExpirationDate.Value < new DateTime(2000, 1, 1)) {
                                rvl[this, siaExpirationDate] = "Неправильно указан срок годности!";
                            }
                        }
                        // All five inputs must be present; if any is missing, the package checks
                        // are skipped rather than reported.
                        if (StorageInvoice.State.Value == 0) {
                            if (BillOfGoods != null) {
                                if (PackageType != null) {
                                    if (TotalPackageType != null) {
                                        if (!Amount.IsNull) {
                                            if (!TotalApplicationCount.IsNull) {
                                                var isPt = false;
                                                var isTPt = false;
                                                // Scans the goods' product forms once and stops
                                                // early when both PackageType and TotalPackageType
                                                // have been found; if either is absent from the
                                                // list, the package error is set.
                                                foreach (BaseObject pfChild in BillOfGoods.ProductForms) {
                                                    var pf = (PRODUCT_FORM)pfChild;
                                                    if (Equals(pf.PackageType, PackageType)) {
                                                        isPt = true;
                                                    }
                                                    if (Equals(pf.PackageType, TotalPackageType)) {
                                                        isTPt = true;
                                                    }
                                                    if (isPt && isTPt) {
                                                        break;
                                                    }
                                                }
                                                if (!isPt || !isTPt) {
                                                    // Every package failure writes the same message
                                                    // under the PackageType step, whichever check
                                                    // failed.
                                                    rvl[this, sipPackageType] = "Вид упаковки не совпадает с видом упаковки в справочнике препаратов!";
                                                }
                                                // When the goods have a write-off form,
                                                // TotalPackageType must equal its package type, and
                                                // TotalApplicationCount must equal what GetBgAmount
                                                // derives from Amount. A line edited without
                                                // RecalculateItem fails here. Example: Amount 3 with
                                                // coefficient 10 must show 30.
                                                var pf1 = BillOfGoods.GetAttribute("cWriteOff") as PRODUCT_FORM;
                                                if (pf1 != null) {
                                                    if (!Equals(pf1.PackageType, TotalPackageType)) {
                                                        rvl[this, sipPackageType] = "Вид упаковки не совпадает с видом упаковки в справочнике препаратов!";
                                                    }
                                                    else {
                                                        if (GetBgAmount(BillOfGoods, Amount.Value, PackageType, pf1.PackageType) !=
                                                            TotalApplicationCount.Value) {
                                                            rvl[this, sipPackageType] = "Вид упаковки не совпадает с видом упаковки в справочнике препаратов!";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A matching series that is marked Active blocks the line when the invoice date is on
            // or after that series' expiration; the loop stops at the first such match.
            if (!Series.IsNull) {
                if (BillOfGoods != null) {
                    foreach (BaseObject seriesObject in BillOfGoods.Seriess) {
                        var series = (SERIES)seriesObject;
                        if (Series.Value == series.SerialNumber.Value) {
                            if (series.Active.Value) {
                                if (StorageInvoice.Date.Value >= series.ExpirationDate.Value) {
                                    rvl[this, siaSeries] = "Серия заблокирована!";
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (!Amount.IsNull) {
                if (BillOfGoods != null) {
                    if (!BillOfGoods.Rate.IsNull) {
                        // fr is the part of Amount after the integer part: 2.25 gives 0.25. With
                        // Rate 4 the step is 0.25 and 0.25 % 0.25 is 0, so it passes. 2.3 gives
                        // 0.3 % 0.25 = 0.05 and fails. Rate 0 or 1 rejects any fraction, and the
                        // zero test comes before 1m / Rate, so no division by zero happens. A
                        // negative amount gives a fr that is not positive, so it is not checked.
                        var fr = Amount.Value - (int)Amount.Value;
                        if (fr > 0) {
                            if (BillOfGoods.Rate.Value == 0 || BillOfGoods.Rate.Value == 1 || fr % (1m / BillOfGoods.Rate.Value) != 0) {
                                rvl[this, siaAmount] = string.Format("Указанное количество({0}), для препарата '{1}', не соответствует коэффициенту дробления({2})!",
                                    Amount.Value, BillOfGoods.DisplayName, BillOfGoods.Rate.Value);
                            }
                        }
                    }
                }
            }

            // Storages with Mark set require the marking code to pass
            // STORAGE_INVOICE.GetParametrs, whose "error" entry is the message shown. They also
            // require the line's contract to equal the invoice's, unless the invoice contract's
            // type is 2.
            if (StorageInvoice.Storage.Mark.Value) {
                if (!GTINSerialNumber.IsEmpty) {
                    var error = STORAGE_INVOICE.GetParametrs(GTINSerialNumber.Value, false)["error"];
                    if (!string.IsNullOrEmpty(error)) {
                        rvl[this, siaGTINSerialNumber] = error;
                    }
                }
                if (StorageInvoice.SupplierContract != null) {
                    if (!Equals(SupplierContract, StorageInvoice.SupplierContract)) {
                        if (StorageInvoice.SupplierContract.TypeOfContract.Value != 2) {
                            rvl[this, sipSupplierContract] = "Не верно указан договор(не совпадает с накладной)!";
                        }
                    }
                }
                var tmp1 = StorageInvoice as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                if (tmp1 != null) {
                    if (tmp1.Consumer != null) {
                        foreach (CONSUMER consumer in tmp1.Storage.Consumers) {
                            if (Equals(tmp1.Consumer, consumer.Consumer)) {
                                break;
                            }
                        }
                    }
                }
            }

            // Destruction invoices require destruction details on every line.
            if (StorageInvoice is INVOICE_OF_DESTRUCTION)
            {
                if (DestructionItemInfo == null)
                {
                    rvl[this, silDestructionItemInfo] = "Обязательное поле";
                }
            }

            // Any attached details need a reason and a type, and type value 2 also needs a
            // non-empty decision text; all three rules share one error key.
            if (DestructionItemInfo != null)
            {
                if (DestructionItemInfo.DestructionReason.IsNull)
                {
                    rvl[this, silDestructionItemInfo] = "Причина уничтожения обязательное поле!";
                }
                if (DestructionItemInfo.DestructionType.IsNull)
                {
                    rvl[this, silDestructionItemInfo] = "Основание уничтожения обязательное поле!";
                }
                else if (DestructionItemInfo.DestructionType.Value == 2 && String.IsNullOrEmpty(DestructionItemInfo.RoszdravDecision.Value))
                {
                    rvl[this, silDestructionItemInfo] = "Реквизиты решения Росздравнадзора обязательное поле!";
                }
            }

            return rvl;
        }


        #region Производные свойства и методы

        /// <summary>
        /// Метод вычисляет количество в другом виде упаковки для остатка.
        /// </summary>
        /// <param name="r">Остаток</param>
        /// <param name="amount">Входное количество</param>
        /// <param name="ptOwn">Вид упаковки входного количества.</param>
        /// <param name="ptOther">Вид упаковки, количество которого нужно вычислить.</param>
        public static decimal GetRemainsAmount(REMAINS r, decimal amount, PACKAGE_TYPE ptOwn, PACKAGE_TYPE ptOther) {
            // The coefficient is looked up for the pair of package ids: a true coefficient type
            // multiplies, false divides. Both package types must be non-null, because their ids
            // are read without a guard. A zero coefficient with the dividing type throws
            // DivideByZeroException. Example: 1 with coefficient 3, dividing, gives 0.333333.
            decimal rvDecimal = 0;
            decimal rate = 1;
            rate = (decimal)r.GetAttribute("PackageCoefficient", ptOwn.PackageTypeID.Value, ptOther.PackageTypeID.Value);
            if ((bool)r.GetAttribute("PackageCoefficientType", ptOwn.PackageTypeID.Value, ptOther.PackageTypeID.Value)) {
                rvDecimal = amount * rate;
            }
            else {
                rvDecimal = amount / rate;
            }
            // Rounding to six places, halves away from zero, matches GetBgAmount, so a value
            // RecalculateItem stored and a value recomputed in InternalValidate agree.
            return Math.Round(rvDecimal, 6, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Метод вычисляет количество в другом виде упаковки для прайса.
        /// </summary>
        /// <param name="bg">Препарат</param>
        /// <param name="amount">Входное количество</param>
        /// <param name="ptOwn">Вид упаковки входного количества.</param>
        /// <param name="ptOther">Вид упаковки, количество которого нужно вычислить.</param>
        public static decimal GetBgAmount(BILL_OF_GOODS bg, decimal amount, PACKAGE_TYPE ptOwn, PACKAGE_TYPE ptOther)
        {
            decimal rvDecimal = 0;
            decimal rate = 1;
            // If either package type is missing, the method returns 0 instead of throwing, because
            // rvDecimal keeps its initial 0. Example: 5 with coefficient 12, multiplying, gives
            // 60.
            if ((ptOwn != null) && (ptOther != null))
            {
                rate = (decimal)bg.GetAttribute("PackageCoefficient", ptOwn.PackageTypeID.Value, ptOther.PackageTypeID.Value);
                if ((bool)bg.GetAttribute("PackageCoefficientType", ptOwn.PackageTypeID.Value, ptOther.PackageTypeID.Value))
                {
                    rvDecimal = amount * rate;
                }
                else
                {
                    rvDecimal = amount / rate;
                }
            }
            return Math.Round(rvDecimal, 6, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Loads the storage invoice, then walks a notification and records each marking code as an
        /// SGTINS child and each box code as a shipping container, linking them to existing lines
        /// and containers. obj may be a move_order_notification or a state_dispatch_notification;
        /// any other object leaves the invoice as fetched.
        /// </summary>
        public static string FillItemFromMark(object obj, STORAGE_INVOICE si)
        {
            var rv = string.Empty;
            // FetchAttributes is replaced, not extended, so earlier paths on si are dropped in
            // favour of date, number, contract and, for a stored invoice, the line and SGTIN
            // fields read below.
            si.FetchAttributes = new PathsCollection();
            si.FetchAttributes.Add(new Path(STORAGE_INVOICE.siaDate));
            si.FetchAttributes.Add(new Path(STORAGE_INVOICE.siaNumber));

            si.FetchAttributes.GetCollection(STORAGE_INVOICE.sipSupplierContract).Add(SUPPLIER_CONTRACT.GetPathsCollection());

            // Only a stored invoice has lines and SGTIN children to load; a new one is fetched
            // with the header paths alone.
            if (!si.IsNew)
            {
                si.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, siaGTINSerialNumber));
                si.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, siaMarkCheck));
                si.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, siaPrice));
                si.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, sichVAT));
                
                si.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicSgtinss));
                si.Fetch(true, true);
            }
            else
            {
                si.Fetch();
            }

            // An invoice that already holds SGTIN children is refused, so the same notification
            // cannot be applied twice; the message quotes the invoice number and date.
            if (si.Sgtinss.Count > 0)
            {
                throw new ClientInformationException(string.Format("Накладная(Номер:{0} Дата{1}), по реквизитам из документа МДЛП, уже существует! Удалите накладную!", si.Number.Value, si.Date.Value.ToString("dd.MM.yyyy")));
            }

            var itemDictionary = new Dictionary<string, INVOICE_ITEM>();
            var containerDictionary = new Dictionary<string, SHIPPING_CONTAINER>();
            // Lookup maps go from marking code to line and from box code to container.
            // Dictionary.Add throws on a duplicate or null key, so two lines with the same
            // GTINSerialNumber, or two containers with the same SSCC, abort the whole call.
            foreach (INVOICE_ITEM ii in si.InvoiceItems)
            {
                itemDictionary.Add(ii.GTINSerialNumber.Value, ii);
            }
            foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
            {
                containerDictionary.Add(sc.SSCC.Value, sc);
            }

            // The used-code list is shared by both code kinds, so any value repeated in the
            // notification, as SGTIN or SSCC, stops processing. i numbers SGTIN rows from 1. o
            // continues container numbering after the existing ones: with 3 containers, the first
            // new one gets 4.
            var listOfUsedMarksAndSscc = new List<string>();
            int i = 1;
            int o = si.ShippingContainers.Count + 1;
            var mst = obj as move_order_notification;
            if (mst != null)
            {
                foreach (move_order_notificationUnion d in mst.order_details)
                {
                    // Each detail's Item is either a plain string, handled as an SGTIN, or an
                    // sscc_detail object, handled as a box; an Item of any other type is skipped.
                    var gtin = d.Item as string;
                    if (gtin != null)
                    {
                        if (!listOfUsedMarksAndSscc.Contains(gtin))
                        {
                            listOfUsedMarksAndSscc.Add(gtin);
                        }
                        else
                        {
                            throw new ClientInformationException(string.Format("В документе МДЛП обнаружен дубликат SGTIN({0})!", gtin));
                        }

	                    // GetVat derives the VAT code from the reported VAT amount and cost; a
	                    // result of -1 means no range matched, and processing stops with an
	                    // exception.
	                    var vat = GetVat(d.vat_value, d.cost);
	                    var sgtins = (SGTINS)si.Sgtinss.AddNewChild();
                        sgtins.Sgtin.Value = gtin;
	                    if (vat != -1)
	                    {
	                        sgtins.VAT.Value = vat;
	                    }
	                    else
	                    {
                            throw new ClientInformationException(string.Format("В документе из МДЛП не правильно указан НДС!SGTIN({0})!", gtin));
	                    }
                        sgtins.Price.Value = d.cost;
                        sgtins.OrderNumber.Value = i;
                        INVOICE_ITEM ii;
                        // A matching line is marked and linked by its ElementID. A code with no
                        // line is still recorded and numbered, but its IdInvoiceItem stays unset.
                        if (itemDictionary.TryGetValue(gtin, out ii))
                        {
                            ii.MarkCheck.Value = true;
                            sgtins.IdInvoiceItem.Value = ii.ElementID.Value;
                        }
                        i++;
                    }
                    else
                    {
                        var sscc = d.Item as move_order_notificationUnionSscc_detail;
                        if (sscc != null)
                        {
                            if (!listOfUsedMarksAndSscc.Contains(sscc.sscc))
                            {
                                listOfUsedMarksAndSscc.Add(sscc.sscc);
                            }
                            else
                            {
                                throw new ClientInformationException(string.Format("В документе МДЛП обнаружен дубликат SSCC({0})!", sscc.sscc));
                            }
                            SHIPPING_CONTAINER sc;
                            // Known boxes are only marked. Unknown ones become new containers
                            // carrying cost, VAT amount and the invoice's contract, and go into
                            // the map so later lookups find them.
                            if (containerDictionary.TryGetValue(sscc.sscc, out sc))
                            {
                                sc.MarkCheck.Value = true;
                            }
                            else
                            {
                                sc = (SHIPPING_CONTAINER)si.ShippingContainers.AddNewChild();
                                sc.SSCC.Value = sscc.sscc;
                                sc.Price.Value = d.cost;
                                sc.Vat_Value.Value = d.vat_value;
                                sc.SupplierContract = si.SupplierContract;
                                if (si.SupplierContract != null)
                                {
                                    sc.SupplierContractAbr = si.SupplierContract.SupplierContractAbr;
                                }
                                sc.MarkCheck.Value = true;
                                sc.OrdinalNumber.Value = o;
                                containerDictionary.Add(sscc.sscc, sc);
                                o++;
                            }
                        }
                    }
                }
            }
            else
            {
                // Items and ItemsElementName are parallel arrays read by the shared index j, so
                // their lengths and order must match.
                var sio = obj as state_dispatch_notification;
                if (sio != null)
                {
                    int j = 0;
                    foreach (string mark in sio.order_details.Items)
                    {
                        ItemsChoiceType30 it = sio.order_details.ItemsElementName[j];
                        j++;
                        // Only the g choice is treated as an SGTIN; every other element name is
                        // handled as a box code.
                        if (it == ItemsChoiceType30.g)
                        {
                            if (!listOfUsedMarksAndSscc.Contains(mark))
                            {
                                listOfUsedMarksAndSscc.Add(mark);
                            }
                            else
                            {
                                throw new ClientInformationException(string.Format("В документе МДЛП обнаружен дубликат SGTIN({0})!", mark));
                            }
                            var sgtins = (SGTINS)si.Sgtinss.AddNewChild();
                            sgtins.Sgtin.Value = mark;
                            // Dispatch details carry no price or VAT, so both start at 0 and are
                            // copied from the matching line when one exists.
                            sgtins.VAT.Value = 0;
                            sgtins.Price.Value = 0;
                            sgtins.OrderNumber.Value = i;
                            INVOICE_ITEM ii;
                            if (itemDictionary.TryGetValue(mark, out ii))
                            {
                                ii.MarkCheck.Value = true;
                                sgtins.IdInvoiceItem.Value = ii.ElementID.Value;
                                sgtins.Price.Value = ii.Price.Value;
                                sgtins.VAT.Value = ii.VAT.Value;
                            }
                            i++;
                        }
                        else
                        {
                            if (!listOfUsedMarksAndSscc.Contains(mark))
                            {
                                listOfUsedMarksAndSscc.Add(mark);
                            }
                            else
                            {
                                throw new ClientInformationException(string.Format("В документе МДЛП обнаружен дубликат SSCC({0})!", mark));
                            }
                            SHIPPING_CONTAINER sc;
                            if (containerDictionary.TryGetValue(mark, out sc))
                            {
                                sc.MarkCheck.Value = true;
                            }
                            else
                            {
                                // New boxes from a dispatch notification get a contract and
                                // ordinal number but no price or VAT, unlike the move-order
                                // branch.
                                sc = (SHIPPING_CONTAINER)si.ShippingContainers.AddNewChild();
                                sc.SSCC.Value = mark;
                                sc.SupplierContract = si.SupplierContract;
                                if (si.SupplierContract != null)
                                {
                                    sc.SupplierContractAbr = si.SupplierContract.SupplierContractAbr;
                                }
                                sc.MarkCheck.Value = true;
                                sc.OrdinalNumber.Value = o;
                                containerDictionary.Add(mark, sc);
                                o++;
                            }
                        }
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Maps a VAT amount and a cost to a code by the share of cost left after removing VAT,
        /// rounded to two places. About 0.90 gives 1, about 0.80 gives 3 and about 0.82 gives 2,
        /// each within 0.01; anything else gives -1. Zero VAT or zero cost returns 0 and also
        /// avoids dividing by zero.
        /// </summary>
        public static int GetVat(decimal vat_value, decimal cost) {
            if (vat_value == 0 || cost == 0) {
                return 0;
            }
            // Example: cost 110 and VAT 10 give 100/110 = 0.909…, rounded to 0.91, inside
            // 0.89–0.91, so the result is 1. Cost 100 and VAT 20 give 0.80, so the result is 3.
            var coeff = Math.Round((cost - vat_value)/cost, 2);
            const decimal C_COEFF_0_NDS = 0.900M;
            const decimal C_COEFF_10_NDS = 0.800M;
            const decimal C_COEFF_18_NDS = 0.820M;
            const decimal C_RANGE = 0.01M;
            // The ranges are tested in order, so a coefficient of exactly 0.81, which lies in both
            // of the last two ranges, gets 3.
            if ((C_COEFF_0_NDS - C_RANGE) <= coeff && coeff <= (C_COEFF_0_NDS + C_RANGE)) {
                return 1;
            }
            if ((C_COEFF_10_NDS - C_RANGE) <= coeff && coeff <= (C_COEFF_10_NDS + C_RANGE)) {
                return 3;
            }
            if ((C_COEFF_18_NDS - C_RANGE) <= coeff && coeff <= (C_COEFF_18_NDS + C_RANGE)) {
                return 2;
            }
            return -1;
        }

        /// <summary>
        /// Goods and contract are re-obtained in the line's apartment with GetTheSame. The
        /// counterparty is loaded there using the element's Abr value as its key, so
        /// ce.SupplierContractAbr must be set. Price and VAT are copied as is.
        /// </summary>
        public static void FillItemFromContractElement(INVOICE_ITEM ii, CONTRACT_ELEMENTS ce)
        {
            ii.BillOfGoods = ce.BillOfGoods.GetTheSame<BILL_OF_GOODS>(BILL_OF_GOODS.GetPathsCollection(), ii.Apartment);
            ii.Price.Value = ce.Price.Value;
            ii.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)ii.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT_ABR",
                ce.SupplierContractAbr.Abr.Value);
            ii.SupplierContract = ce.SupplierContract.GetTheSame<SUPPLIER_CONTRACT>(SUPPLIER_CONTRACT.GetPathsCollection(), ii.Apartment);
            ii.VAT.Value = ce.VAT.Value;
            // The re-obtained goods must be non-null, since GetAttribute is called on them
            // directly. Without a cUnitPrice form, PackageType keeps its previous value.
            var pf = ii.BillOfGoods.GetAttribute("cUnitPrice") as PRODUCT_FORM;
            if (pf != null)
            {
                ii.PackageType = (PACKAGE_TYPE)ii.Apartment.GetInstance("PHARM.PACKAGE_TYPE", pf.PackageType.PackageTypeID.Value);
            }
            ii.RecalculateItem();
        }

        /// <summary>
        /// Needs both goods and TotalPackageType; if either is missing, QuantityInPackage is left
        /// as it was. Goods without a cUnitPrice form give 1.
        /// </summary>
        private void FillQuantityInPackage()
        {
            if ((BillOfGoods != null) && (TotalPackageType != null))
            {
                var po = BillOfGoods.GetAttribute("cUnitPrice") as PRODUCT_FORM;
                if (po != null)
                {
                    // The coefficient for the pair (TotalPackageType, unit-price package type) is
                    // stored directly, without consulting PackageCoefficientType as GetBgAmount
                    // does.
                    QuantityInPackage.Value = (decimal)BillOfGoods.GetAttribute("PackageCoefficient", TotalPackageType.PackageTypeID.Value, po.PackageType.PackageTypeID.Value);
                }
                else
                {
                    QuantityInPackage.Value = 1;
                }
            }
        }

        /// <summary>
        /// Copies identity, pricing, contract and marking fields from a remains record, and sets
        /// the record as PrepareRemains, which sends RecalculateItem down its remains branch.
        /// ProducerPrice is copied only when set, so an unset source keeps the line's current
        /// value.
        /// </summary>
        public static void FillInvoisItem(INVOICE_ITEM item, REMAINS rem)
        {
            item.BillOfGoods = rem.BillOfGoods;
            item.Series.Value = rem.Series.Value;
            item.LotNumber.Value = rem.LotNumber.Value;
            item.Comment.Value = rem.Comment.Value;
            item.ExpirationDate.Value = rem.ExpirationDate.Value;
            item.GTINSerialNumber.Value = rem.GTINSerialNumber.Value;
            item.Price.Value = rem.Price.Value;
            item.SupplierContract = rem.SupplierContract;
            item.SupplierContractAbr = rem.SupplierContractAbr;
            item.PrepareRemains = rem;
            item.StorageInvoiceAdd = rem.StorageInvoiceAdd;
            item.VAT.Value = rem.VAT.Value;
            item.ConversionId.Value = rem.ConversionId.Value;
            item.QuantityInPackage.Value = rem.QuantityInPackage.Value;
            if (!rem.ProducerPrice.IsNull)
            {
                item.ProducerPrice.Value = rem.ProducerPrice.Value;
            }
            // Package types already chosen on the line are kept; only missing ones default to the
            // remains' package type.
            if (item.PackageType == null)
            {
                item.PackageType = rem.PackageType;
            }
            if (item.TotalPackageType == null)
            {
                item.TotalPackageType = rem.PackageType;
            }
            // The count is filled only when Amount is set and no count exists yet, so an existing
            // count is never overwritten. A zero amount, or equal package types, copies Amount as
            // is; otherwise GetRemainsAmount converts with TotalPackageType as the source and
            // PackageType as the target.
            if (!item.Amount.IsNull && item.TotalApplicationCount.IsNull)
            {
                if (item.Amount.Value == 0)
                {
                    item.TotalApplicationCount.Value = item.Amount.Value;
                }
                else
                {
                    if (Equals(item.TotalPackageType, item.PackageType))
                    {
                        item.TotalApplicationCount.Value = item.Amount.Value;
                    }
                    else
                    {
                        item.TotalApplicationCount.Value = GetRemainsAmount(item.PrepareRemains, item.Amount.Value, item.TotalPackageType, item.PackageType);
                    }
                }
            }
        }

        #endregion

	}
}
