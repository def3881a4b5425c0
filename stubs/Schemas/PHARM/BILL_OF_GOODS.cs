// Stand-in of the platform's sibling schema PHARM (not STOR's code): the entity PHARM.BILL_OF_GOODS, as STOR uses it.
using System;
using System.Linq;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Common.Kernel;
using GEst.Description;
using GEst.Expression;

namespace PHARM.Entities
{
    /// <summary>
    /// Товар (ГС): a goods item with its trade name, dose, codes, divisibility (Rate), pack quantity, product forms
    /// (package levels) and series.
    /// </summary>
    [Serializable]
    public class BILL_OF_GOODS : VCLibDataObject
    {
        #region Names
        public const string aBillOfGoodsID = "BillOfGoodsID";
        public const string aName = "Name";
        public const string aSellingName = "SellingName";
        public const string aDoseView = "DoseView";
        public const string aEAN = "EAN";
        public const string aGtin = "Gtin";
        public const string aRate = "Rate";
        public const string aPackQuantity = "PackQuantity";
        public const string aCDisplayName = "CDisplayName";
        public const string aPackageCoefficient = "PackageCoefficient";
        public const string aPackageCoefficientType = "PackageCoefficientType";
        public const string pCTrn = "CTrn";
        public const string pMedicationForms = "MedicationForms";
        public const string pcUnitPrice = "cUnitPrice";
        public const string pcWriteOff = "cWriteOff";
        public const string cProductForms = "ProductForms";
        public const string cSeriess = "Seriess";

        public const string _Entity = "PHARM.BILL_OF_GOODS";
        #endregion

