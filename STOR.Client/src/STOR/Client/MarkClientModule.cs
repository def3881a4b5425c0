/*
 * Client module for drug-marking work: it adds menu, toolbar and list commands for mark messages,
 * RV messages and inventory documents, and it runs many named processes itself instead of on the
 * server. Prepare is the main switch. Most cases set SendOnServer to false and do the work
 * locally: certificate login and token reuse, detached signing of documents, direct HTTPS calls to
 * RV devices, and status updates. A group of service cases only adds ClientId and token before
 * letting the process continue. Notify and PostExecute turn process results into forms or message
 * boxes. Token and Certificate are cached between the Authorization case and the sending cases.
 * The static rvInfo and the two timers drive automatic sending to RV devices and status polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GEst.Client.ClientModules;
using GEst;
using GEst.Common;
using GEst.Common.Cache;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.Defaults;
using GEst.Description;
using GEst.Expression;
using GEst.Extensions.StandardMessage;
using GEst.Processes;
using GEst.Processes.LowLevel;
using GEst.Processes.SecurityManagement;
using GEst.Processes.UI;
using GEst.Security;
using GEst.SecurityManagement;
using GEst.Type;
using GEst.UI.Common;
using Newtonsoft.Json;
using STOR.Entities;
using VCLib.Client;
using VCLib.Exceptions;
using VCLib.Extensions.BaseObject;
using VCLib.WinForms.Controls.ColoredPrivateItems;
using VCLib.Common;
using VCLib.Processes;
using ContextMenuStrip = GEst.Client.UI.ContextMenuStrip;
using System.Net;
using System.Net.Security;
using System.Diagnostics;

using System.Security.Cryptography;
using GostCryptography.Pkcs;
using GostCryptography.Gost_R3411;

using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Oid = System.Security.Cryptography.Oid;
using VCLib.Expressions;
using VCLib.WinForms.Controls;
using StorageClientModule = STOR.Client.StorageClientModule;



namespace STOR.Client
{
    /// <summary>
    /// DefineCommands fulfils ICommandsProvider and supplies per-object menu items. Prepare, Notify
    /// and PostExecute receive processes whose names are registered in GetProcessKeys and
    /// GetNotifyKeys. Many cases start nested processes such as Authorization or
    /// SendDocumentToMarkProcces, which re-enter Prepare on this same instance, so the instance
    /// fields stay shared across those calls.
    /// </summary>
    class MarkClientModule : ClientModuleBase, ICommandsProvider
    {
        // статус отправки хранится в STOR.REGISTRATOR_MESSAGE и STOR.MARK_MESSAGE
        //0 - черновик
        //1 - отправлен
        //2 - ответ содержит ошибки
        //3 - ошибки отсутствуют, ожидайте результат
        //4 - результат содержит ошибки
        //5 - отменен

        public const string Context = "Mark";

        /// <summary>
        /// Session token from the last successful login. The Authorization case reuses it while
        /// time_start plus life_time minutes is more than one minute ahead of the client clock.
        /// MarkLogout clears it. Every process that needs the marking service copies its Guid into
        /// a "token" parameter.
        /// </summary>
        private MarkServiceType.ResponseToken Token;
        /// <summary>
        /// Certificate the user picked at the last fresh login. It signs both the login code and
        /// every outgoing document. When a cached Token is reused, no dialog is shown, and this
        /// certificate from the earlier login keeps being used.
        /// </summary>
        private X509Certificate2 Certificate;

        /// <summary>
        /// Identity of this module, used by IsLoaded to ask the module processor whether the module
        /// is active on this client.
        /// </summary>
        public static ComponentKey Key = new ComponentKey("STOR", "MarkClientModule");
        /// <summary>
        /// Windows Forms timer, so TimerSend_Tick runs on the UI thread. Its interval is set from
        /// the Period parameter in StartAutoSendRVMessageProcess, as minutes times 60000
        /// milliseconds.
        /// </summary>
        private System.Windows.Forms.Timer timerSend = new System.Windows.Forms.Timer();
        /// <summary>
        /// Companion timer for TimerLoad_Tick, which polls RV devices for the status of messages
        /// already sent. It uses the same interval as timerSend.
        /// </summary>
        private System.Windows.Forms.Timer timerLoad = new System.Windows.Forms.Timer();
        /// <summary>
        /// Static flags filled from the feature table in InitializeModule. Being static, they are
        /// shared by every instance and can be read through the type. Of the three, only Inventory
        /// decides anything in this class: it controls whether the inventory list command is added.
        /// </summary>
        public static bool CanDeleteErrorMessage;
        public static bool Inventory;
        public static bool FillSgtins;
        /// <summary>
        /// Holds the running auto-send settings. It is non-null only between
        /// StartAutoSendRVMessageProcess and StopAutoSendRVMessageProcess. Both tick handlers do
        /// nothing while it is null, and OnStop checks it to decide whether a stop is needed.
        /// </summary>
        public static RvSendInfo rvInfo = null;

        
        /// <summary>
        /// Component info of the storage module, resolved in Initialize. CreateRvMessageProcess
        /// uses it to reach StorageClientModule.FillParametrsForRVMessageProcess, so that case
        /// needs Initialize to have run first.
        /// </summary>
        ComponentInfo _storageClientModule;

        // подгрузить склиенсткое подключение к складу
        public override void Initialize(ComponentInfo info)
        {
            base.Initialize(info);
            // This is the same key GetReferences lists as a dependency, so the lookup matches the
            // declared reference.
            _storageClientModule = info.Provider.GetComponentInfo(StorageClientModule.Key);
            
        }

        // подгрузить необходимые процессы с сервера
        public override void InitializeModule(CommandCollection commands, Hashtable features)
        {
            // A flag is turned on by the mere presence of a key: any non-null value counts. For
            // example, features["Inventory"] = false still makes Inventory true, and only a
            // missing key or a null value leaves it false.
            CanDeleteErrorMessage = features[@"CanDeleteErrorMessage"] != null;
            Inventory = features[@"Inventory"] != null;
            FillSgtins = features[@"FillSgtins"] != null;
            // All commands, and the two timer Tick subscriptions, are set up only when the user
            // has a storage. Without one, only the warning below is shown. In that case the timers
            // exist but have no handlers attached.
            if (LocalConfiguration.Storage != null)
            {
                CommandCollection collection = commands.GetCollectionForMenu(@"Настройки");

                // Adds the menu entry that opens the RV send form. It is handled by the
                // SendRVMessagesFormProcess case in Prepare.
                collection.AddToMenu(new ProcessCommand(@"Отправка сообщений на РВ", @"SendRVMessagesFormProcess"));

                // The user-list command is only added when the administrator module is loaded on
                // this client.
                if (AdministratorClientModule.IsLoaded())
                {
                    collection.AddToMenu(new ProcessCommand(@"Просмотр списка пользователей, работающих с РВ", @"ManageRVUserProcess"));
                }

                CommandCollection toolBarCollection = commands.GetCollection(@"ТулбарДляСклада");
                // Toolbar buttons take their icon by assembly name and embedded resource name.
                // With the chosen display style, the toolbar shows text and the menu shows the
                // image.
                toolBarCollection.AddToToolBar(
                           new ProcessCommand(@"Группированные товарные запасы", @"OpenGroupRemains"),
                           @"STOR.Client", @"STOR.Client.Resources.Remains1.ico",
                           CommandDisplayStyle.TextForToolBarImageForMenu
                       );

                // Далее идет добавление кнопки "Документы"
                toolBarCollection.AddToToolBar(
                    new ProcessCommand(@"Документы МДЛП", @"Documents"),
                    @"STOR.Client",
                    @"STOR.Client.Resources.incomdocs.ico",
                    CommandDisplayStyle.TextForToolBarImageForMenu
                );

                Criteria criteria;
                StandardListFormParameters listParameters;

                // Both list commands and the optional inventory list below go into the nested
                // collection, first under "Складской учет" and then under "Маркировка".
                CommandCollection markCommands = commands.GetCollection(@"Складской учет").GetCollection(@"Маркировка");

                criteria = new GEst.Expression.Criteria();
                listParameters = new StandardListFormParameters();
                listParameters.Context = Context;
                listParameters.Caption = @"Документы в МДЛП";
                listParameters.Entity = MARK_MESSAGE.EntityName;
                // The Case yields true when the message's sender storage ID or receiver storage ID
                // equals the CURRENT_STORAGE_MARK_ID placeholder, or when sipBaseUsers equals
                // CURRENT_USER; otherwise it yields false. The criterion then compares the Case
                // result with true, so the three alternatives act as a logical OR.
                GEst.Expression.Criteria hiddenServerCriteria23 = new GEst.Expression.Criteria();
                GEst.Expression.Case sender0 = new GEst.Expression.Case().If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.MARK_MESSAGE.siaSenderStorageId), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_STORAGE_MARK_ID"))), new GEst.Expression.ConstOperand(true))
                    .If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.MARK_MESSAGE.siaReceiverStorageId), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_STORAGE_MARK_ID"))), new GEst.Expression.ConstOperand(true))
                    .If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.MARK_MESSAGE.sipBaseUsers), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_USER"))), new GEst.Expression.ConstOperand(true)).Else(new GEst.Expression.ConstOperand(false));
                hiddenServerCriteria23.Add(new GEst.Expression.Criterion(sender0, new GEst.Expression.ConstOperand(true)));

                // Two filters are attached to the list. The hidden one is the storage/user Case
                // above. The preferred one is narrower and matches only sipBaseUsers against
                // CURRENT_USER.
                listParameters.HiddenFilterLexem = hiddenServerCriteria23;
                listParameters.PreferedFilterLexem = new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.MARK_MESSAGE.sipBaseUsers), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_USER")));
                // MultiSelect lets the user run a command over several rows at once. This is why
                // UndoSendMessageToRvProcess has a GROUP branch for REGISTRATOR_MESSAGE.
                listParameters.MultiSelect = true;
                markCommands.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(listParameters)));


                criteria = new GEst.Expression.Criteria();

                listParameters = new StandardListFormParameters();
                listParameters.Context = Context;
                listParameters.Caption = @"Документы в РВ";
                listParameters.Entity = REGISTRATOR_MESSAGE.EntityName;
                GEst.Expression.Criteria hiddenServerCriteria = new GEst.Expression.Criteria();
                // This Case has five alternatives instead of three. It matches the current user,
                // the storage mark ID reached through the linked invoice, the one reached through
                // the linked invoice item's invoice, and the sender or receiver storage of the
                // linked MARK_MESSAGE.
                GEst.Expression.Case sender = new GEst.Expression.Case().If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.REGISTRATOR_MESSAGE.sipBaseUsers), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_USER"))), new GEst.Expression.ConstOperand(true))
                    .If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.REGISTRATOR_MESSAGE.sipInvoice, STOR.Entities.STORAGE_INVOICE.sipStorage, STOR.Entities.STORAGE.siaMarkID), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_STORAGE_MARK_ID"))), new GEst.Expression.ConstOperand(true))
                    .If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.REGISTRATOR_MESSAGE.sipInvoiceItem, STOR.Entities.INVOICE_ITEM.sipStorageInvoice, STOR.Entities.STORAGE_INVOICE.sipStorage, STOR.Entities.STORAGE.siaMarkID), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_STORAGE_MARK_ID"))), new GEst.Expression.ConstOperand(true))
                    .If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.REGISTRATOR_MESSAGE.sipMarkMessage, STOR.Entities.MARK_MESSAGE.siaSenderStorageId), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_STORAGE_MARK_ID"))), new GEst.Expression.ConstOperand(true))
                    .If(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.REGISTRATOR_MESSAGE.sipMarkMessage, STOR.Entities.MARK_MESSAGE.siaReceiverStorageId), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_STORAGE_MARK_ID"))), new GEst.Expression.ConstOperand(true)).Else(new GEst.Expression.ConstOperand(false));
                hiddenServerCriteria.Add(new GEst.Expression.Criterion(sender, new GEst.Expression.ConstOperand(true)));

                listParameters.HiddenFilterLexem = hiddenServerCriteria;
                listParameters.PreferedFilterLexem = new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.REGISTRATOR_MESSAGE.sipBaseUsers), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_USER")));
                listParameters.MultiSelect = true;
                markCommands.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(listParameters)));

                // The inventory list exists only when the Inventory feature is present. Its hidden
                // filter compares the storage object with CURRENT_STORAGE, not the mark ID
                // placeholder. The Or-type Criteria holds a single criterion, so the Or has no
                // effect yet.
                if (Inventory)
                {
                    criteria = new GEst.Expression.Criteria();

                    listParameters = new StandardListFormParameters();
                    listParameters.Context = Context;
                    listParameters.Caption = @"Проверка остатков в реестре КИЗ";
                    listParameters.Entity = MDLP_INVENTORY_DOCUMENT.EntityName;
                    GEst.Expression.Criteria hiddenServerCriteria2 = new GEst.Expression.Criteria(GEst.Expression.ConditionType.Or);
                    hiddenServerCriteria2.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.MDLP_INVENTORY_DOCUMENT.sipStorage), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_STORAGE"))));
                    listParameters.HiddenFilterLexem = hiddenServerCriteria2;

                    listParameters.PreferedFilterLexem = new GEst.Expression.Criterion(new GEst.Expression.Path(STOR.Entities.MDLP_INVENTORY_DOCUMENT.sipBaseUsers), new GEst.Expression.ParamHolderParam(new GEst.Expression.StepString("CURRENT_USER")));
                    listParameters.MultiSelect = true;
                    markCommands.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(listParameters)));
                }

                // Each call to InitializeModule adds one more subscription to each timer. The
                // handlers check rvInfo themselves, so a tick before auto-send starts does
                // nothing.
                timerSend.Tick += new EventHandler(TimerSend_Tick);
                timerLoad.Tick += new EventHandler(TimerLoad_Tick);

            }
            else
            {
                MessageBox.Show("Для корректного использования модуля маркировки \r\n у пользователя должно быть установлен склад!",
                    @"MarkClientModule");
            }
        }

        // проверить загрузку модуля на клиенте
        public static bool IsLoaded()
        {
            // The answer comes from the module processor and uses the static Key, so callers need
            // no instance.
            return ClientModulesProcessor.IsModuleLoaded(Key);
        }


        // перечень процессов входящих в данных модуль
        public override List<ProcessKey> GetProcessKeys()
        {
            // Every name added here has a case in Prepare or PostExecute. The second argument is
            // an entity name, or null for processes not tied to one. Processes this file creates
            // but does not list, such as MarkAuthorization, CreateMarkDocuments or
            // CanSendRVMessageProcess, have no case in Prepare.
            List<ProcessKey> result = base.GetProcessKeys();
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", @"STOR.ACCOUNTING_SYSTEM"));
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", @"STOR.SHIPPING_CONTAINER"));
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", @"STOR.WRITE_OFF_REGISTRATORS_DICTIONARY"));
            // COMMAND_OPEN_FORM for STORAGE falls through Prepare without choosing a form. Its
            // form comes from Notify, which is registered for the same key in GetNotifyKeys.
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", @"STOR.STORAGE"));
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", @"STOR.REGISTRATOR_MESSAGE"));
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", @"STOR.MDLP_INVENTORY_DOCUMENT"));
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", @"STOR.MDLP_INVENTORY_ELEMENTS"));


            result.Add(new ProcessKey(@"Authorization", null));
            result.Add(new ProcessKey(@"SendAndCreateDocumentToMark", null));
            result.Add(new ProcessKey(@"GetDocuments", null));
            result.Add(new ProcessKey(@"Documents", null));
            result.Add(new ProcessKey(@"CancelSendDocument", MARK_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"GetStatusDocument", MARK_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"GetTicket", null));
            
            result.Add(new ProcessKey(@"DownloadDocumentProcess", null));
            result.Add(new ProcessKey(@"MarkLogout", STOR.Entities.STORAGE.EntityName));
            result.Add(new ProcessKey(@"OpenDocumentProcess", MARK_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"FullInfoSGTINProcess", null));
            result.Add(new ProcessKey(@"FullInfoGTINProcess", null));
            result.Add(new ProcessKey(@"UnpackSSCCProcess", null));
            result.Add(new ProcessKey(@"UnpackSSCCAllProcess", STOR.Entities.STORAGE_INVOICE.EntityName));
            result.Add(new ProcessKey(@"SendDocumentToMarkProcces", MARK_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"UndoSendMessageToRvProcess", REGISTRATOR_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"GetRVStatusProcess", WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName));
            result.Add(new ProcessKey(@"GetRVSettingsProcess", WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName));
            result.Add(new ProcessKey(@"GetInformationRvProcess", WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName));
            result.Add(new ProcessKey(@"SendMessageToRvProcess", REGISTRATOR_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"GetMessageStatusFromRvProcess", REGISTRATOR_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"EditRvMessageProcess", REGISTRATOR_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"LinkRVMessageWithMarkMessageProcess", REGISTRATOR_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"LinkRVMessageWithMarkMessageTiketProcess", REGISTRATOR_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"SendRVMessagesFormProcess", null));
            result.Add(new ProcessKey(@"PublikInfoSGTINByFilterProcess", null));
            result.Add(new ProcessKey(@"StartAutoSendRVMessageProcess", WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName));
            result.Add(new ProcessKey(@"StopAutoSendRVMessageProcess", WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName));
            result.Add(new ProcessKey(@"ReintroductionDrugProcess", null));
            result.Add(new ProcessKey(@"CreateRvMessageProcess", STOR.Entities.STORAGE_INVOICE_FOR_MEDICAL_USE.EntityName));
            result.Add(new ProcessKey(@"RefusalIncomeMessageProcess", MARK_MESSAGE.EntityName));
            result.Add(new ProcessKey(@"GetAllPackageInfoFromMarkProcess", STOR.Entities.STORAGE_INVOICE.EntityName));
            result.Add(new ProcessKey(@"ManageRVUserProcess", null));
            result.Add(new ProcessKey(@"CheckExistsSSCCProcess", STOR.Entities.SHIPPING_CONTAINER.EntityName));
            result.Add(new ProcessKey(@"GetSgtinInfoByStorageProcess", STOR.Entities.STORAGE.EntityName));
            result.Add(new ProcessKey(@"FillMdlpInventoryDocumentProcess", STOR.Entities.MDLP_INVENTORY_DOCUMENT.EntityName));
            result.Add(new ProcessKey(@"DeleteMdlpInventoryDocumentProcess", STOR.Entities.MDLP_INVENTORY_DOCUMENT.EntityName));
            result.Add(new ProcessKey(@"FillSgtinInfoFromMdlpProcess", STOR.Entities.STORAGE_INVOICE.EntityName));
            result.Add(new ProcessKey(@"FillSsccInfoFromMdlpProcess", STOR.Entities.SHIPPING_CONTAINER.EntityName));
            
            return result;
        }

        // перечень уведомления
        public override List<ProcessKey> GetNotifyKeys()
        {
            // This single notify key is what routes storage form opening into Notify, where the
            // RVMessages context produces SendToRvDocumentForm.
            List<ProcessKey> result = base.GetNotifyKeys();
            result.Add(new ProcessKey(@"COMMAND_OPEN_FORM", STOR.Entities.STORAGE.EntityName));
            return result;
        }

        public override IList<ComponentKey> GetReferences()
        {
            // Declares the storage module as a dependency. This matches the GetComponentInfo
            // lookup in Initialize and the later use in CreateRvMessageProcess.
            IList<ComponentKey> result = base.GetReferences();
            result.Add(STOR.Client.StorageClientModule.Key);
            return result;
        }

        
        /// <summary>
        /// работа процессоров клиента 
        /// </summary>
        /// <param name="process"></param>
        /// <param name="processOutput"></param>
        public override void Prepare(VCLib.Common.Process process, ProcessOutput processOutput)
        {
            // Each case either finishes the work here and sets SendOnServer to false, or only adds
            // parameters and leaves SendOnServer as it was. The parameter-only cases are
            // MarkLogout and the token group starting at FillSsccInfoFromMdlpProcess. The GetRV
            // cases put their result under processOutput["message"] for PostExecute.
            switch (process.Name)
            {
                case @"RefusalIncomeMessageProcess":
                    process.SendOnServer = false;
                    
                    // If the object is not a MARK_MESSAGE, the case does nothing and falls to the
                    // break. The FetchAttributes list loads exactly what the checks below read:
                    // schema code, linked message and receiver storage.
                    STOR.Entities.MARK_MESSAGE mm = process.Object as STOR.Entities.MARK_MESSAGE;
                    if (mm != null)
                    {
                        mm.FetchAttributes = new PathsCollection(STOR.Entities.MARK_MESSAGE.siaMessage);
                        mm.FetchAttributes.Add(STOR.Entities.MARK_MESSAGE.siaObjId);
                        mm.FetchAttributes.Add(STOR.Entities.MARK_MESSAGE.sipSchema, STOR.Entities.MARK_SCHEMES.siaCode);
                        mm.FetchAttributes.Add(STOR.Entities.MARK_MESSAGE.sipMarkMessage);
                        mm.FetchAttributes.Add(STOR.Entities.MARK_MESSAGE.siaReceiverStorageId);
                        mm.Fetch();
		                
                        // Only the receiving storage may refuse. The check compares the MarkID of
                        // the user's storage with the message's ReceiverStorageId.
                        if (LocalConfiguration.Storage.MarkID.Value != mm.ReceiverStorageId.Value)
                        {
                            MessageBox.Show("Документ принадлежит другому складу. Отказ запрещен!",
                            @"Отказ от прихода товара!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

						// Only messages whose schema code is SERVICE_NEW_OPERATION_TYPE can be
						// refused. Any other type hits the else branch below with an error box.
						if (mm.Schema.Code.Value == (int)STOR.Entities.MDLP.MdlpMessageTypeId.SERVICE_NEW_OPERATION_TYPE)
						{
							// A linked MarkMessage means a refusal was already created for this
							// message. The code links the new refusal at step 321, so a second
							// attempt on the same message stops here.
							if (mm.MarkMessage != null)
                            {
								MessageBox.Show("Сообщение уже обработано!",
                                @"Отказ от прихода товара!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
							}
							DeleteReasonForm deleteReasonForm = new DeleteReasonForm();
							// If the user cancels the reason dialog, nothing is created or sent
							// and the case ends quietly.
							if (deleteReasonForm.ShowDialog() == DialogResult.OK)
							{
								// The refusal document is built by the CreateMarkDocuments
								// process. It gets the user ID as a string, the
								// ServiceReceivingRefuseAccept schema code as an int, and the
								// typed reason as userText.
								VCLib.Common.Process p1 = new VCLib.Common.Process(@"CreateMarkDocuments", mm);
								p1.SetParameterValue(@"user", LocalConfiguration.CurrentUser.UserID.Value.ToString());
								p1.SetParameterValue(@"Schema", (int)STOR.Entities.MDLP.MdlpMessageSchemaId.ServiceReceivingRefuseAccept);
								p1.SetParameterValue("userText", deleteReasonForm.ReasonTextBox.Text);

								// The process output is indexed by the process itself. A result
								// that is null or not a MARK_MESSAGE means nothing was created,
								// and then the case ends without any message.
								STOR.Entities.MARK_MESSAGE tempObj = p1.Run()[p1] as STOR.Entities.MARK_MESSAGE;

								if (tempObj != null)
								{
									// The link is saved before sending, so a failure during
									// sending still leaves the original marked as handled for the
									// check at 303.
									mm.MarkMessage = tempObj;
									mm.Save();
									// A fresh instance is obtained by the new message's ID, and
									// SendDocumentToMarkProcces re-enters Prepare. That case
									// fetches the status and signs the message with the
									// Certificate set during authorization.
									p1 = new VCLib.Common.Process(@"SendDocumentToMarkProcces", 
										BaseObject.GetInstance(STOR.Entities.MARK_MESSAGE.EntityName, tempObj.MarkMessageID.Value));
									p1.Run();
								}
								
							}

						}
						else
						{
							MessageBox.Show("Сообщения выбранного типа не обрабатываются!",
							@"Отказ от прихода товара!", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
                    }
                    break;
                case @"Authorization":
                    process.SendOnServer = false;
                    // A missing storage throws at once, because MarkAuthorization and GetMarkToken
                    // both run against LocalConfiguration.Storage.
                    if (LocalConfiguration.Storage == null)
                    {
                        throw new ClientInformationException(
                            @"У пользователя не установлен склад!",                            @"Ошибка выполнения операции");
                    }
                    // The cached token is reused only if it stays valid for more than one more
                    // minute. Example: time_start 12:00 and life_time 30 give an expiry of 12:30.
                    // At 12:28 the check compares 12:30 with 12:29 and reuses the token. At
                    // 12:29:30 it compares 12:30 with 12:30:30 and forces a new login.
                    if (Token != null && Token.time_start.AddMinutes(Token.life_time) > LocalConfiguration.GetDateTime().AddMinutes(1))
                    {
                        processOutput[process] = true;
                        break;
                    }

                    // The user picks a certificate in a dialog. Cancelling stores false as the
                    // output, so Authorization() returns false and the callers raise their "Ошибка
                    // авторизации" exception.
                    X509Certificate2 cert = SelectCertificateForm.SelectCertificate(this, @"Подпись", @"Выберите сертификат лечебного учреждения", Context);

                    if (cert == null)
                    {
                        processOutput[process] = false;
                        break;
                    }
                    Certificate = cert;
                    // Step one of the login: the server returns a one-time code for the
                    // certificate thumbprint. An empty code breaks out without setting the output.
                    // Authorization() then reads null and returns false.
                    VCLib.Common.Process prp = new VCLib.Common.Process(@"MarkAuthorization", LocalConfiguration.Storage);
                    prp.SetParameterValue(@"user_id", Certificate.Thumbprint);
                    var result_code = prp.Run()[prp];
                    string str_code = (string)result_code;
                    if (string.IsNullOrEmpty(str_code))
                        break;

                    // Step two exchanges the code for a token. The code's UTF-8 bytes are signed
                    // as a detached CMS signature with the chosen certificate, and that signature
                    // is sent as Base64.
                    prp = new VCLib.Common.Process(@"GetMarkToken", LocalConfiguration.Storage);
                    prp.SetParameterValue(@"code", str_code);

                    
                    byte[] data = Encoding.GetEncoding(@"UTF-8").GetBytes(str_code.ToString());
                    byte[] signature = GetDetachedSign(Certificate, data, "1.2.840.113549.1.7.2");
                    prp.SetParameterValue(@"signature", Convert.ToBase64String(signature));
                    

                    var tokenRes = prp.Run()[prp];
                    string tokenValue = (string)tokenRes;
                    // An empty token string again leaves the output unset, which counts as
                    // failure. A non-empty value must parse as a Guid, or the constructor throws.
                    if (string.IsNullOrEmpty(tokenValue))
                        break;
                    // Token validity is tracked on the client. It starts from
                    // LocalConfiguration.GetDateTime, and life_time is fixed at 30, read as
                    // minutes by the AddMinutes checks above.
                    Token = new MarkServiceType.ResponseToken();
                    Token.token = new Guid(tokenValue);
                    Token.time_start = LocalConfiguration.GetDateTime();
                    Token.life_time = 30;

                        processOutput[process] = true;
                        break;
                    case @"MarkLogout":
                    // The token is passed on only while it has not expired, and only then is it
                    // cleared, so the next Authorization logs in again. An expired token is left
                    // in place. It is harmless there, because the reuse check at 346 already
                    // rejects it.
                    if (Token != null && Token.time_start.AddMinutes(Token.life_time) > LocalConfiguration.GetDateTime())
                    {
                        // добавлен токен, чтобы пустить прошлую авторизацию на сервере
                        process.SetParameterValue("token", Token.token.ToString());
                        Token = null;
                    }
                            break;
                    case @"SendDocumentToMarkProcces":
	                    process.SendOnServer = false;
	                    // The cast throws if the object is not a MARK_MESSAGE. Only Status and
	                    // Message are fetched, because those are all the send needs.
	                    STOR.Entities.MARK_MESSAGE sendMarkMessage = (STOR.Entities.MARK_MESSAGE)process.Object;
	                    sendMarkMessage.FetchAttributes = new PathsCollection();
	                    sendMarkMessage.FetchAttributes.Add(STOR.Entities.MARK_MESSAGE.sichStatus);
	                    sendMarkMessage.FetchAttributes.Add(STOR.Entities.MARK_MESSAGE.siaMessage);
	                    sendMarkMessage.Fetch();
	                    // A message can be sent only in the Draft or ResultWithErrors state. Any
	                    // other state throws "Документ уже был отправлен!" in the else branch.
	                    if (sendMarkMessage.Status.Value == (int)MarkMessageStatus.Draft ||
	                        sendMarkMessage.Status.Value == (int)MarkMessageStatus.ResultWithErrors)
	                    {
		                    // Authorization() runs the Authorization process through this same
		                    // Prepare. On success, both Token and Certificate are available for
		                    // the signing below.
		                    if (Authorization())
		                    {
			                    byte[] data1 = Encoding.GetEncoding(@"UTF-8").GetBytes(sendMarkMessage.Message.Value);
			                    // The signature is detached, so the encoded CMS does not carry the
			                    // document. This is why the document and the signature travel as
			                    // two separate parameters.
			                    byte[] sign = GetDetachedSign(Certificate, data1, "1.2.840.113549.1.7.2");
			                    VCLib.Common.Process p;
			                    // The route is chosen by the combined size of the document and the
			                    // signature. Example: a 900,000-byte document with a 5,000-byte
			                    // signature totals 905,000, below 1,048,576, so SentMessageToMark
			                    // is used. One byte over the limit switches to
			                    // SentBigMessageToMark, which also gets a Base64 GOST R 34.11-94
			                    // hash of the document.
			                    if ((data1.Length + sign.Length) > 1024 * 1024)
			                    {
				                    p = new VCLib.Common.Process(@"SentBigMessageToMark", sendMarkMessage);
				                    Gost_R3411_94_HashAlgorithm gHash = new Gost_R3411_94_HashAlgorithm();
				                    byte[] hash = gHash.ComputeHash(data1);
				                    p.SetParameterValue(@"hash", Convert.ToBase64String(hash));
			                    }
			                    else
			                    {
				                    p = new VCLib.Common.Process(@"SentMessageToMark", sendMarkMessage);
			                    }
			                    
			                    // The token, the document, the signature and the accounting-system
			                    // ClientId of the user's storage are all sent as strings. The
			                    // binary values are Base64-encoded.
			                    p.SetParameterValue(@"token", Token.token.ToString());
			                    p.SetParameterValue(@"document", Convert.ToBase64String(data1));
			                    p.SetParameterValue(@"sign", Convert.ToBase64String(sign));
			                    p.SetParameterValue(@"ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
			                    p.Run();
			                    // The confirmation box appears whenever Run returns. It does not
			                    // look at any result value from the send process.
			                    MessageBox.Show(@"Сообщение отправлено в МДЛП",
				                    @"Сообщение", MessageBoxButtons.OK, MessageBoxIcon.Information);

		                    }
		                    else
		                    {
			                    process.SendOnServer = false;
			                    throw new ClientInformationException(
				                    @"Ошибка авторизации!",
				                    @"Ошибка выполнения операции");
		                    }
	                    }
	                    else
	                    {
		                    throw new ClientInformationException(
			                    @"Документ уже был отправлен!",
			                    @"Ошибка выполнения операции");
	                    }
                    break;
                case @"SendAndCreateDocumentToMark":
	                process.SendOnServer = false;
	                // Parameters read: Storage (required), Schema (unboxed to int, so it must be
	                // an int), Message (optional, used only for linking), userText (defaults to
	                // empty) and Params (optional extra key/value pairs).
	                BaseObject obj = (BaseObject)process.Object;
	                STOR.Entities.STORAGE storage = process.GetParameter("Storage") as STOR.Entities.STORAGE;
	                int schema = (int)process.GetParameter("Schema");
	                BaseObject message = process.GetParameter("Message") as BaseObject;
	                string userText = process.GetParameterValue("userText") != null
		                ? (string)process.GetParameterValue("userText")
		                : string.Empty;
	                if (storage == null)
	                {
		                throw new ClientInformationException(
			                @"Склад не установлен!",
			                @"Ошибка выполнения операции");
	                }
	                // The document may only be sent for the user's own storage. A different
	                // storage object throws before anything is created.
	                if (!BaseObject.Equals(storage, LocalConfiguration.Storage))
	                {
		                throw new ClientInformationException(
			                @"Склад пользователя не равен складу в накладной!",
			                @"Ошибка выполнения операции");
	                }
	                VCLib.Common.Process createProcess = new VCLib.Common.Process(@"CreateMarkDocuments", obj);
	                createProcess.SetParameterValue(@"user", LocalConfiguration.CurrentUser.UserID.Value.ToString());
	                createProcess.SetParameterValue(@"Schema", schema);
	                createProcess.SetParameterValue(@"userText", userText);
	                // Extra parameters from the caller, for example the withdrawal reasons from
	                // ReintroductionDrugProcess, are copied onto CreateMarkDocuments after the
	                // fixed user, Schema and userText values.
	                var parameters = process.GetParameterValue("Params") as Dictionary<string, object>;
	                if (parameters != null)
	                {
		                foreach (var pair in parameters)
		                {
			                createProcess.SetParameterValue(pair.Key, pair.Value);
		                }
	                }
	                STOR.Entities.MARK_MESSAGE createdMessage = createProcess.Run()[createProcess] as STOR.Entities.MARK_MESSAGE;
	                if (createdMessage != null)
	                {
		                // The new message is sent at once through SendDocumentToMarkProcces.
		                // Because the process is Draft, the status check in that case lets it
		                // through.
		                createProcess = new VCLib.Common.Process(@"SendDocumentToMarkProcces", createdMessage);
						createProcess.Run();
						// The new MARK_MESSAGE is linked back to the triggering Message. The
						// instance is taken in the target's own Apartment before saving. The break
						// inside each branch leaves the whole switch. When Message is null or of
						// another type, no link is written.
						STOR.Entities.REGISTRATOR_MESSAGE registratorMessage = message as STOR.Entities.REGISTRATOR_MESSAGE;
						if (registratorMessage != null)
						{
							registratorMessage.MarkMessage = STOR.Entities.MARK_MESSAGE.GetInstance(createdMessage.MarkMessageID.Value, registratorMessage.Apartment);
							registratorMessage.Save();
							break;
						}
						STOR.Entities.MARK_MESSAGE markMessage = message as STOR.Entities.MARK_MESSAGE;
		                if (markMessage != null)
		                {
			                markMessage.MarkMessage = STOR.Entities.MARK_MESSAGE.GetInstance(createdMessage.MarkMessageID.Value, markMessage.Apartment);
			                markMessage.Save();
			                break;
		                }
					}
	                else
	                {
		                // This is the only failure reported when creation returns nothing. Errors
		                // raised while sending propagate from createProcess.Run.
		                throw new ClientInformationException(
			                @"Не удалось создать документ!",
			                @"Ошибка выполнения операции");
	                }
	                break;

				 case @"FillSsccInfoFromMdlpProcess":
				 case @"GetDocuments":
			    case @"CancelSendDocument":
				case @"DownloadDocumentProcess":
                case @"GetTicket":
				case @"GetStatusDocument":
				case @"UnpackSSCCProcess":
				case @"FullInfoSGTINProcess":
				case @"UnpackSSCCAllProcess":
				case @"FullInfoGTINProcess":
				case @"PublikInfoSGTINByFilterProcess":
				case @"LinkRVMessageWithMarkMessageProcess":
				case @"LinkRVMessageWithMarkMessageTiketProcess":
			    case @"CheckExistsSSCCProcess":
			    case @"GetSgtinInfoByStorageProcess":
				case @"FillSgtinInfoFromMdlpProcess":
				case @"FillMdlpInventoryDocumentProcess":
					
                    // This group runs on the server or elsewhere, but needs the caller's ClientId
                    // and a token. ClientId is filled from the storage's accounting system only
                    // when the caller did not supply one.
                    if (process.GetParameterValue(@"ClientId") == null)
                    {
                        process.SetParameterValue(@"ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
                    }
	                // SendOnServer is not changed on success, so the process carries on past
	                // Prepare with both parameters set. On a failed login it is switched off
	                // before throwing.
	                if (Authorization())
	                {
		                process.SetParameterValue(@"token", Token.token.ToString());
	                }
	                else
	                {
		                process.SendOnServer = false;
		                throw new ClientInformationException(
			                @"Ошибка авторизации!",
			                @"Ошибка выполнения операции");
	                }
                    break;
                case @"Documents":
                    process.SendOnServer = false;
                    if (LocalConfiguration.Storage != null)
                    {
                        // The form gets this module as SchemaComponent, which is the pattern for
                        // every form opened in this class.
                        DocumentsForm uf = new DocumentsForm(null);
                        uf.SchemaComponent = this;
                        OpenFormProcess.Run(uf, false);
                    }
                    else
                    {
                        throw new ClientInformationException(@"У пользователя не установлен склад", @"Ошибка выполнения операции");
                    }
                    break;

                case @"OpenDocumentProcess":
                    process.SendOnServer = false;
                    // The cast requires a MARK_MESSAGE. The form shows the message with XML
                    // formatting.
                    XmlViewForm documentForm = new XmlViewForm((STOR.Entities.MARK_MESSAGE)process.Object, Language.XML);
                    documentForm.SchemaComponent = this;
                    OpenFormProcess.Run(documentForm, true);
                    break;
                    
                case @"SendMessageToRvProcess":
                    process.SendOnServer = false;
                    STOR.Entities.REGISTRATOR_MESSAGE obj1 = (STOR.Entities.REGISTRATOR_MESSAGE)process.Object;
                    // Fetch defaults to true. The timer callers pass false because their query
                    // already loaded the same attributes through GetPCForRegistratorMessage, which
                    // saves a second round trip per message.
                    bool fetch = true;
                    object fetchParam = process.GetParameter(@"Fetch");
                    if (fetchParam is bool)
                    {
                        bool value = (bool)fetchParam;
                        fetch = value;
                    }
                    if (fetch)
                    {
                        obj1.FetchAttributes = GetPCForRegistratorMessage();
                        obj1.Fetch();
                    }
					
					// A message can be (re)sent from Draft, ResultWithErrors or Cancel. Any other
					// status throws "already sent".
					if (obj1.Status.Value == (int)MdlpMessageStatus.Draft || obj1.Status.Value == (int)MdlpMessageStatus.ResultWithErrors || obj1.Status.Value == (int)MdlpMessageStatus.Cancel)
					{
						try
						{
							// The device URL is built from the WRITE_OFF_REGISTRATORS_DICTIONARY
							// record. It uses https, the Adress with ":Port" appended only when
							// Port is set, the path /v1/requests, and "?deviceId=" plus the ID
							// only when DeviceId is non-empty.
							string host = obj1.WriteOffRegistratorsDictionary.Port.IsNull
								? obj1.WriteOffRegistratorsDictionary.Adress.Value
								: $@"{obj1.WriteOffRegistratorsDictionary.Adress.Value}:{obj1.WriteOffRegistratorsDictionary.Port.Value}";
							string deviceId = string.IsNullOrEmpty(obj1.WriteOffRegistratorsDictionary.DeviceId.Value)
								? string.Empty
								: $@"?deviceId={obj1.WriteOffRegistratorsDictionary.DeviceId.Value}";
							string url = $@"https://{host}/v1/requests{deviceId}";
							// The Request JSON is posted. The response is closed without being
							// read, so reaching the next line means only that the call did not
							// throw.
							RequestToRv(obj1.Request.Value, url, 
								@"POST", 
								obj1.WriteOffRegistratorsDictionary.Login.Value,
								obj1.WriteOffRegistratorsDictionary.Password.Value
							).Close();
							// On success, the send time is stamped with the client clock and the
							// status moves to WaitingForProcessing. In that status, TimerLoad_Tick
							// and GetMessageStatusFromRvProcess will pick the message up.
							obj1.SendDateTime.Value = LocalConfiguration.GetDateTime();
							obj1.Status.Value = (int) MdlpMessageStatus.WaitingForProcessing;
							obj1.Save();
						}
						catch (Exception ex)
						{
							// The status is checked again because the failure may come from Save
							// after the status was already set to WaitingForProcessing. In that
							// case the in-memory status is not turned into an error. Otherwise,
							// the exception text is stored in Response and saved before the
							// rethrow.
							if (obj1.Status.Value == (int)MdlpMessageStatus.Draft || obj1.Status.Value == (int)MdlpMessageStatus.ResultWithErrors || obj1.Status.Value == (int) MdlpMessageStatus.Cancel)
							{
								obj1.Status.Value = (int) MdlpMessageStatus.ResultWithErrors; // статус ”Ответ содержит ошибки”
                                obj1.Response.Value = ex.Message;
								obj1.Save();
							}
							GEst.Common.TraceWrapper.WriteLine(ex.ToString());
							throw ex;
						}
					}
					else
                    {
                        throw new ClientInformationException(
                            @"Сообщение уже было отпрвлено!",
                            @"Ошибка выполнения операции");
                    }
                    break;

                case @"GetMessageStatusFromRvProcess":
                    process.SendOnServer = false;
                    STOR.Entities.REGISTRATOR_MESSAGE mmGetStatus = (STOR.Entities.REGISTRATOR_MESSAGE)process.Object;
                    // openForm defaults to false. The timer-driven calls never set it, so
                    // automatic polling opens no forms.
                    bool openForm = false;
                    if (process.GetParameterValue(@"openForm") != null)
                    {
                        openForm = (bool)process.GetParameterValue(@"openForm");
                    }
                    bool fetchRegistratorMessage = true;
                    object fetchRegistratorMessageParam = process.GetParameter(@"Fetch");
                    if (fetchRegistratorMessageParam is bool)
                    {
                        bool value = (bool)fetchRegistratorMessageParam;
                        fetchRegistratorMessage = value;
                    }
                    if (fetchRegistratorMessage)
                    {
                        mmGetStatus.FetchAttributes = GetPCForRegistratorMessage();
                        mmGetStatus.Fetch();
                    }

                    // Status can only be polled while the message is WaitingForProcessing. Other
                    // states throw the message below. After a successful poll the status changes,
                    // so a second poll of the same message is rejected.
                    if (mmGetStatus.Status.Value == (int)MdlpMessageStatus.WaitingForProcessing)
                    {
                        try
                        {
                            string host = mmGetStatus.WriteOffRegistratorsDictionary.Port.IsNull
                                ? mmGetStatus.WriteOffRegistratorsDictionary.Adress.Value
                                : $@"{mmGetStatus.WriteOffRegistratorsDictionary.Adress.Value}:{mmGetStatus.WriteOffRegistratorsDictionary.Port.Value}";
                            string deviceId = string.IsNullOrEmpty(mmGetStatus.WriteOffRegistratorsDictionary.DeviceId.Value)
                                ? string.Empty
                                : $@"?deviceId={mmGetStatus.WriteOffRegistratorsDictionary.DeviceId.Value}";
                            // Same URL layout as in the send case, but with the message's
                            // MdlpRequestId added as a path segment, using the default Guid text
                            // form.
                            string url = $@"https://{host}/v1/requests/{mmGetStatus.MdlpRequestId.Value.ToString()}{deviceId}";
                            WebResponse resp = RequestToRv(null, url,
                                @"GET",
                                mmGetStatus.WriteOffRegistratorsDictionary.Login.Value,
                                mmGetStatus.WriteOffRegistratorsDictionary.Password.Value
                            );
                            string result = string.Empty;
                            using (var stream = new StreamReader(resp.GetResponseStream()))
                            {
                                result = stream.ReadToEnd();
                            }

                            // p2 collects the save and any invoice update so they run together at
                            // the end. An unmodified message adds nothing, and the blank process
                            // then runs empty.
                            VCLib.Common.Process p2 = BlankProcess.Create();
                            // The JSON reply is read into a different type for each message type.
                            // A status other than ERROR or SUCCESS leaves Status and Response
                            // untouched, so IsModified stays false and nothing is saved. A message
                            // type not listed is left unchanged in the same way.
                            switch (mmGetStatus.MessageType.Value)
                            {
                                case (int)STOR.Entities.MDLP.MdlpMessageType.RVRequestAddOperation:
                                    var res = JsonConvert.DeserializeObject<MarkServiceType.RegistrationRVStatusRequest>(
                                        result);
                                    if (res.results.status == MarkServiceType.Task_Status_Enum.ERROR)
                                    {
                                        mmGetStatus.Status.Value = (int)MdlpMessageStatus.ProcessedWithErrors; // статус ”Результат содержит ошибки”
                                        mmGetStatus.Response.Value = MARK_MESSAGE.GetFormategJson(result);
                                    }
                                    else if (res.results.status == MarkServiceType.Task_Status_Enum.SUCCESS)
                                    {
                                        mmGetStatus.Status.Value = (int)MdlpMessageStatus.WaitingForReslt; // статус ”Ошибки отсутсвуют,ожидаейте результата”
                                        mmGetStatus.Response.Value = MARK_MESSAGE.GetFormategJson(result);
                                    }
                                    break;
                                case (int)STOR.Entities.MDLP.MdlpMessageType.RvCheckCodeRequest:
                                    var res2 =
                                        JsonConvert.DeserializeObject<MarkServiceType.CheckMarkingCodeStatusRequest>(
                                            result);
                                    if (res2.results.status == MarkServiceType.Task_Status_Enum.ERROR)
                                    {
                                        mmGetStatus.Status.Value = (int)MdlpMessageStatus.ProcessedWithErrors; // статус ”Результат содержит ошибки”
                                        mmGetStatus.Response.Value = MARK_MESSAGE.GetFormategJson(result);
                                    }
                                    else if (res2.results.status == MarkServiceType.Task_Status_Enum.SUCCESS)
                                    {
                                        mmGetStatus.Status.Value = (int)MdlpMessageStatus.WaitingForReslt; // статус ”Ошибки отсутсвуют,ожидаейте результата”
                                        mmGetStatus.Response.Value = MARK_MESSAGE.GetFormategJson(result);
                                        // Success at request level is still downgraded to
                                        // ProcessedWithErrors if any mark reports a device error
                                        // or an FLC error other than the "not error" value. The
                                        // loop stops at the first such mark.
                                        foreach (var mark in res2.results.result.marks)
                                        {
                                            var value = mark.Value;
                                            if (value.deviceError != MarkServiceType.DeviceError.NGD_NOT_ERROR ||
                                                value.flcError != MarkServiceType.FlcError.NFLC_NOT_ERROR)
                                            {
                                                mmGetStatus.Status.Value = (int)MdlpMessageStatus.ProcessedWithErrors; // сообщения были обработаны с ошибками
                                                break;
                                            }
                                        }
                                        // A 36-character mdlpRequestId matches the hyphenated Guid
                                        // text form and is stored as MarkId. In this branch that
                                        // happens even when a mark error was found above.
                                        if (res2.results.result != null && res2.results.result.mdlpRequestId.Length == 36)
                                        {
                                            mmGetStatus.MarkId.Value = new Guid(res2.results.result.mdlpRequestId);
                                        }
                                    }
                                    break;
                                case (int)STOR.Entities.MDLP.MdlpMessageType.RVRequestDisposalReport:
                                    bool needChange = false;
                                    var res3 =
                                        JsonConvert.DeserializeObject<MarkServiceType.DisposalReportStatusRequest>(
                                            result);
                                    if (res3.results.status == MarkServiceType.Task_Status_Enum.ERROR)
                                    {
                                        mmGetStatus.Status.Value = (int)MdlpMessageStatus.ProcessedWithErrors; // сообщения были обработаны с ошибками
                                        mmGetStatus.Response.Value = MARK_MESSAGE.GetFormategJson(result);
                                    }
                                    else if (res3.results.status == MarkServiceType.Task_Status_Enum.SUCCESS)
                                    {
                                        mmGetStatus.Status.Value = (int)MdlpMessageStatus.WaitingForReslt; // Сообщения обработаны успешно
                                        mmGetStatus.Response.Value = MARK_MESSAGE.GetFormategJson(result);
                                        // Marks are checked in order. The first one with an error
                                        // stops the loop, so only STOLEN marks seen before it can
                                        // set needChange.
                                        foreach (var mark in res3.results.result.marks)
                                        {
                                            var value = mark.Value;
                                            if (value.deviceError != MarkServiceType.DeviceError.NGD_NOT_ERROR ||
                                                value.flcError != MarkServiceType.FlcError.NFLC_NOT_ERROR)
                                            {
                                                mmGetStatus.Status.Value =
                                                    (int)MdlpMessageStatus.ProcessedWithErrors; // статус ”Результат содержит ошибки”
                                                break;
                                            }

                                            if (value.onlineCheckStatus == MarkServiceType.OnlineCheckStatus.STOLEN)
                                            {
                                                needChange = true;
                                            }
                                        }

                                        // MarkId is stored, and the invoice may be remapped, only
                                        // when no mark error was found and the request ID has the
                                        // 36-character Guid form.
                                        if (mmGetStatus.Status.Value != (int)MdlpMessageStatus.ProcessedWithErrors &&
                                            res3.results.result != null &&
                                            res3.results.result.mdlpRequestId.Length == 36)
                                        {
                                            mmGetStatus.MarkId.Value = new Guid(res3.results.result.mdlpRequestId);
                                            if (needChange)
                                            {
                                                // The invoice is the one linked through sipInvoice,
                                                // loaded with its MarkSchemes by
                                                // GetPCForRegistratorMessage. Its schema code is
                                                // changed only for the two sale schemas. For
                                                // example, DISPOSALRetailSale becomes
                                                // DISPOSALRetailSaleWriteOff, while every other code
                                                // stays as it is and nothing is queued.
                                                STOR.Entities.STORAGE_INVOICE invoice = mmGetStatus.GetAttribute(
                                                    REGISTRATOR_MESSAGE.sipInvoice) as STOR.Entities.STORAGE_INVOICE;
                                                if (invoice != null && invoice.MarkSchemes != null)
                                                {
                                                    STOR.Entities.STORAGE_INVOICE tempInvoice = invoice.GetTheSame <STOR.Entities.STORAGE_INVOICE>(new PathsCollection(STOR.Entities.STORAGE_INVOICE.sipMarkSchemes));
                                                    int schemaCode = tempInvoice.MarkSchemes.Code.Value;
                                                    switch (schemaCode)
                                                    {
                                                        case (int)STOR.Entities.MDLP.MdlpMessageSchemaId.DISPOSALSaleWholesaleToPerson:
                                                            schemaCode = (int)STOR.Entities.MDLP.MdlpMessageSchemaId.DISPOSALSaleWholesaleToPersonWriteOff;
                                                            break;
                                                        case (int)STOR.Entities.MDLP.MdlpMessageSchemaId.DISPOSALRetailSale:
                                                            schemaCode = (int)STOR.Entities.MDLP.MdlpMessageSchemaId.DISPOSALRetailSaleWriteOff;
                                                            break;
                                                    }

                                                    // The update is queued only when the mapping changed
                                                    // the code. It is added to p2 so it runs in the same
                                                    // batch as the message save.
                                                    if (schemaCode != tempInvoice.MarkSchemes.Code.Value)
                                                    {
                                                        tempInvoice.MarkSchemes = MARK_SCHEMES.GetInstance(schemaCode, tempInvoice.Apartment);
                                                        p2.Add(KernelUpdateProcess.Create(tempInvoice));
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                            }
                            if (mmGetStatus.IsModified())
                            {
                                p2.Add(SaveProcess.Create(mmGetStatus));
                            }
                            
                            p2.Run();
                            if (openForm)
                            {
                                // The stored Response is shown only in the two states that have a
                                // formatted reply.
                                if (mmGetStatus.Status.Value == (int) MdlpMessageStatus.ProcessedWithErrors ||
                                    mmGetStatus.Status.Value == (int) MdlpMessageStatus.WaitingForReslt)
                                {
                                    XmlViewForm message1 =
                                        new XmlViewForm(mmGetStatus.Response.Value, Language.JSON);
                                    message1.SchemaComponent = this;
                                    OpenFormProcess.Run(message1, true);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // A 404 from the device ends polling for this message: it is marked
                            // ProcessedWithErrors with the exception text and saved directly. Any
                            // other failure, including a non-HTTP exception, is rethrown wrapped
                            // in a ClientInformationException carrying the full ex.ToString().
                            System.Net.WebException ex2 = ex as System.Net.WebException;
                            if (ex2 != null && ex2.Response != null && ((HttpWebResponse) ex2.Response).StatusCode == HttpStatusCode.NotFound)
                            {
                                mmGetStatus.Status.Value = (int)MdlpMessageStatus.ProcessedWithErrors; // сообщения были обработаны с ошибками
                                mmGetStatus.Response.Value = ex.Message;
                                mmGetStatus.Save();
                            }
                            else
                            {
                                throw new ClientInformationException(
                                    ex.ToString(),
                                    @"Ошибка выполнения операции");
                            }
                        }
                    }
                    else
                    {
                        throw new ClientInformationException(
                            @"По данному сообщению статус был уже получен, либо оно не отправлено!",
                            @"Ошибка выполнения операции");
                    }
                    break;
                case @"UndoSendMessageToRvProcess":
                    process.SendOnServer = false;
                    // The head process carries an AlreadyDo flag. When several rows are selected,
                    // the first sibling handles the whole group, and every later sibling sees true
                    // and returns at once.
                    object obj2 = process.GetHeadProcess().GetParameterValue(@"AlreadyDo");
                    bool b;
                    if (obj2 is bool && (b = (bool) obj2))
                    {
                        break;
                    }
                    process.GetHeadProcess().SetParameterValue(@"AlreadyDo", true);
                    // In a GROUP run, more than 1000 rows is refused before any work starts. That
                    // limit also caps the size of the IsOneOf list sent to the query.
                    if (process.ParentProcess != null && process.ParentProcess.Name == @"GROUP")
                    {
                        if (process.ParentProcess.Count > 1000)
                        {
                            throw new ClientInformationException(
                                @"За раз можно обработать не более 1000 записей!",
                                @"Ошибка выполнения операции");
                        }
                        // Rows with a null object are skipped. The rest are reloaded in one query
                        // with the attributes UndoMessageFromRV needs.
                        LexemList mmIDs = new LexemList();
                        foreach (VCLib.Common.Process process1 in process.ParentProcess)
                        {
                            if (process1.Object != null)
                            {
                                mmIDs.Add(new ConstOperand(((BaseObject)process1.Object).PrimaryKey));
                            }
                        }
                        int all = 0;
                        int err = 0;
                        if (mmIDs.Count > 0)
                        {
                            Query q = new Query();
                            q.EntityName = REGISTRATOR_MESSAGE.EntityName;
                            q.ReturnAttributes = GetPCForRegistratorMessage();
                            q.Condition = new Criterion(REGISTRATOR_MESSAGE.siaRegistratorMessageID, mmIDs, CriterionOperator.IsOneOf);
                            // Each failure is counted and swallowed so the remaining rows still
                            // get processed. Example: 5 selected rows, one with a null object and
                            // one whose undo throws, gives total 5, successful 3, errors 1. IDs
                            // missing from the query result count in neither the successes nor the
                            // errors.
                            foreach (STOR.Entities.REGISTRATOR_MESSAGE rmsg in q.Run())
                            {
                                try
                                {
                                    UndoMessageFromRV(rmsg);
                                    all++;
                                }
                                catch (Exception)
                                {
                                    err++;
                                }
                            }
                        }
                        MessageBox.Show(
                        $@"Операция выполнена. Всего объектов - {process.ParentProcess.Count}, успешно - {all}, ошибок - {err}!",
                        @"Отмена документа в РВ!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    }
                    // With a single selection, an exception from UndoMessageFromRV propagates and
                    // the success box is not shown.
                    STOR.Entities.REGISTRATOR_MESSAGE mm1 = (STOR.Entities.REGISTRATOR_MESSAGE)process.Object;
                    mm1.FetchAttributes = GetPCForRegistratorMessage();
                    mm1.Fetch();
                    UndoMessageFromRV(mm1);
                    MessageBox.Show(@"Операция успешно выполнена!",
                        @"Отмена документа в РВ!", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    break;
                case @"GetRVStatusProcess":
                case @"GetInformationRvProcess":
                case @"GetRVSettingsProcess":
                    process.SendOnServer = false;
                    // Only connection and credential fields are fetched, because these three
                    // commands read device data and change nothing.
                    STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY wrd = (STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY)process.Object;
                    wrd.FetchAttributes = new PathsCollection();
                    wrd.FetchAttributes.Add(STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaAdress);
                    wrd.FetchAttributes.Add(STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaPort);
                    wrd.FetchAttributes.Add(STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaDeviceId);
                    wrd.FetchAttributes.Add(STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaLogin);
                    wrd.FetchAttributes.Add(STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaPassword);
                    wrd.Fetch();

                    string command = string.Empty;
                    // The process name picks the device endpoint: state, settings or deviceInfo.
                    // All three are read with a GET request.
                    switch (process.Name)
                    {
                        case @"GetRVStatusProcess":
                            command = @"state";
                            break;
                        case @"GetRVSettingsProcess":
                            command = @"settings";
                            break;
                        case @"GetInformationRvProcess":
                            command = @"deviceInfo";
                            break;
                    }

                    string hst = wrd.Port.IsNull
                        ? wrd.Adress.Value
                        : $@"{wrd.Adress.Value}:{wrd.Port.Value}";
                    string dvId = string.IsNullOrEmpty(wrd.DeviceId.Value)
                        ? string.Empty
                        : $@"?deviceId={wrd.DeviceId.Value}";
                    string urlSt = $@"https://{hst}/v1/{command}{dvId}";
                    // The StreamReader disposes the response stream. The body is stored under
                    // "message", where PostExecute reads it and shows it as JSON.
                    using (var stream = new StreamReader(RequestToRv(null, urlSt, @"GET", wrd.Login.Value, wrd.Password.Value).GetResponseStream()))
                    {
                        processOutput[@"message"] = stream.ReadToEnd();
                    }
                    break;
                case @"COMMAND_OPEN_FORM":
                    BaseObject open = (BaseObject)process.Object;
                    IForm frmOpn = null;
                    // Unlike in Notify, the Context parameter is read here but no form is chosen
                    // from it. The form depends only on the entity name of the object.
                    object context = process.GetParameter(@"Context");

                    switch (open.Description.Name)
                    {
                        case STOR.Entities.ACCOUNTING_SYSTEM._Entity:
                            frmOpn = new AccountingSystemForm();
                            break;
                        case STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName:
                            frmOpn = new WriteOffRegistratorsDictionaryForm();
                            break;
                        case STOR.Entities.SHIPPING_CONTAINER.EntityName:
                            {
                                // A new container without an ordinal number gets the next position
                                // in its invoice. Example: an invoice with 3 containers gives 3 if
                                // the new one is already in the collection, and 4 if it is not yet
                                // there.
                                if (open.IsNew)
                                {
                                    STOR.Entities.SHIPPING_CONTAINER shippingContainer =
                                        (STOR.Entities.SHIPPING_CONTAINER)open;
                                    shippingContainer.FetchAttributes = new PathsCollection();
                                    shippingContainer.FetchAttributes.Add(STOR.Entities.SHIPPING_CONTAINER.sipStorageInvoice, STOR.Entities.STORAGE_INVOICE.sicShippingContainers);

                                    shippingContainer.Fetch();
                                    if (shippingContainer.StorageInvoice != null && shippingContainer.OrdinalNumber.IsNull)
                                    {
                                        if (shippingContainer.StorageInvoice.ShippingContainers.Contains(shippingContainer))
                                        {
                                            shippingContainer.OrdinalNumber.Value =
                                                shippingContainer.StorageInvoice.ShippingContainers.Count;
                                        }
                                        else
                                        {
                                            shippingContainer.OrdinalNumber.Value =
                                                shippingContainer.StorageInvoice.ShippingContainers.Count + 1;
                                        }
                                    }
                                }
                                
                                frmOpn = new ShippingContainerForm();
                            }
                            break;
                        case STOR.Entities.REGISTRATOR_MESSAGE.EntityName:
                            {
                                frmOpn = new RegistratorMessageForm();
                            }
                            break;
                        case STOR.Entities.MDLP_INVENTORY_DOCUMENT.EntityName:
                            {
                                frmOpn = new MdlpInventoryDocumentForm();
                            }
                            break;
                        case STOR.Entities.MDLP_INVENTORY_ELEMENTS._Entity:
                            {
                                frmOpn = new MdlpInventoryElementsForm();
                                // Only inventory elements force their form to open modally,
                                // through the ForceModal parameter.
                                process.SetParameterValue("ForceModal", true);
                            }
                            break;
                    }

                    // The chosen form is opened by a nested COMMAND_OPEN_FORM process.
                    // SendOnServer is switched off either way, including for entities with no form
                    // here, such as STORAGE.
                    if (frmOpn != null)
                    {
                        frmOpn.Data = open;
		                frmOpn.SchemaComponent = this;
                        process.Add(new VCLib.Common.Process(@"COMMAND_OPEN_FORM", frmOpn));
                    }
                    process.SendOnServer = false;
                    break;
                case @"SendRVMessagesFormProcess":
                    process.SendOnServer = false;
                    // Both the user's storage and the RV device set on that storage are required,
                    // because the opened form sends to that device.
                    if(LocalConfiguration.Storage == null)
                    {
                        throw new ClientInformationException(
                            @"У пользователя не установлен склад!",
                            @"Ошибка выполнения операции");
                    }
                    if (LocalConfiguration.Storage.WriteOffRegistratorsDictionary == null)
                    {
                        throw new ClientInformationException(
                            @"На складе не указан РВ!",
                            @"Ошибка выполнения операции");
                    }

                    // The storage is opened with the context RVMessages. Notify matches that
                    // context and substitutes SendToRvDocumentForm.
                    OpenFormProcess.Run(LocalConfiguration.Storage, false, @"RVMessages");
                    break;
                case @"ManageRVUserProcess":
                    process.SendOnServer = false;
                    SendToRvManageFormForm formM = new SendToRvManageFormForm();
                    formM.SchemaComponent = this;
                    OpenFormProcess.Run(formM, true);
                    break;
                case @"EditRvMessageProcess":
                    process.SendOnServer = false;
                    STOR.Entities.REGISTRATOR_MESSAGE mm2 = (STOR.Entities.REGISTRATOR_MESSAGE)process.Object;
                    mm2.FetchAttributes = GetPCForRegistratorMessage();
                    mm2.Fetch();

                    // The message gets a fresh request ID, and every occurrence of the old ID in
                    // the Request JSON is replaced, so the body and the status/delete URLs agree.
                    // Replace is ordinal and case-sensitive, so only text in the lowercase
                    // hyphenated form produced by Guid.ToString() is swapped.
                    Guid oldId = mm2.MdlpRequestId.Value;
                    mm2.MdlpRequestId.Value = Guid.NewGuid();
                    mm2.Request.Value = mm2.Request.Value.Replace(oldId.ToString(), mm2.MdlpRequestId.Value.ToString());

                    mm2.Save();

                    break;
                case @"StartAutoSendRVMessageProcess":
                    {
                        process.SendOnServer = false;
                        WRITE_OFF_REGISTRATORS_DICTIONARY wrAutoStart = (WRITE_OFF_REGISTRATORS_DICTIONARY)process.Object;
                        wrAutoStart.FetchAttributes = new PathsCollection();
                        wrAutoStart.FetchAttributes.Add(WRITE_OFF_REGISTRATORS_DICTIONARY.siaCondition);
                        wrAutoStart.FetchAttributes.Add(WRITE_OFF_REGISTRATORS_DICTIONARY.siaName);
                        wrAutoStart.Fetch();

                        // Period and Count are unboxed directly, so they must be supplied as ints.
                        // Count becomes both countMessage, the batch size per tick, and count.
                        int period = (int)process.GetParameterValue(@"Period");
                        int count = (int)process.GetParameterValue(@"Count");
                        // The server-side client thread is started before the timers. The tick
                        // handlers stop it again after each batch, and they restart it on the next
                        // tick when CanSendRVMessageProcess reports false.
                        VCLib.Common.Process startClientTreadProcess = new VCLib.Common.Process(@"StartClientThreadRVProcess", wrAutoStart);
                        startClientTreadProcess.Run();
                        rvInfo = new RvSendInfo(true, count, wrAutoStart, period, count);
                        // The period in minutes becomes milliseconds: 5 minutes gives 300000. A
                        // Windows Forms Timer rejects an interval below 1, so a Period of 0, or
                        // one large enough to overflow the int product, throws here.
                        timerSend.Interval = period * 60000;
                        timerSend.Enabled = true;
                        timerSend.Start();
                        // Each handler is called once right away, so the first send and the first
                        // status poll do not wait a full period.
                        TimerSend_Tick(this, new EventArgs());

                        timerLoad.Interval = period * 60000;
                        timerLoad.Enabled = true;
                        timerLoad.Start();
                        TimerLoad_Tick(this, new EventArgs());
                    }
                    break;
                case @"StopAutoSendRVMessageProcess":
                    process.SendOnServer = false;
                    // The stop process runs with no object. Clearing rvInfo makes any tick still
                    // pending do nothing, before the timers are stopped.
                    VCLib.Common.Process stopClientTreadProcess = new VCLib.Common.Process(@"StopClientThreadRVProcess", null);
                    stopClientTreadProcess.Run();
                    rvInfo = null;
                    timerSend.Stop();
                    timerSend.Enabled = false;
                    timerLoad.Stop();
                    timerLoad.Enabled = false;
                    break;
                case @"ReintroductionDrugProcess":
                    {
                        process.SendOnServer = false;
                        // Exactly one invoice is looked up, by the ID stored in the message's
                        // ObjId. The write-off reason is included in the query for the case where
                        // the row is an INVOICE_WRITE_OFF.
                        Query q2 = new Query(STOR.Entities.STORAGE_INVOICE.EntityName);
                        q2.Top = 1;
                        q2.ReturnAttributes = new PathsCollection();
                        q2.ReturnAttributes.Add(STOR.Entities.STORAGE_INVOICE.sipStorage);
                        q2.ReturnAttributes.Add(STOR.Entities.STORAGE_INVOICE.sipMarkSchemes);
                        q2.ReturnAttributes.Add(new StepAs(STOR.Entities.INVOICE_WRITE_OFF._Entity), STOR.Entities.INVOICE_WRITE_OFF.sichReason);
                        Criteria cr = new Criteria();

                        REGISTRATOR_MESSAGE rm = process.Object as REGISTRATOR_MESSAGE;
                        if (rm != null)
                        {
                            rm.FetchAttributes = new PathsCollection();
                            rm.FetchAttributes.Add(REGISTRATOR_MESSAGE.siaObjId);
                            rm.FetchAttributes.Add(REGISTRATOR_MESSAGE.sichStatus);
                            rm.Fetch();
                            // For an RV message, only a successfully processed one
                            // (WaitingForReslt) with a non-null ObjId may be reversed.
                            if (rm.Status.Value == (int) MdlpMessageStatus.WaitingForReslt) // статус ”Сообщения обработаны успешно”
                            {
                                if (!rm.ObjId.IsNull)
                                {
                                    cr.Add(STOR.Entities.STORAGE_INVOICE.siaInvoiceID, rm.ObjId.Value);
                                }
                                else
                                {
                                    throw new ClientInformationException(
                                        @"У сообщения не указан ID отправленого обьекта!",
                                        @"Ошибка выполнения операции");
                                }
                            }
                            else
                            {
                                throw new ClientInformationException(
                                    @"Не верный статус сообщения!",
                                    @"Ошибка выполнения операции");
                            }
                        }
                        else
                        {
                            MARK_MESSAGE markMsg = process.Object as MARK_MESSAGE;
                            if (markMsg != null)
                            {
                                markMsg.FetchAttributes = new PathsCollection();
                                markMsg.FetchAttributes.Add(MARK_MESSAGE.siaObjId);
                                markMsg.FetchAttributes.Add(MARK_MESSAGE.sichMarkStatus);
                                markMsg.FetchAttributes.Add(MARK_MESSAGE.sichMessageType);
                                markMsg.FetchAttributes.Add(MARK_MESSAGE.sichStatus);
                                markMsg.Fetch();
                                // A MARK_MESSAGE must pass three checks, each with its own error:
                                // marking status DocumentAccepted, type StatusReceiptPackage, and
                                // local status WaitingForProcessing.
                                if (markMsg.MarkStatus.IsNull || markMsg.MarkStatus.Value != (int)STOR.Entities.MDLP.MdlpMessageMarkStatus.DocumentAccepted)
                                {
                                    throw new ClientInformationException(
                                        @"Не верный статус сообщения!",
                                        @"Ошибка выполнения операции");
                                }
                                if (markMsg.MessageType.Value != (int)STOR.Entities.MDLP.MdlpMessageType.StatusReceiptPackage)
                                {
                                    throw new ClientInformationException(
                                        @"Не верный тип сообщения!",
                                        @"Ошибка выполнения операции");
                                }

                                if (markMsg.Status.Value != (int)MdlpMessageStatus.WaitingForProcessing) // статус ”Ожидает обработки”
                                {
                                    throw new ClientInformationException(
                                        @"Не верное состояние сообщения!",
                                        @"Ошибка выполнения операции");
                                }

                                if (!markMsg.ObjId.IsNull)
                                {
                                    cr.Add(STOR.Entities.STORAGE_INVOICE.siaInvoiceID, markMsg.ObjId.Value);
                                }
                                else
                                {
                                    throw new ClientInformationException(
                                        @"У сообщения не указан ID отправленого обьекта!",
                                        @"Ошибка выполнения операции");
                                }
                            }
                        }

                        // If the object is neither an RV message nor a MARK_MESSAGE, cr stays
                        // empty and the query runs with no condition.
                        q2.Condition = cr;
                        QueryResult result = q2.Run();

                        if (result.Count > 0)
                        {
                            STOR.Entities.STORAGE_INVOICE si = (STOR.Entities.STORAGE_INVOICE)result[0];
                            // Only the three write-off style invoice types can be reversed. Any
                            // other type throws "Неверный тип накладной".
                            if (
                              si is STOR.Entities.INVOICE_WRITE_OFF
                              || si is STOR.Entities.INVOICE_WRITE_OFF_BETWEEN_STORAGE
                              || si is STOR.Entities.STORAGE_INVOICE_FOR_MEDICAL_USE
                            )
                            {
                                // The reversal goes through SendAndCreateDocumentToMark with the
                                // invoice's storage and schema 391. The original message is passed
                                // as Message, so the new document gets linked back to it.
                                VCLib.Common.Process sendProcess = new VCLib.Common.Process(@"SendAndCreateDocumentToMark", si);
                                sendProcess.SetParameterValue("Storage", si.Storage);
                                sendProcess.SetParameterValue("Schema", 391);
                                sendProcess.SetParameterValue("Message", process.Object);
                                Dictionary<string, object> parameter = new Dictionary<string, object>();
                                SelectWithdrawalReasonForm form2 = new SelectWithdrawalReasonForm();
                                form2.SchemaComponent = this;
                                STOR.Entities.INVOICE_WRITE_OFF iw = si as STOR.Entities.INVOICE_WRITE_OFF;
                                if (iw != null)
                                {
                                    iw.FetchAttributes = new PathsCollection();
                                    iw.FetchAttributes.Add(new PathsCollection(INVOICE_WRITE_OFF.sichReason));
                                    iw.Fetch();
                                    // The write-off reason preselects an item in the withdrawal
                                    // reason list. Reasons not listed leave the selection as the
                                    // form sets it. Two different reasons both map to index 3.
                                    switch (iw.Reason.Value)
                                    {
                                        case (int)STOR.Entities.MDLP.MdlpInvoiceWriteOffFormId.BreackageLegalProperties:
                                            form2.WithdrawalReasonComboBox.SelectedIndex = 7;
                                            break;
                                        case (int)STOR.Entities.MDLP.MdlpInvoiceWriteOffFormId.WithdrawalWholesale:
                                            form2.WithdrawalReasonComboBox.SelectedIndex = 11;
                                            break;
                                        case (int)STOR.Entities.MDLP.MdlpInvoiceWriteOffFormId.WithdrawalExport:
                                            form2.WithdrawalReasonComboBox.SelectedIndex = 3;
                                            break;
                                        case (int)STOR.Entities.MDLP.MdlpInvoiceWriteOffFormId.Expired:
                                            form2.WithdrawalReasonComboBox.SelectedIndex = 1;
                                            break;
                                        case (int)STOR.Entities.MDLP.MdlpInvoiceWriteOffFormId.WithdrawalExportFromTheForm:
                                            form2.WithdrawalReasonComboBox.SelectedIndex = 3;
                                            break;
                                        case (int)STOR.Entities.MDLP.MdlpInvoiceWriteOffFormId.WithdrawalDestroy:
                                            form2.WithdrawalReasonComboBox.SelectedIndex = 13;
                                            break;
                                    }
                                }
                                STOR.Entities.STORAGE_INVOICE_FOR_MEDICAL_USE cf = si as STOR.Entities.STORAGE_INVOICE_FOR_MEDICAL_USE;
                                if (cf != null)
                                {
                                    // A medical-use invoice preselects index 4 for the ForOwnNeeds
                                    // schemas and index 5 for any other schema, or when no schema
                                    // is set.
                                    if (cf.MarkSchemes != null &&
                                        (cf.MarkSchemes.Code.Value == (int)STOR.Entities.MDLP.MdlpMessageSchemaId.ForOwnNeeds ||
                                        cf.MarkSchemes.Code.Value == (int)STOR.Entities.MDLP.MdlpMessageSchemaId.ForOwnNeedsWriteOff))
                                    {
                                        form2.WithdrawalReasonComboBox.SelectedIndex = 4;
                                    }
                                    else
                                    {
                                        form2.WithdrawalReasonComboBox.SelectedIndex = 5;
                                    }
                                }
                                OpenFormProcess.Run(form2, true);

                                // Both combo box indexes are sent 1-based: index 7 becomes
                                // WithdrawalReason 8. A withdrawal reason is required, while
                                // ReasonReturn is added only when one is selected.
                                if (form2.WithdrawalReasonComboBox.SelectedItem != null)
                                {
                                    parameter.Add(@"WithdrawalReason", form2.WithdrawalReasonComboBox.SelectedIndex + 1);
                                }
                                else
                                {
                                    throw new ClientInformationException(
                                        @"Не указано поле причина вывода из оборота!",
                                        @"Ошибка выполнения операции");
                                }
                                if (form2.ReasonReturnComboBox.SelectedItem != null)
                                {
                                    parameter.Add(@"ReasonReturn", form2.ReasonReturnComboBox.SelectedIndex + 1);
                                }
                                sendProcess.SetParameterValue(@"Params", parameter);
                                sendProcess.Run();
                            }
                            else
                            {
                                throw new ClientInformationException(
                                    @"Неверный тип накладной!",
                                    @"Ошибка выполнения операции");
                            }
                        }
                        else
                        {
                            throw new ClientInformationException(
                                @"У сообщения не указан ID отправленого обьекта!",
                                @"Ошибка выполнения операции");
                        }

                        
                    }
                    break;
                case @"CreateRvMessageProcess":
                    {
                        process.SendOnServer = false;
                        STOR.Entities.STORAGE_INVOICE_FOR_MEDICAL_USE invoice = (STOR.Entities.STORAGE_INVOICE_FOR_MEDICAL_USE)process.Object;
                        VCLib.Common.Process p1 = new VCLib.Common.Process(@"CreateDocumentForRVProcess", invoice);
						// The RV message is created with NeedSave and Check both false. The
						// storage module then fills the remaining parameters from the invoice.
						p1.SetParameterValue(@"NeedSave", false);
						p1.SetParameterValue(@"Check", false);
						_storageClientModule.Get<StorageClientModule>().FillParametrsForRVMessageProcess(invoice, p1);
                        STOR.Entities.REGISTRATOR_MESSAGE tempObj = p1.Run()[p1] as STOR.Entities.REGISTRATOR_MESSAGE;

                        if (tempObj != null)
                        {
                            // The new message opens in the Edit context. Whether it is kept
                            // depends on what the user does in that form.
                            OpenFormProcess.Run(tempObj, true, @"Edit");
                        }
                        else
                        {
                            throw new ClientInformationException(
                                @"Не удалось создать сообщение в РВ!",
                                @"Ошибка выполнения операции");
                        }

                        break;
                    }
                // отправить документы из прихода на сервер маркировки(по кнопке)
                case @"GetAllPackageInfoFromMarkProcess":
                    {
                        process.SendOnServer = false;
                        STOR.Entities.STORAGE_INVOICE invoice = (STOR.Entities.STORAGE_INVOICE)process.Object;
                        // Only the storage is fetched, because it becomes the Storage parameter of
                        // each send below.
                        invoice.FetchAttributes = new PathsCollection(STOR.Entities.STORAGE_INVOICE.sipStorage);
                        invoice.Fetch();
                        QueryValue qv = new QueryValue();
                        qv.EntityName = STOR.Entities.SHIPPING_CONTAINER.EntityName;
                        qv.Value = STOR.Entities.SHIPPING_CONTAINER.siaShippingContainerID;
                        Criteria c3 = new Criteria();

                        // The query returns only container IDs. The first two criteria compare
                        // sipInfoSSCCMarkMessage and sipSSCC_Parent with BaseObjectOperand values
                        // built from an entity name alone. The third limits the result to this
                        // invoice.
                        c3.Add(STOR.Entities.SHIPPING_CONTAINER.sipInfoSSCCMarkMessage, new BaseObjectOperand(STOR.Entities.MARK_MESSAGE.EntityName));
                        c3.Add(STOR.Entities.SHIPPING_CONTAINER.sipSSCC_Parent, new BaseObjectOperand(STOR.Entities.SHIPPING_CONTAINER.EntityName));
                        c3.Add(STOR.Entities.SHIPPING_CONTAINER.sipStorageInvoice, new BaseObjectOperand(invoice));
                        qv.Condition = c3;
                        QueryValueResult qvr = qv.Run();
                        // One Apartment holds all containers loaded in this loop.
                        Apartment ap = new Apartment();

                        foreach (object[] res in qvr)
                        {
                            STOR.Entities.SHIPPING_CONTAINER container = (STOR.Entities.SHIPPING_CONTAINER)ap.GetInstance(STOR.Entities.SHIPPING_CONTAINER.EntityName, res[0]);

                            // Each container gets its own create-and-send with schema 220 and no
                            // Message, so nothing is linked back. An exception from one container
                            // stops the loop, and the remaining containers are not processed.
                            VCLib.Common.Process p1 = new VCLib.Common.Process(@"SendAndCreateDocumentToMark", container);
                            p1.SetParameterValue("Storage", invoice.Storage);
                            p1.SetParameterValue("Schema", 220);
                            p1.Run();

                        }
                    }
                    break;
            }

        }
        

        /// <summary>
        /// The caller must have loaded the attributes from GetPCForRegistratorMessage. Draft and
        /// ResultWithErrors messages never reached the device, so they are only cancelled locally.
        /// WaitingForProcessing and ProcessedWithErrors are first deleted on the device. If the
        /// DELETE throws, the status stays as it was.
        /// </summary>
        private void UndoMessageFromRV(STOR.Entities.REGISTRATOR_MESSAGE rm)
        {
            switch (rm.Status.Value)
            {
                case (int) MdlpMessageStatus.Draft: // статус ”Черновик”
                case (int)MdlpMessageStatus.ResultWithErrors: // статус ”Ответ содержит ошибки”
                    rm.Status.Value = (int)MdlpMessageStatus.Cancel; // статус ”Отменен”
                    rm.Save();
                    break;
                case (int)MdlpMessageStatus.WaitingForProcessing: // статус ”Ожидает обработки”
                case (int)MdlpMessageStatus.ProcessedWithErrors: // статус ”Обработано с ошибками”
                    string host = rm.WriteOffRegistratorsDictionary.Port.IsNull
                        ? rm.WriteOffRegistratorsDictionary.Adress.Value
                        : $@"{rm.WriteOffRegistratorsDictionary.Adress.Value}:{rm.WriteOffRegistratorsDictionary.Port.Value}";
                    string deviceId = string.IsNullOrEmpty(rm.WriteOffRegistratorsDictionary.DeviceId.Value)
                        ? string.Empty
                        : $@"?deviceId={rm.WriteOffRegistratorsDictionary.DeviceId.Value}";
                    // Same URL layout as the status request: the request ID as a path segment and
                    // the optional deviceId query.
                    string url = $@"https://{host}/v1/requests/{rm.MdlpRequestId.Value.ToString()}{deviceId}";


                    RequestToRv(null, url, @"DELETE",
                        rm.WriteOffRegistratorsDictionary.Login.Value,
                        rm.WriteOffRegistratorsDictionary.Password.Value
                    ).Close();
                    rm.Status.Value = (int) MdlpMessageStatus.Cancel; // статус ”Отменен”
                    rm.Save();
                    break;
                default:
                    throw new ClientInformationException(
                        @"По данному сообщению статус был уже получен, либо оно не отправлено!",
                        @"Ошибка выполнения операции");
            }
        }
        /// <summary>
        /// Нотификации
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="process"></param>
        /// <param name="processOutput"></param>
        public override void Notify(NotifyStage stage, VCLib.Common.Process process, ProcessOutput processOutput)
        {
            // Only the AfterExecute stage of COMMAND_OPEN_FORM is handled. It covers a storage
            // opened with the context RVMessages, which comes from SendRVMessagesFormProcess, and
            // opens SendToRvDocumentForm for it. Every other object or context leaves the process
            // untouched.
            if (stage == NotifyStage.AfterExecute)
            {
                if (process.Name == @"COMMAND_OPEN_FORM")
                {
                    var context = process.GetParameter(@"Context");

                    string key = context as string;
                    if (process.Object is BaseObject)
                    {
                        IForm form = null;
                        BaseObject o = (BaseObject)process.Object;
                        if(o.Description.Name == STOR.Entities.STORAGE.EntityName && key == "RVMessages")
                        {
                            form = new SendToRvDocumentForm();
                        }

                        if (form != null)
                        {
                            form.Data = o;
                            form.SchemaComponent = this;
                            process.Add(new VCLib.Common.Process(@"COMMAND_OPEN_FORM", form));
                            process.SendOnServer = false;
                        }
                    }
                }

            }
        }

        public override void PostExecute(VCLib.Common.Process process, ProcessOutput processOutput)
        {
            // The results shown here were produced after Prepare. For the token-group processes
            // that is the output of the process run past Prepare; for the GetRV cases it is the
            // "message" entry that Prepare filled.
            switch (process.Name)
            {
                case @"GetStatusDocument":
                    {
                        // A status string is shown in a message box. A non-string or null output
                        // shows nothing.
                        string message = processOutput[process] as string;
                        if (message != null)
                        {
                            MessageBox.Show(message, @"Информация о статусе документа", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    break;
                case @"GetTicket":
                case @"FullInfoGTINProcess":
                case @"FullInfoSGTINProcess":
                case @"PublikInfoSGTINByFilterProcess":
                case @"LinkRVMessageWithMarkMessageProcess":
                case @"LinkRVMessageWithMarkMessageTiketProcess":
                    {
                        // These processes return text that is shown in the XML viewer. Nothing
                        // appears when the output is null or not a string.
                        string message = processOutput[process] as string;
                        if (message != null)
                        {
                            XmlViewForm xmlForm = new XmlViewForm(message, Language.XML);
                            xmlForm.SchemaComponent = this;
                            OpenFormProcess.Run(xmlForm, true);
                        }
                    }
                    break;
                    case @"GetRVSettingsProcess":
                    case @"GetRVStatusProcess":
                    case @"GetInformationRvProcess":
                    {
                        // The RV device answers in JSON, so the same viewer is opened in JSON
                        // mode. The text is taken from the "message" key, not from the process
                        // entry.
                        string message = processOutput[@"message"] as string;
                        if (message != null)
                        {
                            XmlViewForm jsonForm = new XmlViewForm(message, Language.JSON);
                            jsonForm.SchemaComponent = this;
                            OpenFormProcess.Run(jsonForm, true);
                        }
                    }
                    break;

                    case @"DeleteMdlpInventoryDocumentProcess":
                    {
                        STOR.Entities.MDLP_INVENTORY_DOCUMENT mid = (STOR.Entities.MDLP_INVENTORY_DOCUMENT)process.Object;
                        // After an inventory document is deleted, a KERNEL_DELETE change is built
                        // by hand. It holds the entity's primary key description and this one ID
                        // value, keyed by the owning entity name, and it is passed to
                        // NotifyObjectsChangedProcess.
                        GEst.Description.IValueAttributeDescription idA = GEst.Description.ObjectDescriptionHelper.CurrentSet.GetObjectDescription(STOR.Entities.MDLP_INVENTORY_DOCUMENT.EntityName).PrimaryKey;
                        VCLib.Common.KernelObject kObj = new VCLib.Common.KernelObject(idA);
                        kObj.Add(mid.MdlpInventoryDocumentID.Value);
                        VCLib.Common.KernelObjects kObjs = new VCLib.Common.KernelObjects();
                        kObjs.Add(idA.Owner.Name, kObj);
                        VCLib.Common.KernelProcess kernel = new VCLib.Common.KernelProcess();
                        kernel.Add(@"KERNEL_DELETE", kObjs);
                        GEst.Processes.NotifyObjectsChangedProcess.Create(kernel).Run();
                    }
                    break;
            }
        }

        /// <summary>
        /// авторизация сотрудника медицнского учреждения на сервере маркировки
        /// </summary>
        /// <returns></returns>
        bool Authorization()
        {
            // The Authorization process is handled in this module's own Prepare, which reuses or
            // renews Token. A missing output, for example after an empty code or an empty token,
            // counts as false. Otherwise the stored bool is returned.
            VCLib.Common.Process prp = new VCLib.Common.Process(@"Authorization");
            ProcessOutput output = prp.Run();
            if (output[prp] == null)
                return false;
            return (bool)output[prp];
        }


        /// <summary>
        /// A null certificate gives a null result instead of an exception. A non-null one is
        /// wrapped in a CmsSigner, and DetachedSign does the rest.
        /// </summary>
        byte[] GetDetachedSign(X509Certificate2 cert, byte[] content, string oid)
        {
            byte[] data = null;
            
            if (cert != null)
            {
                CmsSigner signer = new CmsSigner(cert);
                data = DetachedSign(content, signer, oid);
            }

            return data;
        }
        byte[] DetachedSign(byte[] content, CmsSigner signer, string oid)
        {
            // Empty or null content is refused before any signing is attempted.
            if (content == null || content.Length == 0)
                throw new Exception("Попытка подписи пустого файла");

            // The given OID becomes the content type. The true argument to GostSignedCms makes the
            // signature detached, so the encoded result holds only the signature and the signer
            // data, not the content.
            var contentInfo = new ContentInfo(new Oid(oid), content);
            var signedCms = new GostSignedCms(contentInfo, true);
            // After signing, the signature just produced is verified. Encode then returns the DER
            // bytes that callers send in Base64.
            signedCms.ComputeSignature(signer, false);
            signedCms.CheckSignature(true);
            return signedCms.Encode();
        }
        /// <summary>
        /// Предоставление комманд для различных объектов и контекстов
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="bo"></param>
        /// <param name="context"></param>
        /// <param name="requestType"></param>
        public void DefineCommands(CommandCollection collection, BaseObject bo, string context, CommandsRequestType requestType)
        {
            // For a null bo, the null-conditional name is null, no case matches, and nothing is
            // added, even for ForFund requests.
            if (requestType == CommandsRequestType.ForFund
                || bo != null)
            {
                switch (bo?.Description.Name)
                {
                    case STOR.Entities.MARK_MESSAGE.EntityName:
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Открыть документ", @"OpenDocumentProcess"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Получить статус документа в МДЛП", @"GetStatusDocument"));

                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Получить квитанцию", @"GetTicket"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Отказ получателя от приемки лекарственных препаратов", @"RefusalIncomeMessageProcess"));
                        // The send command appears only in this module's own Mark context. The
                        // cancel-write-off command appears only in the CancelWriteOff context, and
                        // the same rule holds for RV messages below.
                        if (context == Context)
                        {
                            collection.AddToMenu(ProcessCommand.CreateForObject(@"Отправить документ", @"SendDocumentToMarkProcces"));
                        }
                        if (context == @"CancelWriteOff")
                            {
                                collection.AddToMenu(ProcessCommand.CreateForObject(@"Отменить списание", @"ReintroductionDrugProcess"));
                            }
                            break;
                    case STOR.Entities.REGISTRATOR_MESSAGE.EntityName:
                        // RV messages always get send, status, cancel and the two viewers. Editing
                        // the request ID is limited to the EditMessage context.
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Отправить", @"SendMessageToRvProcess"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Запросить статус", @"GetMessageStatusFromRvProcess"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Отменить", @"UndoSendMessageToRvProcess"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Открыть документ из МДЛП", @"LinkRVMessageWithMarkMessageProcess"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Открыть квитанцию документа из МДЛП", @"LinkRVMessageWithMarkMessageTiketProcess"));
                        if (context == @"EditMessage")
                        {
                            collection.AddToMenu(ProcessCommand.CreateForObject(@"Изменить ID сообщения", @"EditRvMessageProcess"));
                        }
                        if (context == @"CancelWriteOff")
                        {
                            collection.AddToMenu(ProcessCommand.CreateForObject(@"Отменить списание", @"ReintroductionDrugProcess"));
                        }
                        break;
                    case STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.EntityName:
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Запросить статус", @"GetRVStatusProcess"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Запросить настройки", @"GetRVSettingsProcess"));
                        collection.AddToMenu(ProcessCommand.CreateForObject(@"Запросить информацию об устройстве", @"GetInformationRvProcess"));
                        break;
                    case STOR.Entities.STORAGE_INVOICE_FOR_MEDICAL_USE.EntityName:
                        // The create command for medical-use invoices appears only in the
                        // CreateNewRvMessage context. It is handled by CreateRvMessageProcess.
                        if (context == @"CreateNewRvMessage")
                        {
                            collection.AddToMenu(ProcessCommand.CreateForObject(@"Создать сообщение в РВ", @"CreateRvMessageProcess"));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Запрос к регистратору выбытия
        /// </summary>
        /// <returns></returns>
        private WebResponse RequestToRv(string json = null, string url = null, string method = null, string login = null, string password = null)
        {
            // This sets the process-wide ServicePointManager setting on every call, so the allowed
            // TLS versions apply to all later requests from the client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
                SecurityProtocolType.Tls11 |
                SecurityProtocolType.Tls12;

			System.Net.HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback((sender, certificate, chain, sslPolicyErrors) => true);
			
            request.Method = method;
            request.ContentType = @"application/json";
            request.Headers.Add(@"Cache-Control", @"no-cache");
            request.Headers.Add(@"charset", @"UTF-8");
            // Basic authentication: the text "login:password" is UTF-8 encoded and Base64 encoded.
            // For example, login "a" with password "b" gives "a:b" and the header value "Basic
            // YTpi". Null credentials become empty strings in the interpolation.
            string b64Credentials = System.Convert.ToBase64String(Encoding.UTF8.GetBytes($@"{login}:{password}"));
            request.Headers.Add(@"Authorization", @"Basic " + b64Credentials);
            // A body is written only when json is non-empty, which is the POST in
            // SendMessageToRvProcess. GET and DELETE are sent without one.
            if (!string.IsNullOrEmpty(json))
            {
                using(StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(json);
                }
            }

            // The caller owns the returned response and must close it. For an error status,
            // GetResponse throws a WebException, which the status poll checks for 404.
            return request.GetResponse();
        }


        /// <summary>
        /// получить дефолтный радом с регистрационным сообщением
        /// </summary>
        /// <returns></returns>
        private PathsCollection GetPCForRegistratorMessage()
        {
            // A new collection is built on each call, so callers can assign it to FetchAttributes
            // or ReturnAttributes without sharing it. It covers everything used by send, status,
            // undo and edit: request body, status, object and request IDs, type, device connection
            // fields, and the invoice's MarkSchemes for the disposal remap.
            PathsCollection sipPC = new PathsCollection();
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.siaRequest);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sichStatus);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.siaObjId);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.siaMdlpRequestId);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sichMessageType);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaAdress);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaPort);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaDeviceId);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaLogin);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY.siaPassword);
            sipPC.Add(STOR.Entities.REGISTRATOR_MESSAGE.sipInvoice, STOR.Entities.STORAGE_INVOICE.sipMarkSchemes);
            return sipPC;
        }

        private void TimerSend_Tick(object sender, EventArgs e)
        {
            if (rvInfo != null)
            {
                
                // The loop asks CanSendRVMessageProcess at most twice. If the first answer is
                // false, it starts the client thread and asks again. Example: false, start, true
                // continues with a batch; false, start, false leaves result false and stops this
                // timer.
                bool first = true;
                VCLib.Common.Process prp; 
                bool result; 
	            for(; ;) 
	            {
                     prp = new VCLib.Common.Process(@"CanSendRVMessageProcess", rvInfo.rv);

                    result = (bool)prp.Run()[prp];
		            if (result || !first)
		            {
			            break;
		            }
		            VCLib.Common.Process process = new VCLib.Common.Process(@"StartClientThreadRVProcess", rvInfo.rv);
		            process.Run();
		            first = false;
	            }

                if (result)
                {
                    // Each batch takes up to countMessage messages in Draft or ResultWithErrors
                    // for this device, oldest CreateDate first. When the device's Condition is not
                    // empty, its LexemValue narrows the selection further.
                    Query q = new Query(STOR.Entities.REGISTRATOR_MESSAGE.EntityName);
                    q.Top = rvInfo.countMessage;
                    q.ReturnAttributes = GetPCForRegistratorMessage();
                    Criteria c = new Criteria();

                    Criteria c1 = new Criteria(ConditionType.Or);
                    c1.Add(REGISTRATOR_MESSAGE.sichStatus, new ChoiceOperand((int) MdlpMessageStatus.Draft, REGISTRATOR_MESSAGE.EntityName, @"Status"));
                    c1.Add(REGISTRATOR_MESSAGE.sichStatus, new ChoiceOperand((int) MdlpMessageStatus.ResultWithErrors, REGISTRATOR_MESSAGE.EntityName, @"Status"));
                    c.Add(c1);
                    c.Add(new Criterion(REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary, new BaseObjectOperand(rvInfo.rv)));
                    if (!rvInfo.rv.Condition.IsEmpty)
                    {
                        c.Add(rvInfo.rv.LexemValue);
                    }

                    q.Condition = c;
                    q.AddLexemToOrderBy(REGISTRATOR_MESSAGE.siaCreateDate);
                    foreach (REGISTRATOR_MESSAGE mm in q.Run())
                    {
                        try
                        {
                            // Fetch is false because the query already loaded the attributes.
                            // Failures are swallowed so one bad message does not stop the batch;
                            // SendMessageToRvProcess has already stored the error status for it.
                            VCLib.Common.Process send = new VCLib.Common.Process(@"SendMessageToRvProcess", mm);
                            send.SetParameterValue(@"Fetch", false);
                            send.Run();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The client thread is stopped after every batch. The next tick starts it
                    // again through the loop above.
                    VCLib.Common.Process process = new VCLib.Common.Process(@"StopClientThreadRVProcess", null);
                    process.Run();
                }
                else
                {
                    // Only this timer stops. timerLoad and rvInfo stay as they are until
                    // StopAutoSendRVMessageProcess runs.
                    timerSend.Stop();
                }
                
            }
        }
        private void TimerLoad_Tick(object sender, EventArgs e)
        {
            if (rvInfo != null)
            {
                
                // Same two-try check and thread start as in TimerSend_Tick.
                bool first = true;
                bool result;
                VCLib.Common.Process prp;

	            for (;;)
                {
                    prp = new VCLib.Common.Process(@"CanSendRVMessageProcess", rvInfo.rv);

                    result = (bool)prp.Run()[prp];
		            if (result || !first)
		            {
			            break;
		            }
		            VCLib.Common.Process process = new VCLib.Common.Process(@"StartClientThreadRVProcess", rvInfo.rv);
		            process.Run();
		            first = false;
	            }

                if (result)
                {
                    // Polls up to countMessage messages still WaitingForProcessing on this device,
                    // oldest first. Unlike the send query, it does not apply the device's
                    // Condition.
                    Query q = new Query(STOR.Entities.REGISTRATOR_MESSAGE.EntityName);
                    q.Top = rvInfo.countMessage;
                    q.ReturnAttributes = GetPCForRegistratorMessage();
                    Criteria c = new Criteria();

                    c.Add(REGISTRATOR_MESSAGE.sichStatus, new ChoiceOperand((int)MdlpMessageStatus.WaitingForProcessing, REGISTRATOR_MESSAGE.EntityName, @"Status"));
                    c.Add(new Criterion(REGISTRATOR_MESSAGE.sipWriteOffRegistratorsDictionary, new BaseObjectOperand(rvInfo.rv)));
                    q.Condition = c;
                    
                    q.AddLexemToOrderBy(REGISTRATOR_MESSAGE.siaCreateDate);
                    foreach (REGISTRATOR_MESSAGE mm in q.Run())
                    {
                       try
                        {
                            // Errors are swallowed per message. openForm is not set, so polling
                            // never opens a form.
                            VCLib.Common.Process send = new VCLib.Common.Process(@"GetMessageStatusFromRvProcess", mm);
                            send.SetParameterValue(@"Fetch", false);
                            send.Run();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    VCLib.Common.Process process = new VCLib.Common.Process(@"StopClientThreadRVProcess", null);
                    process.Run();
                }
                else
                {
                    // A failed check stops only the polling timer. The send timer keeps its own
                    // schedule.
                    timerLoad.Stop();
                }
                
            }
        }
        protected override void OnStop()
        {
            // If auto-send is still running when the module stops, it is stopped through the
            // normal process, so the server thread and the timers are ended the same way as by a
            // user. Errors go to the exception handler, so base.OnStop still runs.
            if (rvInfo != null && rvInfo.run)
            {
                try
                {
                    VCLib.Common.Process process = new VCLib.Common.Process(@"StopAutoSendRVMessageProcess", rvInfo.rv);
                    process.Run();
                }
                catch (Exception ex)
                {
                    GEst.Client.ExceptionHandler.Catch(ex);
                }
            }
            
            base.OnStop();
        }

        

        /// <summary>
        /// Settings for automatic RV sending, fixed at construction. The tick handlers read rv and
        /// countMessage, and OnStop reads run.
        /// </summary>
        public class RvSendInfo
        {
            public readonly bool run;
            public readonly int countMessage;
            public readonly int period;
            public readonly int count;
            public readonly STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY rv;
            
            /// <summary>
            /// The parameter order differs from the field order: cMessage goes to countMessage, reg
            /// to rv, pr to period and ct to count. The only call in this file passes Count both as
            /// cMessage and as ct.
            /// </summary>
            public RvSendInfo(bool run, int cMessage, STOR.Entities.WRITE_OFF_REGISTRATORS_DICTIONARY reg, int pr, int ct)
            {
                this.run = run;
                rv = reg;
                this.countMessage = cMessage;
                this.period = pr;
                this.count = ct;
            }
        }
    }
    
}
