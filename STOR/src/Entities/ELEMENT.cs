using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;
using PHARM.Entities;

namespace STOR.Entities
{
	/// <summary>
	/// Объект "Элемент документа". Таблица в БД "ELEMENT".
	/// The base of the document lines (INVOICE_ITEM): the goods, their package types, amount,
	/// price, VAT and batch data. Its key ElementID is the key of every subtype, so code that
	/// handles a line by its root entity ("STOR.ELEMENT") handles every kind of line.
	/// </summary>
	[Serializable]
	public class ELEMENT : STORDataObject
	{
		#region Имена атрибутов

		/// <summary>
		/// Имя атрибута "Код элемента". Псевдоним в БД "ELEMENT_ID".
		/// </summary>
		public const string aElementID = "ElementID";

		/// <summary>
		/// Имя атрибута "Количество". Псевдоним в БД "AMOUNT".
		/// </summary>
		public const string aAmount = "Amount";

		/// <summary>
		/// Имя атрибута "Цена". Псевдоним в БД "PRICE".
		/// </summary>
		public const string aPrice = "Price";

		/// <summary>
		/// Имя атрибута "Серия". Псевдоним в БД "SERIES".
		/// </summary>
		public const string aSeries = "Series";

		/// <summary>
		/// Имя атрибута "Партия". Псевдоним в БД "LOT_NUMBER".
		/// </summary>
		public const string aLotNumber = "LotNumber";

		/// <summary>
		/// Имя атрибута "Срок годности". Псевдоним в БД "EXPIRATION_DATE".
		/// </summary>
		public const string aExpirationDate = "ExpirationDate";

		/// <summary>
		/// Имя атрибута "SGTIN". Псевдоним в БД "GTIN_SERIAL_NUMBER".
		/// </summary>
		public const string aGTINSerialNumber = "GTINSerialNumber";

		/// <summary>
		/// Имя атрибута "Порядковый номер". Псевдоним в БД "ORDINAL_NUMBER".
		/// </summary>
		public const string aOrdinalNumber = "OrdinalNumber";

		/// <summary>
		/// Имя атрибута "Количество в виде упаковки списания". Псевдоним в БД "TOTAL_APPLICATION_COUNT".
		/// </summary>
		public const string aTotalApplicationCount = "TotalApplicationCount";

		/// <summary>
		/// Имя атрибута "Примечание". Псевдоним в БД "COMMENT".
		/// </summary>
		public const string aComment = "Comment";

		/// <summary>
		/// Имя атрибута "Код конвертации". Псевдоним в БД "CONVERSION_ID".
		/// </summary>
		public const string aConversionId = "ConversionId";

		/// <summary>
		/// Имя атрибута "НДС". Псевдоним в БД "VAT".
		/// </summary>
		public const string chVAT = "VAT";

		/// <summary>
		/// Имя атрибута "Препарат". Псевдоним в БД "BILL_OF_GOODS".
		/// </summary>
		public const string pBillOfGoods = "BillOfGoods";

		/// <summary>
		/// Имя атрибута "Вид упаковки". Псевдоним в БД "PACKAGE_TYPE".
		/// </summary>
		public const string pPackageType = "PackageType";

		/// <summary>
		/// Имя атрибута "Вид упаковки списания". Псевдоним в БД "TOTAL_PACKAGE_TYPE".
		/// </summary>
		public const string pTotalPackageType = "TotalPackageType";

		#endregion

		/// <summary>
		/// Описание объекта в базе данных.
		/// </summary>
		public const string ObjectDescription = "Элемент документа";

		/// <summary>
		/// Сущность объекта для базы данных.
		/// </summary>
		public const string _Entity = "STOR.ELEMENT";

		/// <summary>
		/// Конструктор нового объекта.
		/// </summary>
		public ELEMENT() : base(_Entity) { }

		/// <summary>
		/// Конструктор для наследников: INVOICE_ITEM passes its own entity name here.
		/// </summary>
		protected ELEMENT(string DataName) : base(DataName) { }

		protected ELEMENT(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }

		/// <summary>
		/// Конструктор для клонирования объектов.
		/// </summary>
		protected ELEMENT(SerializationInfo info, StreamingContext context) : base(info, context) { }

		#region BaseObject

		/// <summary>
		/// Subtypes override both hooks again, so a loaded INVOICE_ITEM never comes back as ELEMENT.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new ELEMENT(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new ELEMENT(DataName);
		}

		#endregion

		#region Атрибуты

		/// <summary>
		/// Получает атрибут "Код элемента" (Псевдоним в БД - "ELEMENT_ID"), первичный ключ.
		/// </summary>
		public GuidField ElementID
		{
			get { return (GuidField)Fields[aElementID]; }
		}

		/// <summary>
		/// Получает атрибут "Количество" (Псевдоним в БД - "AMOUNT"), in PackageType.
		/// </summary>
		public DecimalField Amount
		{
			get { return (DecimalField)Fields[aAmount]; }
		}

		/// <summary>
		/// Получает атрибут "Цена" (Псевдоним в БД - "PRICE").
		/// </summary>
		public DecimalField Price
		{
			get { return (DecimalField)Fields[aPrice]; }
		}

		/// <summary>
		/// Получает атрибут "Серия" (Псевдоним в БД - "SERIES").
		/// </summary>
		public StringField Series
		{
			get { return (StringField)Fields[aSeries]; }
		}

		/// <summary>
		/// Получает атрибут "Партия" (Псевдоним в БД - "LOT_NUMBER").
		/// </summary>
		public IntField LotNumber
		{
			get { return (IntField)Fields[aLotNumber]; }
		}

