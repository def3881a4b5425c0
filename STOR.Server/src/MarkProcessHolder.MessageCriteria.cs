/*
 * Turns an incoming document object into search conditions on storage invoice records by appending
 * them to the caller's Criteria. FillCriteriaForMM checks the runtime type of obj against a fixed
 * chain of document types, fills c from the first match and returns. An object of none of these
 * types, or null, leaves c unchanged. Most branches compare the document's date, number and
 * subject_id with the invoice's own date, number and storage mark ID. Notification branches use
 * the shipment date and number and key the storage on receiver_id. Where a party can sit in more
 * than one role, the branch adds one OR group of alternatives.
 */
using GEst.Common;
using GEst.Expression;
using STOR.Entities;
using STOR.MarkServiceTypeAutoCreating;
using System;
using VCLib.Common;

namespace STOR.Server
{
	internal partial class MarkProcessHolder : CachedDataHolder<Guid, WRITE_OFF_REGISTRATORS_DICTIONARY>
	{
		/// <summary>
		/// Works on c in place and returns nothing. Every date string goes through DateTime.Parse
		/// with the current culture: a null doc_date throws ArgumentNullException and unparsable
		/// text throws FormatException. The same text can also give different dates under different
		/// server culture settings.
		/// </summary>
		private void FillCriteriaForMM(Criteria c, object obj)
		{
			// This is resolved on every call, before the type checks, but only the four skzkm
			// branches use it.
			StorageProcessHolder storageProcessHolder = _storageProcessHolder.Get<StorageProcessHolder>();
			// The branches are tested in order and each one returns, so only the first matching
			// type adds anything to c.
			if (obj is move_order)
			{
				move_order r = (move_order)obj;
				// For move_order, the invoice must match on its own date and number, on its
				// supplier contract's number and type, and on its storage, whose mark ID must
				// equal subject_id.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(r.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(r.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.siaNumber), new ConstOperand(r.contract_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.sichContractType), new ConstOperand(r.contract_type)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(r.subject_id)));
				// The consumer is read through a StepAs to INVOICE_WRITE_OFF_BETWEEN_STORAGE, and
				// receiver_id must equal that consumer storage's mark ID.
				c.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"),
					Entities.INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(r.receiver_id)));
				return;
			}
			if (obj is receive_order)
			{
				receive_order receive_order = (receive_order)obj;
				// The fixed fields mirror move_order. shipper_id is not compared directly; it is
				// compared through the OR group built next.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(receive_order.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(receive_order.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.siaNumber), new ConstOperand(receive_order.contract_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.sichContractType), new ConstOperand(receive_order.contract_type)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(receive_order.subject_id)));
				// shipper_id is compared with a goods supplier mark ID in one alternative and with
				// a storage mark ID in the other. c receives a single group that holds both.
				Criteria criteria = new Criteria(ConditionType.OR);
				Criteria criteria2 = new Criteria();
				// First alternative: the add invoice's write-off link is compared with a
				// BaseObjectOperand for INVOICE_WRITE_OFF_BETWEEN_STORAGE, and shipper_id is
				// compared with the supplier contract's goods supplier.
				criteria2.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.STORAGE_INVOICE_ADD"),
					Entities.STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage
				}), new BaseObjectOperand("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE")));
				criteria2.Add(new Criterion(new Path(new ILexem[]
				{
					Entities.STORAGE_INVOICE.sipSupplierContract,
					Entities.SUPPLIER_CONTRACT.sipGoodsSupplier,
					Entities.GOODS_SUPPLIER.siaMarkID
				}), new ConstOperand(receive_order.shipper_id)));
				criteria.Add(criteria2);
				Criteria criteria3 = new Criteria();
				// Second alternative: the same link criterion, differing only by the trailing true
				// argument, is paired with shipper_id on the storage of the linked write-off
				// invoice.
				criteria3.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.STORAGE_INVOICE_ADD"),
					Entities.STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage
				}), new BaseObjectOperand("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"), true));
				criteria3.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.STORAGE_INVOICE_ADD"),
					Entities.STORAGE_INVOICE_ADD.sipInvoiceWriteOffBetweenStorage,
					Entities.STORAGE_INVOICE.sipStorage,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(receive_order.shipper_id)));
				criteria.Add(criteria3);
				c.Add(criteria);
				return;
			}
			if (obj is move_place)
			{
				move_place move_place = (move_place)obj;
				// Example: with subject_id A and receiver_id B, criteria5 matches an invoice dated
				// doc_date at storage A whose consumer is B. criteria6 matches an invoice at
				// storage B, sent by A, whose shipment date is doc_date. The document is therefore
				// found from either storage's side.
				Criteria criteria4 = new Criteria(ConditionType.OR);
				Criteria criteria5 = new Criteria();
				criteria5.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(move_place.doc_date))));
				criteria5.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(move_place.doc_num)));
				criteria5.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(move_place.subject_id)));
				criteria5.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"),
					Entities.INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(move_place.receiver_id)));
				// This group uses the shipment date and shipment document number instead of
				// siaDate and siaNumber, and it swaps the roles of subject_id and receiver_id
				// compared with criteria5.
				Criteria criteria6 = new Criteria();
				criteria6.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaShipmentDate), new ConstOperand(DateTime.Parse(move_place.doc_date))));
				criteria6.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaShipmentDocumentNumber), new ConstOperand(move_place.doc_num)));
				criteria6.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(move_place.receiver_id)));
				criteria6.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.STORAGE_INVOICE_ADD"),
					Entities.STORAGE_INVOICE_ADD.sipSender,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(move_place.subject_id)));
				// c receives both groups through criteria4, which is built with the OR
				// condition type.
				criteria4.Add(criteria6);
				criteria4.Add(criteria5);
				c.Add(criteria4);
				return;
			}
			if (obj is move_unregistered_order)
			{
				move_unregistered_order move_unregistered_order = (move_unregistered_order)obj;
				// This branch has the same shape as move_order but drops the contract number and
				// the consumer check; only the supplier contract's type is compared.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(move_unregistered_order.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(move_unregistered_order.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.sichContractType), new ConstOperand(move_unregistered_order.contract_type)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(move_unregistered_order.subject_id)));
				return;
			}
			if (obj is receive_unregistered_order)
			{
				receive_unregistered_order receive_unregistered_order = (receive_unregistered_order)obj;
				// There are no contract criteria here. shipper_id is matched against the sender
				// storage of the add invoice, reached through a StepAs to STORAGE_INVOICE_ADD.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(receive_unregistered_order.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(receive_unregistered_order.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(receive_unregistered_order.subject_id)));
				c.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.STORAGE_INVOICE_ADD"),
					Entities.STORAGE_INVOICE_ADD.sipSender,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(receive_unregistered_order.shipper_id)));
				return;
			}
			if (obj is recipe)
			{
				recipe recipe = (recipe)obj;
				// recipe, health_care and withdrawal share one pattern: the date, the number, and
				// the invoice storage's mark ID equal to subject_id.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(recipe.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(recipe.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(recipe.subject_id)));
				return;
			}
			if (obj is health_care)
			{
				health_care health_care = (health_care)obj;
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(health_care.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(health_care.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(health_care.subject_id)));
				return;
			}
			if (obj is withdrawal)
			{
				withdrawal withdrawal = (withdrawal)obj;
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(withdrawal.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(withdrawal.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(withdrawal.subject_id)));
				return;
			}
			if (obj is move_order_notification)
			{
				move_order_notification move_order_notification = (move_order_notification)obj;
				// The invoice is keyed on the shipment date and shipment document number, and its
				// storage must belong to receiver_id rather than subject_id.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaShipmentDate), new ConstOperand(DateTime.Parse(move_order_notification.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaShipmentDocumentNumber), new ConstOperand(move_order_notification.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.siaNumber), new ConstOperand(move_order_notification.contract_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.sichContractType), new ConstOperand(move_order_notification.contract_type)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(move_order_notification.receiver_id)));
				// subject_id is accepted either as the sender storage or as the supplier
				// contract's goods supplier, so both checks go into one OR group that is added to
				// c as a single condition.
				Criteria criteria7 = new Criteria(ConditionType.OR);
				criteria7.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.STORAGE_INVOICE_ADD"),
					Entities.STORAGE_INVOICE_ADD.sipSender,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(move_order_notification.subject_id)));
				criteria7.Add(new Criterion(new Path(new ILexem[]
				{
					Entities.STORAGE_INVOICE.sipSupplierContract,
					Entities.SUPPLIER_CONTRACT.sipGoodsSupplier,
					Entities.GOODS_SUPPLIER.siaMarkID
				}), new ConstOperand(move_order_notification.subject_id)));
				c.Add(criteria7);
				return;
			}
			if (obj is receive_order_notification)
			{
				receive_order_notification receive_order_notification = (receive_order_notification)obj;
				// The date and number come from the add invoice linked through
				// silStorageInvoiceAdd on the write-off entity, not from this invoice's own
				// siaDate and siaNumber.
				c.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"),
					Entities.INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd,
					Entities.STORAGE_INVOICE.siaDate
				}), new ConstOperand(DateTime.Parse(receive_order_notification.doc_date))));
				c.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"),
					Entities.INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd,
					Entities.STORAGE_INVOICE.siaNumber
				}), new ConstOperand(receive_order_notification.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.siaNumber), new ConstOperand(receive_order_notification.contract_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipSupplierContract, Entities.SUPPLIER_CONTRACT.sichContractType), new ConstOperand(receive_order_notification.contract_type)));
				// shipper_id must match the storage of that linked add invoice, while subject_id
				// on the next condition matches this invoice's own storage.
				c.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE"),
					Entities.INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd,
					Entities.STORAGE_INVOICE.sipStorage,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(receive_order_notification.shipper_id)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(receive_order_notification.subject_id)));
				return;
			}
			if (obj is state_dispatch_notification)
			{
				state_dispatch_notification state_dispatch_notification = (state_dispatch_notification)obj;
				// Same as move_order_notification, but without the contract number and contract
				// type criteria.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaShipmentDate), new ConstOperand(DateTime.Parse(state_dispatch_notification.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaShipmentDocumentNumber), new ConstOperand(state_dispatch_notification.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(state_dispatch_notification.receiver_id)));
				Criteria criteria8 = new Criteria(ConditionType.OR);
				criteria8.Add(new Criterion(new Path(new ILexem[]
				{
					new StepAs("STOR.STORAGE_INVOICE_ADD"),
					Entities.STORAGE_INVOICE_ADD.sipSender,
					Entities.STORAGE.siaMarkID
				}), new ConstOperand(state_dispatch_notification.subject_id)));
				criteria8.Add(new Criterion(new Path(new ILexem[]
				{
					Entities.STORAGE_INVOICE.sipSupplierContract,
					Entities.SUPPLIER_CONTRACT.sipGoodsSupplier,
					Entities.GOODS_SUPPLIER.siaMarkID
				}), new ConstOperand(state_dispatch_notification.subject_id)));
				c.Add(criteria8);
				return;
			}
			if (obj is skzkm_recipe)
			{
				skzkm_recipe skzkm_recipe = (skzkm_recipe)obj;
				// The extra filter is built for LocalConfiguration.CurrentUser and the whole
				// document. For this type, only the storage condition is added besides it, with no
				// date or number.
				c.Add(storageProcessHolder.GetDopMarkFilterForDoc(LocalConfiguration.CurrentUser, obj));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(skzkm_recipe.subject_id)));
				return;
			}
			if (obj is skzkm_health_care)
			{
				skzkm_health_care skzkm_health_care = (skzkm_health_care)obj;
				c.Add(storageProcessHolder.GetDopMarkFilterForDoc(LocalConfiguration.CurrentUser, obj));
				// Unlike the skzkm recipe branches, this branch also compares date and number.
				// DateTime.Parse runs after the extra filter is already in c, so a parse failure
				// leaves that filter added.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(skzkm_health_care.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(skzkm_health_care.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(skzkm_health_care.subject_id)));
				return;
			}
			if (obj is skzkm_code_error_recipe)
			{
				skzkm_code_error_recipe skzkm_code_error_recipe = (skzkm_code_error_recipe)obj;
				// These are the same two conditions as for skzkm_recipe.
				c.Add(storageProcessHolder.GetDopMarkFilterForDoc(LocalConfiguration.CurrentUser, obj));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(skzkm_code_error_recipe.subject_id)));
				return;
			}
			if (obj is skzkm_code_error_healthcare)
			{
				skzkm_code_error_healthcare skzkm_code_error_healthcare = (skzkm_code_error_healthcare)obj;
				c.Add(storageProcessHolder.GetDopMarkFilterForDoc(LocalConfiguration.CurrentUser, obj));
				// Same as skzkm_health_care; a date parse failure here also leaves the extra
				// filter already added to c.
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaDate), new ConstOperand(DateTime.Parse(skzkm_code_error_healthcare.doc_date))));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.siaNumber), new ConstOperand(skzkm_code_error_healthcare.doc_num)));
				c.Add(new Criterion(new Path(Entities.STORAGE_INVOICE.sipStorage, Entities.STORAGE.siaMarkID), new ConstOperand(skzkm_code_error_healthcare.subject_id)));
			}
		}
	}
}
