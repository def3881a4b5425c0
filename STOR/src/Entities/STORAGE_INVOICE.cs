/*
 * Defines the STOR invoice data entity together with static helpers for marking codes and for
 * finding related MARK_MESSAGE records. Instances expose typed accessors that cast entries of the
 * Fields collection. Initialize sets defaults, InternalValidate checks the date and GetStyle picks
 * colours, while GetRequiredAttributes names the attributes that validation and styling read.
 * GetParametrs splits a scanned or typed code into parts through GetData, and GetValidBarCode
 * rebuilds a code with group separators. FillCriteriaForSI fetches an invoice's data and turns it
 * into query criteria chosen by a schema number.
 */
using GEst;
using GEst.Common;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Description;
using GEst.Expression;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using VCLib.Entities;
using VCLib.SDProcessing;
using Common = GEst.Common;

namespace STOR.Entities {
	/// <summary>
	/// Base invoice type. The code below tests this against INVOICE_WRITE_OFF_BETWEEN_STORAGE,
	/// STORAGE_INVOICE_ADD and INVOICE_OF_DESTRUCTION, so template names and colouring depend on
	/// the concrete runtime subtype.
	/// </summary>
	[Serializable]
	public class STORAGE_INVOICE : STORDataObject {    
			#region GENERATED CODE    
		/// <summary>
		/// The protected constructors pass straight to STORDataObject. The string form names the
		/// entity, the second binds a description, an apartment and a primary key, and the third
		/// restores a serialized instance.
		/// </summary>
		protected STORAGE_INVOICE(string DataName) : base(DataName) { }   
		protected STORAGE_INVOICE(IObjectDescription od, Apartment apartment, object pkValue) 
			: base(od, apartment, pkValue) { }  
		protected STORAGE_INVOICE(SerializationInfo info, StreamingContext context) 
			: base(info, context) { }  
		/// <summary>
		/// Factory hooks that create an object of this exact type; a subtype that does not override
		/// them gets plain STORAGE_INVOICE objects from them.
		/// </summary>
		protected override BaseObject KernelGetObject(IObjectDescription od, Apartment apartment, object pkValue) {
			return new STORAGE_INVOICE(od, apartment, pkValue);   
		}
		protected override BaseObject KernelGetObject() {
			return new STORAGE_INVOICE(DataName);   
		}
		/// <summary>
		/// Each attribute has a const name used as the key into Fields and a StepString built from
		/// the same name for paths. The typed property casts the field entry, so the name and the
		/// field type must agree or the cast throws.
		/// </summary>
		public const string aInvoiceID = "InvoiceID";
		public static readonly StepString siaInvoiceID = new StepString("InvoiceID");
		new public GuidField InvoiceID { 
			get { return (GuidField)Fields[aInvoiceID]; }
		}

		public const string aNumber = "Number";
		public static readonly StepString siaNumber = new StepString("Number");
		new public StringField Number { 
			get { return (StringField)Fields[aNumber]; }
		}

		public const string aDate = "Date";
		public static readonly StepString siaDate = new StepString("Date");
		new public DateTimeField Date { 
			get { return (DateTimeField)Fields[aDate]; }
		}

		public const string aCreateDate = "CreateDate";
		public static readonly StepString siaCreateDate = new StepString("CreateDate");
		new public DateTimeField CreateDate { 
			get { return (DateTimeField)Fields[aCreateDate]; }
		}

		public const string aHoldingDate = "HoldingDate";
		public static readonly StepString siaHoldingDate = new StepString("HoldingDate");
		new public DateTimeField HoldingDate { 
			get { return (DateTimeField)Fields[aHoldingDate]; }
		}

		/// <summary>
		/// TotalAmount and TotalSum have only a name and a step, with no typed property, so they
		/// are reached through paths or GetAttribute.
		/// </summary>
		public const string aTotalAmount = "TotalAmount";
		public static readonly StepString siaTotalAmount = new StepString("TotalAmount");

		public const string aTotalSum = "TotalSum";
		public static readonly StepString siaTotalSum = new StepString("TotalSum");

		public const string aComment = "Comment";
		public static readonly StepString siaComment = new StepString("Comment");
		new public StringField Comment { 
			get { return (StringField)Fields[aComment]; }
		}

		public const string aLoaded = "Loaded";
		public static readonly StepString siaLoaded = new StepString("Loaded");
		new public BoolField Loaded { 
			get { return (BoolField)Fields[aLoaded]; }
		}

		public const string aShipmentDate = "ShipmentDate";
		public static readonly StepString siaShipmentDate = new StepString("ShipmentDate");
		new public DateTimeField ShipmentDate { 
			get { return (DateTimeField)Fields[aShipmentDate]; }
		}

		public const string aShipmentDocumentNumber = "ShipmentDocumentNumber";
		public static readonly StepString siaShipmentDocumentNumber = new StepString("ShipmentDocumentNumber");
		new public StringField ShipmentDocumentNumber { 
			get { return (StringField)Fields[aShipmentDocumentNumber]; }
		}

		/// <summary>
		/// Mark is likewise read only through its step: GetStyle fetches it with
		/// GetAttribute(siaMark) and casts the result to bool.
		/// </summary>
		public const string aMark = "Mark";
		public static readonly StepString siaMark = new StepString("Mark");

