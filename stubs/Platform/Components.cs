// Stand-in of the host platform (not STOR's code): the component model that STOR's schema starters,
// holders and client modules plug into. Only the members STOR calls, doing the plain work they expect.
using System;
using System.Collections.Generic;
using System.Linq;
using GEst.Configuration;

namespace VCLib.Common
{
    /// <summary>Identity of a component: its schema and its name.</summary>
    public sealed class ComponentKey : IEquatable<ComponentKey>
    {
        public ComponentKey(string schema, string name)
        {
            Schema = schema;
            Name = name;
        }

        public string Schema { get; }
        public string Name { get; }

        public bool Equals(ComponentKey other) => other != null && other.Schema == Schema && other.Name == Name;
        public override bool Equals(object obj) => Equals(obj as ComponentKey);
        public override int GetHashCode() => (Schema + "." + Name).GetHashCode();
        public override string ToString() => Schema + "." + Name;
    }

    /// <summary>Where a component runs once started; Stopped before its start and after its stop.</summary>
    public enum ExecutionState { Stopped, Client, Server }

    /// <summary>A registered component: its key, type, the starter that provides it and, once created, the instance.</summary>
    public class ComponentInfo
    {
        internal ComponentInfo(ComponentKey key, global::System.Type type, GEst.Common.StartupType startupType, GEst.Common.Starter provider)
        {
            Key = key;
            Type = type;
            StartupType = startupType;
            Provider = provider;
        }

        public ComponentKey Key { get; }
        public global::System.Type Type { get; }
        public GEst.Common.StartupType StartupType { get; }
        public GEst.Common.Starter Provider { get; }
        public GEst.Common.BaseComponent Component { get; internal set; }
        public ExecutionState State { get; internal set; }

        public T Get<T>() where T : class => Component as T;

        /// <summary>A parameter of this component from the host's settings ("Adress" of MarkProcessHolder, ...).</summary>
        public string GetParameterValue(string name) => Provider.Settings.GetComponentParameter(Key, name);
    }

    /// <summary>A schema's start-up code: registers its object types and components on a starter.</summary>
    public abstract class SchemaStarter
    {
        protected readonly GEst.Common.Starter starter;

        protected SchemaStarter(GEst.Common.Starter starter)
        {
            this.starter = starter;
        }

        public abstract string Name { get; }
        public virtual void BeforeStart() { }
        public virtual void Start() { }
        public virtual void AfterStart() { }
        public virtual void BeforeStop() { }
        public virtual void Stop() { }
    }
}

namespace GEst.Common
{
    using VCLib.Common;

    public enum StartupType { Default, Shared }

    /// <summary>Base of every component (holders, handlers, client modules) the starter creates and runs.</summary>
    public abstract partial class BaseComponent
    {
        public string Description { get; set; }
        public ComponentInfo CI { get; private set; }

        public virtual void Initialize(ComponentInfo info)
        {
            CI = info;
        }

        /// <summary>Components that must start before this one.</summary>
        public virtual IList<ComponentKey> GetReferences() => new List<ComponentKey>();

        protected virtual void OnStart(Dictionary<string, object> data) { }
        protected virtual void OnStop() { }

        internal void Start(Dictionary<string, object> data) => OnStart(data);
        internal void Stop() => OnStop();
    }

    /// <summary>
    /// One side of the platform (application server or client): the registry of object types and components.
    /// Server and client run in one process; CurrentStarter is the side the current code runs on.
    /// </summary>
    public class Starter
    {
        [ThreadStatic] private static Starter current;
        private static Starter main;

        private readonly Dictionary<string, global::System.Type> objectTypes = new Dictionary<string, global::System.Type>();
        private readonly List<ComponentInfo> components = new List<ComponentInfo>();
        private List<ComponentInfo> started = new List<ComponentInfo>();

        public Starter(bool isServerSide, HostSettings settings)
        {
            IsServerSide = isServerSide;
            Settings = settings;
        }

        public static Starter CurrentStarter => current ?? main;

        public bool IsServerSide { get; }
        public HostSettings Settings { get; }

        /// <summary>Makes this starter the current one of the process (the client, once it is up).</summary>
        public void MakeMain() => main = this;

        /// <summary>Runs code on this side: CurrentStarter is this starter until the result is disposed.</summary>
        public IDisposable Enter()
        {
            var previous = current;
            current = this;
            return new Leave(() => current = previous);
        }

        private sealed class Leave : IDisposable
        {
            private readonly Action action;
            public Leave(Action action) { this.action = action; }
            public void Dispose() => action();
        }

        public void RegisterObjectType(string entityName, global::System.Type type) => objectTypes[entityName] = type;

        public global::System.Type GetObjectType(string entityName) => objectTypes.TryGetValue(entityName, out var type) ? type : null;

        public void AddComponent(ComponentKey key, global::System.Type type, StartupType startupType = StartupType.Default)
        {
            components.RemoveAll(c => c.Key.Equals(key));
            components.Add(new ComponentInfo(key, type, startupType, this));
        }

        public ComponentInfo GetComponentInfo(ComponentKey key) => components.FirstOrDefault(c => c.Key.Equals(key));

        public IEnumerable<ComponentInfo> Components => components;

        /// <summary>Creates every registered component, initializes it and starts it after the components it references.</summary>
        public void StartComponents()
        {
            using (Enter())
            {
                foreach (var info in components.Where(c => c.Component == null))
                    info.Component = (BaseComponent)Activator.CreateInstance(info.Type, true);
                foreach (var info in components)
                    info.Component.Initialize(info);
                var data = new Dictionary<string, object>();
                foreach (var info in components)
                    StartWithReferences(info, data, new HashSet<ComponentInfo>());
            }
        }

        private void StartWithReferences(ComponentInfo info, Dictionary<string, object> data, HashSet<ComponentInfo> visiting)
        {
            if (info.State != ExecutionState.Stopped || !visiting.Add(info))
                return;
            foreach (var reference in info.Component.GetReferences())
            {
                var referenced = GetComponentInfo(reference);
                if (referenced != null)
                    StartWithReferences(referenced, data, visiting);
            }
            info.Component.Start(data);
            info.State = IsServerSide ? ExecutionState.Server : ExecutionState.Client;
            started.Add(info);
        }

        /// <summary>Stops the started components in the reverse order of their start.</summary>
        public void StopComponents()
        {
            using (Enter())
            {
                for (int i = started.Count - 1; i >= 0; i--)
                {
                    started[i].Component.Stop();
                    started[i].State = ExecutionState.Stopped;
                }
                started = new List<ComponentInfo>();
            }
        }
    }
}
