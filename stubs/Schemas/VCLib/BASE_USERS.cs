// Stand-in of the platform's sibling schema VCLib (not STOR's code): the entity VCLib.BASE_USERS, as STOR uses it.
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
    /// Пользователь: UserName is the login the host signs in with (its &lt;user&gt; setting).
    /// </summary>
    [Serializable]
    public class BASE_USERS : VCLibDataObject
    {
        #region Names
        public const string aUserID = "UserID";
        public const string aUserName = "UserName";
        public const string pIdentity = "Identity";

        public const string _Entity = "VCLib.BASE_USERS";
        public const string EntityName = _Entity;
        #endregion

        public BASE_USERS() : base(_Entity) { }
        protected BASE_USERS(string DataName) : base(DataName) { }
        protected BASE_USERS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected BASE_USERS(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new BASE_USERS(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new BASE_USERS(DataName); }

        #region Attributes
        public GuidField UserID
        {
            get { return (GuidField)Fields[aUserID]; }
        }
        public GuidField UserId
        {
            get { return (GuidField)Fields[aUserID]; }
        }
        public StringField UserName
        {
            get { return (StringField)Fields[aUserName]; }
        }
        #endregion

        #region References
        public IDENTITY Identity
        {
            get { return (IDENTITY)Fields[pIdentity].Value; }
            set { Fields[pIdentity].Value = value; }
        }
        #endregion

        public static BASE_USERS GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (BASE_USERS)BaseObject.GetInstance(_Entity, isNew); }
            return (BASE_USERS)apartment.GetInstance(_Entity, isNew);
        }

        public static BASE_USERS GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (BASE_USERS)BaseObject.GetInstance(_Entity, primaryKey); }
            return (BASE_USERS)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaUserID = new StepString(aUserID);
        public static readonly StepString siaUserName = new StepString(aUserName);
        public static readonly StepString sipIdentity = new StepString(pIdentity);
        #endregion
    }
}
