using System;
using System.Runtime.Serialization;

using GEst;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Expression;
using GEst.Description;

using EHR.Entities;

namespace STOR.Entities
{
	/// <summary>
	/// Склад
	/// </summary>
	[Serializable]
	public class STORAGE : STORDataObject
	{
		#region Имена атрибутов
		/// <summary>
		/// Attribute names are the keys of the Fields indexer and the StepString members, so a
		/// changed value breaks both lookups.
		/// </summary>
		public const string aStorageID = "StorageID";
		public const string aName = "Name";
		public const string aNumber = "Number";
		public const string aAutomaticWritingOff = "AutomaticWritingOff";
		public const string aLocked = "Locked";
		public const string aMark = "Mark";
		public const string aMarkID = "MarkID";
		public const string aInn = "Inn";
		public const string aKpp = "Kpp";
		public const string aCombineMarkProduct = "CombineMarkProduct";
		/// <summary>
		/// WriteOffType is a choice field with the values listed in _WriteOffType. InternalValidate
		/// compares it with the literal 2.
		/// </summary>
		public const string chWriteOffType = "WriteOffType";
		#endregion Имена атрибутов

		#region Имена параметров связи
		public const string pIssuePlace = "IssuePlace";
		public const string pAccountingSystem = "AccountingSystem";
		public const string pWriteOffRegistratorsDictionary = "WriteOffRegistratorsDictionary";
		public const string pResponsiblePerson = "ResponsiblePerson";
		#endregion Имена параметров связи

		#region Имена подчиненных
		/// <summary>
		/// Child list names are also Fields keys and must be kept exactly as written, including the
		/// doubled endings.
		/// </summary>
		public const string cSuppliers = "Suppliers";
		public const string cConsumers = "Consumers";
		public const string cRemainss = "Remainss";
		public const string cGroupedRemainss = "GroupedRemainss";
		public const string cUserStorageLinks = "UserStorageLinks";
		public const string cKkmSettingss = "KkmSettingss";
		#endregion Имена подчиненных

		public new const string ObjectDescription = @"Склад";
		public new const string _Entity = "STOR.STORAGE";
		public const string sigClassName = _Entity;
		public const string EntityName = _Entity;
		#region Методы создания

		/// <summary>
		/// Конструктор класса STORAGE
		/// </summary>
		/// <remarks>
		/// Предназначен для создания объекта "по умолчанию" для данного класса.
		/// </remarks>
		public STORAGE() : base(_Entity)
		{
		}

		/// <summary>
		/// Конструктор класса STORAGE для наследования
		/// </summary>
		/// <remarks>
		/// Если в конструкторах или остальных методах класса нужно обратиться к методам или полям класса, 
		/// нужно использовать этот конструктор, т.к. конструктор без параметров использует 
		/// virtual-методы, т.е. в конструкторе класса PART будут вызваны методы перегрузки для класса
		/// наследника, что может привести к неожиданным результатам
		/// </remarks>
		/// <param name="DataName">Имя класса</param>
		protected STORAGE(string DataName) : base(DataName)
		{
		}
		
		/// <summary>
		/// Конструктор класса STORAGE
		/// </summary>
		/// <remarks>
		/// Предназначен для создания сущности указанного класса из хранилища.
		/// Вызывается из функции <see cref="GetObject(pkValue)"/>.
		/// </remarks>
		/// <param name="od">Описание класса</param>
		/// <param name="apartment">Изолированная область памяти для создаваемого объекта</param>
		/// <param name="pkValue">Значение первичного ключа создаваемого объекта</param>
		protected STORAGE(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}		
			/// <summary>
		/// Конструктор класса STORAGE
		/// </summary>
		/// <remarks>
		/// Предназначен для создания данного класса из потока
		/// </remarks>
		/// <param name="info">Поток, содержащий данные для инициализации создаваемого объекта</param>
		/// <param name="context">Контекст потока</param>
		protected STORAGE(SerializationInfo info, StreamingContext context) : base(info, context){}
		/// <summary>
		/// The factory hooks return STORAGE, so a subclass that does not override them gets STORAGE
		/// instances.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new STORAGE(od, apartment, pkValue);
		}

