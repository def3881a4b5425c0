using System;
using System.Runtime.Serialization;
using GEst;
using GEst.Common;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;

namespace STOR.Entities
{
	/// <summary>
	/// One SGTIN (marking code of a pack) of an invoice as the MDLP document lists it: its price,
	/// VAT, batch and expiry, the check error and the invoice line it was matched to. The rows are
	/// the child list STORAGE_INVOICE.Sgtinss; they are filled from MDLP notices and compared with
	/// the invoice lines.
	/// </summary>
	[Serializable]
	public class SGTINS : STORDataObject
	{
		public const string aSgtinsID = @"SgtinsID";
		public const string aOrderNumber = @"OrderNumber";
		public const string aSgtin = @"Sgtin";
		public const string aProductName = @"ProductName";
		public const string aProductCode = @"ProductCode";
		public const string aPrice = @"Price";
		public const string aSerial = @"Serial";
		public const string aExpirationDate = @"ExpirationDate";
		public const string aError = @"Error";
		/// <summary>
		/// The ElementID of the matched INVOICE_ITEM, kept as a plain Guid rather than a link, so
		/// a line can be deleted without touching the SGTIN rows.
		/// </summary>
		public const string aIdInvoiceItem = @"IdInvoiceItem";
		public const string chVAT = @"VAT";
		public const string pStorageInvoice = @"StorageInvoice";

		public const string ObjectDescription = @"SGTIN накладной";
		public const string _Entity = "STOR.SGTINS";
		public const string _ElementCode = _Entity;
		public SGTINS() : base(_Entity) { }
		protected SGTINS(string DataName) : base(DataName) { }
		protected SGTINS(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) : base(od, apartment, pkValue) { }
		protected SGTINS(SerializationInfo info, StreamingContext context) : base(info, context) { }

		protected override BaseObject KernelGetObject(IObjectDescription od, GEst.Common.Apartment apartment, object pkValue) { return new SGTINS(od, apartment, pkValue); }
		protected override BaseObject KernelGetObject() { return new SGTINS(this.DataName); }

		///<summary>
		///Порядковый номер в документе МДЛП
		///</summary>
		public IntField OrderNumber
		{
			get { return (IntField)this.Fields[aOrderNumber]; }
		}
		///<summary>
		///SGTIN
		///</summary>
		public StringField Sgtin
		{
			get { return (StringField)this.Fields[aSgtin]; }
		}
		///<summary>
		///Наименование препарата (из реестра МДЛП)
		///</summary>
		public StringField ProductName
		{
			get { return (StringField)this.Fields[aProductName]; }
		}
		///<summary>
		///Код препарата (из реестра МДЛП); empty until the register has been asked
		///</summary>
		public StringField ProductCode
		{
			get { return (StringField)this.Fields[aProductCode]; }
		}
		///<summary>
		///Цена
		///</summary>
		public DecimalField Price
		{
			get { return (DecimalField)this.Fields[aPrice]; }
		}
		///<summary>
		///Серия
		///</summary>
		public StringField Serial
		{
			get { return (StringField)this.Fields[aSerial]; }
		}
		///<summary>
		///Срок годности
		///</summary>
		public DateTimeField ExpirationDate
		{
			get { return (DateTimeField)this.Fields[aExpirationDate]; }
		}
		///<summary>
		///Ошибка сверки с накладной; several errors are joined with " | "
		///</summary>
		public StringField Error
		{
			get { return (StringField)this.Fields[aError]; }
		}
		///<summary>
		///Элемент накладной (ElementID)
		///</summary>
		public GuidField IdInvoiceItem
		{
			get { return (GuidField)this.Fields[aIdInvoiceItem]; }
		}
		///<summary>
		///НДС, values of <see cref="ELEMENT._VAT"/>
		///</summary>
		public ChoiceField VAT
		{
			get { return (ChoiceField)this.Fields[chVAT]; }
		}

		public static SGTINS GetInstance(bool isNew = true, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (SGTINS)BaseObject.GetInstance(SGTINS._Entity, isNew); }
			return (SGTINS)apartment.GetInstance(SGTINS._Entity, isNew);
		}
		public static SGTINS GetInstance(object primaryKey, GEst.Common.Apartment apartment = null)
		{
			if (apartment == null) { return (SGTINS)BaseObject.GetInstance(SGTINS._Entity, primaryKey); }
			return (SGTINS)apartment.GetInstance(SGTINS._Entity, primaryKey);
		}

		/// <summary>
		/// A row is only meaningful with its code: the lists key the rows by Sgtin.
		/// </summary>
		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			var result = base.GetRequiredAttributes(context);
			if (context is ValidationContext)
			{
				result.Add(siaSgtin);
			}
			return result;
		}

		public static readonly StepString siaSgtinsID = new StepString(SGTINS.aSgtinsID);
		public static readonly StepString siaOrderNumber = new StepString(SGTINS.aOrderNumber);
		public static readonly StepString siaSgtin = new StepString(SGTINS.aSgtin);
		public static readonly StepString siaProductName = new StepString(SGTINS.aProductName);
		public static readonly StepString siaProductCode = new StepString(SGTINS.aProductCode);
		public static readonly StepString siaPrice = new StepString(SGTINS.aPrice);
		public static readonly StepString siaSerial = new StepString(SGTINS.aSerial);
		public static readonly StepString siaExpirationDate = new StepString(SGTINS.aExpirationDate);
		public static readonly StepString siaError = new StepString(SGTINS.aError);
		public static readonly StepString siaIdInvoiceItem = new StepString(SGTINS.aIdInvoiceItem);
		public static readonly StepString sichVAT = new StepString(SGTINS.chVAT);
		public static readonly StepString sipStorageInvoice = new StepString(SGTINS.pStorageInvoice);
	}
}
