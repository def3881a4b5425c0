/*
 * Registers two configuration process names with the server and answers them by matching name and
 * object together, returning either the server clock or the current session storage.
 */
using System;
using System.Collections.Generic;
using GEst.Common;
using GEst.Common.Holders;
using GEst.Expression;
using GEst.Server.Processing;
using STOR.Entities;
using STOR.Processes;

namespace STOR.Server
{
    /// <summary>
    /// Answers LocalConfiguration on the server: the server's time (ServerConfigurationProcess) and the session's
    /// current storage (GetLocalConfigurationParametersProcess, from the local parameter CURRENT_STORAGE).
    /// </summary>
    class ConfigurationHandler : BaseHandler
    {
        public override List<ProcessKey> GetProcessKeys()
        {
            // The base keys are kept and the two names appended, so this handler receives its own
            // processes alongside whatever the base handler registers.
            var list = base.GetProcessKeys();
            list.Add(new ProcessKey(ServerConfigurationProcess.Name));
            list.Add(new ProcessKey(GetLocalConfigurationParametersProcess.Name));
            return list;
        }

        public override void Execute(VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput)
        {
            // Name and object are joined with a slash so each case matches one exact pair; any
            // other pair has no case and leaves the output unset.
            switch (process.Name + "/" + process.Object)
            {
                case ServerConfigurationProcess.Name + "/" + ServerConfigurationProcess.GetDateTime:
                    processOutput[process] = DateTime.Now;
                    break;
                case GetLocalConfigurationParametersProcess.Name + "/" + GetLocalConfigurationParametersProcess.Storage:
                    var storage = ParametersHolder.CurrentHolder.GetLocalParameter("CURRENT_STORAGE") as ConstOperand;
                    processOutput[process] = storage?.Value == null ? null : STORAGE.GetInstance(storage.Value);
                    break;
            }
        }
    }
}
