// Stand-in of the host platform (not STOR's code): the platform's ready-made processes that STOR's server code runs:
// a blank carrier of child processes, a stored-procedure call, the kernel writes of one object's row
// (KERNEL_INSERT, KERNEL_UPDATE, KERNEL_DELETE) and the notification of changed objects with its payload
// (KernelProcess, KernelObjects, KernelObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GEst.Common;
using GEst.Common.Database;
using GEst.Description;
using VCLib.Common;

namespace VCLib.Processes
{
    /// <summary>A process that does nothing itself: it carries child processes, which run in its one transaction.</summary>
    public class BlankProcess : Process
    {
        public const string ProcessName = "BlankProcess";

        private BlankProcess() : base(ProcessName) { }

        public static Process Create() => new BlankProcess();
    }
}

namespace GEst.Processes
{
    /// <summary>Calls a stored procedure (or function) of the database with the given parameters.</summary>
    public class ExecStoredProcedureProcess : Process
    {
        public const string ProcessName = "ExecStoredProcedureProcess";

        private ExecStoredProcedureProcess(string procedureName, IDictionary parameters) : base(ProcessName)
        {
            ProcedureName = procedureName ?? throw new ArgumentNullException(nameof(procedureName));
            Parameters = parameters;
        }

        /// <summary>The routine's name, with its schema ("stor.sp_CalcRemains").</summary>
        public string ProcedureName { get; }

        /// <summary>The values by parameter name ("@UserID" or "UserID"): a Hashtable or a Dictionary&lt;string, object&gt;.</summary>
        public IDictionary Parameters { get; }

        /// <summary>A process that calls the routine when it runs (added as a child, it runs in its parent's transaction).</summary>
        public static Process Create(string procedureName, IDictionary parameters) => new ExecStoredProcedureProcess(procedureName, parameters);

        /// <summary>Calls the routine now (inside the transaction open on this thread, if any); the output holds the rows it returned.</summary>
        public static ProcessOutput Run(string procedureName, IDictionary parameters) => Create(procedureName, parameters).Run();

        /// <summary>Calls the routine; the rows it returns (a function's result, a procedure's OUT values) go to output[this].</summary>
        protected internal override void Perform(ProcessOutput output)
        {
            output[this] = StoredRoutine.Run(ProcedureName, Parameters);
        }

        public override string ToString() => ProcessName + " " + ProcedureName;
    }

    /// <summary>Notifies the client side that objects were changed elsewhere (inserted, updated or deleted by the kernel).</summary>
    public class NotifyObjectsChangedProcess : Process
    {
        public const string ProcessName = "NotifyObjectsChanged";

        private NotifyObjectsChangedProcess(KernelProcess changes) : base(ProcessName, changes)
        {
            NeedTransaction = false;
        }

        /// <summary>Raised with the changes of every run: lists and forms that show these entities refresh from it.</summary>
        public static event Action<KernelProcess> ObjectsChanged;

        public KernelProcess Changes => (KernelProcess)Object;

        public static Process Create(KernelProcess changes) => new NotifyObjectsChangedProcess(changes ?? throw new ArgumentNullException(nameof(changes)));

        protected internal override void Perform(ProcessOutput output)
        {
            ObjectsChanged?.Invoke(Changes);
        }
    }
}

namespace GEst.Processes.LowLevel
{
    /// <summary>The kernel write of one object: its row in each table of its entity chain, without its child lists.</summary>
    public abstract class KernelRowProcess : Process
    {
        protected KernelRowProcess(string name, BaseObject bo) : base(name, bo ?? throw new ArgumentNullException(nameof(bo))) { }

        protected BaseObject BO => (BaseObject)Object;

        internal static IEnumerable<IObjectDescription> Chain(BaseObject bo) => ((ObjectDescription)bo.Description).Chain();

        internal static string KeyColumn(BaseObject bo) => bo.Description.Key.ToLowerInvariant();
    }

    /// <summary>KERNEL_INSERT: inserts the object's row (one per table of its entity chain).</summary>
    public class KernelInsertProcess : KernelRowProcess
    {
        public const string ProcessName = "KERNEL_INSERT";

        private KernelInsertProcess(BaseObject bo) : base(ProcessName, bo) { }

        public static Process Create(BaseObject bo) => new KernelInsertProcess(bo);

        protected internal override void Perform(ProcessOutput output)
        {
            var bo = BO;
            if (bo.PrimaryKey == null)
                throw new InvalidOperationException($"{bo.DataName}: the object has no key to insert.");
            using (var tx = GEst.Common.Database.Db.Transaction())
            {
                foreach (var od in Chain(bo))
                    Persistence.WriteRow(bo, od, true);
                tx.Complete();
            }
            bo.Saved();
        }
    }

    /// <summary>KERNEL_UPDATE: writes the object's stored attributes to its existing row.</summary>
    public class KernelUpdateProcess : KernelRowProcess
    {
        public const string ProcessName = "KERNEL_UPDATE";

