/*
 * Turns a shipping container, an invoice or an incoming message into one serialized XML string for
 * the track-and-trace exchange. CreateMarkDocuments names every attribute a branch will read,
 * fetches them in one call, validates them, and picks an operation class from the entity kind and
 * the numeric doctype. It places that operation in a documents envelope and serializes the
 * envelope. The invoice branches share listElems (items with a serial number) and the top-level
 * containers, and each sizes its arrays with a count pass before a fill pass over the same
 * filters. The message's extra attributes are stored through SetDopAttrMarkMessage before any
 * invoice operation is built.
 */
using System;
using System.Collections.Generic;

using GEst.Common;
using GEst.Expression;

using STOR.Entities;
using PHARM.Entities;
using  STOR.MarkServiceTypeAutoCreating;

using GEst.Common.UI;

using GEst.Common.Fields;

using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using VCLib.Common;
using VCLib.Entities;
using VCLib.Exceptions;
using System.Linq;
using Path = GEst.Expression.Path;

namespace STOR.Server
{  
    internal partial class MarkProcessHolder : CachedDataHolder<Guid,WRITE_OFF_REGISTRATORS_DICTIONARY>
    {
        /// <summary>
        /// Builds one track-and-trace XML document from a shipping container, an invoice or an
        /// incoming message, chosen by the root entity name and doctype. Unhandled combinations
        /// return an empty string instead of throwing. Validation failures throw
        /// ClientInformationException and no XML is produced.
        /// </summary>
        private string CreateMarkDocuments(BaseObject bo, int doctype, MARK_MESSAGE mm, VCLib.Common.Process process, string usersText)
        {
            // result stays the empty string until the serialization step at the end, so every
            // early return and every default case hands back an empty string, not null.
            string result = string.Empty;

            // c is the single envelope that every branch fills through c.Item; whatever c holds
            // when the outer switch ends is what gets serialized.
            documents c = new documents();
            // The version string is a fixed literal written on every envelope, whichever entity or
            // doctype is handled.
            c.version = "1.38";
            // session_ui carries the identifier of the mm record passed in, which ties the
            // produced XML to that record; the invoice branch also writes its extra attributes to
            // mm.
            c.session_ui = mm.MarkMessageID.Value.ToString();


            // paths is shared by the container, item and invoice branches: each adds the paths it
            // will read, assigns the collection to FetchAttributes and then fetches. The message
            // branch builds a collection of its own instead.
            GEst.Expression.PathsCollection paths = new GEst.Expression.PathsCollection();
            // The switch keys on the root description name, so subtypes arrive at their root's
            // case: items are cast to INVOICE_ITEM under STOR.ELEMENT, and STORAGE_INVOICE_ADD,
            // INVOICE_WRITE_OFF and the other invoice kinds all arrive under STOR.STORAGE_INVOICE
            // and are told apart later with as casts.
            switch (bo.Description.RootDescription.Name)
            {
                case "STOR.SHIPPING_CONTAINER":
                {
                    SHIPPING_CONTAINER sc = (SHIPPING_CONTAINER)bo;
                    paths.Add(SHIPPING_CONTAINER.siaSSCC);
                    // The storage's marking identifier is reached through the container's invoice
                    // and becomes subject_id in every container operation, so the invoice and its
                    // storage must both be set.
                    paths.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID));
                    paths.Add(new Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.siaDate));
                    paths.Add(SHIPPING_CONTAINER.siaRecursive);
                    paths.Add(SHIPPING_CONTAINER.siaDisbandDocument);
                    // The parent's Recursive and DisbandDocument are loaded as well, the same pair
                    // the invoice-wide unpack reads through the parent link.
                    paths.Add(new Path(SHIPPING_CONTAINER.sipSSCC_Parent, SHIPPING_CONTAINER.siaRecursive));
                    paths.Add(new Path(SHIPPING_CONTAINER.sipSSCC_Parent, SHIPPING_CONTAINER.siaDisbandDocument));
                    sc.FetchAttributes = paths;
                    sc.Fetch(true);

