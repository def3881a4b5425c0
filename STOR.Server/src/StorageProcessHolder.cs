/*
 * Extends a cached, string-keyed data holder with the storage module's notification and process
 * registrations. GetNotifyKeys and GetProcessKeys each take the list built by the base class and
 * append fixed (name, entity) pairs for STOR entities, so the base keys stay in effect. The
 * abstract GetDopMarkFilterForDoc leaves building a per-user document filter to concrete
 * subclasses.
 */
using GEst.Common;
using GEst.Expression;
using PHARM.Entities;
using System.Collections.Generic;
using VCLib.Diagnostics.Configuration;
using VCLib.Entities;
using VCLib.Expressions;

namespace STOR.Server
{
	public abstract partial class StorageProcessHolder : CachedDataHolder<string, object>
	{
		/// <summary>
		/// Each constant's value is the same text as its own name, so the identifier doubles as the
		/// key string.
		/// </summary>
		protected const string StorageProcessName = "StorageProcessName";
		protected const string InvoiceDateParameter = "InvoiceDateParameter";
		protected const string InvoiceRemainsParameter = "InvoiceRemainsParameter";

		/// <summary>
		/// Each subclass decides the Criteria returned for a given user and object; nothing in this
		/// class constrains the filter's shape.
		/// </summary>
		public abstract Criteria GetDopMarkFilterForDoc(BASE_USERS u, object obj);

		public StorageProcessHolder()
		{
			// Sets the human-readable description for this holder; the text is in Russian.
			this.Description = "Холдер склада";
		}

		/// <summary>
		/// Adds to the base list instead of replacing it. One entity can appear under several
		/// actions, e.g. STOR.STORAGE_INVOICE is listed under both Delete and Save.
		/// </summary>
		public override List<ProcessKey> GetNotifyKeys()
		{
			List<ProcessKey> keys = base.GetNotifyKeys();
			keys.Add(new ProcessKey("Delete", "STOR.ELEMENT"));
			keys.Add(new ProcessKey("Delete", "STOR.STORAGE_INVOICE"));
			keys.Add(new ProcessKey("Delete", "STOR.INVENTORY_DOCUMENT"));
			keys.Add(new ProcessKey("Delete", "STOR.INVENTORY_ELEMENTS"));
			keys.Add(new ProcessKey("Delete", "STOR.STORAGE_APPLICATION"));
			keys.Add(new ProcessKey("Delete", "STOR.STORAGE_APPLICATION_ITEMS"));
			keys.Add(new ProcessKey("Delete", "STOR.APPLICATION_ISSUED_GOODS"));
			keys.Add(new ProcessKey("Delete", "STOR.SUPPLIER_CONTRACT"));
			keys.Add(new ProcessKey("Delete", "STOR.SHIPPING_CONTAINER"));
			keys.Add(new ProcessKey("Delete", "STOR.STORAGE"));
			keys.Add(new ProcessKey("Delete", "STOR.ACT_OF_DESTRUCTION"));
			keys.Add(new ProcessKey("Delete", "STOR.MARK_MESSAGE"));
			keys.Add(new ProcessKey("Delete", "STOR.PAYMENT"));

			keys.Add(new ProcessKey("Save", "STOR.ELEMENT"));
			keys.Add(new ProcessKey("Save", "STOR.PATIENT_DRUG_DELIVERY"));
			keys.Add(new ProcessKey("Save", "STOR.PERIOD_CLOSING"));
			keys.Add(new ProcessKey("Save", "STOR.CONTRACT_ELEMENTS"));
			keys.Add(new ProcessKey("Save", "STOR.GOODS_SUPPLIER"));
			keys.Add(new ProcessKey("Save", "STOR.STORAGE_INVOICE"));
			keys.Add(new ProcessKey("Save", "STOR.SUPPLIER_CONTRACT"));
			keys.Add(new ProcessKey("Save", "STOR.SUPPLEMENTARY_AGREEMENT"));
			keys.Add(new ProcessKey("Save", "STOR.INVENTORY_DOCUMENT"));
			keys.Add(new ProcessKey("Save", "STOR.MDLP_INVENTORY_DOCUMENT"));
			keys.Add(new ProcessKey("Save", "STOR.MARK_MESSAGE"));
			keys.Add(new ProcessKey("Save", "STOR.PAYMENT"));

			// STOR.REMAINS appears only under KERNEL_UPDATE, while STOR.SHIPPING_CONTAINER also
			// has a Delete key above.
			keys.Add(new ProcessKey("KERNEL_UPDATE", "STOR.REMAINS"));
			keys.Add(new ProcessKey("KERNEL_UPDATE", "STOR.SHIPPING_CONTAINER"));

			return keys;
		}

		/// <summary>
		/// Follows the same pattern as GetNotifyKeys: base keys first, then each storage process
		/// paired with the entity it runs on. STOR.STORAGE_INVOICE has the most, with five
		/// processes.
		/// </summary>
		public override List<ProcessKey> GetProcessKeys()
		{
			List<ProcessKey> keys = base.GetProcessKeys();

			keys.Add(new ProcessKey("SpendInvoiceProcess", "STOR.STORAGE_INVOICE"));
			keys.Add(new ProcessKey("CleanInvoiceProcess", "STOR.STORAGE_INVOICE"));
			keys.Add(new ProcessKey("MainSpendInvoiceProcess", "STOR.STORAGE_INVOICE"));
			keys.Add(new ProcessKey("SpendInventoryDocument", "STOR.INVENTORY_DOCUMENT"));
			keys.Add(new ProcessKey("CreateInvoiceAdd", "STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"));
			keys.Add(new ProcessKey("CreateInvoiceFromApplication", "STOR.STORAGE_APPLICATION"));
			keys.Add(new ProcessKey("SendStorageApplication", "STOR.STORAGE_APPLICATION"));
			keys.Add(new ProcessKey("FillStorageApplicationProcess", "STOR.STORAGE_APPLICATION"));
			keys.Add(new ProcessKey("FillStorageApplicationFromSSCCProcess", "STOR.APPLICATION_ISSUED_GOODS"));
			keys.Add(new ProcessKey("LockStorage", "STOR.STORAGE"));
			keys.Add(new ProcessKey("FillInvoiceFromSSCCProcess", "STOR.STORAGE_INVOICE"));
			keys.Add(new ProcessKey("FillInvoiceFromRemainsProcess", "STOR.STORAGE_INVOICE"));
			keys.Add(new ProcessKey("FillInvoiceFromContractProcess", "STOR.STORAGE_INVOICE_ADD"));
			keys.Add(new ProcessKey("FillInventoryDocumentProcess", "STOR.INVENTORY_DOCUMENT"));

			// Registers the StorageProcessName process with a null entity, unlike every other key
			// added here, which names an STOR entity.
			keys.Add(new ProcessKey(StorageProcessName, null));

			return keys;
		}
	}
}