        private KernelUpdateProcess(BaseObject bo) : base(ProcessName, bo) { }

        public static Process Create(BaseObject bo) => new KernelUpdateProcess(bo);

        protected internal override void Perform(ProcessOutput output)
        {
            var bo = BO;
            var keyColumn = KeyColumn(bo);
            using (var tx = GEst.Common.Database.Db.Transaction())
            {
                foreach (var od in Chain(bo))
                {
                    int rows = Persistence.WriteRow(bo, od, false);
                    if (rows == -1)
                        rows = GEst.Common.Database.Db.Query($"SELECT 1 FROM {od.Table} WHERE {keyColumn} = @key", new Dictionary<string, object> { ["key"] = bo.PrimaryKey }).Count;
                    if (rows == 0)
                        throw new InvalidOperationException($"{bo.DataName} {bo.PrimaryKey}: there is no row to update in {od.Table}.");
                }
                tx.Complete();
            }
            bo.Saved();
        }
    }

    /// <summary>KERNEL_DELETE: deletes the object's row (its child rows are not touched).</summary>
    public class KernelDeleteProcess : KernelRowProcess
    {
        public const string ProcessName = "KERNEL_DELETE";

        private KernelDeleteProcess(BaseObject bo) : base(ProcessName, bo) { }

        public static Process Create(BaseObject bo) => new KernelDeleteProcess(bo);

        protected internal override void Perform(ProcessOutput output) => Persistence.Delete(BO);
    }
}

namespace VCLib.Common
{
    /// <summary>The keys of changed objects of one entity.</summary>
    [Serializable]
    public class KernelObject : IEnumerable<object>
    {
        private readonly List<object> keys = new List<object>();

        public KernelObject(IValueAttributeDescription keyAttribute)
        {
            KeyAttribute = keyAttribute ?? throw new ArgumentNullException(nameof(keyAttribute));
        }

        /// <summary>The key attribute of the entity.</summary>
        public IValueAttributeDescription KeyAttribute { get; }

        public string EntityName => KeyAttribute.Owner.Name;

        public void Add(object key) => keys.Add(key);

        public int Count => keys.Count;

        public bool Contains(object key) => keys.Contains(key);

        public IEnumerator<object> GetEnumerator() => keys.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The changed objects, by entity name.</summary>
    [Serializable]
    public class KernelObjects : IEnumerable<KeyValuePair<string, KernelObject>>
    {
        private readonly Dictionary<string, KernelObject> byEntity = new Dictionary<string, KernelObject>();

        public void Add(string entityName, KernelObject objects) => byEntity.Add(entityName, objects);

        public KernelObject this[string entityName] => byEntity.TryGetValue(entityName, out var o) ? o : null;

        public IEnumerable<string> EntityNames => byEntity.Keys;

        public bool Contains(string entityName) => byEntity.ContainsKey(entityName);

        public IEnumerator<KeyValuePair<string, KernelObject>> GetEnumerator() => byEntity.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Changed objects by kernel process name (KERNEL_INSERT, KERNEL_UPDATE, KERNEL_DELETE).</summary>
    [Serializable]
    public class KernelProcess : IEnumerable<KeyValuePair<string, KernelObjects>>
    {
        private readonly Dictionary<string, KernelObjects> byProcess = new Dictionary<string, KernelObjects>();

        public void Add(string processName, KernelObjects objects) => byProcess.Add(processName, objects);

        public KernelObjects this[string processName] => byProcess.TryGetValue(processName, out var o) ? o : null;

        public IEnumerable<string> ProcessNames => byProcess.Keys;

        /// <summary>The names of the entities with changed objects, whatever the change.</summary>
        public IEnumerable<string> EntityNames => byProcess.Values.SelectMany(o => o.EntityNames).Distinct();

        /// <summary>Whether objects of the entity changed.</summary>
        public bool Contains(string entityName) => byProcess.Values.Any(o => o.Contains(entityName));

        public IEnumerator<KeyValuePair<string, KernelObjects>> GetEnumerator() => byProcess.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace GEst.Description
{
    /// <summary>A value attribute of an entity (a key, a plain value).</summary>
    public interface IValueAttributeDescription : IAttribute
    {
        /// <summary>The entity the attribute was asked of.</summary>
        IObjectDescription Owner { get; }
        /// <summary>String, Guid, Decimal, Int, DateTime, Bool, GZipString.</summary>
        string Type { get; }
    }

    /// <summary>Access to the loaded entity descriptions.</summary>
    public static class ObjectDescriptionHelper
    {
        public static ObjectDescriptionSet CurrentSet { get; } = new ObjectDescriptionSet();
    }

    /// <summary>The set of loaded entity descriptions.</summary>
    public class ObjectDescriptionSet
    {
        public ObjectDescription GetObjectDescription(string entityName) => (ObjectDescription)ObjectDescriptions.Get(entityName);
    }
}
