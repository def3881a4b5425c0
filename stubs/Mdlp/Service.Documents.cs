// Stand-in of the drug-marking service (МДЛП): documents sent, checked against the registry of marked goods, their
// tickets, and the lists of a place's outgoing and incoming documents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto.Digests;
using STOR.MarkServiceType;

namespace Mdlp
{
    public partial class Service
    {
        /// <summary>What an accepted document does to each of its codes, by its action: the element naming the place
        /// that must own the code (the sender, subject_id, but for a receiver's acceptance, 416 or 701: its shipper or
        /// counterparty), the status the code must have (null: any), the status it gets (null: the same) and the element
        /// naming the place that becomes its owner (null: the same); and the action of the notification filed for the
        /// document's receiver (receiver_id, else shipper_id; 0: none).</summary>
        private static readonly Dictionary<string, (string owner, string from, string to, string newOwner, int notification)> Actions = new Dictionary<string, (string, string, string, string, int)>
        {
            ["415"] = ("subject_id", "in_circulation", null, "receiver_id", 601),
            ["416"] = ("shipper_id", "in_circulation", null, "subject_id", 602),
            ["701"] = ("counterparty_id", "in_circulation", null, "subject_id", 0),
            ["252"] = ("subject_id", null, null, "shipper_id", 0),
            ["552"] = ("subject_id", "in_circulation", "withdrawn", null, 0),
            ["391"] = ("subject_id", "withdrawn", "in_circulation", null, 0),
        };

        private void AddDocumentRoutes()
        {
            Add("POST", "/documents/send", true, Send);
            Add("POST", "/documents/send_large", true, SendLarge);
            Add("PUT", "/documents/files/{}", true, Upload);
            Add("POST", "/documents/send_finished", true, SendFinished);
            Add("POST", "/documents/cancel", true, Cancel);
            Add("POST", "/documents/{}", true, call => List(call, false));
            Add("POST", "/documents/showcase/{}", true, call => List(call, true));
            Add("GET", "/documents/{}", true, Status);
            Add("GET", "/documents/{}/ticket", true, call => Link(call, "ticket"));
            Add("GET", "/documents/download/{}", true, call => Link(call, "download"));
            Add("GET", "/documents/files/{}/ticket", true, call => DocumentOf(call.Part).ticket);
            Add("GET", "/documents/files/{}/download", true, call => DocumentOf(call.Part).xml);
        }

        /// <summary>POST /documents/send: the document (Base64 XML) and its detached signature, checked with the
        /// certificate inside it, which must be the token's user's; filed as outgoing, to be processed (ProcessWaiting).</summary>
        private object Send(Call call)
        {
            var request = call.Read<RequestDocument>();
            var xml = Encoding.UTF8.GetString(Convert.FromBase64String(request.document));
            if (!SignedByTheUser(call, request.sign, xml))
                throw new Refused(HttpStatusCode.BadRequest, "Подпись документа не прошла проверку");
            var document = File(request.request_id, xml);
            return new ResponseDocument { document_id = Guid.Parse(document.info.document_id) };
        }

        /// <summary>POST /documents/send_large: the hash and signature of a document over 1 MB; it is filed as being
        /// uploaded and the link to PUT it to goes back.</summary>
        private object SendLarge(Call call)
        {
            var request = call.Read<RequestBigDocument>();
            var document = File(request.request_id, null);
            document.hash_sum = request.hash_sum;
            document.sign = request.sign;
            store.Put("documents", document.info.document_id, document);
            return new ResponseBigDocument { document_id = Guid.Parse(document.info.document_id), link = call.Address + "/documents/files/" + document.info.document_id };
        }

        /// <summary>PUT /documents/files/{id}: the XML of a document being uploaded.</summary>
        private object Upload(Call call)
        {
            var document = DocumentOf(call.Part);
            var root = XElement.Parse(call.Body);
            // A text sent as an XML body comes wrapped in <string>.
            document.xml = root.Name == "string" ? root.Value : call.Body;
            store.Put("documents", document.info.document_id, document);
            return null;
        }

