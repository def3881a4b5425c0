/*
 * Declares the medical-use write-off invoice as a storage invoice subtype that adds no fields of
 * its own. It supplies only the entity name, the factory overrides that make the framework create
 * this class, and typed GetInstance wrappers.
 */
using System;
using System.Runtime.Serialization;
using STOR.Entities;
using GEst.Common;

namespace STOR.Entities
{
	[Serializable()]
	public class STORAGE_INVOICE_FOR_MEDICAL_USE : STORAGE_INVOICE
	{
        #region Constants
		
		
        #endregion
		
		public const string ObjectDescription = @"Накладная списания препаратов для медицинского применения";
		public const string _Entity = @"STOR.STORAGE_INVOICE_FOR_MEDICAL_USE";
		/// <summary>
		/// new hides any inherited EntityName, so this constant names this entity.
		/// </summary>
		public new const string EntityName = _Entity;
		
		public STORAGE_INVOICE_FOR_MEDICAL_USE() : base("STOR.STORAGE_INVOICE_FOR_MEDICAL_USE")
		{
		}
		protected STORAGE_INVOICE_FOR_MEDICAL_USE(string DataName) : base(DataName)
		{
		}
		protected STORAGE_INVOICE_FOR_MEDICAL_USE(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}
		protected STORAGE_INVOICE_FOR_MEDICAL_USE(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
        protected override BaseObject KernelGetObject(GEst.Description.IObjectDescription od, 
			Apartment apartment, object pkValue)
		{
		    return new STORAGE_INVOICE_FOR_MEDICAL_USE(od, apartment, pkValue);
		}
		/// <summary>
		/// Passes the current object's DataName to the new instance, so a copy keeps the same data
		/// name.
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			return new STORAGE_INVOICE_FOR_MEDICAL_USE(DataName);
		}

		#region Properties

		#endregion
		#region Step Objects

        #endregion
		#region Overridden Routines

        public static STORAGE_INVOICE_FOR_MEDICAL_USE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_INVOICE_FOR_MEDICAL_USE)BaseObject.GetInstance(_Entity, isNew);

			return (STORAGE_INVOICE_FOR_MEDICAL_USE)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// Loads an existing invoice by primary key, through the given apartment when one is passed
		/// and through BaseObject otherwise, then casts the result to this type.
		/// </summary>
		public static STORAGE_INVOICE_FOR_MEDICAL_USE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_INVOICE_FOR_MEDICAL_USE)BaseObject.GetInstance(_Entity, primaryKey);

			return (STORAGE_INVOICE_FOR_MEDICAL_USE)apartment.GetInstance(_Entity, primaryKey);
		}
		
        #endregion
	}
}
