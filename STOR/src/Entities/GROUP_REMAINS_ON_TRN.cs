/*
 * Defines a storage entity of grouped remains linked to a C_TRN record. Each field has a string
 * key in the base class's Fields collection, a typed property that reads that key, and a static
 * StepString built from the same key. Constructors and KernelGetObject overrides let the base
 * object machinery create instances of this class. The static GetInstance overloads create or load
 * an instance either globally or within a given Apartment.
 */
using System;

using GEst.Common;
using GEst.Common.Fields;
using GEst.Description;

using GEst.Expression;

using VCLib.Common;

using VCLib;
using VCLib.PrintForms;

using System.Runtime.Serialization;

namespace STOR.Entities {
	/// <summary>
	/// Сгруппированые остатки по ТРН
	/// </summary>
	[Serializable]
	public class GROUP_REMAINS_ON_TRN: STORDataObject {

		/// <summary>
		/// Each field is named by a string constant. Its typed property reads that key from Fields
		/// and casts the field object, so a field of another type stored under the key throws
		/// InvalidCastException on read.
		/// </summary>
		public const string aGroupRemainsOnTrnID	= "GroupRemainsOnTrnID";
		/// <summary>
		/// Объект первичного ключа
		/// </summary>
		public GuidField GroupRemainsOnTrnID => (GuidField)Fields[aGroupRemainsOnTrnID];
		/// <summary>
		/// StepString wrappers are static and built once per type from the same constants, so every
		/// instance shares them.
		/// </summary>
		public static readonly StepString siaGroupRemainsOnTrnID 	= new StepString(aGroupRemainsOnTrnID); 

		public const string aDoseView	= "DoseView";
		/// <summary>
		/// Объект - DoseView
		/// </summary>
		public StringField DoseView => (StringField)Fields[aDoseView];
		public static readonly StepString siaDoseView 	= new StepString(aDoseView); 

		public const string aAmount	= "Amount";
		/// <summary>
		/// Объект - Amount
		/// </summary>
		public DecimalField Amount => (DecimalField)Fields[aAmount];
		public static readonly StepString siaAmount 	= new StepString(aAmount); 

		public const string aExpirationDate	= "ExpirationDate";
		/// <summary>
		/// Объект - ExpirationDate
		/// </summary>
		public DateTimeField ExpirationDate => (DateTimeField)Fields[aExpirationDate];
		public static readonly StepString siaExpirationDate 	= new StepString(aExpirationDate); 

		public const string aDose	= "Dose";
		/// <summary>
		/// Объект - Dose
		/// </summary>
		public StringField Dose => (StringField)Fields[aDose];
		public static readonly StepString siaDose 	= new StepString(aDose); 

		public const string aPackageName	= "PackageName";


		/// <summary>
		/// Keys starting with p name relation fields. Their property gets and sets the field's
		/// Value rather than returning the field object, and casts it to the related entity type on
		/// get.
		/// </summary>
		public const string pCTrn	= "CTrn";
		/// <summary>
		/// Взаимосвязь с C_TRN
		/// </summary>
		public PHARM.Entities.C_TRN CTrn
		{
			// This is an explicit reference cast, so a null Value returns null instead of
			// throwing.
			get { return (PHARM.Entities.C_TRN)Fields[pCTrn].Value; }
			set { Fields[pCTrn].Value = value; }
		}
		public static readonly StepString sipCTrn 	= new StepString(pCTrn); 

		public const string pMedicationForms	= "MedicationForms";
		/// <summary>
		/// Взаимосвязь с MEDICATION_FORMS
		/// </summary>
		public PHARM.Entities.MEDICATION_FORMS MedicationForms
		{
			get { return (PHARM.Entities.MEDICATION_FORMS)Fields[pMedicationForms].Value; }
			set { Fields[pMedicationForms].Value = value; }
		}
		public static readonly StepString sipMedicationForms 	= new StepString(pMedicationForms); 

		public const string pStorage	= "Storage";
		/// <summary>
		/// Взаимосвязь с STORAGE
		/// </summary>
		public STORAGE Storage
		{
			get { return (STORAGE)Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}
		public static readonly StepString sipStorage 	= new StepString(pStorage); 

		public const string pEhrRus9a9g09e8kl	= "EhrRus9a9g09e8kl";
		/// <summary>
		/// Взаимосвязь с EHR_RUS_9A9G09E8KL
		/// </summary>
		public EHR.Entities.EHR_RUS_9A9G09E8KL EhrRus9a9g09e8kl
		{
			get { return (EHR.Entities.EHR_RUS_9A9G09E8KL)Fields[pEhrRus9a9g09e8kl].Value; }
			set { Fields[pEhrRus9a9g09e8kl].Value = value; }
		}
		public static readonly StepString sipEhrRus9a9g09e8kl 	= new StepString(pEhrRus9a9g09e8kl); 

		public const string pPackageType	= "PackageType";
		/// <summary>
		/// Built from aPackageName, which is declared with the other constants above. Because it is
		/// a const, its value is fixed no matter where this initializer sits.
		/// </summary>
		public static readonly StepString siaPackageName 	= new StepString(aPackageName); 

		/// <summary>
		/// Взаимосвязь с PACKAGE_TYPE
		/// </summary>
		public PHARM.Entities.PACKAGE_TYPE PackageType
		{
			get { return (PHARM.Entities.PACKAGE_TYPE)Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
		}
		public static readonly StepString sipPackageType 	= new StepString(pPackageType); 

		public	const string ObjectDescription	= "Сгруппированые остатки по ТРН";
		/// <summary>
		/// _Entity equals the string passed by the public constructor, and both GetInstance
		/// overloads look objects up by this key.
		/// </summary>
		public	const string _Entity		= "STOR.GROUP_REMAINS_ON_TRN";
		public GROUP_REMAINS_ON_TRN():base("STOR.GROUP_REMAINS_ON_TRN"){}
		protected GROUP_REMAINS_ON_TRN(string DataName):base(DataName){}

		protected GROUP_REMAINS_ON_TRN(IObjectDescription od, Apartment apartment, object pkValue):
			base(od, apartment, pkValue){}

		protected GROUP_REMAINS_ON_TRN(SerializationInfo info, StreamingContext context):
			base(info, context){}

		/// <summary>
		/// Both factory overrides return this concrete class. The parameterless one carries over
		/// the current DataName.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) {return new GROUP_REMAINS_ON_TRN(od, apartment, pkValue);}
		protected override BaseObject KernelGetObject(){return new GROUP_REMAINS_ON_TRN(DataName);}

		/// <summary>
		/// With no apartment, the static BaseObject.GetInstance is used; otherwise the given
		/// apartment's own GetInstance is called. GetInstance() with no arguments binds to this
		/// overload with isNew true.
		/// </summary>
		public static GROUP_REMAINS_ON_TRN GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (GROUP_REMAINS_ON_TRN)BaseObject.GetInstance(_Entity, isNew);
			else
				return (GROUP_REMAINS_ON_TRN)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// A bool argument selects the overload above, while any other key value, such as a Guid,
		/// is boxed to object and lands here. The result is cast, so an object of another type
		/// throws InvalidCastException.
		/// </summary>
		public static GROUP_REMAINS_ON_TRN GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (GROUP_REMAINS_ON_TRN)BaseObject.GetInstance(_Entity, primaryKey);
			else
				return (GROUP_REMAINS_ON_TRN)apartment.GetInstance(_Entity, primaryKey);
		}

	} //class GROUP_REMAINS_ON_TRN
}
