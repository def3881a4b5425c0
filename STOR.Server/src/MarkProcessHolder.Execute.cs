/*
 * Handles mark-related server processes. Execute dispatches by process name, and its
 * "GetUnpackSSCCMarkMessage" branch runs a stored procedure inside the current server transaction
 * and returns the resulting MARK_MESSAGE. The inventory part queries stock remains or existing
 * inventory elements, splits their serial numbers into batches of at most 500, and posts each
 * batch to the public registry endpoints through Request. It then writes the answers back to the
 * elements and moves the document through its numeric statuses. FillInvFromSSCC walks an SSCC
 * hierarchy recursively, creating invoice items and nested containers and queuing their inserts on
 * a shared blank process. Auth, Token, Request and RequestWebDav wrap the shared restClient, and
 * Request holds a PIX_Locker key per client and path for the whole call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using PHARM.Entities;
using RestSharp;
using STOR.Entities;
using STOR.MarkServiceType;
using STOR.MarkServiceTypeAutoCreating;
using GEst.Common;
using GEst.Common.UI;
using GEst.Db;
using GEst.Expression;
using GEst.LogFile;
using GEst.Parsing;
using GEst.Processes;
using GEst.Processes.HighLevel;
using GEst.Processes.LowLevel;
using GEst.Server;
using GEst.Server.Processing;
using GEst.Threading;
using VCLib.Diagnostics;
using VCLib.Exceptions;
using VCLib.Extensions.BaseObject;
using VCLib.Common;
using VCLib.Processes;
using VCLib.Tools;
using GEst.Reporting;
using VCLib.Security.Authorization;
using VCLib.Entities;
using System.Xml.Serialization;

namespace STOR.Server
{
	internal partial class MarkProcessHolder : CachedDataHolder<Guid, WRITE_OFF_REGISTRATORS_DICTIONARY>
	{
        /// <summary>
        /// Запуск процесса
        /// </summary>
        /// <param name="process"> входной параметр</param>
        /// <param name="processOutput">выходной параметр</param>
        public override void Execute(Process process, ProcessOutput processOutput)
		{
            // Only the "GetUnpackSSCCMarkMessage" name is handled here; any other process name
            // leaves processOutput untouched.
            switch (process.Name)
            {
              
                case "GetUnpackSSCCMarkMessage":
                    {
                        // The process object must be a SHIPPING_CONTAINER, or the cast throws
                        // InvalidCastException; its ShippingContainerID value becomes the
                        // procedure's Id parameter.
                        SHIPPING_CONTAINER ship = (SHIPPING_CONTAINER)process.Object;

                        CancellationToken cancellationToken;
                        // The command joins the transaction and connection already open for this
                        // server call, so the procedure's work commits or rolls back with the rest
                        // of the process; the cancellation token is handed to the logged
                        // execution.
                        IDbTransaction transaction = ServerProcessor.GetTransaction(out cancellationToken);
                        using (IDbCommand sqlCommand = Parser.Current.GetCommand())
                        {
                            sqlCommand.Transaction = transaction;
                            sqlCommand.Connection = transaction.Connection;
                            sqlCommand.CommandText = "stor.sp_GetUnpackMarkMessageForSSCC";
                            sqlCommand.CommandType = CommandType.StoredProcedure;
                            sqlCommand.CommandTimeout = Configuration.LongCommandTimeout;
                            sqlCommand.Parameters.Add(Parser.Current.CreateParameter("Id", ship.ShippingContainerID.Value));
                            // MarkMessageID is declared as an output Guid; its initial null is
                            // replaced by whatever the procedure assigns.
                            IDbDataParameter parameter = Parser.Current.CreateParameter("MarkMessageID", null);
                            parameter.DbType = DbType.Guid;
                            parameter.Direction = ParameterDirection.Output;
                            sqlCommand.Parameters.Add(parameter);
                            try
                            {
                                // Any database failure, including a timeout at
                                // Configuration.LongCommandTimeout, is rethrown as a
                                // ClientInformationException with the full exception text, an
                                // error icon and the original exception as inner exception.
                                SqlLogFile.ExecuteAndLog(sqlCommand, SqlCommandType.Select, cancellationToken);
                            }
                            catch (Exception ex)
                            {
                                throw new ClientInformationException(ex.ToString(), "Ошибка выполнения операции", MessageBoxIcon.Error, ex);
                            }

                            // A stored procedure output with no value comes back as DBNull rather
                            // than null, so this test checks for both before taking a message.
                            if (parameter != null && parameter.Value != null && parameter.Value != DBNull.Value)
                            {
                                // When the procedure assigns no Guid, no "MARK_MESSAGE" entry is
                                // added to the output at all.
                                processOutput["MARK_MESSAGE"] = MARK_MESSAGE.GetInstance(parameter.Value);
                            }
                        }
                        break;
                    }
            }
		}

        #region МДЛП. Обработка документов ИНВ
        /// <summary>
        /// Starts or resumes registry lookup for an inventory document, choosing what to query and
        /// which endpoint to use from its status. Status 0 builds elements from stock remains, and
        /// 2 re-queries elements whose status is still null. Statuses 3 and 5 re-query elements
        /// with status 1 against the archive. Statuses 1 and 4 are rejected as in progress, and 6
        /// as already done.
        /// </summary>
        void FillMdlpInventoryDocumentProcess(Process process, string token)
        {
            MDLP_INVENTORY_DOCUMENT document = (MDLP_INVENTORY_DOCUMENT)process.Object;
            // The fetch list is rebuilt so Status is loaded; Condition is added only when the
            // status already on the object before Fetch is 0. The storage's accounting-system
            // ClientId is always fetched because it becomes the clientId of every request.
            document.FetchAttributes = new PathsCollection();
            document.FetchAttributes.Add(new Path(MDLP_INVENTORY_DOCUMENT.sichStatus));
            if (document.Status.Value==0)
            {
                document.FetchAttributes.Add(new Path(MDLP_INVENTORY_DOCUMENT.siaCondition));
            }
            
            document.FetchAttributes.Add(new Path(MDLP_INVENTORY_DOCUMENT.sipStorage, STORAGE.sipAccountingSystem, ACCOUNTING_SYSTEM.siaClientId));
            document.Fetch();
            bool archive = false;
            // dict stays null when a status branch throws or when the status matches no case, e.g.
            // 7, in which case the method returns without doing anything.
            Dictionary<SgtinsFilter, Dictionary<string, MDLP_INVENTORY_ELEMENTS>> dict = null;
            switch (document.Status.Value)
            {
                 case 0:
                    {
                        archive = false;
                        // Remains are selected by the storage criteria from
                        // MDLP_INVENTORY_DOCUMENT.GetCriteria, narrowed by LexemValue when it is
                        // set; only the serial number and amount are returned.
                        Query query = new Query { EntityName = "STOR.REMAINS" };
                        Criteria cr = MDLP_INVENTORY_DOCUMENT.GetCriteria(document.Storage);
                        if (document.LexemValue != null)
                        {
                            cr.Add(document.LexemValue);
                        }
                       
                        query.Condition = cr;
                        query.ReturnAttributes = new PathsCollection();
                        query.ReturnAttributes.Add(new Path(REMAINS.siaGTINSerialNumber));
                        query.ReturnAttributes.Add(new Path(REMAINS.siaAmount));
                        QueryResult qr = query.Run();
                        if (qr.Count > 0)
                        {                        
                            // All new elements are created in one Apartment and queued as inserts
                            // on a single blank process together with the document update to
                            // status 1, so everything is written in one Run.
                            Process blank = BlankProcess.Create();
                            Apartment ap = new Apartment();
                            
                            dict = new Dictionary<SgtinsFilter, Dictionary<string, MDLP_INVENTORY_ELEMENTS>>();
                            int count = qr.Count;
                            // ln is the length of the current filter array: the smaller of 500 and
                            // the rows still left. count drops by one per row, so when the 501st
                            // row arrives count equals the remaining rows including that one. For
                            // 1200 rows, the arrays are 500, 500 and 200 long, and dict gets three
                            // entries.
                            int ln = count > 500 ? 500 : count;
                            SgtinsFilter filter = new SgtinsFilter();
                            filter.sgtins = new string[ln];
                            int i = 0;
                            Dictionary<string, MDLP_INVENTORY_ELEMENTS> lSgtins = new Dictionary<string, MDLP_INVENTORY_ELEMENTS>();
                            dict.Add(filter, lSgtins);
                            foreach (REMAINS rem in qr)
                            {
                                MDLP_INVENTORY_ELEMENTS element = MDLP_INVENTORY_ELEMENTS.GetInstance(true, ap);
                                element.MdlpInventoryDocument = document.GetTheSame(ap);
                                // The element references its remains row with only Amount
                                // attached, which FillMdlpInventoryElements later compares with
                                // zero.
                                element.Remains = rem.GetTheSame(new PathsCollection(REMAINS.siaAmount));
                               
                                
                                blank.Add(KernelInsertProcess.Create(element));

                                // i is the next slot in the current array. At 500, the else branch
                                // opens a new filter and dictionary, stores the row at slot 0 and
                                // sets i to 1, so each batch holds exactly its array length. A
                                // serial number repeated within one batch makes Dictionary.Add
                                // throw ArgumentException.
                                if (i < 500)
                                {

                                    filter.sgtins[i] = rem.GTINSerialNumber.Value;
                                    lSgtins.Add(rem.GTINSerialNumber.Value, element);
                                    i++;
                                }
                                else
                                {
                                    i = 0;
                                    lSgtins = new Dictionary<string, MDLP_INVENTORY_ELEMENTS>();
                                    lSgtins.Add(rem.GTINSerialNumber.Value, element);
                                    filter = new SgtinsFilter();
                                    ln = count > 500 ? 500 : count;
                                    filter.sgtins = new string[ln];
                                    filter.sgtins[i] = rem.GTINSerialNumber.Value;
                                    dict.Add(filter, lSgtins);
                                    i++;
                                }
                                count--;
                            }
                            document.Status.Value = 1;
                            blank.Add(KernelUpdateProcess.Create(document));
                            blank.Run();
                           
                        }
                        else
                        {
                            // When no remains match, processing ends with a warning and the
                            // document status is left unchanged.
                            throw new ClientInformationException("Отсутствут данные для поиска в реестре КИЗ!","Ошибка выполнения операции",MessageBoxIcon.Warning);
                        }
                    }
                    break;
                case 1:
                case 4:
                    {
                        throw new ClientInformationException("Документ обрабатывается!", "Ошибка выполнения операции", MessageBoxIcon.Warning);
                    }
                 case 2:
                case 3:
                 case 5:
                    {
                        // Cases 2, 3 and 5 re-query elements already attached to this document
                        // instead of creating new ones.
                        Criteria criteria = new Criteria();
                        criteria.Add(new Criterion(MDLP_INVENTORY_ELEMENTS.sipMdlpInventoryDocument, new BaseObjectOperand(document)));
                        // Status 2 resends elements whose status is still null against the current
                        // registry; these are rows that got neither an entry nor a failed entry
                        // earlier. Statuses 3 and 5 resend elements with status 1 against the
                        // archive. The document is saved as 1 or 4 before the query, so a second
                        // call for it hits the case 1/4 branch while this one runs.
                        if (document.Status.Value == 2)
                        {
                            criteria.Add(new Criterion(MDLP_INVENTORY_ELEMENTS.sichStatus, new ConstOperand((ConstOperand)null)));
                            archive = false;
                            document.Status.Value = 1;
                        }
                        else
                        {
                            criteria.Add(new Criterion(MDLP_INVENTORY_ELEMENTS.sichStatus, new ConstOperand(1)));
                            archive = true;
                            document.Status.Value = 4;
                        }
                        KernelUpdateProcess.Create(document).Run();
                        Query query = new Query();
                        query.EntityName = "STOR.MDLP_INVENTORY_ELEMENTS";
                        query.Condition = criteria;
                        query.ReturnAttributes = new PathsCollection();
                        query.ReturnAttributes.Add(new Path(MDLP_INVENTORY_ELEMENTS.sipRemains, REMAINS.siaGTINSerialNumber));
                        query.ReturnAttributes.Add(new Path(MDLP_INVENTORY_ELEMENTS.sipRemains, REMAINS.siaAmount));
                        QueryResult qr = query.Run();

                        // Same 500-per-batch split as in case 0, keyed by the serial number
                        // reached through each element's Remains. If the query returns nothing,
                        // dict still holds one filter with an empty array, so one request with an
                        // empty list is sent.
                        dict = new Dictionary<SgtinsFilter, Dictionary<string, MDLP_INVENTORY_ELEMENTS>>();
                        int count = qr.Count;
                        int ln = count > 500 ? 500 : count;
                        SgtinsFilter filter = new SgtinsFilter();
                        filter.sgtins = new string[ln];
                        int i = 0;
                        Dictionary<string, MDLP_INVENTORY_ELEMENTS> lSgtins = new Dictionary<string, MDLP_INVENTORY_ELEMENTS>();
                        dict.Add(filter, lSgtins);
                        foreach (MDLP_INVENTORY_ELEMENTS element in qr)
                        {
                            
                            if (i < 500)
                            {

                                filter.sgtins[i] = element.Remains.GTINSerialNumber.Value;
                                lSgtins.Add(element.Remains.GTINSerialNumber.Value, element);
                                i++;
                            }
                            else
                            {
                                i = 0;
                                lSgtins = new Dictionary<string, MDLP_INVENTORY_ELEMENTS>();
                                lSgtins.Add(element.Remains.GTINSerialNumber.Value, element);
                                filter = new SgtinsFilter();
                                ln = count > 500 ? 500 : count;
                                filter.sgtins = new string[ln];
                                filter.sgtins[i] = element.Remains.GTINSerialNumber.Value;
                                dict.Add(filter, lSgtins);
                                i++;
                            }
                            count--;
                        }
                    }

                    break;
                case 6:
                    {
                        throw new ClientInformationException("Документ уже обработан!", "Ошибка выполнения операции", MessageBoxIcon.Warning);
                    }
               
            }
            if (dict != null)
            {
                // The ClientId is converted to a string here; it goes into every Request lock key
                // and is passed with each call.
                FillMdlpInventoryElements(token, dict, process, document.Storage.AccountingSystem.ClientId.Value.ToString(), archive, document);
            }

        }
        /// <summary>
        /// Sends each batch to the registry and stores the answers on the elements: found entries
        /// get status 0 plus owner, sold part, mapped registry status, product name and formatted
        /// JSON, and failed entries get status 1. On a regular pass, failures are collected and
        /// resent once through a recursive archive pass. On any exception, the document is set to 5
        /// after an archive pass or 2 after a regular one, and the exception is thrown again.
        /// </summary>
        void FillMdlpInventoryElements(string token, Dictionary<SgtinsFilter, Dictionary<string, MDLP_INVENTORY_ELEMENTS>> dict, Process process, string clientId, bool archive, MDLP_INVENTORY_DOCUMENT invDoc)
        {
            try
            {
                Dictionary<string, MDLP_INVENTORY_ELEMENTS> lErr = null;
                if (!archive)
                {
                    lErr = new Dictionary<string, MDLP_INVENTORY_ELEMENTS>();
                }
                foreach (KeyValuePair<SgtinsFilter, Dictionary<string, MDLP_INVENTORY_ELEMENTS>> pair in dict)
                {
                    // Each batch gets its own blank process, so updates from batches already run
                    // stay saved when a later batch fails.
                    Process blank = BlankProcess.Create();

                    RequestPublikInfoSGTINByFilter mes = new RequestPublikInfoSGTINByFilter();
                    mes.filter = pair.Key;
                    Dictionary<string, MDLP_INVENTORY_ELEMENTS> lSgtins = pair.Value;
                    RestResponse response;
                    // The archive endpoint is called with a 10000 ms delay and the current
                    // registry with 5000 ms; the delay is passed to PIX_Locker.Set after the call.
                    if (archive)
                    {
                        response = Request(process, mes, "/reestr/sgtin/public/archive/sgtins-by-list", Method.Post, token, 10000, clientId);
                    }
                    else
                    {
                        response = Request(process, mes, "/reestr/sgtin/public/sgtins-by-list", Method.Post, token, 5000, clientId);
                    }

                    // Entries and failed entries are matched to this batch's dictionary by serial
                    // number; serial numbers not in the batch are ignored.
                    ResponsePublicRegistryKIZ sgtinResponse = JsonConvert.DeserializeObject<ResponsePublicRegistryKIZ>(response.Content);
                    MDLP_INVENTORY_ELEMENTS element;
                    foreach (PublicSgtin item in sgtinResponse.entries)
                    {
                        if (lSgtins.TryGetValue(item.sgtin, out element))
                        {
                            element.Status.Value = 0;
                            element.Owner.Value = item.branch_id;
                            element.TotalWithdrawalPart.Value = item.total_sold_part;
                            element.MdlpStatus.Value = MDLP_INVENTORY_ELEMENTS.Get_MdlpStatus(item.status);
                            element.ProductName.Value = item.prod_name;
                            element.Json.Value = MARK_MESSAGE.GetFormategJson(JsonConvert.SerializeObject(item));
                            // A remains row with amount 0 whose registry total_sold_part is the
                            // string "1" is flagged CheckedKIZ and saved in the same batch as its
                            // element.
                            if (element.Remains.Amount.Value == 0 && item.total_sold_part == "1")
                            {
                                element.Remains.CheckedKIZ.Value = true;
                                blank.Add(KernelUpdateProcess.Create(element.Remains));
                            }
                            blank.Add(KernelUpdateProcess.Create(element));
                        }
                    }
                    foreach (string item in sgtinResponse.failed_entries)
                    {
                        if (lSgtins.TryGetValue(item, out element))
                        {
                            
                            element.Status.Value = 1;
                            // failed_entries holds plain strings, so only the serial number itself
                            // is serialized into Json.
                            element.Json.Value = JsonConvert.SerializeObject(item);
                            blank.Add(KernelUpdateProcess.Create(element));
                            // lErr is null on archive passes, so failures there are only marked
                            // with status 1 and never retried.
                            if (lErr!=null)
                            {                           
                                lErr.Add(item, element);
                            }
                        }
                    }
                    
                    blank.Run();
                }
                // Failed serial numbers are rebatched 500 at a time with the same sizing as above
                // and sent through one recursive call with archive set to true. The document is
                // saved as 4 first. That call creates no lErr, so the recursion goes only one
                // level deep.
                if (lErr!=null && lErr.Count>0)
                {
                    invDoc.Status.Value = 4;
                    KernelUpdateProcess.Create(invDoc).Run();
                    // archive is set before the recursive call so that, if it throws, this level's
                    // catch also stores 5 rather than 2.
                    archive = true;
                    dict = new Dictionary<SgtinsFilter, Dictionary<string, MDLP_INVENTORY_ELEMENTS>>();
                    int count = lErr.Count;
                    int ln = count > 500 ? 500 : count;
                    SgtinsFilter filter = new SgtinsFilter();
                    filter.sgtins = new string[ln];
                    int i = 0;
                    Dictionary<string, MDLP_INVENTORY_ELEMENTS> lSgtins = new Dictionary<string, MDLP_INVENTORY_ELEMENTS>();
                    dict.Add(filter, lSgtins);
                    foreach (KeyValuePair<string, MDLP_INVENTORY_ELEMENTS> item in lErr)
                    {
                        if (i < 500)
                        {
                            filter.sgtins[i] = item.Key;
                            lSgtins.Add(item.Key, item.Value);
                            i++;
                        }
                        else
                        {
                            i = 0;
                            lSgtins = new Dictionary<string, MDLP_INVENTORY_ELEMENTS>();
                            lSgtins.Add(item.Key, item.Value);
                            filter = new SgtinsFilter();
                            ln = count > 500 ? 500 : count;
                            filter.sgtins = new string[ln];
                            filter.sgtins[i] = item.Key;
                            dict.Add(filter, lSgtins);
                            i++;
                        }
                        count--;
                    }
                    FillMdlpInventoryElements(token, dict, process, clientId, archive, invDoc);
                    
                }
                // Also reached after the recursive call returns, so status 6 is saved by both the
                // inner and the outer level.
                invDoc.Status.Value = 6;
                    KernelUpdateProcess.Create(invDoc).Run();
            }
            catch (Exception exception)
            {
                // The failure status depends on the pass that was running: 5 for archive and 2 for
                // regular, the values that cases 5 and 2 above pick up again.
                invDoc.Status.Value = archive ? 5 : 2;
                KernelUpdateProcess.Create(invDoc).Run();
                throw exception;
            }
        }
        #endregion МДЛП. Обработка документов ИНВ                       
        
        /// <summary>
        /// Recursively copies one node of an SSCC hierarchy into the invoice of container sc.
        /// lSgtins and lSSCC are shared across the whole walk and map serial numbers and SSCC codes
        /// to known items and containers, so each code is added at most once. All inserts and
        /// updates are only queued on blank and are written when the caller runs it.
        /// </summary>
        void FillInvFromSSCC(hierarchy_sscc_child child, SHIPPING_CONTAINER sc, Process process, Dictionary<string, INVOICE_ITEM> lSgtins, 
            Dictionary<string, SHIPPING_CONTAINER> lSSCC, Process blank)
        {
            if (child.sgtin_info!=null)
            {
                for (int i = 0; i < child.sgtin_info.Length; i++)
                {
                    hierarchy_sgtin_info sgtin = child.sgtin_info[i];
                    
                    INVOICE_ITEM item = null;
                    // An unknown serial number gets a new invoice item with amount 1, checked by
                    // mark but not by scanner. It is numbered one above the items already in
                    // lSgtins, e.g. 4 when three are known.
                    if (!lSgtins.TryGetValue(sgtin.sgtin, out item))
                    {
                        item = (INVOICE_ITEM)sc.StorageInvoice.InvoiceItems.AddNewChild();
                        item.MarkCheck.Value = true;
                        item.ScanerCheck.Value = false;
                        item.Amount.Value = 1;
                        item.StorageInvoiceAdd = (STORAGE_INVOICE_ADD)sc.StorageInvoice;
                        item.OrdinalNumber.Value = lSgtins.Count + 1;
                        DateTime date;
                        // A registry expiration date is taken only when it parses; otherwise the
                        // field stays null and the container's date is copied further down.
                        if (!String.IsNullOrEmpty(sgtin.expiration_date) && DateTime.TryParse(sgtin.expiration_date, out date))
                        {
                            item.ExpirationDate.Value = date;
                        }
                        item.Series.Value = sgtin.series_number;
                        item.GTINSerialNumber.Value = sgtin.sgtin;
                        item.SSCC = sc;

                        // The following blocks fill only fields that are still empty, using the
                        // container's values. Contract, comment, lot, expiration date and bill of
                        // goods follow this rule, while the container's price, when present,
                        // always overrides.
                        if (item.SupplierContract == null && sc.SupplierContract != null)
                        {
                            item.SupplierContract = sc.SupplierContract;
                            item.SupplierContractAbr = sc.SupplierContract.SupplierContractAbr;
                        }
                        if (item.SupplierContractAbr == null && sc.SupplierContractAbr != null)
                        {
                            item.SupplierContractAbr = sc.SupplierContractAbr;
                        }
                        if (item.Comment.IsNull)
                        {
                            item.Comment.Value = sc.Comment.Value;
                        }
                        if (item.LotNumber.IsNull && !sc.LotNumber.IsNull)
                        {
                            item.LotNumber.Value = sc.LotNumber.Value;
                        }
                        if (item.ExpirationDate.IsNull && !sc.ExpirationDate.IsNull)
                        {
                            item.ExpirationDate.Value = sc.ExpirationDate.Value;
                        }
                        if (item.BillOfGoods == null && sc.BillOfGoods != null)
                        {
                            item.BillOfGoods = sc.BillOfGoods;
                            if (item.PackageType == null)
                            {
                                // The package type is read from the bill of goods' "cUnitPrice"
                                // attribute taken as PRODUCT_FORM.
                                PRODUCT_FORM product = item.BillOfGoods.GetAttribute(new StepString("cUnitPrice")) as PRODUCT_FORM;
                                item.PackageType = product.PackageType;
                            }
                        }
                        if (!sc.Price.IsNull)
                        {
                            item.Price.Value = sc.Price.Value;
                        }
                        if (!sc.Vat_Value.IsNull && !sc.Price.IsNull)
                        {
                            // GetVat works from the container's VAT value and price; a result of
                            // -1 leaves the item's VAT as it was.
                            int vat = INVOICE_ITEM.GetVat(sc.Vat_Value.Value, sc.Price.Value);
                            if(vat!=-1)
                            {
                                item.VAT.Value = vat;
                            }
                        }   
                            
                        // RecalculateItem runs after price and VAT are set. The item is then
                        // registered in lSgtins before its insert is queued, so later nodes find
                        // it.
                        item.RecalculateItem();
                        lSgtins.Add(sgtin.sgtin, item);
                        blank.Add(KernelInsertProcess.Create(item));
                    }
                    else
                    {
                        // For a serial number already present, an item loaded from the database
                        // (not new) is re-marked and moved to this container. One created earlier
                        // in this walk means the same SGTIN appears twice in the hierarchy, which
                        // aborts with a warning.
                        if (!item.IsNew)
                        {
                            item.MarkCheck.Value = true;
                            item.SSCC = sc;
                            blank.Add(KernelUpdateProcess.Create(item));
                        }
                        else
                        {
                            throw new ClientInformationException("В SSCC - " + sc.SSCC.Value + " обнаружено дублирование SGTIN - " + sgtin.sgtin + "!", "Ошибка выполнения операции", MessageBoxIcon.Warning);
                        }
                    }
                }
            }
            if (child.sscc_info!=null)
            {
                foreach (hierarchy_sscc_info ssccInfo in child.sscc_info)
                {
                    // Nested SSCC codes already in lSSCC are skipped together with their whole
                    // subtree.
                    if (!lSSCC.ContainsKey((ssccInfo.sscc)))
                    {
                        // The new container inherits contract, VAT, price, serial, expiration date
                        // and bill of goods from its parent and is flagged Disbanded.
                        // OrdinalNumber is read after AddNewChild, so it equals the new count,
                        // e.g. 3 when two containers existed.
                        SHIPPING_CONTAINER newSc = (SHIPPING_CONTAINER)sc.StorageInvoice.ShippingContainers.AddNewChild();
                        if (String.IsNullOrEmpty(ssccInfo.sscc))
                        {
                            throw new ClientInformationException("В SSCC - " + sc.SSCC.Value + " обнаружено вложенное SSCC без указания кода SSCC!", "Ошибка выполнения операции", MessageBoxIcon.Warning);
                        }
                        newSc.SSCC.Value = ssccInfo.sscc;
                        newSc.SSCC_Parent = sc;
                        newSc.SupplierContract = sc.SupplierContract;
                        newSc.SupplierContractAbr = sc.SupplierContractAbr;
                        newSc.Vat_Value.Value = sc.Vat_Value.Value;
                        newSc.Price.Value = sc.Price.Value;
                        newSc.Serial.Value = sc.Serial.Value;
                        newSc.ExpirationDate.Value = sc.ExpirationDate.Value;
                        newSc.BillOfGoods = sc.BillOfGoods;
                        newSc.OrdinalNumber.Value = sc.StorageInvoice.ShippingContainers.Count;
                        newSc.Disbanded.Value = true;
                        lSSCC.Add(ssccInfo.sscc, newSc);
                        blank.Add(KernelInsertProcess.Create(newSc));

                        // Each child node is processed with the new container as sc, so items
                        // inside it point to newSc.
                        foreach (hierarchy_sscc_child ssccChild in ssccInfo.childs)
                        {
                            FillInvFromSSCC(ssccChild, newSc, process, lSgtins, lSSCC, blank);
                        }
                    }
                }
            }
        }
        #region Mark Utilits

        /// <summary>
        /// Posts a SIGNED_CODE auth request without a token and returns the response's code as a
        /// string. client_id must be a Guid string, or the Guid constructor throws FormatException;
        /// the call is locked on the "/auth" path with a 1000 ms delay.
        /// </summary>
        string Auth(Process process, string user_id, string client_id, string client_secret)
        {
            RequestAuth req = new RequestAuth();
            req.auth_type = "SIGNED_CODE";
            req.user_id = user_id;
            req.client_id = new Guid(client_id);
            req.client_secret= client_secret;
            object json = req;
            RestResponse response = Request(process, json, "/auth", Method.Post, null,1000, client_id);
            ResponseAuth resp = JsonConvert.DeserializeObject<ResponseAuth>(response.Content);
            return resp.code.ToString();

        }

        /// <summary>
        /// Exchanges a code in Guid form, such as the one Auth returns, plus a signature for a
        /// token at "/token" without an Authorization header. The returned token string is what
        /// Request sends as "token {0}".
        /// </summary>
        string Token(Process process, string code, string signature, string clientId)
        {
            RequestToken req = new RequestToken();
            req.code = new Guid(code);
            req.signature = signature;
            object json = req;
            RestResponse response = Request(process, json, "/token", Method.Post, null, 1000, clientId);
            ResponseToken resp = JsonConvert.DeserializeObject<ResponseToken>(response.Content);
            return resp.token.ToString();
        }

        /// <summary>
        /// Every call takes a PIX_Locker key built from clientId plus lockName, or from the url
        /// when no lockName is given; e.g. clientId "A" and "/token" give "A/token". Because of the
        /// finally block, Set is always called with the returned code and delay, even when Execute
        /// or CheckError throws.
        /// </summary>
        RestResponse Request(Process process, object json, string url, Method method, string token, int delay, string clientId, string lockName=null)
        {
            if (restClient == null)
            {
                throw new Exception("MarkProcessHolder - Не удалось создать подключение к сервису(См. лог сервера)!");
            }
            string key = String.Format("{0}{1}", clientId, lockName??url);
            String code = PIX_Locker.Wait(key);
            try
            {
                RestRequest request = new RestRequest(url, method);
                request.AddHeader("Cache-Control", "no-cache");
                // GET requests carry no JSON Content-Type header. The Authorization header is
                // added only for a non-empty token, which lets Auth and Token call with null.
                if (method != Method.Get)
                {
                    request.AddHeader("Content-Type", "application/json");
                }
                request.AddHeader("charset", "UTF-8");
                if (!String.IsNullOrEmpty(token))
                {
                    request.AddHeader("Authorization", String.Format("token {0}", token));
                }
                if (json != null)
                {
                    request.AddJsonBody(json);
                }
               
                // The response goes through CheckError before it is returned, so callers
                // deserialize Content only after that check has passed.
                RestResponse response = restClient.Execute(request);
                CheckError(response, process, url);

                return response;
            }
            finally
            {
                PIX_Locker.Set(code, TimeSpan.FromMilliseconds(delay));
            }
        }

        /// <summary>
        /// Sends an XML body by PUT with a token header. Unlike Request, it takes no PIX_Locker key
        /// and no delay, and it adds the Authorization header whatever the token holds.
        /// </summary>
        RestResponse RequestWebDav(Process process, string xml, string url, string token)
        {
            if (restClient == null)
            {
                throw new Exception("MarkProcessHolder - Не удалось создать подключение к сервису(См. лог сервера)!");
            }
            RestRequest request = new RestRequest(url, Method.Put);
            request.AddHeader("Cache-Control", "no-cache");
            request.AddHeader("Content-Type", "application/xml");
            request.AddHeader("charset", "UTF-8");
            request.AddHeader("Authorization", String.Format("token {0}", token));
            request.AddXmlBody(xml);
            RestResponse response = restClient.Execute(request);
            CheckError(response, process, url);
            return response;
        }
        #endregion Mark Utilits
    }
}
