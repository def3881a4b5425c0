using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;
using VCLib.Entities;

namespace STOR.Entities
{
	/// <summary>
	/// A message to the disposal registrator ("РВ"): the JSON request sent to it, the reply read
	/// back, its state, the registrator it goes to and the object it was made for (ObjId: an
	/// invoice or a line). Once the registrator has reported to MDLP, MarkId holds the id of that
	/// report, through which the MDLP document (IncomeMarkMessage) is found.
	/// </summary>
	[Serializable]
	public class REGISTRATOR_MESSAGE : STORDataObject
	{
		public const string aRegistratorMessageID = "RegistratorMessageID"; // ИД сообщения
		public const string aRequest = "Request"; // Запрос
		public const string aResponse = "Response"; // Ответ
		public const string aCreateDate = "CreateDate"; // Дата создания
		public const string aSendDateTime = "SendDateTime"; // Дата отправки
		public const string aObjId = "ObjId"; // Идентификатор объекта отправки
		public const string aMdlpRequestId = "MdlpRequestId"; // Идентификатор для МДЛП
		public const string aMarkId = "MarkId"; // ИД отчета в МДЛП

		public const string chStatus = "Status"; // Статус
		public const string chMessageType = "MessageType"; // Тип сообщения

		public const string pWriteOffRegistratorsDictionary = "WriteOffRegistratorsDictionary"; // Регистратор выбытия
		public const string pBaseUsers = "BaseUsers"; // Кем создано
		public const string pInvoice = "Invoice"; // Накладная
		public const string pInvoiceItem = "InvoiceItem"; // Строка накладной
		public const string pMarkMessage = "MarkMessage"; // Сообщение в МДЛП
		public const string pIncomeMarkMessage = "IncomeMarkMessage"; // Документ МДЛП по отчету РВ

		public const string ObjectDescription = "Сообщения в РВ";

		public const string _Entity = "STOR.REGISTRATOR_MESSAGE";
		public const string EntityName = _Entity;

		public REGISTRATOR_MESSAGE()
			: base(_Entity)
		{
		}

		protected REGISTRATOR_MESSAGE(string DataName)
			: base(DataName)
		{
		}

		protected REGISTRATOR_MESSAGE(IObjectDescription od, Apartment apartment, object pkValue)
			: base(od, apartment, pkValue)
		{
		}

		protected REGISTRATOR_MESSAGE(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new REGISTRATOR_MESSAGE(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new REGISTRATOR_MESSAGE(DataName);
		}

		/// <summary>
		/// The JSON of the request (RequestToRV), sent as it is.
		/// </summary>
		public StringField Request => (StringField)Fields[aRequest];
		/// <summary>
		/// The registrator's reply, or the error text of a failed send.
		/// </summary>
		public StringField Response => (StringField)Fields[aResponse];
		public DateTimeField CreateDate => (DateTimeField)Fields[aCreateDate];
		public DateTimeField SendDateTime => (DateTimeField)Fields[aSendDateTime];
		public GuidField ObjId => (GuidField)Fields[aObjId];
		/// <summary>
		/// The id the registrator tracks the request by; the request text carries it as rvRequestId.
		/// </summary>
		public GuidField MdlpRequestId => (GuidField)Fields[aMdlpRequestId];
		public GuidField MarkId => (GuidField)Fields[aMarkId];

		/// <summary>
		/// Values: <see cref="_Status"/> (the same codes as <see cref="MdlpMessageStatus"/>).
		/// </summary>
		public ChoiceField Status => (ChoiceField)Fields[chStatus];
		/// <summary>
		/// Values: <see cref="_MessageType"/> (the same codes as <see cref="MDLP.MdlpMessageType"/>).
		/// </summary>
		public ChoiceField MessageType => (ChoiceField)Fields[chMessageType];

		public WRITE_OFF_REGISTRATORS_DICTIONARY WriteOffRegistratorsDictionary
		{
			get { return (WRITE_OFF_REGISTRATORS_DICTIONARY)Fields[pWriteOffRegistratorsDictionary].Value; }
			set { Fields[pWriteOffRegistratorsDictionary].Value = value; }
		}

		public BASE_USERS BaseUsers
		{
			get { return (BASE_USERS)Fields[pBaseUsers].Value; }
			set { Fields[pBaseUsers].Value = value; }
		}

		public MARK_MESSAGE MarkMessage
		{
			get { return (MARK_MESSAGE)Fields[pMarkMessage].Value; }
			set { Fields[pMarkMessage].Value = value; }
		}

		public static REGISTRATOR_MESSAGE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (REGISTRATOR_MESSAGE)BaseObject.GetInstance(_Entity, isNew);
			}
			return (REGISTRATOR_MESSAGE)apartment.GetInstance(_Entity, isNew);
		}

		public static REGISTRATOR_MESSAGE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (REGISTRATOR_MESSAGE)BaseObject.GetInstance(_Entity, primaryKey);
			}
			return (REGISTRATOR_MESSAGE)apartment.GetInstance(_Entity, primaryKey);
		}

		public static readonly StepString siaRegistratorMessageID = new StepString(aRegistratorMessageID);
		public static readonly StepString siaRequest = new StepString(aRequest);
		public static readonly StepString siaResponse = new StepString(aResponse);
		public static readonly StepString siaCreateDate = new StepString(aCreateDate);
		public static readonly StepString siaSendDateTime = new StepString(aSendDateTime);
		public static readonly StepString siaObjId = new StepString(aObjId);
		public static readonly StepString siaMdlpRequestId = new StepString(aMdlpRequestId);
		public static readonly StepString siaMarkId = new StepString(aMarkId);

		public static readonly StepString sichStatus = new StepString(chStatus);
		public static readonly StepString sichMessageType = new StepString(chMessageType);

		public static readonly StepString sipWriteOffRegistratorsDictionary = new StepString(pWriteOffRegistratorsDictionary);
		public static readonly StepString sipBaseUsers = new StepString(pBaseUsers);
		public static readonly StepString sipInvoice = new StepString(pInvoice);
		public static readonly StepString sipInvoiceItem = new StepString(pInvoiceItem);
		public static readonly StepString sipMarkMessage = new StepString(pMarkMessage);
		public static readonly StepString sipIncomeMarkMessage = new StepString(pIncomeMarkMessage);

		/// <summary>
		/// Starting values for a message: status Draft (0), the creator and creation time from
		/// LocalConfiguration, as for MARK_MESSAGE.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			Status.Value = _Status._0;

			BaseUsers = LocalConfiguration.CurrentUser;
			CreateDate.Value = LocalConfiguration.GetDateTime();
		}

		/// <summary>
		/// Codes held by Status. Only 0 (Draft), 4 and 5 may be sent; sending moves the message to
		/// 1, and the registrator's reply to 2 or 3.
		/// </summary>
		public static class _Status
		{
			public const int _0 = 0; // Черновик
			public const int _1 = 1; // Ожидает обработки
			public const int _2 = 2; // Результат содержит ошибки
			public const int _3 = 3; // Ошибки отсутствуют, ожидайте результата
			public const int _4 = 4; // Ответ содержит ошибки
			public const int _5 = 5; // Отменен
		}

		/// <summary>
		/// Codes held by MessageType: the kind of registrator task the request carries.
		/// </summary>
		public static class _MessageType
		{
			public const int _1 = 1; // Проверка кодов маркировки
			public const int _2 = 2; // Отчет о выбытии
			public const int _3 = 3; // Регистрация операции
		}
	}
}
