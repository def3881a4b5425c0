/*
 * Posts a storage invoice, or cancels its posting, by turning every invoice item into a signed
 * quantity change on a remains (stock) record. The net changes are then recalculated through
 * stored procedures inside one process run. For each item, the write-off package type and quantity
 * are taken from the remains or the bill of goods and checked against the item's total. Items of
 * incoming invoices create, reuse or release remains; other items debit or credit existing
 * remains. The abstract FirstChanges hook runs before each item, and LastChanges runs after all
 * items and before the invoice is saved.
 */
using System;
using System.Collections.Generic;
using VCLib.Common;
using PHARM.Entities;
using GEst.Common.UI;

using STOR.Entities;

namespace STOR.Server
{
	///<summary>
	/// Базовый класс для обработчиков транзакций сервера STOR.
	///</summary>
	public abstract partial class StorageProcessHolder : GEst.Common.CachedDataHolder<string, Object>
	{
		///<summary> Выполнить операции в случае последнего изменения приходной инвойса. </summary>
		///<param name="invoice"> Приходный инвойс. </param>
		///<param name="process"> Родительская транзакция. </param>
		///<param name="cancel"> Создавать ли операцию отмены. </param>
		///<param name="resultProcess"> Транзакция, содержащая изменения приходной инвойса. </param>
		protected abstract void LastChanges(STORAGE_INVOICE invoice, Process process, Boolean cancel, Process resultProcess);

		///<summary> Выполнить операции в случае начала обработки элемента приходной инвойса. </summary>
		///<param name="invoice"> Приходный инвойс. </param>
		///<param name="process"> Родительская транзакция. </param>
		///<param name="cancel"> Создавать ли операцию отмены. </param>
		///<param name="ii"> Элемент инвойса. </param>
		protected abstract void FirstChanges(STORAGE_INVOICE invoice, Process process, Boolean cancel, INVOICE_ITEM ii);

