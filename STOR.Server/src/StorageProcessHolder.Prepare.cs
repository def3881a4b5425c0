/*
 * Runs the server side of the storage workflow, choosing the work by process name: posting
 * invoices and inventory counts, toggling a storage's lock flag, turning a transfer into a
 * receipt, and sending, filling and invoicing storage applications. It also cleans invoices and
 * fills invoice lines from shipping containers, remains or contract elements. Most cases follow
 * one pattern: fetch only the attributes the case reads, wait on PIX_Locker with an invoice,
 * storage or application ID as key, check state and rules, then change data and release the key in
 * a finally block. Changes are either saved at once, run through a child process, or attached to
 * the incoming process with Add. Cases that clean an invoice run CleanInvoiceProcess before
 * waiting, because that process waits on the same invoice ID. Rule failures are reported as
 * ClientInformationException with a message and a caption.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GEst.Common;
using GEst.Common.UI;
using GEst.Expression;
using GEst.Processes;
using GEst.Processes.LowLevel;
using PHARM.Entities;
using STOR.Entities;
using VCLib.Exceptions;
using VCLib.Extensions.BaseObject;

namespace STOR.Server
{
    public abstract partial class StorageProcessHolder : GEst.Common.CachedDataHolder<string, object>
    {       
        /// <summary>
        /// Runs a server-side process chosen by its name. Each case casts process.Object to the
        /// entity that process expects, so passing the wrong object throws InvalidCastException.
        /// </summary>
        public override void Prepare(VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput)
        {
            // The outer switch has no default branch, so a process name that matches no case
            // returns without doing anything.
            switch (process.Name)
            {
                // Validates an invoice for posting while holding its invoice-ID lock, then
                // attaches MainSpendInvoiceProcess as a child process; no posting is done in this
                // case.
                case "SpendInvoiceProcess":
                    // Fetch below loads only the listed paths. Each path feeds a check further
                    // down, so a check that reads a new attribute needs its path added here.
                    STORAGE_INVOICE invoice = (STORAGE_INVOICE)process.Object;
                    // cначала загрузка типа договора
                    invoice.FetchAttributes = new PathsCollection();
                    // Loads the storage's Mark flag through the invoice's storage; the
                    // serialized-goods checks read invoice.Storage.Mark.
                    invoice.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sipStorage, STORAGE.siaMark }));
                    // State decides both the clean before the lock and the destruction-act check
                    // for Held invoices.
                    invoice.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sichState));
                    // Date is the cutoff for the expiration check on medical-use invoices.
                    invoice.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.siaDate));
                    // MarkSchemes is read by the scheme checks for serialized items.
                    invoice.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipMarkSchemes));
                    // The contract's TypeOfContract decides whether the item-contract check runs;
                    // Cession contracts skip it.
                    invoice.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sipSupplierContract, SUPPLIER_CONTRACT.sichTypeOfContract }));
                    // Payment is read by the first check under the lock; any linked payment blocks
                    // the operation.
                    invoice.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.silPayment));
                    // Loads Reason through the INVOICE_WRITE_OFF subtype step. The write-off
                    // reason check for scheme 552 reads it.
                    invoice.FetchAttributes.Add(new Path(new ILexem[] { new StepAs("STOR.INVOICE_WRITE_OFF"), INVOICE_WRITE_OFF.sichReason }));
                    // Loads ActOfDestruction through the INVOICE_OF_DESTRUCTION subtype step. The
                    // Held-state check reads it.
                    invoice.FetchAttributes.Add(new Path(new ILexem[] { new StepAs("STOR.INVOICE_OF_DESTRUCTION"), INVOICE_OF_DESTRUCTION.silActOfDestruction }));
                    // One fetch call loads all the paths added above.
                    invoice.Fetch();
                    // A not-held invoice is cleaned by a stored procedure before any check, so the
                    // item counts below see the cleaned state. CleanInvoiceProcess waits on this
                    // same invoice ID itself, so it runs before this Wait and not inside it.
                    if (invoice.State.Value == (int)StatesInvoice.NotHeld)
                    {
                        // NeedReturn is false and no All parameter is set, so CleanInvoiceProcess
                        // passes All = false to its stored procedure.
                        new VCLib.Common.Process("CleanInvoiceProcess", invoice) { NeedReturn = false }.Run();
                    }
                    // The lock key is the invoice ID. The finally block releases it on every exit,
                    // including a failed check.
                    Guid varLock = PIX_Locker.Wait((Guid)invoice.InvoiceID.Value);
                    // Every throw inside this try still reaches the finally block, so the invoice
                    // key is released on any rejection.
                    try
                    {
                        // This check comes first and applies in every state, so an invoice with a
                        // payment is rejected before the state or the items are looked at.
                        if (invoice.Payment != null)
                            throw new ClientInformationException("В накладной присутствует документ оплаты, любые действия запрещены!", "Ошибка выполнения операции");
                        // Its message calls a run on a Held invoice a cancellation. A destruction
                        // invoice that already has an act of destruction cannot be cancelled.
                        if (invoice.State.Value == (int)StatesInvoice.Held)
                        {
                            // The as-cast gives null for every other invoice type, so only
                            // destruction invoices can fail this check.
                            INVOICE_OF_DESTRUCTION invoiceOfDestruction = invoice as INVOICE_OF_DESTRUCTION;
                            if (invoiceOfDestruction != null && invoiceOfDestruction.ActOfDestruction != null)
                                throw new ClientInformationException("В накладной присутствует акт уничтожения, отмена запрещена!", "Ошибка выполнения операции");
                        }
                        //пустую накладную расход не проводит
                        QueryValue qcountItems = new QueryValue();
                        // All the item queries in this case work on STOR.INVOICE_ITEM and restrict
                        // it to this invoice through the sipStorageInvoice criterion.
                        qcountItems.EntityName = "STOR.INVOICE_ITEM";
                        Criteria ccountItems = new Criteria();
                        // BaseObjectOperand(invoice) compares the item's invoice link with this
                        // invoice object.
                        ccountItems.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(invoice)));
                        qcountItems.Condition = ccountItems;
                        // Setting Value to Count makes the query return a single cell, read below
                        // at [0, 0].
                        qcountItems.Value = new Count();
                        var resultcountItems = qcountItems.Run();
                        // A count of zero rejects the invoice. Any non-zero count passes, whatever
                        // the item amounts are.
                        if ((int)resultcountItems[0, 0] == 0)
                            throw new ClientInformationException("В накладной отсутствуют элементы!", "Ошибка выполнения операции");

                        // The expiration check runs only for STORAGE_INVOICE_FOR_MEDICAL_USE and
                        // its subtypes; other invoice types may hold expired goods.
                        if (invoice is STORAGE_INVOICE_FOR_MEDICAL_USE)
                        {
                            // Same item count as above, narrowed by the expiration and amount
                            // criteria added below.
                            QueryValue q = new QueryValue();
                            q.EntityName = "STOR.INVOICE_ITEM";
                            Criteria c = new Criteria();
                            c.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(invoice)));
                            // Only items with a positive amount and an expiration date earlier
                            // than the invoice date count. An expired item with zero amount does
                            // not block posting.
                            c.Add(new Criterion(new Path((Step)ELEMENT.siaExpirationDate), new ConstOperand(invoice.Date.Value), CriterionOperator.LessThan));
                            // With the date criterion, an item counts only if it is expired and
                            // its amount is above 0. For example, an expired item with amount 0 is
                            // ignored.
                            c.Add(new Criterion(new Path((Step)ELEMENT.siaAmount), new ConstOperand(0), CriterionOperator.GreaterThan));
                            q.Condition = c;
                            q.Value = new Count();
                            var result = q.Run();
                            // Unlike the other rejections, this one passes MessageBoxIcon.Warning
                            // to the exception.
                            if ((int)result[0, 0] != 0)
                                throw new ClientInformationException("В накладной присутствуют элементы с истекшим сроком годности!", "Ошибка проводки накладной", MessageBoxIcon.Warning);
                        }

                        // The as-cast gives null when Hold is absent or is not a bool. Null means
                        // the child process gets no Hold parameter.
                        bool? Hold = process.GetParameter("Hold") as bool?;

                        // The storage checks run after the item checks. An empty invoice therefore
                        // reports its missing items even when the user's storage is not set.
                        if (LocalConfiguration.Storage == null)
                            throw new ClientInformationException("Склад пользователя не установлен!", "Ошибка выполнения операции");
                        // The user's storage must be set. An invoice from a different storage is
                        // rejected.
                        if (invoice.Storage != null && LocalConfiguration.Storage != null && (!BaseObject.Equals(invoice.Storage, LocalConfiguration.Storage)))
                            throw new ClientInformationException("Склад пользователя не совпадает со складом накладной!", "Ошибка выполнения операции");

                        // Receipt invoices bring remains in, so they have no prepared remains to
                        // compare and skip this check.
                        if (!(invoice is STORAGE_INVOICE_ADD))
                        {
                            QueryValue qItems = new QueryValue();
                            qItems.EntityName = "STOR.INVOICE_ITEM";
                            Criteria cItems = new Criteria();
                            cItems.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(invoice)));
                            // The trailing true negates the criterion, so this matches items whose
                            // prepared remains belong to a storage other than the invoice's.
                            cItems.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipPrepareRemains, REMAINS.sipStorage }), new BaseObjectOperand(invoice.Storage), true));

                            qItems.Condition = cItems;
                            // The selected value is the foreign storage itself, so each result row
                            // names one storage other than the invoice's.
                            qItems.Value = new Path(new ILexem[] { INVOICE_ITEM.sipPrepareRemains, REMAINS.sipStorage });
                            // Grouping by that storage gives one row per foreign storage, however
                            // many items point to it. For example, 7 items from 2 other storages
                            // give 2 rows.
                            qItems.GroupBy = new LexemList(new Path(new ILexem[] { INVOICE_ITEM.sipPrepareRemains, REMAINS.sipStorage }));
                            // Only the number of rows is used below; the storages returned are not
                            // read.
                            var resultItems = qItems.Run();

                            // Any grouped row means at least one foreign storage is present.
                            // Receipt invoices skip this check.
                            if (resultItems.Count > 0)
                                throw new ClientInformationException("В накладной присутствуют остатки других складов!", "Ошибка выполнения операции");
                        }

                        // The serialized and contract checks below apply only when the invoice's
                        // storage has Mark set. For an unmarked storage both are skipped.
                        if (invoice.Storage.Mark.Value)
                        {
                            QueryValue qsgtin = new QueryValue();
                            qsgtin.EntityName = "STOR.INVOICE_ITEM";
                            // Top = 1 turns this into an existence test for at least one
                            // serialized item.
                            qsgtin.Top = 1;
                            Criteria csgtin = new Criteria();
                            csgtin.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(invoice)));
                            // NotEqual to the empty string keeps only items that carry a GTIN
                            // serial number.
                            csgtin.Add(new Criterion(new Path((Step)ELEMENT.siaGTINSerialNumber), new ConstOperand(""), CriterionOperator.NotEqual));
                            qsgtin.Condition = csgtin;
                            // The query returns element IDs, and with Top = 1 at most one row
                            // comes back, so a count of 1 means at least one serialized item.
                            qsgtin.Value = ELEMENT.siaElementID;
                            // Everything in this block applies only to invoices that contain at
                            // least one serialized item.
                            if (qsgtin.Run().Count == 1)
                            {
                                // Write-offs may post serialized items without a scheme. Every
                                // other invoice type needs one.
                                if (invoice.MarkSchemes == null && !(invoice is INVOICE_WRITE_OFF))
                                    throw new ClientInformationException("В накладной не указана схема МДЛП!", "Ошибка выполнения операции");

                                // A write-off under scheme 552 must have a reason of 6 or more.
                                if (invoice is INVOICE_WRITE_OFF writeOff && writeOff.Reason.Value < 6 && writeOff.MarkSchemes != null && writeOff.MarkSchemes.Code.Value == 552)
                                    throw new ClientInformationException("Неверно указана причина списания для маркированного товара!", "Ошибка выполнения операции");
                            
                                QueryValue qothersgtin = new QueryValue();
                                qothersgtin.EntityName = "STOR.INVOICE_ITEM";
                                Criteria cothersgtin = new Criteria();
                                // The trailing true negates equality with the empty string. This
                                // keeps the same non-empty serials that NotEqual keeps in the
                                // query above.
                                cothersgtin.Add(new Criterion(new Path((Step)ELEMENT.siaGTINSerialNumber), new ConstOperand(""), true));
                                cothersgtin.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(invoice)));
                                qothersgtin.Condition = cothersgtin;
                                // Count gives n, the number of serialized items on the invoice,
                                // read at [0, 0].
                                qothersgtin.Value = new Count();
                                var resultothersgtin = qothersgtin.Run();

                                // n counts items with a non-empty serial number and k counts
                                // distinct serials. For example, 5 items with 4 distinct serials
                                // gives n = 5 and k = 4, and the invoice is rejected.
                                int n = Convert.ToInt32(resultothersgtin[0, 0]);

                                QueryValue qDistictsgtin = new QueryValue();
                                qDistictsgtin.EntityName = "STOR.INVOICE_ITEM";
                                Criteria cDistictsgtin = new Criteria();
                                cDistictsgtin.Add(new Criterion(new Path((Step)ELEMENT.siaGTINSerialNumber), new ConstOperand(""), true));
                                cDistictsgtin.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(invoice)));
                                qDistictsgtin.Condition = cDistictsgtin;
                                // Count over DistinctOP counts distinct serial values, so
                                // duplicate serials collapse into one.
                                qDistictsgtin.Value = new Count(new DistinctOP(new LexemList(ELEMENT.siaGTINSerialNumber)));
                                var resultDistictsgtin = qDistictsgtin.Run();

                                // Convert.ToInt32 is used for both counts, so any numeric type the
                                // query returns is accepted.
                                int k = Convert.ToInt32(resultDistictsgtin[0, 0]);
                                // If n and k differ, at least two items share a serial. For
                                // example, n = 3 with serials A, A, B gives k = 2.
                                if (n != k)
                                    throw new ClientInformationException("В накладной содержатся элементы с одинаковыми SGTIN!", "Ошибка выполнения операции");
                            }

                            // This contract check runs only for marked storages. Cession contracts
                            // skip it.
                            if (invoice.SupplierContract != null)
                            {
                                // The contract type comes from the sipSupplierContract path loaded
                                // before the lock.
                                if (invoice.SupplierContract.TypeOfContract.Value != (int)TypesContract.Cession)
                                {
                                    QueryValue qcontactElement = new QueryValue();
                                    qcontactElement.EntityName = "STOR.INVOICE_ITEM";
                                    qcontactElement.Top = 1;
                                    Criteria ccontactElement = new Criteria();
                                    ccontactElement.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipStorageInvoice), new BaseObjectOperand(invoice)));
                                    // Negated path comparison: this finds an item whose contract
                                    // differs from the contract on the invoice header.
                                    ccontactElement.Add(new Criterion(new Path((Step)INVOICE_ITEM.sipSupplierContract), new Path(new ILexem[] { INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sipSupplierContract }), true));
                                    qcontactElement.Condition = ccontactElement;
                                    // The value and Top = 1 again make this an existence test. A
                                    // returned row means at least one mismatching item exists.
                                    qcontactElement.Value = ELEMENT.siaElementID;

                                    // A single item whose contract differs from the header
                                    // contract rejects the whole invoice.
                                    if (qcontactElement.Run().Count == 1)
                                        throw new ClientInformationException("Договор в накладной не совпадает с договором в элементах накладной!", "Ошибка выполнения операции");
                                }
                            }
                        }

                        // Posting itself is deferred to a child process that runs in a transaction
                        // (see MainSpendInvoiceProcess). The checks above run before it, under the
                        // lock. The state captured here is passed on as StatusInvoiceBeforeSpend.
                        VCLib.Common.Process spendInvoice = new VCLib.Common.Process("MainSpendInvoiceProcess", invoice);
                        // NeedReturn is false on the child, as on the clean process above.
                        spendInvoice.NeedReturn = false;
                        // The child receives the user's storage. The checks above have shown it is
                        // set and equal to the invoice storage when both are present.
                        spendInvoice.SetParameterValue("Storage", LocalConfiguration.Storage);
                        spendInvoice.SetParameterValue("StatusInvoiceBeforeSpend", invoice.State.Value);
                        // Hold is forwarded only when the caller supplied a bool, so the child
                        // sees the parameter only then.
                        if (Hold != null)
                            spendInvoice.SetParameterValue("Hold", Hold);
                        // Add attaches the child to the incoming process. This line is reached
                        // only when every check above passed.
                        process.Add(spendInvoice);
                    }
                    finally
                    {
                        // The key returned by Wait is passed back to Set. Set runs in finally, so
                        // a rejected invoice still frees its lock.
                        PIX_Locker.Set(varLock);
                    }
                    break;
                // This case only sets NeedTransaction; no posting work is done in this method.
                case "MainSpendInvoiceProcess":
                    // The posting child process requires a transaction.
                    process.NeedTransaction = true;
                    break;
                // Posts an inventory document in two steps under the storage lock: validation
                // moves Builded to Formed, and a second run produces the surplus and shortage
                // invoices.
                case "SpendInventoryDocument":
                    INVENTORY_DOCUMENT inventoryDocument = (INVENTORY_DOCUMENT)process.Object;

                    inventoryDocument.FetchAttributes = new PathsCollection();
                    // The storage is loaded first because its ID is the lock key. The status and
                    // date are needed to choose and run a step.
                    inventoryDocument.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sipStorage));
                    inventoryDocument.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sichStatus));
                    inventoryDocument.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.siaDate));
                    inventoryDocument.Fetch();

                    // The lock key is the storage ID, not the document ID. This serializes the
                    // operation with LockStorage and CreateInvoiceFromApplication, which wait on a
                    // storage ID too.
                    Guid varStorageID = inventoryDocument.Storage.StorageID.Value;
                    // The storage must be set on the document, since its StorageID is read to
                    // build the lock key.
                    Guid varLockInventory = PIX_Locker.Wait(varStorageID);
                    try
                    {
                        // This is a two-step flow. Builded becomes Formed after validation. Formed
                        // becomes Held once the invoices are produced. A Held document is
                        // rejected, and any other status does nothing.
                        switch (inventoryDocument.Status.Value)
                        {
                            // Builded step: only validates the elements and moves the status
                            // forward; no invoices are created.
                            case (int)StatesInventoryDocument.Builded:
                                inventoryDocument.FetchAttributes = new PathsCollection();
                                // Loads each element's bill-of-goods display name for the error
                                // text, and the two amounts that are checked.
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sipBillOfGoods, BaseObject.SSDisplayName }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.siaActualAmount }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.siaAccountingNumberPrice }));
                                inventoryDocument.Fetch(false);

                                // Messages for all incomplete elements are collected, so one
                                // failure lists every incomplete element at once.
                                var sbInventory = new StringBuilder();

                                foreach (INVENTORY_ELEMENTS element in inventoryDocument.InventoryElementss)
                                {
                                    // Every element needs both its book amount and its actual
                                    // amount before the document can be formed.
                                    if (element.AccountingNumberPrice.IsNull || element.ActualAmount.IsNull)
                                    {
                                        sbInventory.AppendLine(string.Format("Для элемента {0} не заполнено учетное или фактическое количество!", element.BillOfGoods.DisplayName));
                                    }
                                }
                                // Any collected text means at least one element failed. The
                                // exception is thrown before the status changes, so nothing is
                                // saved.
                                if (!string.IsNullOrEmpty(sbInventory.ToString()))
                                    throw new ClientInformationException(sbInventory.ToString(), "Ошибка выполнения операции");

                                // The status change is saved directly with Save, not through a
                                // child process, and it happens while the storage lock is held.
                                inventoryDocument.Status.Value = (int)StatesInventoryDocument.Formed;
                                inventoryDocument.Save();
                                break;

                            // Formed step: builds a receipt and a write-off from the differences
                            // between counted amounts and book rests, then saves the document as
                            // Held.
                            case (int)StatesInventoryDocument.Formed:

                                PathsCollection pathsInventoryElements = new PathsCollection();
                                PathsCollection pathsREMAINS = new PathsCollection();

                                // The FetchAttributes collection is replaced, so only these header
                                // paths plus the nested element paths added below are loaded for
                                // this step.
                                inventoryDocument.FetchAttributes = new PathsCollection();
                                inventoryDocument.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.siaDate));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sipStorage, STORAGE.siaNumber }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sipStorage, STORAGE.sipIssuePlace }));
                                inventoryDocument.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sipPost));
                                inventoryDocument.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sipPaymentType));

                                // pathsREMAINS lists the remains attributes that the
                                // CreateIIFromInventoryElement calls and the rest calculations
                                // below read.
                                pathsREMAINS.Add(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BaseObject.SSDisplayName }));
                                pathsREMAINS.Add(new Path(new ILexem[] { REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));
                                pathsREMAINS.Add(new Path(new ILexem[] { REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaAmount }));
                                pathsREMAINS.Add(new Path(new ILexem[] { REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber }));
                                pathsREMAINS.Add(new Path(new ILexem[] { REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaUnitPrice }));
                                pathsREMAINS.Add(new Path(new ILexem[] { REMAINS.sicRemainsLinkPackageTypes, REMAINS_LINK_PACKAGE_TYPE.siaWriteOff }));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaPackageCoefficient));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaPackageCoefficientType));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaComment));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaGTINSerialNumber));
                                pathsREMAINS.Add(new Path((Step)REMAINS.sichVAT));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaQuantityInPackage));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaProducerPrice));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaExpirationDate));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaAmount));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaLotNumber));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaPrice));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaSeries));
                                pathsREMAINS.Add(new Path((Step)REMAINS.sipPackageType));
                                pathsREMAINS.Add(new Path((Step)REMAINS.sipSupplierContract));
                                pathsREMAINS.Add(new Path((Step)REMAINS.sipSupplierContractAbr));
                                pathsREMAINS.Add(new Path((Step)REMAINS.sipStorage));
                                pathsREMAINS.Add(new Path((Step)REMAINS.sipStorageInvoiceAdd));
                                pathsREMAINS.Add(new Path((Step)REMAINS.siaConversionId));
                                // RestOnDay at the document date gives each remains' quantity as
                                // of that day. The comparisons below rely on it.
                                pathsREMAINS.Add(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(inventoryDocument.Date.Value)))));
                                // Loads the package type linked through the remains' unit price
                                // relation.
                                pathsREMAINS.Add(new Path(new ILexem[] { REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));

                                // pathsInventoryElements lists the element attributes. It is
                                // attached to the document's elements and again to each scanned
                                // element's own element.
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sicInventoryElementsRemainss, INVENTORY_ELEMENTS_REMAINS.siaAmount }));
                                // The same remains paths serve the element remains here and the
                                // scanned elements' remains further down.
                                pathsInventoryElements.GetCollection(new Path(new ILexem[] { INVENTORY_ELEMENTS.sicInventoryElementsRemainss, INVENTORY_ELEMENTS_REMAINS.sipRemains })).Add(pathsREMAINS);
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.sichCreateType));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.siaAccountingNumber));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.siaActualAmount));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BaseObject.SSDisplayName }));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaAmount }));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaOrdinalNumber }));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaUnitPrice }));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.siaWriteOff }));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sicProductForms, PRODUCT_FORM.sipPackageType }));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient }));
                                pathsInventoryElements.Add(new Path(new ILexem[] { INVENTORY_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType }));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.siaExpirationDate));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.siaLotNumber));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.siaPrice));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.siaSeries));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.sichVAT));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.sipPackageType));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.sipPackageTypePrice));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.sipSupplierContract));
                                pathsInventoryElements.Add(new Path((Step)INVENTORY_ELEMENTS.sipSupplierContractAbr));

                                // GetCollection nests the element paths under the document's
                                // element collection, so they load for every element.
                                inventoryDocument.FetchAttributes.GetCollection(new Path((Step)INVENTORY_DOCUMENT.sicInventoryElementss)).Add(pathsInventoryElements);

                                // Scanned elements carry type, amount, SGTIN, barcode and
                                // contracts. The Old and New branches below read these.
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.sichType }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.siaAmount }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.siaSgtin }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.siaBarcode }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.sipSupplierContract }));
                                inventoryDocument.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.sipSupplierContractAbr }));

                                // Each scanned element's own element gets the same element paths.
                                inventoryDocument.FetchAttributes.GetCollection(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.sipInventoryElements })).Add(pathsInventoryElements);
                                // Each scanned element's remains gets the remains paths, including
                                // RestOnDay, which the untyped-scan branch reads.
                                inventoryDocument.FetchAttributes.GetCollection(new Path(new ILexem[] { INVENTORY_DOCUMENT.sicInventoryElementss, INVENTORY_ELEMENTS.sicScannedInventoryElementss, SCANNED_INVENTORY_ELEMENTS.sipRemains })).Add(pathsREMAINS);
                                // One Fetch call loads the whole nested tree described above.
                                inventoryDocument.Fetch(true, true);

                                // A count produces up to two invoices: a receipt for surplus and a
                                // write-off for shortage. Either one is dropped after the loop if
                                // it ends up empty.
                                STORAGE_INVOICE_ADD incomingRest = (STORAGE_INVOICE_ADD)inventoryDocument.Apartment.GetInstance("STOR.STORAGE_INVOICE_ADD", true);
                                // FillInvoice receives the new receipt and the fetched document
                                // before any line is added.
                                FillInvoice(incomingRest, inventoryDocument);

                                inventoryDocument.StorageInvoices.Add(incomingRest);

                                // GetInstance with true gives a new write-off in the document's
                                // apartment, as for the receipt above.
                                INVOICE_WRITE_OFF writeOffForSale = (INVOICE_WRITE_OFF)inventoryDocument.Apartment.GetInstance("STOR.INVOICE_WRITE_OFF", true);
                                // The reason is set before FillInvoice is called, and it marks the
                                // write-off as produced by an inventory count.
                                writeOffForSale.Reason.Value = (int)REASON_FOR_INVOICE_WRITE_OFF.InventoryDocument;
                                FillInvoice(writeOffForSale, inventoryDocument);

                                inventoryDocument.StorageInvoices.Add(writeOffForSale);

                                // Each invoice numbers its lines from 1 with its own counter, so
                                // receipt and write-off ordinals never interleave.
                                int ordinalIn = 1;
                                int ordinalOut = 1;

                                foreach (INVENTORY_ELEMENTS element in inventoryDocument.InventoryElementss)
                                {
                                    // A New element is one that does not come from a book rest.
                                    // All of its quantity goes to the receipt.
                                    if (element.CreateType.Value == (int)CreateTypes.New)
                                    {
                                        // For a New element, each scan adds one serialized receipt
                                        // line and consumes one unit of the actual amount,
                                        // whatever the scan's own amount is. Any leftover becomes
                                        // one line without a serial. For example, actual 5 with 3
                                        // scans gives 3 lines plus one line of 2.
                                        decimal sgtinCount = element.ActualAmount.Value;
                                        // If there are more scans than the actual amount,
                                        // sgtinCount goes negative and no leftover line is added.
                                        // For example, actual 2 with 3 scans gives 3 lines and a
                                        // count of -1.
                                        foreach (SCANNED_INVENTORY_ELEMENTS scanned in element.ScannedInventoryElementss)
                                        {
                                            CreateIIFromInventoryElement(incomingRest, element, scanned.Sgtin.Value, scanned.Barcode.Value, scanned.Amount.Value, ordinalIn, scanned.SupplierContract, scanned.SupplierContractAbr);
                                            ordinalIn++;
                                            sgtinCount--;
                                        }
                                        if (sgtinCount > 0)
                                        {
                                            // The leftover line has empty serial and barcode and
                                            // passes null for both contract fields.
                                            CreateIIFromInventoryElement(incomingRest, element, string.Empty, string.Empty, sgtinCount, ordinalIn, null, null);
                                            ordinalIn++;
                                        }
                                    }
                                    else if (element.CreateType.Value == (int)CreateTypes.Old)
                                    {
                                        // For an Old element, scans are handled first. Then each
                                        // linked INVENTORY_ELEMENTS_REMAINS row is compared with
                                        // its own rest.
                                        foreach (SCANNED_INVENTORY_ELEMENTS scanned in element.ScannedInventoryElementss)
                                        {
                                            // Typed scans go straight to the write-off or the
                                            // receipt. An untyped scan is compared with its
                                            // remains' rest on the document date.
                                            if (!scanned.Type.IsNull)
                                            {
                                                // A Writeoff scan writes off its own amount from the
                                                // scanned remains. Any other typed scan is received.
                                                if (scanned.Type.Value == (int)SCANNED_INVENTORY_ELEMENTS_TYPES.Writeoff)
                                                {
                                                    // Scheme 552 is assigned lazily, only once a
                                                    // write-off line actually appears.
                                                    if (writeOffForSale.MarkSchemes == null)
                                                        writeOffForSale.MarkSchemes = (MARK_SCHEMES)writeOffForSale.Apartment.GetInstance("STOR.MARK_SCHEMES", 552);

                                                    // This overload takes the remains, not the element,
                                                    // so the write-off line is built from the scanned
                                                    // remains.
                                                    CreateIIFromInventoryElement(writeOffForSale, scanned.Remains, scanned.Amount.Value, ordinalOut);
                                                    ordinalOut++;
                                                }
                                                else
                                                {
                                                    // A typed non-writeoff scan is received in full at
                                                    // its scanned amount, with its serial, barcode and
                                                    // contracts.
                                                    CreateIIFromInventoryElement(incomingRest, element, scanned.Sgtin.Value, scanned.Barcode.Value, scanned.Amount.Value, ordinalIn, scanned.SupplierContract, scanned.SupplierContractAbr);
                                                    ordinalIn++;
                                                }
                                            }
                                            else if (scanned.Remains != null)
                                            {
                                                // RestOnDay is in base units, so dividing by
                                                // QuantityInPackage gives packages. For example, 20
                                                // units at 10 per package is 2. Any rest above the
                                                // scanned amount is written off. Otherwise the
                                                // difference is received, which is 0 when the two
                                                // are equal.
                                                decimal restScanned = (decimal)scanned.Remains.GetAttribute(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(inventoryDocument.Date.Value))))) / scanned.Remains.QuantityInPackage.Value;

                                                // For example, a rest of 5 packages against 3
                                                // scanned writes off 2. A rest of 1 against 3
                                                // scanned receives 2.
                                                if (restScanned > scanned.Amount.Value)
                                                {
                                                    if (writeOffForSale.MarkSchemes == null)
                                                        writeOffForSale.MarkSchemes = (MARK_SCHEMES)writeOffForSale.Apartment.GetInstance("STOR.MARK_SCHEMES", 552);

                                                    // The write-off amount is the rest minus the scanned
                                                    // amount, which is positive in this branch.
                                                    CreateIIFromInventoryElement(writeOffForSale, scanned.Remains, restScanned - scanned.Amount.Value, ordinalOut);
                                                    ordinalOut++;
                                                }
                                                else
                                                {
                                                    // In this branch the received amount is the scanned
                                                    // amount minus the rest, so it is never negative.
                                                    CreateIIFromInventoryElement(incomingRest, element, scanned.Sgtin.Value, scanned.Barcode.Value, scanned.Amount.Value - restScanned, ordinalIn, scanned.SupplierContract, scanned.SupplierContractAbr);
                                                    ordinalIn++;
                                                }
                                            }
                                        }

                                        // These rows link the element to book remains with a
                                        // counted amount. Each row is balanced separately against
                                        // its remains' rest on the document date.
                                        foreach (BaseObject entity in element.InventoryElementsRemainss)
                                        {
                                            INVENTORY_ELEMENTS_REMAINS r = (INVENTORY_ELEMENTS_REMAINS)entity;

                                            // The book rest in packages minus the counted amount
                                            // gives the difference. A positive difference is
                                            // written off, a negative one is received as its
                                            // absolute value, and zero adds no line. For example,
                                            // a rest of 3 with 1 counted writes off 2.
                                            decimal restScanned = (decimal)r.Remains.GetAttribute(new Path(new StepString("RestOnDay", new LexemList(new ConstOperand(inventoryDocument.Date.Value))))) / r.Remains.QuantityInPackage.Value - r.Amount.Value;
                                            // A zero difference adds no line and uses no ordinal.
                                            if (restScanned != 0)
                                            {
                                                if (restScanned > 0)
                                                {
                                                    // The difference is already positive here, so
                                                    // Math.Abs changes nothing.
                                                    CreateIIFromInventoryElement(writeOffForSale, r.Remains, Math.Abs(restScanned), ordinalOut);
                                                    ordinalOut++;
                                                }
                                                else
                                                {
                                                    CreateIIFromInventoryElement(incomingRest, r.Remains, Math.Abs(restScanned), ordinalIn);
                                                    ordinalIn++;
                                                }
                                            }

                                        }
                                    }
                                    else
                                        throw new ClientInformationException(string.Format("У элемента {0} не верно указано учетное или фактическое количество!", element.BillOfGoods.DisplayName), "Ошибка выполнения операции");
                                }

                                // Both invoices were added to StorageInvoices before the loop. An
                                // invoice with no lines is taken out again before saving.
                                if (incomingRest.InvoiceItems.Count == 0)
                                    inventoryDocument.StorageInvoices.Remove(incomingRest);

                                if (writeOffForSale.InvoiceItems.Count == 0)
                                    inventoryDocument.StorageInvoices.Remove(writeOffForSale);

                                VCLib.Common.Process processFill;
                                // The blank process only groups the save and the stored procedure
                                // so that one Run executes both in order.
                                processFill = VCLib.Processes.BlankProcess.Create();

                                // The status is set before saving. The save and the cleanup stored
                                // procedure run together in one blank process.
                                inventoryDocument.Status.Value = (int)StatesInventoryDocument.Held;
                                // Held is set before SaveProcess is created, so the save writes
                                // the document with its new status and the produced invoices.
                                processFill.Add(SaveProcess.Create(inventoryDocument));

                                Dictionary<string, object> exec = new Dictionary<string, object>() { { "Id", inventoryDocument.InventoryDocumentID.Value } };
                                // The stored procedure is called with the document ID under the
                                // parameter name Id.
                                processFill.Add(GEst.Processes.ExecStoredProcedureProcess.Create("stor.sp_CleanInventoryDocumentProcess", exec));
                                // Run executes the save and the stored procedure while the storage
                                // lock is still held.
                                processFill.Run();
                                break;

                            // A document that is already Held cannot be posted again.
                            case (int)StatesInventoryDocument.Held:
                                throw new ClientInformationException("Документ уже был проведен!", "Ошибка выполнения операции");

                            // Any other status returns without changes, and the lock is still
                            // released in finally.
                            default:
                                break;
                        }

                    }
                    finally
                    {
                        PIX_Locker.Set(varLockInventory);
                    }
                    break;
                // Toggles a storage's Locked flag under that storage's key, the same key used for
                // inventory posting and application invoicing.
                case "LockStorage":
                    STORAGE storage = (STORAGE)process.Object;
                    storage.FetchAttributes = new PathsCollection();
                    storage.FetchAttributes.Add(new Path((Step)STORAGE.siaLocked));
                    // Only Locked is fetched, and that is the only attribute written below.
                    storage.Fetch(false);

                    // The StorageID is read from the process object directly as the lock key.
                    Guid storageLock = storage.StorageID.Value;
                    Guid varLockStorage = PIX_Locker.Wait(storageLock);

                    try
                    {
                        // This toggles the flag. Running under the storage lock keeps two
                        // concurrent toggles from reading the same value.
                        storage.Locked.Value = !storage.Locked.Value;
                        // The toggled flag is saved directly while the storage key is held.
                        storage.Save();
                    }
                    finally
                    {
                        PIX_Locker.Set(varLockStorage);
                    }
                    break;
                // Builds a receipt in the consumer storage that mirrors a transfer invoice,
                // including its shipping containers and lines. The receipt is returned through
                // processOutput.
                case "CreateInvoiceAdd":
                    INVOICE_WRITE_OFF_BETWEEN_STORAGE invoiceToStorage = (INVOICE_WRITE_OFF_BETWEEN_STORAGE)process.Object;
                    invoiceToStorage.FetchAttributes = new PathsCollection();
                    // Only the storage is fetched at this point; the invoice ID needed for the
                    // lock is read right after.
                    invoiceToStorage.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipStorage));
                    //загружаю, только чтобы выполнить блокировку
                    invoiceToStorage.Fetch();
                    Guid varLockInvoiceAdd = PIX_Locker.Wait((Guid)invoiceToStorage.InvoiceID.Value);
                    try
                    {
                        // StorageInvoiceAdd is fetched after the lock is taken, so a receipt
                        // created by a concurrent run is seen here and the transfer is rejected.
                        invoiceToStorage.FetchAttributes = new PathsCollection();
                        invoiceToStorage.FetchAttributes.Add(new Path((Step)INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd));
                        invoiceToStorage.Fetch();
                        // An existing linked receipt means this transfer has already been
                        // processed, so it is rejected.
                        if (invoiceToStorage.StorageInvoiceAdd == null)
                        {
                            invoiceToStorage.FetchAttributes = new PathsCollection();
                            // Step.All loads every attribute of each transfer line, since most of
                            // them are copied into the receipt line.
                            invoiceToStorage.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sicInvoiceItems, Step.All }));
                            invoiceToStorage.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSSCC, SHIPPING_CONTAINER.siaSSCC }));
                            invoiceToStorage.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipPaymentType));
                            invoiceToStorage.FetchAttributes.Add(new Path(new ILexem[] { INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.siaNumber }));
                            invoiceToStorage.FetchAttributes.Add(new Path(new ILexem[] { INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.sipIssuePlace }));
                            invoiceToStorage.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.siaNumber));
                            invoiceToStorage.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.siaDate));
                            invoiceToStorage.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipStorage));
                            invoiceToStorage.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipSupplierContract));
                            // The consumer's supplier entries, with their schemes and marked
                            // flags, feed the scheme choice near the end of this case.
                            invoiceToStorage.FetchAttributes.Add(new Path(new ILexem[] { INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.sicSuppliers, SUPPLIER.sipMarkSchemes }));
                            invoiceToStorage.FetchAttributes.Add(new Path(new ILexem[] { INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.sicSuppliers, SUPPLIER.sipStorage, STORAGE.siaMark }));
                            invoiceToStorage.FetchAttributes.Add(new Path(new ILexem[] { INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer, STORAGE.sicSuppliers, SUPPLIER.sipSupplier, STORAGE.siaMark }));
                            invoiceToStorage.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipSupplierContract));
                            // SHIPPING_CONTAINER.GetPCForSSCC supplies the container paths that
                            // FillSSCC reads when copying containers.
                            invoiceToStorage.FetchAttributes.GetCollection(new Path((Step)STORAGE_INVOICE.sicShippingContainers)).
                                Add(SHIPPING_CONTAINER.GetPCForSSCC());
                            invoiceToStorage.Fetch(true, true);

                            // The receipt copies the transfer. The sender storage becomes Sender,
                            // and the consumer is matched to a local storage by number and issue
                            // place.
                            STORAGE_INVOICE_ADD add = (STORAGE_INVOICE_ADD)BaseObject.GetInstance("STOR.STORAGE_INVOICE_ADD", true);
                            // This number is only provisional; the generated number replaces it
                            // later, after the other fields are set.
                            add.Number.Value = invoiceToStorage.Number.Value;
                            // Sender is the transfer's storage, fetched again by ID in the
                            // receipt's apartment.
                            add.Sender = (STORAGE)add.Apartment.GetInstance("STOR.STORAGE", invoiceToStorage.Storage.StorageID.Value);
                            // The receipt is dated with the date part of
                            // LocalConfiguration.GetDateTime, not the transfer date, which goes to
                            // ShipmentDate.
                            add.Date.Value = LocalConfiguration.GetDateTime().Date;
                            add.ResponsiblePerson = LocalConfiguration.CurrentPost;
                            // Shipment date and shipment document number keep the transfer's date
                            // and number on the receipt.
                            add.ShipmentDate.Value = invoiceToStorage.Date.Value;
                            add.ShipmentDocumentNumber.Value = invoiceToStorage.Number.Value;
                            // The back link to the transfer is what the StorageInvoiceAdd check
                            // above finds on a second run.
                            add.InvoiceWriteOffBetweenStorage = (INVOICE_WRITE_OFF_BETWEEN_STORAGE)add.Apartment.GetInstance("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE", invoiceToStorage.InvoiceID.Value);
                            add.State.Value = 0;
                            // The contract is copied only when the transfer has one; otherwise the
                            // receipt has no contract.
                            if (invoiceToStorage.SupplierContract != null)
                                add.SupplierContract = (SUPPLIER_CONTRACT)add.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT", invoiceToStorage.SupplierContract.SupplierContractID.Value);

                            PathsCollection pathsStor = new PathsCollection();
                            pathsStor.Add((Step)STORAGE.siaNumber);
                            pathsStor.Add(new Path((Step)STORAGE.sipIssuePlace));
                            add.Storage = invoiceToStorage.Consumer.GetTheSame(pathsStor, add.Apartment);

                            // The payment type is looked up by its code, not by an ID.
                            if (invoiceToStorage.PaymentType != null)
                                add.PaymentType = (PAYMENT_TYPE)add.Apartment.GetInstance("STOR.PAYMENT_TYPE", invoiceToStorage.PaymentType.Code.Value);
                            
                            // The generated number replaces the transfer number assigned earlier.
                            // It is generated after the other fields are set.
                            add.Number.Value = GEN_NUMBERS.GetNumberName(add).ToString();

                            // Maps each copied container's SSCC code to the new container, so
                            // lines can be attached by code below.
                            Dictionary<string, SHIPPING_CONTAINER> ssccAdd = new Dictionary<string, SHIPPING_CONTAINER>();

                            int numberSSCC = 1;
                            foreach (SHIPPING_CONTAINER sscc in invoiceToStorage.ShippingContainers)
                            {
                                SHIPPING_CONTAINER newSSCC = (SHIPPING_CONTAINER)add.ShippingContainers.AddNewChild();
                                newSSCC.OrdinalNumber.Value = numberSSCC;
                                // FillSSCC receives the source container, the new one and the
                                // source parent.
                                SHIPPING_CONTAINER.FillSSCC(sscc, newSSCC, sscc.SSCC_Parent);
                                // Containers are keyed by SSCC code. A duplicate code among the
                                // source containers makes Dictionary.Add throw.
                                ssccAdd.Add(newSSCC.SSCC.Value, newSSCC);
                                numberSSCC++;
                            }

                            int ordinalElements = 1;
                            // Each transfer line becomes one receipt line, numbered from 1 in the
                            // order of InvoiceItems.
                            foreach (INVOICE_ITEM item in invoiceToStorage.InvoiceItems)
                            {
                                INVOICE_ITEM newElement = (INVOICE_ITEM)add.InvoiceItems.AddNewChild();

                                // Referenced objects are fetched by ID in the new line's
                                // apartment, not assigned straight from the source line.
                                newElement.BillOfGoods = (BILL_OF_GOODS)newElement.Apartment.GetInstance("PHARM.BILL_OF_GOODS", item.BillOfGoods.BillOfGoodsID.Value);
                                newElement.Series.Value = item.Series.Value;
                                newElement.LotNumber.Value = item.LotNumber.Value;
                                newElement.Comment.Value = item.Comment.Value;
                                newElement.ExpirationDate.Value = item.ExpirationDate.Value;
                                newElement.Price.Value = item.Price.Value;
                                newElement.Amount.Value = item.Amount.Value;
                                newElement.TotalApplicationCount.Value = item.TotalApplicationCount.Value;
                                // PackageType, TotalPackageType, SupplierContract and
                                // SupplierContractAbr must be set on every source line, because
                                // their IDs or codes are read here.
                                newElement.PackageType = (PACKAGE_TYPE)newElement.Apartment.GetInstance("PHARM.PACKAGE_TYPE", item.PackageType.PackageTypeID.Value);
                                newElement.TotalPackageType = (PACKAGE_TYPE)newElement.Apartment.GetInstance("PHARM.PACKAGE_TYPE", item.TotalPackageType.PackageTypeID.Value);
                                newElement.SupplierContract = (SUPPLIER_CONTRACT)newElement.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT", item.SupplierContract.SupplierContractID.Value);
                                newElement.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)newElement.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT_ABR", item.SupplierContractAbr.Abr.Value);
                                newElement.StorageInvoiceAdd = add;
                                // This first assignment is overwritten below, so PrepareRemains
                                // ends up as the source line's PrepareRemains, not its Remains.
                                newElement.PrepareRemains = item.Remains;
                                newElement.VAT.Value = item.VAT.Value;
                                // Every receipt line gets a newly generated ConversionId, so it
                                // never shares one with the transfer line.
                                newElement.ConversionId.Value = Guid.NewGuid().ToString();
                                // InvoiceItem links each receipt line to the transfer line it came
                                // from, by ElementID.
                                newElement.InvoiceItem = (INVOICE_ITEM)newElement.Apartment.GetInstance("STOR.INVOICE_ITEM", item.ElementID.Value);
                                newElement.GTINSerialNumber.Value = item.GTINSerialNumber.Value;
                                // This second assignment decides PrepareRemains for the receipt
                                // line.
                                newElement.PrepareRemains = item.PrepareRemains;
                                newElement.OrdinalNumber.Value = ordinalElements;
                                // ProducerPrice is copied only when set, so a null on the source
                                // leaves the receipt line's field untouched.
                                if (!item.ProducerPrice.IsNull)
                                    newElement.ProducerPrice.Value = item.ProducerPrice.Value;
                                newElement.QuantityInPackage.Value = item.QuantityInPackage.Value;

                                SHIPPING_CONTAINER sscc;
                                // An item whose container was not copied gets no SSCC.
                                if (item.SSCC != null && ssccAdd.TryGetValue(item.SSCC.SSCC.Value, out sscc))
                                    newElement.SSCC = sscc;

                                ordinalElements++;
                            }

                            // The scheme comes from the first supplier entry of the consumer that
                            // points back to the sending storage, is marked, and has a scheme.
                            if (LocalConfiguration.Storage != null && LocalConfiguration.Storage.Mark.Value)
                            {
                                //вычисление схемы мдлп
                                foreach (BaseObject supplier in invoiceToStorage.Consumer.Suppliers)
                                {
                                    // Every entry in the consumer's Suppliers collection is
                                    // expected to be a SUPPLIER.
                                    SUPPLIER supplierEntity = (SUPPLIER)supplier;
                                    // The first entry that meets all three conditions wins, and
                                    // the loop stops there. If none matches, the receipt has no
                                    // scheme.
                                    if (BaseObject.Equals(supplierEntity.Supplier, invoiceToStorage.Storage) && supplierEntity.Storage.Mark.Value && supplierEntity.MarkSchemes != null)
                                    {
                                        // The scheme is fetched by code in the receipt's
                                        // apartment.
                                        add.MarkSchemes = (MARK_SCHEMES)add.Apartment.GetInstance("STOR.MARK_SCHEMES", supplierEntity.MarkSchemes.Code.Value);
                                        break;
                                    }
                                }
                            }

                            // The receipt is saved directly while the transfer key is held.
                            add.Save();

                            processOutput[process] = add.GetTheSame((Apartment)null);
                        }
                        else
                            throw new ClientInformationException("Выбранная накладная уже обработана!", "Ошибка выполнения операции");
                    }
                    finally
                    {
                        PIX_Locker.Set(varLockInvoiceAdd);
                    }

                    break;
                // Moves a storage application through its send and accept states under the
                // application's key. Out-of-step states return a message in processOutput and do
                // not throw.
                case "SendStorageApplication":
                    STORAGE_APPLICATION storageAppSend = (STORAGE_APPLICATION)process.Object;
                    // The ID is read before any fetch, because it is the lock key and the fetch
                    // happens under the lock.
                    Guid guidStorageAppSend = storageAppSend.StorageApplicationID.Value;
                    // The lock key is the application ID.
                    Guid varSendStorageApp = PIX_Locker.Wait(guidStorageAppSend);
                    try
                    {
                        // Status, both storages and the issued goods with their elements are
                        // fetched; the accept step clears the issued goods.
                        storageAppSend.FetchAttributes = new PathsCollection();
                        storageAppSend.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sichStatus));
                        storageAppSend.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sipStorage));
                        storageAppSend.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sipSupplier));
                        storageAppSend.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, APPLICATION_ISSUED_GOODS.sicApplicationIssuedGoodsElementss }));
                        storageAppSend.Fetch();
                        // The owner storage sends the application: NotSend or Fromwarehouse
                        // becomes Send. The supplier storage then accepts it: Send becomes
                        // Acceptable, and the issued goods are cleared. If one storage is both,
                        // both blocks run in turn, so a single call sends and then accepts.
                        if (BaseObject.Equals(storageAppSend.Storage, LocalConfiguration.Storage))
                        {
                            if (storageAppSend.Status.Value == (int)StatesStorageApp.NotSend || storageAppSend.Status.Value == (int)StatesStorageApp.Fromwarehouse)
                            {
                                storageAppSend.Status.Value = (int)StatesStorageApp.Send;
                                // The send step saves at once. If the same storage is also the
                                // supplier, the accept block below then sees the Send status.
                                storageAppSend.Save();
                            }
                            else
                                processOutput[process] = "Заявка уже отправлена! Обновите форму";
                        }
                        // The status is checked again here after the send block, so a state of
                        // Send set just above is accepted in the same call.
                        if (BaseObject.Equals(storageAppSend.Supplier, LocalConfiguration.Storage))
                        {
                            if (storageAppSend.Status.Value == (int)StatesStorageApp.Send)
                            {
                                storageAppSend.Status.Value = (int)StatesStorageApp.Acceptable;

                                foreach (STORAGE_APPLICATION_ITEMS item in storageAppSend.StorageApplicationItemss)
                                {
                                    foreach (APPLICATION_ISSUED_GOODS issuedGoods in item.ApplicationIssuedGoodss)
                                    {
                                        // Issued-goods elements are removed before their parent
                                        // rows, and both removals are written by the Save below.
                                        issuedGoods.ApplicationIssuedGoodsElementss.RemoveAll();
                                    }
                                    item.ApplicationIssuedGoodss.RemoveAll();
                                }
                                storageAppSend.Save();
                            }
                            else
                                processOutput[process] = "Ошибка.Обновите форму данные заявки уже изменились.";
                        }
                    }
                    finally
                    {
                        PIX_Locker.Set(varSendStorageApp);
                    }
                    break;
                // Rebuilds the issued-goods rows of a storage application from the supplier's
                // positive remains with the same payment code. Rows are matched to application
                // items by MNN ID, or by trade-name ID when there is no MNN.
                case "FillStorageApplicationProcess":
                    STORAGE_APPLICATION storageApp = (STORAGE_APPLICATION)process.Object;
                    Guid guidStorageApp = storageApp.StorageApplicationID.Value;
                    // The application ID is the lock key; SendStorageApplication and the SSCC fill
                    // use the same key.
                    Guid varStorageApp = PIX_Locker.Wait(guidStorageApp);
                    try
                    {
                        // The payment type code is loaded because the remains filter compares it.
                        // MNN and trade name are loaded because the grouping key comes from them.
                        storageApp.FetchAttributes = new PathsCollection();
                        storageApp.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sipStorage));
                        storageApp.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sipSupplier));
                        storageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipPaymentType, PAYMENT_TYPE.siaCode }));
                        storageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sipDeclaredGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn }));
                        storageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sipDeclaredGoods, BILL_OF_GOODS.sipMedicationForms }));
                        storageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, APPLICATION_ISSUED_GOODS.sicApplicationIssuedGoodsElementss }));
                        storageApp.Fetch(false);

                        // Several application items can share a key, so each key maps to a list.
                        // Every remains row found is offered to every item in that list.
                        Dictionary<string, List<STORAGE_APPLICATION_ITEMS>> dictionaryStorageAppItems = new Dictionary<string, List<STORAGE_APPLICATION_ITEMS>>();

                        // These two lists collect the MNN IDs and trade-name IDs used as the goods
                        // filter on the remains queries.
                        LexemList cmnn = new LexemList();
                        LexemList ctrn = new LexemList();

                        // очишаю выдано, создаю структуру
                        foreach (STORAGE_APPLICATION_ITEMS item in storageApp.StorageApplicationItemss)
                        {
                            // Previously issued rows are cleared first, and the list is rebuilt
                            // from current remains.
                            item.ApplicationIssuedGoodss.RemoveAll();

                            string key = string.Empty;
                            // The key is the MNN ID when one exists, otherwise the trade name ID.
                            // The remains loops build their keys by the same rule, so the two must
                            // stay in step.
                            if (item.DeclaredGoods.CTrn.CMnn != null)
                            {
                                cmnn.Add(new ConstOperand(item.DeclaredGoods.CTrn.CMnn.CMnnID.Value));
                                key = item.DeclaredGoods.CTrn.CMnn.CMnnID.Value.ToString();
                            }
                            else
                            {
                                ctrn.Add(new ConstOperand(item.DeclaredGoods.CTrn.CTrnID.Value));
                                key = item.DeclaredGoods.CTrn.CTrnID.Value.ToString();
                            }

                            List<STORAGE_APPLICATION_ITEMS> listStorageAppItems;
                            // The first item for a key creates its list; later items with the same
                            // key are appended to it.
                            if (dictionaryStorageAppItems.TryGetValue(key, out listStorageAppItems))
                            {
                                listStorageAppItems.Add(item);
                            }
                            else
                            {
                                listStorageAppItems = new List<STORAGE_APPLICATION_ITEMS>();
                                listStorageAppItems.Add(item);
                                dictionaryStorageAppItems.Add(key, listStorageAppItems);
                            }
                        }
                        
                        //загружаю остатки
                        Criteria cRestSupplier = new Criteria();
                        // Only remains of the supplier storage with an amount above 0 are
                        // considered.
                        cRestSupplier.Add(new Criterion(new Path((Step)REMAINS.sipStorage), new BaseObjectOperand(storageApp.Supplier)));
                        cRestSupplier.Add(new Criterion(new Path((Step)REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterThan));
                        // The application's payment type is dereferenced here, so it must be set.
                        cRestSupplier.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipPaymentType, PAYMENT_TYPE.siaCode }), new ConstOperand(storageApp.PaymentType.Code.Value)));
                        // The Or criteria accepts a remains whose MNN is in the MNN list or whose
                        // trade name is in the trade-name list.
                        Criteria cGoods = new Criteria(ConditionType.Or);
                        if (cmnn.Count > 0)
                            cGoods.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn, C_MNN.siaCMnnID }), cmnn, CriterionOperator.Equal));
                        if (ctrn.Count > 0)
                            cGoods.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.siaCTrnID }), ctrn, CriterionOperator.Equal));
                        cRestSupplier.Add(cGoods);

                        // Query returns REMAINS objects; the grouped second pass below uses
                        // QueryValue and returns raw rows.
                        Query qStorageRest = new Query();
                        qStorageRest.EntityName = "STOR.REMAINS";
                        Criteria cStorageRest = new Criteria();
                        cStorageRest.Add(cRestSupplier);
                        // This first pass takes non-serialized remains, one row per remains.
                        cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaGTINSerialNumber), new ConstOperand(string.Empty)));

                        qStorageRest.Condition = cStorageRest;
                        qStorageRest.ReturnAttributes = new PathsCollection();
                        qStorageRest.ReturnAttributes.Add(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn }));
                        qStorageRest.ReturnAttributes.Add(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipMedicationForms }));
                        // siacAmount is read into RemAmount and siaSum into Sum for each issued
                        // row built from this query.
                        qStorageRest.ReturnAttributes.Add(new Path((Step)REMAINS.siacAmount));
                        qStorageRest.ReturnAttributes.Add(new Path((Step)REMAINS.siaSum));
                        qStorageRest.ReturnAttributes.Add(new Path(new ILexem[] { REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));
                       
                        // Each non-serialized remains becomes its own issued row, pointing at that
                        // remains.
                        foreach (REMAINS element in qStorageRest.Run())
                        {
                            string key;
                            // The key is built by the same MNN-or-trade-name rule as the
                            // dictionary keys, so the lookup below matches.
                            if (element.BillOfGoods.CTrn.CMnn == null)
                                key = element.BillOfGoods.CTrn.CTrnID.Value.ToString();
                            else
                                key = element.BillOfGoods.CTrn.CMnn.CMnnID.Value.ToString();

                            List<STORAGE_APPLICATION_ITEMS> list;
                            // A remains whose key belongs to no application item is skipped.
                            if (dictionaryStorageAppItems.TryGetValue(key, out list))
                            {
                                foreach (STORAGE_APPLICATION_ITEMS item in list)
                                {
                                    APPLICATION_ISSUED_GOODS appItem = (APPLICATION_ISSUED_GOODS)item.ApplicationIssuedGoodss.AddNewChild();
                                    // Amount starts at 0; only RemAmount and Sum carry the
                                    // remains' figures.
                                    appItem.Amount.Value = 0;
                                    // A matching remains row is added to every application item
                                    // that shares the key, so two items for the same MNN both
                                    // receive it.
                                    appItem.Sum.Value = (decimal)element.GetAttribute((Step)REMAINS.siaSum);
                                    appItem.RemAmount.Value = (decimal)element.GetAttribute((Step)REMAINS.siacAmount);
                                    appItem.Remains = element;
                                    // The as-cast leaves PackageType null when the remains has no
                                    // unit price link.
                                    appItem.PackageType = element.GetAttribute(new Path(new ILexem[] { REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType })) as PACKAGE_TYPE;
                                }
                            }
                        }

                        // The price is Amount / QuantityInPackage * Price. For example, 30 units
                        // at 10 per package and price 5 gives 15.
                        MathOperator price = new MathOperator
                        {
                            Sign = "*",
                            Operand1 = new MathOperator { Sign = "/", Operand1 = new Path((Step)REMAINS.siaAmount), Operand2 = new Path((Step)REMAINS.siaQuantityInPackage) },
                            Operand2 = new Path((Step)REMAINS.siaPrice)
                        };
                        // Per remains, this gives packages: 30 units at 10 per package gives 3.
                        // Sum over a group gives the group's package count in column 3.
                        MathOperator quantityInPackage = new MathOperator { Sign = "/", Operand1 = new Path((Step)REMAINS.siaAmount), Operand2 = new Path((Step)REMAINS.siaQuantityInPackage) };
                        
                        // QueryValue with a LexemList value returns one object[] per group, not
                        // REMAINS objects.
                        QueryValue qStorageRestWithoutSgtin = new QueryValue();
                        qStorageRestWithoutSgtin.EntityName = "STOR.REMAINS";
                        // The Case picks the MNN ID when MNN is not null, else the trade-name ID.
                        // This is the same rule as the dictionary keys, so column 0 can be used as
                        // a key.
                        Case elementWithNullMnn = new Case().If(new Criterion(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn }), new Null(new LexemList()), CriterionOperator.NotEqual),
                            new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn, C_MNN.siaCMnnID }))
                            .Else(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.siaCTrnID }));
                        
                        // The column order is: 0 key, 1 maximum remains ID, 2 package type, 3
                        // package count, 4 sum. The indexes read below depend on this order.
                        qStorageRestWithoutSgtin.Value = new LexemList(elementWithNullMnn, new Maximum(REMAINS.siaRemainsID), 
                            new Path(new ILexem[] { REMAINS.sipUnitPriceProductForm, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }), new Sum(quantityInPackage), new Sum(price));

                        // The supplier, amount, payment and goods criteria are reused; only the
                        // serial filter differs from the first pass.
                        cStorageRest = new Criteria();
                        cStorageRest.Add(cRestSupplier);
                        // This second pass groups serialized remains by batch attributes, giving
                        // one row per batch. The maximum ID picks a representative remains.
                        cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaGTINSerialNumber), new ConstOperand(string.Empty), true));

                        qStorageRestWithoutSgtin.Condition = cStorageRest;
                        // The key expression is itself a grouping column, so each row belongs to
                        // exactly one MNN or trade name.
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(elementWithNullMnn);
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.siaSeries));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.siaLotNumber));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.siaExpirationDate));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.siaComment));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.siaPrice));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.siaQuantityInPackage));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.sipStorageInvoiceAdd));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.sipSupplierContractAbr));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path((Step)REMAINS.sipPackageType));
                        qStorageRestWithoutSgtin.AddLexemToGroupBy(new Path(new ILexem[] { REMAINS.sipUnitPriceProductForm, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));

                        // The cast to List<object[]> relies on QueryValue returning row arrays
                        // when Value is a LexemList.
                        foreach (object[] element in (List<object[]>)qStorageRestWithoutSgtin.Run())
                        {
                            // Column 0 holds the MNN or trade-name ID; ToString gives the same
                            // text as the dictionary keys.
                            string key = element[0].ToString();

                            List<STORAGE_APPLICATION_ITEMS> list;
                            if (dictionaryStorageAppItems.TryGetValue(key, out list))
                            {
                                foreach (STORAGE_APPLICATION_ITEMS item in list)
                                {
                                    APPLICATION_ISSUED_GOODS appItem = (APPLICATION_ISSUED_GOODS)item.ApplicationIssuedGoodss.AddNewChild();
                                    appItem.Amount.Value = 0;
                                    // Column 4 is the summed price and column 3 the summed package
                                    // count, both cast to decimal.
                                    appItem.Sum.Value = (decimal)element[4];
                                    appItem.RemAmount.Value = (decimal)element[3];
                                    // The representative remains is fetched by the maximum ID in
                                    // column 1. The issued row points only at that one remains of
                                    // the batch.
                                    appItem.Remains = (REMAINS)appItem.Apartment.GetInstance("STOR.REMAINS", ((Guid)element[1]));
                                    appItem.PackageType = (PACKAGE_TYPE)appItem.Apartment.GetInstance("PHARM.PACKAGE_TYPE", (Guid)element[2]);
                                }
                            }
                        }

                        // Adding SaveProcess attaches the save to the incoming process; the rows
                        // built above are not saved inside this method.
                        process.Add(SaveProcess.Create(storageApp));
                    }
                    finally
                    {
                        PIX_Locker.Set(varStorageApp);
                    }
                    break;
                // Adds elements to one issued-goods row from the supplier's remains that match the
                // row's batch and sit in the chosen shipping containers.
                case "FillStorageApplicationFromSSCCProcess":
                    APPLICATION_ISSUED_GOODS issuedGoodsSSCC = (APPLICATION_ISSUED_GOODS)process.Object;
                    issuedGoodsSSCC.FetchAttributes = new PathsCollection();
                    issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipStorageApplicationItems, STORAGE_APPLICATION_ITEMS.sipStorageApplication }));
                    issuedGoodsSSCC.Fetch(false);

                    // ListSscc holds shipping container IDs, since the exists subquery compares it
                    // with ShippingContainerID.
                    LexemList ListSscc = (LexemList)process.GetParameterValue("ListSscc");

                    // An empty SSCC list is rejected before any lock is taken.
                    if (ListSscc.Count == 0)
                        throw new ClientInformationException("Ну указаны SSCC!", "Ошибка выполнения операции");
                    
                    // The lock is taken on the owning application, not on the issued goods row.
                    Guid issuedGoodsSsccApp = issuedGoodsSSCC.StorageApplicationItems.StorageApplication.StorageApplicationID.Value;
                    // The application ID is read from the first fetch, which loaded the item's
                    // application link.
                    Guid varIssuedGoodsSsccStorageApp = PIX_Locker.Wait(issuedGoodsSsccApp);
                    try
                    {
                        // загружаю в контекст, чтобы получить остатки в основном контексте
                        using (var apartment = new GEst.Common.ApartmentContext(true))
                        {
                            // Loads the supplier and payment type for the filter, all remains
                            // already used on the application for exclusion, and the row's remains
                            // batch attributes for matching.
                            issuedGoodsSSCC.FetchAttributes = new PathsCollection();
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipStorageApplicationItems, STORAGE_APPLICATION_ITEMS.sipStorageApplication, STORAGE_APPLICATION.sipSupplier }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipStorageApplicationItems, STORAGE_APPLICATION_ITEMS.sipStorageApplication, STORAGE_APPLICATION.sipPaymentType }));
                            // Both the remains of each issued row and the remains of its elements
                            // are loaded, because both kinds are excluded below.
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipStorageApplicationItems,
                                STORAGE_APPLICATION_ITEMS.sipStorageApplication, STORAGE_APPLICATION.sicStorageApplicationItemss, STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, APPLICATION_ISSUED_GOODS.sipRemains }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipStorageApplicationItems,
                                STORAGE_APPLICATION_ITEMS.sipStorageApplication, STORAGE_APPLICATION.sicStorageApplicationItemss, STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss,
                                    APPLICATION_ISSUED_GOODS.sicApplicationIssuedGoodsElementss, APPLICATION_ISSUED_GOODS_ELEMENTS.sipRemains }));
                            // MNN of the row's remains decides whether matching uses MNN or trade
                            // name.
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.sipStorageInvoiceAdd }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.sipSupplierContractAbr }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.sipPackageType }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.siaSeries }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.siaLotNumber }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.siaExpirationDate }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.siaComment }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.siaPrice }));
                            issuedGoodsSSCC.FetchAttributes.Add(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.siaQuantityInPackage }));
                            issuedGoodsSSCC.Fetch(false);

                            Query qStorageRest = new Query();
                            qStorageRest.EntityName = "STOR.REMAINS";
                            Criteria cStorageRest = new Criteria();

                            //остатки по заявке
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.sipStorage), new BaseObjectOperand(issuedGoodsSSCC.StorageApplicationItems.StorageApplication.Supplier)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.sipPaymentType), new BaseObjectOperand(issuedGoodsSSCC.StorageApplicationItems.StorageApplication.PaymentType)));
                            // Like the application fill, goods are matched by MNN when present,
                            // otherwise by trade name.
                            if (issuedGoodsSSCC.Remains.BillOfGoods.CTrn.CMnn != null)
                                cStorageRest.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn, C_TRN.sipCMnn }),
                                    new BaseObjectOperand(issuedGoodsSSCC.Remains.BillOfGoods.CTrn.CMnn)));
                            else
                                cStorageRest.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipBillOfGoods, BILL_OF_GOODS.sipCTrn }), new BaseObjectOperand(issuedGoodsSSCC.Remains.BillOfGoods.CTrn)));
                            // The remaining criteria require the same receipt invoice,
                            // abbreviation, package type, series, lot, expiration date, comment,
                            // price and quantity per package as the row's remains.
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.sipStorageInvoiceAdd), new BaseObjectOperand(issuedGoodsSSCC.Remains.StorageInvoiceAdd)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.sipSupplierContractAbr), new BaseObjectOperand(issuedGoodsSSCC.Remains.SupplierContractAbr)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.sipPackageType), new BaseObjectOperand(issuedGoodsSSCC.Remains.PackageType)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaSeries), new ConstOperand(issuedGoodsSSCC.Remains.Series)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaLotNumber), new ConstOperand(issuedGoodsSSCC.Remains.LotNumber)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaExpirationDate), new ConstOperand(issuedGoodsSSCC.Remains.ExpirationDate)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaComment), new ConstOperand(issuedGoodsSSCC.Remains.Comment)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaPrice), new ConstOperand(issuedGoodsSSCC.Remains.Price)));
                            cStorageRest.Add(new Criterion(new Path((Step)REMAINS.siaQuantityInPackage), new ConstOperand(issuedGoodsSSCC.Remains.QuantityInPackage)));

                            CriterionExists criterionExistsInvoiceItem = new CriterionExists();
                            criterionExistsInvoiceItem.EntityName = "STOR.INVOICE_ITEM";

                            Criteria criteriaInvoiceItem = new Criteria();
                            // The item must lie in one of the chosen containers, compared by
                            // container ID.
                            criteriaInvoiceItem.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipSSCC, SHIPPING_CONTAINER.siaShippingContainerID }), ListSscc, CriterionOperator.Equal));
                            // The exists subquery keeps remains that an invoice item in one of the
                            // chosen containers references.
                            criteriaInvoiceItem.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipRemains, REMAINS.siaRemainsID }), new Path((Step)REMAINS.siaRemainsID) { OwnerQueryLevel = 1 }));
                            criterionExistsInvoiceItem.Condition = criteriaInvoiceItem;

                            cStorageRest.Add(criterionExistsInvoiceItem);

                            // Collects every remains already referenced by the application, both
                            // issued rows and their elements.
                            LexemList remainsIDs = new LexemList();

                            // The loop walks the whole application, not only the row being filled.
                            foreach (BaseObject item in issuedGoodsSSCC.StorageApplicationItems.StorageApplication.StorageApplicationItemss)
                            {
                                foreach (APPLICATION_ISSUED_GOODS appIssueGoods in ((STORAGE_APPLICATION_ITEMS)item).ApplicationIssuedGoodss)
                                {
                                    remainsIDs.Add(new ConstOperand(appIssueGoods.Remains.RemainsID.Value));
                                    foreach (BaseObject appIssueGoodsElement in appIssueGoods.ApplicationIssuedGoodsElementss)
                                    {
                                        APPLICATION_ISSUED_GOODS_ELEMENTS element = (APPLICATION_ISSUED_GOODS_ELEMENTS)appIssueGoodsElement;
                                        remainsIDs.Add(new ConstOperand(element.Remains.RemainsID.Value));
                                    }
                                }
                            }
                            if (remainsIDs.Count > 0)
                            {
                                // Remains already used anywhere in the application are excluded,
                                // so no remains is issued twice.
                                Criterion cremainsIDs = new Criterion(REMAINS.siaRemainsID, remainsIDs, CriterionOperator.Equal, true);
                                cStorageRest.Add(cremainsIDs);
                            }

                            qStorageRest.Condition = cStorageRest;
                            QueryResult resultRest = qStorageRest.Run();

                            // Each remaining remains becomes one element of the row; if none
                            // match, only the save below is attached.
                            if (resultRest.Count > 0)
                            {
                                foreach (REMAINS remSscc in resultRest)
                                {
                                    APPLICATION_ISSUED_GOODS_ELEMENTS appIssueElements =
                                        (APPLICATION_ISSUED_GOODS_ELEMENTS)issuedGoodsSSCC.ApplicationIssuedGoodsElementss.AddNewChild();
                                    // The remains object from the query result is assigned
                                    // directly as the element's remains.
                                    appIssueElements.Remains = remSscc;
                                }
                            }
                            // The save is attached to the incoming process, so the new elements
                            // are written by that child.
                            process.Add(SaveProcess.Create(issuedGoodsSSCC));
                        }
                    }
                    finally
                    {
                        PIX_Locker.Set(varIssuedGoodsSsccStorageApp);
                    }

                    break;
                // Builds the transfer invoices for an application from its issued-goods rows,
                // deletes rows with zero amount, and marks the application Invoiced.
                case "CreateInvoiceFromApplication":
                    STORAGE_APPLICATION usingStorageApp = (STORAGE_APPLICATION)process.Object;
                    // The supplier is needed for the lock key, and StorageInvoices for the first
                    // duplicate check.
                    usingStorageApp.FetchAttributes = new PathsCollection();
                    usingStorageApp.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sipSupplier));
                    usingStorageApp.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sicStorageInvoices));
                    usingStorageApp.Fetch(false);

                    // Invoices can be created only once per application. This check runs before
                    // the lock and again under it.
                    if (usingStorageApp.StorageInvoices.Count > 0)
                        throw new ClientInformationException("Накладные уже были созданы!", "Ошибка выполнения операции");

                    // The lock key is the supplier storage, which is shared with the inventory and
                    // storage-lock operations.
                    Guid varApplication = usingStorageApp.Supplier.StorageID.Value;
                    // Application invoicing waits on the supplier storage's key, not on the
                    // application ID.
                    Guid varApplicationStorage = PIX_Locker.Wait(varApplication);
                    try
                    {
                        // The invoices are fetched again under the lock, so invoices created by a
                        // concurrent run are seen by the second check.
                        usingStorageApp.FetchAttributes = new PathsCollection();
                        usingStorageApp.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sicStorageInvoices));
                        usingStorageApp.Fetch(true);
                        if (usingStorageApp.StorageInvoices.Count > 0)
                            throw new ClientInformationException("Накладные уже были созданы!", "Ошибка выполнения операции");

                        // Existence test with Top = 1: at least one issued row of this application
                        // must have an amount above 0.
                        QueryValue qcountAmount = new QueryValue();
                        qcountAmount.EntityName = "STOR.APPLICATION_ISSUED_GOODS";
                        qcountAmount.Top = 1;
                        qcountAmount.Value = APPLICATION_ISSUED_GOODS.siaApplicationIssuedGoodsID;
                        Criteria ccountAmount = new Criteria();
                        ccountAmount.Add(new Criterion(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipStorageApplicationItems, STORAGE_APPLICATION_ITEMS.sipStorageApplication, STORAGE_APPLICATION.siaStorageApplicationID }), new ConstOperand(usingStorageApp.StorageApplicationID.Value)));
                        ccountAmount.Add(new Criterion(new Path((Step)APPLICATION_ISSUED_GOODS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterThan));
                        qcountAmount.Condition = ccountAmount;

                        // No positive row means there is nothing to invoice, and the lock is
                        // released through finally.
                        if (qcountAmount.Run().Count == 0)
                            throw new ClientInformationException("Отсутствуют элементы для создания накладной!", "Ошибка выполнения операции");

                        qcountAmount = new QueryValue();
                        qcountAmount.EntityName = "STOR.APPLICATION_ISSUED_GOODS";
                        qcountAmount.Top = 1;
                        qcountAmount.Value = APPLICATION_ISSUED_GOODS.siaApplicationIssuedGoodsID;
                        ccountAmount = new Criteria();
                        // ChildCount with Count gives each row's number of chosen elements,
                        // compared below with the row's Amount.
                        ChildCount childCountCriterion = new ChildCount(new Path((Step)APPLICATION_ISSUED_GOODS.sicApplicationIssuedGoodsElementss), new Count());
                        // A serialized row whose Amount differs from its number of chosen elements
                        // is rejected. For example, an amount of 3 with only 2 elements.
                        ccountAmount.Add(new Criterion(new Path((Step)APPLICATION_ISSUED_GOODS.siaAmount), childCountCriterion, true));
                        ccountAmount.Add(new Criterion(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipStorageApplicationItems, STORAGE_APPLICATION_ITEMS.sipStorageApplication, STORAGE_APPLICATION.siaStorageApplicationID }), new ConstOperand(usingStorageApp.StorageApplicationID.Value)));
                        // The comparison applies only to rows whose remains carry a serial;
                        // non-serialized rows have no elements to count.
                        ccountAmount.Add(new Criterion(new Path(new ILexem[] { APPLICATION_ISSUED_GOODS.sipRemains, REMAINS.siaGTINSerialNumber }), new ConstOperand(""), CriterionOperator.NotEqual));
                        qcountAmount.Condition = ccountAmount;

                        // One mismatching serialized row rejects the whole application.
                        if (qcountAmount.Run().Count > 0)
                            throw new ClientInformationException("Указанное для выдачи кол-во маркированного товара не совпадает с кол-вом выбранных остатков!", "Ошибка выполнения операции");
                       
                        // remainsPC lists the remains attributes that the invoice lines are filled
                        // from. It applies to both the row remains and the element remains.
                        PathsCollection remainsPC = new PathsCollection();
                        remainsPC.Add(new Path((Step)REMAINS.siaLotNumber));
                        remainsPC.Add(new Path((Step)REMAINS.siaSeries));
                        remainsPC.Add(new Path(new ILexem[] { REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName }));
                        remainsPC.Add(new Path(new ILexem[] { REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName }));
                        remainsPC.Add(new Path((Step)REMAINS.siaPackageCoefficientType));
                        remainsPC.Add(new Path((Step)REMAINS.siaPackageCoefficient));
                        remainsPC.Add(new Path(new ILexem[] { REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PAYMENT_TYPE.siaCode }));
                        remainsPC.Add(new Path((Step)REMAINS.siaComment));
                        remainsPC.Add(new Path((Step)REMAINS.siaExpirationDate));
                        remainsPC.Add(new Path((Step)REMAINS.siaGTINSerialNumber));
                        remainsPC.Add(new Path((Step)REMAINS.siaPrice));

                        remainsPC.Add(new Path((Step)REMAINS.sipSupplierContract));
                        remainsPC.Add(new Path((Step)REMAINS.siaAmount));
                        remainsPC.Add(new Path((Step)REMAINS.sichVAT));
                        remainsPC.Add(new Path((Step)REMAINS.siaQuantityInPackage));
                        remainsPC.Add(new Path((Step)REMAINS.siaProducerPrice));
                        remainsPC.Add(new Path((Step)REMAINS.siaConversionId));
                        remainsPC.Add(new Path(new ILexem[] { REMAINS.sipStorageInvoiceAdd, BaseObject.SSDisplayName }));
                        remainsPC.Add(new Path(new ILexem[] { REMAINS.sipPackageType, PACKAGE_TYPE.siaName }));
                        remainsPC.Add(new Path(new ILexem[] { REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, PACKAGE_TYPE.siaName }));

                        // RestOnDay is requested at today's date from
                        // LocalConfiguration.GetDateTime, not at the application date.
                        remainsPC.Add(new Path(new ILexem[] { Step.CurrentObject, new StepString("RestOnDay", new LexemList(new ConstOperand(LocalConfiguration.GetDateTime().Date))) }));
                        // BILL_OF_GOODS.GetPathsCollection supplies the bill-of-goods attributes
                        // nested under each remains.
                        remainsPC.GetCollection(new Path((Step)REMAINS.sipBillOfGoods)).Add(BILL_OF_GOODS.GetPathsCollection());

                        // Storages, the payment type name and the supplier's consumers with their
                        // marks and schemes are loaded before the application is passed to
                        // FillInvoiceFromStorageApplication.
                        usingStorageApp.FetchAttributes = new PathsCollection();
                        usingStorageApp.FetchAttributes.Add(new Path((Step)STORAGE_APPLICATION.sipStorage));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipSupplier, STORAGE.siaNumber }));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipSupplier, STORAGE.sipIssuePlace }));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipPaymentType, PAYMENT_TYPE.siaName }));
                        // The consumer entries' storage and consumer marks, and their schemes, are
                        // fetched here; no code in this case reads them directly.
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipSupplier, STORAGE.sicConsumers, CONSUMER.sipStorage, STORAGE.siaMark }));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipSupplier, STORAGE.sicConsumers, CONSUMER.sipConsumer, STORAGE.siaMark }));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipSupplier, STORAGE.siaMark }));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipStorage, STORAGE.siaMark }));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sipSupplier, STORAGE.sicConsumers, CONSUMER.sipMarkSchemes }));
                        
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, APPLICATION_ISSUED_GOODS.siaAmount }));
                        usingStorageApp.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, APPLICATION_ISSUED_GOODS.sipPackageType }));
                        usingStorageApp.FetchAttributes.GetCollection(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, APPLICATION_ISSUED_GOODS.sipRemains })).Add(remainsPC);
                        usingStorageApp.FetchAttributes.GetCollection(new Path(new ILexem[] { STORAGE_APPLICATION.sicStorageApplicationItemss,
                            STORAGE_APPLICATION_ITEMS.sicApplicationIssuedGoodss, APPLICATION_ISSUED_GOODS.sicApplicationIssuedGoodsElementss,
                            APPLICATION_ISSUED_GOODS_ELEMENTS.sipRemains })).Add(remainsPC);
                        usingStorageApp.Fetch(false);

                        // Two invoices are built: one for non-serialized goods and one for
                        // serialized goods. Whichever ends up empty is removed below.
                        INVOICE_WRITE_OFF_BETWEEN_STORAGE invoiceIssuedGoods = FillInvoiceFromStorageApplication(usingStorageApp, false);
                        // The second call passes true, giving the invoice that receives the
                        // serialized lines.
                        INVOICE_WRITE_OFF_BETWEEN_STORAGE invoiceIssuedGoodsMark = FillInvoiceFromStorageApplication(usingStorageApp, true);

                        // Every issued row of every application item is visited once.
                        foreach (BaseObject item in usingStorageApp.StorageApplicationItemss)
                        {
                            foreach (APPLICATION_ISSUED_GOODS issuedGoods in ((STORAGE_APPLICATION_ITEMS)item).ApplicationIssuedGoodss)
                            {
                                // Only rows with a positive amount produce lines. The rest are
                                // deleted through a child process.
                                if (issuedGoods.Amount.Value > 0)
                                {
                                    // A row with no elements is non-serialized. It becomes one
                                    // line with the row's amount and package type.
                                    if (issuedGoods.ApplicationIssuedGoodsElementss.Count == 0)
                                    {
                                        INVOICE_ITEM invoiceItem = (INVOICE_ITEM)invoiceIssuedGoods.InvoiceItems.AddNewChild();
                                        invoiceItem.Amount.Value = issuedGoods.Amount.Value;
                                        invoiceItem.PackageType = issuedGoods.PackageType;

                                        // FillInvoisItem fills the line from the row's remains
                                        // before RecalculateItem runs.
                                        INVOICE_ITEM.FillInvoisItem(invoiceItem, issuedGoods.Remains);

                                        invoiceItem.RecalculateItem();
                                        invoiceItem.OrdinalNumber.Value = invoiceIssuedGoods.InvoiceItems.Count + 1;
                                    }
                                    else
                                    {
                                        // A row with elements becomes one serialized line per
                                        // element, each built from the element's own remains.
                                        foreach (BaseObject exIssuedGoodsEntity in issuedGoods.ApplicationIssuedGoodsElementss)
                                        {
                                            APPLICATION_ISSUED_GOODS_ELEMENTS exIssuedGoododsElement = (APPLICATION_ISSUED_GOODS_ELEMENTS)exIssuedGoodsEntity;
                                            INVOICE_ITEM invoiceItem = (INVOICE_ITEM)invoiceIssuedGoodsMark.InvoiceItems.AddNewChild();
                                            // Each serialized element becomes a separate line of
                                            // one unit.
                                            invoiceItem.Amount.Value = 1;
                                            // The package type comes from the remains' unit price
                                            // link; without a link the line's package type is left
                                            // as FillInvoisItem sets it.
                                            REMAINS_LINK_PACKAGE_TYPE unitPriceLink = exIssuedGoododsElement.Remains.GetAttribute(new Path((Step)REMAINS.sipcUnitPrice)) as REMAINS_LINK_PACKAGE_TYPE;
                                            if (unitPriceLink != null)
                                                invoiceItem.PackageType = unitPriceLink.PackageType;

                                            INVOICE_ITEM.FillInvoisItem(invoiceItem, exIssuedGoododsElement.Remains);

                                            invoiceItem.RecalculateItem();
                                            invoiceItem.OrdinalNumber.Value = invoiceIssuedGoodsMark.InvoiceItems.Count + 1;
                                        }
                                    }

                                }
                                else
                                {
                                    // Issued rows with zero amount are deleted, not invoiced.
                                    process.Add(KernelDeleteProcess.Create(issuedGoods));
                                }
                            }
                        }

                        // An empty invoice is removed from the application instead of receiving a
                        // number.
                        if (invoiceIssuedGoods.InvoiceItems.Count > 0)
                        {
                            // Numbers are generated only for invoices that keep at least one line.
                            invoiceIssuedGoods.Number.Value = GEN_NUMBERS.GetNumberName(invoiceIssuedGoods).ToString();
                        }
                        else
                        {
                            usingStorageApp.StorageInvoices.Remove(invoiceIssuedGoods);
                        }

                        if (invoiceIssuedGoodsMark.InvoiceItems.Count > 0)
                        {
                            invoiceIssuedGoodsMark.Number.Value = GEN_NUMBERS.GetNumberName(invoiceIssuedGoodsMark).ToString();
                        }
                        else
                        {
                            usingStorageApp.StorageInvoices.Remove(invoiceIssuedGoodsMark);
                        }

                        // Invoiced is set even when both invoices were removed, but the
                        // positive-amount check above makes that case unlikely to reach here.
                        usingStorageApp.Status.Value = (int)StatesStorageApp.Invoiced;
                        process.Add(SaveProcess.Create(usingStorageApp));
                    }
                    finally
                    {
                        PIX_Locker.Set(varApplicationStorage);
                    }
                    break;
                // Deletes invoice lines through a stored procedure under the invoice's key, but
                // only while the invoice is NotHeld.
                case "CleanInvoiceProcess":
                    STORAGE_INVOICE invoiceToClean = (STORAGE_INVOICE)process.Object;
                    // Callers such as SpendInvoiceProcess and the fill cases run this before
                    // taking the same key themselves.
                    Guid varLockClean = PIX_Locker.Wait((Guid)invoiceToClean.InvoiceID.Value);
                    try
                    {
                        // The state check reads the object returned by Clone, fetched again with
                        // Fetch(true), and its InvoiceID is passed to the stored procedure.
                        STORAGE_INVOICE invoiceClean = (STORAGE_INVOICE)invoiceToClean.Clone();
                        invoiceClean.FetchAttributes = new PathsCollection();
                        invoiceClean.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sichState));
                        invoiceClean.Fetch(true);

                        bool delAll = false;
                        var objectDel = process.GetParameterValue("All");
                        // All defaults to false unless a bool is supplied.
                        if (objectDel is bool)
                        {
                            bool t = (bool)objectDel;
                            delAll = t;
                        }

                        // Held invoices are left untouched.
                        if (invoiceClean.State.Value == (int)StatesInvoice.NotHeld)
                        {
                            // The stored procedure receives the invoice ID and the All flag, which
                            // is false unless the caller set All to a bool.
                            Dictionary<string, object> storProexec = new Dictionary<string, object>() { { "InvoiceId", invoiceClean.InvoiceID.Value }, { "All", delAll } };
                            // The stored procedure runs at once inside the lock, not as a child
                            // process.
                            GEst.Processes.ExecStoredProcedureProcess.Run("stor.sp_DeleteInvoiceItemProcess", storProexec);
                        }
                    }
                    finally
                    {
                        PIX_Locker.Set(varLockClean);
                    }
                    break;
                // Adds one-unit lines for the storage's remains found in the selected shipping
                // containers. With AddSSCC it also copies the containers to the invoice and links
                // the lines to the copies.
                case "FillInvoiceFromSSCCProcess":
                    using (var apartment = new GEst.Common.ApartmentContext(true))
                    {
                        STORAGE_INVOICE STORAGE_INVOICE2 = (STORAGE_INVOICE)process.Object;

                        // The invoice ID is the lock key, the same key that CleanInvoiceProcess
                        // and the other invoice fills wait on.
                        Guid varLock2 = PIX_Locker.Wait((Guid)STORAGE_INVOICE2.InvoiceID.Value);
                        try
                        {
                            // Only the state is fetched first, so a Held invoice is rejected
                            // before the larger fetch below.
                            STORAGE_INVOICE2.FetchAttributes = new PathsCollection();
                            STORAGE_INVOICE2.FetchAttributes.Add((Step)STORAGE_INVOICE.sichState);
                            STORAGE_INVOICE2.Fetch(true);

                            if (STORAGE_INVOICE2.State.Value == (int)StatesInvoice.NotHeld)
                            {
                                // IdList holds the selected container IDs, compared with
                                // ShippingContainerID below.
                                LexemList idList = (LexemList)process.GetParameterValue("IdList");
                                // AddSSCC is cast directly, so the caller must supply a bool.
                                bool addSSCC = (bool)process.GetParameterValue("AddSSCC");

                                // The container paths also reach the containers' own invoice, its
                                // other containers, and the remains of their lines.
                                PathsCollection ssccpc = SHIPPING_CONTAINER.GetPCForSSCC();

                                Query query = new Query("STOR.SHIPPING_CONTAINER");
                                ssccpc.Add(new Path(new ILexem[] { SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sicShippingContainers,
                                    SHIPPING_CONTAINER.sicInvoiceItems, INVOICE_ITEM.sipRemains }));
                                ssccpc.GetCollection(new Path(new ILexem[] { SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sicShippingContainers })).Add(SHIPPING_CONTAINER.GetPCForSSCC());

                                query.ReturnAttributes = ssccpc;
                                
                                Criteria criteriaSSCC = new Criteria();
                                // The selected containers are matched by ID against the IdList.
                                criteriaSSCC.Add(new Criterion(new Path((Step)SHIPPING_CONTAINER.siaShippingContainerID), idList, CriterionOperator.Equal));
                                query.Condition = criteriaSSCC;
                                query.TempTableMode = true;

                                QueryResult costumersShippingContainers = query.Run();

                                // If none of the IDs match, nothing is added, and control falls
                                // through to the finally block and the break.
                                if (costumersShippingContainers.Count > 0)
                                {
                                    //fetch, так как эта информация нужна дальше
                                    STORAGE_INVOICE2.FetchAttributes = new PathsCollection();
                                    STORAGE_INVOICE2.FetchAttributes.Add((Step)STORAGE_INVOICE.siaDate);
                                    STORAGE_INVOICE2.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains, REMAINS.sipShippingContainer, SHIPPING_CONTAINER.siaSSCC }));
                                    STORAGE_INVOICE2.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipSSCC }));
                                    STORAGE_INVOICE2.FetchAttributes.Add((Step)STORAGE_INVOICE.sipPaymentType);
                                    STORAGE_INVOICE2.FetchAttributes.Add((Step)STORAGE_INVOICE.sipStorage);
                                    STORAGE_INVOICE2.FetchAttributes.Add((Step)STORAGE_INVOICE.sipSupplierContract);
                                    STORAGE_INVOICE2.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sicShippingContainers, SHIPPING_CONTAINER.siaSSCC }));
                                    STORAGE_INVOICE2.FetchAttributes.Add(new Path(new ILexem[] { new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipGoodsSupplier }));
                                    STORAGE_INVOICE2.FetchAttributes.Add(new Path(new ILexem[] { new StepAs("STOR.INVOICE_WRITE_OFF"), INVOICE_WRITE_OFF.sipGoodsSupplier }));
                                    STORAGE_INVOICE2.Fetch(true, true);

                                    // dictionaryssccClient maps SSCC codes to the client container
                                    // IDs used in the remains filter. dictionaryssccLocal maps
                                    // codes to local container IDs and is read later to link
                                    // lines.
                                    Dictionary<string, Guid> dictionaryssccClient = new Dictionary<string, Guid>();
                                    Dictionary<string, Guid> dictionaryssccLocal = new Dictionary<string, Guid>();

                                    //создаю sscc контейнер
                                    foreach (SHIPPING_CONTAINER item in costumersShippingContainers)
                                    {
                                        // With AddSSCC, only top-level containers are copied,
                                        // recursively. Top-level means not disbanded, with either
                                        // no parent or a disbanded parent. Without AddSSCC, the
                                        // client container IDs are used as they are.
                                        if (addSSCC)
                                        {
                                            // Inner containers of a non-disbanded parent are
                                            // skipped here; only the top of each hierarchy starts
                                            // a RecursiveFillSSCC call.
                                            if (!item.DisbandDocument.Value && (item.SSCC_Parent == null || item.SSCC_Parent.DisbandDocument.Value))
                                            {
                                                // RecursiveFillSSCC receives both dictionaries, the
                                                // source and target invoices and the process. The
                                                // lookups below expect it to fill the dictionaries.
                                                RecursiveFillSSCC(dictionaryssccClient, item, item.StorageInvoice, STORAGE_INVOICE2, null, dictionaryssccLocal, process);
                                            }
                                        }
                                        else
                                        {
                                            // A duplicate SSCC code in the selection makes
                                            // Dictionary.Add throw.
                                            dictionaryssccClient.Add(item.SSCC.Value, (Guid)item.ShippingContainerID.Value);
                                        }
                                    }

                                    // The second query reuses the query variable and asks for
                                    // remains instead of containers.
                                    query = new Query();
                                    query.TempTableMode = true;
                                    query.EntityName = "STOR.REMAINS";
                                    // блок кода спец. для процесса, так как нужны getAttribute, для списков разгрузки получены
                                    query.ReturnAttributes = REMAINS.GetPathsCollectionForRemains(STORAGE_INVOICE2.Date.Value);
                                    // Each remains also returns its container's SSCC code, which
                                    // links new lines to local containers.
                                    query.ReturnAttributes.Add(new Path(new ILexem[] { REMAINS.sipShippingContainer, SHIPPING_CONTAINER.siaSSCC }));

                                    //запрашиваемые остатки
                                    Criteria criteriaRemains = new Criteria();
                                    // The container IDs come from whichever dictionary entries
                                    // were added above, in either AddSSCC mode.
                                    LexemList ssccIDClient = new LexemList();
                                    foreach (KeyValuePair<string, Guid> item in dictionaryssccClient)
                                    {
                                        ssccIDClient.Add(new ConstOperand(item.Value));
                                    }

                                    // A remains qualifies only if some invoice line in one of
                                    // those containers points to it.
                                    CriterionExists criterionExistsInvoiceItem = new CriterionExists();
                                    criterionExistsInvoiceItem.EntityName = "STOR.INVOICE_ITEM";

                                    Criteria criteriaInvoiceItem = new Criteria();
                                    criteriaInvoiceItem.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipSSCC, SHIPPING_CONTAINER.siaShippingContainerID }), ssccIDClient, CriterionOperator.Equal));
                                    // OwnerQueryLevel = 1 ties the subquery's remains ID to the
                                    // remains row of the outer query.
                                    criteriaInvoiceItem.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipRemains, REMAINS.siaRemainsID }), new Path((Step)REMAINS.siaRemainsID) { OwnerQueryLevel = 1 }));
                                    criterionExistsInvoiceItem.Condition = criteriaInvoiceItem;

                                    criteriaRemains.Add(criterionExistsInvoiceItem);
                                    // Remains must belong to this invoice's storage and have an
                                    // amount above 0. Payment type, goods supplier and contract
                                    // filters apply only when the invoice has them.
                                    criteriaRemains.Add(new Criterion(new Path((Step)REMAINS.sipStorage), new BaseObjectOperand(STORAGE_INVOICE2.Storage)));

                                    if (STORAGE_INVOICE2.PaymentType != null)
                                        criteriaRemains.Add(new Criterion(new Path((Step)REMAINS.sipPaymentType), new BaseObjectOperand(STORAGE_INVOICE2.PaymentType)));

                                    criteriaRemains.Add(new Criterion(new Path((Step)REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterThan));
                                    
                                    INVOICE_WRITE_OFF_BETWEEN_STORAGE betweenStorage = STORAGE_INVOICE2 as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                                    // The as-cast gives null for other invoice types, so the goods
                                    // supplier filter applies only to transfer invoices with a
                                    // supplier set.
                                    if (betweenStorage != null && betweenStorage.GoodsSupplier != null)
                                        criteriaRemains.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier }), new BaseObjectOperand(betweenStorage.GoodsSupplier)));

                                    INVOICE_WRITE_OFF writeOffForSupplier = STORAGE_INVOICE2 as INVOICE_WRITE_OFF;
                                    if (writeOffForSupplier != null && writeOffForSupplier.GoodsSupplier != null)
                                        criteriaRemains.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier }), new BaseObjectOperand(writeOffForSupplier.GoodsSupplier)));

                                    // The contract filter applies only when the invoice has a
                                    // contract.
                                    if (STORAGE_INVOICE2.SupplierContract != null)
                                        criteriaRemains.Add(new Criterion(new Path((Step)REMAINS.sipSupplierContract), new BaseObjectOperand(STORAGE_INVOICE2.SupplierContract)));
                                    
                                    //отсекаются уже добавленные
                                    if (STORAGE_INVOICE2.InvoiceItems.Count > 0)
                                    {
                                        // With AddSSCC, existing lines that have no container are
                                        // linked to the local copy of their prepared remains'
                                        // container, when that copy exists.
                                        if (addSSCC)
                                        {
                                            foreach (INVOICE_ITEM item in STORAGE_INVOICE2.InvoiceItems)
                                            {
                                                if (item.SSCC == null)
                                                {
                                                    // The container comes from the line's prepared
                                                    // remains, which the fetch above loaded with its
                                                    // SSCC code.
                                                    SHIPPING_CONTAINER remainssscc = item.GetAttribute(new Path(new ILexem[] { INVOICE_ITEM.sipPrepareRemains, REMAINS.sipShippingContainer })) as SHIPPING_CONTAINER;
                                                    if (remainssscc != null)
                                                    {
                                                        Guid id;
                                                        // The code lookup finds the local container created
                                                        // for that SSCC; lines whose code was not copied
                                                        // stay without a container.
                                                        if (dictionaryssccLocal.TryGetValue(remainssscc.SSCC.Value, out id))
                                                        {
                                                            item.SSCC = (SHIPPING_CONTAINER)STORAGE_INVOICE2.Apartment["STOR.SHIPPING_CONTAINER", id];
                                                            // Each relinked line is written by its own
                                                            // KernelUpdateProcess attached to the incoming
                                                            // process.
                                                            process.Add(KernelUpdateProcess.Create(item));
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // This exists criterion selects remains already used as a
                                        // prepared remains on this invoice.
                                        CriterionExists invoiceItemExists = new CriterionExists();
                                        invoiceItemExists.EntityName = "STOR.INVOICE_ITEM";
                                        // Not = true turns the exists check into an exclusion, so
                                        // no remains is added to the same invoice twice.
                                        invoiceItemExists.Not = true;

                                        Criteria criteriaItemExists = new Criteria();
                                        // The subquery compares its line's prepared remains ID
                                        // with the outer remains ID.
                                        criteriaItemExists.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipPrepareRemains, REMAINS.siaRemainsID }), new Path((Step)REMAINS.siaRemainsID) { OwnerQueryLevel = 1 }));
                                        criteriaItemExists.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaInvoiceID }), new ConstOperand(STORAGE_INVOICE2.InvoiceID.Value)));

                                        invoiceItemExists.Condition = criteriaItemExists;
                                        criteriaRemains.Add(invoiceItemExists);
                                    }

                                    query.Condition = criteriaRemains;
                                    QueryResult remainsSSCC = query.Run();

                                    //создаю элементы
                                    if (remainsSSCC.Count > 0)
                                    {
                                        // Numbering continues after the existing items.
                                        int ordinalCounter = STORAGE_INVOICE2.InvoiceItems.Count + 1;
                                        // Every remains found becomes one new line on the invoice.
                                        foreach (REMAINS item in remainsSSCC)
                                        {
                                            INVOICE_ITEM invoiceItem = (INVOICE_ITEM)STORAGE_INVOICE2.InvoiceItems.AddNewChild();
                                            invoiceItem.OrdinalNumber.Value = ordinalCounter;
                                            // Lines from containers always take one unit each.
                                            invoiceItem.Amount.Value = 1;
                                            // The package type is taken from the remains' unit
                                            // price link when it has one.
                                            REMAINS_LINK_PACKAGE_TYPE unitPriceLink = item.GetAttribute(new Path((Step)REMAINS.sipcUnitPrice)) as REMAINS_LINK_PACKAGE_TYPE;
                                            if (unitPriceLink != null)
                                                invoiceItem.PackageType = unitPriceLink.PackageType;
                                       
                                            INVOICE_ITEM.FillInvoisItem(invoiceItem, item);

                                            invoiceItem.RecalculateItem();

                                            if (addSSCC)
                                            {
                                                Guid idID;
                                                SHIPPING_CONTAINER remainssscc = item.GetAttribute((Step)REMAINS.sipShippingContainer) as SHIPPING_CONTAINER;
                                                // The line gets a local container only in AddSSCC
                                                // mode and only when its remains' SSCC code was
                                                // copied.
                                                if (remainssscc != null && dictionaryssccLocal.TryGetValue(remainssscc.SSCC.Value, out idID))
                                                    invoiceItem.SSCC = (SHIPPING_CONTAINER)STORAGE_INVOICE2.Apartment["STOR.SHIPPING_CONTAINER", idID];
                                            }

                                            ordinalCounter++;
                                            // Each line is inserted by its own
                                            // KernelInsertProcess, attached to the incoming
                                            // process.
                                            process.Add(KernelInsertProcess.Create(invoiceItem));
                                        }
                                    }
                                    // Returning skips the break, but the finally block still
                                    // releases the lock.
                                    return;
                                }
                            }
                            else
                                throw new ClientInformationException("Накладная проведена! Изменения запрещены!", "Ошибка выполнения операции");
                        }
                        finally
                        {
                            PIX_Locker.Set(varLock2);
                        }
                    }
                    // Reached only when no selected container was found; the lock was already
                    // released in finally.
                    break;
                // Fills or refreshes invoice lines from the storage's positive remains, optionally
                // cleaning first, filtering by serial status or by an extra condition, and filling
                // amounts.
                case "FillInvoiceFromRemainsProcess":
                    using (var apartment = new GEst.Common.ApartmentContext(true))
                    {
                        STORAGE_INVOICE STORAGE_INVOICE3 = (STORAGE_INVOICE)process.Object;

                        STORAGE_INVOICE3.FetchAttributes = new PathsCollection();
                        STORAGE_INVOICE3.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sichState));
                        STORAGE_INVOICE3.Fetch(true);
                        // FillAmoun and Clean are cast directly and must be bools. Mark may be
                        // null, and Condition may be absent, in which case the as-cast gives null.
                        bool fillAmoun = (bool)process.GetParameterValue("FillAmoun");
                        bool clean = (bool)process.GetParameterValue("Clean");
                        // A null Mark applies no serial filter.
                        bool? mark = (bool?)process.GetParameterValue("Mark");
                        // Condition, when given as Criteria, is added as-is to the remains filter.
                        Criteria exCriteria = process.GetParameterValue("Condition") as Criteria;

                        // A Held invoice is rejected before cleaning and before the lock is taken.
                        if (STORAGE_INVOICE3.State.Value == (int)StatesInvoice.NotHeld)
                        {
                            // Cleaning happens before the lock is taken, because
                            // CleanInvoiceProcess waits on the same invoice ID.
                            if (clean)
                            {
                                // All = true is passed to the stored procedure, unlike the clean
                                // before posting, which leaves All false.
                                VCLib.Common.Process cleanInvoice = new VCLib.Common.Process("CleanInvoiceProcess", STORAGE_INVOICE3) { NeedReturn = false };
                                cleanInvoice.SetParameterValue("All", true);
                                cleanInvoice.Run();
                            }
                        }
                        else
                            throw new ClientInformationException("Накладная проведена! Изменения запрещены!", "Ошибка выполнения операции");

                        // The state is checked again below after this wait, because it may change
                        // between the first check and the lock.
                        Guid varLockREMAINS = PIX_Locker.Wait((Guid)STORAGE_INVOICE3.InvoiceID.Value);
                        try
                        {
                            STORAGE_INVOICE3.FetchAttributes = new PathsCollection();
                            STORAGE_INVOICE3.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipStorage));
                            STORAGE_INVOICE3.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipPaymentType));
                            STORAGE_INVOICE3.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipSupplierContract));
                            STORAGE_INVOICE3.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.siaDate));
                            STORAGE_INVOICE3.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sichState));
                            STORAGE_INVOICE3.FetchAttributes.Add(new Path(new ILexem[] { new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipGoodsSupplier }));

                            // The non-short-circuit & gives the same result as && here. Prepared
                            // remains are loaded only when amounts are refilled without cleaning.
                            if (!clean & fillAmoun)
                                STORAGE_INVOICE3.FetchAttributes.Add(new Path(new ILexem[] { STORAGE_INVOICE.sicInvoiceItems, INVOICE_ITEM.sipPrepareRemains }));
                            
                            STORAGE_INVOICE3.Fetch(true, true);
                            // The state is rechecked under the lock; a Held invoice is rejected
                            // with the same message as before the lock.
                            if (STORAGE_INVOICE3.State.Value == (int)StatesInvoice.NotHeld)
                            {
                                // Maps each prepared remains ID to its existing line, so a remains
                                // found again updates its line and does not add another.
                                Dictionary<Guid, INVOICE_ITEM> exIvoiceItems = new Dictionary<Guid, INVOICE_ITEM>();
                                
                                foreach (INVOICE_ITEM item in STORAGE_INVOICE3.InvoiceItems)
                                {
                                    // Existing items are keyed by prepared remains. Every item
                                    // needs one, and a remains that appears twice makes Add throw.
                                    exIvoiceItems.Add(item.PrepareRemains.RemainsID.Value, item);
                                }

                                //отбор остатков по критериям
                                Criteria criteriaREMAINS = new Criteria();
                                // The caller's extra condition comes first and is combined with
                                // the storage, payment, amount and contract filters below.
                                if (exCriteria != null)
                                    criteriaREMAINS.Add(exCriteria);

                                // When amounts are refilled without cleaning, only remains already
                                // on the invoice are selected.
                                if (!clean & fillAmoun)
                                {
                                    CriterionExists criterionExistsInvoiceItem = new CriterionExists();
                                    criterionExistsInvoiceItem.EntityName = "STOR.INVOICE_ITEM";

                                    Criteria criteriaInvoiceItem = new Criteria();
                                    criteriaInvoiceItem.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipPrepareRemains, REMAINS.siaRemainsID }), new Path((Step)REMAINS.siaRemainsID) { OwnerQueryLevel = 1 }));
                                    criteriaInvoiceItem.Add(new Criterion(new Path(new ILexem[] { INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaInvoiceID }), new ConstOperand(STORAGE_INVOICE3.InvoiceID.Value)));
                                    criterionExistsInvoiceItem.Condition = criteriaInvoiceItem;

                                    criteriaREMAINS.Add(criterionExistsInvoiceItem);
                                }
                                else if (mark != null)
                                {
                                    // Mark true selects serialized remains only. Mark false
                                    // selects non-serialized remains only. Null leaves both.
                                    if (mark.Value)
                                        criteriaREMAINS.Add(new Criterion(new Path((Step)REMAINS.siaGTINSerialNumber), new ConstOperand(""), true));
                                    else
                                        criteriaREMAINS.Add(new Criterion(new Path((Step)REMAINS.siaGTINSerialNumber), new ConstOperand("")));
                                }

                                // The invoice's storage is always a filter, so remains of other
                                // storages are never offered.
                                criteriaREMAINS.Add(new Criterion(new Path((Step)REMAINS.sipStorage), new BaseObjectOperand(STORAGE_INVOICE3.Storage)));
                                if (STORAGE_INVOICE3.PaymentType != null)
                                    criteriaREMAINS.Add(new Criterion(new Path((Step)REMAINS.sipPaymentType), new BaseObjectOperand(STORAGE_INVOICE3.PaymentType)));

                                // Remains with zero or negative amount are never selected.
                                criteriaREMAINS.Add(new Criterion(new Path((Step)REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GreaterThan));

                                // The goods supplier filter applies only to transfer invoices that
                                // have a supplier set.
                                INVOICE_WRITE_OFF_BETWEEN_STORAGE betweenStorage = STORAGE_INVOICE3 as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                                if (betweenStorage != null && betweenStorage.GoodsSupplier != null)
                                    criteriaREMAINS.Add(new Criterion(new Path(new ILexem[] { REMAINS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier }), new BaseObjectOperand(betweenStorage.GoodsSupplier)));

                                if (STORAGE_INVOICE3.SupplierContract != null)
                                    criteriaREMAINS.Add(new Criterion(new Path((Step)REMAINS.sipSupplierContract), new BaseObjectOperand(STORAGE_INVOICE3.SupplierContract)));

                                // Returned attributes cover what FillInvoisItem and the amount
                                // logic read for each remains.
                                Query query = new Query("STOR.REMAINS", criteriaREMAINS);
                                query.TempTableMode = true;
                                query.ReturnAttributes = new PathsCollection();
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaLotNumber));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaSeries));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.sipBillOfGoods));
                                query.ReturnAttributes.Add(new Path(new ILexem[] { REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));
                                query.ReturnAttributes.Add(new Path(new ILexem[] { REMAINS.sipcWriteOff, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaPackageCoefficientType));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaPackageCoefficient));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaComment));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaExpirationDate));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaGTINSerialNumber));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaConversionId));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaPrice));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.sipSupplierContract));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.sipSupplierContractAbr));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaAmount));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.sichVAT));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaQuantityInPackage));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siaProducerPrice));
                                // siacAmount is used as the line amount when amounts are filled.
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.siacAmount));
                                query.ReturnAttributes.Add(new Path((Step)REMAINS.sipStorageInvoiceAdd));

                                query.ReturnAttributes.Add(new Path((Step)REMAINS.sipPackageType));
                                query.ReturnAttributes.Add(new Path(new ILexem[] { REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType }));
                                // RestOnDay is requested at the invoice date.
                                query.ReturnAttributes.Add(new Path(new ILexem[] { Step.CurrentObject, new StepString("RestOnDay", new LexemList(new ConstOperand(STORAGE_INVOICE3.Date.Value))) }));

                                QueryResult restList = query.Run();

                                // All inserts and updates are collected in this process and run
                                // together only after the loop finishes.
                                VCLib.Common.Process fillInvoice = new VCLib.Common.Process("BLANK_PROCESS");
                                // New lines are created in a separate apartment, not in the
                                // invoice's apartment.
                                Apartment itemsApartment = new Apartment();
                                bool existsMarksAndNotMarksForOne = false;
                                bool marks = false;
                                bool notMarks = false;

                                if (restList != null && restList.Count > 0)
                                {
                                    // Ordinals restart at 1 and follow the query result order.
                                    int ordinalCounter = 1;
                                    bool isNewItem = true;

                                    INVOICE_ITEM invoiceItem = null;

                                    foreach (REMAINS element in restList)
                                    {
                                        // Items that already exist are updated. New items are
                                        // created in a separate apartment.
                                        if (!exIvoiceItems.TryGetValue(element.RemainsID.Value, out invoiceItem))
                                        {
                                            // A remains with no existing line gets a new
                                            // INVOICE_ITEM created in the separate apartment.
                                            invoiceItem = (INVOICE_ITEM)itemsApartment.GetInstance("STOR.INVOICE_ITEM", true);
                                            isNewItem = true;
                                        }
                                        else
                                        {
                                            isNewItem = false;
                                        }
                                        // The invoice link is set on every line, new or existing,
                                        // as an instance fetched by the invoice ID in the line's
                                        // own apartment.
                                        invoiceItem.StorageInvoice = (STORAGE_INVOICE)invoiceItem.Apartment.GetInstance("STOR.STORAGE_INVOICE", STORAGE_INVOICE3.InvoiceID.Value);

                                        // Ordinals are reassigned in result order, existing items
                                        // included.
                                        invoiceItem.OrdinalNumber.Value = ordinalCounter;

                                        // Without FillAmoun, every line's amount is set to 0,
                                        // including existing lines.
                                        if (fillAmoun)
                                        {
                                            // For example, with siacAmount of 4 the line amount is
                                            // 4. TotalApplicationCount takes the raw remains
                                            // amount and TotalPackageType the remains' package
                                            // type.
                                            invoiceItem.Amount.Value = (decimal)element.GetAttribute((Step)REMAINS.siacAmount);
                                            // TotalApplicationCount stores the remains amount in
                                            // the remains' own package type.
                                            invoiceItem.TotalApplicationCount.Value = element.Amount.Value;

                                            invoiceItem.TotalPackageType = element.PackageType;
                                        }
                                        else
                                            invoiceItem.Amount.Value = 0;

                                        // With a unit price link, the line's package type is the
                                        // link's package type, and the amount set above stays.
                                        REMAINS_LINK_PACKAGE_TYPE unitPriceLink = element.GetAttribute(new Path((Step)REMAINS.sipcUnitPrice)) as REMAINS_LINK_PACKAGE_TYPE;
                                        if (unitPriceLink != null)
                                            invoiceItem.PackageType = unitPriceLink.PackageType;
                                        else if (fillAmoun)
                                        {
                                            // Without a unit price link, the amount falls back to
                                            // the remains amount in its own package type.
                                            invoiceItem.Amount.Value = element.Amount.Value;
                                            invoiceItem.PackageType = element.PackageType;
                                        }

                                        // FillInvoisItem fills the line from the remains, and
                                        // RecalculateItem runs after it.
                                        INVOICE_ITEM.FillInvoisItem(invoiceItem, element);

                                        invoiceItem.RecalculateItem();

                                        // The flags accumulate over the whole result, so the mix
                                        // is found across lines, not within one line.
                                        if (invoiceItem.GTINSerialNumber.IsEmpty)
                                            notMarks = true;
                                        else
                                            marks = true;

                                        // When amounts are filled, mixing serialized and
                                        // non-serialized goods aborts the fill. Nothing has run
                                        // yet at that point, because fillInvoice runs only after
                                        // the loop.
                                        if (fillAmoun && marks && notMarks)
                                        {
                                            existsMarksAndNotMarksForOne = true;
                                            break;
                                        }

                                        // Existing lines are updated and new ones inserted, each
                                        // by its own child in fillInvoice.
                                        if (isNewItem)
                                            fillInvoice.Add(KernelInsertProcess.Create(invoiceItem));
                                        else
                                            fillInvoice.Add(KernelUpdateProcess.Create(invoiceItem));

                                        // A line of a destruction invoice carries its destruction info, as a new line
                                        // gets it in the client module; the user sets basis and reason in the line form.
                                        if (STORAGE_INVOICE3 is INVOICE_OF_DESTRUCTION && invoiceItem.DestructionItemInfo == null)
                                        {
                                            // The destruction info is created in the line's
                                            // apartment, and its insert is added after the line's
                                            // own insert or update.
                                            invoiceItem.DestructionItemInfo = DESTRUCTION_ITEM_INFO.GetInstance(true, invoiceItem.Apartment);
                                            invoiceItem.DestructionItemInfo.InvoiceItem = invoiceItem;
                                            fillInvoice.Add(KernelInsertProcess.Create(invoiceItem.DestructionItemInfo));
                                        }

                                        ordinalCounter++;
                                    }
                                }

                                // Throwing here leaves fillInvoice unrun, so no line is written,
                                // and finally still releases the lock.
                                if (existsMarksAndNotMarksForOne)
                                    throw new ClientInformationException("Не возможно заполнить данные из остатков, так как имеется маркированный и не маркированный товар!", "Ошибка выполнения операции");
                                // The collected inserts and updates run at once while the lock is
                                // held.
                                fillInvoice.Run();
                                return;
                            }
                            else
                                throw new ClientInformationException("Накладная проведена! Изменения запрещены!", "Ошибка выполнения операции");
                        }
                        finally
                        {
                            PIX_Locker.Set(varLockREMAINS);
                        }
                    }
                    break;
                // Replaces every line of a receipt with one line per contract element that matches
                // the receipt's contract, and its payment type when set.
                case "FillInvoiceFromContractProcess":
                    using (var apartment = new GEst.Common.ApartmentContext(true))
                    {
                        STORAGE_INVOICE_ADD STORAGE_INVOICE_ADD = (STORAGE_INVOICE_ADD)process.Object;

                        // A Held receipt is rejected before cleaning and before the lock.
                        STORAGE_INVOICE_ADD.FetchAttributes = new PathsCollection();
                        STORAGE_INVOICE_ADD.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sichState));
                        STORAGE_INVOICE_ADD.Fetch(true);

                        // A contract fill always removes every existing item first.
                        if (STORAGE_INVOICE_ADD.State.Value == (int)StatesInvoice.NotHeld)
                        {
                            // Cleaning with All = true runs before the lock, since
                            // CleanInvoiceProcess waits on the same invoice ID.
                            VCLib.Common.Process cleanInvoice = new VCLib.Common.Process("CleanInvoiceProcess", STORAGE_INVOICE_ADD) { NeedReturn = false };
                            cleanInvoice.SetParameterValue("All", true);
                            cleanInvoice.Run();
                        }
                        else
                            throw new ClientInformationException("Накладная проведена! Изменения запрещены!", "Ошибка выполнения операции");

                        // After this wait, the state is fetched and checked again, because the
                        // clean and the first check ran unlocked.
                        Guid varLockREMAINS = PIX_Locker.Wait((Guid)STORAGE_INVOICE_ADD.InvoiceID.Value);
                        try
                        {
                            STORAGE_INVOICE_ADD.FetchAttributes = new PathsCollection();
                            STORAGE_INVOICE_ADD.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipPaymentType));
                            STORAGE_INVOICE_ADD.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sipSupplierContract));
                            STORAGE_INVOICE_ADD.FetchAttributes.Add(new Path((Step)STORAGE_INVOICE.sichState));
                            STORAGE_INVOICE_ADD.Fetch(true);

                            if (STORAGE_INVOICE_ADD.State.Value == (int)StatesInvoice.NotHeld)
                            {
                                // Contract elements are filtered by the receipt's contract, and by
                                // its payment type through the element's abbreviation when the
                                // receipt has one.
                                Criteria criteriaContractElement = new Criteria();
                                if (STORAGE_INVOICE_ADD.PaymentType != null)
                                    criteriaContractElement.Add(new Criterion(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType }), new BaseObjectOperand(STORAGE_INVOICE_ADD.PaymentType)));
                                // The contract criterion is always added, whether or not the
                                // receipt has a contract.
                                criteriaContractElement.Add(new Criterion(new Path((Step)CONTRACT_ELEMENTS.sipSupplierContract), new BaseObjectOperand(STORAGE_INVOICE_ADD.SupplierContract)));

                                Query query = new Query("STOR.CONTRACT_ELEMENTS", criteriaContractElement);
                                query.TempTableMode = true;
                                query.ReturnAttributes = new PathsCollection();
                                query.ReturnAttributes.Add(new Path((Step)CONTRACT_ELEMENTS.siaPrice));
                                query.ReturnAttributes.Add(new Path((Step)CONTRACT_ELEMENTS.sipSupplierContract));
                                query.ReturnAttributes.Add(new Path((Step)CONTRACT_ELEMENTS.sipSupplierContractAbr));
                                query.ReturnAttributes.Add(new Path((Step)CONTRACT_ELEMENTS.siaAmount));
                                query.ReturnAttributes.Add(new Path((Step)CONTRACT_ELEMENTS.sichVAT));
                                query.ReturnAttributes.Add(new Path((Step)CONTRACT_ELEMENTS.sipPackageType));
                                // The bill of goods' unit price and write-off product forms are
                                // loaded; they set the line's package types below.
                                query.ReturnAttributes.Add(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaDoseView }));
                                query.ReturnAttributes.Add(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice, PRODUCT_FORM.sipPackageType }));
                                query.ReturnAttributes.Add(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff, PRODUCT_FORM.sipPackageType }));
                                query.ReturnAttributes.Add(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficientType }));
                                query.ReturnAttributes.Add(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.siaPackageCoefficient }));

                                // Each returned contract element becomes one new line.
                                QueryResult contractElements = query.Run();

                                VCLib.Common.Process fillInvoice = new VCLib.Common.Process("BLANK_PROCESS");

                                if (contractElements != null && contractElements.Count > 0)
                                {
                                    int ordinalCounter = 1;
                                    // Elements are processed in query order, and each adds one
                                    // line.
                                    foreach (CONTRACT_ELEMENTS element in contractElements)
                                    {
                                        // AddNewChild adds the line to the receipt's collection,
                                        // so the item count grows by one on every pass.
                                        INVOICE_ITEM invoiceItem = (INVOICE_ITEM)STORAGE_INVOICE_ADD.InvoiceItems.AddNewChild();

                                        invoiceItem.OrdinalNumber.Value = ordinalCounter;
                                        // Bill of goods, package type, abbreviation and contract
                                        // are fetched by ID or code in the line's apartment.
                                        invoiceItem.BillOfGoods = (BILL_OF_GOODS)invoiceItem.Apartment.GetInstance("PHARM.BILL_OF_GOODS", element.BillOfGoods.BillOfGoodsID.Value);
                                        invoiceItem.PackageType = (PACKAGE_TYPE)invoiceItem.Apartment.GetInstance("PHARM.PACKAGE_TYPE", element.PackageType.PackageTypeID.Value);
                                        invoiceItem.Price.Value = element.Price.Value;
                                        invoiceItem.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)invoiceItem.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT_ABR", element.SupplierContractAbr.Abr.Value);
                                        invoiceItem.VAT.Value = element.VAT.Value;
                                        invoiceItem.SupplierContract = (SUPPLIER_CONTRACT)invoiceItem.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT", element.SupplierContract.SupplierContractID.Value);

                                        // This overwrites the ordinal set above with the current
                                        // item count.
                                        invoiceItem.OrdinalNumber.Value = STORAGE_INVOICE_ADD.InvoiceItems.Count;

                                        // The series "0" and today's date serve as filler values
                                        // until real batch data is entered.
                                        invoiceItem.Series.Value = "0";
                                        invoiceItem.ExpirationDate.Value = LocalConfiguration.GetDateTime().Date;
                                        
                                        // Amount and total count start at 0; only price, VAT,
                                        // contract and package types come from the contract
                                        // element.
                                        invoiceItem.Amount.Value = 0;
                                        invoiceItem.TotalApplicationCount.Value = 0;

                                        // StorageInvoiceAdd points the line at the receipt itself.
                                        invoiceItem.StorageInvoiceAdd = STORAGE_INVOICE_ADD;

                                        // When the bill of goods has a unit price product form,
                                        // its package type replaces the contract element's package
                                        // type.
                                        PRODUCT_FORM productForm = element.GetAttribute(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcUnitPrice })) as PRODUCT_FORM;
                                        if (productForm != null)
                                        {
                                            invoiceItem.PackageType = (PACKAGE_TYPE)invoiceItem.Apartment.GetInstance("PHARM.PACKAGE_TYPE", productForm.PackageType.PackageTypeID.Value);
                                        }
                                        // The write-off product form sets TotalPackageType;
                                        // without one TotalPackageType stays unset.
                                        productForm = element.GetAttribute(new Path(new ILexem[] { CONTRACT_ELEMENTS.sipBillOfGoods, BILL_OF_GOODS.sipcWriteOff })) as PRODUCT_FORM;
                                        if (productForm != null)
                                        {
                                            invoiceItem.TotalPackageType = (PACKAGE_TYPE)invoiceItem.Apartment.GetInstance("PHARM.PACKAGE_TYPE", productForm.PackageType.PackageTypeID.Value);
                                        }

                                        // Each line is inserted through its own
                                        // KernelInsertProcess, run together below.
                                        fillInvoice.Add(KernelInsertProcess.Create(invoiceItem));
                                        ordinalCounter++;
                                    }

                                    // Lines are inserted only when at least one contract element
                                    // was found; otherwise nothing beyond the clean happens.
                                    fillInvoice.Run();
                                    return;
                                }
                            }
                            else
                                throw new ClientInformationException("Накладная проведена! Изменения запрещены!", "Ошибка выполнения операции");
                            // Both paths end in return, so this case has no break; the finally
                            // block still releases the lock.
                            return;
                        }
                        finally
                        {
                            PIX_Locker.Set(varLockREMAINS);
                        }
                    }
                // Rebuilds an inventory document's elements from the storage rests on the document
                // date, one element per batch key. Unlike the other cases, this one takes no
                // PIX_Locker lock.
                case "FillInventoryDocumentProcess":
                    {
                        INVENTORY_DOCUMENT inventoryDocumentFill = (INVENTORY_DOCUMENT)process.Object;

                        // The filter fields (contract, abbreviation, payment type), the date and
                        // the storage's Mark flag are loaded, since each one shapes the rebuild.
                        inventoryDocumentFill.FetchAttributes = new PathsCollection();
                        inventoryDocumentFill.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sicInventoryElementss));
                        inventoryDocumentFill.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sipSupplierContract));
                        inventoryDocumentFill.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sipSupplierContractAbr));
                        inventoryDocumentFill.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.sipPaymentType));
                        inventoryDocumentFill.FetchAttributes.Add(new Path((Step)INVENTORY_DOCUMENT.siaDate));
                        inventoryDocumentFill.FetchAttributes.Add(new Path(new ILexem[] { INVENTORY_DOCUMENT.sipStorage, STORAGE.siaMark }));
                        inventoryDocumentFill.Fetch(false);

                        // Existing count elements are removed, and the document is rebuilt from
                        // rests.
                        inventoryDocumentFill.InventoryElementss.RemoveAll();

                        // Rests are read from STOR.STORAGE_REST_ON_DAY, where each row holds a
                        // remains' rest as of a date.
                        Query inventoryQueryRest = new Query("STOR.STORAGE_REST_ON_DAY");
                        inventoryQueryRest.TempTableMode = true;

                        Criteria criteriaInventory = new Criteria();
                        // Only one extra filter applies: the contract if set, else the
                        // abbreviation, else the payment type. The grouping key below follows the
                        // same order.
                        criteriaInventory.Add(new Criterion(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipStorage }), new BaseObjectOperand(inventoryDocumentFill.Storage)));
                        if (inventoryDocumentFill.SupplierContract != null)
                        {
                            criteriaInventory.Add(new Criterion(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipSupplierContract }), new BaseObjectOperand(inventoryDocumentFill.SupplierContract)));
                        }
                        else if (inventoryDocumentFill.SupplierContractAbr != null)
                        {
                            criteriaInventory.Add(new Criterion(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipSupplierContractAbr }), new BaseObjectOperand(inventoryDocumentFill.SupplierContractAbr)));
                        }
                        else if (inventoryDocumentFill.PaymentType != null)
                        {
                            criteriaInventory.Add(new Criterion(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType }), new BaseObjectOperand(inventoryDocumentFill.PaymentType)));
                        }
                        // Only rows with a positive RestOut are taken, so remains at zero on that
                        // day add no element.
                        criteriaInventory.Add(new Criterion(new Path((Step)STORAGE_REST_ON_DAY.siaRestOut), new ConstOperand(0), CriterionOperator.GreaterThan));
                        
                        // A rest row qualifies if it is on the document date. Otherwise it
                        // qualifies if it is the row that the ordered Top 1 subquery picks for the
                        // same remains among rows dated on or before that date, and its own date
                        // is earlier than the document date.
                        Criteria criteriaInventoryDate = new Criteria(ConditionType.Or);
                        Criteria criteriaDate = new Criteria();

                        criteriaDate.Add(new Criterion(new Path((Step)STORAGE_REST_ON_DAY.siaDate), new ConstOperand(inventoryDocumentFill.Date.Value)));
                        criteriaInventoryDate.Add(criteriaDate);

                        Criteria criteriaDateRest = new Criteria();
                        // The subquery returns a single rest ID for the outer row's remains, taken
                        // from rows dated on or before the document date.
                        QueryValue queryDateRest = new QueryValue();
                        queryDateRest.Top = 1;
                        queryDateRest.EntityName = "STOR.STORAGE_REST_ON_DAY";
                        queryDateRest.Value = new Path((Step)STORAGE_REST_ON_DAY.siaRestID);
                        queryDateRest.AddLexemToOrderBy(new Path((Step)STORAGE_REST_ON_DAY.siaDate), true);

                        Criteria criteriaRestDate = new Criteria();
                        // OwnerQueryLevel = 1 correlates the subquery with the outer row's
                        // remains.
                        criteriaRestDate.Add(new Criterion(new Path((Step)STORAGE_REST_ON_DAY.sipRemain), new Path((Step)STORAGE_REST_ON_DAY.sipRemain) { OwnerQueryLevel = 1 }));
                        criteriaRestDate.Add(new Criterion(new Path((Step)STORAGE_REST_ON_DAY.siaDate), new ConstOperand(inventoryDocumentFill.Date.Value), CriterionOperator.LessThanOrEqual));

                        queryDateRest.Condition = criteriaRestDate;

                        // The outer row qualifies only when its own RestID equals the one the
                        // subquery picked.
                        criteriaDateRest.Add(new Criterion(new Path((Step)STORAGE_REST_ON_DAY.siaRestID), queryDateRest));
                        // This date condition keeps rows dated exactly on the document date out of
                        // this branch; the first branch already covers them.
                        criteriaDateRest.Add(new Criterion(new Path((Step)STORAGE_REST_ON_DAY.siaDate), new ConstOperand(inventoryDocumentFill.Date.Value), CriterionOperator.LessThan));
                        
                        criteriaInventoryDate.Add(criteriaDateRest);
                        criteriaInventory.Add(criteriaInventoryDate);
                        inventoryQueryRest.Condition = criteriaInventory;

                        // pcInventory carries the remains attributes that the element fields and
                        // the grouping key read.
                        PathsCollection pcInventory = new PathsCollection();

                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.siaGTINSerialNumber }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipBillOfGoods }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.siaPrice }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipPackageType }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.siaExpirationDate }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.siaLotNumber }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.siaSeries }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sichVAT }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipcUnitPrice, REMAINS_LINK_PACKAGE_TYPE.sipPackageType, BaseObject.SSDisplayName }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipSupplierContract }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType, PACKAGE_TYPE.siaCode }));
                        pcInventory.Add(new Path(new ILexem[] { STORAGE_REST_ON_DAY.sipRemain, REMAINS.siaQuantityInPackage }));
                        pcInventory.Add(new Path((Step)STORAGE_REST_ON_DAY.siaRestOut));

                        inventoryQueryRest.ReturnAttributes = pcInventory;

                        // Maps each batch key to its element, so rests with the same key add up on
                        // one element.
                        Dictionary<string, INVENTORY_ELEMENTS> dictionaryREMAINS = new Dictionary<string, INVENTORY_ELEMENTS>();

                        foreach (BaseObject entity in inventoryQueryRest.Run())
                        {
                            STORAGE_REST_ON_DAY restOnDay = (STORAGE_REST_ON_DAY)entity;

                            // Every rest must have a unit price link; a rest without one stops the
                            // rebuild with an exception before anything is saved.
                            REMAINS_LINK_PACKAGE_TYPE unitPriceLink = (REMAINS_LINK_PACKAGE_TYPE)restOnDay.Remain.GetAttribute((Step)REMAINS.sipcUnitPrice);
                            if (unitPriceLink == null)
                                throw new ClientInformationException("Ошибка! У остатка отсутствует форма выпуска единица покупки!", "Ошибка выполнения операции");

                            // The grouping key concatenates the batch attributes without
                            // separators. The contract, abbreviation or payment code is appended
                            // according to the document's filter.
                            string key = string.Format("{0}{1}{2}{3}{4}{5}{6}", restOnDay.Remain.BillOfGoods.BillOfGoodsID.Value, restOnDay.Remain.Price.Value, restOnDay.Remain.PackageType.PackageTypeID.Value, restOnDay.Remain.ExpirationDate.Value, restOnDay.Remain.Series.Value, restOnDay.Remain.LotNumber.Value, unitPriceLink.PackageType.PackageTypeID.Value);

                            // The suffix follows the filter's order, so two rests that differ only
                            // in a field not named by the filter share an element.
                            if (inventoryDocumentFill.SupplierContract != null)
                            {
                                key = string.Format("{0}{1}", key, restOnDay.Remain.SupplierContract.SupplierContractID.Value);
                            }
                            else if (inventoryDocumentFill.SupplierContractAbr != null)
                            {
                                key = string.Format("{0}{1}", key, restOnDay.Remain.SupplierContractAbr.Abr.Value);
                            }
                            else if (inventoryDocumentFill.PaymentType != null)
                            {
                                key = string.Format("{0}{1}", key, restOnDay.Remain.SupplierContractAbr.PaymentType.Code.Value);
                            }

                            INVENTORY_ELEMENTS invElement = null;

                            // The first rest for a key creates the element; later rests with that
                            // key add to it.
                            if (!dictionaryREMAINS.TryGetValue(key, out invElement))
                            {
                                invElement = (INVENTORY_ELEMENTS)inventoryDocumentFill.InventoryElementss.AddNewChild();
                                dictionaryREMAINS.Add(key, invElement);

                                // AccountingNumber holds the rest in base units, while
                                // AccountingNumberPrice holds it in packages.
                                invElement.AccountingNumber.Value = restOnDay.RestOut.Value;
                                invElement.PackageType = (PACKAGE_TYPE)invElement.Apartment.GetInstance("PHARM.PACKAGE_TYPE", restOnDay.Remain.PackageType.PackageTypeID.Value);
                                // RestOut is in base units. For example, 20 units at 10 per
                                // package gives 2 packages.
                                invElement.AccountingNumberPrice.Value = restOnDay.RestOut.Value / (decimal)restOnDay.Remain.QuantityInPackage.Value;
                                invElement.PackageTypePrice = (PACKAGE_TYPE)invElement.Apartment.GetInstance("PHARM.PACKAGE_TYPE", unitPriceLink.PackageType.PackageTypeID.Value);
                                // For an unmarked storage or a non-serialized rest, the actual
                                // amount starts equal to the book amount. For a serialized rest,
                                // the actual amount starts at 0 and a write-off scan is created in
                                // advance, so any serial left unconfirmed ends up as a shortage.
                                if (!inventoryDocumentFill.Storage.Mark.Value || restOnDay.Remain.GTINSerialNumber.IsEmpty)
                                {
                                    // The actual amount starts equal to the book amount in
                                    // packages, so an unchanged count posts no difference.
                                    invElement.ActualAmount.Value = invElement.AccountingNumberPrice.Value;
                                }
                                else
                                {
                                    // The actual amount stays 0, and the write-off scan below
                                    // carries the whole serialized rest.
                                    invElement.ActualAmount.Value = 0;

                                    // Each serialized rest gets one Writeoff scan with its SGTIN,
                                    // amount in packages and remains.
                                    SCANNED_INVENTORY_ELEMENTS scanned = (SCANNED_INVENTORY_ELEMENTS)invElement.ScannedInventoryElementss.AddNewChild();
                                    scanned.Type.Value = (int)SCANNED_INVENTORY_ELEMENTS_TYPES.Writeoff;
                                    // The ordinal is the scan count after AddNewChild, so the
                                    // first scan gets 1.
                                    scanned.OrdinalNumber.Value = invElement.ScannedInventoryElementss.Count;
                                    scanned.Sgtin.Value = restOnDay.Remain.GTINSerialNumber.Value;
                                    scanned.Amount.Value = restOnDay.RestOut.Value / (decimal)restOnDay.Remain.QuantityInPackage.Value;
                                    scanned.SpecifiedQuantity.Value = scanned.Amount.Value;
                                    scanned.SpecifiedPackageType = invElement.PackageTypePrice;
                                    // The remains and both contracts are fetched again into the
                                    // scan's apartment with GetTheSame; the contracts are matched
                                    // by display name.
                                    scanned.Remains = restOnDay.Remain.GetTheSame(scanned.Apartment);
                                    scanned.SupplierContract = restOnDay.Remain.SupplierContract.GetTheSame(new PathsCollection(new Path((Step)BaseObject.SSDisplayName)), scanned.Apartment);
                                    scanned.SupplierContractAbr = restOnDay.Remain.SupplierContractAbr.GetTheSame(new PathsCollection(new Path((Step)BaseObject.SSDisplayName)), scanned.Apartment);
                                }
                                
                                // The element's batch attributes are copied only from the first
                                // rest with this key, since later rests share them by key
                                // construction.
                                invElement.BillOfGoods = (BILL_OF_GOODS)invElement.Apartment.GetInstance("PHARM.BILL_OF_GOODS", restOnDay.Remain.BillOfGoods.BillOfGoodsID.Value);
                                invElement.LotNumber.Value = restOnDay.Remain.LotNumber.Value;
                                invElement.Series.Value = restOnDay.Remain.Series.Value;
                                invElement.Price.Value = restOnDay.Remain.Price.Value;
                                invElement.VAT.Value = restOnDay.Remain.VAT.Value;
                                invElement.ExpirationDate.Value = restOnDay.Remain.ExpirationDate.Value;
                                // Rebuilt elements are Old, so posting compares them with their
                                // rests; New elements come only from the count.
                                invElement.CreateType.Value = (int)CreateTypes.Old;

                                // Only the field the document filters by is copied from the rest
                                // onto the element.
                                if (inventoryDocumentFill.SupplierContract != null)
                                {
                                    invElement.SupplierContract = (SUPPLIER_CONTRACT)invElement.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT", restOnDay.Remain.SupplierContract.SupplierContractID.Value);
                                }
                                if (inventoryDocumentFill.SupplierContractAbr != null)
                                {
                                    invElement.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)invElement.Apartment.GetInstance("STOR.SUPPLIER_CONTRACT_ABR", restOnDay.Remain.SupplierContractAbr.Abr.Value);
                                }
                                if (inventoryDocumentFill.PaymentType != null)
                                {
                                    invElement.PaymentType = (PAYMENT_TYPE)invElement.Apartment.GetInstance("STOR.PAYMENT_TYPE", restOnDay.Remain.SupplierContractAbr.PaymentType.Code.Value);
                                }
                            }
                            else
                            {
                                // For example, rests of 20 and 30 units at 10 per package give
                                // AccountingNumber 50 and AccountingNumberPrice 5.
                                invElement.AccountingNumber.Value = invElement.AccountingNumber.Value + restOnDay.RestOut.Value;
                                invElement.AccountingNumberPrice.Value = invElement.AccountingNumberPrice.Value + restOnDay.RestOut.Value / (decimal)restOnDay.Remain.QuantityInPackage.Value;

                                if (!inventoryDocumentFill.Storage.Mark.Value || restOnDay.Remain.GTINSerialNumber.IsEmpty)
                                {
                                    // For a non-serialized rest, the actual amount grows by the
                                    // same packages as the book amount.
                                    invElement.ActualAmount.Value = invElement.ActualAmount.Value + (restOnDay.RestOut.Value / (decimal)restOnDay.Remain.QuantityInPackage.Value);
                                }
                                else
                                {
                                    // A further serialized rest adds its own Writeoff scan to the
                                    // shared element, numbered after the existing scans.
                                    SCANNED_INVENTORY_ELEMENTS scanned = (SCANNED_INVENTORY_ELEMENTS)invElement.ScannedInventoryElementss.AddNewChild();
                                    scanned.OrdinalNumber.Value = invElement.ScannedInventoryElementss.Count;
                                    scanned.Type.Value = (int)SCANNED_INVENTORY_ELEMENTS_TYPES.Writeoff;
                                    scanned.Sgtin.Value = restOnDay.Remain.GTINSerialNumber.Value;
                                    scanned.Amount.Value = restOnDay.RestOut.Value / (decimal)restOnDay.Remain.QuantityInPackage.Value;
                                    scanned.SpecifiedQuantity.Value = scanned.Amount.Value;
                                    scanned.SpecifiedPackageType = invElement.PackageTypePrice;
                                    scanned.Remains = restOnDay.Remain.GetTheSame(scanned.Apartment);
                                    scanned.SupplierContract = restOnDay.Remain.SupplierContract.GetTheSame(new PathsCollection(new Path((Step)BaseObject.SSDisplayName)), scanned.Apartment);
                                    scanned.SupplierContractAbr = restOnDay.Remain.SupplierContractAbr.GetTheSame(new PathsCollection(new Path((Step)BaseObject.SSDisplayName)), scanned.Apartment);
                                }
                            }
                        }
                        // The rebuilt document, with elements removed and added, is saved by a
                        // SaveProcess attached to the incoming process.
                        process.Add(GEst.Processes.SaveProcess.Create(inventoryDocumentFill));
                    }
                    break;
            }
        }
    }
}
