/*
 * Typed wrapper over the STOR.SHIPPING_CONTAINER record, using the same field-backed pattern:
 * attributes, pointers, child lists and a VAT choice list are all entries in the inherited Fields
 * collection, addressed by the string constants near the end. Containers can nest, since
 * SSCC_Parent points to another container of this type and ShippingContainers is a child list. On
 * top of the accessors, Initialize seeds the flag fields, and FillSSCC copies one container onto
 * another object, re-resolving every reference in the target's apartment. GetPCForSSCC lists the
 * paths whose values SSCC checks need, CalculateAttribute derives the VAT code from Vat_Value and
 * Price, and GetRequiredAttributes together with GetStyle marks disbanded containers.
 */
using System;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Expression;
using GEst.Description;
using GEst;
using VCLib.Extensions.BaseObject;

namespace STOR.Entities
{
	[Serializable]
	public class SHIPPING_CONTAINER : STORDataObject
	{
		/// <summary>
		/// The name passed here matches _Entity and EntityName.
		/// </summary>
		public SHIPPING_CONTAINER() : base("STOR.SHIPPING_CONTAINER") {}
		protected SHIPPING_CONTAINER(string DataName) : base(DataName) {}
		protected SHIPPING_CONTAINER(IObjectDescription od, Apartment apartment, object pkValue) : base(od, apartment, pkValue) {}

		/// <summary>
		/// Сериализация
		/// </summary>
		protected SHIPPING_CONTAINER(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}

		///<summary>
		///Конструктор
		///</summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
		    // Factory hook that lets the framework create objects of this concrete type for a
		    // description, an apartment and a key.
		    return new SHIPPING_CONTAINER(od, apartment, pkValue);
		}

		protected override BaseObject KernelGetObject()
		{
		    // Unbound instance that reuses this object's DataName.
		    return new SHIPPING_CONTAINER(DataName);
		}
			
		#region StepAttributes
		/// <summary>
		/// Step strings for attributes, used to build Path objects such as those in GetPCForSSCC
		/// and FillSSCC.
		/// </summary>
		public static readonly StepString siaShippingContainerID = new StepString(aShippingContainerID);
		public static readonly StepString siaSSCC = new StepString(aSSCC);
		public static readonly StepString siaPrice = new StepString(aPrice);
		public static readonly StepString siaVat_Value = new StepString(aVat_Value);
		public static readonly StepString siaSerial = new StepString(aSerial);
		public static readonly StepString siaMarkCheck = new StepString(aMarkCheck);
		public static readonly StepString siaExpirationDate = new StepString(aExpirationDate);
		public static readonly StepString siaLotNumber = new StepString(aLotNumber);
		public static readonly StepString siaComment = new StepString(aComment);
		public static readonly StepString siaError = new StepString(aError);
		public static readonly StepString siaRecursive = new StepString(aRecursive);
		public static readonly StepString siaOrdinalNumber = new StepString(aOrdinalNumber);
		public static readonly StepString siaDisbanded = new StepString(aDisbanded);
		public static readonly StepString siaDisbandDocument = new StepString(aDisbandDocument);
		public static readonly StepString siaProductName = new StepString(aProductName);
		public static readonly StepString siaProductCode = new StepString(aProductCode);

		/// <summary>
		/// Attribute getters return the typed field objects, and scalar values are reached through
		/// Value.
		/// </summary>
		public GuidField ShippingContainerID 
		{
			get { return (GuidField) Fields[aShippingContainerID]; }
		}

		public StringField SSCC 
		{
			get { return (StringField) Fields[aSSCC]; }
		}

		public DecimalField Price 
		{
			get { return (DecimalField) Fields[aPrice]; }
		}

		public DecimalField Vat_Value 
		{
			get { return (DecimalField) Fields[aVat_Value]; }
		}

		public StringField Serial 
		{
			get { return (StringField) Fields[aSerial]; }
		}

		/// <summary>
		/// MarkCheck, Recursive, Disbanded and DisbandDocument are given values in Initialize, so a
		/// freshly initialised container has these flags set rather than null.
		/// </summary>
		public BoolField MarkCheck 
		{
			get { return (BoolField) Fields[aMarkCheck]; }
		}

		public DateTimeField ExpirationDate 
		{
			get { return (DateTimeField) Fields[aExpirationDate]; }
		}

