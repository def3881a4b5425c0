/*
 * Validates a storage invoice and then posts or reverses it for the process named
 * MainSpendInvoiceProcess; it also builds invoice items from inventory elements or remains.
 * Execute waits on the storage ID and refetches the invoice. It runs checks on the whole invoice,
 * then checks each item for expiry, package types, blocked series, fractional amounts and, on
 * marked storages, marking codes and contracts. State 0 leads to CalculationInvoice with false.
 * State 1 leads to CalculationInvoice with true, after checks for messages and for dependent
 * unposted invoices. The wait token is handed back in a finally block. Both item builders append a
 * new child to the invoice's item collection and end with RecalculateItem.
 */
using GEst;
using GEst.Common;
using GEst.Common.Data;
using GEst.Common.Fields;
using GEst.Common.UI;
using GEst.Expression;
using GEst.Threading;
using PHARM.Entities;
using STOR.Entities;
using System;
using System.Runtime.ConstrainedExecution;
using VCLib.Diagnostics;
using VCLib.Entities;
using VCLib.Exceptions;
using VCLib.Server;
using VCLib.Tools;
using VCLib.Common;
using GEst.Common.Database;
using Newtonsoft.Json.Linq;

namespace STOR.Server
{
    /// <summary>
    /// Базовые операции подготовки остатков
    /// </summary>
    public abstract partial class StorageProcessHolder : CachedDataHolder<string, object>
    {
        #region Накладные

        /// <summary>
        /// Builds an item for an add invoice from an inventory element. The amount, marking code
        /// (sgitn), barcode and ordinal number come from the caller, not from the element.
        /// </summary>
        private void CreateIIFromInventoryElement(STORAGE_INVOICE_ADD sia, INVENTORY_ELEMENTS item,
                                 string sgitn, string barcode, decimal amount, 
                                 int ordnumber, SUPPLIER_CONTRACT sc, SUPPLIER_CONTRACT_ABR sca) 
        {
            // AddNewChild registers the item in sia.InvoiceItems before any field is set. The cast
            // assumes that collection creates INVOICE_ITEM instances.
            var iItem = (INVOICE_ITEM)sia.InvoiceItems.AddNewChild();
            iItem.StorageInvoiceAdd = sia;
            iItem.BillOfGoods = item.BillOfGoods;
            iItem.Series.Value = item.Series.Value;
            iItem.LotNumber.Value = item.LotNumber.Value;
            iItem.ExpirationDate.Value = item.ExpirationDate.Value;
            iItem.Price.Value = item.Price.Value;
            iItem.Amount.Value = amount;
            iItem.PackageType = item.PackageTypePrice;
            iItem.VAT.Value = item.VAT.Value;
            // The element's own contract wins. sc and sca are used only when the element has none,
            // so callers can pass the invoice-level contracts as defaults.
            iItem.SupplierContract = item.SupplierContract != null ? item.SupplierContract : sc;
            iItem.SupplierContractAbr = item.SupplierContractAbr != null ? item.SupplierContractAbr : sca;
            iItem.GTINSerialNumber.Value = sgitn;
            iItem.Barcode.Value = barcode;
            iItem.OrdinalNumber.Value = ordnumber;
            // Runs after every field is set, so the recalculation sees the final price, amount,
            // VAT and package type.
            iItem.RecalculateItem();
        }

        /// <summary>
        /// Builds an item from a remains record for either a write-off or an add invoice. The item
        /// is linked back to the remains through PrepareRemains.
        /// </summary>
        private void CreateIIFromInventoryElement(STORAGE_INVOICE si, REMAINS rem, decimal amount, int ordnumber)
        {
            var iItem = (INVOICE_ITEM)si.InvoiceItems.AddNewChild();
            iItem.BillOfGoods = rem.BillOfGoods;
            iItem.Series.Value = rem.Series.Value;
            iItem.LotNumber.Value = rem.LotNumber.Value;
            iItem.Comment.Value = rem.Comment.Value;
            iItem.ExpirationDate.Value = rem.ExpirationDate.Value;
            iItem.Price.Value = rem.Price.Value;
            iItem.VAT.Value = rem.VAT.Value;
            iItem.GTINSerialNumber.Value = rem.GTINSerialNumber.Value;
            // A null producer price is not copied, so the new item keeps whatever default its
            // ProducerPrice field has.
            if (!rem.ProducerPrice.IsNull)
            {
                iItem.ProducerPrice.Value = rem.ProducerPrice.Value;
            }
            iItem.Amount.Value = amount;
            // The package type comes from the remains' sipcUnitPrice attribute, which must hold a
            // REMAINS_LINK_PACKAGE_TYPE. Any other type makes the cast throw.
            iItem.PackageType = ((REMAINS_LINK_PACKAGE_TYPE)rem.GetAttribute(REMAINS.sipcUnitPrice)).PackageType;
            iItem.SupplierContract = rem.SupplierContract;
            iItem.SupplierContractAbr = rem.SupplierContractAbr;
            iItem.PrepareRemains = rem;
            iItem.ConversionId.Value = rem.ConversionId.Value;
            iItem.QuantityInPackage.Value = rem.QuantityInPackage.Value;
            iItem.OrdinalNumber.Value = ordnumber;
            // On a write-off, the item points to the add invoice the remains originally came from.
            // On any other invoice the item points to si itself, so si must then be a
            // STORAGE_INVOICE_ADD or the cast throws.
            if (si is INVOICE_WRITE_OFF)
            {
                iItem.StorageInvoiceAdd = rem.StorageInvoiceAdd;
            }
            else
            {
                iItem.StorageInvoiceAdd = (STORAGE_INVOICE_ADD)si;
            }

            // Runs last so the totals are computed from every copied value.
            iItem.RecalculateItem();
        }
        #endregion
        #region Execute()

