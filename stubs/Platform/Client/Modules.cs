// Stand-in of the host platform (not STOR's code): the client modules (ClientModuleBase), the registry that
// initializes them with the main window's commands, and the client's own component that opens the forms the
// modules choose for COMMAND_OPEN_FORM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GEst.Common;
using VCLib.Common;

namespace GEst.Client.UI
{
    /// <summary>A component a form works for (a client module): its ComponentInfo leads to the starter and the other components.</summary>
    public interface ISchemaComponent
    {
        ComponentInfo CI { get; }
    }
}

namespace GEst.Client
{
    /// <summary>Something (a form, a list) that works for a schema component.</summary>
    public interface IComponentContainer
    {
        GEst.Client.UI.ISchemaComponent SchemaComponent { get; set; }
    }
}

namespace VCLib.Client
{
    /// <summary>
    /// A schema's client module: a client component that fills the main window's menus and toolbars
    /// (InitializeModule, once the client side has started) and takes part in the processes it names.
    /// </summary>
    public abstract class ClientModuleBase : BaseComponent, GEst.Client.UI.ISchemaComponent
    {
        /// <summary>Adds the module's commands; features holds the switched-on features of the host's settings (name → true).</summary>
        public virtual void InitializeModule(CommandCollection commands, Hashtable features) { }
    }
}

namespace GEst.Client.ClientModules
{
    using VCLib.Client;

    /// <summary>The client modules of the client side: whether one is loaded, and their initialization.</summary>
    public static class ClientModulesProcessor
    {
        private static Starter client;

        /// <summary>The client side (set when the modules are initialized; before that the current starter if it is the client).</summary>
        public static Starter Client
        {
            get
            {
                if (client != null) return client;
                var current = Starter.CurrentStarter;
                return current != null && !current.IsServerSide ? current : null;
            }
        }

        /// <summary>Whether the component of that key is registered on the client and started.</summary>
        public static bool IsModuleLoaded(ComponentKey key)
        {
            var info = Client?.GetComponentInfo(key);
            return info?.Component != null && info.State != ExecutionState.Stopped;
        }

        /// <summary>The started client modules, each after the modules it references.</summary>
        public static IList<ClientModuleBase> GetModules(Starter starter)
        {
            var result = new List<ClientModuleBase>();
            var visiting = new HashSet<ComponentInfo>();
            void Visit(ComponentInfo info)
            {
                if (info?.Component == null || !visiting.Add(info)) return;
                foreach (var reference in info.Component.GetReferences())
                    Visit(starter.GetComponentInfo(reference));
                if (info.Component is ClientModuleBase module && info.State != ExecutionState.Stopped)
                    result.Add(module);
            }
            foreach (var info in starter.Components.ToList())
                Visit(info);
            return result;
        }

        /// <summary>
        /// Calls InitializeModule of every client module with one shared command collection and the features.
        /// A module that fails is reported to the user; the others still run.
        /// </summary>
        public static void InitializeModules(Starter starter, CommandCollection commands, Hashtable features)
        {
            client = starter;
            using (starter.Enter())
            {
                foreach (var module in GetModules(starter))
                {
                    try
                    {
                        module.InitializeModule(commands, features);
                    }
                    catch (Exception ex)
                    {
                        GEst.Client.ExceptionHandler.Catch(ex);
                    }
                }
            }
            FormsComponent.ResetKeys(starter);
        }

        /// <summary>The features of the host's settings as InitializeModule gets them: name → true.</summary>
        public static Hashtable GetFeatures(GEst.Configuration.HostSettings settings)
        {
            var features = new Hashtable();
            foreach (var name in settings.Features)
                features[name] = true;
            return features;
        }
    }
}

namespace GEst.Client
{
    using GEst.Common.UI;

