// Stand-in of the host platform (not STOR's code): the client module of the platform's administration schema;
// STOR asks only whether it is loaded on the client.
using GEst.Client.ClientModules;
using VCLib.Common;

namespace VCLib.Client
{
    public static class AdministratorClientModule
    {
        /// <summary>The key of the administration client module.</summary>
        public static readonly ComponentKey Key = new ComponentKey("Administrator", "AdministratorClientModule");

        /// <summary>Whether the administration module is registered on the client and started.</summary>
        public static bool IsLoaded() => ClientModulesProcessor.IsModuleLoaded(Key);
    }
}