        /// <summary>
        /// Acts only when the process is named MainSpendInvoiceProcess; any other process name
        /// returns without doing anything. Each failed check throws a ClientInformationException,
        /// which stops the operation before CalculationInvoice runs.
        /// </summary>
        public override void Execute(Process process, ProcessOutput processOutput)
        {            
            if (process.Name == "MainSpendInvoiceProcess")
            {
                STORAGE storage = (STORAGE)process.GetParameter("Storage");
                // The parameter must be a boxed int; the unboxing cast throws for any other type.
                // The value is the invoice state the client saw before it asked for the operation.
                int statusInvoiceBeforeSpend = (int)process.GetParameter("StatusInvoiceBeforeSpend");
                var storageID = storage.StorageID.Value;
                // The wait is keyed by storage ID, so two runs on the same storage run in turn.
                // The returned guid is needed to hand the wait back in the finally block.
                Guid lockGuid = PIX_Locker.Wait(storageID);
                try
                {
                    BaseObject obj = (BaseObject)process.Object;
                    // Loads a fresh instance by entity name and primary key instead of using
                    // process.Object directly. The checks below therefore see the stored data, not
                    // the client's copy.
                    STORAGE_INVOICE si = (STORAGE_INVOICE)BaseObject.GetInstance(obj.Description.Name, obj.PrimaryKey);
                    // The paths from GetPathsCollection decide which related data Fetch loads. The
                    // checks below use storage, items, bills of goods, product forms, series and
                    // consumers.
                    si.FetchAttributes = GetPathsCollection();
                    si.Fetch(true, true);
                    if (!BaseObject.Equals(si.Storage, storage))
                    {
                        throw new ClientInformationException("Несовпадение складов!", "Ошибка выполнения операции", MessageBoxIcon.Error);
                    }
                    // Guards against concurrent edits. If the stored state differs from what the
                    // client saw, the run stops and the user is told to refresh the form.
                    if (si.State.Value != statusInvoiceBeforeSpend)
                    {
                        throw new ClientInformationException("Накладная уже была изменена обновите форму", "Ошибка выполнения операции", MessageBoxIcon.Error);
                    }
                    if (si.Storage.Locked.Value)
                    {
                        throw new ClientInformationException("Склад заблокирован, обратитесь к ответственному за данный склад!", "Ошибка выполнения операции", MessageBoxIcon.Error);
                    }
                    // A between-storage write-off that already has a linked add invoice is
                    // refused.
                    if (si is INVOICE_WRITE_OFF_BETWEEN_STORAGE && ((INVOICE_WRITE_OFF_BETWEEN_STORAGE)si).StorageInvoiceAdd != null)
                    {
                        throw new ClientInformationException("Существует связанная накладная, редактирование запрещено!", "Ошибка выполнения операции", MessageBoxIcon.Error);
                    }
                    if (si.InvoiceItems.Count == 0)
                    {
                        throw new ClientInformationException("В накладной отсутствуют элементы!", "Ошибка выполнения операции", MessageBoxIcon.Error);
                    }

                    // Each item is checked in turn, and the first failing check throws for the
                    // whole invoice.
                    foreach (INVOICE_ITEM ii in si.InvoiceItems)
                    {
                        if (si is INVOICE_WRITE_OFF)
                        {
                            // Applies only to write-offs with reason 2. The item must already be
                            // expired on the invoice date; for example, an expiry of 1 July on an
                            // invoice dated 1 June is rejected. Items missing either date skip
                            // this check.
                            if (!ii.ExpirationDate.IsNull && !si.Date.IsNull
                                && ((INVOICE_WRITE_OFF)si).Reason.Value == 2
                                && ii.ExpirationDate.Value > si.Date.Value
                                )
                            {
                                throw new ClientInformationException(string.Format("Срок годности препарата еще не истек! Препарат: {0}",
                                    ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                    ), "Ошибка выполнения операции", MessageBoxIcon.Error);
                            }
                        }
                        else if (si is STORAGE_INVOICE_ADD)
                        {
                            // The expiry and package checks below apply only to add invoices that
                            // do not come from a between-storage write-off.
                            if ((
                                (STORAGE_INVOICE_ADD)si).InvoiceWriteOffBetweenStorage == null
                                )
                            {
                                // Any expiry date before 1 January 2000 is treated as mistyped and
                                // rejected.
                                if (!ii.ExpirationDate.IsNull && (ii.ExpirationDate.Value < new DateTime(2000, 1, 1)))
                                {
                                    throw new ClientInformationException(string.Format("Неправильно указан срок годности! Препарат: {0}",
                                        ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                        ), "Ошибка выполнения операции", MessageBoxIcon.Error);
                                }

                                // Package checks run only while the invoice is in state 0 and when
                                // the item has a bill of goods, both package types, an amount and
                                // a total application count.
                                if (si.State.Value == 0
                                    && ii.BillOfGoods != null && ii.PackageType != null && ii.TotalPackageType != null
                                    && !ii.Amount.IsNull
                                    && !ii.TotalApplicationCount.IsNull
                                    )
                                {
                                    //Проверка на наличие вида упаковки в ГС
                                    bool checkPt = false;
                                    bool checkTotPt = false;
                                    // Both the item's package type and its total package type must
                                    // appear among the bill of goods' product forms. The loop
                                    // stops early once both have been found.
                                    foreach (PRODUCT_FORM pt in ii.BillOfGoods.ProductForms)
                                    {
                                        if (BaseObject.Equals(pt.PackageType, ii.PackageType))
                                        {
                                            checkPt = true;
                                        }
                                        if (BaseObject.Equals(pt.PackageType, ii.TotalPackageType))
                                        {
                                            checkTotPt = true;
                                        }
                                        if (checkPt && checkTotPt)
                                        {
                                            break;
                                        }
                                    }
                                    if (!checkPt || !checkTotPt)
                                    {
                                        throw new ClientInformationException(string.Format("Вид упаковки не совпадает с видом упаковки в справочнике препаратов! Препарат: {0}",
                                        ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                        ), "Ошибка выполнения операции", MessageBoxIcon.Error);
                                    }

                                    //Проверка на вид списания
                                    PRODUCT_FORM totalProductForm = ii.BillOfGoods.GetAttribute(new StepString("cWriteOff")) as PRODUCT_FORM;
                                    // When the bill of goods has a cWriteOff product form, two
                                    // more checks apply. Its package type must equal the item's
                                    // total package type. The amount, converted from the item's
                                    // package type into that form's package type by GetBgAmount,
                                    // must also exactly equal TotalApplicationCount.
                                    if (totalProductForm != null)
                                    {
                                        if (!BaseObject.Equals(totalProductForm.PackageType, ii.TotalPackageType))
                                        {
                                            throw new ClientInformationException(string.Format("Вид упаковки не совпадает с видом упаковки в справочнике препаратов! Препарат: {0}",
                                            ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                            ), "Ошибка выполнения операции", MessageBoxIcon.Error);
                                        }
                                        if (INVOICE_ITEM.GetBgAmount(ii.BillOfGoods, ii.Amount.Value, ii.PackageType, totalProductForm.PackageType) 
                                            != ii.TotalApplicationCount.Value)
                                        {
                                            throw new ClientInformationException(string.Format("Вид упаковки не совпадает с видом упаковки в справочнике препаратов! Препарат: {0}",
                                            ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                            ), "Ошибка выполнения операции", MessageBoxIcon.Error);
                                        }
                                    }
                                }
                            }
                        }
                        //Check 1.6 Проверка заблокированных серий для накладных добавляемых на другие склады без ограничений в Кл приложении
                        if (!ii.Series.IsNull && ii.BillOfGoods != null)
                        {
                            // An item is rejected if its series number matches an active series of
                            // the same bill of goods whose expiration date is on or before the
                            // invoice date.
                            foreach (SERIES series in ii.BillOfGoods.Seriess)
                            {
                                if (ii.Series.Value == series.SerialNumber.Value
                                    && series.Active.Value
                                    && si.Date.Value >= series.ExpirationDate.Value)
                                {
                                    throw new ClientInformationException(string.Format("Серия заблокирована! Препарат: {0}",
                                        ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                        ), "Ошибка выполнения операции", MessageBoxIcon.Error);
                                }
                            }
                        }
                        //Check 1.6 Проверка целых и дробных остатков для накладных добавляемых на другие склады без ограничений в Кл приложении
                        if (!ii.Amount.IsNull && ii.BillOfGoods != null && !ii.BillOfGoods.Rate.IsNull)
                        {
                            // Casting to int truncates toward zero, which leaves only the
                            // fractional part. For 2.5 this gives 0.5. A negative amount gives a
                            // value that is not above 0, so it skips the check.
                            decimal checkAmount = ii.Amount.Value - (int)ii.Amount.Value;
                            if (checkAmount > 0)
                            {
                                // A fraction is allowed only in steps of 1/Rate. With Rate 4, 2.5
                                // passes because 0.5 % 0.25 = 0, but 2.3 fails because 0.3 % 0.25
                                // = 0.05. A rate of 0 or 1 rejects every fraction, and the rate-0
                                // test comes first so 1/0 is never evaluated.
                                if (ii.BillOfGoods.Rate.Value == 0
                                    || ii.BillOfGoods.Rate.Value == 1
                                    || checkAmount % (1 / (decimal)ii.BillOfGoods.Rate.Value) != 0)
                                {
                                    throw new ClientInformationException(string.Format("Указанное количество({0}), для препарата '{1}', не соответствует коэффициенту дробления({2})!",
                                                                                        ii.Amount.Value,
                                                                                        ii.BillOfGoods.DisplayName,
                                                                                        ii.BillOfGoods.Rate.Value),
                                                                         "Ошибка выполнения операции", MessageBoxIcon.Error);
                                }
                            }
                        }

                        // Проверка на то что у кода маркировки одинаковые хэш-суммы пачки
                        if (si.Storage.Mark.Value)
                        { 
                            // On marked storages, each item's marking code is compared with every
                            // other item in the same invoice. A duplicate pair is reported at the
                            // first of the two items visited.
                            if (!ii.GTINSerialNumber.IsEmpty)
                            {
                                foreach (INVOICE_ITEM item in si.InvoiceItems)
                                {
                                    if (!BaseObject.Equals(ii, item)
                                        && ii.GTINSerialNumber.Value == item.GTINSerialNumber.Value)
                                    {
                                        throw new ClientInformationException(string.Format("В накладной уже присутствует элемент с таким же кодом маркировки! Препарат: {0}",
                                                                                        ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                                                                        ), "Ошибка выполнения операции", MessageBoxIcon.Error);

                                    }
                                }
                                    // GetParametrs parses the marking code. A non-empty "error"
                                    // entry in its result is shown to the user together with the
                                    // product name.
                                    string error = STORAGE_INVOICE.GetParametrs(ii.GTINSerialNumber.Value, false)["error"];
                                    if (!string.IsNullOrEmpty(error))
                                    {
                                        throw new ClientInformationException(string.Format("{0} Препарат: {1}", error,
                                                                                        ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                                                                        ), "Ошибка выполнения операции", MessageBoxIcon.Error);
                                    }
                            }

                            // This contract check sits inside the marked-storage branch, so it
                            // runs only for marked storages. The item's contract must equal the
                            // invoice's contract, unless the invoice has no contract or its
                            // contract has TypeOfContract 2.
                            if (si.SupplierContract != null && !BaseObject.Equals(ii.SupplierContract, si.SupplierContract)
                                && si.SupplierContract.TypeOfContract.Value != 2)
                            {
                                throw new ClientInformationException(string.Format("Не верно указан договор(не совпадает с накладной)! Препарат: {0}",
                                                                                        ii.GetAttributeAsString(new Path(ELEMENT.sipBillOfGoods, BILL_OF_GOODS.siaCDisplayName))
                                                                                        ), "Ошибка выполнения операции", MessageBoxIcon.Error);

                            }

                            if (si is INVOICE_WRITE_OFF_BETWEEN_STORAGE && ((INVOICE_WRITE_OFF_BETWEEN_STORAGE)si).Consumer != null)
                            {
                                foreach (CONSUMER consumer in si.Storage.Consumers)
                                {
                                    if (BaseObject.Equals(((INVOICE_WRITE_OFF_BETWEEN_STORAGE)si).Consumer, consumer.Consumer))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // State 0 calls CalculationInvoice with false and state 1 with true. Any other
                    // state is refused.
                    if (si.State.Value == 0)
                    {
                        CalculationInvoice(si, process, false);
                    }
                    else if (si.State.Value == 1)
                    {
                        // Reversing a write-off or a medical-use invoice is refused once an
                        // outgoing marking message or a registrator message exists for it.
                        if (si is INVOICE_WRITE_OFF || si is STORAGE_INVOICE_FOR_MEDICAL_USE)
                        {
                            // Replaces the earlier path collection, so this Fetch loads only the
                            // two message links.
                            si.FetchAttributes = new PathsCollection();
                            si.FetchAttributes.Add(STORAGE_INVOICE.sipOutMarkMessage);
                            si.FetchAttributes.Add(STORAGE_INVOICE.sipRegistratorMessage);
                            si.Fetch(false);
                            MARK_MESSAGE stateMessage = si.GetAttribute(STORAGE_INVOICE.sipOutMarkMessage) as MARK_MESSAGE; // исходящее сообщение запрос на выбытия или изменения статуса
                            REGISTRATOR_MESSAGE receiptDataMessage = si.GetAttribute(STORAGE_INVOICE.sipRegistratorMessage) as REGISTRATOR_MESSAGE; // исходящее сообщение\чек регистратора

                            if (stateMessage != null || receiptDataMessage != null
                                )
                            {
                                throw new ClientInformationException("Не возможно отменить накладную так как существует сообщение в МДЛП!", "Ошибка выполнения операции", MessageBoxIcon.Error);
                            }
                        }
                        // Reversing an add invoice is refused while other invoices still in state
                        // 0 use remains created from its items.
                        if (si is STORAGE_INVOICE_ADD)
                        {
                            // Selects at most one element ID from the current invoice's items,
                            // which is enough to know whether any dependent item exists.
                            QueryValue queryValue = new QueryValue();
                            queryValue.EntityName = "STOR.INVOICE_ITEM";
                            queryValue.Value = ELEMENT.siaElementID;
                            queryValue.Top = 1;
                            var criteria = new Criteria();
                            criteria.Add(new Criterion(
                                new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaInvoiceID), new ConstOperand(si.InvoiceID.Value))); //1 критерий для условия where текущей накладной
                            CriterionExists criterionExists = new CriterionExists();
                            criterionExists.EntityName = "STOR.INVOICE_ITEM";

                            // The inner condition has four parts. It compares the inner invoice's
                            // type with DEFECT_STORAGE_INVOICE and its ID with the current
                            // invoice. It matches the inner item's PrepareRemains to the outer
                            // item's Remains through OwnerQueryLevel = 1. It requires the inner
                            // invoice to be in state 0.
                            var criteriaEx = new Criteria();
                            criteriaEx.Add(new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice, BaseObject.SSObjectTypeID),
                                                         new ConstOperand("STOR.DEFECT_STORAGE_INVOICE"),
                                                          CriterionOperator.NotEq, true));
                            criteriaEx.Add(new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.siaInvoiceID),
                                                        new ConstOperand(si.InvoiceID.Value), true));
                            criteriaEx.Add(new Criterion(new Path(INVOICE_ITEM.sipPrepareRemains), new Path(INVOICE_ITEM.sipRemains) { OwnerQueryLevel = 1 }));
                            criteriaEx.Add(new Criterion(new Path(INVOICE_ITEM.sipStorageInvoice, STORAGE_INVOICE.sichState),
                                                                new ChoiceOperand(0, "STOR.STORAGE_INVOICE", "State")));
                            criterionExists.Condition = criteriaEx;
                            criteria.Add(criterionExists);
                            queryValue.Condition = criteria;
                            var result = queryValue.Run();
                            // Finding any row means such dependent items exist, so the reversal
                            // stops before CalculationInvoice.
                            if (result.Count > 0)
                            {
                                throw new ClientInformationException("Существуют непроведенные накладные, по остаткам созданным из данной накладной. Их необходимо удалить, для отмены проводки текущей накладной!", "Ошибка выполнения операции", MessageBoxIcon.Error);
                            }
                        }
                        CalculationInvoice(si, process, true);
                    }
                    else
                    {
                        throw new ClientInformationException("Несовпадение состояния накладной с требуемым действием!", "Ошибка выполнения операции", MessageBoxIcon.Error);
                    }
                }// END try
                finally
                {
                    // Runs on every exit, including any validation exception, so the storage ID
                    // does not stay held after a failed run.
                    PIX_Locker.Set(lockGuid);
                }
            }

        }
        #endregion Execute()
    }
}
