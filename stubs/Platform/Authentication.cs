// Stand-in of the host platform (not STOR's code): the signed-in users of the application server. A connected user
// is the principal of the threads that run that user's processes (Thread.CurrentPrincipal); AuthenticationHolder
// keeps the connected users by id and signs in the user the host's settings name.
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using GEst.Common;
using GEst.Common.Holders;
using VCLib.Common;

namespace GEst.Authentication
{
    /// <summary>A user connected to the application server (a BASE_USERS row): the principal of its processes.</summary>
    [Serializable]
    public class ConnectedUser : IPrincipal, IIdentity
    {
        public ConnectedUser(Guid id, string userName)
        {
            Id = id;
            UserName = userName;
            ConnectedAt = DateTime.Now;
        }

        /// <summary>The user's id (BASE_USERS.UserID).</summary>
        public Guid Id { get; }
        public string UserName { get; }
        public DateTime ConnectedAt { get; }

        public IIdentity Identity => this;
        public bool IsInRole(string role) => false;

        string IIdentity.Name => UserName;
        string IIdentity.AuthenticationType => "GEst";
        bool IIdentity.IsAuthenticated => true;

        public override string ToString() => UserName;
    }

    /// <summary>The users connected to the application server, by id.</summary>
    public class AuthenticationHolder : BaseComponent
    {
        public static readonly ComponentKey Key = new ComponentKey("GEst", "AuthenticationHolder");

        private readonly Dictionary<Guid, ConnectedUser> users = new Dictionary<Guid, ConnectedUser>();
        private readonly object sync = new object();

        public AuthenticationHolder()
        {
            Description = "Подключенные пользователи";
        }

        /// <summary>The session's user comes from ParametersHolder, which must start first.</summary>
        public override IList<ComponentKey> GetReferences()
        {
            var list = base.GetReferences();
            list.Add(ParametersHolder.Key);
            return list;
        }

        /// <summary>Signs in the user that ParametersHolder signed in (the user named in the host's settings).</summary>
        protected override void OnStart(Dictionary<string, object> data)
        {
            var parameters = CI?.Provider.GetComponentInfo(ParametersHolder.Key)?.Get<ParametersHolder>();
            if (parameters?.GetCurrentUser() is BaseObject user)
                SignIn(user);
        }

        protected override void OnStop()
        {
            lock (sync) users.Clear();
        }

        /// <summary>The connected user with that id.</summary>
        public bool TryGetValue(Guid id, out ConnectedUser user)
        {
            lock (sync) return users.TryGetValue(id, out user);
        }

        /// <summary>The connected users.</summary>
        public IList<ConnectedUser> Users
        {
            get { lock (sync) return new List<ConnectedUser>(users.Values); }
        }

        /// <summary>Connects a BASE_USERS object (its UserID and UserName).</summary>
        public ConnectedUser SignIn(BaseObject user) =>
            SignIn((Guid)user.Fields["UserID"].StoredValue, user.Fields["UserName"].StoredValue as string);

        /// <summary>
        /// Connects the user and makes it the principal of the current thread and of the threads started from now on
        /// (the host runs every user's processes in this one process).
        /// </summary>
        public ConnectedUser SignIn(Guid id, string userName)
        {
            var user = new ConnectedUser(id, userName);
            lock (sync) users[id] = user;
            Thread.CurrentPrincipal = user;
            try
            {
                AppDomain.CurrentDomain.SetThreadPrincipal(user);
            }
            catch (global::System.Security.Policy.PolicyException)
            {
                // The default principal of new threads can be set once per application domain; it stays the first user's.
            }
            return user;
        }

        /// <summary>Disconnects the user.</summary>
        public void SignOut(Guid id)
        {
            lock (sync) users.Remove(id);
            if (Thread.CurrentPrincipal is ConnectedUser current && current.Id == id)
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(""), new string[0]);
        }
    }
}
