// Stand-in of the host platform (not STOR's code): processes and their pipeline. Process.Run on the client runs the
// client components' Prepare, then (unless SendOnServer is false) on the server the server components' Prepare,
// Execute inside one database transaction (with the kernel work of Save/Delete and the Notify stages of the
// components whose notify keys name it), then back on the client PostExecute and the client's Notify stages.
using System;
using System.Collections.Generic;
using System.Linq;
using GEst.Common;
using GEst.Common.Database;

namespace GEst.Common
{
    /// <summary>A process name, with the entity it applies to (null: any object).</summary>
    public class ProcessKey : IEquatable<ProcessKey>
    {
        public ProcessKey(string name) : this(name, null) { }

        public ProcessKey(string name, string entityName)
        {
            Name = name;
            EntityName = entityName;
        }

        public string Name { get; }
        public string EntityName { get; }

        public bool Matches(VCLib.Common.Process process)
        {
            if (process.Name != Name) return false;
            if (EntityName == null) return true;
            return process.Object is BaseObject bo && bo.Description.IsKindOf(EntityName);
        }

        public bool Equals(ProcessKey other) => other != null && other.Name == Name && other.EntityName == EntityName;
        public override bool Equals(object obj) => Equals(obj as ProcessKey);
        public override int GetHashCode() => (Name + "/" + EntityName).GetHashCode();
    }

    public enum NotifyStage { BeforeRun, AfterExecute, AfterCompletion, Completed, Success, After }

    public abstract partial class BaseComponent
    {
        /// <summary>The processes this component prepares and executes.</summary>
        public virtual List<ProcessKey> GetProcessKeys() => new List<ProcessKey>();
        /// <summary>The processes (Save, Delete, KERNEL_UPDATE ... of an entity) this component is notified of.</summary>
        public virtual List<ProcessKey> GetNotifyKeys() => new List<ProcessKey>();
        public virtual void Prepare(VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput) { }
        public virtual void Execute(VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput) { }
        public virtual void PostExecute(VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput) { }
        public virtual void Notify(NotifyStage stage, VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput) { }
    }
}

namespace VCLib.Common
{
    /// <summary>The results of a run, by process (or any other key).</summary>
    /// <summary>What a process run gives: values keyed by the process (or another key). ProcessOutput is one.</summary>
    public class ProcessOutput : ProcessResultBox { }

    public class ProcessResultBox
    {
        private readonly Dictionary<object, object> values = new Dictionary<object, object>();

        public object this[object key]
        {
            get => key != null && values.TryGetValue(key, out var v) ? v : null;
            set => values[key] = value;
        }

        public bool Contains(object key) => values.ContainsKey(key);
    }

    public class Process : IEnumerable<Process>
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();
        private readonly List<Process> children = new List<Process>();

        public Process(string name) : this(name, null) { }

        public Process(string name, object obj)
        {
            Name = name;
            Object = obj;
        }

        public string Name { get; set; }
        public object Object { get; set; }
        public bool SendOnServer { get; set; } = true;
        public bool NeedTransaction { get; set; } = true;
        public bool NeedReturn { get; set; }
        public Process ParentProcess { get; private set; }
        public IList<Process> Children => children;
        public int Count => children.Count;
        public IEnumerator<Process> GetEnumerator() => children.GetEnumerator();
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(Process child)
        {
            child.ParentProcess = this;
            children.Add(child);
        }

        public void SetParameterValue(string name, object value) => parameters[name] = value;
        /// <summary>A parameter of the process, or else of the process it is a child of.</summary>
        public object GetParameterValue(string name) => parameters.TryGetValue(name, out var v) ? v : ParentProcess?.GetParameterValue(name);
        public object GetParameter(string name) => GetParameterValue(name);

        public bool TryGetParameterValue<T>(string name, out T value)
        {
            if (GetParameterValue(name) is T t) { value = t; return true; }
            value = default(T);
            return false;
        }

        public Process GetHeadProcess() => ParentProcess?.GetHeadProcess() ?? this;

        /// <summary>Data the process carries for the components that handle it (not sent as a parameter).</summary>
        public void SetDataValue(string name, object value) => data[name] = value;
        public object GetDataValue(string name) => data.TryGetValue(name, out var v) ? v : null;

        /// <summary>The processes (by name and object) this one must run after; the pipeline runs children in order.</summary>
        public IList<(string, BaseObject)> Dependencies { get; } = new List<(string, BaseObject)>();
        public void SetDependencyOn(string processName, BaseObject obj) => Dependencies.Add((processName, obj));

        /// <summary>The process whose run holds the transaction: the head process.</summary>
        public Process GetTransactionProcess(bool create) => GetHeadProcess();

        /// <summary>The kernel work of the process on the server (Save and Delete of its object); none by default.</summary>
        protected internal virtual void Perform(ProcessOutput output) { }

