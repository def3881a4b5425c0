/*
 * Shows one PAYMENT, lets the user choose card, cash or mixed payment, and sends the payment to a
 * cash-register server as a sale check. RefreshData runs first: it locks or unlocks the form from
 * the payment's State. On the first refresh it also picks the register settings and creates the
 * KkmClient that the payment button uses. MakePaymentButton_Click saves pending edits and then
 * moves State through 1 (sent), 3 (registered) or 2 (failed). It turns each invoice item into a
 * check line with AddRegisterToCheckStringsList. The three payment-type handlers write PaymentType
 * and call FillGlassButton, which keeps the check-mark images and the cash fields in step with
 * that value.
 */
using GEst;
using GEst.Expression;
using GEst.Common;
using GEst.Common.DB;
using GEst.Core;
using GEst.Processes.Program;
using GEst.Processes.UI;
using GEst.Processors.DB;
using GEst.Processors.Program;
using GEst.UI;
using GEst.UI.Common;
using GEst.UI.Events;
using System;
using VCLib.Common;
using VCLib.Common.Extensions;
using VCLib.Entities;
using STOR.Client.Properties;
using STOR.Entities;
using GEst.Processors.UI;
using VCLib.Exceptions;
using VCLib.Client;
using VCLib.Client.UI;
using VCLib.Client.KkmIntegration;
using System.Collections.Generic;
using VCLib.Common.Attributes;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;
using VCLib.WinForms.Controls;
using PHARM.Entities;

namespace STOR.Client
{
    public partial class PaymentForm : STORDataForm
    {
        /// <summary>
        /// Shown only when the register client refuses to open a shift for the sale.
        /// </summary>
        protected const string ErrorMsg = "Операция запрещена или смена открыта другим пользователем!";

        /// <summary>
        /// Created in RefreshData and used by MakePaymentButton_Click, so the form must be
        /// refreshed before a payment can be sent.
        /// </summary>
        private KkmClient _kkmClient;
        /// <summary>
        /// Every member reads and writes the payment through this cast of the bound data object.
        /// </summary>
        private PAYMENT Payment => (PAYMENT)DataObjectAtPath;
        /// <summary>
        /// Gates the register-settings lookup and client creation inside RefreshData.
        /// </summary>
        private bool firstRefresh = true;

        public PaymentForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds each control to a PAYMENT attribute. SumLabel and HideCashMoneyNumBox both show
        /// Cost, so for a cash payment the cash field displays the whole amount due.
        /// </summary>
        protected override void CustomInitControls()
		{
            SumLabel.SetDataPath(PAYMENT.siaCost);
            Connect(SumLabel);

            HideCashMoneyNumBox.SetDataPath(PAYMENT.siaCost);
            Connect(HideCashMoneyNumBox);

            PaymentNumberSTORNumBox.SetDataPath(PAYMENT.siaPaymentNumber);
            Connect(PaymentNumberSTORNumBox);

            StateDbcComboBoxTbl.SetDataPath(PAYMENT.sichState);
            Connect(StateDbcComboBoxTbl);

            ContractTypeDbcComboBoxTbl.SetDataPath(PAYMENT.sichContractType);
            Connect(ContractTypeDbcComboBoxTbl);

            CardMoneyNumBox.SetDataPath(PAYMENT.siaCardMoney);
            Connect(CardMoneyNumBox);

            CashCostSTORNumBox.SetDataPath(PAYMENT.siaCashCost);
            Connect(CashCostSTORNumBox);

            // The register name is reached through the payment's KkmSettings reference, not stored
            // on the payment itself.
            kkmTextBox.SetDataPath(new Path(PAYMENT.sipKkmSettings, BASE_KKM_SETTINGS.siaKkmName));
            Connect(kkmTextBox);
        }