                    // Only 210, 220 and 912 produce an operation for a single container; any other
                    // doctype returns the empty result.
                    switch (doctype)
                    {
                        case 210:
                            // query_kiz_info names its target through a choice element: Item holds
                            // the value and ItemElementName tells XmlSerializer which element name
                            // to write, so the two are set as a pair. Here the value is the
                            // container's SSCC under the sscc name.
                            query_kiz_info qki = new query_kiz_info();

                            qki.subject_id = sc.StorageInvoice.Storage.MarkID.Value;
                            qki.Item = sc.SSCC.Value;
                            qki.ItemElementName = ItemChoiceType1.sscc;
                            c.Item = qki;

                            break;
                        case 220:
                            // query_hierarchy_info takes the SSCC in a dedicated sscc field, so no
                            // choice enum is set, unlike the 210 branch.
                            query_hierarchy_info qhi = new query_hierarchy_info();
                            qhi.subject_id = sc.StorageInvoice.Storage.MarkID.Value;
                            qhi.sscc = sc.SSCC.Value;
                            c.Item = qhi;

                            break;
                        case 912:
                            // A container already marked as disbanded produces no unit_unpack. The
                            // switch breaks with c.Item unset.
                            if (sc.DisbandDocument.Value == false)
                            {
                                unit_unpack uupr = new unit_unpack();

                                uupr.subject_id = sc.StorageInvoice.Storage.MarkID.Value;
                                // The K specifier writes offset information from the DateTime's
                                // Kind: a Local value gets its offset such as +03:00, a Utc value
                                // gets Z, and an Unspecified value gets nothing. Every
                                // operation_date in this method uses this format.
                                uupr.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                // The sscc array has exactly one slot because only this container
                                // is unpacked; the invoice-wide 912 case further down fills a
                                // longer array.
                                uupr.sscc = new string[1];
                                uupr.sscc[0] = sc.SSCC.Value;
                                // is_recursiveSpecified must be set together with is_recursive.
                                // Otherwise XmlSerializer omits the optional element.
                                if (sc.Recursive.Value == true)
                                {
                                    uupr.is_recursive = true;
                                    uupr.is_recursiveSpecified = true;
                                }


                                c.Item = uupr;
                            }
                            break;
                        default:
                            // Returning here skips serialization, so a container with an
                            // unsupported doctype yields the empty string rather than an empty
                            // envelope.
                            return result;
                    }
                    break;
                }
                case "STOR.ELEMENT":
                    // The cast is to INVOICE_ITEM although the case matches the ELEMENT root, so
                    // only INVOICE_ITEM objects may be passed with this root; any other ELEMENT
                    // subtype throws on the cast.
                    INVOICE_ITEM ii = (INVOICE_ITEM)bo;
                    paths.Add(ELEMENT.siaGTINSerialNumber);
                    paths.Add(INVOICE_ITEM.sipSSCC);
                    paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID));
                    paths.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaDate));
                    ii.FetchAttributes = paths;
                    ii.Fetch(true);
                    // Items without an sgtin are rejected. A filled item still returns an empty
                    // string, because no document is built for single items.
                    if (ii.GTINSerialNumber.IsEmpty == true) throw new ClientInformationException("Поле sgtin не заполнено!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                    return string.Empty;

                case "STOR.STORAGE_INVOICE":
                 
                    // The cast covers every invoice subtype, since each one shares the
                    // STOR.STORAGE_INVOICE root.
                    STORAGE_INVOICE si = (STORAGE_INVOICE)bo;
                    // The invoice is cleaned before the fetch paths are built and fetched, so the
                    // fetch below reads the post-cleanup state.
                    new Process("CleanInvoiceProcess", si) { NeedReturn = false }.Run();

                    // The paths below gather every field that any doctype branch reads, so one
                    // fetch serves whichever doctype was requested; a field newly read in a branch
                    // needs its path added here so it is loaded with the rest.
                    paths.Add(STORAGE_INVOICE.siaDate);
                    paths.Add(STORAGE_INVOICE.siaNumber);
                    paths.Add(STORAGE_INVOICE.sichMdlpPaymentType);
                    // Storage MarkID becomes subject_id in every invoice operation below and is
                    // also passed to SetDopAttrMarkMessage.
                    paths.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMark));
                    paths.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID));
                    // The scheme code decides the payment-type check before the switch and becomes
                    // recall_action_id in the 250 branch; the parent scheme's code is loaded
                    // alongside it.
                    paths.Add(new Path(STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.siaCode));
                    paths.Add(new Path(STORAGE_INVOICE.sipMarkSchemes, MARK_SCHEMES.sipMarkSchemes, MARK_SCHEMES.siaCode));
                    // The outgoing message link is loaded here; the 250 branch reads that
                    // message's MarkMessageID through the same link as the operation to recall.
                    paths.Add(new Path(STORAGE_INVOICE.sipOutMarkMessage, MARK_MESSAGE.sipSchema));
                    // The payment type's MarkType is read before the switch to fill
                    // MdlpPaymentType.
                    paths.Add(new Path(STORAGE_INVOICE.sipPaymentType, PAYMENT_TYPE.sipFinance, ENUMS.siaCode));
                    paths.Add(new Path(STORAGE_INVOICE.sipPaymentType, PAYMENT_TYPE.sichMarkType));
                    // Contract number and type, and the supplier's marking identifier, INN and
                    // KPP, feed the contract fields, the 252 and 416 shipper fallback, the 415
                    // receiver and the 702 shipper_info.
                    paths.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.siaNumber));
                    paths.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sichContractType));
                    paths.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier, GOODS_SUPPLIER.siaMarkID));
                    paths.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier, GOODS_SUPPLIER.siaInn));
                    paths.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier, GOODS_SUPPLIER.siaKpp));
                    // Item fields loaded here feed the listElems filter (serial number), the
                    // quantity check (Amount, OrdinalNumber, QuantityInPackage), loose-item
                    // detection (SSCC link) and the cost and VAT of priced orders (Price, Sum,
                    // VAT).
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaConversionId));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaPrice));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sichVAT));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaSum));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaAmount));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSSCC));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaOrdinalNumber));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaQuantityInPackage));
                    // This path reaches the payment type's MarkType through the item's
                    // SupplierContractAbr link.
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.sichMarkType));
                    // Container SSCC, Price, Vat_Value, Serial and DisbandDocument are loaded with
                    // the parent's Recursive and DisbandDocument: the order lists use SSCC and the
                    // parent link, priced orders use Price and Vat_Value, and the 912 case uses
                    // the disband and recursive flags.
                    paths.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaSSCC));
                    paths.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaPrice));
                    paths.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaSerial));

                    paths.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaVat_Value));
                    paths.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipSSCC_Parent, SHIPPING_CONTAINER.siaRecursive));
                    paths.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.sipSSCC_Parent, SHIPPING_CONTAINER.siaDisbandDocument));
                    paths.Add(new Path(STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaDisbandDocument));
                    // The bill of goods display name is what the quantity error message shows when
                    // an item has no ordinal number.
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BaseObject.SSDisplayName));
                    // The unit package types behind BillOfGoods, PrepareRemains and Remains are
                    // loaded through the cUnitPrice link; the sale, health-care and write-off
                    // branches read the remains' one to decide on a sold part.
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
                    // Remains amount and quantity per package are read by the 431 package-count
                    // check.
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.siaAmount));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.siaQuantityInPackage));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.siaAmount));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.siaQuantityInPackage));

                    // Destruction decision, reason and type are loaded per item for the 541
                    // transfer, which refuses any item without this record.
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.silDestructionItemInfo, DESTRUCTION_ITEM_INFO.siaRoszdravDecision));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.silDestructionItemInfo, DESTRUCTION_ITEM_INFO.sichDestructionReason));
                    paths.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.silDestructionItemInfo, DESTRUCTION_ITEM_INFO.sichDestructionType));

                    // StepAs paths apply only when the invoice is of that subtype, which lets one
                    // fetch serve every invoice kind handled below.
                    paths.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaMarkID));
                    // The consumer's marking identifier, INN and KPP feed the buyer, receiver_id
                    // in move orders and the form-1 receiver_info; the Return flag sets the
                    // turnover type.
                    paths.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaInn));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaKpp));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.siaReturn));

                    // For an incoming invoice these paths reach the linked outgoing invoice's
                    // storage and its Return flag, which give the shipper and receive type in 252,
                    // 416 and 702.
                    paths.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipStorage, STORAGE.siaMarkID));
                    paths.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipStorage, STORAGE.siaInn));
                    paths.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipStorage, STORAGE.siaKpp));
                    paths.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, INVOICE_WRITE_OFF_BETWEEN_STORAGE.siaReturn));

                    // The sender storage's marking identifier supplies shipper_id for 442 and the
                    // counterparty for 701.
                    paths.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipSender, STORAGE.siaMarkID));

                    // Reason, supplier marking identifier and country alpha-2 code feed the
                    // write-off checks in 415 and 552, the 417 receiver and the export country.
                    paths.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF"), INVOICE_WRITE_OFF.sichReason));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF"), INVOICE_WRITE_OFF.sipGoodsSupplier, GOODS_SUPPLIER.siaMarkID));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF"), INVOICE_WRITE_OFF.sipCountry, COUNTRY.siaAlpha2));

                    // The destruction storage's INN and KPP, the contract number and date, and the
                    // act fields feed the 541 and 542 destruction operations.
                    paths.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.sipDestructionStorage, STORAGE.siaInn));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.sipDestructionStorage, STORAGE.siaKpp));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.siaContractNumber));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.siaContractDate));

                    paths.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.silActOfDestruction, ACT_OF_DESTRUCTION.sichDestructionMethod));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.silActOfDestruction, ACT_OF_DESTRUCTION.siaActDate));
                    paths.Add(new Path(new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.silActOfDestruction, ACT_OF_DESTRUCTION.siaActNumber));

                    si.FetchAttributes = paths;

                    // Sold-part paths are added to the item collection after FetchAttributes is
                    // assigned, so they are fetched in the same round trip.
                    si.FetchAttributes.GetCollection(new Path(STORAGE_INVOICE.sicInvoiceItems)).Add(GetPathsForSoldPart());
                    si.Fetch(true, true);


                    // listElems follows the order of si.InvoiceItems, which fixes the order of
                    // serials in every order list built below.
                    List<INVOICE_ITEM> listElems = new List<INVOICE_ITEM>();
                    foreach (INVOICE_ITEM elem in si.InvoiceItems)
                    {
                        // listElems keeps only items with a serial number, and every later order
                        // list is built from it. Items without one are silently left out.
                        if (string.IsNullOrEmpty(elem.GTINSerialNumber.Value) == false)
                        {
                            listElems.Add(elem);

                            // Sale, health-care and write-off documents (521, 531, 552) allow
                            // partial packages, so they skip the quantity checks below. The item
                            // is already in listElems.
                            switch (doctype)
                            {
                                case 521:
                                case 531:
                                case 552:
                                    continue;
                            }
                            // Items with a null or zero amount skip the quantity check entirely.
                            if (elem.Amount.IsNull == false && elem.Amount.Value != 0)
                            {
                                if (elem.PrepareRemains != null)
                                {
                                    REMAINS_LINK_PACKAGE_TYPE pt = elem.PrepareRemains.GetAttribute(new StepString("cUnitPrice")) as REMAINS_LINK_PACKAGE_TYPE;
                                    if (pt != null && pt.PackageType != null)
                                    { }
                                        
                                }
                                else if (elem.BillOfGoods != null)
                                {
                                    PRODUCT_FORM pt = elem.BillOfGoods.GetAttribute(new StepString("cUnitPrice")) as PRODUCT_FORM;
                                    if (pt != null && pt.PackageType != null)
                                    { }
                                        
                                }


                                // For a move between storages, the number of packages being
                                // applied must equal the packages in the prepared remains. For
                                // example, 20 units at 10 per package gives 2, and that must match
                                // remains of 20 and 10. The division is integer division when the
                                // operands are integers, so 25 over 10 and 20 over 10 both give 2.
                                if (doctype == 431) //перемещение между складами
                                {
                                    if ((elem.TotalApplicationCount.Value / elem.QuantityInPackage.Value) !=
                                        (elem.PrepareRemains.Amount.Value / elem.PrepareRemains.QuantityInPackage.Value))
                                        throw new ClientInformationException("В элементе накладной не правильно указано количество товара!("
                                            + (elem.OrdinalNumber.IsNull == false ? elem.OrdinalNumber.Value.ToString() : elem.BillOfGoods.DisplayName) + ")", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                                }
                                else
                                {
                                    // Every other document needs exactly one whole package per
                                    // item. For example, 10 applied at 10 per package passes,
                                    // while 20 at 10 fails.
                                    if ((elem.TotalApplicationCount.Value / elem.QuantityInPackage.Value) != 1)
                                        throw new ClientInformationException("В элементе накладной не правильно указано количество товара!("
                                            + (elem.OrdinalNumber.IsNull == false ? elem.OrdinalNumber.Value.ToString() : elem.BillOfGoods.DisplayName) + ")", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                                }
                            }
                        }
                    }



                    // buyer stays null for any other invoice kind and for doctypes 531 and 552,
                    // and that null is passed on to SetDopAttrMarkMessage.
                    string buyer = null;
                    INVOICE_WRITE_OFF_BETWEEN_STORAGE icPacket = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                    // The buyer is taken only for between-storage invoices, and not for
                    // health-care or write-off documents. A missing consumer identifier is an
                    // error here.
                    if (icPacket != null && doctype != 531 && doctype != 552)
                    {
                        // The consumer link itself is required here, because its MarkID is read
                        // directly.
                        if (icPacket.Consumer.MarkID.IsNull == true)
                        {
                            throw new ClientInformationException("У склада получателя не указан \"Идентификатор места выдачи\" (Идентификатор в ИС МДЛП)!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                        }
                        else
                        {
                            buyer = icPacket.Consumer.MarkID.Value;
                        }
                    }


                    // These defaults reach SetDopAttrMarkMessage when the invoice has no contract:
                    // an empty contract number and a null type.
                    string SupplierContract = string.Empty;
                    int? SupplierContractType = null;

                    if (si.SupplierContract != null)
                    {
                        SupplierContract = si.SupplierContract.Number.Value;
                        SupplierContractType = si.SupplierContract.ContractType.Value;
                    }

                    // Both recipe parameters are read with as, so a missing or non-string
                    // parameter becomes null. RecipeSerial goes into the message attributes for
                    // every doctype, while RecipeNumber is only checked and used by 521.
                    string RecipeSerial = process.GetParameter("RecipeSerial") as string;
                    string RecipeNumber = process.GetParameter("RecipeNumber") as string;

                    // The source is the payment type's MarkType where it has one, as the invoice form
                    // shows it.
                    if (si.PaymentType != null && si.PaymentType.MarkType.IsNull == false)
                        si.MdlpPaymentType.Value = si.PaymentType.MarkType.Value;
                    // Payment type is mandatory only for schemes 415 and 416. Other schemes pass a
                    // null source on to SetDopAttrMarkMessage.
                    if (si.MdlpPaymentType.IsNull == true)
                    {
                        // This test uses the invoice's scheme code, not doctype; the 415, 416, 470
                        // and 702 branches repeat a source check keyed on doctype.
                        if (si.MarkSchemes.Code.Value == 415 || si.MarkSchemes.Code.Value == 416)
                            throw new ClientInformationException("Не указан источник финансирования!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                    }


                    // The message's extra attributes are stored before the document type is
                    // switched on. So they are written even when a later branch throws or returns
                    // empty.
                    SetDopAttrMarkMessage(mm, si.Number.Value, si.Date.Value,
                        si.Storage.MarkID.Value,
                        si.MdlpPaymentType.Value,
                        SupplierContractType,
                        SupplierContract,
                        buyer,
                        RecipeSerial);





                    // Each case checks the invoice subtype with an as cast and throws the
                    // wrong-type message on a mismatch; all cases share listElems and
                    // si.ShippingContainers and change only c.Item.
                    switch (doctype)
                    {
                        case 250:
                            // The recall carries no order list; it points at a previous operation
                            // instead.
                            recall rc = new recall();
                            rc.subject_id = si.Storage.MarkID.Value;
                            rc.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");

                            // The recall references the invoice's outgoing message identifier as
                            // the operation being recalled.
                            rc.operation_id = si.GetAttributeAsString(new Path(STORAGE_INVOICE.sipOutMarkMessage, MARK_MESSAGE.siaMarkMessageID));
                            // The recall action id is the scheme code itself.
                            rc.recall_action_id = si.MarkSchemes.Code.Value;

                            // usersText is the caller's free text; it is written unchanged as the
                            // recall reason, and both refusal branches use it the same way.
                            rc.reason = usersText; 

                            c.Item = rc;

                            break;

                        case 251:
                        {

                            // Only an outgoing between-storage invoice can be refused as sender,
                            // because receiver_id comes from its Consumer.
                            INVOICE_WRITE_OFF_BETWEEN_STORAGE writeFrom = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                            if (writeFrom != null)
                            {
                                refusal_sender rs = new refusal_sender();

                                rs.subject_id = si.Storage.MarkID.Value;

                                rs.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");

                                // The consumer storage's marking identifier names the party being
                                // refused, so the consumer link must be set.
                                rs.receiver_id = writeFrom.Consumer.MarkID.Value;
                                rs.reason = usersText;
                                // The sender refusal is sent with confirm_paused false, while the
                                // receiver refusal (252 and the 601 message path) sends true.
                                rs.confirm_paused = false;


                                // The order list holds loose items (items with no SSCC) followed
                                // by top-level containers (containers with no parent). Nested ones
                                // are covered by their parents. The count loops must use the same
                                // filters as the fill loops, or the arrays get the wrong size.
                                refusal_senderOrder_details ordDet = new refusal_senderOrder_details();
                                // For example, 3 loose items, 2 items inside container A,
                                // top-level container A and its child B give 3 + 1 = 4 slots,
                                // because the 2 contained items and B are covered by A.
                                int itemsCount = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        itemsCount++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        itemsCount++;
                                    }
                                }

                                ordDet.Items = new string[itemsCount];
                                ordDet.ItemsElementName = new ItemsChoiceType[itemsCount];
                                // j runs across both fill loops, so loose items take the first
                                // slots and top-level containers continue after them; in the
                                // example above, slots 0 to 2 hold serials and slot 3 holds the
                                // SSCC of A.
                                int j = 0;
                                for (int i = 0; i < listElems.Count; i++)
                                {
                                    INVOICE_ITEM item = listElems[i];
                                    if (item.SSCC == null)
                                    {
                                        // Each slot pairs a value with a choice name, ki_kitu_id
                                        // for a serial and sscc for a container, so the two arrays
                                        // must stay index-aligned for the serializer.
                                        ordDet.Items[j] = item.GTINSerialNumber.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType.ki_kitu_id;
                                        j++;
                                    }
                                }

                                for (int i = 0; i < si.ShippingContainers.Count; i++)
                                {
                                    // The indexed loop casts each entry, so ShippingContainers
                                    // must hold only SHIPPING_CONTAINER objects.
                                    SHIPPING_CONTAINER item = (SHIPPING_CONTAINER)si.ShippingContainers[i];
                                    if (item.SSCC_Parent == null)
                                    {
                                        ordDet.Items[j] = item.SSCC.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType.sscc;
                                        j++;
                                    }
                                }
                                rs.order_details = ordDet;

                                c.Item = rs;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;
                        }

                        case 252:

                            // A receiver-side refusal needs an incoming invoice of type
                            // STORAGE_INVOICE_ADD.
                            STORAGE_INVOICE_ADD writeFrom2 = si as STORAGE_INVOICE_ADD;
                            if (writeFrom2 != null)
                            {
                                refusal_receiver rr = new refusal_receiver();

                                rr.subject_id = si.Storage.MarkID.Value;

                                rr.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                // When the incoming invoice is linked to an outgoing
                                // between-storage invoice, that invoice's storage is the shipper.
                                if (writeFrom2.InvoiceWriteOffBetweenStorage != null)
                                {
                                    rr.shipper_id = writeFrom2.InvoiceWriteOffBetweenStorage.Storage.MarkID.Value;

                                }
                                else
                                {
                                    // Without a linked between-storage invoice, the shipper falls
                                    // back to the contract's supplier. That needs SupplierContract
                                    // to be present.
                                    rr.shipper_id = si.SupplierContract.GoodsSupplier.MarkID.Value;
                                }
                                // The check covers both sources, so a missing supplier identifier
                                // and an empty source-storage identifier both stop the refusal
                                // with the supplier message.
                                if (string.IsNullOrEmpty(rr.shipper_id) == true)
                                    throw new ClientInformationException("У поставщика в договоре не указан код маркировки!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            
                                rr.reason = usersText;
                                rr.confirm_paused = true;


                                // The list is built as in 251 but with the receiver-side
                                // ItemsChoiceType1 enum; each operation class has its own choice
                                // enum, so the values are not interchangeable.
                                refusal_receiverOrder_details ordDet = new refusal_receiverOrder_details();
                                int itemsCount = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        itemsCount++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        itemsCount++;
                                    }
                                }

                                ordDet.Items = new string[itemsCount];
                                ordDet.ItemsElementName = new ItemsChoiceType1[itemsCount];
                                int j = 0;
                                for (int i = 0; i < listElems.Count; i++)
                                {
                                    INVOICE_ITEM item = listElems[i];
                                    if (item.SSCC == null)
                                    {
                                        ordDet.Items[j] = item.GTINSerialNumber.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType1.ki_kitu_id;
                                        j++;
                                    }
                                }

                                for (int i = 0; i < si.ShippingContainers.Count; i++)
                                {
                                    SHIPPING_CONTAINER item = (SHIPPING_CONTAINER)si.ShippingContainers[i];
                                    if (item.SSCC_Parent == null)
                                    {
                                        ordDet.Items[j] = item.SSCC.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType1.sscc;
                                        j++;
                                    }
                                }
                                rr.order_details = ordDet;


                                c.Item = rr;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;
                        case 253:
                            // 253 always throws, so no operation is ever built for it.
                            throw new ClientInformationException("Указанная схема не реализована!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                        case 391:
                            // WithdrawalReason is cast directly, so it must be supplied as an int.
                            // ReasonReturn is optional, and its Specified flag is set only when it
                            // is present.
                            int wReason = (int)process.GetParameter("WithdrawalReason");
                            int? WReasonReturn = process.GetParameter("ReasonReturn") as int?;

                            // return_to_circulation uses the invoice's own number and date as its
                            // document reference, plus the withdrawal reason supplied by the
                            // caller.
                            return_to_circulation rt = new return_to_circulation();

                            rt.subject_id = si.Storage.MarkID.Value;
                            rt.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                            rt.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                            rt.doc_num = si.Number.Value;
                            rt.withdrawal_reason = wReason;
                            if (WReasonReturn.HasValue)
                            {
                                rt.reason_return = WReasonReturn.Value;
                                rt.reason_returnSpecified = true;
                            }



                            // Return to circulation lists every serial in listElems, whether or
                            // not the item sits in a container.
                            rt.order_details = new string[listElems.Count];
                            // itemCount walks listElems in order, so order_details ends up exactly
                            // as long as listElems and fully filled; an empty listElems gives an
                            // empty array.
                            int itemCount = 0;
                            foreach (ELEMENT item in listElems)
                            {
                                rt.order_details[itemCount] = item.GTINSerialNumber.Value;
                                itemCount++;
                            }
                            c.Item = rt;
                            break;

                        case 415:
                            // Contract and source are checked before the subtype, so these
                            // messages appear even for a wrong invoice kind.
                            if (si.SupplierContract == null)
                                throw new ClientInformationException("Не указан договор!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            if (si.MdlpPaymentType.IsNull == true)
                                throw new ClientInformationException("Не указан источник финансирования!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            // Move orders accept an outgoing between-storage invoice or a plain
                            // write-off; any other kind reaches the wrong-type message.
                            if (si is INVOICE_WRITE_OFF_BETWEEN_STORAGE || si is INVOICE_WRITE_OFF)
                            {
                                INVOICE_WRITE_OFF_BETWEEN_STORAGE writeFrom = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                                INVOICE_WRITE_OFF write = si as INVOICE_WRITE_OFF;

                                if (write != null)
                                {
                                    // For a write-off the receiver is the contract supplier, so
                                    // its marking identifier must be filled.
                                    if (si.SupplierContract.GoodsSupplier.MarkID.IsEmpty == true)
                                        throw new ClientInformationException("У поставщика в договоре не указан код маркировки!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                                    // A plain write-off sent as a move order must carry reason 5.
                                    if (write.Reason.Value != 5)
                                        throw new ClientInformationException("Не правильно указана причина списания!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                                }


                                move_order mo = new move_order();
                                mo.subject_id = si.Storage.MarkID.Value;
                                // Between-storage moves go to the consumer storage, and write-offs
                                // go back to the contract supplier.
                                if (writeFrom != null)
                                {
                                    mo.receiver_id = writeFrom.Consumer.MarkID.Value;
                                }
                                else
                                {
                                    mo.receiver_id = si.SupplierContract.GoodsSupplier.MarkID.Value;
                                }
                                mo.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                mo.doc_num = si.Number.Value;
                                mo.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                              

                                // Turnover type 2 is used for a flagged return between storages or
                                // for any write-off. Everything else gets 1.
                                mo.turnover_type = (writeFrom != null && writeFrom.Return.Value == true ) || write != null ? 2 : 1;
                                // Source and contract fields are copied from the invoice; the
                                // checks at the top of this case make sure both exist.
                                mo.source = si.MdlpPaymentType.Value;
                                mo.contract_type = si.SupplierContract.ContractType.Value;
                                mo.contract_num = si.SupplierContract.Number.Value;

                                // The count is the same as in the refusal lists: loose items plus
                                // top-level containers.
                                int countOrd = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                mo.order_details = new move_orderUnion[countOrd];
                                int j = 0;
                                // Containers go before loose items here, which is the reverse of
                                // the refusal and accept lists. The counted total is the same
                                // either way.
                                foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
                                {
                                    if (sc.SSCC_Parent == null)
                                    {
                                        // Container entries carry a cost and VAT of their own and
                                        // wrap the SSCC in an sscc_detail, while item entries put
                                        // the serial string directly in Item.
                                        move_orderUnion uni = new move_orderUnion();
                                        // Missing container price or VAT is sent as 0 here and in
                                        // 470, but 416 and 702 read Value with no null check.
                                        uni.cost = sc.Price.IsNull == true ? 0 : sc.Price.Value;
                                        uni.vat_value = sc.Vat_Value.IsNull == true ? 0 : sc.Vat_Value.Value;

                                        move_orderUnionSscc_detail it = new move_orderUnionSscc_detail();
                                        it.sscc = sc.SSCC.Value;

                                        uni.Item = it;
                                        mo.order_details[j] = uni;

                                        j++;
                                    }
                                }
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        move_orderUnion ar_uni = new move_orderUnion();
                                        // Move orders cost an item by its line sum, while 416 and
                                        // 702 use the unit Price.
                                        ar_uni.cost = (decimal)item.GetAttribute(INVOICE_ITEM.siaSum);
                                        // VAT for an item comes from STORAGE_INVOICE.GetVatValue,
                                        // the same call used by 416, 441, 470 and 702.
                                        ar_uni.vat_value = STOR.Entities.STORAGE_INVOICE.GetVatValue(item);


                                        // Item holds either a serial string or an sscc_detail
                                        // object; the 601 refusal branch reads notification
                                        // entries back by testing for exactly these two shapes.
                                        ar_uni.Item = item.GTINSerialNumber.Value;

                                        mo.order_details[j] = ar_uni;
                                        j++;
                                    }
                                }


                                c.Item = mo;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;
                        //приемка перемещения
                        case 416:
                            // The receipt follows the 415 order: contract and source first, then
                            // the incoming subtype.
                            if (si.SupplierContract == null)
                                throw new ClientInformationException("Не указан договор!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            if (si.MdlpPaymentType.IsNull == true)
                                throw new ClientInformationException("Не указан источник финансирования!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            STORAGE_INVOICE_ADD writeFrom3 = si as STORAGE_INVOICE_ADD;
                            if (writeFrom3 != null)
                            {
                                receive_order ro = new receive_order();
                                // The subject is the receiving storage of the incoming invoice.
                                ro.subject_id = writeFrom3.Storage.MarkID.Value;

                                if (writeFrom3.InvoiceWriteOffBetweenStorage != null)
                                {
                                    ro.shipper_id = writeFrom3.InvoiceWriteOffBetweenStorage.Storage.MarkID.Value;
                                    // A return flag on the source invoice makes the receive type
                                    // 2. Direct supplier receipts are always 1.
                                    ro.receive_type = writeFrom3.InvoiceWriteOffBetweenStorage.Return.Value == true ? 2 : 1;
                                }
                                else
                                {
                                    // A direct supplier receipt takes the contract supplier as
                                    // shipper.
                                    ro.receive_type = 1;
                                    ro.shipper_id = si.SupplierContract.GoodsSupplier.MarkID.Value;
                                }

                                // Null and empty shipper identifiers are both refused, whichever
                                // source supplied them.
                                if (string.IsNullOrEmpty(ro.shipper_id) == true)
                                    throw new ClientInformationException("У поставщика в договоре не указан код маркировки!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                                ro.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                ro.doc_num = si.Number.Value;
                                ro.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                              
                                ro.source = si.MdlpPaymentType.Value;
                                // writeFrom3 is si itself, so these contract reads refer to the
                                // si.SupplierContract checked above.
                                ro.contract_type = writeFrom3.SupplierContract.ContractType.Value;
                                ro.contract_num = writeFrom3.SupplierContract.Number.Value;

                                int countOrd = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                // Containers come first and loose items after, as in 415.
                                ro.order_details = new receive_orderUnion[countOrd];
                                int j = 0;
                                foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
                                {
                                    if (sc.SSCC_Parent == null)
                                    {
                                        receive_orderUnion uni = new receive_orderUnion();
                                        uni.cost = sc.Price.Value;
                                        uni.vat_value = sc.Vat_Value.Value;

                                        receive_orderUnionSscc_detail it = new receive_orderUnionSscc_detail();
                                        it.sscc = sc.SSCC.Value;

                                        uni.Item = it;
                                        ro.order_details[j] = uni;

                                        j++;
                                    }
                                }
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        receive_orderUnion ar_uni = new receive_orderUnion();
                                        ar_uni.cost = item.Price.Value;
                                        ar_uni.vat_value = STOR.Entities.STORAGE_INVOICE.GetVatValue(item);

                                        ar_uni.Item = item.GTINSerialNumber.Value;

                                        ro.order_details[j] = ar_uni;
                                        j++;
                                    }
                                }

                                c.Item = ro;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;

                        case 417:
                            // Returns to a supplier are built only from a write-off invoice.
                            INVOICE_WRITE_OFF writeFrom4 = si as INVOICE_WRITE_OFF;
                            if (writeFrom4 != null)
                            {
                                // The supplier link and its marking identifier are both required,
                                // because the supplier is the receiver of the return.
                                if (writeFrom4.GoodsSupplier == null || writeFrom4.GoodsSupplier.MarkID.IsNull == true)
                                    throw new ClientInformationException("Не указан поставщик или у поставщика не заполнен Идентификатор в ИС МДЛП!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                                // move_return carries no cost, VAT, contract or source, so none of
                                // those checks run for 417.
                                move_return mr = new move_return();
                                mr.subject_id = writeFrom4.Storage.MarkID.Value;
                                mr.receiver_id = writeFrom4.GoodsSupplier.MarkID.Value;
                                mr.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                mr.doc_num = si.Number.Value;
                                mr.doc_date = si.Date.Value.ToString("dd.MM.yyyy");



                                int countOrd = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                // The order list is a choice list again, with containers first and
                                // loose items after, tagged sscc and ki_kitu_id.
                                mr.order_details = new move_returnOrder_details();
                                mr.order_details.Items = new string[countOrd];
                                mr.order_details.ItemsElementName = new ItemsChoiceType15[countOrd];
                                int j = 0;
                                foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
                                {
                                    if (sc.SSCC_Parent == null)
                                    {
                                        mr.order_details.Items[j] = sc.SSCC.Value;
                                        mr.order_details.ItemsElementName[j] = ItemsChoiceType15.sscc;

                                        j++;
                                    }
                                }
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        mr.order_details.Items[j] = item.GTINSerialNumber.Value;
                                        mr.order_details.ItemsElementName[j] = ItemsChoiceType15.ki_kitu_id;
                                        j++;
                                    }
                                }


                                c.Item = mr;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;
                        case 431:
                            // A move between places needs an outgoing between-storage invoice, and
                            // the consumer storage receives it.
                            INVOICE_WRITE_OFF_BETWEEN_STORAGE writeOffBetwen = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                            if (writeOffBetwen != null)
                            {
                                if (writeOffBetwen.Consumer.MarkID.IsNull == true)
                                    throw new ClientInformationException("У получателя не указан Идентификатор в ИС Маркировка!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                                // move_place has no prices or contract data; it lists only serials
                                // and SSCCs.
                                move_place mp = new move_place();
                                mp.subject_id = writeOffBetwen.Storage.MarkID.Value;
                                mp.receiver_id = writeOffBetwen.Consumer.MarkID.Value;
                                mp.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                mp.doc_num = si.Number.Value;
                                mp.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                                int countOrd = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                // Containers come first and loose items after, tagged with
                                // ItemsChoiceType16.
                                move_placeOrder_details ordDet = new move_placeOrder_details();
                                ordDet.Items = new string[countOrd];
                                ordDet.ItemsElementName = new ItemsChoiceType16[countOrd];
                                int j = 0;
                                foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
                                {
                                    if (sc.SSCC_Parent == null)
                                    {
                                        ordDet.Items[j] = sc.SSCC.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType16.sscc;

                                        j++;
                                    }
                                }
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        ordDet.Items[j] = item.GTINSerialNumber.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType16.ki_kitu_id;
                                        j++;
                                    }
                                }


                                mp.order_details = ordDet;

                                c.Item = mp;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            break;

                        // отгрузка перемещения по форме 1
                        case 441:
                            // The contract is needed for contract_type; the source is not checked
                            // for form-1 shipments.
                            if (si.SupplierContract == null)
                                throw new ClientInformationException("Не указан договор!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                            INVOICE_WRITE_OFF_BETWEEN_STORAGE writeFrom5 = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                            if (writeFrom5 != null)
                            {
                                move_unregistered_order muo = new move_unregistered_order();

                                muo.subject_id = writeFrom5.Storage.MarkID.Value;
                                muo.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                muo.receiver_info = new move_unregistered_orderReceiver_info();
                                // The receiver is identified by the consumer storage's INN and
                                // KPP, wrapped as the UL choice inside receiver_inn, not by a
                                // marking identifier.
                                move_unregistered_orderReceiver_infoReceiver_inn inn = new move_unregistered_orderReceiver_infoReceiver_inn();
                                move_unregistered_orderReceiver_infoReceiver_innUL ul = new move_unregistered_orderReceiver_infoReceiver_innUL();
                                ul.inn = writeFrom5.Consumer.Inn.Value;
                                ul.kpp = writeFrom5.Consumer.Kpp.Value;
                                inn.Item = ul;

                                muo.receiver_info.Item = inn;

                                muo.contract_type = writeFrom5.SupplierContract.ContractType.Value;
                                muo.doc_num = si.Number.Value;
                                muo.doc_date = si.Date.Value.ToString("dd.MM.yyyy");



                                // Form-1 shipment lists every serialized item, including those
                                // inside containers, and has no SSCC entries.
                                muo.order_details = new move_unregistered_orderUnion[listElems.Count];
                                int j = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    move_unregistered_orderUnion ar_uni = new move_unregistered_orderUnion();
                                    // Form-1 items are priced by line sum with VAT from
                                    // GetVatValue, one entry per serialized item.
                                    ar_uni.cost = (decimal)item.GetAttribute(INVOICE_ITEM.siaSum);
                                    ar_uni.vat_value = STOR.Entities.STORAGE_INVOICE.GetVatValue(item);
                                    ar_uni.Item = item.GTINSerialNumber.Value;

                                    muo.order_details[j] = ar_uni;
                                    j++;
                                }

                                c.Item = muo;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            break;

                        // принятие перемещения по форме 1
                        case 442:
                            // Form-1 acceptance needs the contract link and an incoming invoice;
                            // the shipper comes from the Sender storage, so Sender must be set.
                            if (si.SupplierContract == null)
                                throw new ClientInformationException("Не указан договор!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            STORAGE_INVOICE_ADD writeFrom6 = si as STORAGE_INVOICE_ADD;
                            if (writeFrom6 != null)
                            {
                                receive_unregistered_order ruo = new receive_unregistered_order();

                                ruo.subject_id = writeFrom6.Storage.MarkID.Value;
                                ruo.shipper_id = writeFrom6.Sender.MarkID.Value;

                                ruo.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                ruo.doc_num = si.Number.Value;
                                ruo.doc_date = si.Date.Value.ToString("dd.MM.yyyy");


                                // Loose items come first and top-level containers after, as in the
                                // refusal lists.
                                receive_unregistered_orderOrder_details ordDet = new receive_unregistered_orderOrder_details();
                                int itemsCount = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        itemsCount++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        itemsCount++;
                                    }
                                }

                                ordDet.Items = new string[itemsCount];
                                ordDet.ItemsElementName = new ItemsChoiceType17[itemsCount];
                                int j = 0;
                                for (int i = 0; i < listElems.Count; i++)
                                {
                                    INVOICE_ITEM item = listElems[i];
                                    if (item.SSCC == null)
                                    {
                                        ordDet.Items[j] = item.GTINSerialNumber.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType17.ki_kitu_id;
                                        j++;
                                    }
                                }

                                for (int i = 0; i < si.ShippingContainers.Count; i++)
                                {
                                    SHIPPING_CONTAINER item = (SHIPPING_CONTAINER)si.ShippingContainers[i];
                                    if (item.SSCC_Parent == null)
                                    {
                                        ordDet.Items[j] = item.SSCC.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType17.sscc;
                                        j++;
                                    }
                                }

                                ruo.order_details = ordDet;

                                c.Item = ruo;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            break;



                        // отгрузка перемещения по форме 2
                        case 470:
                            // Form-2 shipment checks contract and source before the subtype, as
                            // 415 does.
                            if (si.SupplierContract == null)
                                throw new ClientInformationException("Не указан договор!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            if (si.MdlpPaymentType.IsNull == true)
                                throw new ClientInformationException("Не указан источник финансирования!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                            INVOICE_WRITE_OFF_BETWEEN_STORAGE writeFrom7 = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                            if (writeFrom7 != null)
                            {
                                move_state_dispatch mo = new move_state_dispatch();
                                mo.subject_id = si.Storage.MarkID.Value;
                                mo.receiver_id = writeFrom7.Consumer.MarkID.Value;
                                mo.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                mo.doc_num = si.Number.Value;
                                mo.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                                // Form-2 dispatch sends the source and the contract number but no
                                // contract_type.
                                mo.source = si.MdlpPaymentType.Value;
                                mo.contract_num = si.SupplierContract.Number.Value;

                                int countOrd = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                mo.order_details = new move_state_dispatchUnion[countOrd];
                                int j = 0;
                                // Entries follow the 415 layout: an sscc_detail for each top-level
                                // container, then a serial string for each loose item.
                                foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
                                {
                                    if (sc.SSCC_Parent == null)
                                    {
                                        move_state_dispatchUnion uni = new move_state_dispatchUnion();
                                        uni.cost = sc.Price.IsNull == true ? 0 : sc.Price.Value;
                                        uni.vat_value = sc.Vat_Value.IsNull == true ? 0 : sc.Vat_Value.Value;

                                        move_state_dispatchUnionSscc_detail it = new move_state_dispatchUnionSscc_detail();
                                        it.sscc = sc.SSCC.Value;

                                        uni.Item = it;
                                        mo.order_details[j] = uni;

                                        j++;
                                    }
                                }
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        move_state_dispatchUnion ar_uni = new move_state_dispatchUnion();
                                        ar_uni.cost = (decimal)item.GetAttribute(INVOICE_ITEM.siaSum);
                                        ar_uni.vat_value = STOR.Entities.STORAGE_INVOICE.GetVatValue(item);


                                        ar_uni.Item = item.GTINSerialNumber.Value;

                                        mo.order_details[j] = ar_uni;
                                        j++;
                                    }
                                }


                                c.Item = mo;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                            break;

                        // принятие перемещения по форме 2
                        case 471:

                            // Form-2 acceptance builds state_dispatch from an outgoing
                            // between-storage invoice, with the invoice's storage as subject and
                            // its consumer as receiver, as the shipment does.
                            INVOICE_WRITE_OFF_BETWEEN_STORAGE writeFrom8 = si as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                            if (writeFrom8 != null)
                            {
                                state_dispatch sd = new state_dispatch();

                                sd.subject_id = si.Storage.MarkID.Value;
                                sd.receiver_id = writeFrom8.Consumer.MarkID.Value;

                                sd.doc_num = si.Number.Value;
                                sd.doc_date = si.Date.Value.ToString("dd.MM.yyyy");


                                sd.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");


                                int countOrd = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        countOrd++;
                                    }
                                }

                                // The order list uses ItemsChoiceType18, with containers first.
                                sd.order_details = new state_dispatchOrder_details();
                                sd.order_details.Items = new string[countOrd];
                                sd.order_details.ItemsElementName = new ItemsChoiceType18[countOrd];
                                int j = 0;
                                foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
                                {
                                    if (sc.SSCC_Parent == null)
                                    {
                                        sd.order_details.Items[j] = sc.SSCC.Value;
                                        sd.order_details.ItemsElementName[j] = ItemsChoiceType18.sscc;

                                        j++;
                                    }
                                }
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        sd.order_details.Items[j] = item.GTINSerialNumber.Value;
                                        sd.order_details.ItemsElementName[j] = ItemsChoiceType18.ki_kitu_id;
                                        j++;
                                    }
                                }

                                c.Item = sd;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                            break;
               

                        case 521:
                            // A sale needs at least one serialized item. RecipeDate is then cast
                            // without a null check, so it must be supplied.
                            if (listElems.Count == 0)
                            {
                                throw new ClientInformationException("Не найден ни один элемент для отправки!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            }

                            DateTime recipeDate = (DateTime)process.GetParameter("RecipeDate");


                            // IsNullOrEmpty refuses empty strings as well as the nulls that the as
                            // casts produce.
                            if (string.IsNullOrEmpty(RecipeSerial) || string.IsNullOrEmpty(RecipeNumber))
                                throw new ClientInformationException("Не указан номер или серия рецепта!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                            recipe r = new recipe();

                            r.subject_id = si.Storage.MarkID.Value;
                            r.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                            // The document date is the recipe date from the process, not the
                            // invoice date.
                            r.doc_date = recipeDate.ToString("dd.MM.yyyy");
                            r.doc_series = RecipeSerial;
                            r.doc_num = RecipeNumber;


                            // A sale entry exists for every serialized item, whether or not it
                            // sits in a container; no SSCC entries are sent.
                            r.order_details = new recipeUnion[listElems.Count];
                            int countRem = 0;
                            foreach (INVOICE_ITEM item in listElems)
                            {
                                r.order_details[countRem] = new recipeUnion();
                                r.order_details[countRem].sgtin = item.GTINSerialNumber.Value;
                                // Remains is preferred, and PrepareRemains is the fallback. If
                                // both are null, GetAttribute fails.
                                REMAINS rem = item.Remains == null ? item.PrepareRemains : item.Remains;
                                REMAINS_LINK_PACKAGE_TYPE pt = rem.GetAttribute(new StepString("cUnitPrice")) as REMAINS_LINK_PACKAGE_TYPE;
                                if (pt != null)
                                {
                                    // A sold part is sent only for a fractional amount or when the
                                    // item's package type differs from the remains' unit package
                                    // type. Otherwise the whole pack is implied.
                                    if (item.Amount.Value < 1 || BaseObject.Equals(pt.PackageType, item.PackageType) == false)
                                    {
                                        // GetSoldPart gets the item, the process and the remains
                                        // record chosen above. For example, an item with Amount
                                        // 0.5 gets a sold part, while Amount 1 with the same
                                        // package type as the remains' unit gets none.
                                        r.order_details[countRem].sold_part = GetSoldPart(item, process, rem);
                                    }
                                }

                                countRem++;
                            }
                            c.Item = r;
                            break;

                        case 531:
                            // Health-care issue is built like the sale, with the invoice's date
                            // and number in place of recipe data and no empty-list check, so an
                            // invoice without serialized items gives an empty order list.
                            health_care hc = new health_care();
                            hc.subject_id = si.Storage.MarkID.Value;
                            hc.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                            hc.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                            hc.doc_num = si.Number.Value;

                            hc.order_details = new health_careUnion[listElems.Count];

                            int countRem2 = 0;
                            foreach (INVOICE_ITEM item in listElems)
                            {
                                hc.order_details[countRem2] = new health_careUnion();
                                hc.order_details[countRem2].sgtin = item.GTINSerialNumber.Value;
                                REMAINS rem = item.Remains == null ? item.PrepareRemains : item.Remains;
                                REMAINS_LINK_PACKAGE_TYPE pt = rem.GetAttribute(new StepString("cUnitPrice")) as REMAINS_LINK_PACKAGE_TYPE;
                                if (pt != null)
                                {
                                    if (item.Amount.Value < 1 || BaseObject.Equals(pt.PackageType, item.PackageType) == false)
                                    {
                                        hc.order_details[countRem2].sold_part = GetSoldPart(item, process, rem);
                                    }
                                }

                                countRem2++;
                            }
                            c.Item = hc;
                            break;


                        case 541:

                            // A destruction transfer needs a destruction invoice, and the storage
                            // doing the destruction is named by INN and KPP.
                            INVOICE_OF_DESTRUCTION iod = si as INVOICE_OF_DESTRUCTION;
                            if (iod != null)
                            {
                                move_destruction md = new move_destruction();
                                md.subject_id = iod.Storage.MarkID.Value;
                                md.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                md.destruction_org = new org_address_type();
                                org_address_typeUL ul = new org_address_typeUL();
                                ul.inn = iod.DestructionStorage.Inn.Value;
                                ul.kpp = iod.DestructionStorage.Kpp.Value;
                                md.destruction_org.Item = ul;
                                // The contract number and date become doc_num and doc_date, while
                                // the invoice's own number and date become the act number and act
                                // date.
                                md.doc_num = iod.ContractNumber.Value;
                                md.doc_date = iod.ContractDate.Value.ToString("dd.MM.yyyy");
                                md.act_number = iod.Number.Value;
                                md.act_date = iod.Date.Value.ToString("dd.MM.yyyy");

                                md.order_details = new move_destructionDetail[listElems.Count];

                                int countRem3 = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    // Every item in a destruction transfer needs destruction info.
                                    // One missing record aborts the whole document.
                                    if (item.DestructionItemInfo == null)
                                        throw new ClientInformationException("Ошибка создания документа в МДЛУ! У элемента накладной отсутствует информация об уничтожении!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                                    move_destructionDetail dd = new move_destructionDetail();
                                    dd.Item = item.GTINSerialNumber.Value;
                                    // Decision, type and reason are copied unchanged from the
                                    // item's destruction record.
                                    dd.decision = item.DestructionItemInfo.RoszdravDecision.Value;
                                    dd.destruction_type = item.DestructionItemInfo.DestructionType.Value;
                                    dd.reason_for_destruction = item.DestructionItemInfo.DestructionReason.Value;

                                    md.order_details[countRem3] = dd;

                                    countRem3++;
                                }

                                c.Item = md;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;
                        // уничтожение
                        case 542:
                            INVOICE_OF_DESTRUCTION iod2 = si as INVOICE_OF_DESTRUCTION;
                            if (iod2 != null)
                            {
                                // Destruction itself requires the act: its method, number and date
                                // fill the operation, and the destruction storage's INN and KPP
                                // name the organisation.
                                if (iod2.ActOfDestruction != null)
                                {
                                    destruction dr = new destruction();
                                    dr.subject_id = iod2.Storage.MarkID.Value;
                                    dr.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                    dr.destruction_method = iod2.ActOfDestruction.DestructionMethod.Value;
                                    dr.destruction_org = new destructionDestruction_org();
                                    org_address_typeUL ul = new org_address_typeUL();
                                    ul.inn = iod2.DestructionStorage.Inn.Value;
                                    ul.kpp = iod2.DestructionStorage.Kpp.Value;
                                    dr.destruction_org.Item = ul;
                                    dr.doc_num = iod2.ActOfDestruction.ActNumber.Value;
                                    dr.doc_date = iod2.ActOfDestruction.ActDate.Value.ToString("dd.MM.yyyy");


                                    // Each serial is tagged sgtin_detailInn; the two arrays share
                                    // one index and one length.
                                    dr.order_details = new destructionOrder_details();
                                    dr.order_details.ItemsElementName = new ItemsChoiceType22[listElems.Count];
                                    dr.order_details.Items = new string[listElems.Count];

                                    int countDest = 0;

                                    foreach (INVOICE_ITEM item in listElems)
                                    {
                                        dr.order_details.ItemsElementName[countDest] = ItemsChoiceType22.sgtin_detailInn;
                                        dr.order_details.Items[countDest] = item.GTINSerialNumber.Value;
                                        countDest++;
                                    }


                                    c.Item = dr;
                                }
                                else throw new ClientInformationException("Отсутствует акт уничтожения!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;


                        // списание
                        case 552:
                            INVOICE_WRITE_OFF iw = si as INVOICE_WRITE_OFF;
                            if (iw != null)
                            {
                                // Reasons below 6 are refused for marked goods.
                                if (iw.Reason.Value < 6)
                                    throw new ClientInformationException("Неверно указана причина списания для маркированного товара!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                                withdrawal wd = new withdrawal();
                                wd.subject_id = iw.Storage.MarkID.Value;
                                wd.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                wd.doc_num = si.Number.Value;
                                wd.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                                // The write-off reason code is sent unchanged as withdrawal_type,
                                // and it also selects the export country rule below.
                                wd.withdrawal_type = iw.Reason.Value;
                                // An export country code is added only for reasons 24 and 26, and
                                // only when a country is set. Otherwise it is omitted.
                                if ((iw.Reason.Value == 24 || iw.Reason.Value == 26) && iw.Country != null)
                                {
                                    wd.export_country_code = iw.Country.Alpha2.Value;
                                }

                                // order_details is typed object[] and holds one withdrawalSgtin
                                // per serialized item.
                                wd.order_details = new object[listElems.Count];

                                int countRem4 = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    withdrawalSgtin se = new withdrawalSgtin();
                                    se.Value = item.GTINSerialNumber.Value;

                                    REMAINS rem = item.Remains == null ? item.PrepareRemains : item.Remains;

                                    REMAINS_LINK_PACKAGE_TYPE pt = rem.GetAttribute(new StepString("cUnitPrice")) as REMAINS_LINK_PACKAGE_TYPE;
                                    if (pt != null)
                                    {
                                        if (item.Amount.Value < 1 || BaseObject.Equals(pt.PackageType, item.PackageType) == false)
                                        {
                                            // The part comes from GetSoldPart under the same rule
                                            // as the sale, but it is written to withdrawal_part.
                                            se.withdrawal_part = GetSoldPart(item, process, rem);
                                        }
                                    }

                                    wd.order_details[countRem4] = se;

                                    countRem4++;
                                }

                                c.Item = wd;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            break;


                        // Приемка 
                        case 701:
                            // Acceptance needs an incoming invoice.
                            STORAGE_INVOICE_ADD writeFrom9 = si as STORAGE_INVOICE_ADD;
                            if (writeFrom9 != null)
                            {
                                accept acc = new accept();
                                acc.subject_id = si.Storage.MarkID.Value;
                                // The counterparty is the sender storage if one is set, and
                                // otherwise the contract's supplier. Only null is rejected, so an
                                // empty identifier passes.
                                acc.counterparty_id = writeFrom9.Sender != null ? writeFrom9.Sender.MarkID.Value : writeFrom9.SupplierContract.GoodsSupplier.MarkID.Value;
                                if (acc.counterparty_id == null)
                                    throw new ClientInformationException("В накладной не указан отправитель или у поставщика в договоре не указан код маркировки!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                                acc.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK"); ;
                                acc.confirm_paused = false;
                                // Loose items come first and top-level containers after, tagged
                                // with ItemsChoiceType42.
                                acceptOrder_details ordDet = new acceptOrder_details();
                                int itemsCount = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        itemsCount++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        itemsCount++;
                                    }
                                }

                                ordDet.Items = new string[itemsCount];
                                ordDet.ItemsElementName = new ItemsChoiceType42[itemsCount];
                                int j = 0;
                                for (int i = 0; i < listElems.Count; i++)
                                {
                                    INVOICE_ITEM item = listElems[i];
                                    if (item.SSCC == null)
                                    {
                                        ordDet.Items[j] = item.GTINSerialNumber.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType42.ki_kitu_id;
                                        j++;
                                    }
                                }

                                for (int i = 0; i < si.ShippingContainers.Count; i++)
                                {
                                    SHIPPING_CONTAINER item = (SHIPPING_CONTAINER)si.ShippingContainers[i];
                                    if (item.SSCC_Parent == null)
                                    {
                                        ordDet.Items[j] = item.SSCC.Value;
                                        ordDet.ItemsElementName[j] = ItemsChoiceType42.sscc;
                                        j++;
                                    }
                                }
                                acc.order_details = ordDet;

                                c.Item = acc;

                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                            break;
                        // Оприходование 
                        case 702:
                            // Only the source is checked up front; SupplierContract is read below
                            // for the contract fields, so it must be set.
                            if (si.MdlpPaymentType.IsNull == true)
                                throw new ClientInformationException("Не указан источник финансирования!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            STORAGE_INVOICE_ADD writeFrom10 = si as STORAGE_INVOICE_ADD;
                            if (writeFrom10 != null)
                            {
                                posting pos = new posting();
                                pos.subject_id = si.Storage.MarkID.Value;
                                pos.shipper_info = new postingShipper_info();
                                // A linked outgoing invoice supplies the shipper's INN and KPP
                                // from its storage; otherwise the contract supplier's are used.
                                if (writeFrom10.InvoiceWriteOffBetweenStorage != null)
                                {
                                    pos.shipper_info.inn = writeFrom10.InvoiceWriteOffBetweenStorage.Storage.Inn.Value;
                                    pos.shipper_info.kpp = writeFrom10.InvoiceWriteOffBetweenStorage.Storage.Kpp.Value;
                                }
                                else
                                {
                                    pos.shipper_info.inn = si.SupplierContract.GoodsSupplier.Inn.Value;
                                    pos.shipper_info.kpp = si.SupplierContract.GoodsSupplier.Kpp.Value;
                                }
                                // Only the INN is required. An empty KPP is sent as is.
                                if (string.IsNullOrEmpty(pos.shipper_info.inn) == true)
                                    throw new ClientInformationException("У поставщика в договоре не указан Инн!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                                pos.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");
                                pos.doc_num = si.Number.Value;
                                pos.doc_date = si.Date.Value.ToString("dd.MM.yyyy");
                       
                                pos.contract_type = writeFrom10.SupplierContract.ContractType.Value;
                                pos.source = si.MdlpPaymentType.Value;
                                pos.contract_num = writeFrom10.SupplierContract.Number.Value;



                                int countOrd = 0;
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                foreach (SHIPPING_CONTAINER contrainer in si.ShippingContainers)
                                {
                                    if (contrainer.SSCC_Parent == null)
                                    {
                                        countOrd++;
                                    }
                                }
                                // Containers come first and loose items after, priced as in 416.
                                pos.order_details = new postingUnion[countOrd];
                                int j = 0;
                                foreach (SHIPPING_CONTAINER sc in si.ShippingContainers)
                                {
                                    if (sc.SSCC_Parent == null)
                                    {
                                        postingUnion uni = new postingUnion();
                                        uni.cost = sc.Price.Value;
                                        uni.vat_value = sc.Vat_Value.Value;

                                        postingUnionSscc_detail it = new postingUnionSscc_detail();
                                        it.sscc = sc.SSCC.Value;

                                        uni.Item = it;
                                        pos.order_details[j] = uni;

                                        j++;
                                    }
                                }
                                foreach (INVOICE_ITEM item in listElems)
                                {
                                    if (item.SSCC == null)
                                    {
                                        postingUnion ar_uni = new postingUnion();
                                        ar_uni.cost = item.Price.Value;
                                        ar_uni.vat_value = STOR.Entities.STORAGE_INVOICE.GetVatValue(item);
                                        ar_uni.Item = item.GTINSerialNumber.Value;

                                        pos.order_details[j] = ar_uni;
                                        j++;
                                    }
                                }


                                c.Item = pos;
                            }
                            else throw new ClientInformationException("На обработку пришла накладная не правильного типа!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);


                            break;
                        // расформирование
                        case 912:
                            // The invoice-wide unpack collects containers from the whole invoice
                            // instead of a single one.
                            unit_unpack uu = new unit_unpack();
                            uu.subject_id = si.Storage.MarkID.Value;
                            uu.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");

                            int count = 0;
                            // The count covers top-level containers not yet disbanded, plus
                            // children whose parent is already disbanded and which are not
                            // recursive.
                            foreach (SHIPPING_CONTAINER cont in si.ShippingContainers)
                            {
                                // For example, a top-level container A not yet disbanded counts
                                // and its children do not. A top-level container D already
                                // disbanded does not count, but its non-recursive child E does,
                                // and a recursive child F does not.
                                if (cont.SSCC_Parent == null && cont.DisbandDocument.Value == false)
                                {
                                    count++;
                                }
                                else if (cont.SSCC_Parent != null && cont.SSCC_Parent.DisbandDocument.Value == true && cont.Recursive.Value == false)
                                {
                                    count++;
                                }
                            }
                            // Requests above 1500 containers are rejected before anything is
                            // allocated.
                            if (count > 1500)
                                throw new ClientInformationException("Количество элементов больше 1500 шт!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            // A count of zero means every eligible container already has an unpack
                            // document, so the user is told so instead of an empty request being
                            // sent.
                            if (count > 0)
                            {
                                uu.sscc = new string[count];


                                int i = 0;
                                // The fill loop uses the same filters as the count above, so every
                                // slot of uu.sscc is filled.
                                foreach (SHIPPING_CONTAINER cont in si.ShippingContainers)
                                {
                                    if ((cont.SSCC_Parent == null && cont.DisbandDocument.Value == false)
                                        || (cont.SSCC_Parent != null && cont.SSCC_Parent.DisbandDocument.Value == true && cont.Recursive.Value == false))
                                    {
                                        uu.sscc[i] = cont.SSCC.Value;
                                        i++;
                                    }
                                }
                                // The unpack request is always sent as recursive here, unlike the
                                // single-container 912 branch, which follows the container's own
                                // Recursive flag.
                                uu.is_recursive = true;
                                uu.is_recursiveSpecified = true;


                                c.Item = uu;
                            }
                            else throw new ClientInformationException("Для указанных элементов уже присутствует документ расформирования в МДЛП!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                            break;

                        // Unlisted doctypes leave c empty and return before serialization.
                        default:
                            return result;
                    }
                    break;
                case "STOR.MARK_MESSAGE":

                    MARK_MESSAGE mm2 = (MARK_MESSAGE)bo;
                    
                    // The message branch does not use paths; it fetches status, the linked reply,
                    // the schema, both storage identifiers and the raw message text.
                    mm2.FetchAttributes = new PathsCollection();
                    mm2.FetchAttributes.Add(MARK_MESSAGE.sichMarkStatus);
                    mm2.FetchAttributes.Add(MARK_MESSAGE.sipMarkMessage);
                    mm2.FetchAttributes.Add(MARK_MESSAGE.sipSchema);
                    mm2.FetchAttributes.Add(MARK_MESSAGE.siaReceiverStorageId);
                    mm2.FetchAttributes.Add(MARK_MESSAGE.siaSenderStorageId);
                    mm2.FetchAttributes.Add(MARK_MESSAGE.siaMessage);
                    mm2.Fetch(false);
                    // The refusal is allowed only when the message is addressed to this server's
                    // own storage, compared by marking identifier.
                    if (LocalConfiguration.Storage.MarkID.Value != mm2.ReceiverStorageId.Value)
                    {
                        throw new ClientInformationException("Документ принадлежит другому складу. Отказ запрещен!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                    }

                    // A null status is allowed through. Only a non-null status other than 4 is
                    // rejected.
                    if (mm2.MarkStatus.IsNull == false && mm2.MarkStatus.Value != 4) throw new ClientInformationException("Не верный статус сообщения!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                    // A linked reply message means the incoming message was already answered, so a
                    // second refusal is blocked.
                    if (mm2.MarkMessage != null) throw new ClientInformationException("Сообщение уже обработано!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);

                    // Only schema 601 messages can be refused here. Every other schema throws
                    // before any document is built.
                    if (mm2.Schema.Code.Value == 601)
                    {
                        

                        // CreateDocumentsFromMark turns the stored message text back into an
                        // operation object; the as cast keeps only a move_order_notification and
                        // leaves mon null for anything else.
                        move_order_notification mon = MARK_MESSAGE.CreateDocumentsFromMark(mm2.Message.Value) as move_order_notification;

                        if (mon != null)
                        {
                            refusal_receiver rr = new refusal_receiver();
                            // The roles swap. The notification's receiver becomes the refusing
                            // subject, and its sender becomes the shipper.
                            rr.subject_id = mon.receiver_id;

                            rr.operation_date = LocalConfiguration.GetDateTime().ToString("yyyy-MM-ddTHH:mm:ssK");

                            rr.shipper_id = mon.subject_id;
                            // The shipper is checked before the subject, so a notification missing
                            // both reports the sender first.
                            if (string.IsNullOrEmpty(rr.shipper_id) == true)
                            {
                                throw new ClientInformationException("Не указан отправитель!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            }
                            if (string.IsNullOrEmpty(rr.subject_id) == true)
                            {
                                throw new ClientInformationException("Не указан получатель!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                            }

                            // usersText becomes the refusal reason, as in the invoice-based 252
                            // refusal.
                            rr.reason = usersText;
                            refusal_receiverOrder_details ordDet = new refusal_receiverOrder_details();
                            // The arrays are sized to the notification's full order list and
                            // filled by the same index i. Entries that are neither a string nor an
                            // sscc_detail are left null and their element name keeps the enum's
                            // default value.
                            ordDet.Items = new string[mon.order_details.Length];
                            ordDet.ItemsElementName = new ItemsChoiceType1[mon.order_details.Length];
                            // For example, entries [serial S, sscc_detail holding C] become Items
                            // [S, C] with names [ki_kitu_id, sscc], keeping the notification's
                            // order.
                            for (int i = 0; i < mon.order_details.Length; i++)
                            {
                                move_order_notificationUnion mon_un = mon.order_details[i];
                                string sgtin = (mon_un.Item as string);
                                if (sgtin != null)
                                {
                                    ordDet.Items[i] = sgtin;
                                    ordDet.ItemsElementName[i] = ItemsChoiceType1.ki_kitu_id;
                                }
                                else
                                {
                                    move_order_notificationUnionSscc_detail container = mon_un.Item as move_order_notificationUnionSscc_detail;
                                    if (container != null)
                                    {
                                        ordDet.Items[i] = container.sscc;
                                        ordDet.ItemsElementName[i] = ItemsChoiceType1.sscc;
                                    }

                                }

                            }
                            rr.order_details = ordDet;

                            rr.confirm_paused = true;

                            c.Item = rr;

                        }
                    }
                    else throw new ClientInformationException("Сообщения выбранного типа не обрабатываются!", "Ошибка выполнения операции", GEst.Common.UI.MessageBoxIcon.Error, null, null);
                    break;
                default:
                    return result;
            }


            // Serialization is reached only when a branch assigned c.Item. A branch that breaks
            // without assigning it, such as 912 on a disbanded container or a 601 message that
            // does not parse as move_order_notification, still serializes a documents element with
            // no operation in it.
            using (MemoryStream memStream = new MemoryStream())
            {
                // These settings apply only to the writer created below.
                XmlWriterSettings settings = new XmlWriterSettings();
                // new UTF8Encoding() emits a byte order mark, so the bytes in memStream start with
                // one. Encoding.UTF8.GetString keeps it as a leading U+FEFF character in the
                // returned string.
                settings.Encoding = new UTF8Encoding(); // Возвращаемая кодировка
                settings.Indent = true; // Делать отступы для элементов
                using (XmlWriter writer = XmlWriter.Create(memStream, settings))
                {
                    // A new XmlSerializer for the documents type is created on every call, with
                    // the envelope as the root element.
                    XmlSerializer xsDogm = new XmlSerializer(typeof(documents));
                    xsDogm.Serialize(writer, c);
                }
                // The string is decoded from the writer's bytes after the writer is disposed.
                // Disposing the writer flushes it, so decoding earlier could return truncated XML.
                result = Encoding.UTF8.GetString(memStream.ToArray());
            }

            // The return value is either the decoded XML or the empty string from an early return.
            return result;
        }

    }
}
