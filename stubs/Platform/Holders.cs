// Stand-in of the host platform (not STOR's code): the platform's own holders.
using VCLib.Common;

namespace GEst.Common.Holders
{
    /// <summary>Holds the session's parameters, first of all the signed-in user.</summary>
    public class ParametersHolder : BaseComponent
    {
        public static readonly ComponentKey Key = new ComponentKey("GEst", "ParametersHolder");

        private object currentUser;

        public static ParametersHolder CurrentHolder => Starter.CurrentStarter.GetComponentInfo(Key)?.Get<ParametersHolder>();

        /// <summary>The signed-in user (the row of the user named in the host's settings).</summary>
        public object GetCurrentUser() => currentUser;

        public void SignIn(object user) => currentUser = user;
    }
}
