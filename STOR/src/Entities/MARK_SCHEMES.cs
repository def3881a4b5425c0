/*
 * Defines a scheme entity with a code, a name, a description, a choice-typed scheme type and a
 * reference to a parent of the same class, so schemes can nest under one another. Fields are
 * reached by string constants through the inherited Fields collection. GetInstance either uses the
 * base lookup or a supplied Apartment. The class sets no defaults of its own and contributes no
 * commands.
 */
using System;
using System.Runtime.Serialization;
using GEst;
using GEst.Description;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Expression;
using GEst.Data.SqlClient;
using System.Data;
using System.Xml.Serialization;
using VCLib.Expressions;

namespace STOR.Entities
{
	[Serializable]
	public class MARK_SCHEMES : STORDataObject
	{
		public const string aCode = "Code"; // Код
		public const string aName = "Name"; // Название
		public const string aDescr = "Descr"; // Описание
		public const string chSchemaType = "SchemaType"; // Тип схемы
		public const string pMarkSchemes = "MarkSchemes"; // Родительская схема работы с маркировкой
		public const string ObjectDescription = "Схемы работы с маркировкой";
		public const string _Entity = "STOR.MARK_SCHEMES";
		public const string EntityName = _Entity;

		public MARK_SCHEMES()
			: base(_Entity)
		{
		}

		protected MARK_SCHEMES(string DataName)
			: base(DataName)
		{
		}

		protected MARK_SCHEMES(IObjectDescription od, Apartment apartment, object pkValue)
			: base(od, apartment, pkValue)
		{
		}

		protected MARK_SCHEMES(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// This factory override makes objects that the base builds for this description come out
		/// as MARK_SCHEMES instead of the base type.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment,
			object pkValue)
		{
			return new MARK_SCHEMES(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new MARK_SCHEMES(DataName);
		}

		public IntField Code => (IntField)Fields[aCode];
		public StringField Name => (StringField)Fields[aName];
		public StringField Descr => (StringField)Fields[aDescr];
			
		public ChoiceField SchemaType => (ChoiceField)Fields[chSchemaType];

		/// <summary>
		/// The parent link points to another MARK_SCHEMES. The getter casts the stored value, so
		/// null comes back as null.
		/// </summary>
		public MARK_SCHEMES MarkSchemes { get => (MARK_SCHEMES)Fields[pMarkSchemes].Value; set => Fields[pMarkSchemes].Value = value; }

		/// <summary>
		/// A null apartment routes the call to the inherited static lookup by entity name;
		/// otherwise the given Apartment serves it, and the result is cast to this class.
		/// </summary>
		public static new MARK_SCHEMES GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MARK_SCHEMES)GetInstance(_Entity, isNew);
			}

			return (MARK_SCHEMES)apartment.GetInstance(_Entity, isNew);
		}

		public static new MARK_SCHEMES GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (MARK_SCHEMES)GetInstance(_Entity, primaryKey);
			}

			return (MARK_SCHEMES)apartment.GetInstance(_Entity, primaryKey);
		}

		public static readonly StepString siaCode = new StepString(aCode);
		public static readonly StepString siaName = new StepString(aName);
		public static readonly StepString siaDescr = new StepString(aDescr);

		public static readonly StepString sichSchemaType = new StepString(chSchemaType);

		public static readonly StepString sipMarkSchemes = new StepString(pMarkSchemes);

		/// <summary>
		/// These are the integer codes kept in the SchemaType choice field.
		/// </summary>
		public static class _SchemaType
		{
			public const int _0 = 0; // Приход
			public const int _1 = 1; // Расход
			public const int _2 = 2; // Внутреннее перемещение
		}

		/// <summary>
		/// This override is empty and does not call the base, so the collection passed in is left
		/// exactly as it arrived, with nothing added or removed here.
		/// </summary>
		public override void DefineCommands(CommandCollection collection, BaseObject bo, string context, 
			CommandsRequestType requestType)
		{
		}

	}
}
