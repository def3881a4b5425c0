/*
 * Typed wrapper over the STOR.WRITE_OFF_REGISTRATORS_DICTIONARY record, holding a Guid key, the
 * strings Adress, Name, Login, Password, DeviceId and Condition, and an integer Port. The values
 * live in the inherited Fields collection under the constants near the end, and GetInstance
 * obtains objects from the framework. LexemValue turns the Condition text into an ILexem with
 * XmlHRSerializer.ReadString and keeps the parsed result in a private field for later reads.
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
	public class WRITE_OFF_REGISTRATORS_DICTIONARY : STORDataObject
	{
		/// <summary>
		/// The name passed here matches _Entity and EntityName.
		/// </summary>
		public WRITE_OFF_REGISTRATORS_DICTIONARY() : base("STOR.WRITE_OFF_REGISTRATORS_DICTIONARY") {}
		protected WRITE_OFF_REGISTRATORS_DICTIONARY(string DataName) : base(DataName) {}
		protected WRITE_OFF_REGISTRATORS_DICTIONARY(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) {}

		/// <summary>
		/// Сериализация
		/// </summary>
		protected WRITE_OFF_REGISTRATORS_DICTIONARY(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}

		///<summary>
		///Конструктор
		///</summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
		    // Factory hook that lets the framework build this concrete type for a description, an
		    // apartment and a key.
		    return new WRITE_OFF_REGISTRATORS_DICTIONARY(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
		    // Unbound instance that reuses this object's DataName.
		    return new WRITE_OFF_REGISTRATORS_DICTIONARY(DataName);
		}
			
		#region StepAttributes
		public static readonly StepString siaWriteOffRegistratorsDictionaryID = new StepString(aWriteOffRegistratorsDictionaryID);
		public static readonly StepString siaAdress = new StepString(aAdress);
		public static readonly StepString siaName = new StepString(aName);
		public static readonly StepString siaPort = new StepString(aPort);
		public static readonly StepString siaLogin = new StepString(aLogin);
		public static readonly StepString siaPassword = new StepString(aPassword);
		public static readonly StepString siaDeviceId = new StepString(aDeviceId);
		public static readonly StepString siaCondition = new StepString(aCondition);

		/// <summary>
		/// Getters return the field objects. Port is the only IntField, and the other attributes
		/// apart from the key are StringFields.
		/// </summary>
		public GuidField WriteOffRegistratorsDictionaryID 
		{
			get { return (GuidField) Fields[aWriteOffRegistratorsDictionaryID]; }
		}

		public StringField Adress 
		{
			get { return (StringField) Fields[aAdress]; }
		}

		public StringField Name 
		{
			get { return (StringField) Fields[aName]; }
		}

		public IntField Port 
		{
			get { return (IntField) Fields[aPort]; }
		}

		public StringField Login 
		{
			get { return (StringField) Fields[aLogin]; }
		}

		public StringField Password 
		{
			get { return (StringField) Fields[aPassword]; }
		}

		public StringField DeviceId 
		{
			get { return (StringField) Fields[aDeviceId]; }
		}

		/// <summary>
		/// Condition stores the text that LexemValue parses.
		/// </summary>
		public StringField Condition 
		{
			get { return (StringField) Fields[aCondition]; }
		}
		#endregion StepAttributes

		#region StepPointers
		#endregion StepPointers

		#region StepCollections
		#endregion StepCollections

		#region StepChoiceLists
		#endregion StepChoiceLists

		#region Attributes
		public const string aWriteOffRegistratorsDictionaryID = "WriteOffRegistratorsDictionaryID";
		public const string aAdress = "Adress";
		public const string aName = "Name";
		public const string aPort = "Port";
		public const string aLogin = "Login";
		public const string aPassword = "Password";
		public const string aDeviceId = "DeviceId";
		public const string aCondition = "Condition";
		public const string ObjectDescription = "Справочник регистраторов выбытия";
		public const string _Entity = "STOR.WRITE_OFF_REGISTRATORS_DICTIONARY";
		/// <summary>
		/// EntityName is an alias of _Entity.
		/// </summary>
		public const string EntityName = _Entity;

		public static WRITE_OFF_REGISTRATORS_DICTIONARY GetInstance(bool isNew = true, Apartment apartment = null)
		{
            // With no apartment the global BaseObject.GetInstance is used, otherwise the given
            // apartment's; isNew defaults to true.
            if (apartment == null)
                return (WRITE_OFF_REGISTRATORS_DICTIONARY) BaseObject.GetInstance(_Entity, isNew);
            else
                return (WRITE_OFF_REGISTRATORS_DICTIONARY) apartment.GetInstance(_Entity, isNew);
		}

		public static WRITE_OFF_REGISTRATORS_DICTIONARY GetInstance(object primaryKey, Apartment apartment = null)
		{
            // Same choice of source, loading the existing record by primary key.
            if (apartment == null)
                return (WRITE_OFF_REGISTRATORS_DICTIONARY) BaseObject.GetInstance(_Entity, primaryKey);
            else
                return (WRITE_OFF_REGISTRATORS_DICTIONARY) apartment.GetInstance(_Entity, primaryKey);
		}

        /// <summary>
        /// Cache for the parsed Condition, filled on the first non-empty read of LexemValue.
        /// </summary>
        private ILexem lexem;
        /// <summary>
        /// Parses Condition lazily. While lexem is non-null, later reads return the cached object
        /// without parsing Condition again.
        /// </summary>
        public ILexem LexemValue
        {
            get
            {
                // An empty Condition yields null and leaves the cache untouched.
                if (Condition.IsEmpty)
                    return null;
                if (lexem == null)
                    lexem = XmlHRSerializer.ReadString((string) Condition.Value);
                return lexem;
            }
        }
		#endregion Attributes
	}
}
