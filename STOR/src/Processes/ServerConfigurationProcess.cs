/*
 * Runs the process named ServerConfigurationProcess with a string key, and returns the value the
 * run result holds for that Process instance.
 */
using VCLib.Entities;
using VCLib.Common;
using VCLib.Expressions;

using PHARM.Entities.Processes;

namespace STOR.Processes
{
    public static class ServerConfigurationProcess
    {
        public const string Name = "ServerConfigurationProcess";

        /// <summary>
        /// A constant key string, GetDateTime, declared beside the process name.
        /// </summary>
        public const string GetDateTime = "GetDateTime";

        public static object Run(string key)
        {
            Process process = new Process(Name, key);
            return process.Run()[process];
        }
    }
}
