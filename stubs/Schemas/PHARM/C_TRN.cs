// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.C_TRN, as STOR uses it.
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
    /// Торговое наименование: its MNN (none for goods that are not medicines) and its product type.
    /// </summary>
    [Serializable]
    public class C_TRN : VCLibDataObject
    {
        #region Names
        public const string aCTrnID = "CTrnID";
        public const string aName = "Name";
        public const string pCMnn = "CMnn";
        public const string chProductType = "ProductType";

        public const string _Entity = "PHARM.C_TRN";
        #endregion

        public C_TRN() : base(_Entity) { }
        protected C_TRN(string DataName) : base(DataName) { }
        protected C_TRN(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected C_TRN(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new C_TRN(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new C_TRN(DataName); }

        #region Attributes
        public GuidField CTrnID
        {
            get { return (GuidField)Fields[aCTrnID]; }
        }
        public StringField Name
        {
            get { return (StringField)Fields[aName]; }
        }
        public ChoiceField ProductType
        {
            get { return (ChoiceField)Fields[chProductType]; }
        }
        #endregion

        #region References
        public C_MNN CMnn
        {
            get { return (C_MNN)Fields[pCMnn].Value; }
            set { Fields[pCMnn].Value = value; }
        }
        #endregion

        public static C_TRN GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (C_TRN)BaseObject.GetInstance(_Entity, isNew); }
            return (C_TRN)apartment.GetInstance(_Entity, isNew);
        }

        public static C_TRN GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (C_TRN)BaseObject.GetInstance(_Entity, primaryKey); }
            return (C_TRN)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaCTrnID = new StepString(aCTrnID);
        public static readonly StepString siaName = new StepString(aName);
        public static readonly StepString sipCMnn = new StepString(pCMnn);
        public static readonly StepString sichProductType = new StepString(chProductType);
        #endregion
    }

    /// <summary>
    /// Values of C_TRN.ProductType (the choice ids of entities.xml).
    /// </summary>
    public enum C_TRN_TYPE
    {
        Lekarstvenny = 0,
    }

    /// <summary>
    /// Values of C_TRN.ProductType, by their Russian names (the choice ids of entities.xml).
    /// </summary>
    public enum CTrnProductType
    {
        Каркас = 2,
    }
}
