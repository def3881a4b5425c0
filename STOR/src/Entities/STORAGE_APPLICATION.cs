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
	/// Заявка от склада
	/// </summary>
	[Serializable]
	public class STORAGE_APPLICATION : STORDataObject
	{
		#region Имена атрибутов
		/// <summary>
		/// Attribute names are the keys of the Fields indexer and the StepString members, so they
		/// must stay identical to the entity's attribute names.
		/// </summary>
		public const string aStorageApplicationID = "StorageApplicationID";
		public const string aDate = "Date";
		public const string aNumber = "Number";
		public const string chStatus = "Status";
		#endregion Имена атрибутов

		#region Имена параметров связи
		public const string pStorage = "Storage";
		public const string pSupplier = "Supplier";
		public const string pPost = "Post";
		public const string pPaymentType = "PaymentType";
		#endregion Имена параметров связи

		#region Имена подчиненных
		public const string cStorageApplicationItemss = "StorageApplicationItemss";
		public const string cStorageInvoices = "StorageInvoices";
		#endregion Имена подчиненных

		public new const string ObjectDescription = @"Заявка от склада";
		public new const string _Entity = "STOR.STORAGE_APPLICATION";
		public const string sigClassName = _Entity;
		#region Методы создания

		/// <summary>
		/// Конструктор класса STORAGE_APPLICATION
		/// </summary>
		/// <remarks>
		/// Предназначен для создания объекта "по умолчанию" для данного класса.
		/// </remarks>
		public STORAGE_APPLICATION() : base(_Entity)
		{
		}

		/// <summary>
		/// Конструктор класса STORAGE_APPLICATION для наследования
		/// </summary>
		/// <remarks>
		/// Если в конструкторах или остальных методах класса нужно обратиться к методам или полям класса, 
		/// нужно использовать этот конструктор, т.к. конструктор без параметров использует 
		/// virtual-методы, т.е. в конструкторе класса PART будут вызваны методы перегрузки для класса
		/// наследника, что может привести к неожиданным результатам
		/// </remarks>
		/// <param name="DataName">Имя класса</param>
		protected STORAGE_APPLICATION(string DataName) : base(DataName)
		{
		}
		
		/// <summary>
		/// Конструктор класса STORAGE_APPLICATION
		/// </summary>
		/// <remarks>
		/// Предназначен для создания сущности указанного класса из хранилища.
		/// Вызывается из функции <see cref="GetObject(pkValue)"/>.
		/// </remarks>
		/// <param name="od">Описание класса</param>
		/// <param name="apartment">Изолированная область памяти для создаваемого объекта</param>
		/// <param name="pkValue">Значение первичного ключа создаваемого объекта</param>
		protected STORAGE_APPLICATION(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}		
			/// <summary>
		/// Конструктор класса STORAGE_APPLICATION
		/// </summary>
		/// <remarks>
		/// Предназначен для создания данного класса из потока
		/// </remarks>
		/// <param name="info">Поток, содержащий данные для инициализации создаваемого объекта</param>
		/// <param name="context">Контекст потока</param>
		protected STORAGE_APPLICATION(SerializationInfo info, StreamingContext context) : base(info, context){}
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new STORAGE_APPLICATION(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new STORAGE_APPLICATION(DataName);
		}

		#endregion Методы создания

		#region Атрибуты
		/// <summary>
		/// Код заявки от склада
		/// </summary>
		public GuidField StorageApplicationID
		{
			get { return (GuidField)Fields[aStorageApplicationID]; }
		}

		/// <summary>
		/// Дата
		/// </summary>
		public DateTimeField Date
		{
			get { return (DateTimeField)Fields[aDate]; }
		}

		/// <summary>
		/// Номер
		/// </summary>
		public StringField Number
		{
			get { return (StringField)Fields[aNumber]; }
		}

		/// <summary>
		/// Статус
		/// </summary>
		public ChoiceField Status
		{
			get { return (ChoiceField)Fields[chStatus]; }
		}
		#endregion Атрибуты

		#region Связи
		
		/// <summary>
		/// Склад
		/// </summary>
		public STORAGE Storage
		{
			get { return (STORAGE)Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }			
		}
		
		/// <summary>
		/// Склад
		/// </summary>
		public STORAGE Supplier
		{
			// Supplier is a second STORAGE link, separate from Storage.
			get { return (STORAGE)Fields[pSupplier].Value; }
			set { Fields[pSupplier].Value = value; }			
		}
		
		/// <summary>
		/// Внешний сотрудник
		/// </summary>
		public POST Post
		{
			get { return (POST)Fields[pPost].Value; }
			set { Fields[pPost].Value = value; }			
		}
		
		/// <summary>
		/// Вид оплаты
		/// </summary>
		public PAYMENT_TYPE PaymentType
		{
			get { return (PAYMENT_TYPE)Fields[pPaymentType].Value; }
			set { Fields[pPaymentType].Value = value; }			
		}
		#endregion Связи

		#region Подчиненные

		public ChildList StorageApplicationItemss
		{
			get { return (ChildList)Fields[cStorageApplicationItemss]; }			
		}

		public ChildList StorageInvoices
		{
			get { return (ChildList)Fields[cStorageInvoices]; }			
		}
		#endregion Подчиненные

		public static new STORAGE_APPLICATION GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_APPLICATION)GetInstance(_Entity, isNew);
			else
				return (STORAGE_APPLICATION)apartment.GetInstance(_Entity, isNew);
		}
				
		public new static STORAGE_APPLICATION GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_APPLICATION)GetInstance(_Entity, primaryKey);
			else
				return (STORAGE_APPLICATION)apartment.GetInstance(_Entity, primaryKey);
		}
		
		protected override void Initialize()
		{
			// base.Initialize runs before the defaults below, which set status 0, take storage and
			// post from LocalConfiguration, and set the current date.
			base.Initialize();

			// Инициализация полей
			Status.Value = 0;

			// Инициализация ссылок
			Storage = LocalConfiguration.Storage;
			Post = LocalConfiguration.CurrentPost;

 			// .Date drops the time part, so a configured time of 14:35 becomes 00:00 of the same
 			// day.
 			Date.Value = LocalConfiguration.GetDateTime().Date;
		}
		#region Удобные для разработчика члены
		/// <summary>
		/// These are the values of Status, and new applications start at 0.
		/// </summary>
		public static class _Status
		{
			public const int _0 = 0;
			public const int _1 = 1;
			public const int _2 = 2;
			public const int _3 = 3;
			public const int _4 = 4;
			public const int _5 = 5;
		}
		public static readonly StepString siaStorageApplicationID = new StepString(aStorageApplicationID);
		public static readonly StepString siaDate = new StepString(aDate);
		public static readonly StepString siaNumber = new StepString(aNumber);
		public static readonly StepString sichStatus = new StepString(chStatus);
		public static readonly StepString sipStorage = new StepString(pStorage);
		public static readonly StepString sipSupplier = new StepString(pSupplier);
		public static readonly StepString sipPost = new StepString(pPost);
		public static readonly StepString sipPaymentType = new StepString(pPaymentType);
		public static readonly StepString sicStorageApplicationItemss = new StepString(cStorageApplicationItemss);
		public static readonly StepString sicStorageInvoices = new StepString(cStorageInvoices);
		#endregion Удобные для разработчике члены

		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			PathsCollection c = base.GetRequiredAttributes(context);
			if (context is ValidationContext)
			{
				// Date is requested, and each item gets the required attributes of
				// STOR.STORAGE_APPLICATION_ITEMS so the nested item validation in InternalValidate
				// has them.
				c.Add(new Path(siaDate));
				c.GetCollection(new Path(sicStorageApplicationItemss)).Add(BaseObject.GetRequiredAttributes("STOR.STORAGE_APPLICATION_ITEMS", context));
			}
			return c;
		}

		protected override ValidateErrorsCollection InternalValidate(ValidationContext context)
		{
			ValidateErrorsCollection c = base.InternalValidate(context);
			// Items are validated first, and their errors go into the same collection before the
			// header checks run.
			base.Validate(context, sicStorageApplicationItemss, c);

			// An application with no items is rejected even when every other field is valid.
			if (StorageApplicationItemss.Count == 0)
				c[this, sicStorageApplicationItemss] = "Обязательное поле";

			// Dates earlier than the start of 2000 are rejected, while a null date passes this
			// check.
			if (!Date.IsNull && Date.Value < new DateTime(2000, 1, 1))
				c[this, siaDate] = "Неправильно указана дата!";

 			return c;
		}

		public override void DefineCommands(CommandCollection collection, BaseObject bo, string context, CommandsRequestType requestType)
		{
			// base runs first so the removals below act on the commands it has added.
			base.DefineCommands(collection, bo, context, requestType);
			
			// In the IncomingApplication context the "Новый" and "Удалить" commands are removed by
			// exact name, so such applications cannot be created or deleted from that command set.
			if (context == "IncomingApplication")
			{
				collection.RemoveByName("Новый");
				collection.RemoveByName("Удалить");
			}
		}
	}
}
