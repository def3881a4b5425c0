/*
 * Represents a period-closing record linked to a storage and a user, built on the GEst object
 * framework. Static StepString values and string constants name the attributes, and the typed
 * properties look those names up in Fields. GetInstance routes creation through the framework or a
 * given Apartment, and the KernelGetObject overrides let the framework build instances of this
 * type. Initialize stamps the current user, and validation requires both dates and rejects an
 * ActualDate later than CloseDate.
 */
using System;
using VCLib.Entities;
using GEst;
using GEst.Expression;
using GEst.Description;
using GEst.Common;
using GEst.Common.Fields;
using EHR.Entities;
using PHARM.Entities;

namespace STOR.Entities {
    [Serializable]
    public class PERIOD_CLOSING : STORDataObject {

        /// <summary>
        /// These StepString values name the same attributes as the string constants below; they
        /// serve as path steps in GetRequiredAttributes and as keys for validation errors.
        /// </summary>
        public static readonly StepString siaPeriodClosingID = new StepString("PeriodClosingID");
        public static readonly StepString siaCreateDate = new StepString("CreateDate");
        public static readonly StepString siaCloseDate = new StepString("CloseDate");
        public static readonly StepString siaActualDate = new StepString("ActualDate");
        public static readonly StepString sipStorage = new StepString("Storage");
        public static readonly StepString sipUsers = new StepString("Users");

        /// <summary>
        /// Keys into Fields; each typed property below casts the entry found under its key.
        /// </summary>
        public const string aPeriodClosingID = "PeriodClosingID";
        public const string aCreateDate = "CreateDate";
        public const string aCloseDate = "CloseDate";
        public const string aActualDate = "ActualDate";
        public const string pStorage = "Storage";
        public const string pUsers = "Users";

        public const string ObjectDescription = "Информация о закрытие периода";
        public const string _Entity = @"STOR.PERIOD_CLOSING";

        /// <summary>
        /// Binds a new object to the _Entity data name, the same name the GetInstance factories
        /// pass to the framework.
        /// </summary>
        public PERIOD_CLOSING() : base(_Entity) { }

        protected PERIOD_CLOSING(string DataName)
            : base(DataName) { }

        protected PERIOD_CLOSING(IObjectDescription od, Apartment apartment, object pkValue)
            : base(od, apartment, pkValue) { }

        protected PERIOD_CLOSING(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Framework hook for building an instance from a description, apartment and primary key;
        /// returning this type keeps the casts in GetInstance valid.
        /// </summary>
        protected override GEst.Common.BaseObject KernelGetObject(
            IObjectDescription od, Apartment apartment, object pkValue)
        {
            return new PERIOD_CLOSING(od, apartment, pkValue);
        }

        protected override GEst.Common.BaseObject KernelGetObject()
        {
            // Passes on the current DataName rather than _Entity, so the new object keeps whatever
            // data name this one was built with.
            return new PERIOD_CLOSING(this.DataName);
        }

        public IntField PeriodClosingID { get { return (IntField)Fields[aPeriodClosingID]; } }
        public DateTimeField CreateDate { get { return (DateTimeField)Fields[aCreateDate]; } }
        public DateTimeField CloseDate { get { return (DateTimeField)Fields[aCloseDate]; } }
        public DateTimeField ActualDate { get { return (DateTimeField)Fields[aActualDate]; } }

        /// <summary>
        /// Reference properties read and write the field's Value, unlike the scalar properties
        /// above, which return the field object itself.
        /// </summary>
        public STORAGE Storage
        {
            get { return (STORAGE)Fields[pStorage].Value; }
            set { Fields[pStorage].Value = value; }
        }

        public BASE_USERS Users
        {
            get { return (BASE_USERS)Fields[pUsers].Value; }
            set { Fields[pUsers].Value = value; }
        }

        /// <summary>
        /// Without an apartment the global BaseObject.GetInstance is used; otherwise the apartment
        /// creates the object, and isNew is passed through either way.
        /// </summary>
        public static PERIOD_CLOSING GetInstance(bool isNew = true, GEst.Common.Apartment apartment = null)
        {
            if (apartment == null)
                return (PERIOD_CLOSING)GEst.Common.BaseObject.GetInstance(_Entity, isNew);
            else
                return (PERIOD_CLOSING)apartment.GetInstance(_Entity, isNew);
        }

        /// <summary>
        /// Same routing as the overload above, but looks the object up by primary key.
        /// </summary>
        public static PERIOD_CLOSING GetInstance(object primaryKey, GEst.Common.Apartment apartment = null)
        {
            if (apartment == null)
                return (PERIOD_CLOSING)GEst.Common.BaseObject.GetInstance(_Entity, primaryKey);
            else
                return (PERIOD_CLOSING)apartment.GetInstance(_Entity, primaryKey);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Set after base.Initialize, so this value wins over anything the base step put in
            // Users.
            this.Users = LocalConfiguration.CurrentUser;
        }

        public override GEst.Expression.PathsCollection GetRequiredAttributes(
            GEst.RequiredAttributeContext context)
        {
            PathsCollection paths = base.GetRequiredAttributes(context);
            // Only a validation context marks the two dates as required; any other context gets
            // the base list unchanged.
            if (context is GEst.ValidationContext)
            {
                paths.Add((Step)PERIOD_CLOSING.siaCloseDate);
                paths.Add(new Path(PERIOD_CLOSING.siaActualDate));
            }
            return paths;
        }

        protected override GEst.Common.ValidateErrorsCollection InternalValidate(
            GEst.ValidationContext context)
        {
            ValidateErrorsCollection errors = new ValidateErrorsCollection();

            // Each missing date gets its own error, so both can be reported at once.
            if (CloseDate.IsNull)
                errors[this, siaCloseDate] = "Обязательное поле";
            if (ActualDate.IsNull)
                errors[this, siaActualDate] = "Обязательное поле";

            if (!CloseDate.IsNull && !ActualDate.IsNull)
            {
                // Compared only when both dates are present; ActualDate 10 March with CloseDate 5
                // March flags CloseDate, while equal dates pass.
                if (ActualDate.Value > CloseDate.Value)
                    errors[this, siaCloseDate] = "Не верно указанна дата!";
            }


            return errors;
        }

        /// <summary>
        /// Empty override that adds no commands to the collection for this entity.
        /// </summary>
        public override void DefineCommands(GEst.Common.CommandCollection collection,
            GEst.Common.BaseObject bo, string context, GEst.CommandsRequestType requestType)
        {
        }

    }

}
