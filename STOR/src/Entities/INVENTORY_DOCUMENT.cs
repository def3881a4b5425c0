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

namespace STOR.Entities
{
#region STOR.INVENTORY_DOCUMENT
/// <summary>
/// Обработка "Документ инвентаризации".
/// </summary>
	[Serializable]
    public class INVENTORY_DOCUMENT : STORDataObject
	{
		
		#region mAttribute constants
		/// <summary>
		/// Запись атрибута сущности "Документ инвентаризации" (<c>InventoryDocumentID</c>).
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public const string aInventoryDocumentID = "InventoryDocumentID";
		/// <summary>
		/// Запись атрибута сущности "Дата документа инвентаризации" (<c>Date</c>).
		/// Обязательный.
		/// </summary>
		public const string aDate = "Date";
		/// <summary>
		/// Запись атрибута сущности "Номер документа инвентаризации" (<c>Number</c>).
		/// Обязательный. Максимальная длина :  50.
		/// </summary>
		public const string aNumber = "Number";
		/// <summary>
		/// Запись атрибута сущности "Количество" (<c>Amount</c>).
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  5.
		/// </summary>
		public const string aAmount = "Amount";
		/// <summary>
		/// Запись атрибута сущности "Сумма" (<c>Sum</c>).
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  5.
		/// </summary>
		public const string aSum = "Sum";
		#endregion mAttribute constants
		
		#region mChoice constants
		/// <summary>
		/// Запись элемента перечисления сущности "Статус" (<c>Status</c>).
		/// </summary>
		public const string chStatus = "Status";
		#endregion mChoice constants
		
		#region mRelation constants
				
		/// <summary>
		/// Запись старной роли "Склад" (<c>Post</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pPost = "Post";
				
		/// <summary>
		/// Запись старной роли "Способы оплаты" (<c>PaymentType</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pPaymentType = "PaymentType";
				
		/// <summary>
		/// Запись старной роли "Ответственное хранение" (<c>Storage</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pStorage = "Storage";
				
		/// <summary>
		/// Запись старной роли "Договор оказания услуг" (<c>SupplierContractAbr</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pSupplierContractAbr = "SupplierContractAbr";
				
		/// <summary>
		/// Запись старной роли "Договора с поставщиками" (<c>SupplierContract</c>)
		/// Множественность : 1.
		/// </summary>
		public const string pSupplierContract = "SupplierContract";
		#endregion mRelation constants
		
		#region mChild constants
		/// <summary>
		/// Запись дочерней роли "Элементы позиции инвентаризации" (<c>InventoryElementss</c>).
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Документ инвентаризации" посредством атрибута <c>InventoryDocument</c> роли "Документ инвентаризации".
		/// </summary>
		public const string cInventoryElementss = "InventoryElementss";
		/// <summary>
		/// Запись дочерней роли "Приходные накладные (складские)" (<c>StorageInvoices</c>).
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Документ инвентаризации" посредством атрибута <c>Inventory</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public const string cStorageInvoices = "StorageInvoices";
		#endregion mChild constants

		#region Extentions
	/// <summary>
	/// Fills the defaults of a new document after base.Initialize, so these values replace anything
	/// the base set for the same fields.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		// .Date drops the time of day. A reading of 14:35 becomes 00:00 of the same day, so every
		// document created that day carries the same Date value.
		this.Date.Value = LocalConfiguration.GetDateTime().Date;
		// A new document starts as _0 (Created), which GetStyle shows as RED.
		this.Status.Value = _Status._0;
		// Storage and Post hold the objects LocalConfiguration returns at creation. Pointing
		// LocalConfiguration at other objects later does not change documents already created.
		this.Storage = LocalConfiguration.Storage;
		this.Post = LocalConfiguration.CurrentPost;
	}
	/// <summary>
	/// Answers only the "COLOR_TYPE" style. Status _0 (Created) gives RED and _1 (Posted) gives
	/// BLUE. Status _2 (Cancelled), any other status and any other style type fall through to null.
	/// The comparison is ordinal and case-sensitive, so "color_type" also gets null.
	/// </summary>
	public override string GetStyle(string styleType, string context)
	{
		if(styleType == "COLOR_TYPE")
		{
			switch(this.Status.Value)
			{
				case _Status._0:
					return "RED";
				case _Status._1:
					return "BLUE";
			}
		}
		return null;
	}
		#endregion  Extentions

		/// <summary>
		/// Имя описания объекта "Документ инвентаризации".
		/// </summary>
		public const string ObjectDescription = "Документ инвентаризации";
		/// <summary>
		/// Имя описания объекта "STOR.INVENTORY_DOCUMENT".
		/// </summary>
		public const string _Entity = "STOR.INVENTORY_DOCUMENT";
		public const string sigClassName = _Entity;

