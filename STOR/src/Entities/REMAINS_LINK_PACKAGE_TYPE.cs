using System;
using System.Runtime.Serialization;

using GEst.Common;
using GEst.Common.Fields;
using GEst.Expression;
using GEst.Description;

using EHR.Entities;

namespace STOR.Entities
{
	/// <summary>
	/// Связь формы выпуска с остатком
	/// </summary>
	[Serializable]
	public class REMAINS_LINK_PACKAGE_TYPE : STORDataObject
	{
		#region Имена атрибутов
		/// <summary>
		/// Attribute names are the keys used by the Fields indexer and by the StepString members
		/// below, so changing a value breaks both lookups for this entity.
		/// </summary>
		public const string aRemainsLinkPackageTypeID = "RemainsLinkPackageTypeID";
		public const string aOrdinalNumber = "OrdinalNumber";
		public const string aAmount = "Amount";
		public const string aUnitPrice = "UnitPrice";
		public const string aWriteOff = "WriteOff";
		#endregion Имена атрибутов

		#region Имена параметров связи
		public const string pPackageType = "PackageType";
		public const string pRemains = "Remains";
		#endregion Имена параметров связи

		/// <summary>
		/// These hide the base constants. _Entity is passed to the base constructor and to every
		/// GetInstance call, so it must match the registered entity name.
		/// </summary>
		public new const string ObjectDescription = @"Связь формы выпуска с остатком";
		public new const string _Entity = "STOR.REMAINS_LINK_PACKAGE_TYPE";
		public const string RelativeUri = _Entity;
		#region Методы создания

		/// <summary>
		/// Конструктор класса REMAINS_LINK_PACKAGE_TYPE
		/// </summary>
		/// <remarks>
		/// Предназначен для создания объекта "по умолчанию" для данного класса.
		/// </remarks>
		public REMAINS_LINK_PACKAGE_TYPE() : base(_Entity)
		{
		}

		/// <summary>
		/// Конструктор класса REMAINS_LINK_PACKAGE_TYPE для наследования
		/// </summary>
		/// <remarks>
		/// Если в конструкторах или остальных методах класса нужно обратиться к методам или полям класса, 
		/// нужно использовать этот конструктор, т.к. конструктор без параметров использует 
		/// virtual-методы, т.е. в конструкторе класса PART будут вызваны методы перегрузки для класса
		/// наследника, что может привести к неожиданным результатам
		/// </remarks>
		/// <param name="DataName">Имя класса</param>
		protected REMAINS_LINK_PACKAGE_TYPE(string DataName) : base(DataName)
		{
		}
		
		/// <summary>
		/// Конструктор класса REMAINS_LINK_PACKAGE_TYPE
		/// </summary>
		/// <remarks>
		/// Предназначен для создания сущности указанного класса из хранилища.
		/// Вызывается из функции <see cref="GetObject(pkValue)"/>.
		/// </remarks>
		/// <param name="od">Описание класса</param>
		/// <param name="apartment">Изолированная область памяти для создаваемого объекта</param>
		/// <param name="pkValue">Значение первичного ключа создаваемого объекта</param>
		protected REMAINS_LINK_PACKAGE_TYPE(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}		
			/// <summary>
		/// Конструктор класса REMAINS_LINK_PACKAGE_TYPE
		/// </summary>
		/// <remarks>
		/// Предназначен для создания данного класса из потока
		/// </remarks>
		/// <param name="info">Поток, содержащий данные для инициализации создаваемого объекта</param>
		/// <param name="context">Контекст потока</param>
		protected REMAINS_LINK_PACKAGE_TYPE(SerializationInfo info, StreamingContext context) : base(info, context){}
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			// The factory hooks return this exact type, so a subclass that does not override them
			// gets REMAINS_LINK_PACKAGE_TYPE instances.
			return new REMAINS_LINK_PACKAGE_TYPE(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			// This passes DataName rather than _Entity so an inheriting class keeps its own entity
			// name.
			return new REMAINS_LINK_PACKAGE_TYPE(DataName);
		}

		#endregion Методы создания

		#region Атрибуты
		/// <summary>
		/// Код связи формы выпуска с остатком
		/// </summary>
		public GuidField RemainsLinkPackageTypeID
		{
			get { return (GuidField)Fields[aRemainsLinkPackageTypeID]; }
		}

		/// <summary>
		/// Порядковый номер
		/// </summary>
		public IntField OrdinalNumber
		{
			get { return (IntField)Fields[aOrdinalNumber]; }
		}

		/// <summary>
		/// Количество
		/// </summary>
		public DecimalField Amount
		{
			get { return (DecimalField)Fields[aAmount]; }
		}

		/// <summary>
		/// Цена за упаковку
		/// </summary>
		public BoolField UnitPrice
		{
			get { return (BoolField)Fields[aUnitPrice]; }
		}

		/// <summary>
		/// Применяется при списание товара
		/// </summary>
		public BoolField WriteOff
		{
			get { return (BoolField)Fields[aWriteOff]; }
		}
		#endregion Атрибуты

		#region Связи
		
		/// <summary>
		/// Форма выпуска
		/// </summary>
		public PHARM.Entities.PACKAGE_TYPE PackageType
		{
			// This returns null when no package type is linked. A stored value of another type
			// throws InvalidCastException.
			get { return (PHARM.Entities.PACKAGE_TYPE)Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }			
		}
		
		/// <summary>
		/// Остаток
		/// </summary>
		public REMAINS Remains
		{
			get { return (REMAINS)Fields[pRemains].Value; }
			set { Fields[pRemains].Value = value; }			
		}
		#endregion Связи

		/// <summary>
		/// With no apartment the global lookup creates the object; otherwise the given apartment
		/// creates it. The cast throws if _Entity resolves to a different class.
		/// </summary>
		public static new REMAINS_LINK_PACKAGE_TYPE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (REMAINS_LINK_PACKAGE_TYPE)GetInstance(_Entity, isNew);
			else
				return (REMAINS_LINK_PACKAGE_TYPE)apartment.GetInstance(_Entity, isNew);
		}
				
		public new static REMAINS_LINK_PACKAGE_TYPE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (REMAINS_LINK_PACKAGE_TYPE)GetInstance(_Entity, primaryKey);
			else
				return (REMAINS_LINK_PACKAGE_TYPE)apartment.GetInstance(_Entity, primaryKey);
		}
		
		#region Удобные для разработчика члены
		/// <summary>
		/// Each StepString wraps an attribute or link name so other entities can build paths
		/// through this one.
		/// </summary>
		public static readonly StepString siaRemainsLinkPackageTypeID = new StepString(aRemainsLinkPackageTypeID);
		public static readonly StepString siaOrdinalNumber = new StepString(aOrdinalNumber);
		public static readonly StepString siaAmount = new StepString(aAmount);
		public static readonly StepString siaUnitPrice = new StepString(aUnitPrice);
		public static readonly StepString siaWriteOff = new StepString(aWriteOff);
		public static readonly StepString sipPackageType = new StepString(pPackageType);
		public static readonly StepString sipRemains = new StepString(pRemains);
		#endregion Удобные для разработчике члены
	}
}