    /// <summary>
    /// The client's own component, registered after the schemas' components: once a process has run its last
    /// notification stage on the client, it opens the forms the client modules chose (the COMMAND_OPEN_FORM
    /// children they added in Prepare or Notify, or the form a COMMAND_OPEN_FORM was run for). An object that no
    /// module takes (no process or notify key of any client component names it) opens in a plain read-only view.
    /// </summary>
    public sealed class FormsComponent : BaseComponent
    {
        public static readonly ComponentKey Key = new ComponentKey("GEst", "FormsComponent");

        private List<ProcessKey> notifyKeys;
        private bool computing;

        /// <summary>COMMAND_OPEN_FORM and every process name the other client components handle: their children may be forms.</summary>
        public override List<ProcessKey> GetNotifyKeys()
        {
            if (notifyKeys != null) return notifyKeys;
            var keys = new List<ProcessKey> { new ProcessKey(ObjectCommandFactory.FormProcedureName) };
            if (computing || CI == null) return keys;
            computing = true;
            try
            {
                var names = new HashSet<string> { ObjectCommandFactory.FormProcedureName };
                foreach (var component in Others())
                    foreach (var key in KeysOf(component))
                        if (key?.Name != null && names.Add(key.Name))
                            keys.Add(new ProcessKey(key.Name));
                notifyKeys = keys;
            }
            finally { computing = false; }
            return keys;
        }

        internal static void ResetKeys(Starter starter)
        {
            var me = starter.GetComponentInfo(Key)?.Get<FormsComponent>();
            if (me != null) me.notifyKeys = null;
        }

        /// <summary>The process and notify keys of a component (none where asking for them fails).</summary>
        private static List<ProcessKey> KeysOf(BaseComponent component)
        {
            try
            {
                return (component.GetProcessKeys() ?? new List<ProcessKey>()).Concat(component.GetNotifyKeys() ?? new List<ProcessKey>()).ToList();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("FormsComponent: the keys of " + component.GetType().Name + ": " + ex.Message);
                return new List<ProcessKey>();
            }
        }

        private IEnumerable<BaseComponent> Others() =>
            CI.Provider.Components.Select(c => c.Component).Where(c => c != null && c != this);

        public override void Notify(NotifyStage stage, Process process, ProcessOutput processOutput)
        {
            if (stage == NotifyStage.Completed)
            {
                // A new run of the process (a command run again): what it opens is opened again.
                process.SetDataValue(OpenedMark, null);
                return;
            }
            if (stage != NotifyStage.AfterExecute) return;
            var opened = false;
            foreach (var child in Descendants(process).ToList())
            {
                if (child.Name != ObjectCommandFactory.FormProcedureName || child.Object == null || child.Object is BaseObject) continue;
                if (child.GetDataValue(OpenedMark) != null) continue;
                child.SetDataValue(OpenedMark, true);
                opened = true;
                var result = FormsHost.Show(child.Object, IsModal(child) == true || IsModal(process) == true, process);
                if (result != null || !processOutput.Contains(process))
                    processOutput[process] = result;
            }
            if (process.Name != ObjectCommandFactory.FormProcedureName || opened || process.GetDataValue(OpenedMark) != null)
                return;
            process.SetDataValue(OpenedMark, true);
            if (process.Object != null && !(process.Object is BaseObject))
            {
                processOutput[process] = FormsHost.Show(process.Object, IsModal(process) ?? false, process);
            }
            else if (process.Object is BaseObject bo && !Others().Any(c => KeysOf(c).Any(k => k != null && k.Matches(process))))
            {
                processOutput[process] = FormsHost.Show(new ObjectViewForm(bo), IsModal(process) ?? false, process);
            }
        }

        private const string OpenedMark = "GEst.Client.FormsComponent.Opened";

        /// <summary>The ForceModal parameter of a process; a caller that asked for a modal form gets one (it waits for its result).</summary>
        private static bool? IsModal(Process process) => process.GetParameterValue("ForceModal") as bool?;

        private static IEnumerable<Process> Descendants(Process process)
        {
            foreach (var child in process.Children)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
