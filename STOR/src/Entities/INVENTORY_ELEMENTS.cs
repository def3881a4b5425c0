using System;
using GEst;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Common.Commands;
using GEst.Expression;
using GEst.Exceptions;
using GEst.Configuration;
using GEst.Xml;
using GEst.Description;
using PHARM.Entities;

namespace STOR.Entities
{
#region STOR.INVENTORY_ELEMENTS
/// <summary>
/// Обработка "Элемент инвентаризации".
/// </summary>
	[Serializable]
    public class INVENTORY_ELEMENTS : STORDataObject
	{
		
		#region mAttribute constants
		/// <summary>
		/// Запись атрибута сущности "Позиция документа инвентаризации" (<c>InventoryElementsID</c>).
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public const string aInventoryElementsID = "InventoryElementsID";
		/// <summary>
		/// Запись атрибута сущности "Количество по учету" (<c>AccountingNumber</c>).
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public const string aAccountingNumber = "AccountingNumber";
		/// <summary>
		/// Запись атрибута сущности "Количество по учету (цена)" (<c>AccountingNumberPrice</c>).
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public const string aAccountingNumberPrice = "AccountingNumberPrice";
		/// <summary>
		/// Запись атрибута сущности "Фактическое количество" (<c>ActualAmount</c>).
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public const string aActualAmount = "ActualAmount";
		/// <summary>
		/// Запись атрибута сущности "Номер лота" (<c>LotNumber</c>).
		/// Обязательный. Минимальное значение :  0. Максимальное значение :  99999.
		/// </summary>
		public const string aLotNumber = "LotNumber";
		/// <summary>
		/// Запись атрибута сущности "Серия" (<c>Series</c>).
		/// Обязательный. Максимальная длина :  15.
		/// </summary>
		public const string aSeries = "Series";
		/// <summary>
		/// Запись атрибута сущности "Цена" (<c>Price</c>).
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  2. Минимальное значение :  0.
		/// </summary>
		public const string aPrice = "Price";
		/// <summary>
		/// Запись атрибута сущности "Срок хранения" (<c>ExpirationDate</c>).
		/// Обязательный. Формат : "dd.MM.yyyy".
		/// </summary>
		public const string aExpirationDate = "ExpirationDate";
		/// <summary>
		/// Запись атрибута сущности "Серийный номер GTIN" (<c>GTINSerialNumber</c>).
		/// Обязательный. Максимальная длина :  20.
		/// </summary>
		public const string aGTINSerialNumber = "GTINSerialNumber";
		/// <summary>
		/// Запись атрибута сущности "Сумма по учету" (<c>Sum</c>).
		/// Максимальная длина :  18.
		/// </summary>
		public const string aSum = "Sum";
		#endregion mAttribute constants
		
		#region mChoice constants
		/// <summary>
		/// Запись элемента перечисления сущности "Тип создания" (<c>CreateType</c>).
		/// </summary>
		public const string chCreateType = "CreateType";
		/// <summary>
		/// Запись элемента перечисления сущности "НДС (VAT)" (<c>VAT</c>).
		/// </summary>
		public const string chVAT = "VAT";
		#endregion mChoice constants
		
		#region mRelation constants
				
		/// <summary>
		/// Запись старной роли "Документ инвентаризации" (<c>InventoryDocument</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pInventoryDocument = "InventoryDocument";
				
		/// <summary>
		/// Запись старной роли "Упаковки" (<c>PackageType</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pPackageType = "PackageType";
				
		/// <summary>
		/// Запись старной роли "Договора с поставщиками" (<c>SupplierContract</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pSupplierContract = "SupplierContract";
				
		/// <summary>
		/// Запись старной роли "Производитель(Отправитель)" (<c>MedicamentProducer</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pMedicamentProducer = "MedicamentProducer";
				
		/// <summary>
		/// Запись старной роли "Номенклатурный справочник" (<c>BillOfGoods</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pBillOfGoods = "BillOfGoods";
				
