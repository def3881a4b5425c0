/*
 * Links a mark message to a storage invoice. FillMessage loads the message's schema, text, status
 * and object id. When the status is 4, the text is present and no object is linked yet, it parses
 * the text into a document object and copies that document's number, date, parties and contract
 * fields onto the message through SetDopAttrMarkMessage, choosing the document type by schema
 * code. It then fills in the local storage's mark id where a side is still empty and searches for
 * one STORAGE_INVOICE that matches the document and schema and has no MARK_MESSAGE pointing at it
 * yet; only a single hit is written into ObjId.
 */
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
        /// <summary>
        /// Public static identifier of this holder, built from the "STOR" group and the
        /// "MarkProcessHolder" name.
        /// </summary>
        public static readonly ComponentKey Key = new ComponentKey("STOR", "MarkProcessHolder");
        #endregion Key

        #region Code
        #region Static
        /// <summary>
        /// Static, so one locker instance is shared by every MarkProcessHolder in the process.
        /// </summary>
        private static readonly Locker<string> PIX_Locker = new Locker<string>();
        #endregion Static

        /// <summary>
        /// Works in place on mm: it reads fields from the store, then sets attribute values on the
        /// same object; nothing here saves it, so the caller owns persisting the changes.
        /// </summary>
        private void FillMessage(MARK_MESSAGE mm)
        {
            // Only these four paths are loaded, and they are exactly the ones the guard and the
            // switch below read first: status, message text, object id and schema.
            mm.FetchAttributes = new PathsCollection
            {
                MARK_MESSAGE.sipSchema,
                MARK_MESSAGE.siaMessage,
                MARK_MESSAGE.sichMarkStatus,
                MARK_MESSAGE.siaObjId
            };
            mm.Fetch();
            //  Пробуем создавать документы 
            if (mm.MarkStatus.Value == 4 && !mm.Message.IsNull && mm.ObjId.IsNull)
            {

                // Reached only for status 4 with message text and no linked object, so an already
                // linked message is never re-matched or overwritten.
                var newDoc = MARK_MESSAGE.CreateDocumentsFromMark(mm.Message.Value);
                // The criteria are built now but filled only after the switch, once the parsed
                // document is known.
                var c = new Criteria();
                // Each case casts the parsed document to the type expected for that schema code;
                // an unknown code, or a document of another type, sets no attributes but still
                // goes on to the invoice search.
                switch (mm.Schema.Code.Value)
                {
                    #region MoveOrder
                    case 415:
                        var moveOrder = newDoc as MarkServiceTypeAutoCreating.move_order;
                        if (moveOrder != null)
                        {
                            // Mapping example for a move order: subject_id becomes the sender
                            // storage, source the payment type, and receiver_id the receiver
                            // storage. DateTime.Parse throws if doc_date is null or not a readable
                            // date, and that exception leaves FillMessage.
                            SetDopAttrMarkMessage(mm, moveOrder.doc_num, DateTime.Parse(moveOrder.doc_date), moveOrder.subject_id, moveOrder.source, moveOrder.contract_type, moveOrder.contract_num, moveOrder.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion MoveOrder
                    #region ReceiveOrder
                    case 416:
                        var receiveOrder = newDoc as MarkServiceTypeAutoCreating.receive_order;
                        if (receiveOrder != null)
                        {
                            // For receive orders the argument order is the same as for move
                            // orders, but shipper_id fills the receiver-storage slot while
                            // subject_id still goes to the sender slot.
                            SetDopAttrMarkMessage(mm, receiveOrder.doc_num, DateTime.Parse(receiveOrder.doc_date), receiveOrder.subject_id, receiveOrder.source, receiveOrder.contract_type, receiveOrder.contract_num, receiveOrder.shipper_id, docSeries: null);
                        }
                        break;
                    #endregion ReceiveOrder
                    #region MovePlace
                    case 431:
                        var movePlace = newDoc as MarkServiceTypeAutoCreating.move_place;
                        if (movePlace != null)
                        {
                            // Passing null for payment and contract types leaves those fields
                            // unchanged, while the null contract number is written and clears it.
                            SetDopAttrMarkMessage(mm, movePlace.doc_num, DateTime.Parse(movePlace.doc_date), movePlace.subject_id, null, null, null, movePlace.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion MovePlace
                    #region MoveUnregisteredOrder
                    case 441:
                        var moveUnregisteredOrder = newDoc as MarkServiceTypeAutoCreating.move_unregistered_order;
                        if (moveUnregisteredOrder != null)
                        {
                            // Only the contract type is carried here, with no receiver, so
                            // ReceiverStorageId is set to null and may be filled from local
                            // configuration below.
                            SetDopAttrMarkMessage(mm, moveUnregisteredOrder.doc_num, DateTime.Parse(moveUnregisteredOrder.doc_date), moveUnregisteredOrder.subject_id, null, moveUnregisteredOrder.contract_type, null, null, docSeries: null);
                        }
                        break;
                    #endregion MoveUnregisteredOrder
                    #region ReceiveUnregisteredOrder
                    case 442:
                        var receiveUnregisteredOrder = newDoc as MarkServiceTypeAutoCreating.receive_unregistered_order;
                        if (receiveUnregisteredOrder != null)
                        {
                            SetDopAttrMarkMessage(mm, receiveUnregisteredOrder.doc_num, DateTime.Parse(receiveUnregisteredOrder.doc_date), receiveUnregisteredOrder.subject_id, null, null, null, receiveUnregisteredOrder.shipper_id, docSeries: null);
                        }
                        break;
                    #endregion ReceiveUnregisteredOrder
                    #region Recipe
                    case 521:
                        var recipe = newDoc as MarkServiceTypeAutoCreating.recipe;
                        if (recipe != null)
                        {
                            // Recipe-like documents supply only number, date and subject, so the
                            // receiver storage, contract number and series are cleared.
                            SetDopAttrMarkMessage(mm, recipe.doc_num, DateTime.Parse(recipe.doc_date), recipe.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion Recipe
                    #region HealthCare
                    case 531:
                        var healthCare = newDoc as MarkServiceTypeAutoCreating.health_care;
                        if (healthCare != null)
                        {
                            SetDopAttrMarkMessage(mm, healthCare.doc_num, DateTime.Parse(healthCare.doc_date), healthCare.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion HealthCare
                    #region Withdrawal
                    case 552:
                        var withdrawal = newDoc as MarkServiceTypeAutoCreating.withdrawal;
                        if (withdrawal != null)
                        {
                            SetDopAttrMarkMessage(mm, withdrawal.doc_num, DateTime.Parse(withdrawal.doc_date), withdrawal.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion Withdrawal
                    #region move_order_notification
                    case 601:
                        var moveOrderNotification = newDoc as MarkServiceTypeAutoCreating.move_order_notification;
                        if (moveOrderNotification != null)
                        {
                            SetDopAttrMarkMessage(mm, moveOrderNotification.doc_num, DateTime.Parse(moveOrderNotification.doc_date), moveOrderNotification.subject_id, moveOrderNotification.source, moveOrderNotification.contract_type, moveOrderNotification.contract_num, moveOrderNotification.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion move_order_notification
                    #region receive_order_notification
                    case 602:
                        var receiveOrderNotification = newDoc as MarkServiceTypeAutoCreating.receive_order_notification;
                        if (receiveOrderNotification != null)
                        {
                            SetDopAttrMarkMessage(mm, receiveOrderNotification.doc_num, DateTime.Parse(receiveOrderNotification.doc_date), receiveOrderNotification.subject_id, receiveOrderNotification.source, receiveOrderNotification.contract_type, receiveOrderNotification.contract_num, receiveOrderNotification.shipper_id, docSeries: null);
                        }
                        break;
                    #endregion receive_order_notification
                    #region state_dispatch_notification
                    case 612:
                        var stateDispatchNotification = newDoc as MarkServiceTypeAutoCreating.state_dispatch_notification;
                        if (stateDispatchNotification != null)
                        {
                            SetDopAttrMarkMessage(mm, stateDispatchNotification.doc_num, DateTime.Parse(stateDispatchNotification.doc_date), stateDispatchNotification.subject_id, null, null, null, stateDispatchNotification.receiver_id, docSeries: null);
                        }
                        break;
                    #endregion state_dispatch_notification
                    #region SKZKMOutRecipert
                    case 10521:
                        var skzkmRecipe = newDoc as MarkServiceTypeAutoCreating.skzkm_recipe;
                        if (skzkmRecipe != null)
                        {
                            // Only the two recipe SKZKM schemas, 10521 and 10523, pass a document
                            // series; all other cases write null into DocSeries.
                            SetDopAttrMarkMessage(mm, skzkmRecipe.doc_num, DateTime.Parse(skzkmRecipe.doc_date), skzkmRecipe.subject_id, null, null, null, null, skzkmRecipe.doc_series);
                        }
                        break;
                    #endregion SKZKMOutRecipert
                    #region SKZKMOuthealthcare
                    case 10531:
                        var skzkmHealthCare = newDoc as MarkServiceTypeAutoCreating.skzkm_health_care;
                        if (skzkmHealthCare != null)
                        {
                            SetDopAttrMarkMessage(mm, skzkmHealthCare.doc_num, DateTime.Parse(skzkmHealthCare.doc_date), skzkmHealthCare.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                    #endregion SKZKMOuthealthcare
                    #region SKZKMCodeError
                    case 10523:
                        var skzkmCodeErrorRecipe = newDoc as MarkServiceTypeAutoCreating.skzkm_code_error_recipe;
                        if (skzkmCodeErrorRecipe != null)
                        {
                            SetDopAttrMarkMessage(mm, skzkmCodeErrorRecipe.doc_num, DateTime.Parse(skzkmCodeErrorRecipe.doc_date), skzkmCodeErrorRecipe.subject_id, null, null, null, null, skzkmCodeErrorRecipe.doc_series);
                        }
                        break;
                    #endregion SKZKMCodeError
                    #region SKZKMCodeErrorHealthcare
                    case 10532:
                        var skzkmCodeErrorHealthcare = newDoc as MarkServiceTypeAutoCreating.skzkm_code_error_healthcare;
                        if (skzkmCodeErrorHealthcare != null)
                        {
                            SetDopAttrMarkMessage(mm, skzkmCodeErrorHealthcare.doc_num, DateTime.Parse(skzkmCodeErrorHealthcare.doc_date), skzkmCodeErrorHealthcare.subject_id, null, null, null, null, docSeries: null);
                        }
                        break;
                        #endregion SKZKMCodeErrorHealthcare
                }

                // SetDopAttrMarkMessage has just overwritten both storage ids, possibly with null.
                // For message type 0 a missing sender is taken to be the local storage; for type 1
                // a missing receiver is filled the same way.
                if (mm.SenderStorageId.IsNull && mm.MessageType.Value == 0)
                {
                    mm.SenderStorageId.Value = LocalConfiguration.Storage.MarkID.Value;
                }
                if (mm.ReceiverStorageId.IsNull && mm.MessageType.Value == 1)
                {
                    mm.ReceiverStorageId.Value = LocalConfiguration.Storage.MarkID.Value;
                }


                var q = new QueryValue();
                // Two rows are requested so that a unique match can be told apart from an
                // ambiguous one: 1 row links the invoice, while 0 or 2 rows leave ObjId empty.
                q.Top = 2;
                q.EntityName = "STOR.STORAGE_INVOICE";
                q.Value = STOR.Entities.STORAGE_INVOICE.siaInvoiceID;
                // FillCriteriaForMM adds the conditions derived from the parsed document to c.
                FillCriteriaForMM(c, newDoc);
                // The invoice must also be registered for the same mark schema as the message.
                c.Add(new Criterion(STOR.Entities.STORAGE_INVOICE.sipMarkSchemes, new BaseObjectOperand(mm.Schema, null)));

                // Negated EXISTS keeps out invoices that some MARK_MESSAGE already references, so
                // one invoice is linked to at most one message through this search.
                var NotExistsMessage = new CriterionExists();
                NotExistsMessage.Not = true;
                NotExistsMessage.EntityName = "STOR.MARK_MESSAGE";
                // OwnerQueryLevel = 1 makes the invoice id refer to the outer STORAGE_INVOICE row,
                // so the subquery is correlated with each candidate invoice.
                NotExistsMessage.Condition = new Criterion(new Path(MARK_MESSAGE.siaObjId), new Path(STOR.Entities.STORAGE_INVOICE.siaInvoiceID) { OwnerQueryLevel = 1 });
                c.Add(NotExistsMessage);

                q.Condition = c;
                var qvr = q.Run();
                if (qvr.Count == 1)
                {
                    // The single selected column is the invoice id, so the first cell of the only
                    // row is cast straight to Guid.
                    mm.ObjId.Value = (Guid)qvr[0][0];
                }
            }
        }

        /// <summary>
        /// Copies parsed document fields onto the message. Reference-typed fields are always
        /// assigned, so a null argument clears them. Date, payment type and contract type are
        /// written only when they have a value, so a null there keeps whatever the message already
        /// held.
        /// </summary>
        private static void SetDopAttrMarkMessage(MARK_MESSAGE mm, string invoiceNumber, DateTime? invoiceDate,
            string senderStorage, int? paymentType, int? contractType, string contractNumber, string receiverStorage, string docSeries)
        {
            mm.InvoiceNumber.Value = invoiceNumber;
            // Every caller in FillMessage passes a parsed DateTime, so this branch always runs in
            // practice.
            if (invoiceDate.HasValue)
            {
                mm.InvoiceDate.Value = invoiceDate.Value;
            }
            // The sender storage is always overwritten, even with null; FillMessage relies on this
            // when it later tests SenderStorageId.IsNull.
            mm.SenderStorageId.Value = senderStorage;
            // The name senderStorage/paymentType pairing follows the callers: the document's
            // source value is what arrives here as paymentType.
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
