// Stand-in of the platform's sibling schema EHR (not STOR's code): the entity EHR.EHR_RUS_9A9G09E8KL, as STOR uses it.
using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Kernel;
using GEst.Description;
using GEst.Expression;

namespace EHR.Entities
{
    /// <summary>
    /// A classifier of the EHR schema that STOR's grouped remains link to (only as a link).
    /// </summary>
    [Serializable]
    public class EHR_RUS_9A9G09E8KL : VCLibDataObject
    {
        #region Names
        public const string aEhrRus9a9g09e8klID = "EhrRus9a9g09e8klID";
        public const string aName = "Name";

        public const string _Entity = "EHR.EHR_RUS_9A9G09E8KL";
        #endregion

        public EHR_RUS_9A9G09E8KL() : base(_Entity) { }
        protected EHR_RUS_9A9G09E8KL(string DataName) : base(DataName) { }
        protected EHR_RUS_9A9G09E8KL(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected EHR_RUS_9A9G09E8KL(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new EHR_RUS_9A9G09E8KL(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new EHR_RUS_9A9G09E8KL(DataName); }

        #region Attributes
        public GuidField EhrRus9a9g09e8klID
        {
            get { return (GuidField)Fields[aEhrRus9a9g09e8klID]; }
        }
        public StringField Name
        {
            get { return (StringField)Fields[aName]; }
        }
        #endregion

        public static EHR_RUS_9A9G09E8KL GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (EHR_RUS_9A9G09E8KL)BaseObject.GetInstance(_Entity, isNew); }
            return (EHR_RUS_9A9G09E8KL)apartment.GetInstance(_Entity, isNew);
        }

        public static EHR_RUS_9A9G09E8KL GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (EHR_RUS_9A9G09E8KL)BaseObject.GetInstance(_Entity, primaryKey); }
            return (EHR_RUS_9A9G09E8KL)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaEhrRus9a9g09e8klID = new StepString(aEhrRus9a9g09e8klID);
        public static readonly StepString siaName = new StepString(aName);
        #endregion
    }
}