		/// <summary>
		/// Запись старной роли "Способы оплаты" (<c>PaymentType</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pPaymentType = "PaymentType";
				
		/// <summary>
		/// Запись старной роли "Договор оказания услуг" (<c>SupplierContractAbr</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pSupplierContractAbr = "SupplierContractAbr";
				
		/// <summary>
		/// Запись старной роли "Упаковки" (<c>PackageTypePrice</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pPackageTypePrice = "PackageTypePrice";
		#endregion mRelation constants
		
		#region mChild constants
		/// <summary>
		/// Запись дочерней роли "Остатки позиции инвентаризации" (<c>InventoryElementsRemainss</c>).
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Элемент инвентаризации" посредством атрибута <c>InventoryElements</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public const string cInventoryElementsRemainss = "InventoryElementsRemainss";
		/// <summary>
		/// Запись дочерней роли "Сканированные позиции инвентаризации" (<c>ScannedInventoryElementss</c>).
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Элемент инвентаризации" посредством атрибута <c>InventoryElements</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public const string cScannedInventoryElementss = "ScannedInventoryElementss";
		#endregion mChild constants

		#region Extentions
		/// <summary>
		/// Runs after base.Initialize, so this value replaces whatever the base assigned to
		/// GTINSerialNumber on a new element. InternalValidate has no check of its own for this
		/// field.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			GTINSerialNumber.Value = string.Empty;
		}
		#endregion  Extentions

		/// <summary>
		/// Имя описания объекта "Элемент инвентаризации".
		/// </summary>
		public const string ObjectDescription = "Элемент инвентаризации";
		/// <summary>
		/// Имя описания объекта "STOR.INVENTORY_ELEMENTS".
		/// </summary>
		public const string _Entity = "STOR.INVENTORY_ELEMENTS";
		public const string sigClassName = _Entity;

