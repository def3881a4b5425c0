// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.SERIES, as STOR uses it.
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
    /// Серия of a goods item: an Active series is blocked from its ExpirationDate on.
    /// </summary>
    [Serializable]
    public class SERIES : VCLibDataObject
    {
        #region Names
        public const string aSeriesID = "SeriesID";
        public const string pBillOfGoods = "BillOfGoods";
        public const string aSerialNumber = "SerialNumber";
        public const string aExpirationDate = "ExpirationDate";
        public const string aActive = "Active";

        public const string _Entity = "PHARM.SERIES";
        #endregion

        public SERIES() : base(_Entity) { }
        protected SERIES(string DataName) : base(DataName) { }
        protected SERIES(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected SERIES(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new SERIES(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new SERIES(DataName); }

        #region Attributes
        public GuidField SeriesID
        {
            get { return (GuidField)Fields[aSeriesID]; }
        }
        public StringField SerialNumber
        {
            get { return (StringField)Fields[aSerialNumber]; }
        }
        public DateTimeField ExpirationDate
        {
            get { return (DateTimeField)Fields[aExpirationDate]; }
        }
        public BoolField Active
        {
            get { return (BoolField)Fields[aActive]; }
        }
        #endregion

        #region References
        public BILL_OF_GOODS BillOfGoods
        {
            get { return (BILL_OF_GOODS)Fields[pBillOfGoods].Value; }
            set { Fields[pBillOfGoods].Value = value; }
        }
        #endregion

        public static SERIES GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (SERIES)BaseObject.GetInstance(_Entity, isNew); }
            return (SERIES)apartment.GetInstance(_Entity, isNew);
        }

        public static SERIES GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (SERIES)BaseObject.GetInstance(_Entity, primaryKey); }
            return (SERIES)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaSeriesID = new StepString(aSeriesID);
        public static readonly StepString sipBillOfGoods = new StepString(pBillOfGoods);
        public static readonly StepString siaSerialNumber = new StepString(aSerialNumber);
        public static readonly StepString siaExpirationDate = new StepString(aExpirationDate);
        public static readonly StepString siaActive = new StepString(aActive);
        #endregion
    }
}