        public override void RefreshData()
        {
            // Sets images and field visibility from PaymentType without repainting the buttons.
            FillGlassButton(false);

            // State 1 (sent, awaiting result) and state 3 (registered) make the form read-only,
            // and the button caption changes to match.
            if (Payment.State.Value == 1 || Payment.State.Value == 3)
            {
                ForceReadOnly = true;
                MakePaymentButton.Text =
                    Payment.State.Value == 1 ? "Запросить статус квитанции" : "Обработана";
            }
            else
                ForceReadOnly = false;
            
            // In state 1 the button stays enabled despite read-only so the operator can query the
            // receipt status. In state 3 everything is disabled.
            MakePaymentButton.Enabled = !ForceReadOnly || Payment.State.Value == 1;
            PayCardButton.Enabled = !ForceReadOnly;
            MixPayButton.Enabled = !ForceReadOnly;
            PayCashButton.Enabled = !ForceReadOnly;

            if (firstRefresh)
            {
                // A new payment with no register gets one assigned here: settings for the local
                // storage that are linked to the current post.
                if (Payment.IsNew && Payment.KkmSettings == null)
                {
                    Query query = new Query("STOR.KKM_SETTINGS")
                    {
                        ReturnAttributes = KKM_SETTINGS.GetPathsCollection()
                    };

                    Criteria criteria = new Criteria();
                    criteria.Add(
                        new Criterion(
                            new Path(KKM_SETTINGS.sipStorage),
                            new BaseObjectOperand(
                                LocalConfiguration.Storage)));

                    // The EXISTS subquery keeps only settings that have a KKM_POST_LINK row for
                    // the current post.
                    CriterionExists cr = new CriterionExists();
                    cr.EntityName = "STOR.KKM_POST_LINK";
                    Criteria crCriteria = new Criteria();
                    crCriteria.Add(
                        new Criterion(
                            new Path(KKM_POST_LINK.sipPost),
                            new BaseObjectOperand(
                                LocalConfiguration.CurrentPost)));
                    // OwnerQueryLevel = 1 makes this path refer to the settings row of the outer
                    // query, correlating the link to each candidate.
                    crCriteria.Add(new Criterion(
                        new Path(KKM_POST_LINK.sipKkmSettings),
                        new Path(VCLib.Entities.BASE_KKM_SETTINGS.siaKkmSettingsID)
                        { OwnerQueryLevel = 1 }));
                    cr.Condition = crCriteria;
                    criteria.Add(cr);

                    query.Condition = criteria;

                    QueryResult result = query.Run();
                    // One match is taken directly and several open a selection dialog. None
                    // throws, which aborts the refresh before base.RefreshData runs.
                    if (result.Count > 0)
                    {
                        KKM_SETTINGS kw;
                        if (result.Count == 1)
                            kw = result[0] as KKM_SETTINGS;
                        else
                            kw = OpenFormProcess.Run(new KkmSelectForm(result), true) as KKM_SETTINGS;
                        // If the dialog returns no settings, KkmSettings is left unchanged.
                        if (kw != null)
                            Payment.KkmSettings = kw;
                    }
                    else
                        throw new ClientInformationException(
                            "Отсутствуют настройки с кассой!",
                            "Ошибка выполнения операции");
                    firstRefresh = false;
                }
                // The client is built from the payment's register settings plus the current post's
                // name attribute and INN.
                _kkmClient = KkmClient.GetInstance(Payment.KkmSettings, LocalConfiguration.CurrentPost.GetAttributeAsString(new Path(POST.siaFIo)), LocalConfiguration.CurrentPost.Inn.Value);
            }
            base.RefreshData();
        }

        public override PathsCollection GetRequiredAttributes(RequiredAttributeContext context)
        {
            // Adds paths read while building the check, so the invoice items, goods names, prices,
            // barcodes, storage mark and full register settings are loaded with the payment.
            PathsCollection paths = base.GetRequiredAttributes(context);
            paths.Add(new Path(
                PAYMENT.sipStorageInvoice,
                STORAGE_INVOICE.sicInvoiceItems,
                INVOICE_ITEM.sipRemains,
                REMAINS.sipBillOfGoods,
                BILL_OF_GOODS.siaSellingName));

            paths.Add(new Path(
                PAYMENT.sipStorageInvoice,
                STORAGE_INVOICE.sicInvoiceItems,
                INVOICE_ITEM.siaTotalAmount
            ));

            paths.Add(new Path(
                PAYMENT.sipStorageInvoice,
                STORAGE_INVOICE.sicInvoiceItems,
                INVOICE_ITEM.siaSellingPrice
            ));

            paths.Add(new Path(
                PAYMENT.sipStorageInvoice,
                STORAGE_INVOICE.sicInvoiceItems,
                ELEMENT.siaPrice
            ));

            paths.Add(new Path(
                PAYMENT.sipStorageInvoice,
                STORAGE_INVOICE.sicInvoiceItems,
                INVOICE_ITEM.siaBarcode
            ));

            paths.Add(new Path(
                PAYMENT.sipStorageInvoice,
                STORAGE_INVOICE.sipStorage,
                STORAGE.siaMark
            ));

            paths.Add(new Path(PAYMENT.sichPaymentType));

            paths.GetCollection(new Path(
                PAYMENT.sipKkmSettings)).Add(KKM_SETTINGS.GetPathsCollection());

            return paths;
        }

