using GEst.Common;
using GEst.Description;
using GEst.Expression;
using System;
using System.Runtime.Serialization;

namespace STOR.Entities
{
	/// <summary>
	/// Накладная брака: an invoice made on a between-storage transfer (it is a child of the
	/// transfer's DefectStorageInvoices and goes when the transfer is deleted), with the storage
	/// the goods go to and the reason. Its form only shows it, and the check for unposted
	/// invoices that use a receipt's remains leaves it out by its type.
	/// </summary>
	[Serializable()]
	public class DEFECT_STORAGE_INVOICE : STORAGE_INVOICE
	{
        #region Constants

		public const string pInvoiceWriteOffBetweenStorage = @"InvoiceWriteOffBetweenStorage";
		public const string pConsumer = @"Consumer";
		public const string chReason = @"Reason";

        #endregion

		public new const string ObjectDescription = @"Накладная брака";
		public new const string _Entity = @"STOR.DEFECT_STORAGE_INVOICE";
		public const string sigClassName = _Entity;

		public DEFECT_STORAGE_INVOICE() : base(_Entity)
		{
		}

		protected DEFECT_STORAGE_INVOICE(string DataName) : base(DataName)
		{
		}

		protected DEFECT_STORAGE_INVOICE(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}

		protected DEFECT_STORAGE_INVOICE(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Overridden so that objects the framework builds for this entity are
		/// DEFECT_STORAGE_INVOICE rather than the base type.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new DEFECT_STORAGE_INVOICE(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new DEFECT_STORAGE_INVOICE(DataName);
		}

        #region Step Objects

		public static readonly StepString sipInvoiceWriteOffBetweenStorage = new StepString(pInvoiceWriteOffBetweenStorage);
		public static readonly StepString sipConsumer = new StepString(pConsumer);
		public static readonly StepString sichReason = new StepString(chReason);

        #endregion

		#region Overridden Routines

		public new static DEFECT_STORAGE_INVOICE GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (DEFECT_STORAGE_INVOICE)BaseObject.GetInstance(_Entity, isNew);

			return (DEFECT_STORAGE_INVOICE)apartment.GetInstance(_Entity, isNew);
		}

		public new static DEFECT_STORAGE_INVOICE GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (DEFECT_STORAGE_INVOICE)BaseObject.GetInstance(_Entity, primaryKey);

			return (DEFECT_STORAGE_INVOICE)apartment.GetInstance(_Entity, primaryKey);
		}

        #endregion

		/// <summary>
		/// Possible constant values for <see cref="DEFECT_STORAGE_INVOICE.sichReason"/>.
		/// </summary>
		public static class _Reason
		{
			public const int _0 = 0; // Брак
			public const int _1 = 1; // Недостача
			public const int _2 = 2; // Пересорт
		}
	}
}