		public IntField LotNumber 
		{
			get { return (IntField) Fields[aLotNumber]; }
		}

		public StringField Comment 
		{
			get { return (StringField) Fields[aComment]; }
		}

		public StringField Error 
		{
			get { return (StringField) Fields[aError]; }
		}

		public BoolField Recursive 
		{
			get { return (BoolField) Fields[aRecursive]; }
		}

		public IntField OrdinalNumber 
		{
			get { return (IntField) Fields[aOrdinalNumber]; }
		}

		public BoolField Disbanded 
		{
			get { return (BoolField) Fields[aDisbanded]; }
		}

		public BoolField DisbandDocument 
		{
			get { return (BoolField) Fields[aDisbandDocument]; }
		}

		public StringField ProductName 
		{
			get { return (StringField) Fields[aProductName]; }
		}

		public StringField ProductCode 
		{
			get { return (StringField) Fields[aProductCode]; }
		}
		#endregion StepAttributes

		#region StepPointers
		/// <summary>
		/// Pointer steps can be chained with attribute steps, as in the SSCC_Parent paths built by
		/// GetPCForSSCC.
		/// </summary>
		public static readonly StepString sipSSCC_Parent = new StepString(pSSCC_Parent);
		public static readonly StepString sipStorageInvoice = new StepString(pStorageInvoice);
		public static readonly StepString sipInfoSSCCMarkMessage = new StepString(pInfoSSCCMarkMessage);
		public static readonly StepString sipSupplierContract = new StepString(pSupplierContract);
		public static readonly StepString sipBillOfGoods = new StepString(pBillOfGoods);
		public static readonly StepString sipSupplierContractAbr = new StepString(pSupplierContractAbr);

		/// <summary>
		/// Link to the enclosing container, which FillSSCC sets by resolving the parent in the
		/// target object's apartment.
		/// </summary>
		public SHIPPING_CONTAINER SSCC_Parent 
		{
			get { return (SHIPPING_CONTAINER) Fields[pSSCC_Parent].Value; }
			set { Fields[pSSCC_Parent].Value = value; }
		}

		public STORAGE_INVOICE StorageInvoice 
		{
			get { return (STORAGE_INVOICE) Fields[pStorageInvoice].Value; }
			set { Fields[pStorageInvoice].Value = value; }
		}

		public SUPPLIER_CONTRACT SupplierContract 
		{
			get { return (SUPPLIER_CONTRACT) Fields[pSupplierContract].Value; }
			set { Fields[pSupplierContract].Value = value; }
		}

		public PHARM.Entities.BILL_OF_GOODS BillOfGoods 
		{
			get { return (PHARM.Entities.BILL_OF_GOODS) Fields[pBillOfGoods].Value; }
			set { Fields[pBillOfGoods].Value = value; }
		}

		public SUPPLIER_CONTRACT_ABR SupplierContractAbr 
		{
			get { return (SUPPLIER_CONTRACT_ABR) Fields[pSupplierContractAbr].Value; }
			set { Fields[pSupplierContractAbr].Value = value; }
		}
		#endregion StepPointers

		#region StepCollections
		/// <summary>
		/// Each child-list getter returns the ChildList object held in Fields, cast to its type, so
		/// changes made through it act on that same object.
		/// </summary>
		public static readonly StepString sicInvoiceItems = new StepString(cInvoiceItems);
		public static readonly StepString sicShippingContainers = new StepString(cShippingContainers);
		public static readonly StepString sicMarkMessages = new StepString(cMarkMessages);
		public static readonly StepString sicRemainss = new StepString(cRemainss);

		public ChildList InvoiceItems 
		{
			get { return (ChildList) Fields[cInvoiceItems]; }
		}

		public ChildList ShippingContainers 
		{
			get { return (ChildList) Fields[cShippingContainers]; }
		}

		public ChildList MarkMessages 
		{
			get { return (ChildList) Fields[cMarkMessages]; }
		}

		public ChildList Remainss 
		{
			get { return (ChildList) Fields[cRemainss]; }
		}
		#endregion StepCollections

		#region StepChoiceLists
		/// <summary>
		/// The VAT choice list is computed in CalculateAttribute, and _VAT names the integer codes
		/// the list uses.
		/// </summary>
		public static readonly StepString sichVAT = new StepString(chVAT);
		public static class _VAT
		{
			public const int _0 = 0;
			public const int _1 = 1;
			public const int _2 = 2;
			public const int _3 = 3;
		}
		#endregion StepChoiceLists

