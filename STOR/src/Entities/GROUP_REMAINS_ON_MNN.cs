/*
 * Typed wrapper over the framework record registered as STOR.GROUP_REMAINS_ON_MNN. Every value
 * lives in the inherited Fields collection under the a* and p* string constants declared near the
 * end, and the properties only cast or assign entries there. The si* StepString statics wrap the
 * same constants so callers can build Path objects for loads and queries. Objects come from the
 * static GetInstance helpers, which defer to the framework, and the framework calls back into the
 * KernelGetObject overrides so that what it creates has this concrete type.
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
	public class GROUP_REMAINS_ON_MNN : STORDataObject
	{
		/// <summary>
		/// The public constructor passes the same entity name that _Entity holds, so the two must
		/// change together.
		/// </summary>
		public GROUP_REMAINS_ON_MNN() : base("STOR.GROUP_REMAINS_ON_MNN") {}
		protected GROUP_REMAINS_ON_MNN(string DataName) : base(DataName) {}
		protected GROUP_REMAINS_ON_MNN(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) {}

		/// <summary>
		/// Сериализация
		/// </summary>
		protected GROUP_REMAINS_ON_MNN(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}

		///<summary>
		///Конструктор
		///</summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
		    // Factory hook that lets the framework build an instance bound to a description, an
		    // apartment and a primary key while keeping the concrete type.
		    return new GROUP_REMAINS_ON_MNN(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
		    // Second factory hook, creating an unbound instance that reuses this object's
		    // DataName.
		    return new GROUP_REMAINS_ON_MNN(DataName);
		}
			
		#region StepAttributes
		/// <summary>
		/// Each step string wraps the matching a* name and is used to build paths, not to read
		/// values.
		/// </summary>
		public static readonly StepString siaGroupRemainsOnMnnID = new StepString(aGroupRemainsOnMnnID);
		public static readonly StepString siaDoseView = new StepString(aDoseView);
		public static readonly StepString siaAmount = new StepString(aAmount);
		public static readonly StepString siaExpirationDate = new StepString(aExpirationDate);
		public static readonly StepString siaDose = new StepString(aDose);
		public static readonly StepString siaPackageName = new StepString(aPackageName);

		/// <summary>
		/// Attribute getters return the typed field object itself, so callers read or write through
		/// its Value and can test IsNull.
		/// </summary>
		public GuidField GroupRemainsOnMnnID 
		{
			get { return (GuidField) Fields[aGroupRemainsOnMnnID]; }
		}

		public StringField DoseView 
		{
			get { return (StringField) Fields[aDoseView]; }
		}

		public DecimalField Amount 
		{
			get { return (DecimalField) Fields[aAmount]; }
		}

		public DateTimeField ExpirationDate 
		{
			get { return (DateTimeField) Fields[aExpirationDate]; }
		}

		public StringField Dose 
		{
			get { return (StringField) Fields[aDose]; }
		}
		#endregion StepAttributes

		#region StepPointers
		public static readonly StepString sipCMnn = new StepString(pCMnn);
		public static readonly StepString sipMedicationForms = new StepString(pMedicationForms);
		public static readonly StepString sipStorage = new StepString(pStorage);
		public static readonly StepString sipEhrRus9a9g09e8kl = new StepString(pEhrRus9a9g09e8kl);
		public static readonly StepString sipPackageType = new StepString(pPackageType);

		/// <summary>
		/// Pointer properties work on the referenced object through the field's Value, and the
		/// getter's cast throws if the field holds an object of another type.
		/// </summary>
		public PHARM.Entities.C_MNN CMnn 
		{
			get { return (PHARM.Entities.C_MNN) Fields[pCMnn].Value; }
			set { Fields[pCMnn].Value = value; }
		}

		public PHARM.Entities.MEDICATION_FORMS MedicationForms 
		{
			get { return (PHARM.Entities.MEDICATION_FORMS) Fields[pMedicationForms].Value; }
			set { Fields[pMedicationForms].Value = value; }
		}

		public STORAGE Storage 
		{
			get { return (STORAGE) Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}

		public EHR.Entities.EHR_RUS_9A9G09E8KL EhrRus9a9g09e8kl 
		{
			get { return (EHR.Entities.EHR_RUS_9A9G09E8KL) Fields[pEhrRus9a9g09e8kl].Value; }
			set { Fields[pEhrRus9a9g09e8kl].Value = value; }
		}

		public PHARM.Entities.PACKAGE_TYPE PackageType 
		{
			get { return (PHARM.Entities.PACKAGE_TYPE) Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
		}
		#endregion StepPointers

		#region StepCollections
		#endregion StepCollections

		#region StepChoiceLists
		#endregion StepChoiceLists

		#region Attributes
		public const string aGroupRemainsOnMnnID = "GroupRemainsOnMnnID";
		public const string aDoseView = "DoseView";
		public const string aAmount = "Amount";
		public const string aExpirationDate = "ExpirationDate";
		public const string aDose = "Dose";
		public const string aPackageName = "PackageName";
		public const string pCMnn = "CMnn";
		public const string pMedicationForms = "MedicationForms";
		public const string pStorage = "Storage";
		public const string pEhrRus9a9g09e8kl = "EhrRus9a9g09e8kl";
		public const string pPackageType = "PackageType";
		/// <summary>
		/// Russian display text describing the entity.
		/// </summary>
		public const string ObjectDescription = "Сгруппированые остатки по МНН";
		public const string _Entity = "STOR.GROUP_REMAINS_ON_MNN";

		/// <summary>
		/// With no apartment the global BaseObject.GetInstance is used, otherwise the apartment's
		/// own; isNew defaults to true, so a call with no arguments asks for a new object.
		/// </summary>
		public static GROUP_REMAINS_ON_MNN GetInstance(bool isNew = true, Apartment apartment = null)
		{
            if (apartment == null)
                return (GROUP_REMAINS_ON_MNN) BaseObject.GetInstance(_Entity, isNew);
            else
                return (GROUP_REMAINS_ON_MNN) apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// Same choice of source, but asks for the existing object with the given primary key.
		/// </summary>
		public static GROUP_REMAINS_ON_MNN GetInstance(object primaryKey, Apartment apartment = null)
		{
            if (apartment == null)
                return (GROUP_REMAINS_ON_MNN) BaseObject.GetInstance(_Entity, primaryKey);
            else
                return (GROUP_REMAINS_ON_MNN) apartment.GetInstance(_Entity, primaryKey);
		}
		#endregion Attributes
	}
}