		public const string aTotalSellingSum = "TotalSellingSum";
		public static readonly StepString siaTotalSellingSum = new StepString("TotalSellingSum");

		/// <summary>
		/// State holds one of the _State codes. Initialize sets it to 0, and GetStyle paints
		/// invoices in that state red.
		/// </summary>
		public const string chState = "State";
		public static readonly StepString sichState = new StepString("State");
		new public ChoiceField State { 
			get { return (ChoiceField)Fields[chState]; }
		}
/// <remarks>Possible constant values for <see cref="STORAGE_INVOICE.sichState"/>: </remarks>
		new public static class _State {
			/// <summary>
			/// These are the raw codes of State; State_ below gives them names.
			/// </summary>
			public const int _0 = 0;
			public const int _1 = 1;
		}
		/// <summary>
		/// Named values of State, compared with State.Value as they are: New is not posted yet,
		/// Approved is posted.
		/// </summary>
		public static class State_ {
			public const int New = _State._0;
			public const int Approved = _State._1;
		}
		/// <summary>
		/// The VAT rates of the invoice's lines and SGTIN rows, by their codes in ELEMENT._VAT.
		/// </summary>
		public enum VatValue {
			V0 = ELEMENT._VAT._0,
			V10 = ELEMENT._VAT._1,
			V18 = ELEMENT._VAT._2,
			V20 = ELEMENT._VAT._3,
		}
		/// <summary>
		/// MdlpPaymentType is a choice field whose allowed codes are listed in _MdlpPaymentType.
		/// </summary>
		public const string chMdlpPaymentType = "MdlpPaymentType";
		public static readonly StepString sichMdlpPaymentType = new StepString("MdlpPaymentType");
		new public ChoiceField MdlpPaymentType { 
			get { return (ChoiceField)Fields[chMdlpPaymentType]; }
		}
/// <remarks>Possible constant values for <see cref="STORAGE_INVOICE.sichMdlpPaymentType"/>: </remarks>
		new public static class _MdlpPaymentType {
			public const int _1 = 1;
			public const int _2 = 2;
			public const int _3 = 3;
			public const int _4 = 4;
			public const int _5 = 5;
		}
		/// <summary>
		/// Reference attributes read and write the referenced object through Fields[name].Value.
		/// The getter's cast throws if the stored object has a different type.
		/// </summary>
		public const string pStorage = "Storage";
		public static readonly StepString sipStorage = new StepString("Storage");
		new public STORAGE Storage {
			get { return (STORAGE)Fields[pStorage].Value; }
			set { Fields[pStorage].Value = value; }
		}

		public const string pCreator = "Creator";
		public static readonly StepString sipCreator = new StepString("Creator");
		new public BASE_USERS Creator {
			get { return (BASE_USERS)Fields[pCreator].Value; }
			set { Fields[pCreator].Value = value; }
		}

		public const string pHoldingUser = "HoldingUser";
		public static readonly StepString sipHoldingUser = new StepString("HoldingUser");
		new public BASE_USERS HoldingUser {
			get { return (BASE_USERS)Fields[pHoldingUser].Value; }
			set { Fields[pHoldingUser].Value = value; }
		}

		public const string pResponsiblePerson = "ResponsiblePerson";
		public static readonly StepString sipResponsiblePerson = new StepString("ResponsiblePerson");
		new public POST ResponsiblePerson {
			get { return (POST)Fields[pResponsiblePerson].Value; }
			set { Fields[pResponsiblePerson].Value = value; }
		}

		public const string pPaymentType = "PaymentType";
		public static readonly StepString sipPaymentType = new StepString("PaymentType");
		new public PAYMENT_TYPE PaymentType {
			get { return (PAYMENT_TYPE)Fields[pPaymentType].Value; }
			set { Fields[pPaymentType].Value = value; }
		}

		public const string pInventoryDocument = "InventoryDocument";
		public static readonly StepString sipInventoryDocument = new StepString("InventoryDocument");
		new public INVENTORY_DOCUMENT InventoryDocument {
			get { return (INVENTORY_DOCUMENT)Fields[pInventoryDocument].Value; }
			set { Fields[pInventoryDocument].Value = value; }
		}

		public const string pSupplierContract = "SupplierContract";
		public static readonly StepString sipSupplierContract = new StepString("SupplierContract");
		new public SUPPLIER_CONTRACT SupplierContract {
			get { return (SUPPLIER_CONTRACT)Fields[pSupplierContract].Value; }
			set { Fields[pSupplierContract].Value = value; }
		}

		public const string pMarkSchemes = "MarkSchemes";
		public static readonly StepString sipMarkSchemes = new StepString("MarkSchemes");
		new public MARK_SCHEMES MarkSchemes {
			get { return (MARK_SCHEMES)Fields[pMarkSchemes].Value; }
			set { Fields[pMarkSchemes].Value = value; }
		}

		/// <summary>
		/// These message references have a name and a step only, with no typed accessor here.
		/// </summary>
		public const string pOutMarkMessage = "OutMarkMessage";
		public static readonly StepString sipOutMarkMessage = new StepString("OutMarkMessage");

