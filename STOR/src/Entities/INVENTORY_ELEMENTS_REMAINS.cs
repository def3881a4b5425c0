/*
 * Defines a stored entity that ties an inventory element to a stock remain and carries an amount,
 * a specified quantity, a specified package type and supplier contract references. Each property
 * reads or writes a named slot in the base Fields collection, and each name is also exposed as a
 * string constant and a StepString for building paths. Static GetInstance methods create or load
 * instances from an apartment when one is given, or from BaseObject otherwise. In a validation
 * context, GetRequiredAttributes requests the remain and the bill of goods' rate and display name,
 * which InternalValidate then uses to require the remain and to check that any fractional amount
 * fits the rate.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;

using GEst;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Interfaces;
using GEst.Description;
using GEst.Evaluation;
using GEst.Expression;
using GEst.Properties;
using GEst.Specification;

using EHR.Entities;
using EHR.Persons;
using EHR.DD;
using PHARM.Entities;
using VCLib.Entities;
using VCLib.CoreLib;
using VCLib.CoreLib.Interfaces;
using VCLib.CoreLib.Utils;
using VCLib.Entities.DD;
using VCLib.Expressions;
using VCLib.Entities.BusinessRules;
using VCLib.Entities.ListsAndClasses;
using VCLib.Entities.ListsAndClasses.ListsOfServices;
using Path = GEst.Expression.Path;
namespace STOR.Entities
{
    /// <summary>
    /// Остатки элементов инвентаризации
    /// </summary>
    [Serializable]
    public class INVENTORY_ELEMENTS_REMAINS : STORDataObject
    {
        public const string ObjectDescription = "Остатки элементов инвентаризации";
        /// <summary>
        /// Entity name passed to the parameterless constructor and to both GetInstance overloads,
        /// so these three must stay equal.
        /// </summary>
        public const string _Entity = "STOR.INVENTORY_ELEMENTS_REMAINS";

        protected INVENTORY_ELEMENTS_REMAINS(string DataName) : base(DataName) { }
        protected INVENTORY_ELEMENTS_REMAINS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected INVENTORY_ELEMENTS_REMAINS(SerializationInfo info, StreamingContext context) : base(info, context) { }
        
        /// <summary>
        /// Factory override that lets the base class build an instance of this concrete type bound
        /// to a description, an apartment and a primary key.
        /// </summary>
        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
        {
            return new INVENTORY_ELEMENTS_REMAINS(od, apartment, pkValue);
        }		
        
        /// <summary>
        /// Factory override that builds a bare instance carrying the same DataName as this one.
        /// </summary>
        protected override BaseObject KernelGetObject()
        {
            return new INVENTORY_ELEMENTS_REMAINS(this.DataName);
        }	
        
        public INVENTORY_ELEMENTS_REMAINS() : base("STOR.INVENTORY_ELEMENTS_REMAINS") {}
        
        #region FieldsMethods
        
        /// <summary>
        /// Остаток элемента инвентаризации
        /// </summary>
        public GuidField InventoryElementsRemainsID { get { return (GuidField)Fields[aInventoryElementsRemainsID]; } }
        public const string aInventoryElementsRemainsID = "InventoryElementsRemainsID";
        public static readonly StepString siaInventoryElementsRemainsID = new StepString(aInventoryElementsRemainsID);
        
        /// <summary>
        /// Количество
        /// </summary>
        public DecimalField Amount { get { return (DecimalField)Fields[aAmount]; } }
        public const string aAmount = "Amount";
        public static readonly StepString siaAmount = new StepString(aAmount);
        
        /// <summary>
        /// Указанное количество
        /// </summary>
        public DecimalField SpecifiedQuantity { get { return (DecimalField)Fields[aSpecifiedQuantity]; } }
        public const string aSpecifiedQuantity = "SpecifiedQuantity";
        public static readonly StepString siaSpecifiedQuantity = new StepString(aSpecifiedQuantity);
        
        /// <summary>
        /// Reference properties use a "p" prefix and store the related object in the field's Value,
        /// while plain attributes above use an "a" prefix and return the typed field itself.
        /// </summary>
        public INVENTORY_ELEMENTS InventoryElements { get { return (INVENTORY_ELEMENTS)Fields[pInventoryElements].Value; } 
		set { Fields[pInventoryElements].Value = value; }}
        public const string pInventoryElements = "InventoryElements";
        public static readonly StepString sipInventoryElements = new StepString(pInventoryElements);
        
        /// <summary>
        /// Остаток
        /// </summary>
        public REMAINS Remains { get { return (REMAINS)Fields[pRemains].Value; } 
		set { Fields[pRemains].Value = value; }}
        public const string pRemains = "Remains";
        public static readonly StepString sipRemains = new StepString(pRemains);
        
        public SUPPLIER_CONTRACT_ABR SupplierContractAbr { get { return (SUPPLIER_CONTRACT_ABR)Fields[pSupplierContractAbr].Value; } 
		set { Fields[pSupplierContractAbr].Value = value; }}
        public const string pSupplierContractAbr = "SupplierContractAbr";
        public static readonly StepString sipSupplierContractAbr = new StepString(pSupplierContractAbr);
        
        public SUPPLIER_CONTRACT SupplierContract { get { return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; } 
		set { Fields[pSupplierContract].Value = value; }}
        public const string pSupplierContract = "SupplierContract";
        public static readonly StepString sipSupplierContract = new StepString(pSupplierContract);
        
        /// <summary>
        /// Указанный тип упаковки
        /// </summary>
        public PACKAGE_TYPE SpecifiedPackageType { get { return (PACKAGE_TYPE)Fields[pSpecifiedPackageType].Value; } 
		set { Fields[pSpecifiedPackageType].Value = value; }}
        public const string pSpecifiedPackageType = "SpecifiedPackageType";
        public static readonly StepString sipSpecifiedPackageType = new StepString(pSpecifiedPackageType);
        
	
		/// <summary>
		/// Cast to this type, so an entity name registered for a different class would throw
		/// InvalidCastException.
		/// </summary>
		public static INVENTORY_ELEMENTS_REMAINS GetInstance(bool isNew = true, Apartment apartment = null)
	    { 
	        return apartment == null ? (INVENTORY_ELEMENTS_REMAINS)BaseObject.GetInstance(_Entity, isNew) :
			                               (INVENTORY_ELEMENTS_REMAINS)apartment.GetInstance(_Entity, isNew) ;
	    }
		
		/// <summary>
		/// Same lookup as above, but by primary key instead of by the isNew flag.
		/// </summary>
		public static INVENTORY_ELEMENTS_REMAINS GetInstance(object primaryKey, Apartment apartment = null)
	    { 
	        return apartment == null ? (INVENTORY_ELEMENTS_REMAINS)BaseObject.GetInstance(_Entity, primaryKey) :
			                               (INVENTORY_ELEMENTS_REMAINS)apartment.GetInstance(_Entity, primaryKey);	
	    }
	
		#endregion
        
        #region Обычные методы

        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            PathsCollection paths = base.GetRequiredAttributes(context);

            // The extra paths are requested only for validation, because InternalValidate reads
            // exactly these values: the remain, the rate and the display name used in the error
            // text.
            if (context is ValidationContext)
            {
                paths.Add(sipRemains);
                paths.Add(new Path(sipInventoryElements, INVENTORY_ELEMENTS.sipBillOfGoods, PHARM.Entities.BILL_OF_GOODS.siaRate));
                paths.Add(new Path(sipInventoryElements, INVENTORY_ELEMENTS.sipBillOfGoods, BaseObject.SSDisplayName));
            }
            return paths;
        }

        protected override ValidateErrorsCollection InternalValidate(ValidationContext context)
        {
            ValidateErrorsCollection result = base.InternalValidate(context);

            if (Remains == null)
                result[this, pRemains] = "Обязательное поле";

            // The fractional check runs only when the amount, the element, its bill of goods and
            // the rate are all present; otherwise only the remain check applies.
            if ((!this.Amount.IsNull) && (this.InventoryElements != null) && (this.InventoryElements.BillOfGoods != null) && (!this.InventoryElements.BillOfGoods.Rate.IsNull))
            {
                // Takes the fractional part by truncating toward zero: 2.5 gives 0.5, while -2.5
                // gives -0.5, which the s > 0 test below skips. An amount outside the int range
                // makes the cast throw OverflowException.
                decimal s = this.Amount.Value - (int) this.Amount.Value;
                // A fraction is rejected when the rate is 0 or 1, which also keeps the division by
                // zero from running, or when it is not a whole multiple of 1/rate. With rate 4,
                // 1/4 = 0.25 and 0.5 % 0.25 = 0, so 2.5 passes; 2.3 gives 0.3 % 0.25 = 0.05 and
                // fails.
                if ((s > 0) && ((this.InventoryElements.BillOfGoods.Rate.Value == 0) || (this.InventoryElements.BillOfGoods.Rate.Value == 1) ||
                    ((s % ((decimal)1 / ((decimal)this.InventoryElements.BillOfGoods.Rate.Value))) != 0)))
                {
                    // The error is keyed by the Amount StepString, while the remain error above
                    // uses the plain field name.
                    result[this, siaAmount] = string.Format("Указанное количество({0}), для препарата '{1}', не соответствует коэффициенту дробления({2})!",
                        this.Amount.Value, InventoryElements.BillOfGoods.DisplayName, InventoryElements.BillOfGoods.Rate.Value);
                }
            }

            return result;
        }
        #endregion
    }
}
