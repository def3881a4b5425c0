// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.PRODUCT_FORM, as STOR uses it.
using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Kernel;
using GEst.Description;
using GEst.Expression;

namespace PHARM.Entities
{
    /// <summary>
    /// Уровень упаковки of a goods item: OrdinalNumber 1 is the smallest level, Amount is how many of the level below
    /// make one of this level; UnitPrice marks the level the price is for, WriteOff the level stock is written off
    /// in.
    /// </summary>
    [Serializable]
    public class PRODUCT_FORM : VCLibDataObject
    {
        #region Names
        public const string aProductFormID = "ProductFormID";
        public const string pBillOfGoods = "BillOfGoods";
        public const string pPackageType = "PackageType";
        public const string aOrdinalNumber = "OrdinalNumber";
        public const string aAmount = "Amount";
        public const string aUnitPrice = "UnitPrice";
        public const string aWriteOff = "WriteOff";

        public const string _Entity = "PHARM.PRODUCT_FORM";
        public const string RelativeUri = _Entity;
        #endregion

        public PRODUCT_FORM() : base(_Entity) { }
        protected PRODUCT_FORM(string DataName) : base(DataName) { }
        protected PRODUCT_FORM(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected PRODUCT_FORM(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new PRODUCT_FORM(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new PRODUCT_FORM(DataName); }

        #region Attributes
        public GuidField ProductFormID
        {
            get { return (GuidField)Fields[aProductFormID]; }
        }
        public IntField OrdinalNumber
        {
            get { return (IntField)Fields[aOrdinalNumber]; }
        }
        public DecimalField Amount
        {
            get { return (DecimalField)Fields[aAmount]; }
        }
        public BoolField UnitPrice
        {
            get { return (BoolField)Fields[aUnitPrice]; }
        }
        public BoolField WriteOff
        {
            get { return (BoolField)Fields[aWriteOff]; }
        }
        #endregion

        #region References
        public BILL_OF_GOODS BillOfGoods
        {
            get { return (BILL_OF_GOODS)Fields[pBillOfGoods].Value; }
            set { Fields[pBillOfGoods].Value = value; }
        }
        public PACKAGE_TYPE PackageType
        {
            get { return (PACKAGE_TYPE)Fields[pPackageType].Value; }
            set { Fields[pPackageType].Value = value; }
        }
        #endregion

        public static PRODUCT_FORM GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (PRODUCT_FORM)BaseObject.GetInstance(_Entity, isNew); }
            return (PRODUCT_FORM)apartment.GetInstance(_Entity, isNew);
        }

        public static PRODUCT_FORM GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (PRODUCT_FORM)BaseObject.GetInstance(_Entity, primaryKey); }
            return (PRODUCT_FORM)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaProductFormID = new StepString(aProductFormID);
        public static readonly StepString sipBillOfGoods = new StepString(pBillOfGoods);
        public static readonly StepString sipPackageType = new StepString(pPackageType);
        public static readonly StepString siaOrdinalNumber = new StepString(aOrdinalNumber);
        public static readonly StepString siaAmount = new StepString(aAmount);
        public static readonly StepString siaUnitPrice = new StepString(aUnitPrice);
        public static readonly StepString siaWriteOff = new StepString(aWriteOff);
        #endregion
    }
}