		/// <summary>
		/// DataName is passed on so an inheriting class keeps its own entity name.
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			return new STORAGE(DataName);
		}

		#endregion Методы создания

		#region Атрибуты
		/// <summary>
		/// Код склада
		/// </summary>
		public GuidField StorageID
		{
			get { return (GuidField)Fields[aStorageID]; }
		}

		/// <summary>
		/// Наименование
		/// </summary>
		public StringField Name
		{
			get { return (StringField)Fields[aName]; }
		}

		/// <summary>
		/// Номер
		/// </summary>
		public StringField Number
		{
			get { return (StringField)Fields[aNumber]; }
		}

		/// <summary>
		/// Выполнять списание автоматически
		/// </summary>
		public BoolField AutomaticWritingOff
		{
			get { return (BoolField)Fields[aAutomaticWritingOff]; }
		}

		/// <summary>
		/// Заблокирован
		/// </summary>
		public BoolField Locked
		{
			get { return (BoolField)Fields[aLocked]; }
		}

		/// <summary>
		/// Работает с маркированным товаром
		/// </summary>
		public BoolField Mark
		{
			get { return (BoolField)Fields[aMark]; }
		}

		/// <summary>
		/// Реквизиты: Номер организации
		/// </summary>
		public StringField MarkID
		{
			get { return (StringField)Fields[aMarkID]; }
		}

		/// <summary>
		/// Реквизиты: ИНН
		/// </summary>
		public StringField Inn
		{
			get { return (StringField)Fields[aInn]; }
		}

		/// <summary>
		/// Реквизиты: КПП
		/// </summary>
		public StringField Kpp
		{
			get { return (StringField)Fields[aKpp]; }
		}

		/// <summary>
		/// Продажа препарата и ЛП целиком
		/// </summary>
		public BoolField CombineMarkProduct
		{
			get { return (BoolField)Fields[aCombineMarkProduct]; }
		}

		/// <summary>
		/// Списание маркированного товара
		/// </summary>
		public ChoiceField WriteOffType
		{
			get { return (ChoiceField)Fields[chWriteOffType]; }
		}
		#endregion Атрибуты

		#region Связи
		
		/// <summary>
		/// Место выдачи
		/// </summary>
		public ISSUE_PLACE IssuePlace
		{
			get { return (ISSUE_PLACE)Fields[pIssuePlace].Value; }
			set { Fields[pIssuePlace].Value = value; }			
		}
		
		/// <summary>
		/// Учетная система
		/// </summary>
		public ACCOUNTING_SYSTEM AccountingSystem
		{
			get { return (ACCOUNTING_SYSTEM)Fields[pAccountingSystem].Value; }
			set { Fields[pAccountingSystem].Value = value; }			
		}
		
		/// <summary>
		/// Связанный способ списания
		/// </summary>
		public WRITE_OFF_REGISTRATORS_DICTIONARY WriteOffRegistratorsDictionary
		{
			get { return (WRITE_OFF_REGISTRATORS_DICTIONARY)Fields[pWriteOffRegistratorsDictionary].Value; }
			set { Fields[pWriteOffRegistratorsDictionary].Value = value; }			
		}
		
		/// <summary>
		/// Ответственное лицо
		/// </summary>
		public POST ResponsiblePerson
		{
			get { return (POST)Fields[pResponsiblePerson].Value; }
			set { Fields[pResponsiblePerson].Value = value; }			
		}
		#endregion Связи

		#region Подчиненные

		/// <summary>
		/// Only a getter exists, so changes go through the returned ChildList.
		/// </summary>
		public ChildList Suppliers
		{
			get { return (ChildList)Fields[cSuppliers]; }			
		}

		public ChildList Consumers
		{
			get { return (ChildList)Fields[cConsumers]; }			
		}

		public ChildList Remainss
		{
			get { return (ChildList)Fields[cRemainss]; }			
		}

		public ChildList GroupedRemainss
		{
			get { return (ChildList)Fields[cGroupedRemainss]; }			
		}

		public ChildList UserStorageLinks
		{
			get { return (ChildList)Fields[cUserStorageLinks]; }			
		}

		public ChildList KkmSettingss
		{
			get { return (ChildList)Fields[cKkmSettingss]; }			
		}
		#endregion Подчиненные

		/// <summary>
		/// A null apartment selects the global lookup, and the cast throws if _Entity resolves to
		/// another class.
		/// </summary>
		public static new STORAGE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE)GetInstance(_Entity, isNew);
			else
				return (STORAGE)apartment.GetInstance(_Entity, isNew);
		}
				
		public new static STORAGE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE)GetInstance(_Entity, primaryKey);
			else
				return (STORAGE)apartment.GetInstance(_Entity, primaryKey);
		}
		
		protected override void Initialize()
		{
			// base.Initialize runs first, so the defaults below override anything it sets.
			base.Initialize();

			// Инициализация полей
			Locked.Value = false;
			// New storages start unlocked, with no automatic write-off, no marking and combined
			// sale turned off.
			AutomaticWritingOff.Value = false;
			Mark.Value = false;
			// Write-off type starts at 0, so a new storage needs no registrators dictionary until
			// the type becomes 2.
			WriteOffType.Value = 0;
			CombineMarkProduct.Value = false;
		}
		#region Удобные для разработчика члены
		/// <summary>
		/// These are the values of WriteOffType. Value 2 is the one that makes
		/// WriteOffRegistratorsDictionary mandatory in InternalValidate, so the constant and that
		/// check must change together.
		/// </summary>
		public static class _WriteOffType
		{
			public const int _0 = 0;
			public const int _1 = 1;
			public const int _2 = 2;
			public const int _3 = 3;
		}
		public static readonly StepString siaStorageID = new StepString(aStorageID);
		public static readonly StepString siaName = new StepString(aName);
		public static readonly StepString siaNumber = new StepString(aNumber);
		public static readonly StepString siaAutomaticWritingOff = new StepString(aAutomaticWritingOff);
		public static readonly StepString siaLocked = new StepString(aLocked);
		public static readonly StepString siaMark = new StepString(aMark);
		public static readonly StepString siaMarkID = new StepString(aMarkID);
		public static readonly StepString siaInn = new StepString(aInn);
		public static readonly StepString siaKpp = new StepString(aKpp);
		public static readonly StepString siaCombineMarkProduct = new StepString(aCombineMarkProduct);
		public static readonly StepString sichWriteOffType = new StepString(chWriteOffType);
		public static readonly StepString sipIssuePlace = new StepString(pIssuePlace);
		public static readonly StepString sipAccountingSystem = new StepString(pAccountingSystem);
		public static readonly StepString sipWriteOffRegistratorsDictionary = new StepString(pWriteOffRegistratorsDictionary);
		public static readonly StepString sipResponsiblePerson = new StepString(pResponsiblePerson);
		public static readonly StepString sicSuppliers = new StepString(cSuppliers);
		public static readonly StepString sicConsumers = new StepString(cConsumers);
		public static readonly StepString sicRemainss = new StepString(cRemainss);
		public static readonly StepString sicGroupedRemainss = new StepString(cGroupedRemainss);
		public static readonly StepString sicUserStorageLinks = new StepString(cUserStorageLinks);
		public static readonly StepString sicKkmSettingss = new StepString(cKkmSettingss);
		#endregion Удобные для разработчике члены

		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			PathsCollection c = base.GetRequiredAttributes(context);
			// Under a ValidationContext, user links and the marking flag are requested, together
			// with the write-off type and registrators link that InternalValidate reads.
			if (context is ValidationContext)
			{
				c.Add(sicUserStorageLinks);
				c.Add(siaMark);
				c.Add(sichWriteOffType);
				// This link is listed as a path because InternalValidate tests it for null.
				c.Add(new Path(sipWriteOffRegistratorsDictionary));
			}
			return c;
		}

		protected override ValidateErrorsCollection InternalValidate(ValidationContext context)
		{
			ValidateErrorsCollection c = base.InternalValidate(context);

			// Only write-off type 2 makes the registrators link mandatory. For 0, 1 and 3 this
			// check accepts a null link.
			if (WriteOffType.Value == 2 && WriteOffRegistratorsDictionary == null)
				c[this, sipWriteOffRegistratorsDictionary] = "Обязательное поле";

 			return c;
		}
	}
}
