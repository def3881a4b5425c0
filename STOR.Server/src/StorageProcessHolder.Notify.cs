/*
 * Runs server-side checks and side effects around object processes: before a Save, Delete or
 * KERNEL_UPDATE runs, and after a KERNEL_UPDATE completes. Notify branches first on the stage,
 * then on process.Name, then on the root entity name of process.Object, so each entity gets its
 * own validation, defaulting or cascade. Validations throw ClientInformationException with a
 * user-facing message. Cascades either clear loaded child collections or add further steps to the
 * same process with process.Add. The only value carried from one stage to the other is the
 * NeedUpdateII process parameter, which is set before a shipping-container update and read after
 * it completes.
 */
namespace STOR.Server {
    using GEst.Common;
    using GEst.Expression;
    using GEst.Processes;
    using GEst.Processes.LowLevel;
    using PHARM.Entities;
    using STOR.Entities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using VCLib.Common;
    using VCLib.Exceptions;
    using VCLib.Extensions.BaseObject;

    using _ACCOUNTING_SYSTEM = STOR.Entities.ACCOUNTING_SYSTEM;
    using _ActOfDestruction = STOR.Entities.ACT_OF_DESTRUCTION;
    using _ApplicationIssuedGoods = STOR.Entities.APPLICATION_ISSUED_GOODS;
    using _BillOfGoods = PHARM.Entities.BILL_OF_GOODS;
    using _Element = STOR.Entities.ELEMENT;
    using _InventoryDocument = STOR.Entities.INVENTORY_DOCUMENT;
    using _InventoryElements = STOR.Entities.INVENTORY_ELEMENTS;
    using _InventoryElementsRemains = STOR.Entities.INVENTORY_ELEMENTS_REMAINS;
    using _MARK_MESSAGE = STOR.Entities.MARK_MESSAGE;
    using _MDLPInventoryDocument = STOR.Entities.MDLP_INVENTORY_DOCUMENT;
    using _PatientDrugDelivery = STOR.Entities.PATIENT_DRUG_DELIVERY;
    using _PeriodClosing = STOR.Entities.PERIOD_CLOSING;
    using _REMAINS = STOR.Entities.REMAINS;
    using _REMAINS_LINK_PACKAGE_TYPE = STOR.Entities.REMAINS_LINK_PACKAGE_TYPE;
    using _ScannedInventoryElements = STOR.Entities.SCANNED_INVENTORY_ELEMENTS;
    using _ShippingContainer = STOR.Entities.SHIPPING_CONTAINER;
    using _Storage = STOR.Entities.STORAGE;
    using _StorageApplication = STOR.Entities.STORAGE_APPLICATION;
    using _StorageApplicationItems = STOR.Entities.STORAGE_APPLICATION_ITEMS;
    using _StorageInvoice = STOR.Entities.STORAGE_INVOICE;
    using _StorageInvoiceAdd = STOR.Entities.STORAGE_INVOICE_ADD;
    using _SupplementaryAgreement = STOR.Entities.SUPPLEMENTARY_AGREEMENT;
    using _SupplierContract = STOR.Entities.SUPPLIER_CONTRACT;
    using SQL = VCLib.Entities.Statement.SQL;

    /// <summary>
    /// Обработчик процессов на уровне сервера. Заменяет AfterSave и AfterDelete.
    /// </summary>

    public abstract partial class StorageProcessHolder : GEst.Common.CachedDataHolder<string, object> {

