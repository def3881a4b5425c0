// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.C_MNN, as STOR uses it.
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
    /// МНН: the international nonproprietary name a trade name belongs to; Active marks the ones in use.
    /// </summary>
    [Serializable]
    public class C_MNN : VCLibDataObject
    {
        #region Names
        public const string aCMnnID = "CMnnID";
        public const string aName = "Name";
        public const string aActive = "Active";

        public const string _Entity = "PHARM.C_MNN";
        #endregion

        public C_MNN() : base(_Entity) { }
        protected C_MNN(string DataName) : base(DataName) { }
        protected C_MNN(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected C_MNN(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new C_MNN(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new C_MNN(DataName); }

        #region Attributes
        public GuidField CMnnID
        {
            get { return (GuidField)Fields[aCMnnID]; }
        }
        public StringField Name
        {
            get { return (StringField)Fields[aName]; }
        }
        public BoolField Active
        {
            get { return (BoolField)Fields[aActive]; }
        }
        #endregion

        public static C_MNN GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (C_MNN)BaseObject.GetInstance(_Entity, isNew); }
            return (C_MNN)apartment.GetInstance(_Entity, isNew);
        }

        public static C_MNN GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (C_MNN)BaseObject.GetInstance(_Entity, primaryKey); }
            return (C_MNN)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaCMnnID = new StepString(aCMnnID);
        public static readonly StepString siaName = new StepString(aName);
        public static readonly StepString siaActive = new StepString(aActive);
        #endregion
    }
}
