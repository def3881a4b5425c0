/*
 * Runs the process registered under the name GetLocalConfigurationParametersProcess with a string
 * key and returns its result.
 */
using VCLib.Entities;
using VCLib.Common;
using VCLib.Expressions;

using PHARM.Entities.Processes;

namespace STOR.Processes
{
    public static class GetLocalConfigurationParametersProcess
    {
        public const string Name = "GetLocalConfigurationParametersProcess";
        public const string Storage = "Storage";

        public static object Run(string key)
        {
            Process process=new Process(Name, key);
            // The run result is indexed by the same Process instance to pick out this process's
            // value.
            return process.Run()[process];
        }
    }
}