		/// <summary>
		/// Получает атрибут "Срок годности" (Псевдоним в БД - "EXPIRATION_DATE").
		/// </summary>
		public DateTimeField ExpirationDate
		{
			get { return (DateTimeField)Fields[aExpirationDate]; }
		}

		/// <summary>
		/// Получает атрибут "SGTIN" (Псевдоним в БД - "GTIN_SERIAL_NUMBER"): the marking code of
		/// one pack, empty for goods without marking.
		/// </summary>
		public StringField GTINSerialNumber
		{
			get { return (StringField)Fields[aGTINSerialNumber]; }
		}

		/// <summary>
		/// Получает атрибут "Порядковый номер" (Псевдоним в БД - "ORDINAL_NUMBER").
		/// </summary>
		public IntField OrdinalNumber
		{
			get { return (IntField)Fields[aOrdinalNumber]; }
		}

		/// <summary>
		/// Получает атрибут "Количество в виде упаковки списания" (Псевдоним в БД -
		/// "TOTAL_APPLICATION_COUNT"): Amount converted into TotalPackageType.
		/// </summary>
		public DecimalField TotalApplicationCount
		{
			get { return (DecimalField)Fields[aTotalApplicationCount]; }
		}

		/// <summary>
		/// Получает атрибут "Примечание" (Псевдоним в БД - "COMMENT").
		/// </summary>
		public StringField Comment
		{
			get { return (StringField)Fields[aComment]; }
		}

		/// <summary>
		/// Получает атрибут "Код конвертации" (Псевдоним в БД - "CONVERSION_ID"): the text of a
		/// Guid that ties a receipt line to the remains made from it.
		/// </summary>
		public StringField ConversionId
		{
			get { return (StringField)Fields[aConversionId]; }
		}

		/// <summary>
		/// Получает атрибут "НДС" (Псевдоним в БД - "VAT"). Values: <see cref="_VAT"/>.
		/// </summary>
		public ChoiceField VAT
		{
			get { return (ChoiceField)Fields[chVAT]; }
		}

		#endregion

		#region Объектные свойства

		/// <summary>
		/// Получает или задает значение свойства "Препарат" (Псевдоним в БД - "BILL_OF_GOODS").
		/// </summary>
		public BILL_OF_GOODS BillOfGoods
		{
			get { return (BILL_OF_GOODS)Fields[pBillOfGoods].Value; }
			set { Fields[pBillOfGoods].Value = value; }
		}

		/// <summary>
		/// Получает или задает значение свойства "Вид упаковки" (Псевдоним в БД - "PACKAGE_TYPE"):
		/// the package type Amount is counted in.
		/// </summary>
		public PACKAGE_TYPE PackageType
		{
			get { return (PACKAGE_TYPE)Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
		}

		/// <summary>
		/// Получает или задает значение свойства "Вид упаковки списания" (Псевдоним в БД -
		/// "TOTAL_PACKAGE_TYPE"): the package type TotalApplicationCount is counted in.
		/// </summary>
		public PACKAGE_TYPE TotalPackageType
		{
			get { return (PACKAGE_TYPE)Fields[pTotalPackageType].Value; }
			set { Fields[pTotalPackageType].Value = value; }
		}

		#endregion

		#region Методы

		/// <summary>
		/// Возвращает новый экземпляр объекта "Элемент документа" (Сущность в базе данных -
		/// "STOR.ELEMENT").
		/// </summary>
		public static ELEMENT GetInstance(bool isNew = true, Apartment apartment = null)
		{
			return apartment == null
			       ? (ELEMENT)BaseObject.GetInstance(_Entity, isNew)
			       : (ELEMENT)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// Возвращает экземпляр объекта "Элемент документа" с указанным значением первичного
		/// ключа. A key of a subtype's row comes back as that subtype.
		/// </summary>
		/// <param name="primaryKey">Значение первичного ключа.</param>
		public static ELEMENT GetInstance(object primaryKey, Apartment apartment = null)
		{
			return apartment == null
			       ? (ELEMENT)BaseObject.GetInstance(_Entity, primaryKey)
			       : (ELEMENT)apartment.GetInstance(_Entity, primaryKey);
		}

		#endregion

		#region Значения перечислений

		/// <remarks>Possible constant values for <see cref="ELEMENT.sichVAT"/>; the same codes as
		/// the VAT of REMAINS and CONTRACT_ELEMENTS, so a rate copied between them keeps its code.</remarks>
		public static class _VAT
		{
			public const int _0 = 0; // Без НДС
			public const int _1 = 1; // 10%
			public const int _2 = 2; // 18%
			public const int _3 = 3; // 20%
		}

		#endregion

		public static readonly StepString siaElementID = new StepString(aElementID);
		public static readonly StepString siaAmount = new StepString(aAmount);
		public static readonly StepString siaPrice = new StepString(aPrice);
		public static readonly StepString siaSeries = new StepString(aSeries);
		public static readonly StepString siaLotNumber = new StepString(aLotNumber);
		public static readonly StepString siaExpirationDate = new StepString(aExpirationDate);
		public static readonly StepString siaGTINSerialNumber = new StepString(aGTINSerialNumber);
		public static readonly StepString siaOrdinalNumber = new StepString(aOrdinalNumber);
		public static readonly StepString siaTotalApplicationCount = new StepString(aTotalApplicationCount);
		public static readonly StepString siaComment = new StepString(aComment);
		public static readonly StepString siaConversionId = new StepString(aConversionId);
		public static readonly StepString sichVAT = new StepString(chVAT);
		public static readonly StepString sipBillOfGoods = new StepString(pBillOfGoods);
		public static readonly StepString sipPackageType = new StepString(pPackageType);
		public static readonly StepString sipTotalPackageType = new StepString(pTotalPackageType);
	}
}
