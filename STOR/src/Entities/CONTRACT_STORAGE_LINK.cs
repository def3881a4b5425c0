/*
 * Defines the persisted link between a supplier contract and one storage, as a STORDataObject
 * registered under the entity name STOR.CONTRACT_STORAGE_LINK. Instances come from the static
 * GetInstance overloads, which go through the given apartment when one is passed and through the
 * shared BaseObject factory otherwise. The kernel factory overrides rebuild this same type.
 * Storage reads and writes the field keyed by pStorage. During validation, that same path is added
 * to the required attributes, so a link without its storage fails validation.
 */
using System;
using System.Runtime.Serialization;
using GEst;
using GEst.Common;
using GEst.Description;
using GEst.Expression;

namespace STOR.Entities
{
	/// <summary>
	/// A storage a supplier contract is open to (SUPPLIER_CONTRACT.ContractStorageLinks). A
	/// contract without any link is open to every storage; with links, only to the linked ones.
	/// </summary>
	[Serializable]
	public class CONTRACT_STORAGE_LINK : STORDataObject
	{
		/// <summary>
		/// The Storage property and sipStorage both use these constants, so they point at the same
		/// field only while they are the same string.
		/// </summary>
		public const string aContractStorageLinkID = @"ContractStorageLinkID";
		public const string pSupplierContract = @"SupplierContract";
		public const string pStorage = @"Storage";

		public const string ObjectDescription = @"Связь договора со складом";
		public const string _Entity = "STOR.CONTRACT_STORAGE_LINK";
		/// <summary>
		/// The data name equals the entity name, and the public constructor passes it to the base.
		/// </summary>
		public const string _DataName = _Entity;
		public CONTRACT_STORAGE_LINK() : base(_Entity) { }
		protected CONTRACT_STORAGE_LINK(string DataName) : base(DataName) { }
		protected CONTRACT_STORAGE_LINK(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
		protected CONTRACT_STORAGE_LINK(SerializationInfo info, StreamingContext context) : base(info, context) { }

		protected override BaseObject KernelGetObject(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) { return new CONTRACT_STORAGE_LINK(od, apartment, pkValue); }
		protected override BaseObject KernelGetObject() { return new CONTRACT_STORAGE_LINK(this.DataName); }

		///<summary>
		///Склад
		///</summary>
		public STORAGE Storage
		{
			get { return (STORAGE)Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}

		public static CONTRACT_STORAGE_LINK GetInstance(bool isNew = true, GEst.Common.Apartment apartment = null)
		{
			// Without an apartment the shared BaseObject factory is used. The cast throws
			// InvalidCastException if that factory returns another type.
			if (apartment == null) { return (CONTRACT_STORAGE_LINK)BaseObject.GetInstance(CONTRACT_STORAGE_LINK._Entity, isNew); }
			return (CONTRACT_STORAGE_LINK)apartment.GetInstance(CONTRACT_STORAGE_LINK._Entity, isNew);
		}
		public static CONTRACT_STORAGE_LINK GetInstance(object primaryKey, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (CONTRACT_STORAGE_LINK)BaseObject.GetInstance(CONTRACT_STORAGE_LINK._Entity, primaryKey); }
			return (CONTRACT_STORAGE_LINK)apartment.GetInstance(CONTRACT_STORAGE_LINK._Entity, primaryKey);
		}

		/// <summary>
		/// A link without its storage would open the contract to no storage at all.
		/// </summary>
		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			var result = base.GetRequiredAttributes(context);
			// Storage is required only under a ValidationContext. Every other context gets the
			// base set unchanged.
			if (context is ValidationContext)
			{
				result.Add(sipStorage);
			}
			return result;
		}

		public static readonly StepString siaContractStorageLinkID = new StepString(CONTRACT_STORAGE_LINK.aContractStorageLinkID);
		public static readonly StepString sipSupplierContract = new StepString(CONTRACT_STORAGE_LINK.pSupplierContract);
		public static readonly StepString sipStorage = new StepString(CONTRACT_STORAGE_LINK.pStorage);
	}
}
