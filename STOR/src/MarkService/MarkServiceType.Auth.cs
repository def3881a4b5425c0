// STOR.MarkServiceType, sign-in part: JSON requests and replies of the marking register's /auth and /token calls.
using System;

namespace STOR.MarkServiceType
{
    /// <summary>Body of POST /auth: asks for a one-time code to be signed.</summary>
    [Serializable]
    public class RequestAuth
    {
        public Guid client_id { get; set; }
        public string client_secret { get; set; }
        public string user_id { get; set; }
        public string auth_type { get; set; }
    }

    /// <summary>Reply of /auth: the code to sign.</summary>
    [Serializable]
    public class ResponseAuth
    {
        public string code { get; set; }
    }

    /// <summary>Body of POST /token: the code and its signature.</summary>
    [Serializable]
    public class RequestToken
    {
        public Guid code { get; set; }
        public string signature { get; set; }
    }

    /// <summary>
    /// Reply of /token. The client also keeps it as its session token, with the time it got it
    /// and its life in minutes.
    /// </summary>
    [Serializable]
    public class ResponseToken
    {
        public Guid token { get; set; }
        public DateTime time_start { get; set; }
        public int life_time { get; set; }
    }
}