        /// <summary>
        /// Entry point called with the stage of a process. process.Object is the object being
        /// saved, deleted or updated, and processOutput is not read here. Stages other than
        /// BeforeRun and AfterCompletion, and objects that are not BaseObject, fall through without
        /// any effect. Every check works on the object passed in, after fetching the attributes it
        /// needs onto that same instance.
        /// </summary>
        public override void Notify(GEst.Common.NotifyStage stage, global::VCLib.Common.Process process, global::VCLib.Common.ProcessOutput processOutput) {
            // The BeforeRun branch holds all validation and cascade work. It sees the object as
            // the caller is about to process it, with edits not yet stored, which is why several
            // cases compare it against a fresh read.
            if (stage == GEst.Common.NotifyStage.BeforeRun) {
                // process.Object can be of any type. The as-cast gives null for values that are
                // not BaseObject, and the null test below then skips all handling for that
                // process.
                BaseObject bObj = process.Object as BaseObject;

                if (bObj != null) {
                    // The process name selects the operation. Only Save, Delete and KERNEL_UPDATE
                    // are handled before the run, and any other name leaves the object untouched.
                    switch (process.Name) {
                        case "Save":
                            // Unmodified objects and objects without a root name skip all save
                            // checks.
                            if (bObj.IsModified(true) && bObj.Description.RootDescription.Name != null) {
                                // Dispatch uses the root description name, so derived entities
                                // fall into their root's case. For example, supplementary
                                // agreements arrive in the STOR.SUPPLIER_CONTRACT case and are
                                // told apart there by Description.Name. Root names without a case
                                // pass through unchecked.
                                switch (bObj.Description.RootDescription.Name) {
                                    #region STOR.STORAGE_INVOICE

                                    // Invoice save. New invoices are stamped with creator and
                                    // creation date. Existing invoices are checked against a fresh
                                    // read of their State, so a form that loaded an older state
                                    // cannot overwrite a newer one.
                                    case "STOR.STORAGE_INVOICE":
                                        _StorageInvoice sInvoice = (_StorageInvoice)bObj;
                                        if (sInvoice.IsNew) {
                                            // New numbers always lose trailing spaces. Existing
                                            // invoices are trimmed only when the number was
                                            // edited. A number not set (null) is left as it is.
                                            if (!sInvoice.Number.IsNull)
                                                sInvoice.Number.Value = sInvoice.Number.Value.TrimEnd();
                                            // Creator and CreateDate are set only for new
                                            // invoices, so later saves keep the first author and
                                            // timestamp. For a new invoice, any values the client
                                            // sent for these two fields are replaced by the
                                            // current user and the server's time.
                                            sInvoice.Creator = LocalConfiguration.CurrentUser;
                                            sInvoice.CreateDate.Value = LocalConfiguration.GetDateTime();
                                        } else {
                                            // Trimming here depends on the WasEdited flag. A
                                            // stored number that still has trailing spaces stays
                                            // as it is until someone edits it, while a null number
                                            // is skipped in either branch.
                                            if (sInvoice.Number.WasEdited && !sInvoice.Number.IsNull) {
                                                sInvoice.Number.Value = sInvoice.Number.Value.TrimEnd();
                                            }

                                            // This parameter is set by the caller that spends the
                                            // invoice. When it is present, the state check below
                                            // compares against it instead of against the stored
                                            // state.
                                            object statusInvoiceBeforeSpend = process.GetParameter("StatusInvoiceBeforeSpend");

                                            // The twin is fetched with true and this object with
                                            // false. The two State values can then be compared,
                                            // giving a stored value against the current one.
                                            _StorageInvoice inv = sInvoice.GetTheSame<_StorageInvoice>();
                                            // A new PathsCollection replaces any fetch list the
                                            // twin had before, so the fetch loads State and
                                            // nothing else.
                                            inv.FetchAttributes = new PathsCollection();
                                            inv.FetchAttributes.Add(new Path(_StorageInvoice.sichState));
                                            inv.Fetch(true);

                                            // sInvoice's own fetch list is also reset to State
                                            // alone before its fetch, so the comparison below
                                            // reads State from both objects.
                                            sInvoice.FetchAttributes = new PathsCollection();
                                            sInvoice.FetchAttributes.Add(new Path(_StorageInvoice.sichState));
                                            sInvoice.Fetch(false);

                                            // Rejects the save when the stored state no longer
                                            // matches. Without "StatusInvoiceBeforeSpend", any
                                            // difference between the in-memory state and the
                                            // freshly read state means another session changed the
                                            // invoice. With the parameter, the save fails if the
                                            // stored state still equals the pre-spend status while
                                            // the object has unsaved changes.
                                            if (((statusInvoiceBeforeSpend == null) && !object.Equals(sInvoice.State.Value, inv.State.Value)) ||
                                                ((statusInvoiceBeforeSpend != null) && object.Equals(sInvoice.State.Value, statusInvoiceBeforeSpend) && sInvoice.IsModified())) {
                                                // Example: the form loaded state A, and another
                                                // session stored state B. Without the parameter, A
                                                // differs from B and this message asks the user to
                                                // refresh the form. When the parameter is set to A,
                                                // the save is rejected only if sInvoice.State still
                                                // equals A and sInvoice.IsModified() is true.
                                                throw new ClientInformationException("Накладная уже была изменена обновите форму");
                                            }
                                        }
                                        break;
                                    #endregion

                                    #region STOR.ELEMENT

                                    // Invoice line save. It loads the fields that the checks read,
                                    // fills defaults for add-invoice lines, requires destruction
                                    // info on destruction invoices, enforces the product's
                                    // fractional step, and back-fills product codes from the
                                    // scanned serial. CheckInvoiceItem is called last.
                                    case "STOR.ELEMENT":
                                        INVOICE_ITEM iItem = (INVOICE_ITEM)bObj;
                                        // The fetch list covers the line's own values, the
                                        // product's rate, codes and package data, the contract,
                                        // storage and add-invoice links, and the owning invoice's
                                        // storage and state. Every check below reads attributes
                                        // from this list.
                                        iItem.FetchAttributes = new PathsCollection();
                                        iItem.FetchAttributes.Add(new Path(_Element.siaAmount));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaLotNumber));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaSeries));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaPrice));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaComment));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaExpirationDate));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipPaymentType));
                                        // Paths with two or more steps load an attribute of a
                                        // linked object. Here the rate is read through the line's
                                        // BillOfGoods link, not from the line itself.
                                        iItem.FetchAttributes.Add(new Path(_Element.sipBillOfGoods, _BillOfGoods.siaRate));
                                        iItem.FetchAttributes.Add(new Path(_Element.sipBillOfGoods, BaseObject.SSDisplayName));
                                        iItem.FetchAttributes.Add(new Path(_Element.sipBillOfGoods, _BillOfGoods.siaEAN));
                                        iItem.FetchAttributes.Add(new Path(_Element.sipBillOfGoods, _BillOfGoods.siaGtin));
                                        // This path goes from the product through cWriteOff to the
                                        // package type of that linked form, so all three steps are
                                        // loaded in one fetch.
                                        iItem.FetchAttributes.Add(new Path(_Element.sipBillOfGoods, _BillOfGoods.sipcWriteOff, PRODUCT_FORM.sipPackageType));
                                        iItem.FetchAttributes.Add(new Path(_Element.sipBillOfGoods, _BillOfGoods.siaPackageCoefficient));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipSupplierContract));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipStorage));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipSupplierContractAbr));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipStorageInvoiceAdd));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaGTINSerialNumber));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaConversionId));
                                        iItem.FetchAttributes.Add(new Path(_Element.siaTotalApplicationCount));
                                        iItem.FetchAttributes.Add(new Path(_Element.sipTotalPackageType));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.siaQuantityInPackage));
                                        // The owning invoice's storage and state are loaded
                                        // through the invoice link. The destruction-invoice type
                                        // test below reads the same link.
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipStorageInvoice, _StorageInvoice.sipStorage));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.sipStorageInvoice, _StorageInvoice.sichState));
                                        iItem.FetchAttributes.Add(new Path(INVOICE_ITEM.silDestructionItemInfo));
                                        // The fetch must come after the list is complete and
                                        // before any check below reads these paths.
                                        iItem.Fetch(false);

                                        // Lines of an add-invoice get a fresh ConversionId only
                                        // when new. Their StorageInvoiceAdd link is filled from
                                        // the owning invoice if it is empty.
                                        if (iItem.IsNew && iItem.StorageInvoice is STOR.Entities.STORAGE_INVOICE_ADD)
                                        {
                                            // A new GUID string is assigned to every new
                                            // add-invoice line, which replaces any ConversionId
                                            // the client set. Existing lines keep the value they
                                            // have.
                                            iItem.ConversionId.Value = Guid.NewGuid().ToString();

                                            if (iItem.StorageInvoiceAdd == null)
                                            {
                                                iItem.StorageInvoiceAdd = (STOR.Entities.STORAGE_INVOICE_ADD)iItem.StorageInvoice;
                                            }
                                        }

                                        // Every line of a destruction invoice must carry
                                        // destruction info. The message shows the ordinal number,
                                        // or an empty string when it is unset.
                                        if (iItem.StorageInvoice is STOR.Entities.INVOICE_OF_DESTRUCTION && iItem.DestructionItemInfo == null)
                                        {
                                            // Example: a line with OrdinalNumber 3 on a
                                            // destruction invoice and no DestructionItemInfo
                                            // fails. The message then carries the product's
                                            // display name and the number 3.
                                            throw new ClientInformationException(string.Format("У препарата {0}(Порядковый номер - {1}) отсутствует информация об уничтожении!",
                                                iItem.BillOfGoods.DisplayName, (!iItem.OrdinalNumber.IsNull ? iItem.OrdinalNumber.Value.ToString() : string.Empty)));
                                        }

                                        // Both the rate check and the GTIN back-fill need the
                                        // product. A line without one goes straight to
                                        // CheckInvoiceItem.
                                        if (iItem.BillOfGoods!=null)
                                        {
                                            // A null rate or a null amount skips the divisibility
                                            // test entirely, so the line is saved with any amount.
                                            if (!iItem.BillOfGoods.Rate.IsNull && !iItem.Amount.IsNull)
                                            {
                                                // The (int) cast truncates toward zero, so for
                                                // positive amounts this is the fractional part. For
                                                // example, 2.75 gives 0.75. Negative amounts give a
                                                // remainder of zero or less, which skips the check
                                                // below.
                                                decimal remainder = iItem.Amount.Value - (int)iItem.Amount.Value;
                                                // A whole amount such as 3.0 gives a remainder of 0
                                                // and passes whatever the rate. The cast to int
                                                // throws OverflowException for amounts outside the
                                                // int range.
                                                if (remainder > 0)
                                                {
                                                    // A fractional amount must be a whole multiple of
                                                    // 1/Rate. For example, Rate 4 gives a step of 0.25,
                                                    // so 2.75 passes (0.75 % 0.25 = 0) and 2.3 fails. A
                                                    // Rate of 0 or 1 allows no fraction at all, and the
                                                    // explicit zero test also keeps the division from
                                                    // throwing.
                                                    if (iItem.BillOfGoods.Rate.Value == 0 || iItem.BillOfGoods.Rate.Value == 1 || remainder % (1 / (decimal)iItem.BillOfGoods.Rate.Value) != 0)

                                                    {
                                                         // Example: Rate 2 gives a step of 0.5. An amount of
                                                         // 1.5 has remainder 0.5, and 0.5 % 0.5 = 0, so it
                                                         // passes. An amount of 1.25 has remainder 0.25, and
                                                         // 0.25 % 0.5 = 0.25, so it reaches this message with
                                                         // 1.25 and rate 2.
                                                         throw new ClientInformationException(string.Format("Указанное количество({0}), для препарата '{1}', не соответствует коэффициенту дробления({2})!", iItem.Amount.Value, iItem.BillOfGoods.DisplayName, iItem.BillOfGoods.Rate.Value));
                                                    }
                                                }
                                            }

                                            // Only lines with a scanned GTIN serial number are
                                            // parsed. The parsed codes then fill the product's
                                            // empty GTIN and EAN fields.
                                            if (!iItem.GTINSerialNumber.IsEmpty)
                                            {
                                                // The "error" key must be present in the result, or
                                                // the indexer throws. GTIN and EAN are copied only
                                                // into empty product fields and never overwrite
                                                // existing values.
                                                Dictionary<string, string> parametr = _StorageInvoice.GetParametrs(iItem.GTINSerialNumber.Value, false);
                                                // The gtin and EAN keys are also read with the
                                                // indexer, so they must be present whenever error is
                                                // empty. A non-empty error skips the back-fill
                                                // without failing the save.
                                                if (string.IsNullOrEmpty(parametr["error"]))
                                                {
                                                    string GTIN = parametr["gtin"];
                                                    string EAN = parametr["EAN"];

                                                    // Example: parsing yields a GTIN, the product has no
                                                    // Gtin, and it already has an EAN. Only Gtin is set,
                                                    // changeBillOfGoods becomes true, and one update of
                                                    // the product is added to the process.
                                                    bool changeBillOfGoods = false;
                                                    if (!string.IsNullOrEmpty(GTIN) && iItem.BillOfGoods.Gtin.IsEmpty)
                                                    {
                                                        iItem.BillOfGoods.Gtin.Value = GTIN;
                                                        changeBillOfGoods = true;
                                                    }
                                                    if (!string.IsNullOrEmpty(EAN) && iItem.BillOfGoods.EAN.IsEmpty)
                                                    {
                                                        iItem.BillOfGoods.EAN.Value = EAN;
                                                        changeBillOfGoods = true;
                                                    }
                                                    if (changeBillOfGoods)
                                                    {
                                                        // The product is saved in the same process as the
                                                        // line, and only when one of its codes was actually
                                                        // filled.
                                                        process.Add(KernelUpdateProcess.Create(iItem.BillOfGoods));
                                                    }
                                                }
                                            }
                                        }

                                        // CheckInvoiceItem runs for every line that got this far,
                                        // after the defaults and back-fills above, and it receives
                                        // the same process object.
                                        CheckInvoiceItem(iItem, process);
                                        break;
                                    #endregion

                                    #region STOR.PERIOD_CLOSING
                                    // Period closings set CreateDate on creation only. Later saves
                                    // leave it unchanged.
                                    case "STOR.PERIOD_CLOSING":
                                        _PeriodClosing perCls = (_PeriodClosing)bObj;
                                        if (perCls.IsNew)
                                        {
                                            // Only the date part is stored, so any closing created
                                            // on the same day gets the same CreateDate.
                                            perCls.CreateDate.Value = LocalConfiguration.GetDateTime().Date;
                                        }
                                        
                                        break;
                                    #endregion
                                    #region STOR.CONTRACT_ELEMENTS
                                    // Each new contract element takes its lot number from the
                                    // common number generator, with the entity name passed as both
                                    // arguments.
                                    case "STOR.CONTRACT_ELEMENTS":
                                        CONTRACT_ELEMENTS cElem = (CONTRACT_ELEMENTS)bObj;
                                        if (cElem.IsNew)
                                        {
                                            // A lot number is generated for every new contract
                                            // element, replacing any value set by the client.
                                            cElem.LotNumber.Value = VCLib.Entities.COMMON_GEN_NUMBERS.GenerateNumber("STOR.CONTRACT_ELEMENTS", "STOR.CONTRACT_ELEMENTS");
                                        }
                                        break;
                                    #endregion                            
                                    #region STOR.GOODS_SUPPLIER
                                    case "STOR.GOODS_SUPPLIER":
                                        GOODS_SUPPLIER gs = (GOODS_SUPPLIER)bObj;
                                        // A code is generated only when none was supplied, so an
                                        // explicit code on a new supplier is kept.
                                        if (gs.IsNew && gs.Code.IsNull)
                                        {
                                            // The generator is called with the supplier entity
                                            // name for both arguments, in the same way as for
                                            // contract elements above.
                                            gs.Code.Value = VCLib.Entities.COMMON_GEN_NUMBERS.GenerateNumber("STOR.GOODS_SUPPLIER", "STOR.GOODS_SUPPLIER");
                                        }
                                        break;
                                    #endregion
                                    #region STOR.SUPPLIER_CONTRACT
                                    // Base contracts and supplementary agreements share this root.
                                    // The inner switch on the concrete description name picks the
                                    // handling, and a description name matching neither case does
                                    // nothing.
                                    case "STOR.SUPPLIER_CONTRACT":
                                        SUPPLIER_CONTRACT sc = (SUPPLIER_CONTRACT)bObj;
                                        switch (bObj.Description.Name)
                                        {
                                            case "STOR.SUPPLIER_CONTRACT":
                                                // The fetch list is replaced by one that loads each
                                                // supplementary agreement's base link, plus the
                                                // contract number trimmed below.
                                                sc.FetchAttributes = new PathsCollection(new Path(_SupplierContract.sicSupplementaryAgreements, _SupplementaryAgreement.sipBaseSupplierContract));
                                                sc.FetchAttributes.Add(new Path(_SupplierContract.siaNumber));
                                                sc.Fetch(false);
                                                // Trimming follows the invoice rule: new contracts,
                                                // and existing ones whose number was edited in this
                                                // save.
                                                if (sc.IsNew || sc.Number.WasEdited)
                                                {
                                                    sc.Number.Value = sc.Number.Value.TrimEnd();
                                                }
                                                // Each supplementary agreement is repointed to this
                                                // contract as its base, so the hierarchy always has
                                                // the top contract as base.
                                                foreach (_SupplementaryAgreement agreement in sc.SupplementaryAgreements)
                                                {
                                                    if (!_SupplementaryAgreement.Equals(agreement.BaseSupplierContract, sc))
                                                    {
                                                        // Only links that differ are assigned, so agreements
                                                        // that already point at sc are left untouched.
                                                        agreement.BaseSupplierContract = sc;
                                                    }
                                                }
                                                break;
                                            // An agreement's SupplierContract can be a base
                                            // contract or another agreement. The StepAs step in
                                            // the path treats that parent as an agreement, so its
                                            // base link is loaded as well.
                                            case "STOR.SUPPLEMENTARY_AGREEMENT":
                                                SUPPLEMENTARY_AGREEMENT sa = (SUPPLEMENTARY_AGREEMENT)bObj;
                                                sa.FetchAttributes = new PathsCollection(new Path(_SupplementaryAgreement.sipBaseSupplierContract));
                                                sa.FetchAttributes.Add(new Path(_SupplementaryAgreement.sipSupplierContract, new StepAs("STOR.SUPPLEMENTARY_AGREEMENT"), _SupplementaryAgreement.sipBaseSupplierContract));
                                                sa.Fetch(false);
                                                // The base is resolved one level up. It is either
                                                // the parent contract itself or the parent
                                                // agreement's base, so nested agreements share the
                                                // same top contract.
                                                if (sa.BaseSupplierContract == null)
                                                {
                                                    // Example: agreement B sits under agreement A, which
                                                    // sits under contract C. A's base is C, so B takes
                                                    // A.BaseSupplierContract, which is C. An agreement
                                                    // directly under C takes C itself.
                                                    if (sa.SupplierContract.Description.Name == "STOR.SUPPLIER_CONTRACT")
                                                    {
                                                        sa.BaseSupplierContract = sa.SupplierContract;
                                                    }
                                                    else
                                                    {
                                                        sa.BaseSupplierContract = ((_SupplementaryAgreement)sa.SupplierContract).BaseSupplierContract;
                                                    }
                                                }
                                                break;
                                        }
                                        break;
                                    #endregion
                                    #region STOR.PATIENT_DRUG_DELIVERY
                                    // Patient drug delivery. It recalculates the package count
                                    // when the source remains or the amount change, and it stops
                                    // an existing delivery from being moved to an item of another
                                    // invoice.
                                    case "STOR.PATIENT_DRUG_DELIVERY":
                                        PATIENT_DRUG_DELIVERY pdd = (PATIENT_DRUG_DELIVERY)bObj;
                                        // The paths load the invoice item's invoice for the
                                        // comparison, and the product name through the item's
                                        // remains for the error message. They also load the
                                        // remains' package-type links for the conversion, and the
                                        // delivery's own amount and package type.
                                        pdd.FetchAttributes = new PathsCollection(new Path(_PatientDrugDelivery.sipInvoiceItem, INVOICE_ITEM.sipStorageInvoice));
                                        pdd.FetchAttributes.Add(new Path(
                                            _PatientDrugDelivery.sipInvoiceItem, INVOICE_ITEM.sipRemains, _REMAINS.sipBillOfGoods, BaseObject.SSDisplayName));
                                        pdd.FetchAttributes.Add(new Path(
                                            _PatientDrugDelivery.sipRemains, _REMAINS.sicRemainsLinkPackageTypes, _REMAINS_LINK_PACKAGE_TYPE.sipPackageType));
                                        pdd.FetchAttributes.Add(new Path(
                                            _PatientDrugDelivery.sipRemains, _REMAINS.sicRemainsLinkPackageTypes, _REMAINS_LINK_PACKAGE_TYPE.siaOrdinalNumber));
                                        pdd.FetchAttributes.Add(new Path(
                                            _PatientDrugDelivery.sipRemains, _REMAINS.sicRemainsLinkPackageTypes, _REMAINS_LINK_PACKAGE_TYPE.siaAmount));
                                        pdd.FetchAttributes.Add(new Path(
                                            _PatientDrugDelivery.sipRemains, _REMAINS.sicRemainsLinkPackageTypes, _REMAINS_LINK_PACKAGE_TYPE.siaWriteOff));
                                        pdd.FetchAttributes.Add(new Path(_PatientDrugDelivery.siaAmount));
                                        pdd.FetchAttributes.Add(new Path(_PatientDrugDelivery.sipPackageType));
                                        pdd.Fetch(false);

                                        // The package count is recalculated when Remains or Amount
                                        // was edited in this save.
                                        if (pdd.Fields["Remains"].WasEdited || pdd.Amount.WasEdited)
                                        {
                                            // A missing Remains, or an amount of zero or less,
                                            // clears the count. Only positive amounts are
                                            // converted.
                                            if (pdd.Remains != null &&
                                                pdd.Amount.Value > 0)
                                                {
                                                    // GetAttribute reads cWriteOff by name. The as-cast
                                                    // also turns a value of any other type into null,
                                                    // which sends the code to the clearing branch.
                                                    _REMAINS_LINK_PACKAGE_TYPE rc = pdd.Remains.GetAttribute(new StepString("cWriteOff")) as _REMAINS_LINK_PACKAGE_TYPE;
                                                    if (rc != null)
                                                    {
                                                        // The count is converted from the delivery's package
                                                        // type to the package type of the write-off link
                                                        // found under "cWriteOff". If there is no such link,
                                                        // the count is cleared instead of guessed.
                                                        pdd.TotalApplicationCount.Value = INVOICE_ITEM.GetRemainsAmount(pdd.Remains, pdd.Amount.Value, pdd.PackageType, rc.PackageType);
                                                    }
                                                    else
                                                    {
                                                        pdd.TotalApplicationCount.IsNull = true;
                                                    }
                                                }
                                                else
                                                {
                                                    pdd.TotalApplicationCount.IsNull = true;
                                                }
                                        }

                                        // New deliveries skip this check. The comparison runs only
                                        // for an existing delivery whose InvoiceItem link was
                                        // edited in this save.
                                        if (!pdd.IsNew && pdd.Fields["InvoiceItem"].WasEdited)
                                        {
                                            // The lock is keyed on the delivery id so that
                                            // concurrent saves of the same delivery cannot both
                                            // pass the invoice comparison. It is released in
                                            // finally, even when the exception below is thrown.
                                            Guid lockGuid = PIX_Locker.Wait(pdd.PatientDrugDeliveryID.Value);
                                            try
                                            {
                                                // The clone is fetched with true to get the
                                                // InvoiceItem as currently stored. It is then
                                                // compared with the edited one, so a delivery cannot
                                                // move to an item of a different invoice.
                                                var clonePatientDrugDelivery = (PATIENT_DRUG_DELIVERY)pdd.Clone();
                                                // The clone's fetch list is narrowed to the invoice
                                                // item's invoice, which is all the comparison needs.
                                                clonePatientDrugDelivery.FetchAttributes = new PathsCollection(new Path(_PatientDrugDelivery.sipInvoiceItem, INVOICE_ITEM.sipStorageInvoice));
                                                clonePatientDrugDelivery.Fetch(true);

                                                // If either side has no invoice item, the check
                                                // passes. Setting the link for the first time, or
                                                // clearing it, is allowed.
                                                if (pdd.InvoiceItem != null
                                                    && clonePatientDrugDelivery.InvoiceItem != null
                                                    && !BaseObject.Equals(pdd.InvoiceItem.StorageInvoice, clonePatientDrugDelivery.InvoiceItem.StorageInvoice))
                                                {
                                                    // The message names the product of the newly chosen
                                                    // item through its remains.
                                                    throw new ClientInformationException(string.Format("Элемент накладной: {0} - уже присутствует в другой накладной!",
                                                        pdd.InvoiceItem.Remains.BillOfGoods.DisplayName));

                                                }
                                            }
                                            finally
                                            {
                                                // Set receives the Guid returned by Wait, which
                                                // pairs this release with that acquisition.
                                                PIX_Locker.Set(lockGuid);
                                            }
                                        }

                                        break;
                                    #endregion
                                    #region STOR.INVENTORY_DOCUMENT
                                    // Inventory documents are checked only when the document is in
                                    // the Deployed status. Then every element entered without a
                                    // base document must have its remains or scans add up to its
                                    // actual amount.
                                    case "STOR.INVENTORY_DOCUMENT":
                                        INVENTORY_DOCUMENT invD = (INVENTORY_DOCUMENT)bObj;
                                        // Status is fetched on its own first, so the larger
                                        // element fetch below runs only for deployed documents.
                                        invD.FetchAttributes = new PathsCollection();
                                        invD.FetchAttributes.Add(new Path(_InventoryDocument.sichStatus));
                                        invD.Fetch(false);

                                        // Balance checks apply only when the document is being
                                        // deployed. Drafts may hold incomplete remains.
                                        if (invD.Status.Value == (int)DocumentStatus.Deployed) 
                                        {
                                            invD.FetchAttributes = new PathsCollection();
                                            invD.FetchAttributes.Add(new Path(_InventoryDocument.sicInventoryElementss, BaseObject.SSDisplayName));
                                            invD.FetchAttributes.Add(new Path(_InventoryDocument.sicInventoryElementss, _InventoryElements.sichCreateType));
                                            invD.FetchAttributes.Add(new Path(_InventoryDocument.sicInventoryElementss, _InventoryElements.sicInventoryElementsRemainss, _InventoryElementsRemains.siaAmount));
                                            invD.FetchAttributes.Add(new Path(_InventoryDocument.sicInventoryElementss, _InventoryElements.sicScannedInventoryElementss, _ScannedInventoryElements.sichType));
                                            invD.FetchAttributes.Add(new Path(_InventoryDocument.sicInventoryElementss, _InventoryElements.sicScannedInventoryElementss, _ScannedInventoryElements.siaAmount));
                                            invD.FetchAttributes.Add(new Path(_InventoryDocument.sicInventoryElementss, _InventoryElements.siaAccountingNumberPrice));
                                            invD.FetchAttributes.Add(new Path(_InventoryDocument.sicInventoryElementss, _InventoryElements.siaActualAmount));
                                            invD.Fetch(false, true);

                                            foreach (_InventoryElements el in invD.InventoryElementss)
                                            {
                                                // Only elements created without a base document are
                                                // checked. For these, the remains or scans entered
                                                // by the user must add up to the actual amount.
                                                if (el.CreateType.Value == (int)InventoryElementCreateType.WithoutBaseDocument)
                                                {
                                                    // Example: remains of 3 and 2 plus a scan of type
                                                    // Show with amount 4 give 5, which matches an actual
                                                    // amount of 5 or -5. A scan of 1 with any other type
                                                    // would also be added, giving 6 and failing.
                                                    decimal amount = 0;
                                                    foreach (_InventoryElementsRemains rem in el.InventoryElementsRemainss)
                                                    {
                                                        // Remains with a null amount count as zero.
                                                        if (!rem.Amount.IsNull)
                                                        {
                                                            amount += rem.Amount.Value;
                                                        }
                                                    }

                                                    foreach (_ScannedInventoryElements scanned in el.ScannedInventoryElementss)
                                                    {
                                                        // Scans with no type, or with a type other than
                                                        // Show, count toward the total. Show entries are
                                                        // only displayed and are not added.
                                                        if (scanned.Type.IsNull || scanned.Type.Value != (int)ScannedInventoryElementsType.Show)
                                                        {
                                                            amount += scanned.Amount.Value;
                                                        }
                                                    }

                                                    if (el.InventoryElementsRemainss.Count > 0)
                                                    {
                                                        // Absolute values are compared, so a total of -5
                                                        // matches an actual amount of 5. Remains take
                                                        // precedence. Scans are checked only when there are
                                                        // no remains.
                                                        if (Math.Abs(amount) != Math.Abs(el.ActualAmount.Value))
                                                        {
                                                            throw new ClientInformationException("Сумма указанных остатков не совпадает с фактическим количеством! - " + el.DisplayName);
                                                        }
                                                    }
                                                    else if (el.ScannedInventoryElementss.Count > 0)
                                                    {
                                                        if (Math.Abs(amount) != Math.Abs(el.ActualAmount.Value))
                                                        {
                                                            throw new ClientInformationException("Сумма указанных остатков не совпадает с фактическим количеством! - " + el.DisplayName);
                                                        }
                                                    }
                                                    else if (el.AccountingNumberPrice.Value != el.ActualAmount.Value
                                                        && el.InventoryElementsRemainss.Count == 0 && el.ScannedInventoryElementss.Count == 0)
                                                    {
                                                        // This branch is reached only when there are neither
                                                        // remains nor scans. The element passes when
                                                        // AccountingNumberPrice equals ActualAmount, so such
                                                        // an element needs no remains or scans.
                                                        throw new ClientInformationException("Не заполнена информация об остатках!" + el.DisplayName);
                                                    }
                                                }

                                            }
                                        }
                                            
                                        break;
                                    #endregion
                                    #region STOR.MDLP_INVENTORY_DOCUMENT
                                    // The check runs only on creation. Saving an existing MDLP
                                    // document skips it entirely.
                                    case "STOR.MDLP_INVENTORY_DOCUMENT":

                                        if (bObj.IsNew)
                                        {
                                            _MDLPInventoryDocument mdlpInvD = (_MDLPInventoryDocument)bObj;

                                            mdlpInvD.FetchAttributes = new PathsCollection();
                                            // The fetch walks from Storage to its accounting
                                            // system to read ClientId, which is the filter value
                                            // of the query below.
                                            mdlpInvD.FetchAttributes.Add(new Path(_MDLPInventoryDocument.sipStorage, _Storage.sipAccountingSystem, _ACCOUNTING_SYSTEM.siaClientId));
                                            mdlpInvD.Fetch(false);

                                            QueryValue query = new QueryValue();
                                            query.EntityName = "STOR.MDLP_INVENTORY_DOCUMENT";

                                            Criteria conditions = new Criteria();
                                            conditions.Add(new Criterion(
                                                new Path(_MDLPInventoryDocument.sipStorage, _Storage.sipAccountingSystem, _ACCOUNTING_SYSTEM.siaClientId),
                                                new ConstOperand(mdlpInvD.Storage.AccountingSystem.ClientId.Value)));
                                            // The third argument negates the status criterion, so
                                            // the query finds documents for the same client whose
                                            // status is not "sent". Any such hit blocks creation.
                                            // Top = 1 is enough, because only existence matters.
                                            conditions.Add(new Criterion(new Path(_MDLPInventoryDocument.sichStatus), new ConstOperand((int)MDLPInventoryDocumentStatus.MDLPStatusSent), true));

                                            query.Condition = conditions;
                                            query.Top = 1;
                                            // Only the id column is requested, because only the
                                            // row count is used.
                                            query.Value = _MDLPInventoryDocument.siaMdlpInventoryDocumentID;

                                            var temp = query.Run();
                                            if (temp.Count > 0)
                                            {
                                                throw new ClientInformationException("Существует не обработанный документ! Создание новых запрещено!");
                                            }
                                        }
                                        break;
                                    #endregion
                                    #region STOR.MARK_MESSAGE
                                    // For mark messages, the schema code and ObjId are loaded.
                                    // They are the only inputs to the decision and the procedure
                                    // below.
                                    case "STOR.MARK_MESSAGE":
                                        MARK_MESSAGE mm = (MARK_MESSAGE)bObj;
                                        mm.FetchAttributes = new PathsCollection();
                                        mm.FetchAttributes.Add(new Path(MARK_MESSAGE.sipSchema, MARK_SCHEMES.siaCode));
                                        mm.FetchAttributes.Add(new Path(MARK_MESSAGE.siaObjId));
                                        mm.Fetch(false);

                                        // Schema and Code are dereferenced without a null check,
                                        // so a message must have a schema to be saved here.
                                        if (mm.Schema.Code.Value == 912)
                                        {
                                            Hashtable StoredProcedureParams = new Hashtable();
                                            StoredProcedureParams["@Id"] = mm.ObjId.Value;
                                            StoredProcedureParams["@Delete"] = 0;
                                            // The schema code 912 triggers the procedure with
                                            // @Delete = 0 on save. The delete branch for
                                            // MARK_MESSAGE calls the same procedure with @Delete =
                                            // 1.
                                            process.Add(GEst.Processes.ExecStoredProcedureProcess.Create("stor." + "sp" + "_"+"Set"+ "Disband" + "Document" + "To"+ "SSCC", StoredProcedureParams));
                                        }
                                        break;
                                    #endregion
                                    #region STOR.PAYMENT
                                    // Payments. A new payment is refused if another payment exists
                                    // for the same invoice. An existing payment can no longer be
                                    // changed once its stored state is Completed.
                                    case "STOR.PAYMENT":
                                        PAYMENT p = (PAYMENT)bObj;

                                        if (p.IsNew)
                                        {
                                            QueryValue q = new QueryValue();
                                            q.EntityName = "STOR.PAYMENT";
                                            Criteria crit = new Criteria();
                                            // The negated criterion excludes this payment's own
                                            // id. Any other payment on the same invoice is then a
                                            // duplicate, which allows at most one payment per
                                            // invoice.
                                            crit.Add(new Criterion(PAYMENT.siaPaymentID, new ConstOperand(p.PaymentID.Value), true));
                                            crit.Add(new Criterion(PAYMENT.sipStorageInvoice, new BaseObjectOperand(p.StorageInvoice, null)));
                                            q.Condition = crit;
                                            PathsList pl = new PathsList();
                                            pl.Add(PAYMENT.siaPaymentID);
                                            q.Value = pl;

                                            // Example: invoice X already has payment P1. Saving a
                                            // new P2 finds P1, whose id differs from P2's and
                                            // whose invoice is X, so the count is 1 and the save
                                            // fails.
                                            if (q.Run().Count > 0)
                                            {
                                                throw new ClientInformationException("Для текущей накладной уже существует квитанция!");
                                            }
                                        }
                                        else
                                        {
                                            // If State was edited in memory, the edit is kept and
                                            // not overwritten by a fetch. The clone below then
                                            // reads the stored state, so an edit cannot slip past
                                            // a payment that is already Completed in the database.
                                            if (!p.State.WasEdited)
                                            {
                                                // Here FetchAttributes.Add extends the existing
                                                // fetch list instead of replacing it, unlike most
                                                // cases in this method.
                                                p.FetchAttributes.Add(PAYMENT.sichState);
                                                p.Fetch(false);
                                            }
                                            PAYMENT p2 = (PAYMENT)p.Clone();
                                            p2.FetchAttributes.Add(PAYMENT.sichState);
                                            p2.Fetch();
                                            // Completed is the only state that blocks edits here.
                                            // A payment in ErrorDuringProcessing can still be
                                            // changed, even though the delete case refuses to
                                            // delete it.
                                            if (p2.State.Value == (int)PaymentStates.Completed)
                                            {
                                                throw new ClientInformationException("Квитанция была уже обработана. Изменения запрещены!");
                                            }
                                        }
                                        break;
                                    #endregion
                                }
                            }
                            break;
                        // Delete refuses to remove posted or approved documents. For everything
                        // else it clears dependent collections, unlinks mark messages, or adds
                        // cleanup procedures, all within the same delete process.
                        case "Delete":
                            // There is no IsModified or null-name guard here, unlike Save. Every
                            // deleted BaseObject reaches this switch, and roots without a case
                            // pass through.
                            switch (bObj.Description.RootDescription.Name) {

                                #region STOR.STORAGE_INVOICE

                                case "STOR.STORAGE_INVOICE":
                                    _StorageInvoice sInv = (_StorageInvoice)bObj;
                                    // Add appends to the existing fetch list. Containers, state,
                                    // defect invoices and mark messages are then loaded together
                                    // by the single fetch with true.
                                    sInv.FetchAttributes.Add(_StorageInvoice.sicShippingContainers);
                                    sInv.FetchAttributes.Add(_StorageInvoice.sichState);
                                    sInv.FetchAttributes.Add(_StorageInvoice.sicDefectStorageInvoices);
                                    sInv.FetchAttributes.Add(_StorageInvoice.sicMarkMessages);
                                    sInv.Fetch(true);

                                    // State 1 means the invoice has been posted, and posted
                                    // invoices cannot be deleted.
                                    if (sInv.State.Value == 1)
                                    {
                                        throw new ClientInformationException("Проведенную накладную нельзя удалять!");
                                    }

                                    // Both collections were fetched above, and RemoveAll clears
                                    // what was loaded for this invoice.
                                    sInv.DefectStorageInvoices.RemoveAll();

                                    sInv.ShippingContainers.RemoveAll();

                                    // Mark messages are unlinked, not deleted, by clearing ObjId.
                                    // They remain available after the invoice is gone.
                                    foreach(_MARK_MESSAGE hh in sInv.MarkMessages)
                                    {
                                        // Setting IsNull on ObjId clears the link, and each
                                        // message is saved by its own added update step.
                                        hh.ObjId.IsNull = true;
                                        process.Add(KernelUpdateProcess.Create(hh));
                                    }

                                    
                                    Dictionary<string, object> dictParametrsMarkMessage;
                                    dictParametrsMarkMessage = new Dictionary<string, object>();
                                    // The line procedure receives the invoice id and All = true by
                                    // name.
                                    dictParametrsMarkMessage.Add("InvoiceId", sInv.InvoiceID.Value);
                                    dictParametrsMarkMessage.Add("All", true);
                                    // The line and SGTIN cleanup runs as queued procedures in the
                                    // same process, after the collections above have been removed.
                                    process.Add(ExecStoredProcedureProcess.Create("stor.sp_DeleteInvoiceItemProcess", dictParametrsMarkMessage));


                                    Dictionary<string, object> dictParameters;
                                    dictParameters = new Dictionary<string, object>();
                                    dictParameters.Add("InvoiceId", sInv.InvoiceID.Value);
                                    // The SGTIN procedure takes only the invoice id, and its step
                                    // is added after the line procedure's.
                                    process.Add(ExecStoredProcedureProcess.Create("stor.sp_DeleteSgtinsProcess", dictParameters));
                                    break;
                                #endregion

                                #region STOR.INVENTORY_DOCUMENT

                                case "STOR.INVENTORY_DOCUMENT":
                                    _InventoryDocument invDoc = (_InventoryDocument)bObj;
                                    invDoc.FetchAttributes = new PathsCollection();
                                    invDoc.FetchAttributes.Add(_InventoryDocument.sichStatus);
                                    invDoc.Fetch(true, true);

                                    // Approved documents are locked. Their elements are removed by
                                    // a procedure rather than loaded one by one.
                                    if (invDoc.Status.Value == (int)DocumentStatus.Approved)
                                    {
                                        throw new ClientInformationException("Запрещено удалять проведенный документ!");
                                    }

                                    Dictionary<string, object> parametrs = new Dictionary<string, object>();
                                    parametrs.Add("InventoryDocumentID", invDoc.InventoryDocumentID.Value);
                                    // The procedure is added as a step of this delete process,
                                    // keyed by the document id, instead of the elements being
                                    // fetched here.
                                    process.Add(ExecStoredProcedureProcess.Create("stor.sp_DeleteInventoryElementsProcess", parametrs));

                                    break;
                                #endregion

                                #region STOR.INVENTORY_ELEMENTS

                                // Deleting a single inventory element is refused when its document
                                // is approved. Otherwise its remains and scans are cleared from
                                // the loaded collections.
                                case "STOR.INVENTORY_ELEMENTS":
                                    _InventoryElements invElems = (_InventoryElements)bObj;
                                    invElems.FetchAttributes = new PathsCollection();
                                    invElems.FetchAttributes.Add(new Path(_InventoryElements.sicInventoryElementsRemainss));
                                    invElems.FetchAttributes.Add(new Path(_InventoryElements.sicScannedInventoryElementss));
                                    invElems.FetchAttributes.Add(new Path(_InventoryElements.sipInventoryDocument, _InventoryDocument.sichStatus));
                                    invElems.Fetch(false);

                                    // The status is read through the element's InventoryDocument
                                    // link loaded above. This is the same rule as for deleting the
                                    // document itself.
                                    if (invElems.InventoryDocument.Status.Value == (int)DocumentStatus.Approved)
                                    {
                                        throw new ClientInformationException("Запрещено удалять проведенный документ!");
                                    }

                                    invElems.InventoryElementsRemainss.RemoveAll();
                                    invElems.ScannedInventoryElementss.RemoveAll();

                                    break;
                                #endregion

                                #region STOR.STORAGE_APPLICATION

                                case "STOR.STORAGE_APPLICATION":
                                    _StorageApplication sApp = (_StorageApplication)bObj;
                                    sApp.FetchAttributes = new PathsCollection();
                                    sApp.FetchAttributes.Add(new Path(_StorageApplication.sicStorageApplicationItemss));
                                    sApp.FetchAttributes.Add(new Path(_StorageApplication.sichStatus));
                                    sApp.FetchAttributes.Add(new Path(_StorageApplication.sicStorageInvoices));
                                    // Fetch(true) loads the items, the status and the linked
                                    // invoices. The invoice count is what blocks deletion of a
                                    // request that any invoice already uses.
                                    sApp.Fetch(true);
                                    // Requests that are processed, partly processed or already
                                    // referenced by any invoice cannot be deleted.
                                    if (sApp.Status.Value == (int)DocumentStatus.Completed || sApp.Status.Value == (int)DocumentStatus.PartlyCompleted || sApp.StorageInvoices.Count > 0)
                                    {
                                        throw new ClientInformationException("Запрещено удалять обработанную заявку!");
                                    }

                                    // Items are cleared only after the checks pass, so a refused
                                    // delete leaves the loaded collection as it was.
                                    sApp.StorageApplicationItemss.RemoveAll();
                                    break;
                                #endregion

                                #region STOR.STORAGE_APPLICATION_ITEMS

                                case "STOR.STORAGE_APPLICATION_ITEMS":
                                    _StorageApplicationItems sItem = (_StorageApplicationItems)bObj;
                                    sItem.FetchAttributes = new PathsCollection();
                                    sItem.FetchAttributes.Add(new Path(_StorageApplicationItems.sicApplicationIssuedGoodss));
                                    sItem.Fetch(true);
                                    // Deleting a request item clears its issued goods. The
                                    // STOR.APPLICATION_ISSUED_GOODS case below follows the same
                                    // pattern one level down.
                                    sItem.ApplicationIssuedGoodss.RemoveAll();
                                    break;
                                #endregion

                                #region STOR.APPLICATION_ISSUED_GOODS

                                case "STOR.APPLICATION_ISSUED_GOODS":
                                    _ApplicationIssuedGoods AIG = (_ApplicationIssuedGoods)bObj;
                                    AIG.FetchAttributes = new PathsCollection();
                                    AIG.FetchAttributes.Add(new Path(_ApplicationIssuedGoods.sicApplicationIssuedGoodsElementss));
                                    AIG.Fetch(true);
                                    // The issued goods elements are cleared with no status check,
                                    // unlike the request itself.
                                    AIG.ApplicationIssuedGoodsElementss.RemoveAll();
                                    break;
                                #endregion

                                #region STOR.SUPPLIER_CONTRACT

                                case "STOR.SUPPLIER_CONTRACT":
                                    _SupplierContract sc = (_SupplierContract)bObj;
                                    sc.FetchAttributes.Add(_SupplierContract.sicContractStorageLinks);
                                    sc.Fetch();
                                    // Only the contract's storage links are cleared in this case.
                                    // Supplementary agreements are not touched when a contract is
                                    // deleted.
                                    sc.ContractStorageLinks.RemoveAll();
                                    break;
                                #endregion

                                #region STOR.STORAGE

                                case "STOR.STORAGE":
                                    _Storage st = (_Storage)bObj;
                                    st.FetchAttributes = new PathsCollection();
                                    st.FetchAttributes.Add(_Storage.sicConsumers);
                                    st.FetchAttributes.Add(_Storage.sicSuppliers);
                                    st.FetchAttributes.Add(_Storage.sicUserStorageLinks);
                                    st.Fetch(false);

                                    // User links, consumers and suppliers are all loaded by the
                                    // one fetch above and then cleared from their collections.
                                    st.UserStorageLinks.RemoveAll();
                                    st.Consumers.RemoveAll();
                                    st.Suppliers.RemoveAll();
                                    break;
                                #endregion

                                #region STOR.ELEMENT

                                // Deleting an invoice line is refused on a posted invoice.
                                // Otherwise its mark messages are unlinked, unless the caller says
                                // they were already handled, and the destruction info link is
                                // cleared.
                                case "STOR.ELEMENT":
                                    INVOICE_ITEM element = (INVOICE_ITEM)bObj;
                                    element.FetchAttributes.Add(INVOICE_ITEM.sicMarkMessages);
                                    element.FetchAttributes.Add(new Path(INVOICE_ITEM.sipStorageInvoice, _StorageInvoice.sichState));
                                    element.FetchAttributes.Add(new Path(INVOICE_ITEM.silDestructionItemInfo));
                                    element.Fetch();

                                    bool alreadyMarkDestroyed = false;
                                    // Callers that have already handled the mark messages set this
                                    // parameter to true, so the messages are not updated twice.
                                    if(process.GetParameter("NotUpdateMarkMessage")!=null)
                                    {
                                        // The parameter value is unboxed as bool, so a value of
                                        // any other type throws InvalidCastException. A caller
                                        // that passes false behaves like one that passes nothing.
                                        alreadyMarkDestroyed = (bool)process.GetParameter("NotUpdateMarkMessage");
                                    }

                                    // State 1 of the owning invoice blocks line deletion, just as
                                    // it blocks deleting the invoice itself.
                                    if (element.StorageInvoice.State.Value == 1)
                                    {
                                        throw new ClientInformationException("Запрещено удалять элементы из проведенной накладной!");
                                    }
                                        

                                    if (!alreadyMarkDestroyed)
                                    {
                                        foreach (_MARK_MESSAGE mm in element.MarkMessages)
                                        {
                                            mm.ObjId.IsNull = true;
                                            process.Add(KernelUpdateProcess.Create(mm));
                                        }
                                    }

                                    // The destruction info link is cleared before the line is
                                    // removed.
                                    element.DestructionItemInfo = null;

                                    break;
                                #endregion
                                #region STOR.SHIPPING_CONTAINER
                                case "STOR.SHIPPING_CONTAINER":
                                    // The object comes from process.Object, which here is the same
                                    // instance as bObj.
                                    _ShippingContainer shipConteiner = (_ShippingContainer)process.Object;
                                    shipConteiner.FetchAttributes = new PathsCollection();
                                    shipConteiner.FetchAttributes.Add(_ShippingContainer.sicShippingContainers);
                                    shipConteiner.FetchAttributes.Add(_ShippingContainer.sipStorageInvoice);
                                    // Fetch(true) loads the nested containers and the invoice
                                    // link. The invoice id for the procedure is read through that
                                    // link.
                                    shipConteiner.Fetch(true);

                                    Dictionary<string, object> containerParameters;
                                    containerParameters = new Dictionary<string, object>();
                                    containerParameters.Add("InvoiceId", shipConteiner.StorageInvoice.InvoiceID.Value);
                                    // Both ids go into the dictionary under the names the
                                    // procedure receives, InvoiceId and ShipConteinerId.
                                    containerParameters.Add("ShipConteinerId", shipConteiner.ShippingContainerID.Value);

                                    // Invoice lines for this container are removed by procedure,
                                    // keyed on both invoice and container. Nested containers are
                                    // then removed with it.
                                    process.Add(ExecStoredProcedureProcess.Create("stor.sp_DeleteInvoiceItemForShipConteinerProcess", containerParameters));

                               
                                    // Nested containers are cleared from the loaded collection
                                    // after the procedure step has been added.
                                    shipConteiner.ShippingContainers.RemoveAll();
                                    break;
                                #endregion

                                #region STOR.ACT_OF_DESTRUCTION

                                case "STOR.ACT_OF_DESTRUCTION":
                                    _ActOfDestruction actOfDestruction = (_ActOfDestruction)bObj;
                                    actOfDestruction.FetchAttributes = new PathsCollection();
                                    actOfDestruction.FetchAttributes.Add(new Path(_ActOfDestruction.sipMarkMessage));
                                    // The parameterless Fetch loads the mark message link, and
                                    // GetAttribute below reads it back through the same path.
                                    actOfDestruction.Fetch();
                                    // An act linked to a mark message has already been sent and
                                    // cannot be deleted.
                                    if (actOfDestruction.GetAttribute(new Path(_ActOfDestruction.sipMarkMessage)) != null)
                                    {
                                        throw new ClientInformationException("Запрещено удалять акт отправленный в МДЛП!");
                                    }

                                    break;
                                #endregion

                                #region STOR.MARK_MESSAGE

                                case "STOR.MARK_MESSAGE":
                                    _MARK_MESSAGE mMessage = (_MARK_MESSAGE)bObj;
                                    mMessage.FetchAttributes = new PathsCollection();
                                    mMessage.FetchAttributes.Add(_MARK_MESSAGE.sicMarkMessages);
                                    mMessage.FetchAttributes.Add(new Path(_MARK_MESSAGE.sipSchema, MARK_SCHEMES.siaCode));
                                    mMessage.FetchAttributes.Add(new Path(_MARK_MESSAGE.siaObjId));
                                    mMessage.Fetch();

                                    foreach (_MARK_MESSAGE item in mMessage.MarkMessages)
                                    {
                                        // Child messages are detached rather than deleted, so they
                                        // survive the parent's removal.
                                        item.MarkMessage = null;
                                        process.Add(KernelUpdateProcess.Create(item));
                                        // The procedure below must not run until every child
                                        // message has been detached. This dependency keeps it
                                        // ordered after the kernel update of each child.
                                        process.SetDependencyOn("KERNEL_UPDATE", item);
                                    }

                                    // This is the same 912 schema test as on save, reading the
                                    // schema code loaded above, but the procedure is called with
                                    // @Delete = 1 and the same ObjId.
                                    if (mMessage.Schema.Code.Value == 912)
                                    {
                                        Hashtable StoredProcedureParams = new Hashtable();
                                        StoredProcedureParams["@Id"] = mMessage.ObjId.Value;
                                        StoredProcedureParams["@Delete"] = 1;
                                        process.Add(GEst.Processes.ExecStoredProcedureProcess.Create("stor."+"sp" +"_"+"Set"+"Disband"+"Document"+"To"+"SSCC", StoredProcedureParams));
                                    }
                                    break;
                                #endregion

                                #region STOR.PAYMENT
                                case "STOR.PAYMENT":
                                    PAYMENT pay = (PAYMENT)bObj;

                                    // The state is appended to the current fetch list before
                                    // Fetch(false). The check below reads it.
                                    pay.FetchAttributes.Add(PAYMENT.sichState);
                                    pay.Fetch(false);

                                    // Payments that are completed, or that failed during
                                    // processing, are kept. Only other states can be deleted.
                                    if (pay.State.Value == (int)PaymentStates.Completed ||
                                        pay.State.Value == (int)PaymentStates.ErrorDuringProcessing)
                                    {
                                        throw new ClientInformationException("Удаление квитанции об оплате запрещено!");
                                    }
                                    break;
                                #endregion
                            }
                            break;
                        // This branch runs before every KERNEL_UPDATE process. For shipping
                        // containers it only records whether the invoice lines need rebuilding,
                        // and the rebuild itself happens after completion.
                        case "KERNEL_UPDATE":
                            // The pattern "is var" always matches, so the null test is what
                            // actually filters out objects that are not shipping containers. Only
                            // edits to these fields mark the invoice lines for refresh after the
                            // update completes.
                            if ((bObj as SHIPPING_CONTAINER) is var shipCont && shipCont != null &&
                                (shipCont.Fields["BillOfGoods"].WasEdited ||
                                shipCont.Serial.WasEdited ||
                                shipCont.LotNumber.WasEdited ||
                                shipCont.Fields["SupplierContract"].WasEdited ||
                                shipCont.Fields["SupplierContractAbr"].WasEdited ||
                                shipCont.Comment.WasEdited ||
                                shipCont.ExpirationDate.WasEdited ||
                                shipCont.Price.WasEdited ||
                                shipCont.Vat_Value.WasEdited))
                            {
                                // This parameter is read back in the AfterCompletion branch of the
                                // same process. Setting it here, before the run, is what triggers
                                // the procedure once the container has been stored.
                                process.SetParameterValue("NeedUpdateII", true);
                            }
                            break;
                    }
                }
            }
            else if (stage == NotifyStage.AfterCompletion) {
                // After completion, only KERNEL_UPDATE of a shipping container is handled. Every
                // other process ends here without further work.
                BaseObject bObj = process.Object as BaseObject;
                if (bObj != null) {
                    switch (process.Name) {
                        case "KERNEL_UPDATE":
                            // _ShippingContainer is the alias for the same SHIPPING_CONTAINER type
                            // tested in the BeforeRun branch, so both stages look at the same kind
                            // of object.
                            _ShippingContainer sc = bObj as _ShippingContainer;
                            bool needUpdateII;
                            //Изменить позиции накладной
                            if (sc != null && process.TryGetParameterValue<bool>("NeedUpdateII",out needUpdateII) && needUpdateII)
                            {
                                // The owning invoice's state is loaded now, after the container
                                // update, and the Registered test below reads it.
                                sc.FetchAttributes = new PathsCollection();
                                sc.FetchAttributes.Add(new Path(_ShippingContainer.sipStorageInvoice, _StorageInvoice.sichState));
                                sc.Fetch(false);

                                // Lines are rebuilt from the container only while the invoice is
                                // Registered. For any other state, the container change is saved
                                // without touching the lines.
                                if (sc.StorageInvoice.State.Value== (int)StorageInvoiceState.Registered)
                                {
                                    Dictionary<string, object> dictParameters;
                                    dictParameters = new Dictionary<string, object>();
                                    // The procedure is keyed only on the container id, and it
                                    // reads everything else it needs from the stored data.
                                    dictParameters.Add("Id", sc.ShippingContainerID.Value);
                                    // This runs immediately, not through process.Add, because the
                                    // process has already completed and queued steps would no
                                    // longer execute.
                                    GEst.Processes.ExecStoredProcedureProcess.Run("stor.sp_UpdateInvoiceItemFormSSCCProcess", dictParameters);
                                }
                                
                            }
                            break;
                    }
                }
            }
        }
    }
}
