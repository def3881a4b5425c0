/*
 * Describes a supplier record that joins two STORAGE objects, Storage and Supplier, and carries a
 * main-supplier flag, a GUID id and a link to MARK_SCHEMES. Value fields are returned as typed
 * field objects whose Value is read or set, while links are read and written through
 * Fields[...].Value. Objects come from the factory overrides or the static GetInstance methods.
 * After Initialize, MainSupplier is always false.
 */
using System;
using System.Runtime.Serialization;
using GEst.Common.Fields;
using GEst.Expression;
using GEst.Description;
using GEst.Common;
using STOR.Entities;

namespace STOR.Entities
{
	[Serializable()]
	public class SUPPLIER : STORDataObject
	{
        #region Constants
		
		public const string aSupplierID = @"SupplierID";
		public const string aMainSupplier = @"MainSupplier";
		public const string pStorage = @"Storage";
		public const string pSupplier = @"Supplier";
		public const string pMarkSchemes = @"MarkSchemes";
		
        #endregion
		
		public const string ObjectDescription = @"Поставщик(склад)";
		public const string _Entity = @"STOR.SUPPLIER";
		public const string sigClassName = _Entity;
		
		public SUPPLIER() : base("STOR.SUPPLIER")
		{
		}
        protected SUPPLIER(string DataName) : base(DataName)
		{
		}
		protected SUPPLIER(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}
		protected SUPPLIER(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
        protected override BaseObject KernelGetObject(GEst.Description.IObjectDescription od, 
			Apartment apartment, object pkValue)
		{
		    return new SUPPLIER(od, apartment, pkValue);
		}
		protected override BaseObject KernelGetObject()
		{
			return new SUPPLIER(DataName);
		}

		#region Properties

		/// <summary>
		/// Returns the field object, not its value; read or write SupplierID.Value for the GUID
		/// itself.
		/// </summary>
		public GuidField SupplierID
		{
			get { return (GuidField) Fields[aSupplierID]; }
		}
		public BoolField MainSupplier
		{
			get { return (BoolField) Fields[aMainSupplier]; }
		}
		/// <summary>
		/// Storage and Supplier are both typed STORAGE, so the supplying side of this record is
		/// itself a storage.
		/// </summary>
		public STORAGE Storage
		{	
			get { return (STORAGE) Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}
		public STORAGE Supplier
		{	
			get { return (STORAGE) Fields[pSupplier].Value; }
			set { Fields[pSupplier].Value = value; }
		}
		public MARK_SCHEMES MarkSchemes
		{	
			get { return (MARK_SCHEMES) Fields[pMarkSchemes].Value; }
			set { Fields[pMarkSchemes].Value = value; }
		}
		#endregion
		#region Step Objects

		public static readonly StepString siaSupplierID = new StepString("SupplierID");
		public static readonly StepString siaMainSupplier = new StepString("MainSupplier");
		public static readonly StepString sipStorage = new StepString("Storage");
		public static readonly StepString sipSupplier = new StepString("Supplier");
        public static readonly StepString sipMarkSchemes = new StepString("MarkSchemes");
        #endregion

		#region Overridden Routines

        /// <summary>
        /// isNew goes unchanged to BaseObject.GetInstance or, when an apartment is given, to
        /// apartment.GetInstance. The result is cast to SUPPLIER.
        /// </summary>
        public static SUPPLIER GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLIER)BaseObject.GetInstance(_Entity, isNew);

			return (SUPPLIER)apartment.GetInstance(_Entity, isNew);
		}

		public static SUPPLIER GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLIER)BaseObject.GetInstance(_Entity, primaryKey);

			return (SUPPLIER)apartment.GetInstance(_Entity, primaryKey);
		}
		
        /// <summary>
        /// base.Initialize runs first and MainSupplier is cleared afterwards, so whatever the base
        /// initialisation put in the flag, it ends up false.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            MainSupplier.Value = false;
        }

        #endregion
	}
}
