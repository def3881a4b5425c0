/*
 * Models a supplementary agreement as a kind of supplier contract that also points to two other
 * supplier contracts, SupplierContract and BaseSupplierContract, both stored by name in Fields.
 * Besides the usual factory overrides and typed GetInstance wrappers, it trims the commands
 * inherited from the contract. As a result, the commands named Новый (New) and Удалить (Delete)
 * are not offered for this entity.
 */
using System;
using System.Runtime.Serialization;
using STOR.Entities;
using GEst.Common;
using GEst.Expression;

namespace STOR.Entities
{
	[Serializable()]
	public class SUPPLEMENTARY_AGREEMENT : SUPPLIER_CONTRACT
	{
        #region Constants
		
		public const string pSupplierContract = @"SupplierContract";
		public const string pBaseSupplierContract = @"BaseSupplierContract";
		
        #endregion
		
		public const string ObjectDescription = @"Дополнительное соглашение";
		public const string _Entity = @"STOR.SUPPLEMENTARY_AGREEMENT";
		/// <summary>
		/// new hides any inherited _DataName, so for this type it equals the agreement's entity
		/// name.
		/// </summary>
		public new const string _DataName = _Entity;
		
		public SUPPLEMENTARY_AGREEMENT() : base("STOR.SUPPLEMENTARY_AGREEMENT")
		{
		}
        protected SUPPLEMENTARY_AGREEMENT(string DataName) : base(DataName)
		{
		}
		protected SUPPLEMENTARY_AGREEMENT(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}
		protected SUPPLEMENTARY_AGREEMENT(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
        protected override BaseObject KernelGetObject(GEst.Description.IObjectDescription od, 
			Apartment apartment, object pkValue)
		{
		    return new SUPPLEMENTARY_AGREEMENT(od, apartment, pkValue);
		}
		protected override BaseObject KernelGetObject()
		{
			return new SUPPLEMENTARY_AGREEMENT(DataName);
		}

		#region Properties

		/// <summary>
		/// Both links are typed as SUPPLIER_CONTRACT, the base type of this class, so either link
		/// could also hold another SUPPLEMENTARY_AGREEMENT.
		/// </summary>
		public SUPPLIER_CONTRACT SupplierContract
		{	
			get { return (SUPPLIER_CONTRACT) Fields[pSupplierContract].Value; }
			set { Fields[pSupplierContract].Value = value; }
		}
		public SUPPLIER_CONTRACT BaseSupplierContract
		{	
			get { return (SUPPLIER_CONTRACT) Fields[pBaseSupplierContract].Value; }
			set { Fields[pBaseSupplierContract].Value = value; }
		}
		#endregion
		#region Step Objects

		public static readonly StepString sipSupplierContract = new StepString("SupplierContract");
		public static readonly StepString sipBaseSupplierContract = new StepString("BaseSupplierContract");
        #endregion
		
		#region Overridden Routines

        public static SUPPLEMENTARY_AGREEMENT GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLEMENTARY_AGREEMENT)BaseObject.GetInstance(_Entity, isNew);

			return (SUPPLEMENTARY_AGREEMENT)apartment.GetInstance(_Entity, isNew);
		}

		public static SUPPLEMENTARY_AGREEMENT GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (SUPPLEMENTARY_AGREEMENT)BaseObject.GetInstance(_Entity, primaryKey);

			return (SUPPLEMENTARY_AGREEMENT)apartment.GetInstance(_Entity, primaryKey);
		}
		
        /// <summary>
        /// The base call must run first so the inherited commands are already in the collection.
        /// Removing the two named commands afterwards takes them out of whatever the base added;
        /// removing them before the call would leave the base free to add them back.
        /// </summary>
        public override void DefineCommands(GEst.Common.CommandCollection collection, BaseObject bo, string context, GEst.CommandsRequestType requestType)
        {
            base.DefineCommands(collection, bo, context, requestType);
            collection.RemoveByName("Новый");
            collection.RemoveByName("Удалить");
        }
		
        #endregion
	}
}
