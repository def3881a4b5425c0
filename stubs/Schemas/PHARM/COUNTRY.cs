// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.COUNTRY, as STOR uses it.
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
    /// Страна, with its two-letter code (Alpha2) for the MDLP export documents.
    /// </summary>
    [Serializable]
    public class COUNTRY : VCLibDataObject
    {
        #region Names
        public const string aCountryID = "CountryID";
        public const string aName = "Name";
        public const string aAlpha2 = "Alpha2";

        public const string _Entity = "PHARM.COUNTRY";
        #endregion

        public COUNTRY() : base(_Entity) { }
        protected COUNTRY(string DataName) : base(DataName) { }
        protected COUNTRY(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected COUNTRY(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new COUNTRY(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new COUNTRY(DataName); }

        #region Attributes
        public GuidField CountryID
        {
            get { return (GuidField)Fields[aCountryID]; }
        }
        public StringField Name
        {
            get { return (StringField)Fields[aName]; }
        }
        public StringField Alpha2
        {
            get { return (StringField)Fields[aAlpha2]; }
        }
        #endregion

        public static COUNTRY GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (COUNTRY)BaseObject.GetInstance(_Entity, isNew); }
            return (COUNTRY)apartment.GetInstance(_Entity, isNew);
        }

        public static COUNTRY GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (COUNTRY)BaseObject.GetInstance(_Entity, primaryKey); }
            return (COUNTRY)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaCountryID = new StepString(aCountryID);
        public static readonly StepString siaName = new StepString(aName);
        public static readonly StepString siaAlpha2 = new StepString(aAlpha2);
        #endregion
    }
}
