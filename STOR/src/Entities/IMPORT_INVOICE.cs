using System;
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
#region STOR.IMPORT_INVOICE
/// <summary>
/// Объект для загрузки накладных.
/// </summary>
	[Serializable]
    public class IMPORT_INVOICE: IMPORT_ELEMENTS
	{
		
		#region mAttribute constants
		/// <summary>
		/// Запись атрибута сущности "УИД накладной" (<c>InvoiceId</c>).
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public const string aInvoiceId = "InvoiceId";
		/// <summary>
		/// Запись атрибута сущности "Номер накладной" (<c>InvoiceNumber</c>).
		/// Обязательный. Максимальная длина :  50.
		/// </summary>
		public const string aInvoiceNumber = "InvoiceNumber";
		/// <summary>
		/// Запись атрибута сущности "Дата накладной" (<c>InvoiceDate</c>).
		/// Обязательный.
		/// </summary>
		public const string aInvoiceDate = "InvoiceDate";
		/// <summary>
		/// Запись атрибута сущности "Количество" (<c>Amount</c>).
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  4.
		/// </summary>
		public const string aAmount = "Amount";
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
		/// Запись атрибута сущности "Сумма" (<c>Sum</c>).
		/// Точность :  18 . Шкала :  4.
		/// </summary>
		public const string aSum = "Sum";
		/// <summary>
		/// Запись атрибута сущности "Срок хранения" (<c>ExpirationDate</c>).
		/// Обязательный. Формат : "dd.MM.yyyy".
		/// </summary>
		public const string aExpirationDate = "ExpirationDate";
		/// <summary>
		/// Запись атрибута сущности "Комментарий" (<c>Comment</c>).
		/// Максимальная длина :  50.
		/// </summary>
		public const string aComment = "Comment";
		/// <summary>
		/// Запись атрибута сущности "GTIN" (<c>gtin</c>).
		/// Максимальная длина :  14.
		/// </summary>
		public const string agtin = "gtin";
		/// <summary>
		/// Запись атрибута сущности "Серийный номер GTIN" (<c>sgtin</c>).
		/// Максимальная длина :  20.
		/// </summary>
		public const string asgtin = "sgtin";
		/// <summary>
		/// Запись атрибута сущности "Дата отгрузки" (<c>ShipmentDate</c>).
		/// Формат : "dd.MM.yyyy".
		/// </summary>
		public const string aShipmentDate = "ShipmentDate";
		/// <summary>
		/// Запись атрибута сущности "Номер документа отгрузки" (<c>ShipmentDocumentNumber</c>).
		/// Максимальная длина :  255.
		/// </summary>
		public const string aShipmentDocumentNumber = "ShipmentDocumentNumber";
		#endregion mAttribute constants
		
		#region mChoice constants
		/// <summary>
		/// Запись элемента перечисления сущности "НДС (VAT)" (<c>VAT</c>).
		/// </summary>
		public const string chVAT = "VAT";
		#endregion mChoice constants
		
		#region mRelation constants
				
		/// <summary>
		/// Запись старной роли "Склад" (<c>Storage</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pStorage = "Storage";
				
		/// <summary>
		/// Запись старной роли "Позиция документа прихода" (<c>Post</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pPost = "Post";
				
		/// <summary>
		/// Запись старной роли "Номенклатурный справочник" (<c>BillOfGoods</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pBillOfGoods = "BillOfGoods";
				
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
		/// Запись старной роли "Производитель(Отправитель)" (<c>Sender</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pSender = "Sender";
		#endregion mRelation constants

		/// <summary>
		/// Имя описания объекта "Загрузка накладных".
		/// </summary>
		public const string ObjectDescription = "Загрузка накладных";
		/// <summary>
		/// Имя описания объекта "STOR.IMPORT_INVOICE".
		/// </summary>
		public const string _Entity = "STOR.IMPORT_INVOICE";

	#region .ctor
		/// <summary>
		/// Создает объект "Загрузка накладных".
		/// </summary>
		public IMPORT_INVOICE() : base(_Entity){}
		/// <summary>
		/// Создает объект "Загрузка накладных".
		/// </summary>
		protected IMPORT_INVOICE(string DataName) : base(DataName){}
		/// <summary>
		///  Создает объект "Загрузка накладных".
		/// </summary>
		/// <param name="od">Описание объекта.</param>
		/// <param name="apartment">Квартира, которой будет принадлежать объект.</param>
		/// <param name="pkValue">Значение первичного ключа объекта.</param>
		protected IMPORT_INVOICE(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue){}
		/// <summary>
		/// Конструктор отвечающий за десериализаци.
		/// </summary>
		protected IMPORT_INVOICE(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context){}
		/// <summary>
		/// Создает объект "Загрузка накладных".
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			// Returns the concrete type, so objects the base builds from a description are
			// IMPORT_INVOICE rather than the base type, and the typed properties below work on
			// them.
			return new IMPORT_INVOICE(od, apartment, pkValue);
		}
		/// <summary>
		/// Создает объект "Загрузка накладных".
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			// Passes this object's DataName on, so the new instance keeps the same name even when
			// it was built through the protected name constructor instead of _Entity.
			return new IMPORT_INVOICE(DataName);
		}
		#endregion .ctor
		
		#region mAttribute properties
		/// <summary>
		/// Атрибут "УИД накладной".
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public GuidField InvoiceId
		{
			// Each field getter casts the entry stored under its constant. If the object
			// description maps that name to another field type, the cast throws
			// InvalidCastException when the property is read, not when the object is built.
			get { return (GuidField)Fields[aInvoiceId]; }
		}
		/// <summary>
		/// Атрибут "Номер накладной".
		/// Обязательный. Максимальная длина :  50.
		/// </summary>
		public StringField InvoiceNumber
		{
			get { return (StringField)Fields[aInvoiceNumber]; }
		}
		/// <summary>
		/// Атрибут "Дата накладной".
		/// Обязательный.
		/// </summary>
		public DateTimeField InvoiceDate
		{
			get { return (DateTimeField)Fields[aInvoiceDate]; }
		}
		/// <summary>
		/// Атрибут "Количество".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  4.
		/// </summary>
		public DecimalField Amount
		{
			get { return (DecimalField)Fields[aAmount]; }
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
		/// Атрибут "Сумма".
		/// Точность :  18 . Шкала :  4.
		/// </summary>
		public DecimalField Sum
		{
			// Sum is not marked required and keeps scale 4 against the scale 2 of Price. Nothing
			// in this class computes it from Price and Amount, so it holds whatever was loaded or
			// set.
			get { return (DecimalField)Fields[aSum]; }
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
		/// Атрибут "Комментарий".
		/// Максимальная длина :  50.
		/// </summary>
		public StringField Comment
		{
			get { return (StringField)Fields[aComment]; }
		}
		/// <summary>
		/// Атрибут "GTIN".
		/// Максимальная длина :  14.
		/// </summary>
		public StringField gtin
		{
			// gtin allows 14 characters and sgtin 20, per their descriptions. Neither is required
			// here, while INVENTORY_ELEMENTS marks its serial number as required.
			get { return (StringField)Fields[agtin]; }
		}
		/// <summary>
		/// Атрибут "Серийный номер GTIN".
		/// Максимальная длина :  20.
		/// </summary>
		public StringField sgtin
		{
			get { return (StringField)Fields[asgtin]; }
		}
		/// <summary>
		/// Атрибут "Дата отгрузки".
		/// Формат : "dd.MM.yyyy".
		/// </summary>
		public DateTimeField ShipmentDate
		{
			get { return (DateTimeField)Fields[aShipmentDate]; }
		}
		/// <summary>
		/// Атрибут "Номер документа отгрузки".
		/// Максимальная длина :  255.
		/// </summary>
		public StringField ShipmentDocumentNumber
		{
			get { return (StringField)Fields[aShipmentDocumentNumber]; }
		}
		#endregion mAttribute properties

		#region mAttribute static steps
		/// <summary>
		/// Атрибут "УИД накладной".
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public static readonly StepString siaInvoiceId = new StepString("InvoiceId");
		/// <summary>
		/// Атрибут "Номер накладной".
		/// Обязательный. Максимальная длина :  50.
		/// </summary>
		public static readonly StepString siaInvoiceNumber = new StepString("InvoiceNumber");
		/// <summary>
		/// Атрибут "Дата накладной".
		/// Обязательный.
		/// </summary>
		public static readonly StepString siaInvoiceDate = new StepString("InvoiceDate");
		/// <summary>
		/// Атрибут "Количество".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  4.
		/// </summary>
		public static readonly StepString siaAmount = new StepString("Amount");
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
		/// Атрибут "Сумма".
		/// Точность :  18 . Шкала :  4.
		/// </summary>
		public static readonly StepString siaSum = new StepString("Sum");
		/// <summary>
		/// Атрибут "Срок хранения".
		/// Обязательный. Формат : "dd.MM.yyyy".
		/// </summary>
		public static readonly StepString siaExpirationDate = new StepString("ExpirationDate");
		/// <summary>
		/// Атрибут "Комментарий".
		/// Максимальная длина :  50.
		/// </summary>
		public static readonly StepString siaComment = new StepString("Comment");
		/// <summary>
		/// Атрибут "GTIN".
		/// Максимальная длина :  14.
		/// </summary>
		public static readonly StepString siagtin = new StepString("gtin");
		/// <summary>
		/// Атрибут "Серийный номер GTIN".
		/// Максимальная длина :  20.
		/// </summary>
		public static readonly StepString siasgtin = new StepString("sgtin");
		/// <summary>
		/// Атрибут "Дата отгрузки".
		/// Формат : "dd.MM.yyyy".
		/// </summary>
		public static readonly StepString siaShipmentDate = new StepString("ShipmentDate");
		/// <summary>
		/// Атрибут "Номер документа отгрузки".
		/// Максимальная длина :  255.
		/// </summary>
		public static readonly StepString siaShipmentDocumentNumber = new StepString("ShipmentDocumentNumber");
		#endregion mAttribute static steps
		
		#region mRelation properties
		/// <summary>
		/// Старная роль "Склад".
		/// Множественность : 1.
		/// </summary>
		public STORAGE Storage{ 
			// Relation getters cast the stored Value. A null link comes back as null, and an
			// object of another type throws InvalidCastException.
			get {	return (STORAGE)Fields[pStorage].Value; } 
			set {	Fields[pStorage].Value = value; }
		}
		/// <summary>
		/// Старная роль "Позиция документа прихода".
		/// Множественность : 1.
		/// </summary>
		public POST Post{ 
			get {	return (POST)Fields[pPost].Value; } 
			set {	Fields[pPost].Value = value; }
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
		/// Старная роль "Производитель(Отправитель)".
		/// Множественность : 1.
		/// </summary>
		public STORAGE Sender{ 
			// Sender and Storage both hold STORAGE objects but sit under different keys. Setting
			// one leaves the other as it was.
			get {	return (STORAGE)Fields[pSender].Value; } 
			set {	Fields[pSender].Value = value; }
		}
		#endregion mRelation properties

		#region mRelation static steps
		/// <summary>
		/// Старная роль "Склад".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipStorage = new StepString("Storage");
		/// <summary>
		/// Старная роль "Позиция документа прихода".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipPost = new StepString("Post");
		/// <summary>
		/// Старная роль "Номенклатурный справочник".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipBillOfGoods = new StepString("BillOfGoods");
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
		public static readonly StepString sipSender = new StepString("Sender");
		#endregion mRelation static steps

		#region mChoice properties
		/// <summary>
		/// Элемент перечисление "НДС (VAT)".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public ChoiceField VAT
		{
			// The choice holds one of the integer codes in _VAT, with a default of 0 per its
			// description.
			get { return (ChoiceField)Fields[chVAT]; }
		}
		#endregion mChoice properties
		#region mChoice static steps
		/// <summary>
		/// Элемент перечисление "НДС (VAT)".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public static readonly StepString sichVAT = new StepString("VAT");
		#endregion mChoice static steps

		#region mChoice static value
		/// <summary>
		/// "Значение элемента перечисления "НДС (VAT)".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public static class _VAT
		{
			/// <summary>
			/// Stored integer codes of the VAT choice. INVENTORY_ELEMENTS._VAT uses the same four
			/// numbers, so a value copied between the two classes keeps its code.
			/// </summary>
			public const int _0 = 0; 
			public const int _1 = 1; 
			public const int _2 = 2; 
			public const int _3 = 3; 
		}
		#endregion mChoice static value

		#region instance
		/// <summary>
		/// Возвращает объект "Загрузка накладных".
		/// </summary>
		/// <param name="isNew">Объект новый.</param>
		/// <param name="apartment">Квартира, которое будет принадлежать объект.</param>
		public static IMPORT_INVOICE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			// A call with no apartment goes to the global BaseObject registry, otherwise to that
			// apartment. A bool argument always binds to this overload, and a call with no
			// arguments creates a new object. A primary key that is itself a bool must be passed
			// as object to reach the other overload.
			return apartment == null ? 
				(IMPORT_INVOICE)BaseObject.GetInstance(IMPORT_INVOICE._Entity, isNew) :
				(IMPORT_INVOICE)apartment.GetInstance(IMPORT_INVOICE._Entity, isNew);
		}
		/// <summary>
		/// Возвращает объект "Загрузка накладных".
		/// </summary>
		/// <param name="primaryKey">Значение первичного ключа.</param>
		public static IMPORT_INVOICE GetInstance(object primaryKey, Apartment apartment = null)
		{
			// The cast throws InvalidCastException if the registry returns an object of another
			// type for _Entity.
			return apartment == null ? 
				(IMPORT_INVOICE)BaseObject.GetInstance(IMPORT_INVOICE._Entity, primaryKey) :
				(IMPORT_INVOICE)apartment.GetInstance(IMPORT_INVOICE._Entity, primaryKey);
		}
		#endregion instance
	}
#endregion STOR.IMPORT_INVOICE
}
