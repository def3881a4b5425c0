/*
 * Models one row of a supplier application. It holds amount, price and comment fields and a VAT
 * choice, plus links to a SUPPLIER_APPLICATION, a SUPPLIER_CONTRACT, a SUPPLIER_CONTRACT_ABR, a
 * PACKAGE_TYPE and a BILL_OF_GOODS. Each typed property reads its field object or linked entity
 * from Fields by the matching name constant. The nested _VAT class names the integer codes of the
 * VAT choice. Rows are created or loaded through the static GetInstance methods, optionally inside
 * an Apartment.
 */
using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Description;
using GEst.Expression;
using PHARM.Entities;
namespace STOR.Entities
{
	[Serializable()]
	public class SUPPLIER_APPLICATION_ITEMS : STORDataObject
	{
        #region Constants
		
		public const string aSupplierApplicationItemsID = @"SupplierApplicationItemsID";
		public const string aAmount = @"Amount";
		public const string aPrice = @"Price";
		public const string aSum = @"Sum";
		public const string aComment = @"Comment";

		/// <summary>
		/// The VAT property casts this field to ChoiceField; its codes are named in _VAT.
		/// </summary>
		public const string chVAT = @"VAT";
		
		public const string pSupplierApplication = @"SupplierApplication";
		public const string pSupplierContract = @"SupplierContract";
		public const string pSupplierContractAbr = @"SupplierContractAbr";
		public const string pPackageType = @"PackageType";
		public const string pBillOfGoods = @"BillOfGoods";
		
        #endregion
		
		public const string ObjectDescription = @"Элементы заявки поставщику";
		public const string _Entity = @"STOR.SUPPLIER_APPLICATION_ITEMS";
		public const string sigClassName = _Entity;
		
		public SUPPLIER_APPLICATION_ITEMS() : base("STOR.SUPPLIER_APPLICATION_ITEMS")
		{
		}
        protected SUPPLIER_APPLICATION_ITEMS(string DataName) : base(DataName)
		{
		}
		protected SUPPLIER_APPLICATION_ITEMS(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}
		protected SUPPLIER_APPLICATION_ITEMS(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
        protected override BaseObject KernelGetObject(GEst.Description.IObjectDescription od, 
			Apartment apartment, object pkValue)
		{
		    return new SUPPLIER_APPLICATION_ITEMS(od, apartment, pkValue);
		}
		protected override BaseObject KernelGetObject()
		{
			return new SUPPLIER_APPLICATION_ITEMS(DataName);
		}

		#region Properties

		public GuidField SupplierApplicationItemsID
		{
			get { return (GuidField) Fields[aSupplierApplicationItemsID]; }
		}
		/// <summary>
		/// Amount and Price are DecimalField objects, so the numbers are in their Value and not in
		/// the property itself.
		/// </summary>
		public DecimalField Amount
		{
			get { return (DecimalField) Fields[aAmount]; }
		}
		public DecimalField Price
		{
			get { return (DecimalField) Fields[aPrice]; }
		}
		public StringField Comment
		{
			get { return (StringField)Fields[aComment]; }
		}
		
		public ChoiceField VAT
		{
			get { return (ChoiceField) Fields[chVAT]; }
		}
		
		/// <summary>
		/// Setting this link writes the application object into the field; reading it casts
		/// whatever the field holds back to SUPPLIER_APPLICATION.
		/// </summary>
		public SUPPLIER_APPLICATION SupplierApplication
		{	
			get { return (SUPPLIER_APPLICATION) Fields[pSupplierApplication].Value; }
			set { Fields[pSupplierApplication].Value = value; }
		}
		/// <summary>
		/// SupplierContract and SupplierContractAbr are separate links of different types, each set
		/// on its own; setting one does not change the other in this class.
		/// </summary>
		public SUPPLIER_CONTRACT SupplierContract
		{	
			get { return (SUPPLIER_CONTRACT) Fields[pSupplierContract].Value; }
			set { Fields[pSupplierContract].Value = value; }
		}
		public SUPPLIER_CONTRACT_ABR SupplierContractAbr
		{	
			get { return (SUPPLIER_CONTRACT_ABR) Fields[pSupplierContractAbr].Value; }
			set { Fields[pSupplierContractAbr].Value = value; }
		}
		public PACKAGE_TYPE PackageType
		{	
			get { return (PACKAGE_TYPE) Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
		}
        public BILL_OF_GOODS BillOfGoods
        {
            get { return (BILL_OF_GOODS)Fields[pBillOfGoods].Value; }
            set { Fields[pBillOfGoods].Value = value; }
        }

		#endregion
		
		/// <summary>
		/// Named integer codes 0 to 3, nested under the name _VAT to match the VAT choice field, so
		/// code can set or test that choice by constant instead of by a bare number.
		/// </summary>
		public static class _VAT
		{
			public const int _0 = 0;
			public const int _1 = 1;
			public const int _2 = 2;
			public const int _3 = 3;
		}
		#region Step Objects

		public static readonly StepString siaSupplierApplicationItemsID = new StepString("SupplierApplicationItemsID");
		public static readonly StepString siaAmount = new StepString("Amount");
		public static readonly StepString siaPrice = new StepString("Price");
		public static readonly StepString siaSum = new StepString("Sum");
		public static readonly StepString siaComment = new StepString("Comment");
		public static readonly StepString sichVAT = new StepString("VAT");
		public static readonly StepString sipSupplierApplication = new StepString("SupplierApplication");
		public static readonly StepString sipSupplierContract = new StepString("SupplierContract");
		public static readonly StepString sipSupplierContractAbr = new StepString("SupplierContractAbr");
		public static readonly StepString sipPackageType = new StepString("PackageType");
        public static readonly StepString sipBillOfGoods = new StepString("BillOfGoods");
        #endregion

		#region Overridden Routines

        /// <summary>
        /// Creates a row: with no apartment the request goes through BaseObject.GetInstance,
        /// otherwise through the given apartment, and the result is cast to this class.
        /// </summary>
        public static SUPPLIER_APPLICATION_ITEMS GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLIER_APPLICATION_ITEMS)BaseObject.GetInstance(_Entity, isNew);

			return (SUPPLIER_APPLICATION_ITEMS)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// Loads an existing row by primary key by the same apartment-or-BaseObject route; if the
		/// lookup returns another type, the cast throws InvalidCastException.
		/// </summary>
		public static SUPPLIER_APPLICATION_ITEMS GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLIER_APPLICATION_ITEMS)BaseObject.GetInstance(_Entity, primaryKey);

			return (SUPPLIER_APPLICATION_ITEMS)apartment.GetInstance(_Entity, primaryKey);
		}
		
        #endregion
	}
}
