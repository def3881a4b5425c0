// Stand-in of the drug-marking service (МДЛП): what the disposal registrator's stand-in (stubs/Registrator) asks of it.
// The real registrator signs in and signs its reports with its own keys, which its stand-in has none of; so the plainest
// honest route is taken: two routes for it without a token, the registry's public lookup of packs (the same answer as
// /reestr/sgtin/public/sgtins-by-list) and the filing of a disposal report that passed its check as the registrator's
// outgoing document (its packs withdrawn), filed under the report's id, by which STOR finds it (skzkm_report_id).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using STOR.MarkServiceType;

namespace Mdlp
{
    public partial class Service
    {
        /// <summary>The documents' states by the code STOR's filters give them (DocumentInfo's order).</summary>
        private static readonly string[] StatusCodes = { "UPLOADING_DOCUMENT", "PROCESSING_DOCUMENT", "CORE_PROCESSING_DOCUMENT", "CORE_PROCESSED_DOCUMENT", "PROCESSED_DOCUMENT", "FAILED", "FAILED_RESULT_READY" };

        private void AddRegistratorRoutes()
        {
            Add("POST", "/registrator/sgtins-by-list", false, PublicSgtins);
            Add("POST", "/registrator/reports", false, FileReport);
        }

        /// <summary>Whether a filter's state (a name, or its code) is the document's.</summary>
        private static bool SameStatus(string filter, string status) => filter == status || filter == Array.IndexOf(StatusCodes, status).ToString();

        /// <summary>POST /registrator/reports: a disposal report (its id, type, owner, number, date and packs) filed as
        /// the owner's processed outgoing document with its ticket; its packs are withdrawn.</summary>
        private object FileReport(Call call)
        {
            var report = call.Read<RegistratorReport>();
            foreach (var sgtin in report.sgtins)
                Change(sgtin, null, "withdrawn");
            var content = new XElement(report.type, new XAttribute("action_id", report.action_id),
                new XElement("subject_id", report.subject_id), new XElement("doc_num", report.doc_num), new XElement("doc_date", report.doc_date),
                new XElement("order_details", report.sgtins.Select(s => new XElement("sgtin", s))));
            var document = new Document
            {
                info = new DocumentInfo
                {
                    request_id = report.report_id, document_id = report.report_id, date = DateTime.Now, processed_date = DateTime.Now,
                    sender = report.subject_id, sys_id = report.subject_id, doc_type = report.action_id, doc_status = "PROCESSED_DOCUMENT", doc_num = report.doc_num
                },
                xml = Envelope(content),
                ticket = Envelope(Result(report.action_id.ToString(), report.report_id, new List<(string, string)>()))
            };
            store.Put("documents", report.report_id, document);
            return new { document_id = report.report_id };
        }
    }

    /// <summary>A disposal report the registrator files: its id, the document's element and action, the packs' owner,
    /// the document's number and date, and the packs.</summary>
    public class RegistratorReport
    {
        public string report_id { get; set; }
        public string type { get; set; }
        public int action_id { get; set; }
        public string subject_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public string[] sgtins { get; set; }
    }
}