		#region .ctor
		/// <summary>
		/// Создает объект "Элемент инвентаризации".
		/// </summary>
		public INVENTORY_ELEMENTS() : base(_Entity){}
		/// <summary>
		/// Создает объект "Элемент инвентаризации".
		/// </summary>
		protected INVENTORY_ELEMENTS(string DataName) : base(DataName){}
		/// <summary>
		///  Создает объект "Элемент инвентаризации".
		/// </summary>
		/// <param name="od">Описание объекта.</param>
		/// <param name="apartment">Квартира, которой будет принадлежать объект.</param>
		/// <param name="pkValue">Значение первичного ключа объекта.</param>
		protected INVENTORY_ELEMENTS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue){}
		/// <summary>
		/// Конструктор отвечающий за десериализаци.
		/// </summary>
		protected INVENTORY_ELEMENTS(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context){}
		/// <summary>
		/// Создает объект "Элемент инвентаризации".
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			// Returns the concrete type, so objects the base builds from a description are
			// INVENTORY_ELEMENTS and the typed properties work on them.
			return new INVENTORY_ELEMENTS(od, apartment, pkValue);
		}
		/// <summary>
		/// Создает объект "Элемент инвентаризации".
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			// Passes this object's DataName on, so the new instance keeps the same name even when
			// it was built through the protected name constructor instead of _Entity.
			return new INVENTORY_ELEMENTS(DataName);
		}
		#endregion .ctor
		
		#region mAttribute properties
		/// <summary>
		/// Атрибут "Позиция документа инвентаризации".
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public GuidField InventoryElementsID
		{
			// Each field getter casts the entry stored under its constant. If the object
			// description maps that name to another field type, the cast throws
			// InvalidCastException when the property is read.
			get { return (GuidField)Fields[aInventoryElementsID]; }
		}
		/// <summary>
		/// Атрибут "Количество по учету".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public DecimalField AccountingNumber
		{
			get { return (DecimalField)Fields[aAccountingNumber]; }
		}
		/// <summary>
		/// Атрибут "Количество по учету (цена)".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public DecimalField AccountingNumberPrice
		{
			get { return (DecimalField)Fields[aAccountingNumberPrice]; }
		}
		/// <summary>
		/// Атрибут "Фактическое количество".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public DecimalField ActualAmount
		{
			get { return (DecimalField)Fields[aActualAmount]; }
		}
		/// <summary>
		/// Атрибут "Номер лота".
		/// Обязательный. Минимальное значение :  0. Максимальное значение :  99999.
		/// </summary>
		public IntField LotNumber
		{
			get { return (IntField)Fields[aLotNumber]; }
		}
		/// <summary>
		/// Атрибут "Серия".
		/// Обязательный. Максимальная длина :  15.
		/// </summary>
		public StringField Series
		{
			get { return (StringField)Fields[aSeries]; }
		}
		/// <summary>
		/// Атрибут "Цена".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  2. Минимальное значение :  0.
		/// </summary>
		public DecimalField Price
		{
			get { return (DecimalField)Fields[aPrice]; }
		}
		/// <summary>
		/// Атрибут "Срок хранения".
		/// Обязательный. Формат : "dd.MM.yyyy".
		/// </summary>
		public DateTimeField ExpirationDate
		{
			get { return (DateTimeField)Fields[aExpirationDate]; }
		}
		/// <summary>
		/// Атрибут "Серийный номер GTIN".
		/// Обязательный. Максимальная длина :  20.
		/// </summary>
		public StringField GTINSerialNumber
		{
			get { return (StringField)Fields[aGTINSerialNumber]; }
		}
		#endregion mAttribute properties

		#region mAttribute static steps
		/// <summary>
		/// Атрибут "Позиция документа инвентаризации".
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public static readonly StepString siaInventoryElementsID = new StepString("InventoryElementsID");
		/// <summary>
		/// Атрибут "Количество по учету".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public static readonly StepString siaAccountingNumber = new StepString("AccountingNumber");
		/// <summary>
		/// Атрибут "Количество по учету (цена)".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public static readonly StepString siaAccountingNumberPrice = new StepString("AccountingNumberPrice");
		/// <summary>
		/// Атрибут "Фактическое количество".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  6. Минимальное значение :  0.
		/// </summary>
		public static readonly StepString siaActualAmount = new StepString("ActualAmount");
		/// <summary>
		/// Атрибут "Номер лота".
		/// Обязательный. Минимальное значение :  0. Максимальное значение :  99999.
		/// </summary>
		public static readonly StepString siaLotNumber = new StepString("LotNumber");
		/// <summary>
		/// Атрибут "Серия".
		/// Обязательный. Максимальная длина :  15.
		/// </summary>
		public static readonly StepString siaSeries = new StepString("Series");
		/// <summary>
		/// Атрибут "Цена".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  2. Минимальное значение :  0.
		/// </summary>
		public static readonly StepString siaPrice = new StepString("Price");
		/// <summary>
		/// Атрибут "Срок хранения".
		/// Обязательный. Формат : "dd.MM.yyyy".
		/// </summary>
		public static readonly StepString siaExpirationDate = new StepString("ExpirationDate");
		/// <summary>
		/// Атрибут "Серийный номер GTIN".
		/// Обязательный. Максимальная длина :  20.
		/// </summary>
		public static readonly StepString siaGTINSerialNumber = new StepString("GTINSerialNumber");
		/// <summary>
		/// Атрибут "Сумма по учету".
		/// Максимальная длина :  18.
		/// </summary>
		public static readonly StepString siaSum = new StepString("Sum");
		#endregion mAttribute static steps
		
		#region mRelation properties
		/// <summary>
		/// Старная роль "Документ инвентаризации".
		/// Множественность : 1.
		/// </summary>
		public INVENTORY_DOCUMENT InventoryDocument{ 
			// Link to the owning inventory document. Per the child role description,
			// INVENTORY_DOCUMENT.InventoryElementss collects elements through this attribute. When
			// the field holds null, the getter returns null instead of throwing.
			get {	return (INVENTORY_DOCUMENT)Fields[pInventoryDocument].Value; } 
			set {	Fields[pInventoryDocument].Value = value; }
		}
		/// <summary>
		/// Старная роль "Упаковки".
		/// Множественность : 1.
		/// </summary>
		public PACKAGE_TYPE PackageType{ 
			get {	return (PACKAGE_TYPE)Fields[pPackageType].Value; } 
			set {	Fields[pPackageType].Value = value; }
		}
		/// <summary>
		/// Старная роль "Договора с поставщиками".
		/// Множественность : 1.
		/// </summary>
		public SUPPLIER_CONTRACT SupplierContract{ 
			get {	return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; } 
			set {	Fields[pSupplierContract].Value = value; }
		}
		/// <summary>
		/// Старная роль "Номенклатурный справочник".
		/// Множественность : 1.
		/// </summary>
		public BILL_OF_GOODS BillOfGoods{ 
			get {	return (BILL_OF_GOODS)Fields[pBillOfGoods].Value; } 
			set {	Fields[pBillOfGoods].Value = value; }
		}
		/// <summary>
		/// Старная роль "Способы оплаты".
		/// Множественность : 1.
		/// </summary>
		public PAYMENT_TYPE PaymentType{ 
			get {	return (PAYMENT_TYPE)Fields[pPaymentType].Value; } 
			set {	Fields[pPaymentType].Value = value; }
		}
		/// <summary>
		/// Старная роль "Договор оказания услуг".
		/// Множественность : 1.
		/// </summary>
		public SUPPLIER_CONTRACT_ABR SupplierContractAbr{ 
			get {	return (SUPPLIER_CONTRACT_ABR)Fields[pSupplierContractAbr].Value; } 
			set {	Fields[pSupplierContractAbr].Value = value; }
		}
		/// <summary>
		/// Старная роль "Упаковки".
		/// Множественность : 1.
		/// </summary>
		public PACKAGE_TYPE PackageTypePrice{ 
			// PackageTypePrice and PackageType both hold PACKAGE_TYPE objects but sit under
			// different keys. Setting one leaves the other as it was.
			get {	return (PACKAGE_TYPE)Fields[pPackageTypePrice].Value; } 
			set {	Fields[pPackageTypePrice].Value = value; }
		}
		#endregion mRelation properties

		#region mRelation static steps
		/// <summary>
		/// Старная роль "Документ инвентаризации".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipInventoryDocument = new StepString("InventoryDocument");
		/// <summary>
		/// Старная роль "Упаковки".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipPackageType = new StepString("PackageType");
		/// <summary>
		/// Старная роль "Договора с поставщиками".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipSupplierContract = new StepString("SupplierContract");
		/// <summary>
		/// Старная роль "Производитель(Отправитель)".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipMedicamentProducer = new StepString("MedicamentProducer");
		/// <summary>
		/// Старная роль "Номенклатурный справочник".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipBillOfGoods = new StepString("BillOfGoods");
		/// <summary>
		/// Старная роль "Способы оплаты".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipPaymentType = new StepString("PaymentType");
		/// <summary>
		/// Старная роль "Договор оказания услуг".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipSupplierContractAbr = new StepString("SupplierContractAbr");
		/// <summary>
		/// Старная роль "Упаковки".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipPackageTypePrice = new StepString("PackageTypePrice");
		#endregion mRelation static steps
		
		#region mChild properties
		/// <summary>
		/// Дочерняя роль "Остатки позиции инвентаризации".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Элемент инвентаризации" посредством атрибута <c>InventoryElements</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public ChildList InventoryElementsRemainss
		{
			// Remains and scanned positions point back to this element through their
			// InventoryElements attribute. Either list may be empty.
			get { return (ChildList)Fields[cInventoryElementsRemainss]; }
		}
		/// <summary>
		/// Дочерняя роль "Сканированные позиции инвентаризации".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Элемент инвентаризации" посредством атрибута <c>InventoryElements</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public ChildList ScannedInventoryElementss
		{
			get { return (ChildList)Fields[cScannedInventoryElementss]; }
		}
		#endregion mChild properties

		#region mChild static steps
		/// <summary>
		/// Дочерняя роль "Остатки позиции инвентаризации".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Элемент инвентаризации" посредством атрибута <c>InventoryElements</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public static readonly StepString sicInventoryElementsRemainss = new StepString("InventoryElementsRemainss");
		/// <summary>
		/// Дочерняя роль "Сканированные позиции инвентаризации".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Элемент инвентаризации" посредством атрибута <c>InventoryElements</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public static readonly StepString sicScannedInventoryElementss = new StepString("ScannedInventoryElementss");
		#endregion mChild static steps

		#region mChoice properties
		/// <summary>
		/// Элемент перечисление "Тип создания".
		/// Обязательный. Значение по умолчанию: <c>1</c>.
		/// </summary>
		public ChoiceField CreateType
		{
			get { return (ChoiceField)Fields[chCreateType]; }
		}
		/// <summary>
		/// Элемент перечисление "НДС (VAT)".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public ChoiceField VAT
		{
			get { return (ChoiceField)Fields[chVAT]; }
		}
		#endregion mChoice properties
		#region mChoice static steps
		/// <summary>
		/// Элемент перечисление "Тип создания".
		/// Обязательный. Значение по умолчанию: <c>1</c>.
		/// </summary>
		public static readonly StepString sichCreateType = new StepString("CreateType");
		/// <summary>
		/// Элемент перечисление "НДС (VAT)".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public static readonly StepString sichVAT = new StepString("VAT");
		#endregion mChoice static steps

		#region mChoice static value
		/// <summary>
		/// "Значение элемента перечисления "Тип создания".
		/// Обязательный. Значение по умолчанию: <c>1</c>.
		/// </summary>
		public static class _CreateType
		{
			/// <summary>
			/// Stored codes of CreateType. _0 switches off the contract, VAT and quantity checks in
			/// InternalValidate, and any other value switches them on.
			/// </summary>
			public const int _0 = 0; 
			public const int _1 = 1; 
		}
		/// <summary>
		/// "Значение элемента перечисления "НДС (VAT)".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public static class _VAT
		{
			/// <summary>
			/// Stored integer codes of the VAT choice, the same four numbers as
			/// IMPORT_INVOICE._VAT. InternalValidate checks only that a value is set, not which
			/// one.
			/// </summary>
			public const int _0 = 0; 
			public const int _1 = 1; 
			public const int _2 = 2; 
			public const int _3 = 3; 
		}
		#endregion mChoice static value

		#region instance
		/// <summary>
		/// Возвращает объект "Элемент инвентаризации".
		/// </summary>
		/// <param name="isNew">Объект новый.</param>
		/// <param name="apartment">Квартира, которое будет принадлежать объект.</param>
		public static INVENTORY_ELEMENTS GetInstance(bool isNew = true, Apartment apartment = null)
		{
			// A call with no apartment goes to the global BaseObject registry, otherwise to that
			// apartment. A bool argument always binds to this overload, so a primary key that is
			// itself a bool must be passed as object to reach the other one.
			return apartment == null ? 
				(INVENTORY_ELEMENTS)BaseObject.GetInstance(INVENTORY_ELEMENTS._Entity, isNew) :
				(INVENTORY_ELEMENTS)apartment.GetInstance(INVENTORY_ELEMENTS._Entity, isNew);
		}
		/// <summary>
		/// Возвращает объект "Элемент инвентаризации".
		/// </summary>
		/// <param name="primaryKey">Значение первичного ключа.</param>
		public static INVENTORY_ELEMENTS GetInstance(object primaryKey, Apartment apartment = null)
		{
			// The cast throws InvalidCastException if the registry returns an object of another
			// type for _Entity.
			return apartment == null ? 
				(INVENTORY_ELEMENTS)BaseObject.GetInstance(INVENTORY_ELEMENTS._Entity, primaryKey) :
				(INVENTORY_ELEMENTS)apartment.GetInstance(INVENTORY_ELEMENTS._Entity, primaryKey);
		}
		#endregion instance

		#region Required attribute
		/// <summary>
		/// Under a ValidationContext this lists every path InternalValidate reads. A check added
		/// there needs its path added here too. The contract, VAT and quantity paths are listed
		/// even for CreateType _0, where InternalValidate skips them.
		/// </summary>
		public override GEst.Expression.PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			GEst.Expression.PathsCollection res = base.GetRequiredAttributes(context);
			if(context is ValidationContext)
			{
				res.Add(new Path(sipBillOfGoods));
				res.Add(new Path(siaSeries));
				res.Add(new Path(siaLotNumber));
				res.Add(new Path(siaExpirationDate));
				res.Add(new Path(siaPrice));
				res.Add(new Path(sipSupplierContract));
				res.Add(new Path(sipSupplierContractAbr));
				res.Add(new Path(sichVAT));
				res.Add(new Path(sichCreateType));
				res.Add(new Path(siaAccountingNumberPrice));
				res.Add(new Path(siaAccountingNumber));
				res.Add(new Path(siaActualAmount));
			}
			return res;
		}
		#endregion Required attribute
		
		#region Validate
		/// <summary>
		/// Adds errors to the collection returned by the base and never throws itself. Every failed
		/// rule is keyed by this object and the path of the field, and the caller gets the whole
		/// set at once.
		/// </summary>
		protected override GEst.Common.ValidateErrorsCollection InternalValidate(ValidationContext context)
		{
			GEst.Common.ValidateErrorsCollection res = base.InternalValidate(context);
			// These five checks run for every element whatever its CreateType. Each one records
			// "required field" against its own path instead of stopping, so one pass reports every
			// missing value.
			if(BillOfGoods == null)
			{
				res[this, sipBillOfGoods] = "Обязательное поле";
			}
			if(this.Series.IsNull)
			{
				res[this, siaSeries] = "Обязательное поле";
			}
			if(this.LotNumber.IsNull)
			{
				res[this, siaLotNumber] = "Обязательное поле";
			}
			if(this.ExpirationDate.IsNull)
			{
				res[this, siaExpirationDate] = "Обязательное поле";
			}
			if(this.Price.IsNull)
			{
				res[this, siaPrice] = "Обязательное поле";
			}
			// Everything in this block runs only when CreateType is not _0. An element with
			// CreateType _0 is checked on goods, series, lot, expiry date and price alone.
			// Contract, service contract, VAT and quantities are left unchecked for it.
			if(this.CreateType.Value != _CreateType._0)
			{
				if(SupplierContract == null)
				{
					res[this, sipSupplierContract] = "Обязательное поле";
				}
				if(this.SupplierContractAbr == null)
				{
					res[this, sipSupplierContractAbr] = "Обязательное поле";
				}
				if(this.VAT.IsNull)
				{
					res[this, sichVAT] = "Обязательное поле";
				}
				// AccountingNumberPrice passes only when it holds exactly zero. A null, 0.5 or 3
				// all record this error, so a valid element with a CreateType other than _0 always
				// carries 0 here.
				if(this.AccountingNumberPrice.IsNull || this.AccountingNumberPrice.Value != 0)
				{
					res[this, siaAccountingNumberPrice] = "Не верно указано количество!";
				}
				// AccountingNumber follows the same rule: only an exact 0 passes. A null or any
				// non-zero count is reported with the quantity message.
				if(this.AccountingNumber.IsNull || this.AccountingNumber.Value != 0)
				{
					res[this, siaAccountingNumber] = "Не верно указано количество!";
				}
				// ActualAmount must be strictly greater than AccountingNumberPrice. Since the
				// price count must be 0, an actual amount of 0 fails and 1.5 passes. The null
				// guards keep the comparison off missing values, so a null ActualAmount is not
				// reported by this check.
				if(!AccountingNumberPrice.IsNull && !ActualAmount.IsNull && AccountingNumberPrice.Value >= ActualAmount.Value)
				{
					res[this, siaActualAmount] = "Не верно указано количество!";
				}
			}
			return res;
		}
		#endregion Validate
	}
#endregion STOR.INVENTORY_ELEMENTS
}