        public BILL_OF_GOODS() : base(_Entity) { }
        protected BILL_OF_GOODS(string DataName) : base(DataName) { }
        protected BILL_OF_GOODS(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
        protected BILL_OF_GOODS(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) { return new BILL_OF_GOODS(od, apartment, pkValue); }
        protected override BaseObject KernelGetObject() { return new BILL_OF_GOODS(DataName); }

        #region Attributes
        public GuidField BillOfGoodsID
        {
            get { return (GuidField)Fields[aBillOfGoodsID]; }
        }
        public StringField Name
        {
            get { return (StringField)Fields[aName]; }
        }
        public StringField SellingName
        {
            get { return (StringField)Fields[aSellingName]; }
        }
        public StringField DoseView
        {
            get { return (StringField)Fields[aDoseView]; }
        }
        public StringField EAN
        {
            get { return (StringField)Fields[aEAN]; }
        }
        public StringField Gtin
        {
            get { return (StringField)Fields[aGtin]; }
        }
        public IntField Rate
        {
            get { return (IntField)Fields[aRate]; }
        }
        public IntField PackQuantity
        {
            get { return (IntField)Fields[aPackQuantity]; }
        }
        public StringField CDisplayName
        {
            get { return (StringField)Fields[aCDisplayName]; }
        }
        public DecimalField PackageCoefficient
        {
            get { return (DecimalField)Fields[aPackageCoefficient]; }
        }
        public BoolField PackageCoefficientType
        {
            get { return (BoolField)Fields[aPackageCoefficientType]; }
        }
        #endregion

        #region References
        public C_TRN CTrn
        {
            get { return (C_TRN)Fields[pCTrn].Value; }
            set { Fields[pCTrn].Value = value; }
        }
        public MEDICATION_FORMS MedicationForms
        {
            get { return (MEDICATION_FORMS)Fields[pMedicationForms].Value; }
            set { Fields[pMedicationForms].Value = value; }
        }
        #endregion

        #region Children
        public ChildList ProductForms
        {
            get { return (ChildList)Fields[cProductForms]; }
        }
        public ChildList Seriess
        {
            get { return (ChildList)Fields[cSeriess]; }
        }
        #endregion

        public static BILL_OF_GOODS GetInstance(bool isNew = true, Apartment apartment = null)
        {
            if (apartment == null) { return (BILL_OF_GOODS)BaseObject.GetInstance(_Entity, isNew); }
            return (BILL_OF_GOODS)apartment.GetInstance(_Entity, isNew);
        }

        public static BILL_OF_GOODS GetInstance(object primaryKey, Apartment apartment = null)
        {
            if (apartment == null) { return (BILL_OF_GOODS)BaseObject.GetInstance(_Entity, primaryKey); }
            return (BILL_OF_GOODS)apartment.GetInstance(_Entity, primaryKey);
        }

        #region Steps
        public static readonly StepString siaBillOfGoodsID = new StepString(aBillOfGoodsID);
        public static readonly StepString siaName = new StepString(aName);
        public static readonly StepString siaSellingName = new StepString(aSellingName);
        public static readonly StepString siaDoseView = new StepString(aDoseView);
        public static readonly StepString siaEAN = new StepString(aEAN);
        public static readonly StepString siaGtin = new StepString(aGtin);
        public static readonly StepString siaRate = new StepString(aRate);
        public static readonly StepString siaPackQuantity = new StepString(aPackQuantity);
        public static readonly StepString siaCDisplayName = new StepString(aCDisplayName);
        public static readonly StepString siaPackageCoefficient = new StepString(aPackageCoefficient);
        public static readonly StepString siaPackageCoefficientType = new StepString(aPackageCoefficientType);
        public static readonly StepString sipCTrn = new StepString(pCTrn);
        public static readonly StepString sipMedicationForms = new StepString(pMedicationForms);
        public static readonly StepString sipcUnitPrice = new StepString(pcUnitPrice);
        public static readonly StepString sipcWriteOff = new StepString(pcWriteOff);
        public static readonly StepString sicProductForms = new StepString(cProductForms);
        public static readonly StepString sicSeriess = new StepString(cSeriess);
        #endregion

        /// <summary>
        /// The paths to fetch with a goods item: its stored values, the type and MNN of its trade name and its product forms
        /// with their package types (the calculated attributes are worked out from these).
        /// </summary>
        public static PathsCollection GetPathsCollection()
        {
            PathsCollection pc = new PathsCollection();
            pc.Add(new Path(siaBillOfGoodsID));
            pc.Add(new Path(SSDisplayName));
            pc.Add(new Path(siaName));
            pc.Add(new Path(siaSellingName));
            pc.Add(new Path(siaDoseView));
            pc.Add(new Path(siaEAN));
            pc.Add(new Path(siaGtin));
            pc.Add(new Path(siaRate));
            pc.Add(new Path(siaPackQuantity));
            pc.Add(new Path(sipMedicationForms));
            pc.Add(new Path(sipCTrn, C_TRN.sichProductType));
            pc.Add(new Path(sipCTrn, C_TRN.sipCMnn));
            pc.Add(new Path(sicProductForms, PRODUCT_FORM.sipPackageType));
            pc.Add(new Path(sicProductForms, PRODUCT_FORM.siaOrdinalNumber));
            pc.Add(new Path(sicProductForms, PRODUCT_FORM.siaAmount));
            pc.Add(new Path(sicProductForms, PRODUCT_FORM.siaUnitPrice));
            pc.Add(new Path(sicProductForms, PRODUCT_FORM.siaWriteOff));
            return pc;
        }

        /// <summary>
        /// CDisplayName: in the database (pharm.bill_of_goods_cdisplayname in seed.sql), so that lists search it too.
        /// cUnitPrice / cWriteOff: the first product form flagged UnitPrice / WriteOff, null if none is.
        /// PackageCoefficient(start, end): how many of one package level make the other, the product of the Amounts of the
        /// levels above the lower one up to the higher one; 1 without parameters, for equal levels or a level the goods lack.
        /// PackageCoefficientType(start, end): true when start is the higher level (multiply), false when it is the lower one
        /// (divide), true otherwise. start and end are package type ids; an empty end means the write-off level.
        /// </summary>
        protected override void CalculateAttribute(IObjectField of, StepString step)
        {
            switch (of.Description.Name)
            {
                case pcUnitPrice:
                    of.Value = ProductForms.Cast<PRODUCT_FORM>().FirstOrDefault(pf => pf.UnitPrice.Value);
                    break;
                case pcWriteOff:
                    of.Value = ProductForms.Cast<PRODUCT_FORM>().FirstOrDefault(pf => pf.WriteOff.Value);
                    break;
                case aPackageCoefficient:
                    {
                        PRODUCT_FORM start, end;
                        FindLevels(step, out start, out end);
                        decimal a = 1;
                        if (start != null && end != null)
                        {
                            int low = Math.Min(start.OrdinalNumber.Value, end.OrdinalNumber.Value);
                            int high = Math.Max(start.OrdinalNumber.Value, end.OrdinalNumber.Value);
                            foreach (PRODUCT_FORM pf in ProductForms)
                                if (pf.OrdinalNumber.Value > low && pf.OrdinalNumber.Value <= high)
                                    a *= pf.Amount.Value;
                        }
                        of.Value = a;
                        break;
                    }
                case aPackageCoefficientType:
                    {
                        PRODUCT_FORM start, end;
                        FindLevels(step, out start, out end);
                        of.Value = !(start != null && end != null && start.OrdinalNumber.Value < end.OrdinalNumber.Value);
                        break;
                    }
                default:
                    base.CalculateAttribute(of, step);
                    break;
            }
        }

        /// <summary>
        /// The product forms of the two package type ids the step is given (the end one: the write-off level when it is empty).
        /// </summary>
        private void FindLevels(StepString step, out PRODUCT_FORM start, out PRODUCT_FORM end)
        {
            start = null;
            end = null;
            if (step.ParametersCount == 0)
                return;
            Guid startId = ParameterGuid(step, 0);
            Guid endId = step.ParametersCount > 1 ? ParameterGuid(step, 1) : Guid.Empty;
            if (startId == Guid.Empty)
                return;
            foreach (PRODUCT_FORM pf in ProductForms)
            {
                Guid id = pf.PackageType == null ? Guid.Empty : pf.PackageType.PackageTypeID.Value;
                if (start == null && id == startId)
                    start = pf;
                if (end == null && (endId != Guid.Empty ? id == endId : pf.WriteOff.Value))
                    end = pf;
            }
        }

        /// <summary>
        /// A parameter as a Guid: a constant, or a path from this object to a Guid field or an object; Guid.Empty when null.
        /// </summary>
        private Guid ParameterGuid(StepString step, int index)
        {
            ILexem parameter = step.GetParameter(index);
            object ob = parameter is ConstOperand ? ((ConstOperand)parameter).Value
                : parameter is Path || parameter is StepString ? GetAttribute(parameter) : null;
            if (ob is IObjectField)
                ob = ((IObjectField)ob).IsNull ? null : ((IObjectField)ob).Value;
            if (ob is BaseObject)
                ob = ((BaseObject)ob).PrimaryKey;
            if (ob == null)
                return Guid.Empty;
            if (!(ob is Guid))
                throw new ArgumentException("Параметром должен быть Guid");
            return (Guid)ob;
        }
    }
}
