/*
 * Defines the REMAINS entity for stock remainders. It holds name constants for stored, calculated,
 * reference and child fields, typed accessors over the Fields collection, and StepString keys used
 * to build query paths. Instances come from GetInstance, either from the shared store or from a
 * given Apartment, and Initialize gives a new record its defaults. CalculateAttribute derives the
 * calculated fields from the RemainsLinkPackageTypes child list, using FillProductForm to find the
 * start and end package links. Several of these calls sort that child list in place, so its order
 * can change after they run.
 */
using System;
using System.Data;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields; 
using GEst.Expression;
using GEst.Description;
using PHARM.Entities;

namespace STOR.Entities
{
    /// <summary>
    /// Entity class bound to the descriptor name "STOR.REMAINS". Every accessor reads from the
    /// inherited Fields collection, keyed by the string constants declared below.
    /// </summary>
    [Serializable]
	public class REMAINS : STORDataObject
	{
		// #Region("Names")
		#region Names
		// #Field("Идентификатор к записи в таблице Остатки",Schema="Id",Unique=true,PrimaryKey=true)	
		public const string aRemainsID = "RemainsID";
		// #Field("Цена с НДС")	
		public const string aPrice = "Price";
		// #Field("Номер партии")	
		public const string aLotNumber = "LotNumber";
		// #Field("Серия")	
		public const string aSeries = "Series";
		// #Field("Примечание")	
		public const string aComment = "Comment";
		// #Field("Срок годности")	
		public const string aExpirationDate = "ExpirationDate";
		// #Field("Количество")	
		public const string aAmount = "Amount";
		// #Field("Остаток",Calculated=true)		
		public const string aRestOnDay = "RestOnDay";
		// #Field("Остаток (ручное добавление)",Calculated=true)		
		public const string aRestOnDayAd = "RestOnDayAd";
		// #Field("Цена производителя")	
		public const string aProducerPrice = "ProducerPrice";
		// #Field("SGTIN DataMatrix")	
		public const string aGTINSerialNumber = "GTINSerialNumber";
		// #Field("Id преобразования")	
		public const string aConversionId = "ConversionId";
		// #Field("",Calculated=true)		
		public const string aSum = "Sum";
		// #Field("",Calculated=true)		
		public const string acAmount = "cAmount";
		// #Field("Количество в упаковке по умолчанию")	
		public const string aQuantityInPackage = "QuantityInPackage";
		// #Field("Статус SGTIN в мдлп")	
		public const string aSgtinMdlpStatus = "SgtinMdlpStatus";
		// #Field("Признак того что серия проверена на длине для данной накладной")	
		public const string aCheckedKIZ = "CheckedKIZ";
		// #Field("С: Схема НДС по поставке")	
		public const string chVAT = "VAT";
		// #Field("Код причины вывода из оборота в мдлп")	
		public const string chMdlpWithdrawalType = "MdlpWithdrawalType";
		// #Reference("Склад",Storage)	
		public const string pStorage = "Storage";
		// #Reference("Товар",BillOfGoods,ShowMode=ShowModes.Custom,DisplayMembers="{Name},{MedicationForms}",DisplayNamesMemberName=Name,DisplayValuesMemberName=MedicationForms)	 	
		public const string pBillOfGoods = "BillOfGoods";
		// #Reference("Вид оплаты",PaymentType)	
		public const string pPaymentType = "PaymentType";
		// #Reference("Тип упаковки",PackageType)	
		public const string pPackageType = "PackageType";
		// #Reference("Тип упаковки по умолчанию",PackageType)	
		public const string pDefaultPackageType = "DefaultPackageType";
		// #Reference("Контракт с поставщиком (воообще мёртвый выпукляк без форм)",SupplierContract)	
		public const string pSupplierContract = "SupplierContract";
		// #Reference("Дополнительные реквизиты приходной накладной",StorageInvoiceAdd)	
		public const string pStorageInvoiceAdd = "StorageInvoiceAdd";
		// #Reference("Название контракта с поставщиком (активная запись в SUPPLIER_CONTRACT на дату накладной)",SupplierContractAbr)	
		public const string pSupplierContractAbr = "SupplierContractAbr";
		// #Reference("Отгрузочная ёмкость на складе",ShippingContainer)	
		public const string pShippingContainer = "ShippingContainer";
		// #Reference("Упаковка по цене для подсчёта надбавки в строке накладной прихода.",UnitPriceProductForm)	
		public const string pUnitPriceProductForm = "UnitPriceProductForm";
		// #Children("Строки накладной прихода на склад")	
		public const string cInvoiceItems = "InvoiceItems";
		// #Children("Остаток товара по дням")	
		public const string cStorageRestOnDays = "StorageRestOnDays";
		// #Children("")	
		public const string cRemainsLinkPackageTypes = "RemainsLinkPackageTypes";
        /// <summary>
        /// These four names have no matching accessor property. CalculateAttribute computes their
        /// values, and the paths built in GetPathsCollectionForRemains request them.
        /// </summary>
        public const string aPackageCoefficient = "PackageCoefficient";
        public const string aPackageCoefficientType = "PackageCoefficientType";
        /// <summary>
        /// Resolves to the first RemainsLinkPackageTypes child whose WriteOff flag is set, or null
        /// when no child has it.
        /// </summary>
        public const string pcWriteOff = "cWriteOff";
        /// <summary>
        /// Resolves to the first RemainsLinkPackageTypes child whose UnitPrice flag is set, or null
        /// when no child has it.
        /// </summary>
        public const string pcUnitPrice = "cUnitPrice";
		#endregion