		#region .ctor
		/// <summary>
		/// Создает объект "Документ инвентаризации".
		/// </summary>
		public INVENTORY_DOCUMENT() : base(_Entity){}
		/// <summary>
		/// Создает объект "Документ инвентаризации".
		/// </summary>
		protected INVENTORY_DOCUMENT(string DataName) : base(DataName){}
		/// <summary>
		///  Создает объект "Документ инвентаризации".
		/// </summary>
		/// <param name="od">Описание объекта.</param>
		/// <param name="apartment">Квартира, которой будет принадлежать объект.</param>
		/// <param name="pkValue">Значение первичного ключа объекта.</param>
		protected INVENTORY_DOCUMENT(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue){}
		/// <summary>
		/// Конструктор отвечающий за десериализаци.
		/// </summary>
		protected INVENTORY_DOCUMENT(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context){}
		/// <summary>
		/// Создает объект "Документ инвентаризации".
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			// Returns the concrete type, so objects built from a description get the status
			// defaults and colour rules of this class.
			return new INVENTORY_DOCUMENT(od, apartment, pkValue);
		}
		/// <summary>
		/// Создает объект "Документ инвентаризации".
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			// Passes this object's DataName on, so the new instance keeps the same name instead of
			// falling back to _Entity.
			return new INVENTORY_DOCUMENT(DataName);
		}
		#endregion .ctor
		
		#region mAttribute properties
		/// <summary>
		/// Атрибут "Документ инвентаризации".
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public GuidField InventoryDocumentID
		{
			// Getters cast the entry under each constant. A description that maps the name to
			// another field type makes the read throw InvalidCastException.
			get { return (GuidField)Fields[aInventoryDocumentID]; }
		}
		/// <summary>
		/// Атрибут "Дата документа инвентаризации".
		/// Обязательный.
		/// </summary>
		public DateTimeField Date
		{
			get { return (DateTimeField)Fields[aDate]; }
		}
		/// <summary>
		/// Атрибут "Номер документа инвентаризации".
		/// Обязательный. Максимальная длина :  50.
		/// </summary>
		public StringField Number
		{
			get { return (StringField)Fields[aNumber]; }
		}
		#endregion mAttribute properties

		#region mAttribute static steps
		/// <summary>
		/// Атрибут "Документ инвентаризации".
		/// Обязательный. Максимальная длина :  36.
		/// </summary>
		public static readonly StepString siaInventoryDocumentID = new StepString("InventoryDocumentID");
		/// <summary>
		/// Атрибут "Дата документа инвентаризации".
		/// Обязательный.
		/// </summary>
		public static readonly StepString siaDate = new StepString("Date");
		/// <summary>
		/// Атрибут "Номер документа инвентаризации".
		/// Обязательный. Максимальная длина :  50.
		/// </summary>
		public static readonly StepString siaNumber = new StepString("Number");
		/// <summary>
		/// Атрибут "Количество".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  5.
		/// </summary>
		public static readonly StepString siaAmount = new StepString("Amount");
		/// <summary>
		/// Атрибут "Сумма".
		/// Обязательный. Значение по умолчанию: <c>0</c> . Точность :  18 . Шкала :  5.
		/// </summary>
		public static readonly StepString siaSum = new StepString("Sum");
		#endregion mAttribute static steps
		
		#region mRelation properties
		/// <summary>
		/// Старная роль "Склад".
		/// Множественность : 1.
		/// </summary>
		public POST Post{ 
			// Post holds a POST object, filled from LocalConfiguration.CurrentPost by Initialize.
			// Storage is a separate key holding a STORAGE object.
			get {	return (POST)Fields[pPost].Value; } 
			set {	Fields[pPost].Value = value; }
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
		/// Старная роль "Ответственное хранение".
		/// Множественность : 1.
		/// </summary>
		public STORAGE Storage{ 
			get {	return (STORAGE)Fields[pStorage].Value; } 
			set {	Fields[pStorage].Value = value; }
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
		/// Старная роль "Договора с поставщиками".
		/// Множественность : 1.
		/// </summary>
		public SUPPLIER_CONTRACT SupplierContract{ 
			get {	return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; } 
			set {	Fields[pSupplierContract].Value = value; }
		}
		#endregion mRelation properties

		#region mRelation static steps
		/// <summary>
		/// Старная роль "Склад".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipPost = new StepString("Post");
		/// <summary>
		/// Старная роль "Способы оплаты".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipPaymentType = new StepString("PaymentType");
		/// <summary>
		/// Старная роль "Ответственное хранение".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipStorage = new StepString("Storage");
		/// <summary>
		/// Старная роль "Договор оказания услуг".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipSupplierContractAbr = new StepString("SupplierContractAbr");
		/// <summary>
		/// Старная роль "Договора с поставщиками".
		/// Множественность : 1.
		/// </summary>
		public static readonly StepString sipSupplierContract = new StepString("SupplierContract");
		#endregion mRelation static steps
		
		#region mChild properties
		/// <summary>
		/// Дочерняя роль "Элементы позиции инвентаризации".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Документ инвентаризации" посредством атрибута <c>InventoryDocument</c> роли "Документ инвентаризации".
		/// </summary>
		public ChildList InventoryElementss
		{
			// Inventory elements point back to this document through their InventoryDocument
			// attribute. The list may be empty.
			get { return (ChildList)Fields[cInventoryElementss]; }
		}
		/// <summary>
		/// Дочерняя роль "Приходные накладные (складские)".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Документ инвентаризации" посредством атрибута <c>Inventory</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public ChildList StorageInvoices
		{
			// Storage invoices link here through their Inventory attribute. The list may be empty.
			get { return (ChildList)Fields[cStorageInvoices]; }
		}
		#endregion mChild properties

		#region mChild static steps
		/// <summary>
		/// Дочерняя роль "Элементы позиции инвентаризации".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Документ инвентаризации" посредством атрибута <c>InventoryDocument</c> роли "Документ инвентаризации".
		/// </summary>
		public static readonly StepString sicInventoryElementss = new StepString("InventoryElementss");
		/// <summary>
		/// Дочерняя роль "Приходные накладные (складские)".
		/// Множественность : 0..n. 
		/// Элементы этой роли будут принадлежать объекту "Документ инвентаризации" посредством атрибута <c>Inventory</c> роли "ИНВЕНТАРИЗАЦИЯ".
		/// </summary>
		public static readonly StepString sicStorageInvoices = new StepString("StorageInvoices");
		#endregion mChild static steps

		#region mChoice properties
		/// <summary>
		/// Элемент перечисление "Статус".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public ChoiceField Status
		{
			get { return (ChoiceField)Fields[chStatus]; }
		}
		#endregion mChoice properties
		#region mChoice static steps
		/// <summary>
		/// Элемент перечисление "Статус".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public static readonly StepString sichStatus = new StepString("Status");
		#endregion mChoice static steps

		#region mChoice static value
		/// <summary>
		/// "Значение элемента перечисления "Статус".
		/// Обязательный. Значение по умолчанию: <c>0</c>.
		/// </summary>
		public static class _Status
		{
			/// <summary>
			/// (Создан).
			/// </summary>
			public const int _0 = 0; 
			/// <summary>
			/// (Проведен).
			/// </summary>
			public const int _1 = 1; 
			/// <summary>
			/// (Отменен).
			/// </summary>
			public const int _2 = 2; 
		}
		#endregion mChoice static value

		#region instance
		/// <summary>
		/// Возвращает объект "Документ инвентаризации".
		/// </summary>
		/// <param name="isNew">Объект новый.</param>
		/// <param name="apartment">Квартира, которое будет принадлежать объект.</param>
		public static INVENTORY_DOCUMENT GetInstance(bool isNew = true, Apartment apartment = null)
		{
			// A call with no apartment uses the global registry, otherwise that apartment. A bool
			// argument always binds to this overload, so a bool primary key must be passed as
			// object.
			return apartment == null ? 
				(INVENTORY_DOCUMENT)BaseObject.GetInstance(INVENTORY_DOCUMENT._Entity, isNew) :
				(INVENTORY_DOCUMENT)apartment.GetInstance(INVENTORY_DOCUMENT._Entity, isNew);
		}
		/// <summary>
		/// Возвращает объект "Документ инвентаризации".
		/// </summary>
		/// <param name="primaryKey">Значение первичного ключа.</param>
		public static INVENTORY_DOCUMENT GetInstance(object primaryKey, Apartment apartment = null)
		{
			// The cast throws InvalidCastException if the registry returns an object of another
			// type for _Entity.
			return apartment == null ? 
				(INVENTORY_DOCUMENT)BaseObject.GetInstance(INVENTORY_DOCUMENT._Entity, primaryKey) :
				(INVENTORY_DOCUMENT)apartment.GetInstance(INVENTORY_DOCUMENT._Entity, primaryKey);
		}
		#endregion instance

		#region Required attribute
		/// <summary>
		/// GetStyle reads Status, so under a StyleContext the status path is added to the required
		/// attributes. Keep this list in step with the fields GetStyle uses. Every other context
		/// gets the base list unchanged.
		/// </summary>
		public override GEst.Expression.PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			GEst.Expression.PathsCollection res = base.GetRequiredAttributes(context);
			if(context is StyleContext)
			{
				res.Add(new Path(sichStatus));
			}
			return res;
		}
		#endregion Required attribute
	}
#endregion STOR.INVENTORY_DOCUMENT
}