        /// <summary>POST /documents/send_finished: the uploaded document checked against its hash (GOST R 34.11-94) and
        /// signature, and filed to be processed.</summary>
        private object SendFinished(Call call)
        {
            var document = DocumentOf(call.Read<ResponseDocument>().document_id.ToString());
            if (document.xml == null)
                throw new Refused(HttpStatusCode.BadRequest, "Документ не загружен");
            var bytes = Encoding.UTF8.GetBytes(document.xml);
            var digest = new Gost3411Digest();
            var hash = new byte[digest.GetDigestSize()];
            digest.BlockUpdate(bytes, 0, bytes.Length);
            digest.DoFinal(hash, 0);
            if (Convert.ToBase64String(hash) != document.hash_sum || !SignedByTheUser(call, document.sign, document.xml))
                throw new Refused(HttpStatusCode.BadRequest, "Хэш или подпись документа не прошли проверку");
            document.info.doc_status = "PROCESSING_DOCUMENT";
            store.Put("documents", document.info.document_id, document);
            return null;
        }

        /// <summary>POST /documents/cancel: a document not yet processed is withdrawn (its record removed).</summary>
        private object Cancel(Call call)
        {
            var document = DocumentOf(call.Read<CancelDocument>().document_id.ToString());
            if (document.info.doc_status != "UPLOADING_DOCUMENT" && document.info.doc_status != "PROCESSING_DOCUMENT")
                throw new Refused(HttpStatusCode.BadRequest, "Документ уже обработан, отменить его нельзя");
            store.Delete("documents", document.info.document_id);
            return null;
        }

        /// <summary>POST /documents/{income|outcome} and /documents/showcase/{…}: the documents filed as incoming or
        /// outgoing that match the request's filter, newest first, from start_from, at most count.</summary>
        private object List(Call call, bool showcase)
        {
            FileSeeded();
            ProcessWaiting();
            var request = call.Read<RequestDocuments>();
            var filter = request.filter ?? new DocFilter();
            bool? incoming = call.Part == "income" ? true : call.Part == "outcome" ? false : (bool?)null;
            DateTime.TryParse(filter.start_date, out var start);
            var end = DateTime.TryParse(filter.end_date, out var parsed) ? parsed : DateTime.MaxValue;
            var found = store.All<Document>("documents").Where(d => incoming == null || d.incoming == incoming).Select(d => d.info).Where(i =>
                    i.doc_status != "UPLOADING_DOCUMENT"
                    && (filter.doc_type == null || i.doc_type == filter.doc_type)
                    && (filter.doc_status == null || SameStatus(filter.doc_status, i.doc_status))
                    && (filter.document_id == null || i.document_id == filter.document_id)
                    && (filter.request_id == null || i.request_id == filter.request_id)
                    && (filter.skzkm_report_id == null || i.request_id == filter.skzkm_report_id)
                    && (filter.sender_id == null || i.sender == filter.sender_id)
                    && (filter.receiver_id == null || i.receiver == filter.receiver_id)
                    && (filter.doc_num == null || i.doc_num == filter.doc_num)
                    && i.date >= start && i.date <= end)
                .OrderByDescending(i => i.date).ToList();
            var count = request.count > 0 ? request.count : found.Count;
            return new ResponseDocuments { documents = found.Skip(request.start_from).Take(count).ToArray(), total = found.Count };
        }

        /// <summary>GET /documents/{id}: the document's status.</summary>
        private object Status(Call call)
        {
            ProcessWaiting();
            return new OutcomeDocument { doc_status = DocumentOf(call.Part).info.doc_status };
        }

        /// <summary>GET /documents/{id}/ticket and /documents/download/{id}: the link to the ticket or the document.</summary>
        private object Link(Call call, string what)
        {
            ProcessWaiting();
            var document = DocumentOf(call.Part);
            if (what == "ticket" && document.ticket == null)
                throw new Refused(HttpStatusCode.NotFound, "Квитанция еще не готова");
            return new LinkTiket { link = call.Address + "/documents/files/" + document.info.document_id + "/" + what };
        }

