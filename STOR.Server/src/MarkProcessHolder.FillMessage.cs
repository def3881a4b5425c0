using System;
using VCLib.Common;
using GEst.Common;
using GEst.Expression;
using GEst.Threading;
using STOR.Entities;

namespace STOR.Server
{
    #region MarkProcessHolder
    partial class MarkProcessHolder : CachedDataHolder<Guid, WRITE_OFF_REGISTRATORS_DICTIONARY>
    {
        #region Key
        public static readonly ComponentKey Key = new ComponentKey("STOR", "MarkProcessHolder");
        #endregion Key

        #region Code
        #region Static
        /// <summary>
        /// This is a per-string lock registry. It is not used in this method.
        /// </summary>
        private static readonly Locker<string> PIX_Locker = new Locker<string>();
        #endregion Static

        /// <summary>
        /// Fills a message from its attached document and links it to a stock invoice. Work is done
        /// only for status 4 with a message body present and no linked object yet, so a message
        /// that already has ObjId is never re-parsed or re-linked.
        /// </summary>
        private void FillMessage(MARK_MESSAGE mm)
        {
            mm.FetchAttributes = new PathsCollection
            {
                MARK_MESSAGE.sipSchema,
                MARK_MESSAGE.siaMessage,
                MARK_MESSAGE.sichMarkStatus,
                MARK_MESSAGE.siaObjId
            };
            // Only schema, message body, status and ObjId are fetched here. The other fields read
            // below, such as MessageType and the storage ids, come from what the entity already
            // holds.
            mm.Fetch();
            //  Пробуем создавать документы 
            if (mm.MarkStatus.Value == 4 && !mm.Message.IsNull && mm.ObjId.IsNull)
            {

                // The result is matched against the expected document class per schema code. When
                // the cast fails, that case sets nothing, but the invoice search below still runs
                // with the same document.
                var newDoc = MARK_MESSAGE.CreateDocumentsFromMark(mm.Message.Value);
                var c = new Criteria();
                // Each schema code maps to one document class. Codes not listed here copy no
                // attributes, yet they still reach the storage defaults and the invoice lookup.
                switch (mm.Schema.Code.Value)
                {
                    #region MoveOrder
                    case 415:
                        var doc = newDoc as MarkServiceTypeAutoCreating.move_order;
                        if (doc != null)
                        {
                            // DateTime.Parse throws on a null or malformed doc_date, which ends
                            // the whole method before any invoice is linked. It also uses the
                            // server's current culture to read the date.
                            SetDopAttrMarkMessage(mm, doc.doc_num, DateTime.Parse(doc.doc_date), doc.subject_id, doc.source, doc.contract_type, doc.contract_num, doc.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion MoveOrder
                    #region ReceiveOrder
                    case 416:
                        var doc1 = newDoc as MarkServiceTypeAutoCreating.receive_order;
                        if (doc1 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc1.doc_num, DateTime.Parse(doc1.doc_date), doc1.subject_id, doc1.source, doc1.contract_type, doc1.contract_num, doc1.shipper_id, docSeries: null);
                        }
                        break;
                    #endregion ReceiveOrder
                    #region MovePlace
                    case 431:
                        var doc2 = newDoc as MarkServiceTypeAutoCreating.move_place;
                        if (doc2 != null)
                        {
                            // This document type has no payment source or contract, so those
                            // arguments are null and the existing PaymentType and ContractType on
                            // the message are kept.
                            SetDopAttrMarkMessage(mm, doc2.doc_num, DateTime.Parse(doc2.doc_date), doc2.subject_id, null, null, null, doc2.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion MovePlace
                    #region MoveUnregisteredOrder
                    case 441:
                        var doc3 = newDoc as MarkServiceTypeAutoCreating.move_unregistered_order;
                        if (doc3 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc3.doc_num, DateTime.Parse(doc3.doc_date), doc3.subject_id, null, doc3.contract_type, null, null, docSeries: null);
                        }
                        break;
                    #endregion MoveUnregisteredOrder
                    #region ReceiveUnregisteredOrder
                    case 442:
                        var doc4 = newDoc as MarkServiceTypeAutoCreating.receive_unregistered_order;
                        if (doc4 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc4.doc_num, DateTime.Parse(doc4.doc_date), doc4.subject_id, null, null, null, doc4.shipper_id, docSeries: null);
                        }
                        break;
                    #endregion ReceiveUnregisteredOrder
                    #region Recipe
                    case 521:
                        var doc5 = newDoc as MarkServiceTypeAutoCreating.recipe;
                        if (doc5 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc5.doc_num, DateTime.Parse(doc5.doc_date), doc5.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion Recipe
                    #region HealthCare
                    case 531:
                        var doc6 = newDoc as MarkServiceTypeAutoCreating.health_care;
                        if (doc6 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc6.doc_num, DateTime.Parse(doc6.doc_date), doc6.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion HealthCare
                    #region Withdrawal
                    case 552:
                        var doc7 = newDoc as MarkServiceTypeAutoCreating.withdrawal;
                        if (doc7 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc7.doc_num, DateTime.Parse(doc7.doc_date), doc7.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion Withdrawal
                    #region move_order_notification
                    case 601:
                        var doc8 = newDoc as MarkServiceTypeAutoCreating.move_order_notification;
                        if (doc8 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc8.doc_num, DateTime.Parse(doc8.doc_date), doc8.subject_id, doc8.source, doc8.contract_type, doc8.contract_num, doc8.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion move_order_notification
                    #region receive_order_notification
                    case 602:
                        var doc9 = newDoc as MarkServiceTypeAutoCreating.receive_order_notification;
                        if (doc9 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc9.doc_num, DateTime.Parse(doc9.doc_date), doc9.subject_id, doc9.source, doc9.contract_type, doc9.contract_num, doc9.shipper_id, docSeries: null);
                        }
                        break;
                    #endregion receive_order_notification
                    #region state_dispatch_notification
                    case 612:
                        var doc10 = newDoc as MarkServiceTypeAutoCreating.state_dispatch_notification;
                        if (doc10 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc10.doc_num, DateTime.Parse(doc10.doc_date), doc10.subject_id, null, null, null, doc10.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion state_dispatch_notification
                    #region SKZKMOutRecipert
                    case 10521:
                        var doc11 = newDoc as MarkServiceTypeAutoCreating.skzkm_recipe;
                        if (doc11 != null)
                        {
                            // Only the two recipe-style codes, 10521 and 10523, carry a document
                            // series. All other cases clear DocSeries by passing null.
                            SetDopAttrMarkMessage(mm, doc11.doc_num, DateTime.Parse(doc11.doc_date), doc11.subject_id, null, null, null, null, doc11.doc_series);
                        }
                        break;
                    #endregion SKZKMOutRecipert
                    #region SKZKMOuthealthcare
                    case 10531:
                        var doc12 = newDoc as MarkServiceTypeAutoCreating.skzkm_health_care;
                        if (doc12 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc12.doc_num, DateTime.Parse(doc12.doc_date), doc12.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion SKZKMOuthealthcare
                    #region SKZKMCodeError
                    case 10523:
                        var doc13 = newDoc as MarkServiceTypeAutoCreating.skzkm_code_error_recipe;
                        if (doc13 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc13.doc_num, DateTime.Parse(doc13.doc_date), doc13.subject_id, null, null, null, null, doc13.doc_series);
                        }
                        break;
                    #endregion SKZKMCodeError
                    #region SKZKMCodeErrorHealthcare
                    case 10532:
                        var doc14 = newDoc as MarkServiceTypeAutoCreating.skzkm_code_error_healthcare;
                        if (doc14 != null)
                        {
                            SetDopAttrMarkMessage(mm, doc14.doc_num, DateTime.Parse(doc14.doc_date), doc14.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                        #endregion SKZKMCodeErrorHealthcare
                }

                // This runs after the switch, so it fills only a sender left empty by the
                // document. For MessageType 0 this storage is taken as the sender, and for
                // MessageType 1 as the receiver.
                if (mm.SenderStorageId.IsNull && mm.MessageType.Value == 0)
                {
                    mm.SenderStorageId.Value = LocalConfiguration.Storage.MarkID.Value;
                }
                if (mm.ReceiverStorageId.IsNull && mm.MessageType.Value == 1)
                {
                    mm.ReceiverStorageId.Value = LocalConfiguration.Storage.MarkID.Value;
                }


                // Top = 2 is enough to tell exactly one match from several: the link is made only
                // when the query returns a single invoice, so two or more candidates, like none,
                // leave ObjId unset.
                var q = new QueryValue();
                q.Top = 2;
                q.EntityName = "STOR.STORAGE_INVOICE";
                q.Value = STOR.Entities.STORAGE_INVOICE.siaInvoiceID;
                // The document-specific filter is added to c here, after the switch. The schema
                // condition then restricts candidates to invoices whose mark schemes include this
                // message's schema.
                FillCriteriaForMM(c, newDoc);
                c.Add(new Criterion(STOR.Entities.STORAGE_INVOICE.sipMarkSchemes, new BaseObjectOperand(mm.Schema, null)));

                // Invoices already referenced by some MARK_MESSAGE through ObjId are excluded, so
                // one invoice is never linked to two messages. OwnerQueryLevel = 1 points the
                // inner path at the invoice row of the outer query.
                var NotExistsMessage = new CriterionExists();
                NotExistsMessage.Not = true;
                NotExistsMessage.EntityName = "STOR.MARK_MESSAGE";
                NotExistsMessage.Condition = new Criterion(new Path(MARK_MESSAGE.siaObjId), new Path(STOR.Entities.STORAGE_INVOICE.siaInvoiceID) { OwnerQueryLevel = 1 });
                c.Add(NotExistsMessage);

                q.Condition = c;
                var qvr = q.Run();
                // ObjId is set on the entity only. No save happens in this method, so the caller
                // has to persist the change.
                if (qvr.Count == 1)
                {
                    // Column 0 is the only selected value, siaInvoiceID, and it is cast straight
                    // to Guid.
                    mm.ObjId.Value = (Guid)qvr[0][0];
                }
            }
        }

        /// <summary>
        /// Copies document header fields onto the message. String fields are always assigned, so a
        /// null argument clears the stored value.
        /// </summary>
        private static void SetDopAttrMarkMessage(MARK_MESSAGE mm, string invoiceNumber, DateTime? invoiceDate,
            string senderStorage, int? paymentType, int? contractType, string contractNumber, string receiverStorage, string docSeries)
        {
            mm.InvoiceNumber.Value = invoiceNumber;
            // Nullable dates and ints are written only when present, so a null keeps whatever the
            // message held before.
            if (invoiceDate.HasValue)
            {
                mm.InvoiceDate.Value = invoiceDate.Value;
            }
            // Sender and receiver are overwritten here, including with null. That is why the
            // storage defaults in FillMessage must run after this call and not before it.
            mm.SenderStorageId.Value = senderStorage;
            if (paymentType.HasValue)
            {
                mm.PaymentType.Value = paymentType.Value;
            }
            if (contractType.HasValue)
            {
                mm.ContractType.Value = contractType.Value;
            }
            mm.ContractNumber.Value = contractNumber;
            mm.ReceiverStorageId.Value = receiverStorage;
            mm.DocSeries.Value = docSeries;
        }
        #endregion Code
    }
    #endregion MarkProcessHolder
}
