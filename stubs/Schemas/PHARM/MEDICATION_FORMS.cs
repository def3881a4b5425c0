// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.MEDICATION_FORMS, as STOR uses it.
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
    /// Лекарственная форма (таблетки, раствор ...) of a goods item.
    /// </summary>
    [Serializable]
    public class MEDICATION_FORMS : VCLibDataObject
    {
        #region Names
        public const string aMedicationFormsID = "MedicationFormsID";
        public const string aName = "Name";

        public const string _Entity = "PHARM.MEDICATION_FORMS";
        #endregion

        public MEDICATION_FORMS() : base(_Entity) { }
        protected MEDICATION_FORMS(string DataName) : base(DataName) { }
        protected MEDICATION_FORMS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected MEDICATION_FORMS(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new MEDICATION_FORMS(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new MEDICATION_FORMS(DataName); }

        #region Attributes
        public GuidField MedicationFormsID
        {
            get { return (GuidField)Fields[aMedicationFormsID]; }
        }
        public StringField Name
        {
            get { return (StringField)Fields[aName]; }
        }
        #endregion

        public static MEDICATION_FORMS GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (MEDICATION_FORMS)BaseObject.GetInstance(_Entity, isNew); }
            return (MEDICATION_FORMS)apartment.GetInstance(_Entity, isNew);
        }

        public static MEDICATION_FORMS GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (MEDICATION_FORMS)BaseObject.GetInstance(_Entity, primaryKey); }
            return (MEDICATION_FORMS)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaMedicationFormsID = new StepString(aMedicationFormsID);
        public static readonly StepString siaName = new StepString(aName);
        #endregion
    }
}