        public ProcessOutput Run() => ProcessPipeline.Run(this);

        public override string ToString() => Name;
    }

    /// <summary>Runs processes through the components of the client and of the server.</summary>
    public static class ProcessPipeline
    {
        /// <summary>The server side the client hands processes to (set by the host).</summary>
        public static GEst.Common.Starter Server { get; set; }

        public static ProcessOutput Run(Process process)
        {
            var output = new ProcessOutput();
            var starter = Starter.CurrentStarter;
            if (starter == null || starter.IsServerSide || Server == null)
            {
                RunOnServer(process, output);
                return output;
            }
            var client = Components(starter).ToList();
            foreach (var c in client.Where(c => Handles(c, process)))
                c.Prepare(process, output);
            if (process.SendOnServer)
                using (Server.Enter())
                    RunOnServer(process, output);
            foreach (var c in client.Where(c => Handles(c, process)))
                c.PostExecute(process, output);
            foreach (var stage in new[] { NotifyStage.Completed, NotifyStage.Success, NotifyStage.After, NotifyStage.AfterExecute })
                Notify(client, stage, process, output);
            return output;
        }

        private static void RunOnServer(Process process, ProcessOutput output)
        {
            var server = Components(Starter.CurrentStarter).ToList();
            var executed = new List<Process>();
            using (var tx = process.NeedTransaction ? Db.Transaction() : null)
            {
                Execute(server, process, output, executed);
                tx?.Complete();
            }
            foreach (var p in executed)
                Notify(server, NotifyStage.AfterCompletion, p, output);
        }

        /// <summary>Prepare, then the children, then Execute and the kernel work between the BeforeRun and AfterExecute notifications.</summary>
        internal static void Execute(List<BaseComponent> server, Process process, ProcessOutput output, List<Process> executed)
        {
            var handlers = server.Where(c => Handles(c, process)).ToList();
            foreach (var c in handlers)
                c.Prepare(process, output);
            Notify(server, NotifyStage.BeforeRun, process, output);
            foreach (var c in handlers)
                c.Execute(process, output);
            process.Perform(output);
            foreach (var child in process.Children.ToList())
                Execute(server, child, output, executed);
            Notify(server, NotifyStage.AfterExecute, process, output);
            executed.Add(process);
        }

        private static void Notify(List<BaseComponent> components, NotifyStage stage, Process process, ProcessOutput output)
        {
            foreach (var c in components.Where(c => c.GetNotifyKeys().Any(k => k.Matches(process))))
                c.Notify(stage, process, output);
        }

        private static bool Handles(BaseComponent component, Process process) => component.GetProcessKeys().Any(k => k.Matches(process));

        private static IEnumerable<BaseComponent> Components(Starter starter) =>
            starter == null ? Enumerable.Empty<BaseComponent>() : starter.Components.Select(c => c.Component).Where(c => c != null);
    }
}

namespace GEst.Processes
{
    using VCLib.Common;

    /// <summary>Saves an object (and its changed children) on the server.</summary>
    public class SaveProcess : Process
    {
        private SaveProcess(BaseObject bo) : base("Save", bo) { }

        public static Process Create(BaseObject bo) => new SaveProcess(bo);

        protected internal override void Perform(ProcessOutput output)
        {
            var bo = (BaseObject)Object;
            // An object written with this one (a new owner set in a link, a changed child) goes through the save rules
            // (the server components' Save notifications) as one saved itself, before it is written.
            var written = GEst.Common.Database.Persistence.Save(bo, part =>
            {
                if (!ReferenceEquals(part, bo))
                    ProcessPipeline.Execute(ServerComponents(), new Process("Save", part), output, new List<Process>());
            });
            foreach (var (obj, inserted) in written)
                ProcessPipeline.Execute(ServerComponents(), new Process(inserted ? "KERNEL_INSERT" : "KERNEL_UPDATE", obj), output, new List<Process>());
        }

        internal static List<BaseComponent> ServerComponents() => Starter.CurrentStarter.Components.Select(c => c.Component).Where(c => c != null).ToList();
    }

    /// <summary>Deletes an object on the server.</summary>
    public class DeleteProcess : Process
    {
        private DeleteProcess(BaseObject bo) : base("Delete", bo) { }

        public static Process Create(BaseObject bo) => new DeleteProcess(bo);

        /// <summary>Deletes the object now (Create and Run).</summary>
        public static ProcessOutput Run(BaseObject bo) => Create(bo).Run();

        protected internal override void Perform(ProcessOutput output)
        {
            GEst.Common.Database.Persistence.Delete((BaseObject)Object);
            ProcessPipeline.Execute(SaveProcess.ServerComponents(), new Process("KERNEL_DELETE", Object), output, new List<Process>());
        }
    }
}
