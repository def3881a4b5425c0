// Stand-in of the platform's sibling schema VCLib (not STOR's code): the entity VCLib.IDENTITY, as STOR uses it.
using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Kernel;
using GEst.Description;
using GEst.Expression;

namespace VCLib.Entities
{
    /// <summary>
    /// Учётная запись: the name a user signs in with.
    /// </summary>
    [Serializable]
    public class IDENTITY : VCLibDataObject
    {
        #region Names
        public const string aIdentityID = "IdentityID";
        public const string aIdentityName = "IdentityName";

        public const string _Entity = "VCLib.IDENTITY";
        #endregion

        public IDENTITY() : base(_Entity) { }
        protected IDENTITY(string DataName) : base(DataName) { }
        protected IDENTITY(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected IDENTITY(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new IDENTITY(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new IDENTITY(DataName); }

        #region Attributes
        public GuidField IdentityID
        {
            get { return (GuidField)Fields[aIdentityID]; }
        }
        public StringField IdentityName
        {
            get { return (StringField)Fields[aIdentityName]; }
        }
        #endregion

        public static IDENTITY GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (IDENTITY)BaseObject.GetInstance(_Entity, isNew); }
            return (IDENTITY)apartment.GetInstance(_Entity, isNew);
        }

        public static IDENTITY GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (IDENTITY)BaseObject.GetInstance(_Entity, primaryKey); }
            return (IDENTITY)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaIdentityID = new StepString(aIdentityID);
        public static readonly StepString siaIdentityName = new StepString(aIdentityName);
        #endregion
    }
}
