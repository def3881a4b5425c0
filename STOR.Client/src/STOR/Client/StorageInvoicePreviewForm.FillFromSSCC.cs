/*
 * Lets the storage invoice preview form fill the invoice and look up marking data by running named
 * server Process objects. Most actions first call SaveInvoice and do nothing if it returns false;
 * after a run they refresh through DoRefresh, with GenerateList or with firstRefresh set. The GTIN
 * and SGTIN lookups pick their value in the same way: the first selected row of SgtinsListView
 * when that tab is active, otherwise the first selected ItemsView row loaded through GetII. The
 * form state shared by these handlers is ItemsIniList, viewElements and viewSgtinsElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GEst.UI;
using GEst.Client;
using GEst.Processes;
using GEst.Common;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.EntityProcesses;
using GEst.Common.Helpers;
using GEst.Common.Fields;
using GEst.Expression;
using VCLib.Common;
using VCLib.Processes;
using VCLib.Extensions.BaseObject;
using GEst.Type;
using GEst.Processes.Data;
using GEst.Meta;
using STOR.Entities;
using PHARM.Entities;
using GEst.Controls.SimpleControls;
using STOR.MarkServiceType;
using System.Text;
using Newtonsoft.Json;
using GEst.Processes.UI;

namespace STOR.Client
{
	public partial class StorageInvoicePreviewForm : STOR.Client.STORDataForm
	{
		/// <summary>
		/// Заполняет накладную данными с агрегированных упаковок
		/// </summary>
		private void FillInvoiceFromSSCCProcess(GEst.Expression.Criteria dopC, bool addSSCC)
		{
			// If SaveInvoice returns false, nothing below runs: no list is shown and no process
			// starts.
			if (this.SaveInvoice())
			{
				StandardListFormParameters parametrs = new StandardListFormParameters();
				parametrs.Caption = "Транспортная упаковка";
				parametrs.Entity = "STOR.SHIPPING_CONTAINER";
				// Outer filter for the container list: the caller's extra criteria dopC, then
				// three conditions on the container's storage invoice. Its object type must equal
				// STORAGE_INVOICE_ADD, its State must be choice 1, and its storage must be this
				// invoice's storage.
				GEst.Expression.Criteria c = new GEst.Expression.Criteria();
				c.Add(dopC);
				
				c.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(SHIPPING_CONTAINER.sipStorageInvoice, GEst.Common.BaseObject.SSObjectTypeID), new GEst.Expression.ConstOperand(STORAGE_INVOICE_ADD._Entity), CriterionOperator.EQ));
				c.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sichState), new GEst.Expression.ChoiceOperand(1, STORAGE_INVOICE._Entity, "State")));
				c.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(SHIPPING_CONTAINER.sipStorageInvoice, STORAGE_INVOICE.sipStorage), new GEst.Expression.BaseObjectOperand(Invoice.Storage)));
				// exc is the condition of the EXISTS subquery over invoice items. Remains amount
				// must be above 0, and the item's container ID must equal the ID path marked
				// OwnerQueryLevel = 1, which ties each item to the container row being listed.
				GEst.Expression.Criteria exc =  new GEst.Expression.Criteria();
				exc.Add(new Criterion(new Path(INVOICE_ITEM.sipRemains, REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.GT));
				exc.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(INVOICE_ITEM.sipSSCC, SHIPPING_CONTAINER.siaShippingContainerID), new GEst.Expression.Path(SHIPPING_CONTAINER.siaShippingContainerID) { OwnerQueryLevel = 1 }));
				// Optional narrowing: each criterion below is added only when the matching invoice
				// field is set.
				if(Invoice.PaymentType != null){
					exc.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(INVOICE_ITEM.sipRemains, REMAINS.sipPaymentType), new GEst.Expression.BaseObjectOperand(Invoice.PaymentType)));
				}
				// The goods supplier filter is built the same way for both invoice subtypes, from
				// whichever cast yields a supplier.
				INVOICE_WRITE_OFF_BETWEEN_STORAGE pp = Invoice as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
				if(pp != null && pp.GoodsSupplier != null)
				{
					exc.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(INVOICE_ITEM.sipRemains, REMAINS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier), new GEst.Expression.BaseObjectOperand(pp.GoodsSupplier)));
				}
				INVOICE_WRITE_OFF wr = Invoice as INVOICE_WRITE_OFF;
				if(wr != null && wr.GoodsSupplier != null)
				{
					exc.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(INVOICE_ITEM.sipRemains, REMAINS.sipSupplierContract, SUPPLIER_CONTRACT.sipGoodsSupplier), new GEst.Expression.BaseObjectOperand(wr.GoodsSupplier)));
				}
				// The supplier contract filter is skipped when the contract's TypeOfContract is 2.
				if(Invoice.SupplierContract != null && Invoice.SupplierContract.TypeOfContract.Value != 2){
					exc.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(INVOICE_ITEM.sipRemains, REMAINS.sipSupplierContract), new GEst.Expression.BaseObjectOperand(Invoice.SupplierContract)));
				}
				// Collects the SSCC strings already tied to the invoice, first from its
				// ShippingContainers and then from item list entries not yet collected. Example:
				// containers A and B with item SSCCs B, C and empty give A, B, C.
				List<string> ssccs = new List<string>();
				
				GEst.Expression.LexemList ssccLst = new LexemList();
				if(Invoice.ShippingContainers.Count > 0)
				{
					foreach (SHIPPING_CONTAINER item in Invoice.ShippingContainers)
					{
						ssccLst.Add(new ConstOperand(item.SSCC.Value));
						ssccs.Add(item.SSCC.Value);
					}					
				}
				foreach (var el in ItemsIniList)
				{
					InviceItemListItem ii = el.Value;
					if(!string.IsNullOrEmpty(ii.SSCC) && !ssccs.Contains(ii.SSCC)){
						ssccs.Add(ii.SSCC);
						ssccLst.Add(new ConstOperand(ii.SSCC));
					}
				}
				// The SSCC criterion is added only when the invoice already has containers or item
				// SSCCs, so it is never built with an empty list.
				if(ssccLst.Count > 0){					
					// The item's container SSCC is compared with the collected list by the IN
					// operator; the trailing true is passed as it stands.
					exc.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(INVOICE_ITEM.sipSSCC, SHIPPING_CONTAINER.siaSSCC), ssccLst ,CriterionOperator.IN, true));
				}
				// A container shows in the list only if at least one INVOICE_ITEM row meets every
				// condition in exc.
				GEst.Expression.CriterionExists exs = new CriterionExists() { EntityName = INVOICE_ITEM._ElementCode, Condition = exc };
				c.Add(exs);
				
				// The filter is set as hidden, list state is not saved, and several containers may
				// be picked.
				parametrs.HiddenFilterLexem = c;
				parametrs.SaveListState = false;
				parametrs.MultiSelect = true;
				GEst.Expression.LexemList ssccConstLst = new LexemList();
				// With several containers picked, the result is a QueryResult that is iterated.
				// Otherwise it is cast to a single SHIPPING_CONTAINER. A null result adds nothing.
				// The list passed on holds ShippingContainerID values, not SSCC strings.
				object res = OpenListProcess.Run(parametrs, true);
				if(res != null){
					QueryResult qr = res as QueryResult;
					if(qr != null){
						foreach (SHIPPING_CONTAINER item in qr)
						{
							ssccConstLst.Add(new ConstOperand(item.ShippingContainerID.Value));
						}
					}else{
						SHIPPING_CONTAINER sc = (SHIPPING_CONTAINER)res;
						ssccConstLst.Add(new ConstOperand(sc.ShippingContainerID.Value));
					}
				}
				// The fill process runs only when at least one container was picked. It gets the
				// ID list and the caller's addSSCC flag, then the form reloads and rebuilds its
				// item list.
				if(ssccConstLst.Count > 0){
					Process proc = new Process("FillInvoiceFromSSCCProcess", Invoice);
					proc.SetParameterValue("IdList", ssccConstLst);
					proc.SetParameterValue("AddSSCC", addSSCC);
					proc.NeedReturn = false;
					proc.Run();
					
					this.DoRefresh();
					this.GenerateList();
				}
			}
		}

		/// <summary>
		/// Runs CheckExistsSSCCProcess for the container selected in SSCCPreparatListView and reads
		/// that process's entry from the returned ProcessResultBox. The message shows the first
		/// entry, or failing that the first failed entry, or a fallback text. Nothing is shown when
		/// the result is not a ResponseExistsSscc.
		/// </summary>
		void ExistsSSCCInfoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SHIPPING_CONTAINER sc = this.SSCCPreparatListView.SelectedObject as SHIPPING_CONTAINER;
			if(sc != null){
				Process proc = new Process("CheckExistsSSCCProcess", sc);
				ProcessResultBox pr = proc.Run();
				ResponseExistsSscc info = pr[proc] as ResponseExistsSscc;				
				if(info != null){
					StringBuilder sb = new StringBuilder();
					if(info.entries != null && info.entries.Count > 0){
						SsccShortInfo ssi = info.entries[0];
						sb.AppendLine(string.Format("Идентификационный код транспортной упаковки: {0}", ssi.sscc));
						sb.AppendLine(string.Format("Идентификатор  текущего владельца упаковки: {0}", ssi.owner_id));
						sb.AppendLine(string.Format("Дата последней смены статуса: {0}", ssi.status_date));
						sb.AppendLine(string.Format("Дата последней операции: {0}", ssi.last_tracing_op_date));
						sb.AppendLine(string.Format("Статус: {0}", ssi.status));
						sb.AppendLine(string.Format("Количество вложенных элементов: {0}", ssi.count));
						sb.AppendLine(string.Format("Идентификационный код транспортной упаковки куда вложен указанный SSCC: {0}", ssi.parent_sscc));
					}else if(info.failed_entries != null && info.failed_entries.Count > 0){
						FailedSSCC fs = info.failed_entries[0];
						sb.AppendLine(string.Format("Идентификационный код транспортной упаковки: {0}", fs.sscc));
						sb.AppendLine(string.Format("Код ошибки: {0}", fs.error_code));
						sb.AppendLine(string.Format("Описание ошибки: {0}", fs.error_desc));
					}else{
						sb.Append("Не удалось проверить существование SSCC. Обратитесь к администратору!");
					}
					
					MessageBox.Show(sb.ToString(), "Проверка существования SSCC!", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}
		
		void FullInfoGTINToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string gtin = null;
			// The loop breaks on its first pass, so only the first index the selection yields is
			// used.
			if(this.MainTabControl.SelectedTab == this.SgtinsTabPage && this.SgtinsListView.SelectedIndices.Count > 0){
				int id = 0;
				foreach (int idx in this.SgtinsListView.SelectedIndices)
				{
					id = idx;
					break;
				}
				// An SGTIN starts with the 14-digit GTIN, followed by the serial number, so the
				// first 14 characters give the GTIN.
				gtin = viewSgtinsElements[id].sgtin.Substring(0, 14);
			}else{
				PathsCollection pc = new PathsCollection();
				pc.Add(ELEMENT.siaGTINSerialNumber);
				INVOICE_ITEM ii = GetII(pc);
				if(ii != null && !string.IsNullOrEmpty(ii.GTINSerialNumber.Value)){	
					// On the items path the GTIN comes from parsing the item's serial number with
					// GetParametrs. A non-empty "error" entry is shown instead, and no process
					// runs.
					Dictionary<string, string> pars = STORAGE_INVOICE.GetParametrs(ii.GTINSerialNumber.Value, false);
					if(string.IsNullOrEmpty(pars["error"])){
						gtin = pars["gtin"];
					}else{
						MessageBox.Show(pars["error"]);
					}
				}
			}
			if(!string.IsNullOrEmpty(gtin)){
				Process proc = new Process("FullInfoGTINProcess", gtin);
				// ClientId comes from the local accounting system configuration and is passed as a
				// string.
				proc.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				proc.NeedReturn = false;
				proc.Run();
			}
		}
		
		/// <summary>
		/// Same selection rules as the GTIN lookup, but the whole SGTIN string is passed to
		/// FullInfoSGTINProcess.
		/// </summary>
		void FullInfoSGTINToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string sgtin = null;
			if(this.MainTabControl.SelectedTab == this.SgtinsTabPage && this.SgtinsListView.SelectedIndices.Count > 0){
				int id = 0;
				foreach (int idx in this.SgtinsListView.SelectedIndices)
				{
					id = idx;
					break;
				}
				sgtin = viewSgtinsElements[id].sgtin;
			}else{
				PathsCollection pc = new PathsCollection();
				pc.Add(ELEMENT.siaGTINSerialNumber);
				INVOICE_ITEM ii = GetII(pc);
				if(ii != null && !string.IsNullOrEmpty(ii.GTINSerialNumber.Value)){
					sgtin = ii.GTINSerialNumber.Value;
				}
			}
			if(!string.IsNullOrEmpty(sgtin)){
				Process proc = new Process("FullInfoSGTINProcess", sgtin);
				proc.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				proc.NeedReturn = false;
				proc.Run();
			}
		}
		
		/// <summary>
		/// Same selection as the full SGTIN lookup; only the process name differs.
		/// </summary>
		void PublikInfoSGTINToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string sgtin = null;
			if(this.MainTabControl.SelectedTab == this.SgtinsTabPage && this.SgtinsListView.SelectedIndices.Count > 0){
				int id = 0;
				foreach (int idx in this.SgtinsListView.SelectedIndices)
				{
					id = idx;
					break;
				}
				sgtin = viewSgtinsElements[id].sgtin;
			}else{
				PathsCollection pc = new PathsCollection();
				pc.Add(ELEMENT.siaGTINSerialNumber);
				INVOICE_ITEM ii = GetII(pc);
				if(ii != null && !string.IsNullOrEmpty(ii.GTINSerialNumber.Value)){
					sgtin = ii.GTINSerialNumber.Value;
				}
			}
			if(!string.IsNullOrEmpty(sgtin)){
				Process proc = new Process("PublikInfoSGTINByFilterProcess", sgtin);
				proc.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				proc.NeedReturn = false;
				proc.Run();
			}
		}
		
		/// <summary>
		/// Loads the invoice item for the first selected ItemsView row, or returns null when
		/// nothing is selected. Barcode and the registrator message's status and response are added
		/// to the caller's paths before a single Fetch.
		/// </summary>
		INVOICE_ITEM GetII(PathsCollection pc){
			INVOICE_ITEM result = null;
			if(this.ItemsView.SelectedIndices.Count > 0){
				int id = 0;
				foreach (int idx in this.ItemsView.SelectedIndices)
				{
					id = idx;
					break;
				}
				InviceItemListItem wrk = viewElements[id];
				result = (INVOICE_ITEM)BaseObject.GetInstance(INVOICE_ITEM._ElementCode, wrk.InviceItemId);
				result.FetchAttributes = pc;
				result.FetchAttributes.Add(INVOICE_ITEM.siaBarcode);
				result.FetchAttributes.Add(new Path(INVOICE_ITEM.sipRegistratorMessage, REGISTRATOR_MESSAGE.sichStatus));
				result.FetchAttributes.Add(new Path(INVOICE_ITEM.sipRegistratorMessage, REGISTRATOR_MESSAGE.siaResponse));
				result.Fetch(false);
			}
			return result;
		}
		
		/// <summary>
		/// The form is refreshed in finally, so it reloads even when the unpack process throws; the
		/// exception goes to ExceptionHandler.Catch.
		/// </summary>
		void UnPackAllSSCCLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if(this.SaveInvoice()){
				try{
					Process proc = new Process("UnpackSSCCAllProcess", Invoice);
					proc.NeedReturn = false;
					proc.Run();
				}catch(Exception ex){
					ExceptionHandler.Catch(ex);
				}finally{
					this.DoRefresh();
					this.GenerateList();
				}
			}
		}
		
		/// <summary>
		/// In read-only mode this returns at once. The first selected row becomes current and is
		/// edited in a form. The other rows become new or existing items that copy that item's
		/// values.
		/// </summary>
		void FillSgtinslinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if(this.ForceReadOnly){
				return;
			}
			if(this.SaveInvoice() && this.SgtinsListView.SelectedIndices.Count > 0){
				
				SgtinsItemListItem current = null;
				List<SgtinsItemListItem> others = new List<SgtinsItemListItem>();
				INVOICE_ITEM ii_pr = null;
				bool askOverwrite = true;
				foreach (int idx in this.SgtinsListView.SelectedIndices)
				{
					SgtinsItemListItem ts = viewSgtinsElements[idx] as SgtinsItemListItem;
					if(current == null){
						current = ts;
					}else{
						others.Add(ts);
					}
					// A row counts as existing when it already holds an item ID, or when an item
					// in ItemsIniList has the same SGTIN; in that case the row is linked to that
					// item at once.
					bool exists = !string.IsNullOrEmpty(ts.IdInvoiceItem);
					if(!exists){
						foreach (var el in ItemsIniList)
						{
							if(el.Value.Sgtin == ts.sgtin){
								exists = true;
								SGTINS sg = (SGTINS)BaseObject.GetInstance(SGTINS._ElementCode, ts.Id);
								sg.IdInvoiceItem.Value = el.Value.InviceItemId;
								UpdateSgtinsItem(ts, sg);
								break;
							}
						}
					}
					// The first existing row triggers a question. Yes stops later questions, and
					// No leaves the whole method.
					if(askOverwrite && exists){
						if(MessageBox.Show("Уже имеются созданные ранее элементы накладной. Перезаписать?", "Заполнение SGTINS", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes){
							askOverwrite = false;
						}else{
							return;
						}
					}
				}
				
				// ordinal starts at the item count and goes up for each new item. Example: with 5
				// items and a new current item, current uses 6 and the others get 7, 8 and so on.
				// When current already exists, the others start at 6.
				int ordinal = this.ItemsIniList.Count;
				if(string.IsNullOrEmpty(current.IdInvoiceItem)){
					Dictionary<string, string> pars = STORAGE_INVOICE.GetParametrs(current.sgtin, false);
					if(!string.IsNullOrEmpty(pars["error"])){
						MessageBox.Show(pars["error"], "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					// The new item is built on a clone of the invoice, with the item count as its
					// position.
					ii_pr = StorageInvoiceHeaderForm.AddItem((STORAGE_INVOICE)Invoice.Clone(), pars, null, string.Empty, string.Empty, string.Empty, default(DateTime?), this, this.ItemsIniList.Count);
					// With the marking module loaded and FillSgtins on, series, expiry, price and
					// VAT come from the row. The VAT text maps to codes 0 to 3, and any other text
					// leaves VAT as it was.
					if(MarkClientModule.IsLoaded() && MarkClientModule.FillSgtins){
						ii_pr.Series.Value = current.Serial;
						if(current.ExDate.HasValue){
							ii_pr.ExpirationDate.Value = current.ExDate.Value;
						}
						ii_pr.Price.Value = current.Price;
						switch (current.VAT) {
							case "Без НДС":
								ii_pr.VAT.Value = 0;
								break;
							case "10%":
								ii_pr.VAT.Value = 1;
								break;
							case "18%":
								ii_pr.VAT.Value = 2;
								break;
							case "20%":
								ii_pr.VAT.Value = 3;
								break;
						}
					}
					
					ordinal++;
					ii_pr.MarkCheck.Value = true;
					ii_pr.ScanerCheck.Value = false;
			
					// The edit form is modal. A null result links nothing and also skips every
					// other row, since the batch below needs ii_pr.
					ii_pr = OpenFormProcess.Run(ii_pr, true, "Invoice", (PathsCollection)null) as INVOICE_ITEM;
					if(ii_pr != null){
						SGTINS sg = (SGTINS)BaseObject.GetInstance(SGTINS._ElementCode, current.Id);
						sg.IdInvoiceItem.Value = ii_pr.ElementID.Value;
						UpdateSgtinsItem(current, sg);
					}
				}else{
					// An existing item is loaded by its stored Guid and opened in the same form.
					ii_pr = (INVOICE_ITEM)BaseObject.GetInstance(INVOICE_ITEM._ElementCode, new Guid(current.IdInvoiceItem));
					ii_pr = OpenFormProcess.Run(ii_pr, true, "Invoice", (PathsCollection)null) as INVOICE_ITEM;
				}
				
				if(ii_pr != null){
					// All saves for the other rows go into one BlankProcess that runs once. A
					// parse error on any row returns before proc.Run, so none of them are saved.
					Process proc = BlankProcess.Create();
					foreach (SgtinsItemListItem item in others)
					{
						INVOICE_ITEM ii = null;
						if(string.IsNullOrEmpty(item.IdInvoiceItem)){
							Dictionary<string, string> pars = STORAGE_INVOICE.GetParametrs(item.sgtin, false);
							if(!string.IsNullOrEmpty(pars["error"])){
								MessageBox.Show(pars["error"], "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
						
							// A new item gets this invoice through GetTheSame in the item's own
							// Apartment. Its SGTINS link is queued for saving before the item
							// itself.
							ii = INVOICE_ITEM.GetInstance(true, null);
							ii.StorageInvoice = Invoice.GetTheSame(ii.Apartment);						
							ii.GTINSerialNumber.Value = pars["sgtin"];
							ordinal++;
							ii.OrdinalNumber.Value = ordinal;
							ii.MarkCheck.Value = true;
							SGTINS sg = (SGTINS)BaseObject.GetInstance(SGTINS._ElementCode, item.Id);
							sg.IdInvoiceItem.Value = ii.ElementID.Value;
					
							proc.Add(SaveProcess.Create(sg));
						}else{
							ii = (INVOICE_ITEM)BaseObject.GetInstance(INVOICE_ITEM._ElementCode, new Guid(item.IdInvoiceItem));
						}
						// Every other row copies the first item's lot, comment, contracts,
						// remains, add invoice, package types, amount and application count.
						// Series, expiry, price and VAT come from the row only when the marking
						// module fills SGTINs.
						if(ii != null){
							ii.ScanerCheck.Value = false;
							ii.BillOfGoods = ii_pr.BillOfGoods.GetTheSame(ii.Apartment);
							if(MarkClientModule.IsLoaded() && MarkClientModule.FillSgtins){
								ii.Series.Value = item.Serial;
								if(item.ExDate.HasValue){
									ii.ExpirationDate.Value = item.ExDate.Value;
								}
								ii.Price.Value = item.Price;
								switch (item.VAT) {
									case "Без НДС":
										ii.VAT.Value = 0;
										break;
									case "10%":
										ii.VAT.Value = 1;
										break;
									case "18%":
										ii.VAT.Value = 2;
										break;
									case "20%":
										ii.VAT.Value = 3;
										break;
								}
							}else{
								ii.Series.Value = ii_pr.Series.Value;
								ii.ExpirationDate.Value = ii_pr.ExpirationDate.Value;
								ii.Price.Value = ii_pr.Price.Value;
								
								ii.VAT.Value = ii_pr.VAT.Value;
							}
							ii.LotNumber.Value = ii_pr.LotNumber.Value;
							ii.Comment.Value = ii_pr.Comment.Value;
							
							ii.SupplierContract = ii_pr.SupplierContract.GetTheSame(ii.Apartment);
							ii.SupplierContractAbr = ii_pr.SupplierContractAbr.GetTheSame(ii.Apartment);
							ii.PrepareRemains = ii_pr.PrepareRemains != null ? ii_pr.PrepareRemains.GetTheSame(ii.Apartment) : null;
							ii.StorageInvoiceAdd = ii_pr.StorageInvoiceAdd.GetTheSame(ii.Apartment);
							
							ii.QuantityInPackage.Value = ii_pr.QuantityInPackage.Value;
							
							// ProducerPrice is copied only when set on the first item, so a null
							// there leaves the new item's value as it was.
							if(!ii_pr.ProducerPrice.IsNull){
								ii.ProducerPrice.Value = ii_pr.ProducerPrice.Value;
							}
							
							ii.PackageType = ii_pr.PackageType.GetTheSame(ii.Apartment);
							ii.TotalPackageType = ii_pr.TotalPackageType.GetTheSame(ii.Apartment);
							ii.Amount.Value = ii_pr.Amount.Value;
							ii.TotalApplicationCount.Value = ii_pr.TotalApplicationCount.Value;
							proc.Add(SaveProcess.Create(ii));
						}
					}
					// firstRefresh is set before DoRefresh so the reload treats the form as newly
					// opened.
					proc.Run();
					this.firstRefresh = true;
					this.DoRefresh();
				}
			}
		}
		
		/// <summary>
		/// Saves, runs FillSgtinInfoFromMdlpProcess on the invoice with the ClientId, then reloads
		/// with firstRefresh set.
		/// </summary>
		void FillFromMdlpLinkLabe_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if(this.SaveInvoice()){
				Process proc = new Process("FillSgtinInfoFromMdlpProcess", Invoice);
				proc.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
				proc.NeedReturn = false;
				proc.Run();
				this.firstRefresh = true;
				this.DoRefresh();
			}
		}
		
		/// <summary>
		/// Disposes the designer components container only when called with disposing true, then
		/// hands on to the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