        /// <summary>
        /// Only a valid payment proceeds. Unsaved changes must be saved first, and declining or a
        /// failed save cancels the payment.
        /// </summary>
        private void MakePaymentButton_Click(object sender, EventArgs e)
        {
            bool needClose = false;

            if (IsValid())
            {
                if (Payment.IsModified(true) || _IsDirty)
                {
                    if (System.Windows.Forms.MessageBox.Show(this, "Для оплаты сохранить изменения.\n\rСохранить данные?", "Оплата", System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        if (!DoSave())
                            return;
                    }
                    else
                        return;
                }
            }
            else
                return;
            
            string msg = string.Empty;
            // States 0 and 2 send a new check. State 1 only asks the server for the result of the
            // operation already sent under PaymentID.
            if (Payment.State.Value == 0 ||
                Payment.State.Value == 2 ||
                Payment.State.Value == 1)
            {
                KkmHttpResponse<KkmServerResponse> kkmHttpResponse = null;
                if (Payment.State.Value == 0 ||
                    Payment.State.Value == 2)
                {
                    if (_kkmClient.OpenShift(true))
                    {
                        var pi = new PaymentInfo();
                        // PaymentID serves as the command id, which is the same id later passed to
                        // GetStatusOperationFromKkmServer.
                        pi.IdCommand = Payment.PaymentID.Value;
                        pi.additionalPrintText = new List<string>();
                        pi.additionalPrintText.Add(string.Format("Идентификатор квитанции:<#10#>{0}",
                            Payment.PaymentID.Value));
                        pi.additionalPrintText.Add(string.Format("№ квитанции:<#10#>{0}", Payment.PaymentNumber.Value));
                        pi.additionalPrintText.Add(string.Format("Дата квитанции:<#10#>{0}", Payment.CreateDate.Value));
                        pi.receiptNumber = Payment.PaymentNumber.Value;
                        pi.paymentType = (VCLib.Client.KkmIntegration.PaymentType) Payment.PaymentType.Value;
                        pi.typeCheck = TypeCheck.Sale;
                        pi.cost = Payment.Cost.Value;
                        pi.cashCost = Payment.CashCost.Value;
                        pi.registerContainers = new List<RegisterContainer>();
                        foreach (INVOICE_ITEM invItem in Payment.StorageInvoice.InvoiceItems)
                        {
                            AddRegisterToCheckStringsList(pi, invItem);
                        }

                        // State 1 is saved before the send, so if the response is lost the next
                        // click queries status instead of registering the sale twice.
                        Payment.State.Value = 1;
                        Payment.Save();
                        kkmHttpResponse = _kkmClient.SendRegisterCheckCommandToKkmServer(pi);
                    }
                    else
                        msg = ErrorMsg;
                }
                else
                    kkmHttpResponse = _kkmClient.GetStatusOperationFromKkmServer(Payment.PaymentID.Value);


                if (kkmHttpResponse != null)
                {
                    // HTTP 200 with NewStatus counts as success: the payment becomes state 3 and
                    // the form closes after the message.
                    if (kkmHttpResponse.HttpStatusCode == HttpStatusCode.OK &&
                        kkmHttpResponse.Data?.Status == Status.NewStatus)
                    {
                        msg = "Чек успешно зарегистрирован";

                        Payment.State.Value = 3;
                        Payment.Save();

                        needClose = true;
                    }
                    else if (kkmHttpResponse.HttpStatusCode == HttpStatusCode.OK &&
                             (kkmHttpResponse.Data?.Status == Status.Wait ||
                              kkmHttpResponse.Data?.Status == Status.Processing))
                    {
                        msg = "Операция выполняется, обновите статус квитанции!";

                        needClose = false;
                    }
                    else
                    {
                        // Any other outcome sets state 2, which allows a resend. The server's
                        // Data.Error takes priority over the HTTP status text; for example, a 500
                        // with description "X" and error "Y" shows "Y".
                        if (kkmHttpResponse.HttpStatusCode != HttpStatusCode.OK &&
                            !string.IsNullOrEmpty(kkmHttpResponse.StatusDescription))
                            msg = kkmHttpResponse.StatusDescription;
                        if (!string.IsNullOrEmpty(kkmHttpResponse.Data?.Error))
                            msg = kkmHttpResponse.Data.Error;

                        Payment.State.Value = 2;
                        Payment.Save();
                    }

                    // Refreshing before the message box shows the new state in the buttons and
                    // caption.
                    RefreshData();
                    System.Windows.Forms.MessageBox.Show(msg, @"Ответ от ккм", System.Windows.Forms.MessageBoxButtons.OK);
                    if (needClose)
                        CloseFormProcess.Run(this);
                }
            }
        }

        /// <summary>
        /// Converts one invoice item into a full-payment goods line and appends it to the check.
        /// </summary>
        private void AddRegisterToCheckStringsList(PaymentInfo pi, INVOICE_ITEM invItem)
        {
            Register register = new Register();
            register.Name = invItem.Remains.BillOfGoods.GetAttributeAsString(BILL_OF_GOODS.siaSellingName);
            register.Quantity = (decimal) invItem.GetAttribute(INVOICE_ITEM.siaTotalAmount);
            register.Price = invItem.SellingPrice.Value;
            // Line amount is price times quantity; for example, 12.50 × 3 gives 37.50.
            register.Amount = register.Price * register.Quantity;

            register.SignMethodCalculation = (int)SignMethodCalculation.FullPayment;
            register.SignCalculationObject = (int)SignCalculationObject.Goods;
            register.CountryOfOrigin = 643;

            // Code data is attached only when the invoice's storage has Mark set and the item has
            // a non-empty barcode; otherwise the line carries no code.
            if (Payment.StorageInvoice.Storage.Mark.Value && !string.IsNullOrEmpty(invItem.Barcode.Value))
            {
                register.GoodCodeData = new GoodCodeData();
                register.GoodCodeData.BarCode = invItem.Barcode.Value;
                register.GoodCodeData.ContainsSerialNumber = true;
                register.GoodCodeData.AcceptOnBad = true;
            }

            pi.registerContainers.Add(
                new RegisterContainer()
                {
                    Register = register
                });
        }

        /// <summary>
        /// Card and cash reset CashCost to 0. Mixed payment keeps the current value for the user to
        /// edit.
        /// </summary>
        private void PayCardButton_Click(object sender, EventArgs e)
        {
            Payment.PaymentType.Value = (int) STOR.Entities.PAYMENT.PaymentTypeRec.Card;
            Payment.CashCost.Value = 0;
            // Flags the form as changed so the new payment type is saved before sending.
            SetDirty();
            FillGlassButton(true);
        }

        private void PayCashButton_Click(object sender, EventArgs e)
        {
            Payment.PaymentType.Value = (int) STOR.Entities.PAYMENT.PaymentTypeRec.Cash;
            Payment.CashCost.Value = 0;
            SetDirty();
            FillGlassButton(true);
        }

        /// <summary>
        /// The images set here are set again by FillGlassButton from the new PaymentType.
        /// </summary>
        private void MixPayButton_Click(object sender, EventArgs e)
        {
            PayCardButton.Image = null;
            MixPayButton.Image = Resources.ok;
            PayCashButton.Image = null;
            Payment.PaymentType.Value =
                (int) STOR.Entities.PAYMENT.PaymentTypeRec.MixPayment;
            SetDirty();
            FillGlassButton(true);
        }
		
		/// <summary>
		/// Puts the check mark on the button matching PaymentType. An unmatched type leaves the
		/// images as they are.
		/// </summary>
		private void FillGlassButton(bool refresh)
        {
            if (Payment.PaymentType.Value == (int) STOR.Entities.PAYMENT.PaymentTypeRec.Cash)
            {
                PayCardButton.Image = null;
                MixPayButton.Image = null;
                PayCashButton.Image = Resources.ok;
            }
            else if (Payment.PaymentType.Value == (int) STOR.Entities.PAYMENT.PaymentTypeRec.Card)
            {
                PayCardButton.Image = Resources.ok;
                MixPayButton.Image = null;
                PayCashButton.Image = null;
            }
            else if (Payment.PaymentType.Value == (int) STOR.Entities.PAYMENT.PaymentTypeRec.MixPayment)
            {
                PayCardButton.Image = null;
                MixPayButton.Image = Resources.ok;
                PayCashButton.Image = null;
            }

            // HideCashMoneyNumBox and CashCostSTORNumBox share one position. Cash shows the former
            // (bound to Cost); other types show CashCost, which is editable only for mixed
            // payment.
            HideCashMoneyNumBox.Visible =
                Payment.PaymentType.Value == (int) STOR.Entities.PAYMENT.PaymentTypeRec.Cash;
            CashCostSTORNumBox.Visible = !HideCashMoneyNumBox.Visible;
            CashCostSTORNumBox.ForceReadOnly =
                !(Payment.PaymentType.Value ==
                  (int) STOR.Entities.PAYMENT.PaymentTypeRec.MixPayment);

            // The click handlers pass true because they change payment values directly, so the
            // buttons are repainted and the number boxes re-read their bound attributes.
            if (refresh)
            {
                PayCardButton.Refresh();
                MixPayButton.Refresh();
                PayCashButton.Refresh();
                CardMoneyNumBox.RefreshData();
                CashCostSTORNumBox.RefreshData();
                HideCashMoneyNumBox.RefreshData();
            }
        }
        
        /// <summary>
        /// Re-reads the card amount from the payment after the cash amount is edited, so both
        /// fields show current values.
        /// </summary>
        private void CashCostSTORNumBox_OnEdited(object sender, EventArgs e)
        {
            CardMoneyNumBox.RefreshData();
        }
    }
}
