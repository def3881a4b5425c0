/*
 * Defines a per-day stock balance record built on the GEst field model: each property reads a
 * named entry of Fields, and the string constants are those names. The framework builds instances
 * through the KernelGetObject overrides, and the static GetInstance methods cast what the
 * framework or an apartment returns. CalculateAttribute fills the two converted balances by
 * passing RestIn or RestOut, with Remain's package type and the package type linked through
 * Remain's cUnitPrice, to INVOICE_ITEM.GetRemainsAmount. Every other attribute is handed to the
 * base class.
 */
using System;
using System.Runtime.Serialization;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Common.Collections;
using GEst.Expression;
using GEst.Description;

namespace STOR.Entities
{
	/// <summary>
	/// One stock balance per date for a Remain, holding RestIn/RestOut and OverIn/OverOut. cRestIn
	/// and cRestOut are calculated rather than stored and have no typed accessor.
	/// </summary>
	[Serializable()]
	public class STORAGE_REST_ON_DAY : STORDataObject
	{
        #region Constants
		
		/// <summary>
		/// CalculateAttribute's switch matches acRestIn and acRestOut against the field
		/// description's name, so their text must equal the calculated attribute names or those
		/// attributes fall through to the base calculation.
		/// </summary>
		public const string aRestID = @"RestID";
		public const string aDate = @"Date";
		public const string aRestIn = @"RestIn";
		public const string aRestOut = @"RestOut";
		public const string aOverIn = @"OverIn";
		public const string aOverOut = @"OverOut";
		public const string pRemain = @"Remain";
		public const string acRestIn = @"cRestIn";
		public const string acRestOut = @"cRestOut";
		
        #endregion
		
		public const string ObjectDescription = @"Остатки товара на складе за день";
		public const string _Entity = @"STOR.STORAGE_REST_ON_DAY";
		public const string sigClassName = _Entity;
		
		/// <summary>
		/// The literal repeats _Entity, which GetInstance uses for lookup, so change both together.
		/// </summary>
		public STORAGE_REST_ON_DAY() : base("STOR.STORAGE_REST_ON_DAY")
		{
		}
		protected STORAGE_REST_ON_DAY(string DataName) : base(DataName)
		{
		}
		protected STORAGE_REST_ON_DAY(GEst.Description.IObjectDescription od, 
			GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue)
		{
		}
		protected STORAGE_REST_ON_DAY(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
        /// <summary>
        /// Returning this subclass keeps objects that the framework builds for this entity of this
        /// type.
        /// </summary>
        protected override BaseObject KernelGetObject(GEst.Description.IObjectDescription od, 
			Apartment apartment, object pkValue)
		{
		    return new STORAGE_REST_ON_DAY(od, apartment, pkValue);
		}
		protected override BaseObject KernelGetObject()
		{
			return new STORAGE_REST_ON_DAY(DataName);
		}

		#region Properties

		/// <summary>
		/// Plain attributes return the field object itself with no setter, so values are read and
		/// written through its Value.
		/// </summary>
		public GuidField RestID
		{
			get { return (GuidField) Fields[aRestID]; }
		}
		public DateTimeField Date
		{
			get { return (DateTimeField) Fields[aDate]; }
		}
		public DecimalField RestIn
		{
			get { return (DecimalField) Fields[aRestIn]; }
		}
		public DecimalField RestOut
		{
			get { return (DecimalField) Fields[aRestOut]; }
		}
		public DecimalField OverIn
		{
			get { return (DecimalField) Fields[aOverIn]; }
		}
		public DecimalField OverOut
		{
			get { return (DecimalField) Fields[aOverOut]; }
		}
		/// <summary>
		/// CalculateAttribute reads Remain without checking for null, so Remain must be set before
		/// cRestIn or cRestOut is computed.
		/// </summary>
		public REMAINS Remain
		{	
			get { return (REMAINS) Fields[pRemain].Value; }
			set { Fields[pRemain].Value = value; }
		}
		#endregion
		#region Step Objects

		/// <summary>
		/// Each step repeats its constant's text, so rename both together.
		/// </summary>
		public static readonly StepString siaRestID = new StepString("RestID");
		public static readonly StepString siaDate = new StepString("Date");
		public static readonly StepString siaRestIn = new StepString("RestIn");
		public static readonly StepString siaRestOut = new StepString("RestOut");
		public static readonly StepString siaOverIn = new StepString("OverIn");
		public static readonly StepString siaOverOut = new StepString("OverOut");
		public static readonly StepString sipRemain = new StepString("Remain");
		public static readonly StepString siacRestIn = new StepString("cRestIn");
		public static readonly StepString siacRestOut = new StepString("cRestOut");
        #endregion
		#region Overridden Routines

        /// <summary>
        /// A null apartment goes to BaseObject's global factory, and any other apartment goes to
        /// its own factory. The cast throws InvalidCastException if the result is not a
        /// STORAGE_REST_ON_DAY.
        /// </summary>
        public static STORAGE_REST_ON_DAY GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_REST_ON_DAY)BaseObject.GetInstance(_Entity, isNew);

