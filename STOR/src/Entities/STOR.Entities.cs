using System;
using System.Runtime;
using System.Runtime.Serialization;
using GEst;
using GEst.Common;
using GEst.Common.Attributes;
using GEst.Common.Commands;
using GEst.Common.Validators;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Common.Paging;
using GEst.Common.Calculation;
using GEst.Common.DataHelpers;
using GEst.Computation;
using GEst.Expression;
using GEst.Database;
using GEst.Description;
using GEst.Description.Loaders.DB;
using VCLib.Entities;
using PHARM.Entities;
using EHR.Entities;


namespace STOR.Entities
{
	[Serializable()]
	/// <summary>
	/// Документ
	/// <br />Накладная уничтожения
	/// </summary>
	public partial class INVOICE_OF_DESTRUCTION: STORAGE_INVOICE
	{
		/// <summary>
		/// Реквизит "Ном. контракта"
		/// </summary>
		public const string aContractNumber = "ContractNumber";
		/// <summary>
		/// Реквизит "Контракт от"
		/// </summary>
		public const string aContractDate = "ContractDate";
		/// <summary>
		/// Поле связи "Склад уничтожения"
		/// </summary>
		public const string pDestructionStorage = "DestructionStorage";
		/// <summary>
		/// Обратное поле связи "Акт об уничтожении"
		/// </summary>
		public const string lActOfDestruction = "ActOfDestruction";

		/// <summary>
		/// Название объекта "Накладная уничтожения"
		/// </summary>
		public new const string ObjectDescription = "Накладная уничтожения";

		/// <summary>
		/// Имя описания объекта "STOR.INVOICE_OF_DESTRUCTION"
		/// </summary>
		public new const string _Entity = "STOR.INVOICE_OF_DESTRUCTION";
		public const string sigClassName = _Entity;

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		public INVOICE_OF_DESTRUCTION():
			base(INVOICE_OF_DESTRUCTION._Entity)
		{
		}

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		protected INVOICE_OF_DESTRUCTION(string DataName):
			base(DataName)
		{
		}

		/// <summary>
		/// Constructor of object, described by IObjectDescription.
		/// </summary>
		/// <param name="od">IObjectDescription interface instance.</param>
		protected INVOICE_OF_DESTRUCTION(IObjectDescription od, Apartment apartment, object pkValue) : 
			base(od, apartment, pkValue)
		{}
		/// <summary>
		/// Конструктор, используемый при десериализации объекта
		/// </summary>
		protected INVOICE_OF_DESTRUCTION(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
		}

		/// <summary>
		/// Lets the framework create this class, not the base type, when it builds an object from a
		/// description and a key.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new INVOICE_OF_DESTRUCTION(od, apartment, pkValue);
		}