		#region Attributes
		public const string aShippingContainerID = "ShippingContainerID";
		public const string aSSCC = "SSCC";
		public const string aPrice = "Price";
		public const string aVat_Value = "Vat_Value";
		public const string aSerial = "Serial";
		public const string aMarkCheck = "MarkCheck";
		public const string aExpirationDate = "ExpirationDate";
		public const string aLotNumber = "LotNumber";
		public const string aComment = "Comment";
		public const string aError = "Error";
		public const string aRecursive = "Recursive";
		public const string aOrdinalNumber = "OrdinalNumber";
		public const string aDisbanded = "Disbanded";
		public const string aDisbandDocument = "DisbandDocument";
		public const string aProductName = "ProductName";
		public const string aProductCode = "ProductCode";
		public const string pSSCC_Parent = "SSCC_Parent";
		public const string pStorageInvoice = "StorageInvoice";
		public const string pInfoSSCCMarkMessage = "InfoSSCCMarkMessage";
		public const string pSupplierContract = "SupplierContract";
		public const string pBillOfGoods = "BillOfGoods";
		public const string pSupplierContractAbr = "SupplierContractAbr";
		public const string cInvoiceItems = "InvoiceItems";
		public const string cShippingContainers = "ShippingContainers";
		public const string cMarkMessages = "MarkMessages";
		public const string cRemainss = "Remainss";
		public const string chVAT = "VAT";
		public const string ObjectDescription = "Транспортная упаковка";
		public const string _Entity = "STOR.SHIPPING_CONTAINER";
		/// <summary>
		/// EntityName is an alias of _Entity for callers that use that name.
		/// </summary>
		public const string EntityName = _Entity;

		public static SHIPPING_CONTAINER GetInstance(bool isNew = true, Apartment apartment = null)
		{
            // With no apartment the global BaseObject.GetInstance is used, otherwise the given
            // apartment's; isNew defaults to true.
            if (apartment == null)
                return (SHIPPING_CONTAINER) BaseObject.GetInstance(_Entity, isNew);
            else
                return (SHIPPING_CONTAINER) apartment.GetInstance(_Entity, isNew);
		}

		public static SHIPPING_CONTAINER GetInstance(object primaryKey, Apartment apartment = null)
		{
            // Same choice of source, loading the existing container with the given primary key.
            if (apartment == null)
                return (SHIPPING_CONTAINER) BaseObject.GetInstance(_Entity, primaryKey);
            else
                return (SHIPPING_CONTAINER) apartment.GetInstance(_Entity, primaryKey);
		}

		protected override void Initialize()
		{
			// Base setup runs first so these defaults are applied on top of it; of the four flags,
			// only Recursive starts true.
			base.Initialize();
			MarkCheck.Value = false;
			Recursive.Value = true;
			Disbanded.Value = false;
			DisbandDocument.Value = false;
		}

