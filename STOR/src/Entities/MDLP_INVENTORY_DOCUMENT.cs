/*
 * Defines an inventory document entity that holds a date, a compressed text condition, a status,
 * its creator, its storage and a child list of elements. The condition text is parsed on demand
 * into an ILexem and cached on the instance. Initialize stamps each new document with the current
 * date, the configured storage and the current user. DefineCommands swaps the standard delete for
 * a named process. The static GetCriteria builds a filter over REMAINS rows for one storage and
 * does not depend on any document instance.
 */
using System;
using System.Runtime.Serialization;
using GEst.Description;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Expression;
using VCLib.Expressions;
using VCLib.Entities;
using GEst;

namespace STOR.Entities
{
	[Serializable]
	public class MDLP_INVENTORY_DOCUMENT : STORDataObject
	{
		public const string aMdlpInventoryDocumentID = "MdlpInventoryDocumentID"; // ИД документа инвентаризации
		public const string aDate = "Date"; // Дата
		public const string aCondition = "Condition"; // Условие

		public const string chStatus = "Status"; // Статус

		public const string pBaseUsers = "BaseUsers"; // Кем создано
		public const string pStorage = "Storage"; // Склад

		public const string cMdlpInventoryElementss = "MdlpInventoryElementss"; // Элемент документа инвентаризации в МДЛП

		public const string ObjectDescription = "Документ инвентаризации МДЛП";

		public const string _Entity = "STOR.MDLP_INVENTORY_DOCUMENT";
		public const string EntityName = _Entity;

		public MDLP_INVENTORY_DOCUMENT()
			: base(_Entity)
		{
		}

		protected MDLP_INVENTORY_DOCUMENT(string DataName)
			: base(DataName)
		{
		}

		protected MDLP_INVENTORY_DOCUMENT(IObjectDescription od, Apartment apartment, object pkValue)
			: base(od, apartment, pkValue)
		{
		}

		protected MDLP_INVENTORY_DOCUMENT(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// This factory override makes objects that the base builds for this description come out
		/// as MDLP_INVENTORY_DOCUMENT.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment,
			object pkValue)
		{
			return new MDLP_INVENTORY_DOCUMENT(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new MDLP_INVENTORY_DOCUMENT(DataName);
		}

		public GuidField MdlpInventoryDocumentID => (GuidField)Fields[aMdlpInventoryDocumentID];
		public DateTimeField Date => (DateTimeField)Fields[aDate];
		public GZipStringField Condition => (GZipStringField)Fields[aCondition];

		public ChoiceField Status => (ChoiceField)Fields[chStatus];

		public BASE_USERS BaseUsers { get => (BASE_USERS)Fields[pBaseUsers].Value; set => Fields[pBaseUsers].Value = value; }
		public STORAGE Storage { get => (STORAGE)Fields[pStorage].Value; set => Fields[pStorage].Value = value; }

		public ChildList MdlpInventoryElementss => (ChildList)Fields[cMdlpInventoryElementss];

		/// <summary>
		/// A null apartment routes the call to the inherited static lookup by entity name;
		/// otherwise the given Apartment serves it, and the result is cast to this class.
		/// </summary>
		public static new MDLP_INVENTORY_DOCUMENT GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MDLP_INVENTORY_DOCUMENT)GetInstance(_Entity, isNew);
			}

			return (MDLP_INVENTORY_DOCUMENT)apartment.GetInstance(_Entity, isNew);
		}

		public static new MDLP_INVENTORY_DOCUMENT GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MDLP_INVENTORY_DOCUMENT)GetInstance(_Entity, primaryKey);
			}

			return (MDLP_INVENTORY_DOCUMENT)apartment.GetInstance(_Entity, primaryKey);
		}

		/// <summary>
		/// This field caches the parsed Condition and is filled on the first read of LexemValue
		/// that finds a non-null Condition.
		/// </summary>
		private ILexem lexem;
		/// <summary>
		/// The getter returns null whenever Condition is null and leaves the cache alone in that
		/// case. Otherwise LexemProcessor.ParseAny parses the text once, and the same lexem is
		/// returned on later reads, even if Condition is changed afterwards on this instance.
		/// </summary>
		public ILexem LexemValue
		{
			get
			{
				if (Condition.IsNull)
				{
					return null;
				}

				if (lexem == null)
				{
					lexem = LexemProcessor.ParseAny(Condition.Value);
				}

				return lexem;
			}
		}

		public static readonly StepString siaMdlpInventoryDocumentID = new StepString(aMdlpInventoryDocumentID);
		public static readonly StepString siaDate = new StepString(aDate);
		public static readonly StepString siaCondition = new StepString(aCondition);

		public static readonly StepString sichStatus = new StepString(chStatus);

		public static readonly StepString sipBaseUsers = new StepString(pBaseUsers);
		public static readonly StepString sipStorage = new StepString(pStorage);

		public static readonly StepString sicMdlpInventoryElementss = new StepString(cMdlpInventoryElementss);

		/// <summary>
		/// These integer codes are stored in the Status choice field, and Initialize starts every
		/// document at _0.
		/// </summary>
		public static class _Status
		{
			public const int _0 = 0; // Создано
			public const int _1 = 1; // Передано
			public const int _2 = 2; // Получен тикет
			public const int _3 = 3; // Получен ответ
			public const int _4 = 4; // Ошибка
			public const int _5 = 5; // Отменено
			public const int _6 = 6; //Таймаут
		}


		/// <summary>
		/// These defaults are assigned after the base call: the current date, status _0, and the
		/// storage and user taken from LocalConfiguration.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			Date.Value = LocalConfiguration.GetDateTime();
			Status.Value = _Status._0;
			Storage = LocalConfiguration.Storage;
			BaseUsers = LocalConfiguration.CurrentUser;
		}

		/// <summary>
		/// The method keeps the base commands but replaces the standard delete with a process
		/// command under the same name. Choosing delete therefore runs the
		/// DeleteMdlpInventoryDocumentProcess process instead of the default removal.
		/// </summary>
		public override void DefineCommands(CommandCollection collection, BaseObject bo, string context,
			CommandsRequestType requestType)
		{
			base.DefineCommands(collection, bo, context, requestType);
			collection.RemoveByName(BaseObject.DeleteObjectCommandName);
			collection.AddToMenu(ProcessCommand.CreateForObject(BaseObject.DeleteObjectCommandName, "DeleteMdlpInventoryDocumentProcess"));
		}

		/// <summary>
		/// The criteria target REMAINS, not this document. They require the storage reference to
		/// match stor and CheckedKIZ to be false, and they compare GTINSerialNumber against an
		/// empty string with Criterion's extra flag set to true.
		/// </summary>
		public static Criteria GetCriteria(STORAGE stor)
		{
			Criteria result = new Criteria();
			result.Add(new Criterion(new Path(REMAINS.sipStorage), new BaseObjectOperand(stor)));
			result.Add(new Criterion(new Path(REMAINS.siaGTINSerialNumber), new ConstOperand(string.Empty), true));
			result.Add(new Criterion(new Path(REMAINS.siaCheckedKIZ), new ConstOperand(false)));

			return result;
		}
	}
}