			return (STORAGE_REST_ON_DAY)apartment.GetInstance(_Entity, isNew);
		}

		/// <summary>
		/// A key whose static type is bool binds to the isNew overload instead, so pass keys typed
		/// as object.
		/// </summary>
		public static STORAGE_REST_ON_DAY GetInstance(object primaryKey, Apartment apartment = null)
		{
			if (apartment == null)
				return (STORAGE_REST_ON_DAY)BaseObject.GetInstance(_Entity, primaryKey);

			return (STORAGE_REST_ON_DAY)apartment.GetInstance(_Entity, primaryKey);
		}
		
        /// <summary>
        /// Empty and without a base call, so this entity offers no commands.
        /// </summary>
        public override void DefineCommands(GEst.Common.CommandCollection collection, 
			GEst.Common.BaseObject bo, string context, GEst.CommandsRequestType requestType)
		{
		}
		
        /// <summary>
        /// Computes the converted balances cRestIn and cRestOut. Every other attribute goes to the
        /// base calculation.
        /// </summary>
        protected override void CalculateAttribute(IObjectField of, StepString step)
		{
	       // The choice is made by the field's description name alone, and step is only forwarded
	       // to the base.
	       switch (of.Description.Name)
		    {
		        case acRestIn:
                {
		            // Stays 0 when Remain's cUnitPrice is not a REMAINS_LINK_PACKAGE_TYPE,
		            // including when it is null.
		            decimal result = 0;
		            // The as cast turns any other type into null instead of throwing, which leaves
		            // result at 0.
		            var packageType = Remain.GetAttribute(new StepString("cUnitPrice")) as REMAINS_LINK_PACKAGE_TYPE;
		            if (packageType != null)
		                result = INVOICE_ITEM.GetRemainsAmount(Remain, RestIn.Value, Remain.PackageType, packageType.PackageType);
		            // Assigning of.Value and returning means the base calculation never runs for
		            // this attribute.
		            of.Value = result;
		            return;
                }
		        // Same as cRestIn but for RestOut. Keep both branches in step if the conversion
		        // changes.
		        case acRestOut:
                {
		            decimal result = 0;
		            var packageType = Remain.GetAttribute(new StepString("cUnitPrice")) as REMAINS_LINK_PACKAGE_TYPE;
		            if (packageType != null)
		                result = INVOICE_ITEM.GetRemainsAmount(Remain, RestOut.Value, Remain.PackageType, packageType.PackageType);
		            of.Value = result;
		           return;
                }
                // Any name other than the two calculated balances, such as RestIn itself, is
                // calculated by the base class.
                default:
		            base.CalculateAttribute(of, step);
		            break;
		    }
		}
		
        #endregion
	}
}