		public const string pIncMarkMessage = "IncMarkMessage";
		public static readonly StepString sipIncMarkMessage = new StepString("IncMarkMessage");

		public const string pRegistratorMessage = "RegistratorMessage";
		public static readonly StepString sipRegistratorMessage = new StepString("RegistratorMessage");

		public const string pUnpackSSCCMarkMessage = "UnpackSSCCMarkMessage";
		public static readonly StepString sipUnpackSSCCMarkMessage = new StepString("UnpackSSCCMarkMessage");

		public const string pStorageApplication = "StorageApplication";
		public static readonly StepString sipStorageApplication = new StepString("StorageApplication");
		new public STORAGE_APPLICATION StorageApplication {
			get { return (STORAGE_APPLICATION)Fields[pStorageApplication].Value; }
			set { Fields[pStorageApplication].Value = value; }
		}

		/// <summary>
		/// Payment uses the same Value-based accessor as the references above, although its
		/// constant carries the l prefix.
		/// </summary>
		public const string lPayment = "Payment";
		public static readonly StepString silPayment = new StepString("Payment");
		new public PAYMENT Payment {
			get { return (PAYMENT)Fields[lPayment].Value; }
			set { Fields[lPayment].Value = value; }
		}

		/// <summary>
		/// Child collections are exposed as the ChildList field itself, not as its Value.
		/// </summary>
		public const string cInvoiceItems = "InvoiceItems";
		public static readonly StepString sicInvoiceItems = new StepString("InvoiceItems");
		new public ChildList InvoiceItems { 
			get { return (ChildList)Fields[cInvoiceItems]; }
		}

		public const string cDefectStorageInvoices = "DefectStorageInvoices";
		public static readonly StepString sicDefectStorageInvoices = new StepString("DefectStorageInvoices");
		new public ChildList DefectStorageInvoices { 
			get { return (ChildList)Fields[cDefectStorageInvoices]; }
		}

		public const string cMarkMessages = "MarkMessages";
		public static readonly StepString sicMarkMessages = new StepString("MarkMessages");
		new public ChildList MarkMessages { 
			get { return (ChildList)Fields[cMarkMessages]; }
		}

		public const string cGroupedInvoiceItems = "GroupedInvoiceItems";
		public static readonly StepString sicGroupedInvoiceItems = new StepString("GroupedInvoiceItems");
		new public ChildList GroupedInvoiceItems { 
			get { return (ChildList)Fields[cGroupedInvoiceItems]; }
		}

		public const string cShippingContainers = "ShippingContainers";
		public static readonly StepString sicShippingContainers = new StepString("ShippingContainers");
		new public ChildList ShippingContainers { 
			get { return (ChildList)Fields[cShippingContainers]; }
		}

		public const string cSgtinss = "Sgtinss";
		public static readonly StepString sicSgtinss = new StepString("Sgtinss");
		new public ChildList Sgtinss { 
			get { return (ChildList)Fields[cSgtinss]; }
		}

		public const string cRegistratorMessages = "RegistratorMessages";
		public static readonly StepString sicRegistratorMessages = new StepString("RegistratorMessages");
		new public ChildList RegistratorMessages { 
			get { return (ChildList)Fields[cRegistratorMessages]; }
		}


		/// <summary>
		/// Goes through the given apartment when there is one and through BaseObject otherwise,
		/// passing isNew on unchanged. The result is cast, so the entity must yield a
		/// STORAGE_INVOICE or a subtype of it.
		/// </summary>
		new public static STORAGE_INVOICE GetInstance(bool isNew = true, Apartment apartment = null) {
			return apartment == null
				? (STORAGE_INVOICE)BaseObject.GetInstance(_Entity, isNew) 
				: (STORAGE_INVOICE)apartment.GetInstance(_Entity, isNew);    
		}
		/// <summary>
		/// Uses the same apartment-or-BaseObject dispatch as above, but looks the object up by
		/// primary key.
		/// </summary>
		new public static STORAGE_INVOICE GetInstance(object primaryKey, Apartment apartment = null) {
			return apartment == null 
				? (STORAGE_INVOICE)BaseObject.GetInstance(_Entity, primaryKey) 
				: (STORAGE_INVOICE)apartment.GetInstance(_Entity, primaryKey);
		}

				
		#endregion GENERATED CODE  
/// <summary>
/// Описание объекта в единственном числе
/// </summary>
		public new const string ObjectDescription = "Медицинская накладная";

		public const string aGetTemplateName = "GetTemplateName";
		public static readonly StepString siaGetTemplateName = new StepString("GetTemplateName");


		/// <summary>
		/// Entity name used by the public constructor and by both GetInstance overloads; EntityName
		/// repeats it.
		/// </summary>
		public new const string _Entity = "STOR.STORAGE_INVOICE";
		public const string EntityName = _Entity;


