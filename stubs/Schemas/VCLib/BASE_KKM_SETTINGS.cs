// Stand-in of the platform's sibling schema VCLib (not STOR's code): the entity VCLib.BASE_KKM_SETTINGS, as STOR uses it.
// It is the base of STOR's STOR.KKM_SETTINGS (which adds the storage and the posts): that class chains to the three
// constructors, overrides both KernelGetObject and Initialize (BaseObject's virtuals) and reaches the fields through
// Fields, so there is no GetInstance and no _Entity here (STOR's class has its own, which would otherwise hide these).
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
    /// Настройки ККМ: the cash register's name, device number, the KKM server's host, port, login, password and
    /// time-out, and the cashier's name and INN.
    /// </summary>
    [Serializable]
    public class BASE_KKM_SETTINGS : VCLibDataObject
    {
        #region Names
        public const string aKkmSettingsID = "KkmSettingsID";
        public const string aKkmName = "KkmName";
        public const string aDeviceNumber = "DeviceNumber";
        public const string aHost = "Host";
        public const string aPort = "Port";
        public const string aLogin = "Login";
        public const string aPassword = "Password";
        public const string aTimeOut = "TimeOut";
        public const string aFio = "Fio";
        public const string aInn = "Inn";

        /// <summary>
        /// The entity's name; a subclass's own entity (STOR.KKM_SETTINGS) has its own name.
        /// </summary>
        public const string entityName = "VCLib.BASE_KKM_SETTINGS";
        #endregion

        protected BASE_KKM_SETTINGS(string DataName) : base(DataName) { }
        protected BASE_KKM_SETTINGS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected BASE_KKM_SETTINGS(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new BASE_KKM_SETTINGS(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new BASE_KKM_SETTINGS(DataName); }

        #region Attributes
        public GuidField KkmSettingsID
        {
            get { return (GuidField)Fields[aKkmSettingsID]; }
        }
        public StringField KkmName
        {
            get { return (StringField)Fields[aKkmName]; }
        }
        public IntField DeviceNumber
        {
            get { return (IntField)Fields[aDeviceNumber]; }
        }
        public StringField Host
        {
            get { return (StringField)Fields[aHost]; }
        }
        public IntField Port
        {
            get { return (IntField)Fields[aPort]; }
        }
        public StringField Login
        {
            get { return (StringField)Fields[aLogin]; }
        }
        public StringField Password
        {
            get { return (StringField)Fields[aPassword]; }
        }
        public IntField TimeOut
        {
            get { return (IntField)Fields[aTimeOut]; }
        }
        public StringField Fio
        {
            get { return (StringField)Fields[aFio]; }
        }
        public StringField Inn
        {
            get { return (StringField)Fields[aInn]; }
        }
        #endregion

        #region Steps
        public static readonly StepString siaKkmSettingsID = new StepString(aKkmSettingsID);
        public static readonly StepString siaKkmName = new StepString(aKkmName);
        public static readonly StepString siaDeviceNumber = new StepString(aDeviceNumber);
        public static readonly StepString siaHost = new StepString(aHost);
        public static readonly StepString siaPort = new StepString(aPort);
        public static readonly StepString siaLogin = new StepString(aLogin);
        public static readonly StepString siaPassword = new StepString(aPassword);
        public static readonly StepString siaTimeOut = new StepString(aTimeOut);
        public static readonly StepString siaFio = new StepString(aFio);
        public static readonly StepString siaInn = new StepString(aInn);
        #endregion
    }
}
