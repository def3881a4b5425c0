/*
 * Defines a stored message entity whose fields are reached by name in the inherited Fields
 * collection. Typed properties cast each entry to its field class, and reference properties read
 * or write the linked object through the field's Value. The same name constants feed the static
 * StepString path keys, which are used when building attribute paths such as the
 * required-attribute list. GetInstance either asks the base for a new or stored object or
 * delegates to a supplied Apartment, and Initialize then fills the defaults. Two static helpers
 * stand apart from the entity: one turns an XML string into a typed document payload, and the
 * other re-indents a JSON string.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using GEst;
using GEst.Description;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Expression;
using VCLib.Entities;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Newtonsoft.Json;

namespace STOR.Entities
{
	/// <summary>
	/// ICommandsProvider is served by DefineCommands below, which trims the command set that the
	/// base class provides.
	/// </summary>
	[Serializable]
	public class MARK_MESSAGE : STORDataObject, ICommandsProvider
	{
		/// <summary>
		/// The prefix on each constant marks its kind of field: a for plain attributes, ch for
		/// choice fields, p for references to other entities and c for the child list. Each string
		/// is the key passed to Fields, so a constant and its field must keep the same name.
		/// </summary>
		public const string aMarkMessageID = "MarkMessageID"; // ИД сообщения
		public const string aMessage = "Message"; // Сообщение
		public const string aCreateDate = "CreateDate"; // Дата создания
		public const string aSendDateTime = "SendDateTime"; // Дата записи
		public const string aObjId = "ObjId"; // Id обьекта
		public const string aIdDoc = "IdDoc"; // Id
		public const string aclient_id = "client_id"; // Client_id
		public const string auser_id = "user_id"; // User_id
		public const string aTiket = "Tiket"; // Тикет
		public const string aInvoiceNumber = "InvoiceNumber"; // Номер счета фактуры агента
		public const string aInvoiceDate = "InvoiceDate"; // Дата счета фактуры агента
		public const string aSenderStorageId = "SenderStorageId"; // ИД места доставки отправителя
		public const string aReceiverStorageId = "ReceiverStorageId"; // ИД места доставки получателя
		public const string aContractNumber = "ContractNumber"; // Номер договора поставки
		public const string aDocDate = "DocDate"; // Дата договора поставки
		public const string aDocSeries = "DocSeries"; // Серия договора поставки
		public const string aTiketError = "TiketError"; // Ошибка тикета
		public const string aSignedMessage = "SignedMessage"; // Подписанное  сообщение

		public const string chStatus = "Status"; // Статус
		public const string chMessageType = "MessageType"; // Тип сообщения
		public const string chMarkStatus = "MarkStatus"; // Статус обработки
		public const string chContractType = "ContractType"; // Тип договора
		public const string chPaymentType = "PaymentType"; // Тип оформления

		public const string pBaseUsers = "BaseUsers"; // Кем создано
		public const string pStorageInvoice = "StorageInvoice"; // Возвратная накладная
		public const string pMarkMessage = "MarkMessage"; // Родительское сообщение
		public const string pSchema = "Schema"; // Схема
		public const string pInvoiceItem = "InvoiceItem"; // Строка накладной
		public const string pShippingContainer = "ShippingContainer"; // Тара отгрузки

		public const string cMarkMessages = "MarkMessages"; // Дочерние сообщения

		public const string ObjectDescription = "Сообщения в МДЛП";

		/// <summary>
		/// _Entity is the data name passed to the base constructor and to every GetInstance lookup,
		/// and EntityName exposes the same value under a second public name.
		/// </summary>
		public const string _Entity = "STOR.MARK_MESSAGE";
		public const string EntityName = _Entity;

		/// <summary>
		/// The public constructor binds the object to _Entity. The protected ones let the base
		/// class and subclasses pass a different data name, a description with an apartment and
		/// key, or serialization state.
		/// </summary>
		public MARK_MESSAGE()
			: base(_Entity)
		{
		}

		protected MARK_MESSAGE(string DataName)
			: base(DataName)
		{
		}

		protected MARK_MESSAGE(IObjectDescription od, Apartment apartment, object pkValue)
			: base(od, apartment, pkValue)
		{
		}

		protected MARK_MESSAGE(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// This factory override makes the base produce instances of this class, not of the base
		/// type, when it builds an object for a description, apartment and key.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment,
			object pkValue)
		{
			return new MARK_MESSAGE(od, apartment, pkValue);
		}

		/// <summary>
		/// The parameterless factory keeps the current DataName, so an object made through it
		/// carries the same data name even when a subclass passed its own.
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			return new MARK_MESSAGE(DataName);
		}

		/// <summary>
		/// Each accessor looks up its field by name on every call and casts it, so a field of a
		/// different class under that name raises InvalidCastException.
		/// </summary>
		public GuidField MarkMessageID => (GuidField)Fields[aMarkMessageID];
		public StringField Message => (StringField)Fields[aMessage];
		public DateTimeField CreateDate => (DateTimeField)Fields[aCreateDate];
		public DateTimeField SendDateTime => (DateTimeField)Fields[aSendDateTime];
		public GuidField ObjId => (GuidField)Fields[aObjId];
		public GuidField IdDoc => (GuidField)Fields[aIdDoc];
		public StringField client_id => (StringField)Fields[aclient_id];
		public StringField user_id => (StringField)Fields[auser_id];
		public StringField Tiket => (StringField)Fields[aTiket];
		public StringField InvoiceNumber => (StringField)Fields[aInvoiceNumber];
		public DateTimeField InvoiceDate => (DateTimeField)Fields[aInvoiceDate];
		public StringField SenderStorageId => (StringField)Fields[aSenderStorageId];
		public StringField ReceiverStorageId => (StringField)Fields[aReceiverStorageId];
		public StringField ContractNumber => (StringField)Fields[aContractNumber];
		public DateTimeField DocDate => (DateTimeField)Fields[aDocDate];
		public StringField DocSeries => (StringField)Fields[aDocSeries];
		public BoolField TiketError => (BoolField)Fields[aTiketError];
		public StringField SignedMessage => (StringField)Fields[aSignedMessage];

		public ChoiceField Status => (ChoiceField)Fields[chStatus];
		public ChoiceField MessageType => (ChoiceField)Fields[chMessageType];
		public ChoiceField MarkStatus => (ChoiceField)Fields[chMarkStatus];
		public ChoiceField ContractType => (ChoiceField)Fields[chContractType];
		public ChoiceField PaymentType => (ChoiceField)Fields[chPaymentType];

		/// <summary>
		/// The getter casts the field's Value, so a value of another type throws while null comes
		/// back as null. The setter writes the object straight into Value.
		/// </summary>
		public BASE_USERS BaseUsers { get => (BASE_USERS)Fields[pBaseUsers].Value; set => Fields[pBaseUsers].Value = value; }
		public STORAGE_INVOICE StorageInvoice { get => (STORAGE_INVOICE)Fields[pStorageInvoice].Value; set => Fields[pStorageInvoice].Value = value; }
		public MARK_MESSAGE MarkMessage { get => (MARK_MESSAGE)Fields[pMarkMessage].Value; set => Fields[pMarkMessage].Value = value; }
		public MARK_SCHEMES Schema { get => (MARK_SCHEMES)Fields[pSchema].Value; set => Fields[pSchema].Value = value; }
		public INVOICE_ITEM InvoiceItem { get => (INVOICE_ITEM)Fields[pInvoiceItem].Value; set => Fields[pInvoiceItem].Value = value; }
		public SHIPPING_CONTAINER ShippingContainer { get => (SHIPPING_CONTAINER)Fields[pShippingContainer].Value; set => Fields[pShippingContainer].Value = value; }

		public ChildList MarkMessages => (ChildList)Fields[cMarkMessages];

		/// <summary>
		/// With no apartment, the lookup goes to the inherited static GetInstance by entity name;
		/// otherwise it goes to the given Apartment. isNew is forwarded unchanged, and the result
		/// is cast, so an object of another class would throw.
		/// </summary>
		public static new MARK_MESSAGE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MARK_MESSAGE)GetInstance(_Entity, isNew);
			}

			return (MARK_MESSAGE)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// This uses the same routing as the overload above but fetches by primary key instead,
		/// passing the key through untouched.
		/// </summary>
		public static new MARK_MESSAGE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MARK_MESSAGE)GetInstance(_Entity, primaryKey);
			}

			return (MARK_MESSAGE)apartment.GetInstance(_Entity, primaryKey);
		}

		/// <summary>
		/// There is one StepString per name constant, used as a path step; GetRequiredAttributes
		/// below adds sichStatus in this form.
		/// </summary>
		public static readonly StepString siaMarkMessageID = new StepString(aMarkMessageID);
		public static readonly StepString siaMessage = new StepString(aMessage);
		public static readonly StepString siaCreateDate = new StepString(aCreateDate);
		public static readonly StepString siaSendDateTime = new StepString(aSendDateTime);
		public static readonly StepString siaObjId = new StepString(aObjId);
		public static readonly StepString siaIdDoc = new StepString(aIdDoc);
		public static readonly StepString siaclient_id = new StepString(aclient_id);
		public static readonly StepString siauser_id = new StepString(auser_id);
		public static readonly StepString siaTiket = new StepString(aTiket);
		public static readonly StepString siaInvoiceNumber = new StepString(aInvoiceNumber);
		public static readonly StepString siaInvoiceDate = new StepString(aInvoiceDate);
		public static readonly StepString siaSenderStorageId = new StepString(aSenderStorageId);
		public static readonly StepString siaReceiverStorageId = new StepString(aReceiverStorageId);
		public static readonly StepString siaContractNumber = new StepString(aContractNumber);
		public static readonly StepString siaDocDate = new StepString(aDocDate);
		public static readonly StepString siaDocSeries = new StepString(aDocSeries);
		public static readonly StepString siaTiketError = new StepString(aTiketError);
		public static readonly StepString siaSignedMessage = new StepString(aSignedMessage);

		public static readonly StepString sichStatus = new StepString(chStatus);
		public static readonly StepString sichMessageType = new StepString(chMessageType);
		public static readonly StepString sichMarkStatus = new StepString(chMarkStatus);
		public static readonly StepString sichContractType = new StepString(chContractType);
		public static readonly StepString sichPaymentType = new StepString(chPaymentType);

		public static readonly StepString sipBaseUsers = new StepString(pBaseUsers);
		public static readonly StepString sipStorageInvoice = new StepString(pStorageInvoice);
		public static readonly StepString sipMarkMessage = new StepString(pMarkMessage);
		public static readonly StepString sipSchema = new StepString(pSchema);
		public static readonly StepString sipInvoiceItem = new StepString(pInvoiceItem);
		public static readonly StepString sipShippingContainer = new StepString(pShippingContainer);

		public static readonly StepString sicMarkMessages = new StepString(cMarkMessages);

		/// <summary>
		/// A fresh message gets status code _0, the current user as creator, the current time from
		/// LocalConfiguration as creation date, and no ticket error. These assignments run after
		/// base.Initialize has returned, so they replace anything the base put in the same fields.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			
			Status.Value = _Status._0;

			BaseUsers = LocalConfiguration.CurrentUser;
			CreateDate.Value = LocalConfiguration.GetDateTime();

			TiketError.Value = false;
		}

		/// <summary>
		/// The method starts from the base list and adds the Status path only when the context is a
		/// CommandValidationContext or a subclass of it. In every other context the base list is
		/// returned unchanged.
		/// </summary>
		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			var result = base.GetRequiredAttributes(context);

			if (context is CommandValidationContext)
			{
				result.Add(MARK_MESSAGE.sichStatus);
			}

			return result;
		}

		/// <summary>
		/// These integer codes are stored in the Status choice field, and Initialize starts every
		/// message at _0.
		/// </summary>
		public static class _Status
		{
			public const int _0 = 0; // Создано
			public const int _1 = 1; // Сообщение отправлено
			public const int _2 = 2; // Полчен тикет
			public const int _3 = 3; // Таймаут
			public const int _4 = 4; // Ошибка
		}

		public static class _MessageType
		{
			public const int _0 = 0; // Вх. накладная
			public const int _1 = 1; // Возврат.накладная
			public const int _2 = 2; // Исх. накладная
		}

		public static class _MarkStatus
		{
			public const int _0 = 0; // Нет
			public const int _1 = 1; // Вх. накладная
			public const int _2 = 2; // Возвратная н-я
			public const int _3 = 3; // Возвратная н-я ТО
			public const int _4 = 4; // Возвратная н-я Отказ
			public const int _5 = 5; // Исходящяя н-я
			public const int _6 = 6; // Исходящяя н-я ТО
			public const int _7 = 7; // Исходящяя н-я Отказ
		}

		/// <summary>
		/// The codes here start at 1, so no member matches 0; the same holds for _PaymentType
		/// below.
		/// </summary>
		public static class _ContractType
		{
			public const int _1 = 1; // Депозит
			public const int _2 = 2; // Поставка
			public const int _3 = 3; // Реализация
			public const int _4 = 4; // Аренда
			public const int _5 = 5; // Возмездное оказание услуг
			public const int _6 = 6; // Другое
			public const int _7 = 7; // Маркетинговые услуги для 551
			public const int _8 = 8; // Гуманитарная помощь
		}

		public static class _PaymentType
		{
			public const int _1 = 1; // Наличная
			public const int _2 = 2; // Безналичная
			public const int _3 = 3; // БартерБезналичнаяная
			public const int _4 = 4; // Смешанная
			public const int _5 = 5; // Другое 
		}

		/// <summary>
		/// The method takes the base commands, then always drops the new-object and open-form
		/// commands. The delete command survives only when context equals "Delete" exactly, because
		/// the string comparison is ordinal and case-sensitive.
		/// </summary>
		public override void DefineCommands(CommandCollection collection, BaseObject bo, string context, 
			CommandsRequestType requestType)
		{
			base.DefineCommands(collection, bo, context, requestType);
			collection.RemoveByName(NewObjectCommandName);
			collection.RemoveByName(OpenFormCommandName);
			if (context != "Delete")
			{
				collection.RemoveByName(DeleteObjectCommandName);
			}
		}

		/// <summary>
		/// The input is encoded as UTF-8 bytes and read back through an XmlReader with default
		/// settings, and XmlSerializer maps the root to the documents type. A null content makes
		/// GetBytes throw ArgumentNullException, and malformed XML or a mismatched root makes
		/// Deserialize throw InvalidOperationException. The Item payload comes back typed as
		/// object, so the caller must cast it; a null deserialization result yields null.
		/// </summary>
		public static object CreateDocumentsFromMark(string content)
		{
			var document = default(MarkServiceTypeAutoCreating.documents);

			var serializer = new XmlSerializer(typeof(MarkServiceTypeAutoCreating.documents));
			using (var memStream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(content)))
			{
				var settings = new XmlReaderSettings();
				using (var reader = XmlReader.Create(memStream, settings))
				{
					document = (MarkServiceTypeAutoCreating.documents)serializer.Deserialize(reader);
				}
			}

			return document?.Item;
		}

		/// <summary>
		/// Newtonsoft parses the string into an untyped token tree and writes it back indented, so
		/// only the layout changes: {"a":1} becomes the same object spread over three lines with a
		/// two-space indent. Invalid JSON makes DeserializeObject throw.
		/// </summary>
		public static string GetFormategJson(string jsonString)
		{
			var parsedJson = JsonConvert.DeserializeObject(jsonString);
			return JsonConvert.SerializeObject(parsedJson, Newtonsoft.Json.Formatting.Indented);
		}

	}
}