        /// <summary>Whether the signature of the content is the call's token's user's (as sign-in checks the code's).</summary>
        private bool SignedByTheUser(Call call, string signature, string content)
        {
            var signer = SignerThumbprint(signature, content);
            return signer != null && string.Equals(signer, store.Get<string>("signers", call.Token.token), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A new document filed as the sender's outgoing one (its XML null while being uploaded).</summary>
        private Document File(Guid requestId, string xml)
        {
            var document = new Document
            {
                info = new DocumentInfo { request_id = requestId.ToString(), document_id = Guid.NewGuid().ToString(), date = DateTime.Now, doc_status = xml == null ? "UPLOADING_DOCUMENT" : "PROCESSING_DOCUMENT" },
                xml = xml
            };
            store.Put("documents", document.info.document_id, document);
            return document;
        }

        /// <summary>The documents sent and not yet processed, processed in the order they came (as the service does
        /// it after their send, before anyone asks for a status, a ticket or a list; until then a send can be
        /// cancelled).</summary>
        private void ProcessWaiting()
        {
            foreach (var document in store.All<Document>("documents").Where(d => d.info.doc_status == "PROCESSING_DOCUMENT").OrderBy(d => d.info.date))
                Process(document);
        }

        /// <summary>The seed's documents (filed by others for the storages) that the store holds no copy of (by request
        /// id: none yet, or the store emptied) filed there under a new document id, as filed now.</summary>
        private void FileSeeded()
        {
            var filed = store.All<Document>("documents").Select(d => d.info.request_id).ToList();
            foreach (var document in seed.documents.Where(d => !filed.Contains(d.info.request_id)).Select(Copy))
            {
                document.info.document_id = Guid.NewGuid().ToString();
                document.info.date = document.info.processed_date = DateTime.Now;
                store.Put("documents", document.info.document_id, document);
            }
        }

        private Document DocumentOf(string id) =>
            store.Get<Document>("documents", id) ?? throw new Refused(HttpStatusCode.NotFound, "Документ не найден: " + id);

        /// <summary>Reads the document's action, sender, receiver and codes; checks each code against the registry
        /// (known, owned by the sender, in the status the action needs); when all pass changes their owner or status
        /// and files the notification for the receiver; writes the ticket (accepted, or the errors per code).</summary>
        private void Process(Document document)
        {
            var action = XElement.Parse(document.xml).Elements().First();
            var actionId = (string)action.Attribute("action_id");
            var info = document.info;
            info.sender = info.sys_id = (string)action.Element("subject_id");
            info.receiver = (string)action.Element("receiver_id") ?? (string)action.Element("shipper_id");
            info.doc_type = int.TryParse(actionId, out var type) ? type : 0;
            info.doc_num = (string)action.Element("doc_num");
            if (actionId == "210" || actionId == "220")
            {
                Answer(document, action, actionId);
                return;
            }
            var codes = action.Descendants().Where(e => e.Name == "sgtin" || e.Name == "ki_kitu_id" || e.Name == "sscc").Select(e => e.Value).ToList();
            var errors = new List<(string code, string text)>();
            if (!Actions.TryGetValue(actionId ?? "", out var rule))
                errors.Add((actionId, "Операция не обрабатывается"));
            else
                foreach (var code in codes)
                {
                    var (owner, status) = RegistryState(code);
                    if (owner == null)
                        errors.Add((code, "Код не найден в реестре"));
                    else if (owner != (string)action.Element(rule.owner))
                        errors.Add((code, "Код принадлежит другому участнику"));
                    else if (rule.from != null && status != rule.from)
                        errors.Add((code, "Статус кода (" + status + ") не позволяет операцию"));
                }
            if (errors.Count == 0)
            {
                var newOwner = rule.newOwner == null ? null : (string)action.Element(rule.newOwner);
                foreach (var code in codes)
                    Change(code, newOwner, rule.to);
                if (rule.notification != 0)
                    FileNotification(document, action, rule.notification);
            }
            info.processed_date = DateTime.Now;
            info.doc_status = errors.Count == 0 ? "PROCESSED_DOCUMENT" : "FAILED_RESULT_READY";
            document.ticket = Envelope(Result(actionId, info.document_id, errors));
            store.Put("documents", info.document_id, document);
        }

        /// <summary>A document's XML: the content in the service's envelope (documents, version 1.38).</summary>
        private static string Envelope(XElement content) => new XDocument(new XElement("documents", new XAttribute("version", "1.38"), content)).ToString();

        /// <summary>The result of an operation (action 200), its ticket's content: accepted, or rejected with each code's error.</summary>
        private static XElement Result(string operation, string operationId, List<(string code, string text)> errors) =>
            new XElement("result", new XAttribute("action_id", "200"),
                new XElement("operation", operation),
                new XElement("operation_id", operationId),
                new XElement("operation_result", errors.Count == 0 ? "Completed" : "Rejected"),
                errors.Select(e => new XElement("errors", new XElement("error_desc", e.text), new XElement("object_id", e.code))));

        /// <summary>The receiver's incoming copy of an accepted document: the same content as the notification's
        /// action (doc_type), the sender's operation date and kind of turnover left out.</summary>
        private void FileNotification(Document sent, XElement action, int notification)
        {
            var content = new XElement(action.Name.LocalName + "_notification", new XAttribute("action_id", notification),
                action.Elements().Where(e => e.Name != "operation_date" && e.Name != "turnover_type"));
            var document = new Document
            {
                info = new DocumentInfo
                {
                    request_id = sent.info.document_id, document_id = Guid.NewGuid().ToString(), date = DateTime.Now, processed_date = DateTime.Now,
                    sender = sent.info.sender, receiver = sent.info.receiver, sys_id = sent.info.receiver, doc_type = notification,
                    doc_status = "PROCESSED_DOCUMENT", doc_num = sent.info.doc_num
                },
                incoming = true,
                xml = Envelope(content)
            };
            store.Put("documents", document.info.document_id, document);
        }

        /// <summary>The owner and status of a pack or container in the registry (as changed, else as seeded); the
        /// owner null when the code is unknown.</summary>
        private (string owner, string status) RegistryState(string code)
        {
            var sgtin = SgtinOf(code);
            if (sgtin != null)
                return (sgtin.owner, sgtin.status);
            var container = ContainerOf(code);
            return (container?.owner, container?.status);
        }

        // A code as the store keeps it, else a copy of its seed record (a change is stored, the seed stays as it is).
        private Sgtin SgtinOf(string code) => store.Get<Sgtin>("sgtins", code) ?? Copy(seed.sgtins.FirstOrDefault(s => s.sgtin == code));

        private Container ContainerOf(string code) => store.Get<Container>("containers", code) ?? Copy(seed.containers.FirstOrDefault(c => c.sscc == code));

        private static T Copy<T>(T record) where T : class => record == null ? null : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(record));

        /// <summary>A code's new owner and status (null: kept); a container's packs change with it.</summary>
        private void Change(string code, string owner, string status)
        {
            var container = ContainerOf(code);
            foreach (var sgtin in (container?.sgtins ?? new List<string> { code }).Select(SgtinOf).Where(s => s != null))
            {
                sgtin.owner = owner ?? sgtin.owner;
                sgtin.status = status ?? sgtin.status;
                store.Put("sgtins", sgtin.sgtin, sgtin);
            }
            if (container == null)
                return;
            container.owner = owner ?? container.owner;
            container.status = status ?? container.status;
            store.Put("containers", container.sscc, container);
        }
    }

    /// <summary>A document the service was sent or filed for a receiver (incoming): its description (as the lists give
    /// it), XML, ticket, and while a large one is uploaded its hash and signature.</summary>
    public class Document
    {
        public DocumentInfo info { get; set; }
        public bool incoming { get; set; }
        public string xml { get; set; }
        public string ticket { get; set; }
        public string hash_sum { get; set; }
        public string sign { get; set; }
    }
}
