/*
 * Defines a storage invoice subtype that adds three things: a link to an
 * INVOICE_WRITE_OFF_BETWEEN_STORAGE, a sending STORAGE and a child list named AddDeleteItems. All
 * three are held in the inherited Fields collection and looked up by the name constants below. The
 * factory overrides and the two static GetInstance methods make the framework build and return
 * objects of this class, either through BaseObject or through a given Apartment. The step strings
 * repeat the field names for use in expressions.
 */
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;
using System;
using System.Runtime.Serialization;

namespace STOR.Entities
{
	[Serializable()]
	public class STORAGE_INVOICE_ADD : STORAGE_INVOICE
	{
        #region Constants
		
		public const string pInvoiceWriteOffBetweenStorage = @"InvoiceWriteOffBetweenStorage";
		public const string pSender = @"Sender";
		public const string cAddDeleteItems = @"AddDeleteItems";

        #endregion

		public const string ObjectDescription = @"Накладная прихода";
		public const string _Entity = @"STOR.STORAGE_INVOICE_ADD";
		public const string sigClassName = _Entity;
		/// <summary>
		/// new hides any inherited EntityName, so STORAGE_INVOICE_ADD.EntityName gives this
		/// entity's name and not the base invoice's.
		/// </summary>
		public new const string EntityName = _Entity;

		public STORAGE_INVOICE_ADD() : base("STOR.STORAGE_INVOICE_ADD")
		{
		}

		protected STORAGE_INVOICE_ADD(string DataName) : base(DataName)
		{
		}

		protected STORAGE_INVOICE_ADD(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}

		protected STORAGE_INVOICE_ADD(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Overriding this factory hook means any creation routed through it yields this subclass
		/// rather than a plain STORAGE_INVOICE.
		/// </summary>
		protected override GEst.Common.BaseObject KernelGetObject(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue)
		{
		    return new STORAGE_INVOICE_ADD(od, apartment, pkValue);
		}

		protected override GEst.Common.BaseObject KernelGetObject()
		{
			return new STORAGE_INVOICE_ADD(DataName);
		}

		#region Properties

		public INVOICE_WRITE_OFF_BETWEEN_STORAGE InvoiceWriteOffBetweenStorage
		{	
			get { return (INVOICE_WRITE_OFF_BETWEEN_STORAGE) Fields[pInvoiceWriteOffBetweenStorage].Value; }
			set { Fields[pInvoiceWriteOffBetweenStorage].Value = value; }
		}

		public STORAGE Sender
		{	
			get { return (STORAGE) Fields[pSender].Value; }
			set { Fields[pSender].Value = value; }
		}

		/// <summary>
		/// Read-only because the field itself is the ChildList, so entries are added or removed on
		/// the returned list instead of assigning a new one.
		/// </summary>
		public ChildList AddDeleteItems
		{	
			get { return (ChildList) Fields[cAddDeleteItems]; }
		}

		#endregion

        #region Step Objects

		public static readonly StepString sipInvoiceWriteOffBetweenStorage = new StepString("InvoiceWriteOffBetweenStorage");
		public static readonly StepString sipSender = new StepString("Sender");
		public static readonly StepString sicAddDeleteItems = new StepString("AddDeleteItems");
		
        #endregion

		#region Overridden Routines

        /// <summary>
        /// With no apartment the request goes through BaseObject.GetInstance, otherwise through the
        /// given apartment. The cast throws InvalidCastException if the returned object is not this
        /// type.
        /// </summary>
        public static STORAGE_INVOICE_ADD GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_INVOICE_ADD)BaseObject.GetInstance(_Entity, isNew);

			return (STORAGE_INVOICE_ADD)apartment.GetInstance(_Entity, isNew);
		}

		public static STORAGE_INVOICE_ADD GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_INVOICE_ADD)BaseObject.GetInstance(_Entity, primaryKey);

			return (STORAGE_INVOICE_ADD)apartment.GetInstance(_Entity, primaryKey);
		}
		
        #endregion
	}
}
