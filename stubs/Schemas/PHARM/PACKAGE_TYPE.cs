// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.PACKAGE_TYPE, as STOR uses it.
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
    /// Вид упаковки ("уп.", "шт."): a level of a product form.
    /// </summary>
    [Serializable]
    public class PACKAGE_TYPE : VCLibDataObject
    {
        #region Names
        public const string aPackageTypeID = "PackageTypeID";
        public const string aName = "Name";
        public const string aCode = "Code";

        public const string _Entity = "PHARM.PACKAGE_TYPE";
        #endregion

        public PACKAGE_TYPE() : base(_Entity) { }
        protected PACKAGE_TYPE(string DataName) : base(DataName) { }
        protected PACKAGE_TYPE(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected PACKAGE_TYPE(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new PACKAGE_TYPE(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new PACKAGE_TYPE(DataName); }

        #region Attributes
        public GuidField PackageTypeID
        {
            get { return (GuidField)Fields[aPackageTypeID]; }
        }
        public StringField Name
        {
            get { return (StringField)Fields[aName]; }
        }
        public StringField Code
        {
            get { return (StringField)Fields[aCode]; }
        }
        #endregion

        public static PACKAGE_TYPE GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (PACKAGE_TYPE)BaseObject.GetInstance(_Entity, isNew); }
            return (PACKAGE_TYPE)apartment.GetInstance(_Entity, isNew);
        }

        public static PACKAGE_TYPE GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (PACKAGE_TYPE)BaseObject.GetInstance(_Entity, primaryKey); }
            return (PACKAGE_TYPE)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaPackageTypeID = new StepString(aPackageTypeID);
        public static readonly StepString siaName = new StepString(aName);
        public static readonly StepString siaCode = new StepString(aCode);
        #endregion
    }
}
