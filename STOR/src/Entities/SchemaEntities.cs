/*
 * Binds STOR entity names to their classes and pairs transfer types with binary serializer
 * wrappers, through two static methods that keep no state of their own. RegisterObjectTypes hands
 * each name and type pair to the given Starter, so an entity name that other code asks for, such
 * as "STOR.STORAGE" in StorageHolder or KKM_SETTINGS._Entity in KKM_SETTINGS.GetInstance, resolves
 * to a class listed here. RegisterBinarySerializerTypes takes no argument and works on the static
 * BinarySerializer instead.
 */
using System.Collections.Generic;

using GEst.Common;
using GEst.DAL;
using GEst.Description.Entities;

namespace STOR.Entities
{
  public static class SchemaEntities
  {
    /// <summary>
    /// Every call pairs a name string with the class the starter is to associate with it; in each
    /// pair the part after "STOR." is the class name spelled the same way, the list holds no
    /// duplicate names, and the string has to match the name the class hands its base constructor,
    /// as KKM_SETTINGS does with "STOR.KKM_SETTINGS".
    /// </summary>
    public static void RegisterObjectTypes(Starter starter)
    {
      starter.RegisterObjectType("STOR.ACT_OF_DESTRUCTION", typeof(ACT_OF_DESTRUCTION));
      // POST is the type StorageHolder.CurrentPost returns, and the holder also reads POST's Inn
      // and FIo attributes through a storage's responsible person.
      starter.RegisterObjectType("STOR.POST", typeof(POST));
      starter.RegisterObjectType("STOR.STORAGE_REST_ON_DAY", typeof(STORAGE_REST_ON_DAY));
      starter.RegisterObjectType("STOR.INVOICE_ITEM", typeof(INVOICE_ITEM));
      starter.RegisterObjectType("STOR.REMAINS", typeof(REMAINS));
      starter.RegisterObjectType("STOR.STORAGE_INVOICE_ADD", typeof(STORAGE_INVOICE_ADD));
      starter.RegisterObjectType("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE", typeof(INVOICE_WRITE_OFF_BETWEEN_STORAGE));
      starter.RegisterObjectType("STOR.INVOICE_WRITE_OFF", typeof(INVOICE_WRITE_OFF));
      starter.RegisterObjectType("STOR.INVOICE_OF_DESTRUCTION", typeof(INVOICE_OF_DESTRUCTION));
      starter.RegisterObjectType("STOR.STORAGE_INVOICE", typeof(STORAGE_INVOICE));
      starter.RegisterObjectType("STOR.CONSUMER", typeof(CONSUMER));
      starter.RegisterObjectType("STOR.SUPPLIER", typeof(SUPPLIER));
      // This name is the storedEntity that StorageHolder loads and indexes by StorageID, so the
      // holder's objects come back as STORAGE instances.
      starter.RegisterObjectType("STOR.STORAGE", typeof(STORAGE));
      starter.RegisterObjectType("STOR.ISSUE_PLACE", typeof(ISSUE_PLACE));
      starter.RegisterObjectType("STOR.GROUPED_REMAINS", typeof(GROUPED_REMAINS));
      // StorageHolder builds its client-side access filter on this entity name and refreshes on
      // KERNEL_INSERT and KERNEL_DELETE events for it, so a rename here has to be matched in both
      // places there.
      starter.RegisterObjectType("STOR.USER_STORAGE_LINK", typeof(USER_STORAGE_LINK));
      starter.RegisterObjectType("STOR.DEFECT_STORAGE_INVOICE", typeof(DEFECT_STORAGE_INVOICE));
      starter.RegisterObjectType("STOR.GOODS_RECEIPT_ACT", typeof(GOODS_RECEIPT_ACT));
      starter.RegisterObjectType("STOR.STORAGE_APPLICATION", typeof(STORAGE_APPLICATION));
      starter.RegisterObjectType("STOR.STORAGE_APPLICATION_ITEMS", typeof(STORAGE_APPLICATION_ITEMS));

      starter.RegisterObjectType("STOR.INVENTORY_DOCUMENT", typeof(INVENTORY_DOCUMENT));
      starter.RegisterObjectType("STOR.MDLP_INVENTORY_DOCUMENT", typeof(MDLP_INVENTORY_DOCUMENT));
      starter.RegisterObjectType("STOR.INVENTORY_ELEMENTS", typeof(INVENTORY_ELEMENTS));
      starter.RegisterObjectType("STOR.MDLP_INVENTORY_ELEMENTS", typeof(MDLP_INVENTORY_ELEMENTS));
      starter.RegisterObjectType("STOR.INVENTORY_ELEMENTS_REMAINS", typeof(INVENTORY_ELEMENTS_REMAINS));
      starter.RegisterObjectType("STOR.SCANNED_INVENTORY_ELEMENTS", typeof(SCANNED_INVENTORY_ELEMENTS));

      starter.RegisterObjectType("STOR.PAYMENT_TYPE", typeof(PAYMENT_TYPE));
      starter.RegisterObjectType("STOR.ELEMENT", typeof(ELEMENT));
      starter.RegisterObjectType("STOR.SUPPLEMENTARY_AGREEMENT", typeof(SUPPLEMENTARY_AGREEMENT));
      starter.RegisterObjectType("STOR.SUPPLIER_CONTRACT", typeof(SUPPLIER_CONTRACT));
      starter.RegisterObjectType("STOR.CONTRACT_ELEMENTS", typeof(CONTRACT_ELEMENTS));
      starter.RegisterObjectType("STOR.CONTRACT_STORAGE_LINK", typeof(CONTRACT_STORAGE_LINK));
      starter.RegisterObjectType("STOR.PERIOD_CLOSING", typeof(PERIOD_CLOSING));
      starter.RegisterObjectType("STOR.IMPORT_ELEMENTS", typeof(IMPORT_ELEMENTS));
      starter.RegisterObjectType("STOR.IMPORT_INVOICE", typeof(IMPORT_INVOICE));
      starter.RegisterObjectType("STOR.IMPORT_CONTRACT", typeof(IMPORT_CONTRACT));
      starter.RegisterObjectType("STOR.GOODS_SUPPLIER", typeof(GOODS_SUPPLIER));
      starter.RegisterObjectType("STOR.SUPPLIER_CONTRACT_ABR", typeof(SUPPLIER_CONTRACT_ABR));
      starter.RegisterObjectType("STOR.SUPPLIER_CONTRACT_GROUP", typeof(SUPPLIER_CONTRACT_GROUP));
      starter.RegisterObjectType("STOR.REMAINS_LINK_PACKAGE_TYPE", typeof(REMAINS_LINK_PACKAGE_TYPE));
      starter.RegisterObjectType("STOR.SUPPLIER_APPLICATION", typeof (SUPPLIER_APPLICATION));
      starter.RegisterObjectType("STOR.SUPPLIER_APPLICATION_ITEMS", typeof (SUPPLIER_APPLICATION_ITEMS));
      starter.RegisterObjectType("STOR.GEN_NUMBERS", typeof (GEN_NUMBERS));
      starter.RegisterObjectType("STOR.PATIENT_DRUG_DELIVERY", typeof(PATIENT_DRUG_DELIVERY));
      starter.RegisterObjectType("STOR.MARK_MESSAGE", typeof(MARK_MESSAGE));
      starter.RegisterObjectType("STOR.MARK_SCHEMES", typeof(MARK_SCHEMES));
      // StorageHolder's required attributes reach into this type for ASID, ClientId, Name and
      // SecretCode through a storage's accounting system link.
      starter.RegisterObjectType("STOR.ACCOUNTING_SYSTEM", typeof(ACCOUNTING_SYSTEM));
      starter.RegisterObjectType("STOR.GROUPED_INVOICE_ITEM", typeof(GROUPED_INVOICE_ITEM));
      starter.RegisterObjectType("STOR.WRITE_OFF_REGISTRATORS_DICTIONARY", typeof (WRITE_OFF_REGISTRATORS_DICTIONARY));
      starter.RegisterObjectType("STOR.REGISTRATOR_MESSAGE", typeof(REGISTRATOR_MESSAGE));
      starter.RegisterObjectType("STOR.STORAGE_INVOICE_FOR_MEDICAL_USE", typeof (STORAGE_INVOICE_FOR_MEDICAL_USE));
      starter.RegisterObjectType("STOR.SHIPPING_CONTAINER", typeof(SHIPPING_CONTAINER));
      starter.RegisterObjectType("STOR.SGTINS", typeof (SGTINS));
      starter.RegisterObjectType("STOR.APPLICATION_ISSUED_GOODS", typeof (APPLICATION_ISSUED_GOODS));
      starter.RegisterObjectType("STOR.APPLICATION_ISSUED_GOODS_ELEMENTS",
        typeof (APPLICATION_ISSUED_GOODS_ELEMENTS));
      starter.RegisterObjectType("STOR.GROUP_REMAINS_ON_TRN", typeof(GROUP_REMAINS_ON_TRN));
      starter.RegisterObjectType("STOR.GROUP_REMAINS_ON_MNN", typeof(GROUP_REMAINS_ON_MNN));
      starter.RegisterObjectType("STOR.UNRECOGNIZED_KIZ", typeof (UNRECOGNIZED_KIZ));
      starter.RegisterObjectType("STOR.DESTRUCTION_ITEM_INFO", typeof (DESTRUCTION_ITEM_INFO));
      starter.RegisterObjectType("STOR.KKM_POST_LINK", typeof(KKM_POST_LINK));
      
      // Uses the class's own _Entity constant rather than a literal, so the registered name is the
      // same string KKM_SETTINGS.GetInstance passes when it requests an instance and then casts
      // the result to KKM_SETTINGS.
      starter.RegisterObjectType(KKM_SETTINGS._Entity, typeof(KKM_SETTINGS));
      starter.RegisterObjectType("STOR.PAYMENT", typeof(PAYMENT));
    }
    /// <summary>
    /// Each call ties a generic type argument to a string key and a wrapper object named after that
    /// type; the keys in this list are all distinct.
    /// </summary>
    public static void RegisterBinarySerializerTypes()
    {
      // A type and its array form are registered here as separate entries, each with its own key
      // and wrapper.
      BinarySerializer.RegisterType<STOR.MarkServiceType.DocumentInfo>("DocumentInfo", new STOR.BinarySerializableWrapper.DocumentInfoWrapper());
      BinarySerializer.RegisterType<STOR.MarkServiceType.DocumentInfo[]>("DocumentInfoArray", new STOR.BinarySerializableWrapper.DocumentInfoArrayWrapper());
      BinarySerializer.RegisterType<STOR.MarkServiceType.FailedSSCC>("FailedSSCC", new STOR.BinarySerializableWrapper.FailedSSCCWrapper());
      // Likewise List<FailedSSCC> and List<SsccShortInfo> get their own entries alongside the
      // registrations of their element types.
      BinarySerializer.RegisterType<List<STOR.MarkServiceType.FailedSSCC>>("ListFailedSSCC", new STOR.BinarySerializableWrapper.ListFailedSSCCWrapper());
      BinarySerializer.RegisterType<List<STOR.MarkServiceType.SsccShortInfo>>("ListSsccShortInfo", new STOR.BinarySerializableWrapper.ListSsccShortInfoWrapper());
      BinarySerializer.RegisterType<STOR.MarkServiceType.ResponseDocuments>("ResponseDocuments", new STOR.BinarySerializableWrapper.ResponseDocumentsWrapper());
      BinarySerializer.RegisterType<STOR.MarkServiceType.ResponseExistsSscc>("ResponseExistsSscc", new STOR.BinarySerializableWrapper.ResponseExistsSsccWrapper());
      BinarySerializer.RegisterType<STOR.MarkServiceType.SsccShortInfo>("SsccShortInfo", new STOR.BinarySerializableWrapper.SsccShortInfoWrapper());
      BinarySerializer.RegisterType<STOR.MarkServiceType.DocFilter>("DocFilter", new STOR.BinarySerializableWrapper.DocFilterWrapper());
      BinarySerializer.RegisterType<STOR.MarkServiceType.RequestDocuments>("RequestDocuments", new STOR.BinarySerializableWrapper.RequestDocumentsWrapper());
    }
  }
}
