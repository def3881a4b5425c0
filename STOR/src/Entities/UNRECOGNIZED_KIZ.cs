/*
 * Typed wrapper over the STOR.UNRECOGNIZED_KIZ record, with a Guid key, the string attributes
 * Sgtin, Name and Response, and one pointer to a STORAGE. All of them are held in the inherited
 * Fields collection under the constants declared near the end. Objects are created or loaded
 * through the static GetInstance helpers, and the framework builds them through the
 * KernelGetObject overrides so they keep this concrete type.
 */
using System;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Expression;
using GEst.Description;
using GEst;

namespace STOR.Entities
{
	[Serializable]
	public class UNRECOGNIZED_KIZ : STORDataObject
	{
		/// <summary>
		/// The name passed here is the same as _Entity and must change with it.
		/// </summary>
		public UNRECOGNIZED_KIZ() : base("STOR.UNRECOGNIZED_KIZ") {}
		protected UNRECOGNIZED_KIZ(string DataName) : base(DataName) {}
		protected UNRECOGNIZED_KIZ(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) {}

		/// <summary>
		/// Сериализация
		/// </summary>
		protected UNRECOGNIZED_KIZ(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}

		///<summary>
		///Конструктор
		///</summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
		    // Factory hook the framework calls to create an instance bound to a description, an
		    // apartment and a key.
		    return new UNRECOGNIZED_KIZ(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
		    // Unbound instance that reuses this object's DataName.
		    return new UNRECOGNIZED_KIZ(DataName);
		}
			
		#region StepAttributes
		/// <summary>
		/// Step strings wrapping the attribute names, for building paths rather than reading
		/// values.
		/// </summary>
		public static readonly StepString siaUnrecognizedKizID = new StepString(aUnrecognizedKizID);
		public static readonly StepString siaSgtin = new StepString(aSgtin);
		public static readonly StepString siaName = new StepString(aName);
		public static readonly StepString siaResponse = new StepString(aResponse);

		/// <summary>
		/// Getters return the field objects: the key is a GuidField and the other attributes are
		/// StringFields.
		/// </summary>
		public GuidField UnrecognizedKizID 
		{
			get { return (GuidField) Fields[aUnrecognizedKizID]; }
		}

		public StringField Sgtin 
		{
			get { return (StringField) Fields[aSgtin]; }
		}

		public StringField Name 
		{
			get { return (StringField) Fields[aName]; }
		}

		public StringField Response 
		{
			get { return (StringField) Fields[aResponse]; }
		}
		#endregion StepAttributes

		#region StepPointers
		public static readonly StepString sipStorage = new StepString(pStorage);

		/// <summary>
		/// The getter casts the referenced object stored in the pointer field, and the setter
		/// writes into that same field.
		/// </summary>
		public STORAGE Storage 
		{
			get { return (STORAGE) Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}
		#endregion StepPointers

		#region StepCollections
		#endregion StepCollections

		#region StepChoiceLists
		#endregion StepChoiceLists

		#region Attributes
		public const string aUnrecognizedKizID = "UnrecognizedKizID";
		public const string aSgtin = "Sgtin";
		public const string aName = "Name";
		public const string aResponse = "Response";
		public const string pStorage = "Storage";
		/// <summary>
		/// Russian display text describing the entity.
		/// </summary>
		public const string ObjectDescription = "Нераспознанные КИЗы из МДЛП";
		public const string _Entity = "STOR.UNRECOGNIZED_KIZ";

		public static UNRECOGNIZED_KIZ GetInstance(bool isNew = true, Apartment apartment = null)
		{
            // With no apartment the global BaseObject.GetInstance is used, otherwise the
            // apartment's; isNew defaults to true.
            if (apartment == null)
                return (UNRECOGNIZED_KIZ) BaseObject.GetInstance(_Entity, isNew);
            else
                return (UNRECOGNIZED_KIZ) apartment.GetInstance(_Entity, isNew);
		}

		public static UNRECOGNIZED_KIZ GetInstance(object primaryKey, Apartment apartment = null)
		{
            // Same choice of source, loading the existing object by primary key.
            if (apartment == null)
                return (UNRECOGNIZED_KIZ) BaseObject.GetInstance(_Entity, primaryKey);
            else
                return (UNRECOGNIZED_KIZ) apartment.GetInstance(_Entity, primaryKey);
		}
		#endregion Attributes
	}
}