		/// <summary>
		/// Copies a source container onto scNew, which may live in another apartment. SSCC,
		/// Comment, MarkCheck and Serial are copied as they are, while ExpirationDate, LotNumber,
		/// Price and Vat_Value are copied only when the source has a value, so scNew otherwise
		/// keeps its own. Referenced objects are not carried over; each one is fetched again in
		/// scNew.Apartment, so scNew ends up pointing at objects of its own apartment.
		/// </summary>
		public static void FillSSCC(SHIPPING_CONTAINER sscc, SHIPPING_CONTAINER scNew, SHIPPING_CONTAINER ssccParent)
		{
			scNew.SSCC.Value = sscc.SSCC.Value;
			scNew.Comment.Value = sscc.Comment.Value;
			if (! sscc.ExpirationDate.IsNull)
				scNew.ExpirationDate.Value = sscc.ExpirationDate.Value;
			if (! sscc.LotNumber.IsNull)
				scNew.LotNumber.Value = sscc.LotNumber.Value;
			scNew.MarkCheck.Value = sscc.MarkCheck.Value;
			if (! sscc.Price.IsNull)
				scNew.Price.Value = sscc.Price.Value;
			scNew.Serial.Value = sscc.Serial.Value;
			if (! sscc.Vat_Value.IsNull)
				scNew.Vat_Value.Value = sscc.Vat_Value.Value;
			
			// Looked up by BillOfGoodsID. When the source has no bill of goods, scNew's pointer is
			// left as it was, and the same holds for the supplier contract pointers below.
			if (sscc.BillOfGoods != null)
			{
				scNew.BillOfGoods = (PHARM.Entities.BILL_OF_GOODS)scNew.Apartment.GetInstance("PHARM.BILL_OF_GOODS", sscc.BillOfGoods.BillOfGoodsID.Value);
			}
			
			// The parent comes from the ssccParent argument, not from sscc.SSCC_Parent. GetTheSame
			// is given a path on the SSCC attribute and scNew.Apartment to find the matching
			// container there.
			if (ssccParent != null)
			{
				scNew.SSCC_Parent = ssccParent.GetTheSame<SHIPPING_CONTAINER>(new PathsCollection(new Path(siaSSCC)), scNew.Apartment);						
			}

			if (sscc.SupplierContract != null)
			{
				scNew.SupplierContract = (SUPPLIER_CONTRACT)scNew.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT", sscc.SupplierContract.SupplierContractID.Value);									
			}
			
			if (sscc.SupplierContractAbr != null)
			{
				// Unlike the other lookups, this one passes the Abr attribute value as the key,
				// not an ID field.
				scNew.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)scNew.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT_ABR", sscc.SupplierContractAbr.Abr.Value);								
			}
		}

		/// <summary>
		/// Список полей SSCC, значения которых нужны для проверки
		/// </summary>
		public static PathsCollection GetPCForSSCC()
		{
            // Covers the scalar attributes FillSSCC reads, the bill-of-goods and both
            // supplier-contract pointers, the parent's SSCC and DisbandDocument, and this
            // container's own DisbandDocument.
            PathsCollection paths = new PathsCollection();
            paths.Add(new Path(siaComment));
            paths.Add(new Path(siaExpirationDate));
            paths.Add(new Path(siaLotNumber));
            paths.Add(new Path(siaMarkCheck));
            paths.Add(new Path(siaPrice));
            paths.Add(new Path(siaSerial));
            paths.Add(new Path(siaSSCC));
            paths.Add(new Path(siaVat_Value));
			paths.Add(new Path(sipBillOfGoods));
			// Two-step paths pass through the SSCC_Parent pointer to reach attributes of the
			// parent container.
			paths.Add(new Path(sipSSCC_Parent, siaSSCC));
			paths.Add(new Path(sipSSCC_Parent, siaDisbandDocument));
			paths.Add(new Path(sipSupplierContract));
			paths.Add(new Path(sipSupplierContractAbr));
			paths.Add(new Path(siaDisbandDocument)); // нераспаковку узнаем по содержимому документа расформирования
			
			return paths;
		}
		
		protected override void CalculateAttribute(IObjectField of, StepString step)
		{
			// Only the VAT choice list is handled here, and the early return keeps the base
			// calculation from running for it; every other field goes to base.CalculateAttribute.
			if (of.Description.Name == chVAT)
			{
				// A code is derived only when both amounts are present and non-zero. For example,
				// Price 0 or an empty Vat_Value yields null without calling INVOICE_ITEM.GetVat.
				if (!Price.IsNull && !Vat_Value.IsNull && Vat_Value.Value != 0 && Price.Value != 0)
				{
					int vat = INVOICE_ITEM.GetVat(Vat_Value.Value, Price.Value);
					// A result of -1 from GetVat is stored as null, and any other result is stored
					// as the code.
					if (vat == -1)
						of.Value = null;
					else
						of.Value = vat;
				}
				else
				{
					of.Value = null;
				}

				return;
			}
			
			base.CalculateAttribute(of, step);
		}

		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
		{
			// In a style context Disbanded is added to the base set, because GetStyle reads that
			// flag.
			PathsCollection res = base.GetRequiredAttributes(context);

			if (context is StyleContext)
			{
				res.Add(siaDisbanded);
			}

			return res;
		}
		public override string GetStyle(string styleType, string context)
		{
			// Both arguments are ignored: a disbanded container gets the GREEN style and any other
			// gets null.
			if ((bool)Disbanded.Value)
				return "GREEN";
			else
				return null;
		}
		#endregion Attributes
	}
}
