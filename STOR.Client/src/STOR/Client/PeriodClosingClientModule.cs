/*
 * Adds a period-closing command to the "ТулбарДляСклада" toolbar and a period-closing list command
 * to the "Складской учет" menu, and opens a dedicated form for STOR.PERIOD_CLOSING records.
 * Running "ClosePeriod" goes through Prepare, which creates a new STOR.PERIOD_CLOSING object and
 * runs an open-form process with the "Close" context. Notify then handles a COMMAND_OPEN_FORM
 * process carrying that context after it has run, and queues a PeriodClosingForm bound to the
 * record. GetProcessKeys and GetNotifyKeys extend the base key lists with the processes this
 * module declares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GEst.Client.ClientModules;
using STOR.Client;
using GEst.Common;
using GEst.Common.UI;
using GEst.Expression;
using GEst.Processes.UI;
using GEst.UI.Common;
using STOR.Entities;
using VCLib.Common;
using VCLib.SDProcessing;

namespace STOR.Client
{
    class PeriodClosingClientModule : VCLib.Client.ClientModuleBase
    {
        /// <summary>
        /// Shared marker between the list, the ClosePeriod flow and Notify: Notify builds the form
        /// only when a process's "Context" parameter equals this exact string.
        /// </summary>
        public const string CloseContext = "Close";
        /// <summary>
        /// IsLoaded uses this key to ask ClientModulesProcessor whether the module is loaded.
        /// </summary>
        public static ComponentKey Key = new ComponentKey("STOR", "PeriodClosingClientModule");

        public override void InitializeModule(CommandCollection commands, System.Collections.Hashtable features)
        {
            commands.GetCollection("ТулбарДляСклада").AddToToolBar(new ProcessCommand("Закрытие периода", "ClosePeriod"),
                                                                   "STOR.Client",
                                                                   "STOR.Client.Resources.PeriodClosing.ico",
                                                                   CommandDisplayStyle.ImageAndText);

            var closeMenu = commands.GetCollection("Складской учет");
            // The preset filter keeps records whose siaActualDate has the current month and year.
            // Month and year come from two separate LocalConfiguration.GetDateTime() calls.
            var listParameters = new StandardListFormParameters
                                     {
                                         Caption = "Закрытие отчетного периода",
                                         Entity = "STOR.PERIOD_CLOSING",
                                         Context = CloseContext,
                                         PreferedFilterLexem =
                                             new Criteria {
                                                              new Criterion(
                                                                  new DatePart(DatePartEnum.Month,
                                                                               new Path(PERIOD_CLOSING.siaActualDate)),
                                                                  new ConstOperand(
                                                                      LocalConfiguration.GetDateTime().Month)),
                                                              new Criterion(
                                                                  new DatePart(DatePartEnum.Year,
                                                                               new Path(PERIOD_CLOSING.siaActualDate)),
                                                                  new ConstOperand(
                                                                      LocalConfiguration.GetDateTime().Year))
                                                          }
                                     };

            closeMenu.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(listParameters)));
        }

        public override List<ProcessKey> GetNotifyKeys()
        {
            var keys = base.GetNotifyKeys();

            // This key pairs with the check in Notify, which reacts only to COMMAND_OPEN_FORM on
            // STOR.PERIOD_CLOSING.
            keys.Add(new ProcessKey("COMMAND_OPEN_FORM", "STOR.PERIOD_CLOSING"));

            return keys;
        }

        public override List<ProcessKey> GetProcessKeys()
        {
            var keys = base.GetProcessKeys();

            keys.Add(new ProcessKey("COMMAND_OPEN_FORM", "STOR.PERIOD_CLOSING"));
            // The null second part means this key names no entity, only the "ClosePeriod" process
            // itself.
            keys.Add(new ProcessKey("ClosePeriod", (string)null));

            return keys;
        }

        public static bool IsLoaded()
        {
            return ClientModulesProcessor.IsModuleLoaded(Key);
        }

        public override void Prepare(Process process, ProcessOutput processOutput)
        {
            if (process.Name == "ClosePeriod") {
                // The work happens entirely on the client, so the process is kept from being sent
                // on to the server.
                process.SendOnServer = false;

                var period = BaseObject.GetInstance("STOR.PERIOD_CLOSING", true);

                OpenFormProcess.Run(period, true, CloseContext, (PathsCollection)null);
            }
        }

        public override void Notify(NotifyStage stage, Process process, ProcessOutput processOutput)
        {
            // Acts only once the process has run; every other stage returns at once.
            if (stage != NotifyStage.After) return;

            var context = process.GetParameter("Context") as string;
            var forceModal = false;
            
            // ForceModal is optional, and a missing value leaves the form non-modal. A non-null
            // value that is not a bool makes the cast throw.
            if (process.GetParameter("ForceModal") != null){
                 forceModal = (bool) process.GetParameter("ForceModal");
            }

            var baseObj = process.Object as BaseObject;
            // All three conditions must hold: an object is present, the process is a form-open,
            // and it came with the "Close" context.
            if (baseObj != null && process.Name == "COMMAND_OPEN_FORM" && context == CloseContext) {
                process.SendOnServer = false;

                IForm formClosing = null;

                // For any other DataName formClosing stays null, so nothing is added and the
                // process goes on unchanged.
                if (baseObj.DataName == "STOR.PERIOD_CLOSING") {
                    formClosing = new PeriodClosingForm();
                }

                if (formClosing != null) {
                    formClosing.Data = baseObj;
                    formClosing.SchemaComponent = this;

                    // The form is opened by a child process added to this one, not shown directly
                    // here.
                    process.Add(OpenFormProcess.Create(formClosing, forceModal));
                }
            }
        }

    }
}
