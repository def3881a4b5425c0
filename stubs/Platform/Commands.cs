// Stand-in of the host platform (not STOR's code): commands (menus, toolbars, an object's context commands) and the
// processes that open forms.
using System.Collections.ObjectModel;
using System.Linq;
using GEst.Common;
using VCLib.Common;

namespace GEst
{
    public enum CommandsRequestType { Default, ForFund }
}

namespace GEst.Common
{
    public enum ProcessCommandPurpose { Default, Main, ViewObject, Destroy }

    public enum CommandDisplayStyle { Text, ImageOnly, ImageAndText, TextForToolBarImageForMenu }

    /// <summary>A command with its text; where it shows (menu, toolbar) and its icon.</summary>
    public class Command
    {
        public Command(string name) { Name = name; }

        public string Name { get; }
        public bool InMenu { get; set; }
        public bool InToolBar { get; set; }
        public string IconAssembly { get; set; }
        public string IconResource { get; set; }
        public CommandDisplayStyle DisplayStyle { get; set; }

        /// <summary>Runs the command.</summary>
        public virtual void Execute() { }

        public override string ToString() => Name;
    }

    /// <summary>A command that runs a process (on the object it is made for).</summary>
    public class ProcessCommand : Command
    {
        public ProcessCommand(string name, string processName) : base(name) { ProcessName = processName; }
        public ProcessCommand(string name, Process process) : base(name) { Process = process; ProcessName = process.Name; }

        public string ProcessName { get; }
        public Process Process { get; }
        public ProcessCommandPurpose Purpose { get; set; }

        public static ProcessCommand CreateForObject(string name, string processName) => new ProcessCommand(name, processName);
        public static ProcessCommand CreateForObject(string name, string processName, ProcessCommandPurpose purpose) => new ProcessCommand(name, processName) { Purpose = purpose };
        public static ProcessCommand CreateForObjectDefault(string name, Process process, ProcessCommandPurpose purpose) => new ProcessCommand(name, process) { Purpose = purpose };

        public override void Execute() => (Process ?? new Process(ProcessName)).Run();
    }

    /// <summary>The commands of a menu, toolbar or list; named sub-collections are the sub-menus.</summary>
    public class CommandCollection : Collection<Command>
    {
        private readonly Collection<CommandCollection> collections = new Collection<CommandCollection>();

        public CommandCollection() : this(null) { }
        public CommandCollection(string name) { Name = name; }

        public string Name { get; }
        public Collection<CommandCollection> Collections => collections;

        /// <summary>The sub-collection of that name, made on first use.</summary>
        public CommandCollection GetCollection(string name)
        {
            var found = collections.FirstOrDefault(c => c.Name == name);
            if (found == null)
                collections.Add(found = new CommandCollection(name));
            return found;
        }

        public CommandCollection GetCollectionForMenu(string name) => GetCollection(name);

        public void AddToMenu(Command command)
        {
            command.InMenu = true;
            Add(command);
        }

        public void AddToToolBar(Command command, string assembly, string resource, CommandDisplayStyle style)
        {
            command.InToolBar = true;
            command.IconAssembly = assembly;
            command.IconResource = resource;
            command.DisplayStyle = style;
            Add(command);
        }

        public void AddToAll(Command command, string assembly, string resource)
        {
            command.InMenu = command.InToolBar = true;
            command.IconAssembly = assembly;
            command.IconResource = resource;
            Add(command);
        }

        public void RemoveByName(string name)
        {
            foreach (var c in this.Where(c => c.Name == name).ToList())
                Remove(c);
        }
    }
}

namespace GEst.Description
{
    /// <summary>An object that gives the commands of its lists and forms.</summary>
    public interface ICommandsProvider
    {
        void DefineCommands(CommandCollection collection, BaseObject bo, string context, GEst.CommandsRequestType requestType);
    }
}

namespace GEst.Processes.UI
{
    /// <summary>Opens the form of an object on the client (COMMAND_OPEN_FORM); the client modules map objects to forms.</summary>
    public class OpenFormProcess : Process
    {
        public const string ProcessName = "COMMAND_OPEN_FORM";

        protected OpenFormProcess(BaseObject bo, bool forceModal, string context) : base(ProcessName, bo)
        {
            SendOnServer = false;
            SetParameterValue("ForceModal", forceModal);
            SetParameterValue("Context", context);
        }

        public static Process Create(BaseObject bo, bool forceModal, string context = null) => new OpenFormProcess(bo, forceModal, context);

        /// <summary>Opens the form and gives what it returns (the object, once saved).</summary>
        public static object Run(BaseObject bo, bool forceModal, string context = null, GEst.Expression.PathsCollection fetchAttributes = null) =>
            Run(bo, forceModal, context, null, fetchAttributes);

        public static object Run(BaseObject bo, bool forceModal, string context, object parameters, GEst.Expression.PathsCollection fetchAttributes)
        {
            var process = Create(bo, forceModal, context);
            process.SetParameterValue("FetchAttributes", fetchAttributes);
            return process.Run()[process];
        }
    }
}

namespace VCLib.Processes.UI
{
    /// <summary>VCLib's name of the platform's OpenFormProcess.</summary>
    public class OpenFormProcess : GEst.Processes.UI.OpenFormProcess
    {
        private OpenFormProcess() : base(null, false, null) { }
    }
}
