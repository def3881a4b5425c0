// Stand-in of the host platform (not STOR's code): the platform's own holders.
using System.Collections.Generic;
using System.Linq;
using GEst.Common.Database;
using GEst.Description;
using GEst.Expression;
using GEst.Common.Database;
using VCLib.Common;

namespace GEst.Common.Holders
{
    /// <summary>Holds the session's parameters, first of all the signed-in user.</summary>
    public class ParametersHolder : BaseComponent
    {
        public static readonly ComponentKey Key = new ComponentKey("GEst", "ParametersHolder");
        public const string UserEntity = "VCLib.BASE_USERS";

        private object currentUser;

        public static ParametersHolder CurrentHolder => Starter.CurrentStarter.GetComponentInfo(Key)?.Get<ParametersHolder>();

        /// <summary>The session's local parameters as the server knows them (sent by the client's ParameterHolder).</summary>
        private static readonly Dictionary<string, ILexem> serverParameters = new Dictionary<string, ILexem>();
        protected readonly Dictionary<string, ILexem> localParameters = new Dictionary<string, ILexem>();

        /// <summary>A local parameter of the session (ParamHolderParam reads it): the client's own, on the server the ones
        /// sent to it; CURRENT_USER, the platform's own, is the signed-in user.</summary>
        public ILexem GetLocalParameter(string name) =>
            (CI.Provider.IsServerSide ? serverParameters : localParameters).TryGetValue(name, out var value) ? value
            : name == "CURRENT_USER" && currentUser is BaseObject user ? new ConstOperand(user.PrimaryKey) : null;

        protected static void SendToServer(Dictionary<string, ILexem> parameters, bool replace)
        {
            if (replace) serverParameters.Clear();
            foreach (var p in parameters) serverParameters[p.Key] = p.Value;
        }

        /// <summary>The signed-in user (the row of the user named in the host's settings).</summary>
        public object GetCurrentUser() => currentUser;

        /// <summary>Signs in the user named in the host's settings: its BASE_USERS row by UserName.</summary>
        protected override void OnStart(Dictionary<string, object> data)
        {
            var criteria = new Criteria { new Criterion(new Path(new StepString("UserName")), new ConstOperand(CI.Provider.Settings.User)) };
            var key = Persistence.Select(ObjectDescriptions.Get(UserEntity), criteria, 1).FirstOrDefault();
            currentUser = key == null ? null : BaseObject.GetInstance(UserEntity, key);
        }
    }
}

namespace GEst.Common
{
    /// <summary>A component that keeps data in memory (innerHashtable), guarded by a reader/writer lock.</summary>
    public abstract class CachedDataHolder<TKey, TValue> : BaseComponent
    {
        protected readonly Dictionary<TKey, TValue> innerHashtable = new Dictionary<TKey, TValue>();
        private readonly global::System.Threading.ReaderWriterLock rwLock = new global::System.Threading.ReaderWriterLock();

        public void AcquireWriterLock() => rwLock.AcquireWriterLock(global::System.Threading.Timeout.Infinite);
        public void ReleaseWriterLock() => rwLock.ReleaseWriterLock();
        public void AcquireReaderLock() => rwLock.AcquireReaderLock(global::System.Threading.Timeout.Infinite);
        public void ReleaseReaderLock() => rwLock.ReleaseReaderLock();
    }

    public enum RefreshMode { OnRefresh, OnNotify }

    /// <summary>Keeps the objects of storedEntity that meet GetCriteria, by GetHashKey; reloads them when notified.</summary>
    public abstract class BaseObjectHolder<TKey, T> : CachedDataHolder<TKey, T> where T : BaseObject
    {
        protected string storedEntity;
        protected RefreshMode refreshMode;

        protected virtual Criteria GetCriteria() => new Criteria();
        protected virtual PathsCollection GetRequiredAttributes() => new PathsCollection();
        protected abstract TKey GetHashKey(T bo);

        public override List<ProcessKey> GetNotifyKeys()
        {
            var keys = base.GetNotifyKeys();
            foreach (var name in new[] { "Save", "Delete", "KERNEL_INSERT", "KERNEL_UPDATE", "KERNEL_DELETE" })
                keys.Add(new ProcessKey(name, storedEntity));
            return keys;
        }

        protected override void OnStart(Dictionary<string, object> data) => Refresh();

        public override void Notify(NotifyStage stage, VCLib.Common.Process process, VCLib.Common.ProcessOutput processOutput)
        {
            if (stage == NotifyStage.AfterCompletion)
                Refresh();
        }

        /// <summary>Loads the objects again.</summary>
        public void Refresh()
        {
            var apartment = new Apartment();
            var od = ObjectDescriptions.Get(storedEntity);
            var objects = Persistence.Select(od, GetCriteria()).Select(k => (T)apartment.GetInstance(storedEntity, k)).Where(o => o != null).ToList();
            AcquireWriterLock();
            try
            {
                innerHashtable.Clear();
                foreach (var bo in objects)
                    innerHashtable[GetHashKey(bo)] = bo;
            }
            finally { ReleaseWriterLock(); }
        }

        /// <summary>The object under the key; with reload, read again from the database when it is not held.</summary>
        public T GetValue(TKey key, bool reload)
        {
            AcquireReaderLock();
            try
            {
                if (innerHashtable.TryGetValue(key, out var value)) return value;
            }
            finally { ReleaseReaderLock(); }
            if (reload) Refresh();
            AcquireReaderLock();
            try { return innerHashtable.TryGetValue(key, out var value) ? value : null; }
            finally { ReleaseReaderLock(); }
        }

        public IList<T> Values
        {
            get
            {
                AcquireReaderLock();
                try { return innerHashtable.Values.ToList(); }
                finally { ReleaseReaderLock(); }
            }
        }
    }

    /// <summary>A schema's enumerations holder.</summary>
    public class BaseEnumHolder : BaseComponent
    {
    }
}

namespace GEst.Client.Holders
{
    /// <summary>The client's parameters holder: it keeps the session's local parameters and sends them to the server.</summary>
    public class ParameterHolder : GEst.Common.Holders.ParametersHolder
    {
        public void SetLocalParameter(string name, ILexem value) => localParameters[name] = value;

        /// <summary>Sends the local parameters to the server (replacing the ones it had, where replace is set).</summary>
        public void SendLocalParametersToServer(bool replace) => SendToServer(localParameters, replace);
    }
}