		///<summary>
		/// Рассчитать инвойс.
		///</summary>
		///<param name="invoice"> Приходный инвойс. </param>
		///<param name="process"> Родительская транзакция. </param>
		///<param name="cancel"> Создавать ли операцию отмены. </param>
		private void CalculationInvoice(STORAGE_INVOICE invoice, Process process, Boolean cancel)
		{
			// The apartment context wraps the whole calculation, so every object fetched through
			// the apartment below stays inside this scope.
			using (new GEst.Common.ApartmentContext(true))
			{
				GEst.Common.Apartment apartment = new GEst.Common.Apartment();
				Process selfProcess = new Process(StorageProcessName);
				// Inserts, updates and stored-procedure calls are queued on this transaction
				// process of selfProcess rather than on selfProcess itself.
				Process transactionProcess = selfProcess.GetTransactionProcess(true);
				// Posting stamps the invoice with state 1, the current time and the current user;
				// cancelling resets the state to 0 and clears the holding date and user.
				if (!cancel)
				{
					invoice.State.Value = 1;// Проведенный докумен
					invoice.HoldingDate.Value = LocalConfiguration.GetDateTime();
					invoice.HoldingUser = LocalConfiguration.CurrentUser;
				}
				else
				{
					invoice.State.Value = 0;
					invoice.HoldingDate.IsNull = true;
					invoice.HoldingUser = null;
				}
				// Maps a composite attribute key to a remains created during this call, so
				// incoming items with identical attributes share one new remains instead of each
				// creating their own.
				Dictionary<String, REMAINS> remainsKey = new Dictionary<string, REMAINS>();
				// Net signed quantity per remains ID, summed over all items. For example, two
				// incoming items of 5 and 3 with the same key give +8 on one new remains.
				Dictionary<Guid, Decimal> remainsChanges = new Dictionary<Guid, decimal>();

				foreach (INVOICE_ITEM ii in invoice.InvoiceItems)
				{
					// The subclass hook runs before any checks on the item, so it sees the item as
					// it was before this pass.
					FirstChanges(invoice, process, cancel, ii);
					// Stays 1 unless a write-off package form is found. When none is found, the
					// packageType check below throws anyway.
					Decimal amountCorr = Decimal.One;
					PACKAGE_TYPE packageType = null;
					REMAINS remains = null;
					// Cancelling works from the remains the item was posted to; posting works from
					// the remains prepared for it.
					if (cancel)
					{
						remains = ii.Remains;
					}
					else
					{
						remains = ii.PrepareRemains;
					}
					if (remains != null)
					{
						// The "cWriteOff" attribute supplies the write-off package form, and the
						// item amount is converted from the item's package type into that form.
						REMAINS_LINK_PACKAGE_TYPE remPkg = remains.GetAttribute(new GEst.Expression.StepString("cWriteOff")) as REMAINS_LINK_PACKAGE_TYPE;
						if (remPkg != null)
						{
							packageType = remPkg.PackageType;
							amountCorr = INVOICE_ITEM.GetRemainsAmount(remains, ii.Amount.Value, ii.PackageType, remPkg.PackageType);
						}
					}
					else
					{
						// With no remains, the write-off form and the converted amount come from
						// the bill of goods instead.
						PRODUCT_FORM prodPkg = ii.BillOfGoods.GetAttribute(new GEst.Expression.StepString("cWriteOff")) as PRODUCT_FORM;
						if (prodPkg != null)
						{
							packageType = prodPkg.PackageType;
							amountCorr = INVOICE_ITEM.GetBgAmount(ii.BillOfGoods, ii.Amount.Value, ii.PackageType, prodPkg.PackageType);
						}
					}
					if (packageType == null)
					{
						throw new VCLib.Exceptions.ClientInformationException("Обратитесь к администратору! Для препарата " + ii.BillOfGoods.DisplayName + " не указана форма выпуска на пациента.", "Ошибка выполнения операции", MessageBoxIcon.Error, null, null);
					}
					// The converted amount must equal the item's total application count exactly,
					// otherwise the whole calculation is aborted.
					if (ii.TotalApplicationCount.Value != amountCorr)
					{
						throw new VCLib.Exceptions.ClientInformationException("Обратитесь к администратору! Для препарата " + ii.BillOfGoods.DisplayName + " не совпадает итоговое количество препарата.", "Ошибка выполнения операции", MessageBoxIcon.Error, null, null);
					}
					// The contract expiry check applies only when posting an incoming invoice that
					// has no linked between-storage write-off, and only when the contract end date
					// is set and earlier than the invoice date.
					if (!cancel && !ii.SupplierContract.EndDate.IsNull && ii.SupplierContract.EndDate.Value < invoice.Date.Value && invoice is STORAGE_INVOICE_ADD && ((STORAGE_INVOICE_ADD)invoice).InvoiceWriteOffBetweenStorage == null)
						throw new VCLib.Exceptions.ClientInformationException(String.Format("Срок действия гос. контракта истек! ГК от {0} № {1} дата окончания {2}", ii.SupplierContract.Date.ToShortDateString(), ii.SupplierContract.Number.Value, ii.SupplierContract.EndDate.ToShortDateString()), "Ошибка выполнения операции", MessageBoxIcon.Error, null, null);
					// An existing remains must already be kept in the same write-off package form
					// used for the amount.
					if (remains != null && !GEst.Common.BaseObject.Equals(remains.PackageType, packageType))
					{
						throw new VCLib.Exceptions.ClientInformationException("Обратитесь к администратору! У препарата " + ii.BillOfGoods.DisplayName + " не правильно указана форма выпуска на пациента.", "Ошибка выполнения операции", MessageBoxIcon.Error, null, null);
					}
					// The item's own invoice decides the branch: incoming items create or release
					// remains, all others move quantity on existing remains.
					STORAGE_INVOICE_ADD ia = ii.StorageInvoice as STORAGE_INVOICE_ADD;
					if (ia != null)
					{
						// Cancelling an incoming item subtracts the quantity it had added; an item
						// without posted remains aborts the whole calculation.
						if (cancel)
						{
							if (ii.Remains != null)
							{
								if (remainsChanges.ContainsKey(ii.Remains.RemainsID.Value)) remainsChanges[ii.Remains.RemainsID.Value] -= amountCorr;
								else remainsChanges.Add(ii.Remains.RemainsID.Value, -amountCorr);
							}
							else throw new VCLib.Exceptions.ClientInformationException("Не найден остаток по препарату " + ii.BillOfGoods.DisplayName, "Ошибка выполнения операции", MessageBoxIcon.Error, null, null);
							ii.Remains = null;
							// PrepareRemains is cleared only when there is no between-storage
							// write-off, the same condition under which posting sets it.
							if (ia.InvoiceWriteOffBetweenStorage == null)
							{
								ii.PrepareRemains = null;
							}
						}
						else
						{
							// The key concatenates the values without separators, so it groups
							// items whose attributes produce the same text.
							String idDynamicRemains = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", ii.Series.Value,
								ii.LotNumber.Value, ii.Price.Value, ii.BillOfGoods.BillOfGoodsID.Value, ii.ExpirationDate.Value,
								ii.Comment.Value, ii.SupplierContract.SupplierContractID.Value, ii.SupplierContractAbr.Abr.Value);
							bool useMarkProduct = true;
							// The GTIN serial is left out of the key and of the new remains only
							// when a marked item moves from a marked storage into an unmarked
							// storage that combines marked products. In every other case it is
							// appended to the key; an empty value adds nothing.
							if (!String.IsNullOrEmpty(ii.GTINSerialNumber.Value) &&
								!ia.Storage.Mark.Value && ia.Storage.CombineMarkProduct.Value &&
								ia.InvoiceWriteOffBetweenStorage != null &&
								ia.InvoiceWriteOffBetweenStorage.Storage.Mark.Value)
							{
								useMarkProduct = false;
							}
							else
							{
								idDynamicRemains += ii.GTINSerialNumber.Value;
							}
							// Either receives the remains already created for this key during this
							// call, or stays null until a new one is built.
							REMAINS remainsNew = null;
							//если нету остатков с одинаковыми ключами, то создается объект остатков,  который будет использоваться к текущему инвойсу или существующие остатки
							if (!remainsKey.TryGetValue(idDynamicRemains, out remainsNew))
							{
								remainsNew = (REMAINS)apartment.GetInstance("STOR.REMAINS", true);
								remainsNew.Storage = (STORAGE)apartment.GetInstance("STOR.STORAGE", invoice.Storage.StorageID.Value);
								remainsNew.LotNumber.Value = ii.LotNumber.Value;
								remainsNew.Series.Value = ii.Series.Value;
								remainsNew.Price.Value = ii.Price.Value;
								remainsNew.BillOfGoods = (BILL_OF_GOODS)apartment.GetInstance("PHARM.BILL_OF_GOODS", ii.BillOfGoods.BillOfGoodsID.Value);
								remainsNew.ExpirationDate.Value = ii.ExpirationDate.Value;
								remainsNew.Comment.Value = ii.Comment.Value;
								remainsNew.ConversionId.Value = ii.ConversionId.Value;
								remainsNew.GTINSerialNumber.Value = useMarkProduct ? ii.GTINSerialNumber.Value : string.Empty;
								remainsNew.PackageType = (PACKAGE_TYPE)apartment.GetInstance("PHARM.PACKAGE_TYPE", packageType.PackageTypeID.Value);
								remainsNew.VAT.Value = ii.VAT.Value;
								// The new remains starts at zero; its quantity is applied later by
								// stor.sp_CalcRemains through remainsChanges.
								remainsNew.Amount.Value = 0;
								if (!ii.ProducerPrice.IsNull)
								{
									remainsNew.ProducerPrice.Value = ii.ProducerPrice.Value;
								}
								remainsNew.SupplierContract = (SUPPLIER_CONTRACT)apartment.GetInstance("STOR.SUPPLIER_CONTRACT", ii.SupplierContract.SupplierContractID.Value);
								remainsNew.SupplierContractAbr = (SUPPLIER_CONTRACT_ABR)apartment.GetInstance("STOR.SUPPLIER_CONTRACT_ABR", ii.SupplierContractAbr.Abr.Value);
								remainsNew.StorageInvoiceAdd = (STORAGE_INVOICE_ADD)apartment.GetInstance("STOR.STORAGE_INVOICE_ADD", ia.InvoiceID.Value);
								// The insert for the remains is queued before the inserts for its
								// package links.
								transactionProcess.Add(GEst.Processes.LowLevel.KernelInsertProcess.Create(remainsNew));
								PACKAGE_TYPE unitPricePackageType = null;
								// Package links are copied from the prepared remains when there is
								// one, otherwise from the bill of goods' product forms. If several
								// are flagged, the last link flagged UnitPrice becomes the
								// unit-price form.
								if (ii.PrepareRemains != null)
								{
									foreach (REMAINS_LINK_PACKAGE_TYPE item in ii.PrepareRemains.RemainsLinkPackageTypes)
									{
										REMAINS_LINK_PACKAGE_TYPE fPt = (REMAINS_LINK_PACKAGE_TYPE)remainsNew.RemainsLinkPackageTypes.AddNewChild();

										fPt.PackageType = (PACKAGE_TYPE)apartment.GetInstance("PHARM.PACKAGE_TYPE", item.PackageType.PackageTypeID.Value);
										fPt.Amount.Value = item.Amount.Value;
										fPt.OrdinalNumber.Value = item.OrdinalNumber.Value;
										fPt.UnitPrice.Value = item.UnitPrice.Value;
										fPt.WriteOff.Value = item.WriteOff.Value;
										transactionProcess.Add(GEst.Processes.LowLevel.KernelInsertProcess.Create(fPt));
										if (item.UnitPrice.Value) unitPricePackageType = item.PackageType;
									}
								}
								else
								{
									foreach (PRODUCT_FORM item in ii.BillOfGoods.ProductForms)
									{
										REMAINS_LINK_PACKAGE_TYPE fPt = (REMAINS_LINK_PACKAGE_TYPE)remainsNew.RemainsLinkPackageTypes.AddNewChild();

										fPt.PackageType = (PACKAGE_TYPE)apartment.GetInstance("PHARM.PACKAGE_TYPE", item.PackageType.PackageTypeID.Value);
										fPt.Amount.Value = item.Amount.Value;
										fPt.OrdinalNumber.Value = item.OrdinalNumber.Value;
										fPt.UnitPrice.Value = item.UnitPrice.Value;
										fPt.WriteOff.Value = item.WriteOff.Value;
										transactionProcess.Add(GEst.Processes.LowLevel.KernelInsertProcess.Create(fPt));
										if (item.UnitPrice.Value) unitPricePackageType = item.PackageType;
									}
								}
								// QuantityInPackage is the PackageCoefficient between the remains'
								// own package type and the unit-price type; it is left unset when
								// no link is flagged.
								if (unitPricePackageType != null)
								{
									remainsNew.QuantityInPackage.Value = (Decimal)remainsNew.GetAttribute(
										new GEst.Expression.StepString("PackageCoefficient",
											new GEst.Expression.LexemList(new GEst.Expression.ILexem[]
											{
												new GEst.Expression.ConstOperand(remainsNew.PackageType.PackageTypeID.Value),
												new GEst.Expression.ConstOperand(unitPricePackageType.PackageTypeID.Value)
											})));
								}
								// The first item with a new key records +amountCorr, and later
								// items with that key add to the same entry.
								remainsKey.Add(idDynamicRemains, remainsNew);
								remainsChanges.Add(remainsNew.RemainsID.Value, amountCorr);
							}
							else
							{
								remainsChanges[remainsNew.RemainsID.Value] += amountCorr;
							}
							// The item is pointed at the remains through the apartment by ID, on
							// posting both for a newly created remains and for one reused from
							// remainsKey.
							ii.Remains = (REMAINS)apartment.GetInstance("STOR.REMAINS", remainsNew.RemainsID.Value);
							if (ia.InvoiceWriteOffBetweenStorage == null)
							{
								ii.PrepareRemains = (REMAINS)apartment.GetInstance("STOR.REMAINS", remainsNew.RemainsID.Value);
							}
						}
					}
					else
					{
						// For non-incoming items the signs are reversed: posting subtracts the
						// quantity from the prepared remains, and cancelling returns it to the
						// posted remains.
						if (cancel)
						{
							if (remainsChanges.ContainsKey(ii.Remains.RemainsID.Value)) remainsChanges[ii.Remains.RemainsID.Value] += amountCorr;
							else remainsChanges.Add(ii.Remains.RemainsID.Value, amountCorr);
							ii.Remains = null;
						}
						else
						{
							// Posting assumes PrepareRemains is set on such items.
							if (remainsChanges.ContainsKey(ii.PrepareRemains.RemainsID.Value)) remainsChanges[ii.PrepareRemains.RemainsID.Value] -= amountCorr;
							else remainsChanges.Add(ii.PrepareRemains.RemainsID.Value, -amountCorr);
							ii.Remains = (REMAINS)apartment.GetInstance("STOR.REMAINS", ii.PrepareRemains.RemainsID.Value);
						}
					}
					// Every item is updated, whichever branch it took.
					transactionProcess.Add(GEst.Processes.LowLevel.KernelUpdateProcess.Create(ii));
				}
				// LastChanges receives selfProcess as its result process, so anything the subclass
				// adds runs together with this calculation.
				LastChanges(invoice, process, cancel, selfProcess);
				selfProcess.Add(GEst.Processes.SaveProcess.Create(invoice));

				// The invoice date and the IDs of all touched remains are passed as process data
				// before the recalculation steps are queued.
				selfProcess.SetDataValue(InvoiceDateParameter, invoice.Date.Value);
				selfProcess.SetDataValue(InvoiceRemainsParameter, remainsChanges.Keys);
				// One stor.sp_CalcRemains call is queued per touched remains, with its net sum,
				// from the invoice date.
				foreach (KeyValuePair<Guid, Decimal> rc in remainsChanges)
				{
					Dictionary<String, Object> parameter = new Dictionary<string, object>();
					parameter.Add("remainsID", rc.Key);
					parameter.Add("date", invoice.Date.Value);
					parameter.Add("sum", rc.Value);
					parameter.Add("delete", false);
					parameter.Add("currentDate", LocalConfiguration.GetDateTime().Date);
					Process remainsProcess = GEst.Processes.ExecStoredProcedureProcess.Create("stor.sp_CalcRemains", parameter);
					transactionProcess.Add(remainsProcess);
					// Cancelling an incoming invoice also queues stor.sp_DeleteRemain for every
					// touched remains, right after its recalculation.
					if (cancel && invoice is STORAGE_INVOICE_ADD)
					{
						Dictionary<String, Object> deleteParameter = new Dictionary<string, object>();
						deleteParameter.Add("remainsID", rc.Key);
						transactionProcess.Add(GEst.Processes.ExecStoredProcedureProcess.Create("stor.sp_DeleteRemain", deleteParameter));
					}
				}
				// The previous status is the opposite of the new one. For example, posting sets
				// State to 1, so this becomes 0.
				Int32 statusInvoiceBeforeSpend = invoice.State.Value == 0 ? 1 : 0;
				selfProcess.SetParameterValue("StatusInvoiceBeforeSpend", statusInvoiceBeforeSpend);
				selfProcess.SetParameterValue("StatusInvoice", invoice.State.Value);
				// Runs selfProcess, together with the invoice save, the hook's additions and
				// everything queued on its transaction process.
				selfProcess.Run();
			}
		}
	}	
}
