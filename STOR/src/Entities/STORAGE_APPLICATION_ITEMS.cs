/*
 * Defines the data object for one line of a storage application: a declared amount, a real issued
 * amount that starts at zero, links to the goods, the parent application and the package type, and
 * a child list of issued goods. Typed properties read and write a Fields collection keyed by the
 * string constants below. The static GetInstance overloads create or load objects through
 * BaseObject or through a given Apartment. Initialize calls the base setup before setting the
 * issued amount to zero.
 */
#region

using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;
using VCLib.Attributes;
using VCLib.Expressions;
using PHARM.Entities;

#endregion

namespace STOR.Entities
{
	[Serializable]
	public class STORAGE_APPLICATION_ITEMS : STORDataObject
	{
		#region Свойства

		/// <summary>
		/// These names are the keys into Fields; the a, p and c prefixes mark plain values, object
		/// references and the child list, matching how the properties below cast them.
		/// </summary>
		public const string aStorageApplicationItemsID = "StorageApplicationItemsID";
		public const string aDeclaredAmount = "DeclaredAmount";
		public const string aRealIssuedAmount = "RealIssuedAmount";
		public const string pDeclaredGoods = "DeclaredGoods"; // выписываемый товар
		public const string pStorageApplication = "StorageApplication";
		public const string pDeclaredPackageType = "DeclaredPackageType";
		public const string cApplicationIssuedGoodss = "ApplicationIssuedGoodss";

		#endregion

		#region Описание объекта

		public const string ObjectDescription = "Элементы заявки";
		/// <summary>
		/// This entity name goes to the base constructor and to every GetInstance call, so it must
		/// match the name the object is registered under.
		/// </summary>
		public const string _Entity = "STOR.STORAGE_APPLICATION_ITEMS";

		#endregion Описание объекта

		#region Конструкторы

		public STORAGE_APPLICATION_ITEMS() : base(_Entity)
		{
		}

		protected STORAGE_APPLICATION_ITEMS(string DataName) : base(DataName)
		{
		}

		protected STORAGE_APPLICATION_ITEMS(IObjectDescription od, Apartment apartment, object pkValue)	: base(od, apartment, pkValue)
		{
		}

		/// <summary>
		/// The formatter calls this constructor when it deserializes the object.
		/// </summary>
		protected STORAGE_APPLICATION_ITEMS(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// These factory overrides let the base class create this concrete type, either for a key
		/// within an apartment or as a fresh object with the same DataName.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new STORAGE_APPLICATION_ITEMS(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new STORAGE_APPLICATION_ITEMS(DataName);
		}

		#endregion Конструкторы

		#region Поля

		public GuidField StorageApplicationItemsID
		{
			get { return (GuidField)Fields[aStorageApplicationItemsID]; }
		}

		public DecimalField DeclaredAmount
		{
			get { return (DecimalField)Fields[aDeclaredAmount]; }
		}

		public DecimalField RealIssuedAmount
		{
			get { return (DecimalField)Fields[aRealIssuedAmount]; }
		}

		/// <summary>
		/// Reference properties keep the linked object in the field's Value, so the getter casts it
		/// and the setter assigns it.
		/// </summary>
		public BILL_OF_GOODS DeclaredGoods
		{
			get { return (BILL_OF_GOODS)Fields[pDeclaredGoods].Value; }
			set { Fields[pDeclaredGoods].Value = value; }
		}

		public STORAGE_APPLICATION StorageApplication
		{
			get { return (STORAGE_APPLICATION)Fields[pStorageApplication].Value; }
			set { Fields[pStorageApplication].Value = value; }
		}

		public PACKAGE_TYPE DeclaredPackageType
		{
			get { return (PACKAGE_TYPE)Fields[pDeclaredPackageType].Value; }
			set { Fields[pDeclaredPackageType].Value = value; }
		}

		public ChildList ApplicationIssuedGoodss
		{
			get { return (ChildList)Fields[cApplicationIssuedGoodss]; }
		}

		#endregion Поля

		#region Работа с DataObject

		/// <summary>
		/// With no apartment the BaseObject factory is used, otherwise the apartment creates the
		/// object; since isNew defaults to true, a bare call makes a new item.
		/// </summary>
		public static STORAGE_APPLICATION_ITEMS GetInstance(bool isNew = true, Apartment apartment = null)
		{
			return apartment == null ? (STORAGE_APPLICATION_ITEMS)BaseObject.GetInstance(_Entity, isNew)
				: (STORAGE_APPLICATION_ITEMS)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// Loads by primary key in the same way; a call with a single bool argument binds to the
		/// overload above, not to this one.
		/// </summary>
		public static STORAGE_APPLICATION_ITEMS GetInstance(object primaryKey, Apartment apartment = null)
		{
			return apartment == null ? (STORAGE_APPLICATION_ITEMS)BaseObject.GetInstance(_Entity, primaryKey)
				: (STORAGE_APPLICATION_ITEMS)apartment.GetInstance(_Entity, primaryKey);
		}

		#endregion Работа с DataObject

		#region FieldCaching

		/// <summary>
		/// Static StepString wrappers of the field names are built once for the type.
		/// </summary>
		public static readonly StepString siaStorageApplicationItemsID = new StepString(aStorageApplicationItemsID);
		public static readonly StepString siaDeclaredAmount = new StepString(aDeclaredAmount);
		public static readonly StepString siaRealIssuedAmount = new StepString(aRealIssuedAmount);

		public static readonly StepString sipDeclaredGoods = new StepString(pDeclaredGoods);
		public static readonly StepString sipStorageApplication = new StepString(pStorageApplication);
		public static readonly StepString sipDeclaredPackageType = new StepString(pDeclaredPackageType);

		public static readonly StepString sicApplicationIssuedGoodss = new StepString(cApplicationIssuedGoodss);

		#endregion FieldCaching

		protected override void Initialize()
		{
			base.Initialize();
			// The 0m decimal literal makes a new item start with nothing issued, while
			// DeclaredAmount keeps whatever the base setup gave it.
			RealIssuedAmount.Value = 0m;
		}
	}
}