		/// <summary>
		/// Creates an empty instance under the same DataName as this one.
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			return new INVOICE_OF_DESTRUCTION(DataName);
		}

		#region Реквизиты
		/// <summary>
		/// Реквизит "Ном. контракта"
		/// </summary>
		public StringField ContractNumber
		{
			// Returns the field object itself, so callers read or set its Value.
			get { return (StringField)Fields[aContractNumber]; }
		}
		/// <summary>
		/// Path step for this attribute, used to build Path expressions and required-attribute
		/// lists, as PATIENT_DRUG_DELIVERY does with siaBarcode.
		/// </summary>
		public static readonly StepString siaContractNumber = new StepString(aContractNumber);

		/// <summary>
		/// Реквизит "Контракт от"
		/// </summary>
		public DateTimeField ContractDate
		{
			get { return (DateTimeField)Fields[aContractDate]; }
		}
		public static readonly StepString siaContractDate = new StepString(aContractDate);

		#endregion

		#region Ссылки
		/// <summary>
		/// Поле связи "Склад уничтожения"
		/// </summary>
		public STORAGE DestructionStorage
		{
			// Reference properties go through Value, so they return null when no storage is
			// linked.
			get { return (STORAGE)Fields[pDestructionStorage].Value; }
			set { Fields[pDestructionStorage].Value = value; }
		}
		public static readonly StepString sipDestructionStorage = new StepString(pDestructionStorage);
		#endregion

		#region Коллекции
		/// <summary>
		/// Обратное поле связи "Акт об уничтожении"
		/// </summary>
		public ACT_OF_DESTRUCTION ActOfDestruction
		{
			// The reverse link is settable here as well as readable.
			get { return (ACT_OF_DESTRUCTION)Fields[lActOfDestruction].Value; }
			set { Fields[lActOfDestruction].Value = value; }
		}
		public static readonly StepString silActOfDestruction = new StepString(lActOfDestruction);
		#endregion


		/// <summary>
		/// With no apartment, the instance comes from BaseObject.GetInstance; otherwise it comes
		/// from the given apartment. The cast throws InvalidCastException if the entity name
		/// resolves to another type.
		/// </summary>
		public static INVOICE_OF_DESTRUCTION GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (INVOICE_OF_DESTRUCTION)BaseObject.GetInstance(INVOICE_OF_DESTRUCTION._Entity, isNew);
			}
			return (INVOICE_OF_DESTRUCTION)apartment.GetInstance(INVOICE_OF_DESTRUCTION._Entity, isNew);
		}

		/// <summary>
		/// The same split by apartment, using a primary key in place of the isNew flag.
		/// </summary>
		public static INVOICE_OF_DESTRUCTION GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (INVOICE_OF_DESTRUCTION)BaseObject.GetInstance(INVOICE_OF_DESTRUCTION._Entity, primaryKey);
			}
			return (INVOICE_OF_DESTRUCTION)apartment.GetInstance(INVOICE_OF_DESTRUCTION._Entity, primaryKey);
		}

		/// <summary>
		/// Процедура инициализации объекта по умолчанию.
		/// Вызывается при создании объекта.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// MarkSchemes is filled only when storage marking is on; otherwise it keeps whatever
			// base.Initialize left. Placing it after base.Initialize keeps any default set by the
			// base from replacing it. The instance with key 541 is loaded through this object's
			// Apartment.
			if (LocalConfiguration.Storage.Mark.Value)
			{
				MarkSchemes = (MARK_SCHEMES)this.Apartment.GetInstance("STOR.MARK_SCHEMES", 541);
			}
		}
	}

	/// <summary>
	/// Внутренний расходный документ на списание
	/// <br />Общее списание
	/// </summary>
	[Serializable()]
	public partial class INVOICE_WRITE_OFF: STORAGE_INVOICE
	{
		/// <summary>
		/// Реквизит "Причина списания"
		/// </summary>
		public const string chReason = "Reason";
		/// <summary>
		/// Where STORAGE_INVOICE declares a static of the same name, this one hides it. Code that
		/// reaches it through the base type sees the base value.
		/// </summary>
		public new static readonly StepString sichReason = new StepString(chReason);

		#region Элементы ChoiceField "Причина списания"
		/// <summary>
		/// Each constant is a value the Reason ChoiceField holds, so changing one changes how
		/// values already saved are read. There is no constant for 25; the list goes from _24 to
		/// _26.
		/// </summary>
		public static class _Reason
		{
			/// <summary>
			/// (Истечение срока годности) Техническое списание при истечении срока годности
			/// </summary>
			public const int _0 = 0;
			/// <summary>
			/// (Распределные отчетности) Списание в линию, если несколько накладных в распределной отчетности
			/// </summary>
			public const int _1 = 1;
			/// <summary>
			/// (Первичная упаковка) Техническое списание я при аварии нарушении целостности первичной упаковки
			/// </summary>
			public const int _2 = 2;
			/// <summary>
			/// (Условия хранения) Техническое списание при нарушении условий хранения и транспортировки, требующих присутствия фуры, банкета и пр.
			/// </summary>
			public const int _3 = 3;
			/// <summary>
			/// (Отзыв серии) Техническое списание при отзыве серии
			/// </summary>
			public const int _4 = 4;
			/// <summary>
			/// (Объект исследования) Списание на испытания в качестве объекта исследования (контрольный образец)
			/// </summary>
			public const int _5 = 5;
			/// <summary>
			/// (Испытания качества) Товар направлен на исследование (экспертное исследование контроль).
			/// </summary>
			public const int _6 = 6;
			/// <summary>
			/// (Фармнадзор ИМН) Товар направлен на исследование (Фармнадзор и выявление ФУ-ИМН).
			/// </summary>
			public const int _7 = 7;
			/// <summary>
			/// (Фальсификат) Товар направлен на исследование (Фарммониторинг и выявление Фальсификат).
			/// </summary>
			public const int _8 = 8;
			/// <summary>
			/// (Мед. изделия брак) Техническое списание при выявлении брака мед. изделий в процессе эксплуатации
			/// </summary>
			public const int _9 = 9;
			/// <summary>
			/// (Возврат покупателю) Техническое списание, когда невозможно создать возвратную накладную от покупателя
			/// </summary>
			public const int _10 = 10;
			/// <summary>
			/// (Медкомиссия) Техническое списание при списании медицинского оборудования по медкомиссии
			/// </summary>
			public const int _11 = 11;
			/// <summary>
			/// (Алкоголь превышен норматив) Техническое списание при превышении норматива по проценту алкоголя
			/// </summary>
			public const int _12 = 12;
			/// <summary>
			/// (Самопроизвольная утеря товара) Техническое списание при самопроизвольной утери товара
			/// </summary>
			public const int _13 = 13;
			/// <summary>
			/// (Естественный износ) Техническое списание медицинского оборудования по с/с при появлении дефектов с невозможностью достижения основных параметров функционирования полезных эл-ов
			/// </summary>
			public const int _14 = 14;
			/// <summary>
			/// (Некомплект) Техническое списание при некомплекте медтехники у покупателя
			/// </summary>
			public const int _15 = 15;
			/// <summary>
			/// (Потеря товара у покупателя) Техническое списание при потере товара у покупателя
			/// </summary>
			public const int _16 = 16;
			/// <summary>
			/// (Внешние дефекты) Изделие имеет внешние дефекты, препятствующие его применению
			/// </summary>
			public const int _17 = 17;
			/// <summary>
			/// (Нефункционирование) Изделие не функционирует
			/// </summary>
			public const int _18 = 18;
			/// <summary>
			/// (Нефункционирование) при пробном включении
			/// </summary>
			public const int _19 = 19;
			/// <summary>
			/// (Срок эксплуатации) Техническое списание по причине превышения уст. срока службы (эксплуатации)
			/// </summary>
			public const int _20 = 20;
			/// <summary>
			/// (Неисправность) Техническое списание при поломке, вышедшем из строя ОС
			/// </summary>
			public const int _21 = 21;
			/// <summary>
			/// (Утилизация не подлежащего ремонту оценочного оборудования) Техническое списание неисправного утилизируемого ОС
			/// </summary>
			public const int _22 = 22;
			/// <summary>
			/// (Техническое списание РКИ препаратов при обнаружении ошибки при проведение РКИ) Техническое списание РКИ препаратов при обнаружении ошибки при проведение РКИ
			/// </summary>
			public const int _23 = 23;
			/// <summary>
			/// (Списание из клиники на исследования) Товар направлен на исследование (Списание из клиники на исследования).
			/// </summary>
			public const int _24 = 24;
			/// <summary>
			/// (Перетермаривание) Товар не была вовремя увезен с точки и ушёл в перетермаривание
			/// </summary>
			public const int _26 = 26;
		}
		#endregion

		/// <summary>
		/// Поле связи "Производитель"
		/// </summary>
		public const string pGoodsSupplier = "GoodsSupplier";
		public new static readonly StepString sipGoodsSupplier = new StepString(pGoodsSupplier);

		/// <summary>
		/// Поле связи "Страна"
		/// </summary>
		public const string pCountry = "Country";
		public new static readonly StepString sipCountry = new StepString(pCountry);

		#region Описание характеристик объекта
		/// <summary>
		/// Название объекта "Общее списание"
		/// </summary>
		public new const string ObjectDescription = "Общее списание";

		/// <summary>
		/// Имя описания объекта "STOR.INVOICE_WRITE_OFF"
		/// </summary>
		public new const string _Entity = "STOR.INVOICE_WRITE_OFF";
		public const string sigClassName = _Entity;

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		public INVOICE_WRITE_OFF():
			base(INVOICE_WRITE_OFF._Entity)
		{
		}

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		protected INVOICE_WRITE_OFF(string DataName):
			base(DataName)
		{
		}

		/// <summary>
		/// Constructor of object, described by IObjectDescription.
		/// </summary>
		/// <param name="od">IObjectDescription interface instance.</param>
		protected INVOICE_WRITE_OFF(IObjectDescription od, Apartment apartment, object pkValue) : 
			base(od, apartment, pkValue)
		{}
		/// <summary>
		/// Конструктор, используемый при десериализации объекта
		/// </summary>
		protected INVOICE_WRITE_OFF(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
		}

		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new INVOICE_WRITE_OFF(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new INVOICE_WRITE_OFF(DataName);
		}
		#endregion

		#region Реквизиты
		/// <summary>
		/// Реквизит "Причина списания"
		/// </summary>
		public ChoiceField Reason
		{
			get { return (ChoiceField)Fields[chReason]; }
		}
		#endregion

		#region Ссылки
		/// <summary>
		/// Поле связи "Производитель"
		/// </summary>
		public GOODS_SUPPLIER GoodsSupplier
		{
			get { return (GOODS_SUPPLIER)Fields[pGoodsSupplier].Value; }
			set { Fields[pGoodsSupplier].Value = value; }
		}

		/// <summary>
		/// Поле связи "Страна"
		/// </summary>
		public PHARM.Entities.COUNTRY Country
		{
			// Fully qualified, so the reference cannot bind to a same-named type in another
			// imported namespace.
			get { return (PHARM.Entities.COUNTRY)Fields[pCountry].Value; }
			set { Fields[pCountry].Value = value; }
		}
		#endregion

		public static INVOICE_WRITE_OFF GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (INVOICE_WRITE_OFF)BaseObject.GetInstance(INVOICE_WRITE_OFF._Entity, isNew);
			}
			return (INVOICE_WRITE_OFF)apartment.GetInstance(INVOICE_WRITE_OFF._Entity, isNew);
		}

		public static INVOICE_WRITE_OFF GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (INVOICE_WRITE_OFF)BaseObject.GetInstance(INVOICE_WRITE_OFF._Entity, primaryKey);
			}
			return (INVOICE_WRITE_OFF)apartment.GetInstance(INVOICE_WRITE_OFF._Entity, primaryKey);
		}
	}

	/// <summary>
	/// Документ
	/// <br />Накладная списания между складами
	/// </summary>
	[Serializable()]
	public partial class INVOICE_WRITE_OFF_BETWEEN_STORAGE: STORAGE_INVOICE
	{
		/// <summary>
		/// Реквизит "Возврат"
		/// </summary>
		public const string aReturn = "Return";

		/// <summary>
		/// Поле связи "Получатель"
		/// </summary>
		public const string pConsumer = "Consumer";

		/// <summary>
		/// Поле связи "Производитель"
		/// </summary>
		public const string pGoodsSupplier = "GoodsSupplier";

		/// <summary>
		/// Обратное поле связи "Приходная накладная"
		/// </summary>
		public const string lStorageInvoiceAdd = "StorageInvoiceAdd";

		/// <summary>
		/// Название объекта "Накладная списания между складами"
		/// </summary>
		public new const string ObjectDescription = "Накладная списания между складами";

		/// <summary>
		/// Имя описания объекта "STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"
		/// </summary>
		public new const string _Entity = "STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE";
		public const string sigClassName = _Entity;

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		public INVOICE_WRITE_OFF_BETWEEN_STORAGE():
			base(INVOICE_WRITE_OFF_BETWEEN_STORAGE._Entity)
		{
		}

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		protected INVOICE_WRITE_OFF_BETWEEN_STORAGE(string DataName):
			base(DataName)
		{
		}

		/// <summary>
		/// Constructor of object, described by IObjectDescription.
		/// </summary>
		/// <param name="od">IObjectDescription interface instance.</param>
		protected INVOICE_WRITE_OFF_BETWEEN_STORAGE(IObjectDescription od, Apartment apartment, object pkValue) : 
			base(od, apartment, pkValue)
		{}
		/// <summary>
		/// Конструктор, используемый при десериализации объекта
		/// </summary>
		protected INVOICE_WRITE_OFF_BETWEEN_STORAGE(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
		}

		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new INVOICE_WRITE_OFF_BETWEEN_STORAGE(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new INVOICE_WRITE_OFF_BETWEEN_STORAGE(DataName);
		}

		#region Реквизиты
		/// <summary>
		/// Реквизит "Возврат"
		/// </summary>
		public BoolField Return
		{
			get { return (BoolField)Fields[aReturn]; }
		}
		public static readonly StepString siaReturn = new StepString(aReturn);
		#endregion

		#region Ссылки
		/// <summary>
		/// Поле связи "Получатель"
		/// </summary>
		public STORAGE Consumer
		{
			get { return (STORAGE)Fields[pConsumer].Value; }
			set { Fields[pConsumer].Value = value; }
		}
		public static readonly StepString sipConsumer = new StepString(pConsumer);

		/// <summary>
		/// Поле связи "Производитель"
		/// </summary>
		public GOODS_SUPPLIER GoodsSupplier
		{
			get { return (GOODS_SUPPLIER)Fields[pGoodsSupplier].Value; }
			set { Fields[pGoodsSupplier].Value = value; }
		}
		public static readonly StepString sipGoodsSupplier = new StepString(pGoodsSupplier);
		#endregion

		#region Коллекции
		/// <summary>
		/// Обратное поле связи "Приходная накладная"
		/// </summary>
		public STORAGE_INVOICE_ADD StorageInvoiceAdd
		{
			get { return (STORAGE_INVOICE_ADD)Fields[lStorageInvoiceAdd].Value; }
			set { Fields[lStorageInvoiceAdd].Value = value; }
		}
		public static readonly StepString silStorageInvoiceAdd = new StepString(lStorageInvoiceAdd);
		#endregion


		public static INVOICE_WRITE_OFF_BETWEEN_STORAGE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (INVOICE_WRITE_OFF_BETWEEN_STORAGE)BaseObject.GetInstance(INVOICE_WRITE_OFF_BETWEEN_STORAGE._Entity, isNew);
			}
			return (INVOICE_WRITE_OFF_BETWEEN_STORAGE)apartment.GetInstance(INVOICE_WRITE_OFF_BETWEEN_STORAGE._Entity, isNew);
		}

		public static INVOICE_WRITE_OFF_BETWEEN_STORAGE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (INVOICE_WRITE_OFF_BETWEEN_STORAGE)BaseObject.GetInstance(INVOICE_WRITE_OFF_BETWEEN_STORAGE._Entity, primaryKey);
			}
			return (INVOICE_WRITE_OFF_BETWEEN_STORAGE)apartment.GetInstance(INVOICE_WRITE_OFF_BETWEEN_STORAGE._Entity, primaryKey);
		}

		/// <summary>
		/// Процедура инициализации объекта по умолчанию.
		/// Вызывается при создании объекта.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// Every new invoice between storages starts as not a return. It is set after
			// base.Initialize so that this default wins.
			this.Return.Value = false;
		}

		#region DateCommands description
		/// <summary>
		/// Определяет команды, в данный момент доступные для выполнения по
		/// отношению к объекту
		/// </summary>
		/// <param name="context">
		/// Контекст воздействия на объект, может равняться
		/// null - команды не контекстные
		/// EditObject - команды для формы EditObject
		/// ViewObject - команды для формы ViewObject
		/// </param>
		public override void DefineCommands(GEst.Common.CommandCollection collection, BaseObject bo, string context, CommandsRequestType requestType)
		{
			// The base commands are defined first, and the removals below depend on that. Removing
			// before the base call would let it add the commands back.
			base.DefineCommands(collection, bo, context, requestType);
			// Only in the "IncomingInvoice" context does the invoice gain a "ProcessInvoice"
			// command and lose the standard create and delete commands. Every other context keeps
			// the base set unchanged.
			if(context == "IncomingInvoice")
			{
				collection.AddToMenu(ProcessCommand.CreateForObject("Обработать накладную", "ProcessInvoice", GEst.Common.ProcessCommandPurpose.Destroy));
				collection.RemoveByName(GEst.Common.BaseObject.NewObjectCommandName);
				collection.RemoveByName(GEst.Common.BaseObject.DeleteObjectCommandName);
			}
		}
		#endregion
	}

	/// <summary>
	/// Документ
	/// <br />Место выдачи товара
	/// </summary>
	[Serializable()]
	public partial class ISSUE_PLACE: STORDataObject
	{
		/// <summary>
		/// Реквизит "Код места отпуска"
		/// </summary>
		public const string aIssuePlaceID = "IssuePlaceID";
		public new static readonly StepString siaIssuePlaceID = new StepString(aIssuePlaceID);

		/// <summary>
		/// Реквизит "Наименование"
		/// </summary>
		public const string aName = "Name";

		/// <summary>
		/// Обратное поле связи "Склад"
		/// </summary>
		public const string cStorages = "Storages";
		public new static readonly StepString sicStorages = new StepString(cStorages);

		#region Описание характеристик объекта
		/// <summary>
		/// Название объекта "Место выдачи товара"
		/// </summary>
		public new const string ObjectDescription = "Место выдачи товара";

		/// <summary>
		/// Имя описания объекта "STOR.ISSUE_PLACE"
		/// </summary>
		public new const string _Entity = "STOR.ISSUE_PLACE";
		public const string sigClassName = _Entity;

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		public ISSUE_PLACE():
			base(ISSUE_PLACE._Entity)
		{
		}

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		protected ISSUE_PLACE(string DataName):
			base(DataName)
		{
		}

		/// <summary>
		/// Constructor of object, described by IObjectDescription.
		/// </summary>
		/// <param name="od">IObjectDescription interface instance.</param>
		protected ISSUE_PLACE(IObjectDescription od, Apartment apartment, object pkValue) : 
			base(od, apartment, pkValue)
		{}
		/// <summary>
		/// Конструктор, используемый при десериализации объекта
		/// </summary>
		protected ISSUE_PLACE(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
		}

		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new ISSUE_PLACE(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new ISSUE_PLACE(DataName);
		}
		#endregion

		#region Реквизиты
		/// <summary>
		/// Реквизит "Код места отпуска"
		/// </summary>
		public GuidField IssuePlaceID
		{
			get { return (GuidField)Fields[aIssuePlaceID]; }
		}

		/// <summary>
		/// Реквизит "Наименование"
		/// </summary>
		public StringField Name
		{
			get { return (StringField)Fields[aName]; }
		}
		public static readonly StepString siaName = new StepString(aName);
		#endregion

		#region Коллекции
		/// <summary>
		/// Обратное поле связи "Склад"
		/// </summary>
		public ChildList Storages
		{
			// Child list of the storages linked back to this issue place. It returns the field
			// object, not a value.
			get { return (ChildList)Fields[cStorages]; }
		}
		#endregion

		public static ISSUE_PLACE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (ISSUE_PLACE)BaseObject.GetInstance(ISSUE_PLACE._Entity, isNew);
			}
			return (ISSUE_PLACE)apartment.GetInstance(ISSUE_PLACE._Entity, isNew);
		}

		public static ISSUE_PLACE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (ISSUE_PLACE)BaseObject.GetInstance(ISSUE_PLACE._Entity, primaryKey);
			}
			return (ISSUE_PLACE)apartment.GetInstance(ISSUE_PLACE._Entity, primaryKey);
		}
	}
	
	/// <summary>
	/// Расходный документ отдачи товара пациенту.
	/// </summary>
	[Serializable()]
	public partial class PATIENT_DRUG_DELIVERY: STORDataObject
	{
		/// <summary>
		/// Реквизит "Код документа"
		/// </summary>
		public const string aPatientDrugDeliveryID = "PatientDrugDeliveryID";
		public new static readonly StepString siaPatientDrugDeliveryID = new StepString(aPatientDrugDeliveryID);

		/// <summary>
		/// Реквизит "Количество"
		/// </summary>
		public const string aAmount = "Amount";
		public new static readonly StepString siaAmount = new StepString(aAmount);

		/// <summary>
		/// Реквизит "Этикетка"
		/// </summary>
		public const string aBarcode = "Barcode";
		public new static readonly StepString siaBarcode = new StepString(aBarcode);

		/// <summary>
		/// Реквизит "Количество упаковок"
		/// </summary>
		public const string aTotalApplicationCount = "TotalApplicationCount";
		public new static readonly StepString siaTotalApplicationCount = new StepString(aTotalApplicationCount);

		/// <summary>
		/// Поле связи "Приходная накладная"
		/// </summary>
		public const string pInvoiceItem = "InvoiceItem";
		public new static readonly StepString sipInvoiceItem = new StepString(pInvoiceItem);

		/// <summary>
		/// Поле связи "Упаковка"
		/// </summary>
		public const string pPackageType = "PackageType";
		public new static readonly StepString sipPackageType = new StepString(pPackageType);

		/// <summary>
		/// Поле связи "Остатки"
		/// </summary>
		public const string pRemains = "Remains";
		public new static readonly StepString sipRemains = new StepString(pRemains);

		/// <summary>
		/// Название объекта "Списание на пациента"
		/// </summary>
		public new const string ObjectDescription = "Списание на пациента";

		/// <summary>
		/// Имя описания объекта "STOR.PATIENT_DRUG_DELIVERY"
		/// </summary>
		public new const string _Entity = "STOR.PATIENT_DRUG_DELIVERY";

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		public PATIENT_DRUG_DELIVERY():
			base(PATIENT_DRUG_DELIVERY._Entity)
		{
		}

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		protected PATIENT_DRUG_DELIVERY(string DataName):
			base(DataName)
		{
		}

		/// <summary>
		/// Constructor of object, described by IObjectDescription.
		/// </summary>
		/// <param name="od">IObjectDescription interface instance.</param>
		protected PATIENT_DRUG_DELIVERY(IObjectDescription od, Apartment apartment, object pkValue) : 
			base(od, apartment, pkValue)
		{}
		/// <summary>
		/// Конструктор, используемый при десериализации объекта
		/// </summary>
		protected PATIENT_DRUG_DELIVERY(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
		}

		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new PATIENT_DRUG_DELIVERY(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new PATIENT_DRUG_DELIVERY(DataName);
		}

		#region Реквизиты
		/// <summary>
		/// Реквизит "Код документа"
		/// </summary>
		public GuidField PatientDrugDeliveryID
		{
			get { return (GuidField)Fields[aPatientDrugDeliveryID]; }
		}

		/// <summary>
		/// Реквизит "Количество"
		/// </summary>
		public DecimalField Amount
		{
			get { return (DecimalField)Fields[aAmount]; }
		}

		/// <summary>
		/// Реквизит "Этикетка"
		/// </summary>
		public StringField Barcode
		{
			get { return (StringField)Fields[aBarcode]; }
		}

		/// <summary>
		/// Реквизит "Количество упаковок"
		/// </summary>
		public DecimalField TotalApplicationCount
		{
			get { return (DecimalField)Fields[aTotalApplicationCount]; }
		}
		#endregion

		#region Ссылки
		/// <summary>
		/// Поле связи "Приходная накладная"
		/// </summary>
		public INVOICE_ITEM InvoiceItem
		{
			get { return (INVOICE_ITEM)Fields[pInvoiceItem].Value; }
			set { Fields[pInvoiceItem].Value = value; }
		}

		/// <summary>
		/// Поле связи "Упаковка"
		/// </summary>
		public PHARM.Entities.PACKAGE_TYPE PackageType
		{
			get { return (PHARM.Entities.PACKAGE_TYPE)Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
		}

		/// <summary>
		/// Поле связи "Остатки"
		/// </summary>
		public REMAINS Remains
		{
			get { return (REMAINS)Fields[pRemains].Value; }
			set { Fields[pRemains].Value = value; }
		}
		#endregion

		public static PATIENT_DRUG_DELIVERY GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (PATIENT_DRUG_DELIVERY)BaseObject.GetInstance(PATIENT_DRUG_DELIVERY._Entity, isNew);
			}
			return (PATIENT_DRUG_DELIVERY)apartment.GetInstance(PATIENT_DRUG_DELIVERY._Entity, isNew);
		}

		public static PATIENT_DRUG_DELIVERY GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (PATIENT_DRUG_DELIVERY)BaseObject.GetInstance(PATIENT_DRUG_DELIVERY._Entity, primaryKey);
			}
			return (PATIENT_DRUG_DELIVERY)apartment.GetInstance(PATIENT_DRUG_DELIVERY._Entity, primaryKey);
		}

		/// <summary>
		/// Процедура инициализации объекта по умолчанию.
		/// Вызывается при создании объекта.
		/// </summary>
		protected override void Initialize()
		{
			// Adds nothing beyond base.Initialize, so new deliveries get no defaults here.
			base.Initialize();
		}

		public override GEst.Expression.PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			var requiredAttributes = base.GetRequiredAttributes(context);
			// A context that is not a ValidationContext makes "as" return null, so it gets only
			// the base requirements.
			var ctx = context as ValidationContext;
			if (ctx != null)
			{
				// In a validation context, Barcode and Remains.GTINSerialNumber are listed as
				// required whatever the marking setting that InternalValidate checks.
				requiredAttributes.Add(siaBarcode);
				// The path steps from Remains to its GTINSerialNumber, so the requirement falls on
				// the attribute of the linked object.
				requiredAttributes.Add(new Path(sipRemains, REMAINS.siaGTINSerialNumber));
			}
			return requiredAttributes;
		}

		protected override ValidateErrorsCollection InternalValidate(ValidationContext context)
		{
			var ves = base.InternalValidate(context);
			// The barcode error is raised only when all four conditions hold: a Remains is linked,
			// its GTINSerialNumber is filled, Barcode is empty, and the storage marking setting is
			// on. With marking off, or without a GTIN serial number, an empty Barcode passes this
			// check.
			if (Remains != null && !Remains.GTINSerialNumber.IsEmpty && Barcode.IsEmpty && LocalConfiguration.Storage.Mark.Value)
			{
				ves[this, siaBarcode] = "Упаковка не была отсканирована. Для отправки в МДЛП обязательное наличие штрихкода упаковки!";
			}
			return ves;
		}

	}

	/// <summary>
	/// Внутренний Расходный документ Чек Кпм (Информационный объект) 
	/// </summary>
	[Serializable()]
	public partial class PAYMENT: STORDataObject
	{
		/// <summary>
		/// Реквизит "Код документа"
		/// </summary>
		public const string aPaymentID = "PaymentID";
		public new static readonly StepString siaPaymentID = new StepString(aPaymentID);

		/// <summary>
		/// Реквизит "Дата документа"
		/// </summary>
		public const string aCreateDate = "CreateDate";
		public new static readonly StepString siaCreateDate = new StepString(aCreateDate);

		/// <summary>
		/// Реквизит "Сумма, Б"
		/// </summary>
		public const string aCost = "Cost";
		public new static readonly StepString siaCost = new StepString(aCost);

		/// <summary>
		/// Реквизит "Номер чека"
		/// </summary>
		public const string aPaymentNumber = "PaymentNumber";
		public new static readonly StepString siaPaymentNumber = new StepString(aPaymentNumber);

		/// <summary>
		/// Реквизит "Сумма, Н"
		/// </summary>
		public const string aCashCost = "CashCost";
		public new static readonly StepString siaCashCost = new StepString(aCashCost);

		/// <summary>
		/// Реквизит "Сумма, Б"
		/// </summary>
		public const string aCardMoney = "CardMoney";
		public new static readonly StepString siaCardMoney = new StepString(aCardMoney);

		/// <summary>
		/// Реквизит "Состояние"
		/// </summary>
		public const string chState = "State";
		public new static readonly StepString sichState = new StepString(chState);

		#region Элементы ChoiceField "Состояние"
		/// <summary>
		/// Сформирован
		/// </summary>
		public static class _State
		{

			/// <summary>
			/// State holds these constants, and Initialize sets _0.
			/// </summary>
			public const int _0 = 0;
			/// <summary>
			/// В обработке
			/// </summary>
			public const int _1 = 1;
			/// <summary>
			/// Ошибка
			/// </summary>
			public const int _2 = 2;
			/// <summary>
			/// Готов
			/// </summary>
			public const int _3 = 3;
		}
		#endregion


		/// <summary>
		/// Реквизит "Тип контракта"
		/// </summary>
		public const string chContractType = "ContractType";
		public new static readonly StepString sichContractType = new StepString(chContractType);

		#region Элементы ChoiceField "Тип контракта"
		/// <summary>
		/// Обычная
		/// </summary>
		public static class _ContractType
		{

			/// <summary>
			/// ContractType holds these constants, and Initialize sets _0.
			/// </summary>
			public const int _0 = 0;
			/// <summary>
			/// Возврат
			/// </summary>
			public const int _1 = 1;
			/// <summary>
			/// Отчет
			/// </summary>
			public const int _2 = 2;
			/// <summary>
			/// Пробить чек
			/// </summary>
			public const int _3 = 3;
		}
		#endregion


		/// <summary>
		/// Реквизит "Тип оплаты"
		/// </summary>
		public const string chPaymentType = "PaymentType";
		public new static readonly StepString sichPaymentType = new StepString(chPaymentType);

		#region Элементы ChoiceField "Тип оплаты"
		/// <summary>
		/// Наличными
		/// </summary>
		public static class _PaymentType
		{

			/// <summary>
			/// Only _8 permits a nonzero CashCost in InternalValidate. Initialize sets _0.
			/// </summary>
			public const int _0 = 0;
			/// <summary>
			/// Кредитная карта
			/// </summary>
			public const int _1 = 1;
			/// <summary>
			/// Чек
			/// </summary>
			public const int _2 = 2;
			/// <summary>
			/// Бонус
			/// </summary>
			public const int _3 = 3;
			/// <summary>
			/// ИНДИВИДУАЛЬНЫЙ ИЛИ ФИРМЕННЫЙ СЕРВИС
			/// </summary>
			public const int _4 = 4;
			/// <summary>
			/// СМС-ПОДКРЕПЛЕНИЕ
			/// </summary>
			public const int _5 = 5;
			/// <summary>
			/// ЭЛЕКТРОННЫЕ ДЕНЬГИ
			/// </summary>
			public const int _6 = 6;
			/// <summary>
			/// Cмешанные
			/// </summary>
			public const int _7 = 7;
			/// <summary>
			/// Терминал
			/// </summary>
			public const int _8 = 8;
		}

		/// <summary>
		/// The payment types the payment form offers: cash, card, and mixed, where part of Cost is
		/// paid in cash (CashCost); only _8 may carry a CashCost, see InternalValidate.
		/// </summary>
		public enum PaymentTypeRec
		{
			Cash = _PaymentType._0,
			Card = _PaymentType._1,
			MixPayment = _PaymentType._8,
		}
		#endregion


		#region Ссылки
		/// <summary>
		/// Поле связи "Накладная"
		/// </summary>
		public const string pStorageInvoice = "StorageInvoice";
		public new static readonly StepString sipStorageInvoice = new StepString(pStorageInvoice);

		/// <summary>
		/// Поле связи "Настройки ККМ"
		/// </summary>
		public const string pKkmSettings = "KkmSettings";
		public new static readonly StepString sipKkmSettings = new StepString(pKkmSettings);
		#endregion


		/// <summary>
		/// Название объекта "Квитанция оплаты"
		/// </summary>
		public new const string ObjectDescription = "Квитанция оплаты";

		/// <summary>
		/// Имя описания объекта "STOR.PAYMENT"
		/// </summary>
		public new const string _Entity = "STOR.PAYMENT";
		public const string sigClassName = _Entity;

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		public PAYMENT():
			base(PAYMENT._Entity)
		{
		}

		/// <summary>
		/// Конструктор написан вручную
		/// </summary>
		protected PAYMENT(string DataName):
			base(DataName)
		{
		}

		/// <summary>
		/// Constructor of object, described by IObjectDescription.
		/// </summary>
		/// <param name="od">IObjectDescription interface instance.</param>
		protected PAYMENT(IObjectDescription od, Apartment apartment, object pkValue) : 
			base(od, apartment, pkValue)
		{}
		/// <summary>
		/// Конструктор, используемый при десериализации объекта
		/// </summary>
		protected PAYMENT(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
		}

		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new PAYMENT(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new PAYMENT(DataName);
		}

		#region Реквизиты
		/// <summary>
		/// Реквизит "Код документа"
		/// </summary>
		public GuidField PaymentID
		{
			get { return (GuidField)Fields[aPaymentID]; }
		}

		/// <summary>
		/// Реквизит "Дата документа"
		/// </summary>
		public DateTimeField CreateDate
		{
			get { return (DateTimeField)Fields[aCreateDate]; }
		}

		/// <summary>
		/// Реквизит "Сумма, Б"
		/// </summary>
		public DecimalField Cost
		{
			get { return (DecimalField)Fields[aCost]; }
		}

		/// <summary>
		/// Реквизит "Номер чека"
		/// </summary>
		public IntField PaymentNumber
		{
			get { return (IntField)Fields[aPaymentNumber]; }
		}

		/// <summary>
		/// Реквизит "Сумма, Н"
		/// </summary>
		public DecimalField CashCost
		{
			get { return (DecimalField)Fields[aCashCost]; }
		}

		/// <summary>
		/// Реквизит "Состояние"
		/// </summary>
		public ChoiceField State
		{
			get { return (ChoiceField)Fields[chState]; }
		}

		/// <summary>
		/// Реквизит "Тип контракта"
		/// </summary>
		public ChoiceField ContractType
		{
			get { return (ChoiceField)Fields[chContractType]; }
		}

		/// <summary>
		/// Реквизит "Тип оплаты"
		/// </summary>
		public ChoiceField PaymentType
		{
			get { return (ChoiceField)Fields[chPaymentType]; }
		}
		#endregion

		#region Ссылки
		/// <summary>
		/// Поле связи "Накладная"
		/// </summary>
		public STORAGE_INVOICE StorageInvoice
		{
			// Typed as STORAGE_INVOICE, so any of the invoice subclasses above can be linked here.
			get { return (STORAGE_INVOICE)Fields[pStorageInvoice].Value; }
			set { Fields[pStorageInvoice].Value = value; }
		}

		/// <summary>
		/// Поле связи "Настройки ККМ"
		/// </summary>
		public KKM_SETTINGS KkmSettings
		{
			get { return (KKM_SETTINGS)Fields[pKkmSettings].Value; }
			set { Fields[pKkmSettings].Value = value; }
		}
		#endregion


		public static PAYMENT GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (PAYMENT)BaseObject.GetInstance(PAYMENT._Entity, isNew);
			}
			return (PAYMENT)apartment.GetInstance(PAYMENT._Entity, isNew);
		}

		public static PAYMENT GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (PAYMENT)BaseObject.GetInstance(PAYMENT._Entity, primaryKey);
			}
			return (PAYMENT)apartment.GetInstance(PAYMENT._Entity, primaryKey);
		}


		/// <summary>
		/// Процедура инициализации объекта по умолчанию.
		/// Вызывается при создании объекта.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// New payments start with ContractType, PaymentType and State all at their _0 values.
			ContractType.Value = 0;
			PaymentType.Value = 0;
			State.Value = 0;
			// CashCost starts at 0, so a new payment with the default PaymentType _0 passes the
			// CashCost condition in InternalValidate.
			CashCost.Value = 0;

			// The creation date comes from LocalConfiguration.GetDateTime, and it also fixes the
			// year used in the number key below.
			CreateDate.Value = LocalConfiguration.GetDateTime();
			// CreateDate must be set before this line, because its Year forms part of the key. The
			// key has the form "year/storage number", so a storage whose Number is 5 gives a key
			// ending in "/5". The key changes whenever the year of CreateDate or the configured
			// storage number changes. The number is drawn in Initialize, which runs when the
			// object is created.
			PaymentNumber.Value = COMMON_GEN_NUMBERS.GenerateNumber(PAYMENT._Entity, String.Format("{0}/{1}", CreateDate.Value.Year, LocalConfiguration.Storage.Number.Value));
		}

		public override GEst.Expression.PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			var requiredAttributes = base.GetRequiredAttributes(context);
			// Any context other than a ValidationContext keeps only the base requirements.
			var ctx = context as ValidationContext;
			if (ctx != null)
			{
				// PaymentType, Cost and CashCost are required only when the context is a
				// ValidationContext.
				requiredAttributes.Add(sichPaymentType);
				requiredAttributes.Add(siaCost);
				requiredAttributes.Add(siaCashCost);
			}
			return requiredAttributes;
		}

		protected override void CalculateAttribute(IObjectField of, StepString step)
		{
			// CardMoney is the part of Cost not paid in cash (none for a cash payment).
			if (of.Description.Name == aCardMoney)
				of.Value = PaymentType.Value == (int)PaymentTypeRec.Cash ? 0 : Cost.Value - CashCost.Value;
			else
				base.CalculateAttribute(of, step);
		}

		protected override ValidateErrorsCollection InternalValidate(ValidationContext context)
		{
			var ves = base.InternalValidate(context);
			
			// CashCost may be above zero only when PaymentType is _PaymentType._8, and it must
			// never exceed Cost. With Cost 100: type _8 with CashCost 30 passes. Type _0 with
			// CashCost 30 fails. Type _8 with CashCost 120 fails, since 100 - 120 < 0. CashCost
			// equal to Cost passes, because the difference is 0.
			if (((PaymentType.Value != (int)_PaymentType._8) && (CashCost.Value > 0)) || ((Cost.Value - CashCost.Value) < 0))
			{
				// Both failure cases are reported on CashCost, so a Cost lower than CashCost shows
				// up against CashCost rather than Cost.
				ves[this, siaCashCost] = "Неверно заполнено поле!";
			}
			return ves;
		}

		#region DateCommands description
		/// <summary>
		/// Определяет команды, в данный момент доступные для выполнения по
		/// отношению к объекту
		/// </summary>
		/// <param name="context">
		/// Контекст воздействия на объект, может равняться
		/// null - команды не контекстные
		/// EditObject - команды для формы EditObject
		/// ViewObject - команды для формы ViewObject
		/// </param>
		public override void DefineCommands(GEst.Common.CommandCollection collection, BaseObject bo, string context, CommandsRequestType requestType)
		{
		}
		#endregion
	}

}
