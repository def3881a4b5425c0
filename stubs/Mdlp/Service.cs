// Stand-in of the drug-marking service (МДЛП): the calls, their routes and the token check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using STOR.MarkServiceType;

namespace Mdlp
{
    /// <summary>
    /// Answers each call by its route (method and path under the service's address) with the handler's reply as JSON.
    /// A route that needs a token is answered only for a live token in "Authorization: token …". A refusal is an HTTP
    /// status with its reason as text, as MarkProcessHolder.CheckError reads them. Each topic adds its routes
    /// (Service.Auth.cs: sign-in; Service.Documents.cs: documents; Service.Registry.cs: registry lookups; Service.Registrator.cs: the disposal registrator's); a route's "{}" segment takes any value, which the
    /// call carries (Call.Part), a route without one goes first.
    /// </summary>
    public partial class Service
    {
        private readonly string basePath;
        private readonly Seed seed;
        private readonly Store store;
        private readonly Dictionary<string, (bool needsToken, Func<Call, object> handler)> routes = new Dictionary<string, (bool, Func<Call, object>)>();

        public Service(string basePath, Seed seed, Store store)
        {
            this.basePath = basePath.TrimEnd('/');
            this.seed = seed;
            this.store = store;
            AddAuthRoutes();
            AddDocumentRoutes();
            AddRegistryRoutes();
            AddRegistratorRoutes();
        }

        private void Add(string method, string path, bool needsToken, Func<Call, object> handler) => routes[method + " " + path] = (needsToken, handler);

        public void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.HttpMethod + " " + request.Url.AbsolutePath.Substring(basePath.Length);
            int status = 200;
            string body;
            try
            {
                string part = null;
                if (!routes.TryGetValue(route, out var found))
                {
                    var key = routes.Keys.FirstOrDefault(k => k.Contains("{}") && Matches(k, route));
                    if (key == null)
                        throw new Refused(HttpStatusCode.NotFound, "Нет такого запроса: " + route);
                    found = routes[key];
                    part = route.Split('/')[Array.IndexOf(key.Split('/'), "{}")];
                }
                string text;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    text = reader.ReadToEnd();
                var address = request.Url.GetLeftPart(UriPartial.Authority) + basePath;
                var reply = found.handler(new Call(text, found.needsToken ? LiveToken(request) : null, part, address));
                body = reply == null ? "" : reply as string ?? JsonConvert.SerializeObject(reply);
            }
            catch (Refused e) { status = (int)e.Status; body = e.Message; }
            catch (JsonException e) { status = (int)HttpStatusCode.BadRequest; body = e.Message; }
            catch (Exception e) { status = (int)HttpStatusCode.InternalServerError; body = e.Message; }
            Console.WriteLine("Mdlp: {0} {1}", route, status);
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = (status == 200 ? "application/json" : "text/plain") + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Whether a route with "{}" segments matches a method and path.</summary>
        private static bool Matches(string key, string route)
        {
            var keyParts = key.Split('/');
            var routeParts = route.Split('/');
            return keyParts.Length == routeParts.Length && keyParts.Zip(routeParts, (k, r) => k == "{}" || k == r).All(same => same);
        }

        /// <summary>The live token the call carries ("Authorization: token …"); else the call is refused (401).</summary>
        private ResponseToken LiveToken(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? "";
            ResponseToken token = null;
            if (header.StartsWith("token ") && Guid.TryParse(header.Substring("token ".Length), out var id))
                token = store.Get<ResponseToken>("tokens", id);
            if (token == null || token.time_start.AddMinutes(token.life_time) <= DateTime.Now)
                throw new Refused(HttpStatusCode.Unauthorized, "Токен не найден или истек");
            return token;
        }
    }

    /// <summary>A call: its body, on a route that needs one its live token, the value of the route's "{}" segment and
    /// the service's address (as the caller reached it).</summary>
    public class Call
    {
        public Call(string body, ResponseToken token, string part = null, string address = null)
        {
            Body = body;
            Token = token;
            Part = part;
            Address = address;
        }

        public string Body { get; }
        public ResponseToken Token { get; }
        public string Part { get; }
        public string Address { get; }

        /// <summary>The body as a request of type T (400 when it is none).</summary>
        public T Read<T>() => JsonConvert.DeserializeObject<T>(Body) ?? throw new Refused(HttpStatusCode.BadRequest, "Пустой запрос");
    }

    /// <summary>A call refused with an HTTP status and its reason.</summary>
    public class Refused : Exception
    {
        public Refused(HttpStatusCode status, string reason) : base(reason)
        {
            Status = status;
        }

        public HttpStatusCode Status { get; }
    }
}