		// #Region("ObjectDescription")
		#region ObjectDescription
		// #Entity("Остатки на складе",Alias="STOR.REMAINS")
		public const string ObjectDescription = "Остатки на складе";
		/// <summary>
		/// The following aliases all equal _Entity, so changing _Entity renames the entity
		/// everywhere it is looked up, including in both GetInstance overloads.
		/// </summary>
		public const string _Entity = "STOR.REMAINS";
		public const string sigClassName = _Entity;
		public const string EntityName = _Entity;
		public const string RelativeUri = _Entity;
		#endregion

		/// <summary>
		/// The parameterless constructor fixes the data name to the entity alias, while the
		/// protected overloads let a subclass pass its own name.
		/// </summary>
		public REMAINS() : base("STOR.REMAINS") {	}
		protected REMAINS(string DataName) : base(DataName) {	}

		/// <summary>
		/// Used by the KernelGetObject override below to build an instance tied to a descriptor, an
		/// apartment and a primary key.
		/// </summary>
		protected REMAINS(IObjectDescription od, Apartment apartment, object pkValue)
			: base(od, apartment, pkValue) { }

		/// <summary>
		/// The serialization constructor required by [Serializable]; it passes the stored state to
		/// the base class.
		/// </summary>
		protected REMAINS(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		  : base(info, context) {	}  

		/// <summary>
		/// A factory override, so whenever the base class materialises an object for a key, it gets
		/// a REMAINS and not a plain BaseObject.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue)
		{
			return new REMAINS(od, apartment, pkValue);
		}

		/// <summary>
		/// Creates an empty instance that carries the current DataName, so a subclass built with a
		/// different name keeps it on new copies.
		/// </summary>
		protected override BaseObject KernelGetObject()
		{
			return new REMAINS(DataName);
		}

		#region Attributes
		// #Attribute(siaRemainsID)	
		public GuidField RemainsID
		{
			// Each attribute property returns the field object itself, not its value, so callers
			// read and write through .Value. The cast goes through object because the indexer's
			// static type is not the concrete field type.
			get { return (GuidField)((object)Fields[aRemainsID]); }			
		}
		// #Attribute(siaPrice)			
		public DecimalField Price
		{
			get { return (DecimalField)((object)Fields[aPrice]); }			
		}
		// #Attribute(siaLotNumber)			
		public IntField LotNumber
		{
			get { return (IntField)((object)Fields[aLotNumber]); }			
		}
		// #Attribute(siaSeries)			
		public StringField Series
		{
			get { return (StringField)((object)Fields[aSeries]); }			
		}
		// #Attribute(siaComment)			
		public StringField Comment
		{
			get { return (StringField)((object)Fields[aComment]); }			
		}
		// #Attribute(siaExpirationDate)			
		public DateTimeField ExpirationDate
		{
			get { return (DateTimeField)((object)Fields[aExpirationDate]); }			
		}
		// #Attribute(siaAmount)			
		public DecimalField Amount
		{
			get { return (DecimalField)((object)Fields[aAmount]); }			
		}
		// #Attribute(siaProducerPrice)			
		public DecimalField ProducerPrice
		{
			get { return (DecimalField)((object)Fields[aProducerPrice]); }			
		}
		// #Attribute(siaGTINSerialNumber)			
		public StringField GTINSerialNumber
		{
			get { return (StringField)((object)Fields[aGTINSerialNumber]); }			
		}
		// #Attribute(siaConversionId)			
		public StringField ConversionId
		{
			get { return (StringField)((object)Fields[aConversionId]); }			
		}
		// #Attribute(siaQuantityInPackage)			
		public DecimalField QuantityInPackage
		{
			get { return (DecimalField)((object)Fields[aQuantityInPackage]); }			
		}
		// #Attribute(siaSgtinMdlpStatus)			
		public StringField SgtinMdlpStatus
		{
			get { return (StringField)((object)Fields[aSgtinMdlpStatus]); }			
		}
		// #Attribute(siaCheckedKIZ)			
		public BoolField CheckedKIZ
		{
			get { return (BoolField)((object)Fields[aCheckedKIZ]); }			
		}
		// #Attribute(sichVAT)			
		public ChoiceField VAT
		{
			// A choice field. Its integer values are listed in the _VAT class further down, and
			// Initialize sets it to 0.
			get { return (ChoiceField)((object)Fields[chVAT]); }			
		}
		// #Attribute(sichMdlpWithdrawalType)			
		public ChoiceField MdlpWithdrawalType
		{
			get { return (ChoiceField)((object)Fields[chMdlpWithdrawalType]); }			
		}
		#endregion

		#region References
		// #Reference(sipStorage)			
		public STORAGE Storage
		{
			// Reference properties differ from attribute properties: they unwrap the field's Value
			// into the referenced entity type, and their setter assigns the referenced object
			// directly.
			get { return (STORAGE)Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}
		// #Reference(sipBillOfGoods)			
		public BILL_OF_GOODS BillOfGoods
		{
			get { return (BILL_OF_GOODS)Fields[pBillOfGoods].Value; }
			set { Fields[pBillOfGoods].Value = value; }
		}
		// #Reference(sipPackageType)			
		public PACKAGE_TYPE PackageType
		{
			get { return (PACKAGE_TYPE)Fields[pPackageType].Value; }
			set { Fields[pPackageType].Value = value; }
		}
		// #Reference(sipSupplierContract)			
		public SUPPLIER_CONTRACT SupplierContract
		{
			get { return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; }
			set { Fields[pSupplierContract].Value = value; }
		}
		// #Reference(sipStorageInvoiceAdd)			
		public STORAGE_INVOICE_ADD StorageInvoiceAdd
		{
			get { return (STORAGE_INVOICE_ADD)Fields[pStorageInvoiceAdd].Value; }
			set { Fields[pStorageInvoiceAdd].Value = value; }
		}
		// #Reference(sipSupplierContractAbr)			
		public SUPPLIER_CONTRACT_ABR SupplierContractAbr
		{
			get { return (SUPPLIER_CONTRACT_ABR)Fields[pSupplierContractAbr].Value; }
			set { Fields[pSupplierContractAbr].Value = value; }
		}
		#endregion

		#region Children
		// #Children(sicInvoiceItems)	
		public ChildList InvoiceItems
		{
			// Child collections are returned as ChildList. RemainsLinkPackageTypes is the list
			// that CalculateAttribute and the comparison helpers iterate and sort.
			get { return (ChildList)((object)Fields[cInvoiceItems]); }			
		}
		// #Children(sicStorageRestOnDays)	
		public ChildList StorageRestOnDays
		{
			get { return (ChildList)((object)Fields[cStorageRestOnDays]); }			
		}
		// #Children(sicRemainsLinkPackageTypes)	
		public ChildList RemainsLinkPackageTypes
		{
			get { return (ChildList)((object)Fields[cRemainsLinkPackageTypes]); }			
		}
		#endregion

		#region Consts
		/// <summary>
		/// Integer values of the MdlpWithdrawalType choice field, named only by their numbers.
		/// </summary>
		public static class _MdlpWithdrawalType
		{            
			public const int _1 = 1;            
			public const int _2 = 2;            
			public const int _3 = 3;            
			public const int _4 = 4;            
			public const int _5 = 5;            
			public const int _6 = 6;
		}
		/// <summary>
		/// Integer values of the VAT choice field. Zero is the default that Initialize assigns.
		/// </summary>
		public static class _VAT
		{            
			public const int _0 = 0;            
			public const int _1 = 1;            
			public const int _2 = 2;            
			public const int _3 = 3;
		}
		#endregion

		#region StepStrings
		// #Attribute(siaRemainsID,CName="RemainsID")	
		public static readonly StepString siaRemainsID = new StepString(aRemainsID);
		// #Attribute(siaPrice,CName="Price")	
		public static readonly StepString siaPrice = new StepString(aPrice);
		// #Attribute(siaLotNumber,CName="LotNumber")	
		public static readonly StepString siaLotNumber = new StepString(aLotNumber);
		// #Attribute(siaSeries,CName="Series")	
		public static readonly StepString siaSeries = new StepString(aSeries);
		// #Attribute(siaComment,CName="Comment")	
		public static readonly StepString siaComment = new StepString(aComment);
		// #Attribute(siaExpirationDate,CName="ExpirationDate")	
		public static readonly StepString siaExpirationDate = new StepString(aExpirationDate);
		// #Attribute(siaAmount,CName="Amount")	
		public static readonly StepString siaAmount = new StepString(aAmount);
		// #Attribute(siaRestOnDay,CName="RestOnDay")	
		public static readonly StepString siaRestOnDay = new StepString(aRestOnDay);
		// #Attribute(siaRestOnDayAd,CName="RestOnDayAd")	
		public static readonly StepString siaRestOnDayAd = new StepString(aRestOnDayAd);
		// #Attribute(siaProducerPrice,CName="ProducerPrice")	
		public static readonly StepString siaProducerPrice = new StepString(aProducerPrice);
		// #Attribute(siaGTINSerialNumber,CName="GTINSerialNumber")	
		public static readonly StepString siaGTINSerialNumber = new StepString(aGTINSerialNumber);
		// #Attribute(siaConversionId,CName="ConversionId")	
		public static readonly StepString siaConversionId = new StepString(aConversionId);
		// #Attribute(siaSum,CName="Sum")	
		public static readonly StepString siaSum = new StepString(aSum);
		// #Attribute(siacAmount,Calculated=true,CName="cAmount")	
		public static readonly StepString siacAmount = new StepString(acAmount);
		// #Attribute(siaQuantityInPackage,CName="QuantityInPackage")	
		public static readonly StepString siaQuantityInPackage = new StepString(aQuantityInPackage);
		// #Attribute(siaSgtinMdlpStatus,CName="SgtinMdlpStatus")	
		public static readonly StepString siaSgtinMdlpStatus = new StepString(aSgtinMdlpStatus);
		// #Attribute(siaCheckedKIZ,CName="CheckedKIZ")	
		public static readonly StepString siaCheckedKIZ = new StepString(aCheckedKIZ);
		// #Attribute(sichVAT,CName="VAT")	
		public static readonly StepString sichVAT = new StepString(chVAT);
		// #Attribute(sichMdlpWithdrawalType,CName="MdlpWithdrawalType")	
		public static readonly StepString sichMdlpWithdrawalType = new StepString(chMdlpWithdrawalType);
		// #Reference(sipStorage)	
		public static readonly StepString sipStorage = new StepString(pStorage);
		// #Reference(sipBillOfGoods)	
		public static readonly StepString sipBillOfGoods = new StepString(pBillOfGoods);
		// #Reference(sipPaymentType)	
		public static readonly StepString sipPaymentType = new StepString(pPaymentType);
		// #Reference(sipPackageType)	
		public static readonly StepString sipPackageType = new StepString(pPackageType);
		// #Reference(sipDefaultPackageType)	
		public static readonly StepString sipDefaultPackageType = new StepString(pDefaultPackageType);
		// #Reference(sipSupplierContract)	
		public static readonly StepString sipSupplierContract = new StepString(pSupplierContract);
		// #Reference(sipStorageInvoiceAdd)	
		public static readonly StepString sipStorageInvoiceAdd = new StepString(pStorageInvoiceAdd);
		// #Reference(sipSupplierContractAbr)	
		public static readonly StepString sipSupplierContractAbr = new StepString(pSupplierContractAbr);
		// #Reference(sipShippingContainer)	
		public static readonly StepString sipShippingContainer = new StepString(pShippingContainer);
		// #Reference(sipUnitPriceProductForm)	
		public static readonly StepString sipUnitPriceProductForm = new StepString(pUnitPriceProductForm);
		// #Children(sicInvoiceItems)	
		public static readonly StepString sicInvoiceItems = new StepString(cInvoiceItems);
		// #Children(sicStorageRestOnDays)	
		public static readonly StepString sicStorageRestOnDays = new StepString(cStorageRestOnDays);
		// #Children(sicRemainsLinkPackageTypes)	
		public static readonly StepString sicRemainsLinkPackageTypes = new StepString(cRemainsLinkPackageTypes);
        /// <summary>
        /// Step strings for the calculated names declared at the end of the Names region.
        /// GetPathsCollectionForRemains uses them to request those values.
        /// </summary>
        public static readonly StepString siaPackageCoefficient = new StepString(aPackageCoefficient);
        public static readonly StepString siaPackageCoefficientType = new StepString(aPackageCoefficientType);
        public static readonly StepString sipcWriteOff = new StepString(pcWriteOff);
        public static readonly StepString sipcUnitPrice = new StepString(pcUnitPrice);
        #endregion

        /// <summary>
        /// With no apartment, the object comes from the base static lookup; otherwise it comes from
        /// the given apartment. A bool argument binds to this overload, so a boolean primary key
        /// would need an explicit object cast to reach the overload below.
        /// </summary>
        public static REMAINS GetInstance(bool isNew = true, Apartment apartment = null)
		{
			if (apartment == null)
			{
				return (REMAINS)GetInstance(_Entity, isNew);
			}
			else
			{
				return (REMAINS)apartment.GetInstance(_Entity, isNew);
			}
		}

		/// <summary>
		/// Loads an existing remainder by primary key, using the same rule as above for choosing
		/// between the default lookup and the given apartment.
		/// </summary>
		public static REMAINS GetInstance(object primaryKey, Apartment apartment = null)
		{
			if(apartment == null)
			{
				return (REMAINS)GetInstance(_Entity, primaryKey);
			}
			else
			{
				return (REMAINS)apartment.GetInstance(_Entity, primaryKey);
			}
		}

		/// <summary>
		/// Base initialization runs first, so these defaults override whatever the base sets. After
		/// this, string fields start empty instead of null, and QuantityInPackage starts at one
		/// unit per package.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
                        
            VAT.Value = 0;   
            Comment.Value = string.Empty;
            GTINSerialNumber.Value = string.Empty ;
            ConversionId.Value = string.Empty;
            QuantityInPackage.Value = 1;
            CheckedKIZ.Value = false;
		}

        /// <summary>
        /// Handles the calculated names by matching the attribute name of the requested field. Any
        /// name not listed here falls through to the base implementation, which covers other
        /// calculated fields such as RestOnDay.
        /// </summary>
        protected override void CalculateAttribute(IObjectField of, GEst.Expression.StepString step)
        {
            // The switch matches on the attribute's declared name, so these cases only fire for
            // descriptor attributes whose names equal the constants above.
            var attributeName = ((IAttribute)of.Description).Name;
            switch (attributeName)
            {
                case pcWriteOff:
                    {
                        REMAINS_LINK_PACKAGE_TYPE linkWriteOff = null;
                        // The first matching child in the list's current order wins. Because other
                        // cases sort this list in place, the result depends on whatever order the
                        // last sort left behind.
                        foreach (REMAINS_LINK_PACKAGE_TYPE prodForm in RemainsLinkPackageTypes)
                        {
                            if (prodForm.WriteOff.Value)
                            {
                                linkWriteOff = prodForm;
                                break;
                            }
                        }
                        of.Value = linkWriteOff;
                        break;
                    }
                case pcUnitPrice:
                    {
                        REMAINS_LINK_PACKAGE_TYPE linkPrice = null;
                        foreach (REMAINS_LINK_PACKAGE_TYPE prodForm in RemainsLinkPackageTypes)
                        {
                            if (prodForm.UnitPrice.Value)
                            {
                                linkPrice = prodForm;
                                break;
                            }
                        }
                        of.Value = linkPrice;
                        break;
                    }
                // Product of the child Amount values between two package types. The two types are
                // given as Guid step parameters: the start type and an optional end type.
                case aPackageCoefficient:
                    {
                        Guid startGuid = Guid.Empty;
                        Guid endGuid = Guid.Empty;
                        // With no parameters, both Guids stay empty and the result falls through
                        // to 1. Parameter 0 is the start type and parameter 1 the end type.
                        if (step.ParametersCount > 0)
                        {
                            // A parameter may evaluate to a field or to a raw value. A null field
                            // leaves the Guid empty, a non-Guid field throws ArgumentException,
                            // and a raw non-Guid value fails its cast with InvalidCastException.
                            object ob = step.GetParameter(0).Evaluate(this, null);
                            if (ob != null)
                            {
                                if (ob is IObjectField)
                                {
                                    if (!((IObjectField)ob).IsNull)
                                    {

                                        if (!(((IObjectField)ob) is GuidField))
                                            throw new ArgumentException("Параметром должен быть Guid");

                                        startGuid = ((GuidField)ob).Value;
                                    }
                                }
                                else
                                    startGuid = (Guid)ob;
                            }
                            ob = step.GetParameter(1).Evaluate(this, null);
                            if (ob != null)
                            {
                                if (ob is IObjectField)
                                {
                                    if (!((IObjectField)ob).IsNull)
                                    {

                                        if (!(((IObjectField)ob) is GuidField))
                                            throw new ArgumentException("Параметром должен быть Guid");

                                        endGuid = ((GuidField)ob).Value;
                                    }
                                }
                                else
                                    endGuid = (Guid)ob;
                            }
                        }
                        // The coefficient defaults to 1. It stays 1 when the start is empty, when
                        // either link is not found, or when both links have the same ordinal.
                        Decimal a = 1;
                        REMAINS_LINK_PACKAGE_TYPE pfStart = null;
                        REMAINS_LINK_PACKAGE_TYPE pfEnd = null;

                        if (startGuid != Guid.Empty)
                        {
                            // An empty end Guid makes FillProductForm use the link flagged
                            // WriteOff as the end.
                            FillProductForm(startGuid, endGuid, ref pfStart, ref pfEnd);
                            if (pfStart != null && pfEnd != null)
                            {
                                if (pfStart.OrdinalNumber.Value > pfEnd.OrdinalNumber.Value)
                                {
                                    // This sorts the shared child list in place. The loop then
                                    // multiplies Amount for links whose ordinal is not above the
                                    // start's, and stops on reaching pfEnd, so pfEnd's own Amount
                                    // is never included. The links covered depend on the order the
                                    // sort flag produces.
                                    RemainsLinkPackageTypes.Sort(new PathsList(new Path(REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber)), new bool[] { true });
                                    foreach (REMAINS_LINK_PACKAGE_TYPE prodForm in RemainsLinkPackageTypes)
                                    {
                                        if (prodForm.OrdinalNumber.Value <= pfStart.OrdinalNumber.Value)
                                        {
                                            if (BaseObject.Equals(prodForm, pfEnd))
                                                break;
                                            a *= prodForm.Amount.Value;
                                        }
                                    }
                                }
                                else if (pfStart.OrdinalNumber.Value < pfEnd.OrdinalNumber.Value)
                                {
                                    // Also sorts in place. Amount is multiplied only for ordinals
                                    // strictly above the start's and up to the end's, so the start
                                    // excludes its own Amount and the end includes its own. For
                                    // example, ordinals 1, 2 and 3 with amounts 1, 10 and 5, start
                                    // at 1 and end at 3, give b = 10 × 5 = 50 when visited in
                                    // ascending order.
                                    RemainsLinkPackageTypes.Sort(new PathsList(new Path(REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber)), new bool[] { false });
                                    Decimal b = 1;
                                    foreach (REMAINS_LINK_PACKAGE_TYPE prodForm in RemainsLinkPackageTypes)
                                    {
                                        if (pfStart.OrdinalNumber.Value < prodForm.OrdinalNumber.Value && prodForm.OrdinalNumber.Value <= pfEnd.OrdinalNumber.Value)
                                        {
                                            b *= prodForm.Amount.Value;
                                        }

                                        // The end check comes after the multiply, so pfEnd's
                                        // Amount is counted before the loop stops.
                                        if (BaseObject.Equals(prodForm, pfEnd))
                                            break;

                                    }
                                    a = b;
                                }
                            }

                        }
                        of.Value = a;
                        break;
                    }
                // Direction flag between the same two package types, parsed the same way as
                // PackageCoefficient but without sorting the list.
                case aPackageCoefficientType:
                    {
                        {
                            Guid startGuid = Guid.Empty;
                            Guid endGuid = Guid.Empty;
                            if (step.ParametersCount > 0)
                            {
                                object ob = step.GetParameter(0).Evaluate(this, null);
                                if (ob != null)
                                {
                                    if (ob is IObjectField)
                                    {
                                        if (!((IObjectField)ob).IsNull)
                                        {

                                            if (!(((IObjectField)ob) is GuidField))
                                                throw new ArgumentException("Параметром должен быть Guid");

                                            startGuid = ((GuidField)ob).Value;
                                        }
                                    }
                                    else
                                        startGuid = (Guid)ob;
                                }
                                ob = step.GetParameter(1).Evaluate(this, null);
                                if (ob != null)
                                {
                                    if (ob is IObjectField)
                                    {
                                        if (!((IObjectField)ob).IsNull)
                                        {

                                            if (!(((IObjectField)ob) is GuidField))
                                                throw new ArgumentException("Параметром должен быть Guid");

                                            endGuid = ((GuidField)ob).Value;
                                        }
                                    }
                                    else
                                        endGuid = (Guid)ob;
                                }
                            }
                            // Defaults to true. It stays true when the start is empty, when a link
                            // is missing, or when the ordinals are equal, and becomes true or
                            // false only after comparing the start and end ordinals.
                            Boolean a = true;
                            REMAINS_LINK_PACKAGE_TYPE pfStart = null;
                            REMAINS_LINK_PACKAGE_TYPE pfEnd = null;

                            if (startGuid != Guid.Empty)
                            {
                                FillProductForm(startGuid, endGuid, ref pfStart, ref pfEnd);
                            }
                            if (pfStart != null && pfEnd != null)
                            {
                                if (pfStart.OrdinalNumber.Value > pfEnd.OrdinalNumber.Value)
                                {
                                    a = true;
                                }
                                else if (pfStart.OrdinalNumber.Value < pfEnd.OrdinalNumber.Value)
                                {
                                    // False only when the start link's ordinal is strictly below
                                    // the end link's. This is the same case in which
                                    // PackageCoefficient multiplies upward from the start.
                                    a = false;
                                }
                            }
                            of.Value = a;
                            break;
                        }
                    }
                default:
                    base.CalculateAttribute(of, step);
                    break;
            }
        }

        /// <summary>
        /// Builds the command set inherited from the base class, then removes two entries by their
        /// display names, so this entity offers fewer commands than its base.
        /// </summary>
        public override void DefineCommands(GEst.Common.CommandCollection collection, BaseObject bo, string context, GEst.CommandsRequestType requestType)
		{
			base.DefineCommands(collection, bo, context, requestType);
			// Удаляем ненужные команды
			collection.RemoveByName("Новый");
			collection.RemoveByName("Удалить");
		}

        /// <summary>
        /// Under a style context, ExpirationDate is added to the attributes requested for the
        /// object, because GetStyle compares that value.
        /// </summary>
        public override PathsCollection GetRequiredAttributes(GEst.RequiredAttributeContext context)
        {
            PathsCollection res = base.GetRequiredAttributes(context);
            if (context is GEst.StyleContext)
            {
                res.Add(new Path(siaExpirationDate));
            }
            return res;
        }

        /// <summary>
        /// Only the COLOR_TYPE style is handled. Any other style type, or an expiry more than 90
        /// days ahead, returns null.
        /// </summary>
        public override string GetStyle(string styleType, string context)
        {
            switch(styleType)
            {
                case "COLOR_TYPE":
                    {
                        // The comparison uses LocalConfiguration's current time plus 90 days, and
                        // past expiry dates also match. For example, an expiry 30 days ahead
                        // returns "RED", while one 120 days ahead returns null.
                        if (ExpirationDate.Value <= LocalConfiguration.GetDateTime().AddDays(90))
                            return "RED";
                        break;
                    }                
            }
            return null;
        }

        /// <summary>
        /// Scans the child links for the link whose package type has the start Guid, and for the
        /// end link. Before both are found, a later match overwrites an earlier one; the scan stops
        /// once both are set. Either output stays null if nothing matches.
        /// </summary>
        private void FillProductForm(Guid start, Guid end, ref REMAINS_LINK_PACKAGE_TYPE pfStart, ref REMAINS_LINK_PACKAGE_TYPE pfEnd)
        {
            foreach (REMAINS_LINK_PACKAGE_TYPE prodForm in RemainsLinkPackageTypes)
            {
                if (object.Equals(prodForm.PackageType.PackageTypeID.Value, start))
                {
                    pfStart = prodForm;
                }
                // With no end Guid, the end becomes a link flagged WriteOff. If no link is
                // flagged, pfEnd stays null and the coefficient stays 1.
                if (end != Guid.Empty)
                {
                    if (object.Equals(prodForm.PackageType.PackageTypeID.Value, end))
                    {
                        pfEnd = prodForm;
                    }
                }
                else if (prodForm.WriteOff.Value)
                {
                    pfEnd = prodForm;
                }
                if (pfStart != null && pfEnd != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// True when the remainder's package links match the goods' product forms position by
        /// position. A count mismatch returns false before anything is sorted, and two empty lists
        /// return true.
        /// </summary>
        public static Boolean EqualsProduct(REMAINS rem, BILL_OF_GOODS bg)
        {
            Boolean res = true;

            if (rem.RemainsLinkPackageTypes.Count != bg.ProductForms.Count) { return false; }

            // Both lists are sorted by ordinal in place, so the pairwise comparison lines up
            // entries by ordinal. This reorders the child lists that the two objects own.
            rem.RemainsLinkPackageTypes.Sort(new PathsList(new Path(REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber)));
            bg.ProductForms.Sort(new PathsList(new Path(PRODUCT_FORM.siaOrdinalNumber)));

            for (Int32 i = 0; i < rem.RemainsLinkPackageTypes.Count; i++)
            {
                REMAINS_LINK_PACKAGE_TYPE rlpt = (REMAINS_LINK_PACKAGE_TYPE)rem.RemainsLinkPackageTypes[i];
                PRODUCT_FORM pf = (PRODUCT_FORM)bg.ProductForms[i];
                if (!EqualsPackageType(rlpt, pf))
                {
                    res = false;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Compares package type ID, ordinal, Amount, UnitPrice flag and WriteOff flag, stopping at
        /// the first difference. No other link fields are compared.
        /// </summary>
        public static Boolean EqualsPackageType(REMAINS_LINK_PACKAGE_TYPE rem, PRODUCT_FORM prodForm)
        {
            Boolean res = true;
            if (rem.PackageType.PackageTypeID.Value != prodForm.PackageType.PackageTypeID.Value)
            {
                return false;
            }
            if (rem.OrdinalNumber.Value != prodForm.OrdinalNumber.Value)
            {
                return false;
            }
            if (rem.Amount.Value != prodForm.Amount.Value)
            {
                return false;
            }
            if (rem.UnitPrice.Value != prodForm.UnitPrice.Value)
            {
                return false;
            }
            if (rem.WriteOff.Value != prodForm.WriteOff.Value)
            {
                return false;
            }
            return res;
        }

        /// <summary>
        /// Works like EqualsProduct, but compares the package links of two remainders. It also
        /// sorts both lists in place and returns false early when the counts differ.
        /// </summary>
        public static Boolean EqualsProductByRemains(REMAINS rem, REMAINS bg)
        {
            Boolean res = true;

            if (rem.RemainsLinkPackageTypes.Count != bg.RemainsLinkPackageTypes.Count) { return false; }

            rem.RemainsLinkPackageTypes.Sort(new PathsList(new Path(REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber)));
           bg.RemainsLinkPackageTypes.Sort(new PathsList(new Path(REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber)));

            for (Int32 i = 0; i < rem.RemainsLinkPackageTypes.Count; i++)
            {
                REMAINS_LINK_PACKAGE_TYPE rlpt = (REMAINS_LINK_PACKAGE_TYPE)rem.RemainsLinkPackageTypes[i];
                REMAINS_LINK_PACKAGE_TYPE rlpt2 = (REMAINS_LINK_PACKAGE_TYPE)bg.RemainsLinkPackageTypes[i];
                if (!EqualsPackageTypeByRemains(rlpt, rlpt2))
                {
                    res = false;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Uses the same five field checks as EqualsPackageType, applied to two remainder links.
        /// </summary>
        public static Boolean EqualsPackageTypeByRemains(REMAINS_LINK_PACKAGE_TYPE rem, REMAINS_LINK_PACKAGE_TYPE prodForm)
        {
            Boolean res = true;
            if (rem.PackageType.PackageTypeID.Value != prodForm.PackageType.PackageTypeID.Value)
            {
                return false;
            }
            if (rem.OrdinalNumber.Value != prodForm.OrdinalNumber.Value)
            {
                return false;
            }
            if (rem.Amount.Value != prodForm.Amount.Value)
            {
                return false;
            }
            if (rem.UnitPrice.Value != prodForm.UnitPrice.Value)
            {
                return false;
            }
            if (rem.WriteOff.Value != prodForm.WriteOff.Value)
            {
                return false;
            }
            return res;
        }

        /// <summary>
        /// Builds the set of paths loaded for a remainder, including paths through referenced and
        /// child objects. When no date is passed, it uses the current local date with the time part
        /// removed.
        /// </summary>
        public static PathsCollection GetPathsCollectionForRemains(DateTime? date = null)
        {
            if (!date.HasValue)
                date = LocalConfiguration.GetDateTime().Date;
            PathsCollection paths = new PathsCollection();
            paths.Add(new Path(sipBillOfGoods, BaseObject.SSDisplayName));
            paths.Add(new Path(sipBillOfGoods, BILL_OF_GOODS.sipMedicationForms));
            paths.Add(new Path(siaSeries));
            paths.Add(new Path(siaLotNumber));
            paths.Add(new Path(siaComment));
            paths.Add(new Path(siaExpirationDate));
            paths.Add(new Path(siaGTINSerialNumber));
            paths.Add(new Path(siaPrice));
            paths.Add(new Path(sipSupplierContract, SUPPLIER_CONTRACT.siaEndDate));
            paths.Add(new Path(sipSupplierContract, SUPPLIER_CONTRACT.siaDate));
            paths.Add(new Path(sipSupplierContract, SUPPLIER_CONTRACT.siaNumber));
            paths.Add(new Path(sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode));
            paths.Add(new Path(sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaName));
            paths.Add(new Path(sipStorageInvoiceAdd, STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage));
            paths.Add(new Path(sichVAT));
            paths.Add(new Path(siaConversionId));
            paths.Add(new Path(siaQuantityInPackage));
            paths.Add(new Path(siaAmount));
            paths.Add(new Path(sipStorage));
            paths.Add(new Path(siaProducerPrice));
            paths.Add(new Path(sipPackageType));
            paths.Add(new Path(sicStorageRestOnDays));
            paths.Add(new Path(sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
            paths.Add(new Path(sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
            // Both calculated paths are built without step parameters, so CalculateAttribute sees
            // empty Guids here and returns a coefficient of 1 and a type of true.
            paths.Add(new Path(siaPackageCoefficientType));
            paths.Add(new Path(siaPackageCoefficient));
            paths.Add(new Path(sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaAmount));
            paths.Add(new Path(sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber));
            paths.Add(new Path(sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaWriteOff));
            paths.Add(new Path(sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaUnitPrice));
            paths.Add(new Path(sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
            // The date is wrapped as a constant operand and attached as the parameter of the
            // RestOnDay step, so the requested rest value is tied to that day.
            LexemList ll = new LexemList();
            ll.Add(new ConstOperand(date));
            paths.Add(new Path(new StepString(aRestOnDay, ll)));
            return paths;
        }
    }
}
