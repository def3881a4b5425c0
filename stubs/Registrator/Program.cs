// Stand-in of the disposal registrator (РВ), the device STOR's MarkClientModule sends its disposal reports and mark
// checks to: a small HTTPS server on 127.0.0.1 (a self-signed certificate made at its start) taking basic
// authentication with the login and password of registrator.settings.xml. It keeps the tasks it is sent in memory and
// answers from them: POST /v1/requests, GET and DELETE /v1/requests/{id}, GET /v1/state, /v1/settings, /v1/deviceInfo.
// A task asked for is checked against the marking service's stand-in (stubs/Mdlp, at MarkProcessHolder's "Adress" of
// the host settings given as its argument, else stubs/Host/host.settings.xml), and a disposal report that passes is
// filed there (Service.Registrator.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using GEst.Configuration;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using VCLib.Common;

namespace Registrator
{
    public static class Program
    {
        private static int port;
        private static string login;
        private static string password;
        private static string deviceId;
        private static string mdlp;
        private static X509Certificate2 certificate;
        private static readonly DateTime started = DateTime.Now;

        /// <summary>The tasks sent, by their rvRequestId.</summary>
        private static readonly Dictionary<string, JObject> requests = new Dictionary<string, JObject>();

        /// <summary>Usage: Registrator.exe [host.settings.xml] (default: stubs/Host/host.settings.xml of the program's tree).</summary>
        public static void Main(string[] args)
        {
            XElement settings = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registrator.settings.xml"));
            HostSettings host = HostSettings.Load(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Host", "host.settings.xml"));
            mdlp = host.GetComponentParameter(new ComponentKey("STOR", "MarkProcessHolder"), "Adress").TrimEnd('/');
            port = (int)settings.Element("port");
            login = (string)settings.Element("login");
            password = (string)settings.Element("password");
            deviceId = (string)settings.Element("deviceId");
            certificate = MakeCertificate();

            // Both loopback addresses: the registrator's row names the host "localhost".
            foreach (IPAddress address in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
            {
                TcpListener listener = new TcpListener(address, port);
                listener.Start();
                new Thread(() => Listen(listener)) { IsBackground = true }.Start();
            }
            Console.WriteLine("Registrator: https://localhost:" + port + "/v1, device " + deviceId);
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Listen(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>A self-signed RSA certificate for localhost with its key (the client takes any certificate).</summary>
        private static X509Certificate2 MakeCertificate()
        {
            SecureRandom random = new SecureRandom();
            RsaKeyPairGenerator keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            X509Name name = new X509Name("CN=localhost");
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            Org.BouncyCastle.X509.X509Certificate cert = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random));

            // PKCS#12 with 3DES for key and certificate, the form Mono's reader takes.
            Pkcs12Store store = new Pkcs12StoreBuilder()
                .SetKeyAlgorithm(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .SetCertAlgorithm(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .Build();
            store.SetKeyEntry("registrator", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(cert) });
            using (MemoryStream pfx = new MemoryStream())
            {
                store.Save(pfx, "registrator".ToCharArray(), random);
                return new X509Certificate2(pfx.ToArray(), "registrator", X509KeyStorageFlags.Exportable);
            }
        }

        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (SslStream ssl = new SslStream(client.GetStream()))
                {
                    ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                    string head = ReadHead(ssl);
                    string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] requestLine = lines[0].Split(' ');
                    Dictionary<string, string> headers = lines.Skip(1).Where(l => l.Contains(":"))
                        .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim().ToLowerInvariant(), l => l.Substring(l.IndexOf(':') + 1).Trim());
                    string length;
                    byte[] body = new byte[headers.TryGetValue("content-length", out length) ? int.Parse(length) : 0];
                    for (int read = 0; read < body.Length;) read += ssl.Read(body, read, body.Length - read);

                    string authorization;
                    headers.TryGetValue("authorization", out authorization);
                    int status;
                    JToken answer;
                    if (authorization != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password)))
                    {
                        status = 401;
                        answer = new JObject { ["error"] = "Неверный логин или пароль" };
                    }
                    else
                    {
                        status = Answer(requestLine[0], requestLine[1], Encoding.UTF8.GetString(body), out answer);
                    }
                    byte[] text = Encoding.UTF8.GetBytes(answer.ToString());
                    byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\n"
                        + "Content-Type: application/json; charset=utf-8\r\nContent-Length: " + text.Length + "\r\nConnection: close\r\n\r\n");
                    ssl.Write(response);
                    ssl.Write(text);
                    ssl.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Registrator: " + ex.Message);
            }
        }

        /// <summary>The request line and headers, up to the blank line.</summary>
        private static string ReadHead(Stream stream)
        {
            List<byte> head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0) throw new IOException("the connection closed before the request's end");
                head.Add((byte)b);
            }
            return Encoding.ASCII.GetString(head.ToArray());
        }

        /// <summary>Answers an authenticated request: the status code, and the JSON in answer.</summary>
        private static int Answer(string method, string target, string body, out JToken answer)
        {
            string[] parts = target.Split(new[] { '?' }, 2);
            string path = parts[0].TrimEnd('/');
            string device = parts.Length > 1
                ? parts[1].Split('&').Where(p => p.StartsWith("deviceId=")).Select(p => Uri.UnescapeDataString(p.Substring(9))).FirstOrDefault()
                : null;
            if (device != null && device != deviceId)
            {
                answer = new JObject { ["error"] = "Устройство " + device + " не найдено" };
                return 404;
            }

            lock (requests)
            {
                if (method == "GET" && path == "/v1/state")
                {
                    answer = new JObject { ["deviceId"] = deviceId, ["state"] = "READY", ["requests"] = requests.Count, ["startedAt"] = started.ToString("s") };
                    return 200;
                }
                if (method == "GET" && path == "/v1/settings")
                {
                    answer = new JObject { ["deviceId"] = deviceId, ["port"] = port, ["login"] = login };
                    return 200;
                }
                if (method == "GET" && path == "/v1/deviceInfo")
                {
                    answer = new JObject { ["deviceId"] = deviceId, ["model"] = "Регистратор выбытия (замена)", ["version"] = "1.0" };
                    return 200;
                }
                if (method == "POST" && path == "/v1/requests")
                {
                    JObject request = JObject.Parse(body);
                    string id = (string)request["rvRequestId"] ?? Guid.NewGuid().ToString();
                    if (requests.ContainsKey(id))
                    {
                        answer = new JObject { ["error"] = "Запрос " + id + " уже принят" };
                        return 409;
                    }
                    requests.Add(id, request);
                    answer = new JObject { ["id"] = id };
                    return 200;
                }
                if (path.StartsWith("/v1/requests/"))
                {
                    string id = path.Substring("/v1/requests/".Length);
                    JObject request;
                    if (!requests.TryGetValue(id, out request))
                    {
                        answer = new JObject { ["error"] = "Запрос " + id + " не найден" };
                        return 404;
                    }
                    if (method == "GET")
                    {
                        answer = new JObject { ["results"] = Check(request) };
                        return 200;
                    }
                    if (method == "DELETE")
                    {
                        requests.Remove(id);
                        answer = new JObject { ["id"] = id };
                        return 200;
                    }
                }
            }
            answer = new JObject { ["error"] = method + " " + path + ": нет такой операции" };
            return 404;
        }

        /// <summary>
        /// The state of a kept task (registerMarksByRequisites or checkMarks), made at its first asking and kept: each
        /// of its marks (a scanned code: GTIN after "01", serial number after "21" up to a group separator) looked up
        /// in the marking service's registry; a mark fails when the registry does not know its pack, or, for a
        /// disposal report, when the pack is not in circulation. A disposal report whose marks all pass is filed with
        /// the marking service as the packs' owner's document (a prescription's for a receipt, a medical use's for a
        /// requisition), its id the result's mdlpRequestId.
        /// </summary>
        private static JObject Check(JObject request)
        {
            if (request["results"] != null)
                return (JObject)request["results"];
            JObject task = (JObject)request["request"];
            bool disposal = (string)task["type"] == "registerMarksByRequisites";
            Dictionary<string, string> sgtins = ((JObject)task["marks"]).Properties().ToDictionary(p => p.Name, p =>
            {
                string code = Encoding.UTF8.GetString(Convert.FromBase64String((string)p.Value["mark"]));
                string serial = code.Substring(18).Split((char)29)[0];
                return code.Substring(2, 14) + serial;
            });
            JObject found = Mdlp("/registrator/sgtins-by-list", new JObject { ["filter"] = new JObject { ["sgtins"] = new JArray(sgtins.Values.Distinct()) } });
            Dictionary<string, JToken> entries = found["entries"].ToDictionary(e => (string)e["sgtin"]);
            JObject marks = new JObject();
            bool passed = true;
            foreach (KeyValuePair<string, string> mark in sgtins)
            {
                JToken entry;
                string error = !entries.TryGetValue(mark.Value, out entry) ? "Код не найден в реестре"
                    : disposal && (string)entry["status"] != "in_circulation" ? "Статус кода (" + entry["status"] + ") не позволяет выбытие" : null;
                passed &= error == null;
                marks[mark.Key] = new JObject { ["deviceError"] = "NGD_NOT_ERROR", ["flcError"] = "NFLC_NOT_ERROR", ["sgtin"] = mark.Value, ["error"] = error };
            }
            string reportId = "";
            if (disposal && passed)
            {
                JObject document = (JObject)task["documentOut"];
                reportId = Guid.NewGuid().ToString();
                Mdlp("/registrator/reports", new JObject
                {
                    ["report_id"] = reportId,
                    ["type"] = (string)document["type"] == "RECEIPT" ? "skzkm_recipe" : "skzkm_health_care",
                    ["action_id"] = (string)document["type"] == "RECEIPT" ? 10521 : 10531,
                    ["subject_id"] = (string)entries.Values.First()["branch_id"],
                    ["doc_num"] = document["number"],
                    ["doc_date"] = document["date"],
                    ["sgtins"] = new JArray(sgtins.Values.Distinct())
                });
            }
            JObject results = new JObject { ["status"] = passed ? "SUCCESS" : "ERROR", ["result"] = new JObject { ["marks"] = marks, ["mdlpRequestId"] = reportId } };
            request["results"] = results;
            return results;
        }

        /// <summary>A call of the marking service's stand-in: the JSON posted to its path, its JSON answer.</summary>
        private static JObject Mdlp(string path, JObject body)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return JObject.Parse(client.UploadString(mdlp + path, body.ToString()));
            }
        }
    }
}
