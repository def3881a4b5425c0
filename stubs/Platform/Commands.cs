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

    /// <summary>
    /// A command that runs a process: a process made for an object (CreateForObjectDefault), or a process by name,
    /// run for the object(s) the command is executed on (CreateForObject; a list runs it for its selection) or on
    /// its own (a menu or toolbar command).
    /// </summary>
    public class ProcessCommand : Command
    {
        public ProcessCommand(string name, string processName) : base(name) { ProcessName = processName; }
        public ProcessCommand(string name, Process process) : base(name) { Process = process; ProcessName = process.Name; }

        public string ProcessName { get; }
        public Process Process { get; }
        public ProcessCommandPurpose Purpose { get; set; }
        /// <summary>The process is run for an object (the list's selection).</summary>
        public bool ForObject { get; private set; }

        public static ProcessCommand CreateForObject(string name, string processName) => new ProcessCommand(name, processName) { ForObject = true };
        public static ProcessCommand CreateForObject(string name, string processName, ProcessCommandPurpose purpose) => new ProcessCommand(name, processName) { Purpose = purpose, ForObject = true };
        public static ProcessCommand CreateForObjectDefault(string name, Process process, ProcessCommandPurpose purpose) => new ProcessCommand(name, process) { Purpose = purpose, ForObject = true };

        /// <summary>A command that opens the standard list of the parameters (caption: the list's caption).</summary>
        public static ProcessCommand CreateOpenListCommand(GEst.Common.UI.StandardListFormParameters parameters) => new OpenListCommand(parameters);

        /// <summary>Runs the process: the one made for the command (again from scratch: its earlier children are dropped), or a new one by name.</summary>
        public override void Execute() => Execute(null);

        /// <summary>Runs the process for an object (a process by name gets the object; a made process keeps its own).</summary>
        public virtual ProcessOutput Execute(object obj)
        {
            if (Process != null)
            {
                Process.Children.Clear();
                return Process.Run();
            }
            return new Process(ProcessName, obj).Run();
        }
    }

    /// <summary>The command that opens a standard list (ProcessCommand.CreateOpenListCommand).</summary>
    public class OpenListCommand : ProcessCommand
    {
        public OpenListCommand(GEst.Common.UI.StandardListFormParameters parameters)
            : base(parameters.Caption ?? parameters.Entity, GEst.Processes.UI.OpenListProcess.ProcessName)
        {
            Parameters = parameters;
        }

        public GEst.Common.UI.StandardListFormParameters Parameters { get; }

        public override ProcessOutput Execute(object obj)
        {
            GEst.Processes.UI.OpenListProcess.Run(Parameters, false);
            return new ProcessOutput();
        }
    }

    /// <summary>A menu command made for an action (an "open list" command put into a menu collection).</summary>
    public class RootCommand : Command
    {
        private RootCommand(Command action) : base(action.Name)
        {
            Action = action;
            InMenu = true;
            IconAssembly = action.IconAssembly;
            IconResource = action.IconResource;
            DisplayStyle = action.DisplayStyle;
        }

        public Command Action { get; }

        public static RootCommand CreateForAction(Command action) => new RootCommand(action);

        public override void Execute() => Action.Execute();
    }

    /// <summary>The names of the standard object processes.</summary>
    public static class ObjectCommandFactory
    {
        /// <summary>Opens an object's form; client modules map objects to forms (OpenFormProcess).</summary>
        public const string FormProcedureName = "COMMAND_OPEN_FORM";
        /// <summary>Makes a new object for a list's entity: the process's object is the entity name; a client module may replace it with the new object.</summary>
        public const string CreateProcedureName = "COMMAND_CREATE";
        /// <summary>The "new" command of a list (BaseObject.DefineCommands): create (CreateProcedureName), then open the form.</summary>
        public const string NewObjectProcedureName = "COMMAND_NEW_OBJECT";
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

        /// <summary>Whether the collection or one of its sub-collections has a command.</summary>
        public bool IsEmpty => Count == 0 && collections.All(c => c.IsEmpty);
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
    using GEst.Expression;

    /// <summary>
    /// Opens a form on the client (COMMAND_OPEN_FORM), for an object or for a form made by the caller. The client
    /// modules map objects to forms in their Prepare or Notify (they add COMMAND_OPEN_FORM children whose object
    /// is the form); the client's FormsComponent then shows them. Run gives what a modal form returns: its object
    /// once saved (or chosen), else null.
    /// </summary>
    public class OpenFormProcess : Process
    {
        public const string ProcessName = ObjectCommandFactory.FormProcedureName;

        protected OpenFormProcess(object obj, bool forceModal, string context) : base(ProcessName, obj)
        {
            SendOnServer = false;
            SetParameterValue("ForceModal", forceModal);
            SetParameterValue("Context", context);
        }

        /// <summary>The process that opens the form of an object (or the given form).</summary>
        public static Process Create(object obj, bool forceModal = false, string context = null) => new OpenFormProcess(obj, forceModal, context);

        /// <summary>Opens the form of the object (or the given form) and gives what a modal form returns.</summary>
        public static object Run(object obj, bool forceModal = false, string context = null, PathsCollection fetchAttributes = null)
        {
            var process = Create(obj, forceModal, context);
            process.SetParameterValue("FetchAttributes", fetchAttributes);
            return process.Run()[process];
        }

        /// <summary>
        /// Opens the form of an object from another form (owner), where the object is reached from the owner's
        /// object by restrictionPath (a child list).
        /// </summary>
        public static object Run(object obj, bool forceModal, string context, object owner, ILexem restrictionPath)
        {
            var process = Create(obj, forceModal, context);
            process.SetParameterValue("Owner", owner);
            process.SetParameterValue("RestrictionPath", restrictionPath);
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
