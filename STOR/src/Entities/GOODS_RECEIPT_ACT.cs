using GEst.Common;
using GEst.Description;
using System;
using System.Runtime.Serialization;

namespace STOR.Entities
{
	/// <summary>
	/// Акт приемки товара: an invoice with no fields of its own. It differs from STORAGE_INVOICE
	/// only by its entity name, so it keeps the invoice's defaults, validation and styles.
	/// </summary>
	[Serializable()]
	public class GOODS_RECEIPT_ACT : STORAGE_INVOICE
	{
		public new const string ObjectDescription = @"Акт приемки товара";
		public new const string _Entity = @"STOR.GOODS_RECEIPT_ACT";

		public GOODS_RECEIPT_ACT() : base(_Entity)
		{
		}

		protected GOODS_RECEIPT_ACT(string DataName) : base(DataName)
		{
		}

		protected GOODS_RECEIPT_ACT(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}

		protected GOODS_RECEIPT_ACT(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Returns this subclass so that objects created by the framework keep the act's type.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new GOODS_RECEIPT_ACT(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
			return new GOODS_RECEIPT_ACT(DataName);
		}

		public new static GOODS_RECEIPT_ACT GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (GOODS_RECEIPT_ACT)BaseObject.GetInstance(_Entity, isNew);

			return (GOODS_RECEIPT_ACT)apartment.GetInstance(_Entity, isNew);
		}

		public new static GOODS_RECEIPT_ACT GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (GOODS_RECEIPT_ACT)BaseObject.GetInstance(_Entity, primaryKey);

			return (GOODS_RECEIPT_ACT)apartment.GetInstance(_Entity, primaryKey);
		}
	}
}
