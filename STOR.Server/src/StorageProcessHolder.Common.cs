/*
 * Holds the shared, abstract part of the storage process component, a cached data holder keyed by
 * string. It provides the component key that SchemaServerStarter binds to
 * DefaultStorageProcessHolder and the list of attribute paths to fetch for a storage invoice,
 * which derived classes may override. Its private helpers fill a new invoice from an inventory
 * document, and build a between-storage write-off invoice from a storage application. Another
 * helper copies a shipping container tree into another invoice and queues an insert for each copy.
 * The last one refuses to edit an item whose invoice has been posted or whose state changed in the
 * meantime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GEst.Common;
using GEst.Common.UI;
using GEst.Expression;
using GEst.Expression.LowLevel;
using GEst.Linq.Medium;
using GEst.Processes.LowLevel;
using GEst.Threading;
using STOR.Entities;
using PHARM.Entities;
using VCLib.Common;
using VCLib.Exceptions;
using VCLib.Extensions.System;
using VCLib.Extensions.VCLib;
using VCLib.Extensions.BaseObject;
using VCLib.Server.Module;
using System.Security.Cryptography;
using GEst.Query;
using VCLib.Tools;
using VCLib.Common.Module;
using GEst.Processes;
using GEst.Processes.UI;
using VCLib.Exceptions.AttributeExceptions;

namespace STOR.Server
{
    public abstract partial class StorageProcessHolder : GEst.Common.CachedDataHolder<String,object>
    {
        /// <summary>
        /// Built from SchemaServerStarter.SchemaName and "StorageProcessHolder";
        /// SchemaServerStarter.Start registers DefaultStorageProcessHolder under this same key, so
        /// resolving the key yields that type.
        /// </summary>
        public static readonly VCLib.Common.ComponentKey Key = new VCLib.Common.ComponentKey(SchemaServerStarter.SchemaName, "StorageProcessHolder");

        /// <summary>
        /// Static, so one Locker keyed by Guid is shared by every instance of every class derived
        /// from this holder.
        /// </summary>
        private static readonly Locker<Guid> PIX_Locker = new Locker<Guid>();

        /// <summary>
        /// Returns a new collection on each call, so a caller may add to it without affecting other
        /// callers; an override can call the base and append further paths. All paths start at
        /// STORAGE_INVOICE: plain invoice attributes first, then the storage, the items and what
        /// the items point to.
        /// </summary>
        protected virtual GEst.Expression.PathsCollection GetPathsCollection()
        {
            GEst.Expression.PathsCollection pathsCollection = new GEst.Expression.PathsCollection();

            pathsCollection.Add(new Path(STORAGE_INVOICE.sichState));
            pathsCollection.Add(new Path(STORAGE_INVOICE.siaDate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.siaNumber));
            pathsCollection.Add(new Path(STORAGE_INVOICE.siaDate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.siaCreateDate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.siaHoldingDate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipStorage));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipCreator));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipHoldingUser));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipResponsiblePerson));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipPaymentType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sichTypeOfContract));
            // These paths begin with a StepAs step naming an invoice type, so they reach
            // attributes that this type declares and that are not on STORAGE_INVOICE itself.
            pathsCollection.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaMark));
            pathsCollection.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd));
            pathsCollection.Add(new Path(new StepAs("STOR.INVOICE_WRITE_OFF"), INVOICE_WRITE_OFF.sichReason));
            pathsCollection.Add(new Path(new StepAs("STOR.STORAGE_INVOICE_ADD"), STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage, STORAGE_INVOICE.sipStorage, STORAGE.siaMark));

            // Attributes of the invoice's storage and of that storage's consumer entries.
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaMark));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaCombineMarkProduct));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.siaLocked));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sicConsumers, CONSUMER.sipConsumer));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sipStorage, STORAGE.sicConsumers, CONSUMER.sichWriteOffType));

            // From here on each path goes through the invoice items: first their own fields, then
            // the supplier contract, the prepared remains, the bill of goods and the remains.
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaAmount));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaGTINSerialNumber));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaConversionId));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sichVAT));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaProducerPrice));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaLotNumber));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaSeries));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaPrice));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaComment));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaExpirationDate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.siaTotalApplicationCount));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaTotalAmount));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipStorage));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipStorageInvoiceAdd));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipTotalPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sichVAT));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaProducerPrice));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.siaBarcode));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSupplierContractAbr));

            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSupplierContract, SUPPLIER_CONTRACT.siaEndDate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSupplierContract, SUPPLIER_CONTRACT.siaDate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSupplierContract, SUPPLIER_CONTRACT.siaNumber));

            // Package coefficient data and package type links of the remains an item was prepared
            // against, down to the package type names.
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.siaPackageCoefficientType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.siaPackageCoefficient));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaAmount));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaWriteOff));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaUnitPrice));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));


            // Bill of goods data for each item: package forms, rate, GTIN, EAN and the series with
            // their serial numbers, expiry and active flag.
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BaseObject.SSDisplayName));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaAmount));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaOrdinalNumber));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaUnitPrice));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sipMedicationForms));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaRate));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaGtin));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaEAN));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicSeriess, SERIES.siaSerialNumber));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicSeriess, SERIES.siaExpirationDate));

            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, ELEMENT.sipBillOfGoods, BILL_OF_GOODS.sicSeriess, SERIES.siaActive));

            // The same package data as above, read through the item's Remains rather than its
            // PrepareRemains.
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sipPackageType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.siaPackageCoefficientType));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.siaPackageCoefficient));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaAmount));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaWriteOff));
            pathsCollection.Add(new Path(STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipRemains, REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaUnitPrice));
            return pathsCollection;
        }


        #region Common

        /// <summary>
        /// Copies the document's date, storage, payment type and Post (as responsible person) onto
        /// inv, links inv back to doc and leaves the invoice in state 0. Date and Storage are
        /// assigned before GEN_NUMBERS.GetNumberName is called, so the generator receives an
        /// invoice that already carries them.
        /// </summary>
        private void FillInvoice(STORAGE_INVOICE inv, INVENTORY_DOCUMENT doc)
        {
            // Joins the storage number and the year of the document date with a slash.
            String number = String.Format("{0}/{1}", doc.Storage.Number.Value, doc.Date.Value.Year);

            inv.Date.Value = doc.Date.Value;
            inv.Storage = doc.Storage;
            inv.Number.Value = GEN_NUMBERS.GetNumberName(inv).ToString();
            inv.PaymentType = doc.PaymentType;
            inv.InventoryDocument = doc;
            inv.ResponsiblePerson = doc.Post;
            inv.State.Value = 0;
        }

        /// <summary>
        /// Creates a new INVOICE_WRITE_OFF_BETWEEN_STORAGE in the application's apartment and
        /// attaches it in both directions: it is added to app.StorageInvoices and its
        /// StorageApplication is set to app. It is dated today with the time removed, the current
        /// post is the responsible person and the state is 0. The application's supplier becomes
        /// the storage and its storage becomes the consumer. With mark set it also copies the mark
        /// schemes of a matching consumer entry.
        /// </summary>
        private INVOICE_WRITE_OFF_BETWEEN_STORAGE FillInvoiceFromStorageApplication(STORAGE_APPLICATION app, Boolean mark)
        {
            INVOICE_WRITE_OFF_BETWEEN_STORAGE inv = (INVOICE_WRITE_OFF_BETWEEN_STORAGE)app.Apartment.GetInstance("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE", true);

            app.StorageInvoices.Add(inv);
            inv.StorageApplication = app;
            inv.Date.Value = LocalConfiguration.GetDateTime().Date;
            inv.ResponsiblePerson = LocalConfiguration.CurrentPost;
            inv.State.Value = 0;

            // The supplier storage is matched in the invoice's apartment by its number and issue
            // place, rather than by its ID.
            PathsCollection xpath = new PathsCollection();
            xpath.Add(STORAGE.siaNumber);
            xpath.Add(new Path(STORAGE.sipIssuePlace));

            inv.Storage = app.Supplier.GetTheSame<STORAGE>(xpath, inv.Apartment);

            // The payment type is looked up again by code in the invoice's apartment; when the
            // application has none, the invoice's payment type is not set.
            if (app.PaymentType != null)
                inv.PaymentType = (PAYMENT_TYPE)inv.Apartment.GetInstance("STOR.PAYMENT_TYPE", app.PaymentType.Code.Value);

            inv.Consumer = (STORAGE)inv.Apartment.GetInstance("STOR.STORAGE", app.Storage.StorageID.Value);

            // Takes the first of the supplier's consumer entries whose consumer is the
            // application's storage, whose storage has Mark set and whose MarkSchemes is not null.
            // If no entry matches, inv.MarkSchemes keeps whatever the new instance has.
            if (mark)
                foreach (CONSUMER item in app.Supplier.Consumers)
                {
                    if (BaseObject.Equals(app.Storage, item.Consumer) && item.Storage.Mark.Value)
                        if (item.MarkSchemes != null)
                        {
                            inv.MarkSchemes = item.MarkSchemes;
                            break;
                        }
                }

            return inv;
        }

        /// <summary>
        /// Copies the container sc and its descendants from scInv into add, linking each copy to
        /// parrentSSCC and queueing a KernelInsertProcess for it on process. dictSSCC maps source
        /// SSCC to source ID and stops a container from being copied twice. dictSSCCNew collects
        /// the SSCC and ID of each copy.
        /// </summary>
        private void RecursiveFillSSCC(Dictionary<string, Guid> dictSSCC, SHIPPING_CONTAINER sc, STORAGE_INVOICE scInv, STORAGE_INVOICE add, SHIPPING_CONTAINER parrentSSCC, Dictionary<string, Guid> dictSSCCNew, VCLib.Common.Process process)
        {
            // A container already in dictSSCC, or one flagged DisbandDocument, is skipped. Its
            // children are then never reached either, because children are visited only from their
            // copied parent.
            if (!dictSSCC.ContainsKey(sc.SSCC.Value) && !sc.DisbandDocument.Value)
            {
                dictSSCC.Add(sc.SSCC.Value, sc.ShippingContainerID.Value);

                SHIPPING_CONTAINER container = (SHIPPING_CONTAINER)add.ShippingContainers.AddNewChild();
                // Set after the child is added, so numbering is 1-based: the first container added
                // to an empty add gets 1, the third gets 3.
                container.OrdinalNumber.Value = add.ShippingContainers.Count;
                SHIPPING_CONTAINER.FillSSCC(sc, container, parrentSSCC);
                dictSSCCNew.Add(container.SSCC.Value, container.ShippingContainerID.Value);

                process.Add(KernelInsertProcess.Create(container));

                // Looks for children by comparing each scInv container's parent SSCC with the SSCC
                // of the copy just made, and recurses with that copy as their parent. The whole
                // container list is scanned once for each copied container.
                foreach (SHIPPING_CONTAINER item in scInv.ShippingContainers)
                {
                    if (item.SSCC_Parent != null && item.SSCC_Parent.SSCC.Value == container.SSCC.Value && !dictSSCC.ContainsKey(item.SSCC.Value))
                    {
                        RecursiveFillSSCC(dictSSCC, item, scInv, add, container, dictSSCCNew, process);
                    }
                }
            }
        }

        /// <summary>
        /// Refuses to edit an invoice item whose invoice is not new when its state rules it out, by
        /// throwing a ClientInformationException that says editing items of a posted invoice is
        /// forbidden. The item's own invoice is fetched with only its state. A second instance of
        /// the same invoice, taken by description index and ID and fetched with true, gives the
        /// state it is compared with.
        /// </summary>
        private void CheckInvoiceItem(INVOICE_ITEM ii, VCLib.Common.Process p)
        {
            // The optional process parameter "StatusInvoiceBeforeSpend" selects which of the two
            // checks below is used.
            Object statusInvoiceBeforeSpend = p.GetParameter("StatusInvoiceBeforeSpend");
            ii.FetchAttributes = new PathsCollection();
            ii.FetchAttributes.Add(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sichState));
            ii.Fetch(false);

            if (!ii.StorageInvoice.IsNew)
            {
                STORAGE_INVOICE storageInvoice = (STORAGE_INVOICE)BaseObject.GetInstance(ii.StorageInvoice.Description.Index, ii.StorageInvoice.InvoiceID.Value);
                storageInvoice.FetchAttributes = new PathsCollection();
                storageInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sichState));
                storageInvoice.Fetch(true);

                // With no parameter, it throws when the two states differ, or when both are 1. For
                // example 0 and 0 passes, 0 and 1 throws, and 1 and 1 throws. With the parameter
                // set, it throws only when the item's invoice state equals it. For example a
                // parameter of 2 and an item's invoice in state 2 throws, whatever the second
                // state is.
                if ((statusInvoiceBeforeSpend == null && (!Equals(ii.StorageInvoice.State.Value, storageInvoice.State.Value) || (Equals(ii.StorageInvoice.State.Value, storageInvoice.State.Value) && storageInvoice.State.Value == 1))) ||
                        (statusInvoiceBeforeSpend != null && Equals(ii.StorageInvoice.State.Value, statusInvoiceBeforeSpend)))
                {
                    throw new ClientInformationException("Запрещено редактировать элементы проведенной накладной!",
                                                        "Ошибка выполнения операции", MessageBoxIcon.Information, null, null);
                }
            }
        }


        #endregion
    }
}