		/// <summary>
		/// The public constructor binds the object to the STOR.STORAGE_INVOICE entity name.
		/// </summary>
		public STORAGE_INVOICE() : base(_Entity) {
		}
		/// <summary>
		/// Runs base.Initialize first and then fills in defaults: State 0 (New), the responsible
		/// person and storage from LocalConfiguration, and Loaded false. The date takes today's
		/// value with the time dropped by .Date, so a clock reading of 14:35 stores that day at
		/// 00:00.
		/// </summary>
		protected override void Initialize() {


			base.Initialize();
			State.Value = (int)STORAGE_INVOICE._State._0;
			ResponsiblePerson = LocalConfiguration.CurrentPost;
			Date.Value = LocalConfiguration.GetDateTime().Date;
			Storage = LocalConfiguration.Storage;
			Loaded.Value = false;

		}
		/// <summary>
		/// Extends the base list according to the context. Validation asks for Date, which
		/// InternalValidate checks. Styling asks for State and Mark, and, through a cast step to
		/// INVOICE_WRITE_OFF_BETWEEN_STORAGE, for the linked StorageInvoiceAdd; these are exactly
		/// the values GetStyle reads.
		/// </summary>
		public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context) {
			var result = base.GetRequiredAttributes(context);

			if (context is ValidationContext) {
				result.Add(siaDate);
			} else if (context is StyleContext) {
				result.Add(new Path(sichState));
				result.Add(new Path(siaMark));
				// StepAs narrows the path to the write-off subtype, because StorageInvoiceAdd is
				// reached through INVOICE_WRITE_OFF_BETWEEN_STORAGE and not through this class.
				result.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd));
			}

			return result;
		}
		/// <summary>
		/// Adds one error on Date when it is set and earlier than 1 January 2000. A null Date
		/// passes this check, so no error is reported here for an empty date.
		/// </summary>
		protected override ValidateErrorsCollection InternalValidate(ValidationContext context) {
			var result = base.InternalValidate(context);
			if (!Date.IsNull && Date.Value < new DateTime(2000, 1, 1))
				result[this, STORAGE_INVOICE.siaDate] = "Неправильно указана дата!";

			return result;
		}
		/// <summary>
		/// COLOR_TYPE is red for State 0, and COLOR_TYPE2 is red for a write-off invoice with no
		/// linked StorageInvoiceAdd. In either red case a true Mark gives MARK_RED instead. Every
		/// other case returns MARK when Mark is true and null otherwise.
		/// </summary>
		public override string GetStyle(string styleType, string context) {
			// Mark must already be loaded for this cast to bool to work; GetRequiredAttributes
			// lists it for StyleContext.
			var Mark = (bool)GetAttribute(siaMark);
			if (styleType == "COLOR_TYPE" && State.Value == (int)STORAGE_INVOICE._State._0)
				return Mark ? "MARK_RED" : "RED";
			else if (styleType == "COLOR_TYPE2" && this is INVOICE_WRITE_OFF_BETWEEN_STORAGE
				&& ((INVOICE_WRITE_OFF_BETWEEN_STORAGE)this).StorageInvoiceAdd == null)
				return Mark ? "MARK_RED" : "RED";
			else
				return Mark ? "MARK" : null;
		}
		/// <summary>
		/// Only GetTemplateName is computed here. The first subtype test that matches this picks
		/// the template name, and objects of no listed subtype get Invoice. Every other attribute
		/// is passed to the base class.
		/// </summary>
		protected override void CalculateAttribute(IObjectField of, StepString step) {
			if (of.Description.Name == aGetTemplateName)
				if (this is INVOICE_WRITE_OFF_BETWEEN_STORAGE)
					of.Value = "InvoiceWriteOffBetweenStorageTemplate";
				else if (this is STORAGE_INVOICE_ADD)
					of.Value = "StorageInvoiceAddTemplate";
				else if (this is INVOICE_OF_DESTRUCTION)
					of.Value = "DestructionInvoiceTemplate";
				else
					of.Value = "Invoice";
			else
				base.CalculateAttribute(of, step);
		}
		/// <summary>
		/// Splits a marking code into the keys created by GetNewDictParam and always returns all of
		/// them. error is non-empty on failure, and markCode holds the processed code. With scan
		/// true it walks two-character prefixes; with scan false it splits by length alone.
		/// </summary>
		public static Dictionary<string, string> GetParametrs(string markCode, bool scan) {
			var result = GetNewDictParam();

			// The code is trimmed and passed through U.RusToLat before parsing, and this processed
			// form is what ends up in markCode.
			markCode = U.RusToLat(markCode.Trim(), true, true);

			// Any exception inside, such as a Substring past the end of a short code, is caught
			// and its text is stored in error. markCode is still filled in afterwards.
			try {

				// ret becomes true when the code is rejected, for an unknown prefix, a repeated
				// prefix or an empty field. It stops the loop and triggers the error message
				// below.
				var ret = false;
				if (!string.IsNullOrEmpty(markCode)) {
					if (scan) {
						var position = 0;
						do {
							if (!string.IsNullOrEmpty(result["error"])) {
								break;
							}
							// A group separator (character 29) before a prefix is skipped, so the
							// next two characters are read as the prefix.
							var tmp = markCode.Substring(position, 1);
							if (Convert.ToChar(tmp) == Convert.ToChar(29)) {
								position += 1;
							}
							var code = markCode.Substring(position, 2);
							position += 2;
							// Each known prefix fills its key only once; a second occurrence of
							// the same prefix rejects the code.
							switch (code) {
								case "01":
									if (!string.IsNullOrEmpty(result["gtin"])) {
										ret = true;
										break;
									}
									// Prefix 01 takes 14 characters as gtin, and EAN drops the
									// first of them. For example, gtin 04601234567890 gives EAN
									// 4601234567890.
									var gtin = GetData(position, markCode, 14, true);
									if (!string.IsNullOrEmpty(gtin)) {
										result["gtin"] = gtin;
										result["EAN"] = gtin.Substring(1, 13);
										position += gtin.Length;
										break;
									}
									ret = true;
									break;
								case "21":
									if (!string.IsNullOrEmpty(result["serialNumber"])) {
										ret = true;
										break;
									}
									// Prefix 21 takes 13 characters as serialNumber, and sgtin
									// becomes gtin followed by the serial. A 21 that comes before
									// any 01 therefore gives an sgtin without a gtin part.
									var serialNumber = GetData(position, markCode, 13, true);
									if (!string.IsNullOrEmpty(serialNumber)) {
										result["serialNumber"] = serialNumber;
										result["sgtin"] = result["gtin"] + result["serialNumber"];
										position += serialNumber.Length;
										break;

									}
									ret = true;
									break;
								case "91":
									if (!string.IsNullOrEmpty(result["key"])) {
										ret = true;
										break;
									}
									var key = GetData(position, markCode, 4, true);
									if (!string.IsNullOrEmpty(key)) {
										result["key"] = key;
										position += key.Length;
										break;
									}
									ret = true;
									break;
								case "92":
									if (!string.IsNullOrEmpty(result["signature"])) {
										ret = true;
										break;
									}
									// If the first '=' at or after position is the last character
									// of the code, the signature keeps the length 88. Otherwise it
									// runs from position through that '=' inclusive. For example,
									// position 41 with '=' at index 100 gives a length of 60.
									var lenSignature = 88;
									var end = markCode.IndexOf("=", position);
									if (end != markCode.Length - 1) {
										lenSignature = (end - position) + 1;
									}
									var signature = GetData(position, markCode, lenSignature, true);
									if (!string.IsNullOrEmpty(signature)) {
										result["signature"] = signature;
										position += signature.Length;
										break;
									}
									ret = true;
									break;
								case "10":
									if (!string.IsNullOrEmpty(result["proizvodSeria"])) {
										ret = true;
										break;
									}
									// Prefix 10 has no fixed length, so GetData reads up to the
									// next group separator or the end of the code.
									var proizvodSeria = GetData(position, markCode, 0, false);
									if (!string.IsNullOrEmpty(proizvodSeria)) {
										result["proizvodSeria"] = proizvodSeria;
										position += proizvodSeria.Length;
										break;
									}
									ret = true;
									break;
								case "17":
									if (!string.IsNullOrEmpty(result["date"])) {
										ret = true;
										break;
									}
									// Prefix 17 takes 6 characters as date, kept as raw text.
									var date = GetData(position, markCode, 6, true);
									if (!string.IsNullOrEmpty(date)) {
										result["date"] = date;
										position += date.Length;
										break;
									}
									ret = true;
									break;
								// Any prefix other than those listed rejects the code.
								default:
									ret = true;
									break;
							}
							if (ret) {
								break;
							}
						} while (position < markCode.Length);
					} else {
						// Without scanning, only the length decides. A code longer than 27
						// characters is rejected. Exactly 27 characters is cut into gtin (indices
						// 0–13), EAN (1–13) and serialNumber (13 characters from index 13), with
						// sgtin set to the whole code. A shorter code is kept as sgtin alone.
						if (markCode.Length > 27) {
							ret = true;
						} else if (markCode.Length == 27) {
							result["gtin"] = markCode.Substring(0, 14);
							result["EAN"] = markCode.Substring(1, 13);
							result["serialNumber"] = markCode.Substring(13, 13);
							result["sgtin"] = markCode;
						} else {
							result["sgtin"] = markCode;
						}
					}
					// A scan that found no 21 prefix leaves sgtin empty, so the code fails here
					// even if other parts were read.
					if (ret || string.IsNullOrEmpty(result["sgtin"])) {
						result["error"] = "Штрих код не соответствует документации!";
					}
				}
				// Runs when key and signature were both read and the code has no separator. It
				// inserts separators where 92 and then 91 start in the layout 01+14, 21+13, 91+4.
				// Inserting at 37 first keeps the later insert at 31 from shifting the target, so
				// the separators end up at 31 and 38.
				if (!ret && !string.IsNullOrEmpty(result["key"]) && !string.IsNullOrEmpty(result["signature"])) {
					if (!markCode.Contains(Convert.ToChar(29).ToString())) {
						markCode = markCode.Insert(37, Convert.ToChar(29).ToString());
						markCode = markCode.Insert(31, Convert.ToChar(29).ToString());
					}
				}


			} catch (Exception ex) {
				result["error"] = ex.ToString();
			}
			result["markCode"] = markCode;

			return result;
		}
		/// <summary>
		/// With useLen set and at least len characters left, returns exactly len characters from
		/// position. Otherwise it collects characters until a group separator or the end, so a
		/// short tail gives a shorter field and an immediate separator gives an empty string, which
		/// callers treat as failure. For example, position 2 with len 14 on a 10-character code
		/// gives the 8 remaining characters.
		/// </summary>
		public static string GetData(int position, string markCode, int len, bool useLen) {
			var result = string.Empty;
			if (useLen && position + len <= markCode.Length) {
				if (markCode.Length >= position + len) {
					result = markCode.Substring(position, len);
				}
			} else {
				for (var i = position; i < markCode.Length; i++) {
					var tmp = markCode.Substring(i, 1);
					if (Convert.ToChar(tmp) == Convert.ToChar(29)) {
						break;
					}
					result += tmp;
				}
			}
			return result;
		}
		/// <summary>
		/// Extracts the VAT part of a VAT-inclusive price as price / (100 + rate) * rate, rounded
		/// to 2 decimals with Math.Round's default to-even rule. Codes 0–3 give rates of 0, 10, 18
		/// and 20, and any other code uses a rate of 1. For example, price 118 with code 2 gives
		/// 18.00, and price 55 with code 1 gives 5.00.
		/// </summary>
		public static Decimal GetVatValue(INVOICE_ITEM ii) {
			var VAT = 1;
			switch (ii.VAT.Value) {
				case 0:
					VAT = 0;
					break;
				case 1:
					VAT = 10;
					break;
				case 2:
					VAT = 18;
					break;
				case 3:
					VAT = 20;
					break;
			}
			return Math.Round(ii.Price.Value / (100 + VAT) * VAT, 2);
		}
		/// <summary>
		/// Returns a fresh dictionary with every key that GetParametrs reads or writes set to an
		/// empty string. Lookups by these keys therefore never throw, and an empty value means not
		/// found.
		/// </summary>
		public static Dictionary<string, string> GetNewDictParam() {
			return new Dictionary<string, string> {
				{"markCode", string.Empty},
				{"sgtin", string.Empty},
				{"gtin", string.Empty},
				{"EAN", string.Empty},
				{"serialNumber", string.Empty},
				{"key", string.Empty},
				{"signature", string.Empty},
				{"proizvodSeria", string.Empty},
				{"date", string.Empty},
				{"error", string.Empty}
			};
		}

		/// <summary>
		/// Rebuilds a marking code prefix by prefix with group separators before 91 and 92.
		/// Existing separators are kept except one at index 0, and a missing one before 91 or 92 is
		/// inserted. An unknown prefix or an empty field returns an empty string. Unlike
		/// GetParametrs, this method catches no exceptions and does not reject repeated prefixes.
		/// </summary>
		public static string GetValidBarCode(string markCode) {
			var result = string.Empty;
			var ret = false;
			var position = 0;
			// startGS1 counts the separators inserted so far, so an index taken from markCode is
			// shifted by that many when it is used in result.
			var startGS1 = 0;
			do {
				if (!ret) {
					var startGS = false;
					var tmp = markCode.Substring(position, 1);
					// A separator at index 0 is dropped from result, and one anywhere else is
					// copied. startGS records that the coming prefix already has its separator.
					if (Convert.ToChar(tmp) == Convert.ToChar(29)) {
						startGS = true;
						if (position != 0) {
							result += tmp;
						}
						position++;
					}
					var code = markCode.Substring(position, 2);
					result += code;
					position += 2;
					switch (code) {
						case "01":
							var gtin = GetData(position, markCode, 14, true);
							if (!string.IsNullOrEmpty(gtin)) {
								result += gtin;
								position += gtin.Length;
								break;
							}
							ret = true;
							break;
						case "21":
							var serialNumber = GetData(position, markCode, 13, true);
							if (!string.IsNullOrEmpty(serialNumber)) {
								result += serialNumber;
								position += serialNumber.Length;
								break;
							}
							ret = true;
							break;
						case "91":
							var key = GetData(position, markCode, 4, true);
							if (!string.IsNullOrEmpty(key)) {
								if (!startGS) {
									// Inserts a separator before the 91 just appended. For a code
									// laid out 01+14, 21+13, 91+4, 92 with no separators, position
									// is 33 at 91, giving index 31. At 92, position is 39 and
									// startGS1 is 1, giving index 38, right before 92 in result.
									result = result.Insert((position - 2) + startGS1, Convert.ToChar(29).ToString());
									startGS1++;
								}
								result += key;
								position += key.Length;
								break;
							}
							ret = true;
							break;
						case "92":
							// The signature length is worked out the same way as in GetParametrs.
							var lenSignature = 88;
							var end = markCode.IndexOf("=", position);
							if (end != markCode.Length - 1) {
								lenSignature = (end - position) + 1;
							}
							var signature = GetData(position, markCode, lenSignature, true);
							if (!string.IsNullOrEmpty(signature)) {
								if (!startGS) {
									result = result.Insert((position - 2) + startGS1, Convert.ToChar(29).ToString());
									startGS1++;
								}
								result += signature;
								position += signature.Length;
								break;
							}
							ret = true;
							break;
						case "10":
							var proizvodSeria = GetData(position, markCode, 0, false);
							if (!string.IsNullOrEmpty(proizvodSeria)) {
								result += proizvodSeria;
								position += proizvodSeria.Length;
								break;
							}
							ret = true;
							break;
						case "17":
							var date = GetData(position, markCode, 6, true);
							if (!string.IsNullOrEmpty(date)) {
								result += date;
								position += date.Length;
								break;
							}
							ret = true;
							break;
						// An unknown prefix ends the loop and discards everything built so far.
						default:
							ret = true;
							result = string.Empty;
							break;
					}
				} else {
					result = string.Empty;
				}
			} while (!ret && position < markCode.Length);
			return result;
		}
		/// <summary>
		/// Loads the invoice's own and related attributes, then adds criteria to c that match
		/// MARK_MESSAGE records for the given schema. For each listed schema, missing required data
		/// gives a single criterion comparing MarkMessageID with a null constant in place of the
		/// invoice's values. A schema that is not listed adds nothing.
		/// </summary>
		public static void FillCriteriaForSI(Criteria c, STORAGE_INVOICE si, int schema) {
			// FetchAttributes is replaced, not extended, with the paths the switch reads, and
			// Fetch(false) loads them before any value is used. The StepAs steps reach attributes
			// that belong to subtypes.
			si.FetchAttributes = new PathsCollection();
			si.FetchAttributes.Add(new Path(siaDate));
			si.FetchAttributes.Add(new Path(siaNumber));
			si.FetchAttributes.Add(new Path(sipSupplierContract, SUPPLIER_CONTRACT.siaNumber));
			si.FetchAttributes.Add(new Path(sipSupplierContract, SUPPLIER_CONTRACT.sichContractType));
			si.FetchAttributes.Add(new Path(sipStorage, STORAGE.siaMarkID));
			si.FetchAttributes.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaMarkID));
			si.FetchAttributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, sipStorage, STORAGE.siaMarkID));
			si.FetchAttributes.Add(new Path(sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier, GOODS_SUPPLIER.siaMarkID));
			si.FetchAttributes.Add(new Path(siaShipmentDate));
			si.FetchAttributes.Add(new Path(siaShipmentDocumentNumber));
			si.FetchAttributes.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipSender, STORAGE.siaMarkID));
			si.FetchAttributes.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd, siaDate));
			si.FetchAttributes.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd, siaNumber));
			si.FetchAttributes.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd, sipStorage, STORAGE.siaMarkID));
			si.Fetch(false);
			switch (schema) {
				// 415 uses a direct cast, so si must be an INVOICE_WRITE_OFF_BETWEEN_STORAGE or an
				// InvalidCastException is thrown. The invoice's own storage is the sender and
				// Consumer is the receiver.
				case 415:
					var inv415 = (INVOICE_WRITE_OFF_BETWEEN_STORAGE)si;
					if (si.Date.IsNull || si.Number.IsNull || si.SupplierContract == null || si.Storage == null || inv415.Consumer == null) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(si.Date.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(si.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaContractNumber), new ConstOperand(si.SupplierContract.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.sichContractType), new ConstOperand(si.SupplierContract.ContractType.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(si.Storage.MarkID.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(inv415.Consumer.MarkID.Value)));
					}
					break;
				case 416:
					// 416 casts to STORAGE_INVOICE_ADD and uses the invoice's own storage as
					// receiver. The sender is the contract's goods supplier, unless a write-off
					// invoice is linked, in which case it is that invoice's storage.
					var inv416 = (STORAGE_INVOICE_ADD)si;
					if (si.Date.IsNull || si.Number.IsNull || si.SupplierContract == null || si.Storage == null || (inv416.InvoiceWriteOffBetweenStorage == null && inv416.SupplierContract.GoodsSupplier.MarkID.IsNull) || (inv416.InvoiceWriteOffBetweenStorage != null && inv416.InvoiceWriteOffBetweenStorage.Storage.MarkID.IsNull)) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(si.Date.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(si.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaContractNumber), new ConstOperand(si.SupplierContract.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.sichContractType), new ConstOperand(si.SupplierContract.ContractType.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(si.Storage.MarkID.Value)));
						if (inv416.InvoiceWriteOffBetweenStorage == null) {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(inv416.SupplierContract.GoodsSupplier.MarkID.Value)));
						} else {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(inv416.InvoiceWriteOffBetweenStorage.Storage.MarkID.Value)));
						}
					}
					break;
				case 431:
					// 431 accepts either subtype through as. An incoming invoice is matched by
					// shipment date and document number, with Sender as sender. An outgoing
					// invoice is matched by date and number, with Consumer as receiver. An invoice
					// of neither type adds no criterion.
					var inv431 = si as STORAGE_INVOICE_ADD;
					if (inv431 != null) {
						if (si.ShipmentDate.IsNull || si.ShipmentDocumentNumber.IsNull || inv431.Sender == null || inv431.Storage == null) {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
						} else {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(inv431.ShipmentDate.Value)));
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(inv431.ShipmentDocumentNumber.Value)));
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(inv431.Sender.MarkID.Value)));
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(si.Storage.MarkID.Value)));
						}
						break;
					}
					var inv431write = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
					if (inv431write != null) {
						if (si.Date.IsNull || si.Number.IsNull || si.SupplierContract == null || si.Storage == null || inv431write.Consumer == null) {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
						} else {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(si.Date.Value)));
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(si.Number.Value)));
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(si.Storage.MarkID.Value)));
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(inv431write.Consumer.MarkID.Value)));
						}
						break;
					}
					break;
				case 441:
					// 441 matches the date, number and contract type, with the invoice's own
					// storage as sender.
					if (si.Date.IsNull || si.Number.IsNull || si.SupplierContract == null || si.Storage == null) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(si.Date.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(si.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.sichContractType), new ConstOperand(si.SupplierContract.ContractType.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(si.Storage.MarkID.Value)));
					}
					break;
				case 442:
					// 442 requires a STORAGE_INVOICE_ADD and uses Sender's MarkID as the receiver.
					var inv442 = (STORAGE_INVOICE_ADD)si;
					if (si.Date.IsNull || si.Number.IsNull || si.SupplierContract == null || si.Storage == null || inv442.Sender == null) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(si.Date.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(si.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.sichContractType), new ConstOperand(si.SupplierContract.ContractType.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(inv442.Sender.MarkID.Value)));
					}
					break;
				case 521:
				case 531:
				case 552:
					// 521, 531 and 552 share one rule: date, number and the invoice's own storage
					// as sender, with no contract required.
					if (si.Date.IsNull || si.Number.IsNull || si.Storage == null) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(si.Date.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(si.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(si.Storage.MarkID.Value)));
					}
					break;
				case 601:
					// 601 mirrors 416 but uses the shipment date and shipment document number
					// instead of the invoice date and number.
					var inv601 = (STORAGE_INVOICE_ADD)si;
					if (si.ShipmentDate.IsNull || si.ShipmentDocumentNumber.IsNull || si.SupplierContract == null || si.Storage == null || (inv601.InvoiceWriteOffBetweenStorage == null && inv601.SupplierContract.GoodsSupplier.MarkID.IsNull) || (inv601.InvoiceWriteOffBetweenStorage != null && inv601.InvoiceWriteOffBetweenStorage.Storage.MarkID.IsNull)) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(inv601.ShipmentDate.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(inv601.ShipmentDocumentNumber.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaContractNumber), new ConstOperand(si.SupplierContract.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.sichContractType), new ConstOperand(si.SupplierContract.ContractType.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(si.Storage.MarkID.Value)));
						if (inv601.InvoiceWriteOffBetweenStorage == null) {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(inv601.SupplierContract.GoodsSupplier.MarkID.Value)));
						} else {
							c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(inv601.InvoiceWriteOffBetweenStorage.Storage.MarkID.Value)));
						}
					}
					break;
				case 602:
					// 602 takes the date, number and sender storage from the linked
					// STORAGE_INVOICE_ADD and uses the invoice's own storage as receiver.
					var inv602 = (INVOICE_WRITE_OFF_BETWEEN_STORAGE)si;
					if ((inv602.StorageInvoiceAdd == null || inv602.StorageInvoiceAdd.Date.IsNull) || (inv602.StorageInvoiceAdd.Number.IsNull || si.SupplierContract == null || si.Storage == null || inv602.StorageInvoiceAdd.Storage == null)) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceDate), new ConstOperand(inv602.StorageInvoiceAdd.Date.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaInvoiceNumber), new ConstOperand(inv602.StorageInvoiceAdd.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaContractNumber), new ConstOperand(si.SupplierContract.Number.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.sichContractType), new ConstOperand(si.SupplierContract.ContractType.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(inv602.StorageInvoiceAdd.Storage.MarkID.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(si.Storage.MarkID.Value)));
					}
					break;
				case 607:
					// 607 matches messages dated on or after the invoice date, with the invoice's
					// own storage as both sender and receiver, whose Message contains the
					// GTINSerialNumber of one INVOICE_ITEM of this invoice.
					if (si.Date.IsNull || si.Number.IsNull || si.SupplierContract == null || si.Storage == null) {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMarkMessageID), new ConstOperand(null)));
					} else {
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaDocDate), new ConstOperand(si.Date.Value), CriterionOperator.GreaterOrEqual));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(si.Storage.MarkID.Value)));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(si.Storage.MarkID.Value)));
						// A subquery that returns one GTINSerialNumber (Top 1) from the
						// INVOICE_ITEM rows whose StorageInvoice is si. Its value is wrapped as
						// '%' + value + '%' for a Like comparison.
						var querySerialNumber = new QueryValue();
						querySerialNumber.Top = 1;
						querySerialNumber.EntityName = "STOR.INVOICE_ITEM";
						querySerialNumber.Value = new Path(ELEMENT.siaGTINSerialNumber);
						querySerialNumber.Condition = new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(si));
						c.Add(new Criterion(new Path(MARK_MESSAGE.siaMessage), new MathOperator {
							Sign = "+",
							Operand1 = new MathOperator {
								Sign = "+",
								Operand1 = new ConstOperand("%"),
								Operand2 = querySerialNumber
							},
							Operand2 = new ConstOperand("%")
						}, CriterionOperator.Like));
					}
					break;
			}
		}
	}
}
