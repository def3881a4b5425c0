// Stand-in of the drug-marking service (МДЛП): lookups in its registry of marked goods (packs, containers) and the
// answers to the queries of a container's composition (query_kiz_info 210, query_hierarchy_info 220).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using STOR.MarkServiceType;

namespace Mdlp
{
    public partial class Service
    {
        private void AddRegistryRoutes()
        {
            Add("GET", "/reestr/sgtin/{}", true, call => SgtinOf(call.Part) ?? throw new Refused(HttpStatusCode.NotFound, "SGTIN не найден: " + call.Part));
            Add("GET", "/reestr/med_products/public/{}", true, Product);
            Add("POST", "/reestr/sgtin/public/sgtins-by-list", true, PublicSgtins);
            Add("POST", "/reestr/sgtin/public/archive/sgtins-by-list", true, PublicSgtins);
            Add("POST", "/reestr/sgtin/filter", true, SgtinsOfPlace);
            Add("POST", "/reestr/sscc/sscc_check", true, CheckSscc);
        }

        /// <summary>All packs of the registry, as changed, else as seeded.</summary>
        private IEnumerable<Sgtin> Sgtins() => seed.sgtins.Select(s => SgtinOf(s.sgtin));

        /// <summary>GET /reestr/med_products/public/{gtin}: the product of a GTIN as the registry knows it: its packs'
        /// batches and expiry dates, and how many of them there are.</summary>
        private object Product(Call call)
        {
            var packs = Sgtins().Where(s => s.gtin == call.Part).ToList();
            if (packs.Count == 0)
                throw new Refused(HttpStatusCode.NotFound, "GTIN не найден: " + call.Part);
            return new { gtin = call.Part, batches = packs.Select(s => new { s.batch, s.expiration_date }).Distinct(), sgtins_count = packs.Count };
        }

        /// <summary>POST /reestr/sgtin/public/sgtins-by-list (and its archive): the packs asked for that the registry
        /// knows, the others as not found.</summary>
        private object PublicSgtins(Call call)
        {
            var asked = call.Read<RequestPublikInfoSGTINByFilter>().filter?.sgtins ?? new string[0];
            var found = asked.Select(SgtinOf).Where(s => s != null).ToList();
            return new ResponsePublicRegistryKIZ
            {
                entries = found.Select(s => new PublicSgtin
                {
                    sgtin = s.sgtin, status = s.status, branch_id = s.owner, drug_code = s.gtin, batch = s.batch,
                    expiration_date = DateTime.Parse(s.expiration_date), total_sold_part = s.status == "withdrawn" ? "1" : null
                }).ToArray(),
                failed_entries = asked.Except(found.Select(s => s.sgtin)).ToArray()
            };
        }

        /// <summary>POST /reestr/sgtin/filter: the packs a place owns, from start_from, at most count.</summary>
        private object SgtinsOfPlace(Call call)
        {
            var request = call.Read<RequestSgtin>();
            var owned = Sgtins().Where(s => s.owner == request.filter?.sys_id).ToList();
            return new ResponseSgtin
            {
                entries = owned.Skip(request.start_from).Take(request.count).Select(s => new SgtinExtended { sgtin = s.sgtin, status = s.status }).ToArray(),
                total = owned.Count
            };
        }

        /// <summary>POST /reestr/sscc/sscc_check: the containers asked for that the registry knows (owner, status, how
        /// many packs), the others failed as not found.</summary>
        private object CheckSscc(Call call)
        {
            var asked = call.Read<RequestExistsSscc>().sscc ?? new List<string>();
            var found = asked.Select(ContainerOf).Where(c => c != null).ToList();
            var failed = asked.Except(found.Select(c => c.sscc)).Select(s => new FailedSSCC { sscc = s, error_code = 1, error_desc = "SSCC не найден в реестре" }).ToList();
            return new ResponseExistsSscc
            {
                entries = found.Select(c => new SsccShortInfo { sscc = c.sscc, owner_id = c.owner, status = c.status, count = c.sgtins.Count }).ToList(),
                failed_entries = failed, total = found.Count, failed = failed.Count
            };
        }

        /// <summary>The ticket of a query of a container's composition: kiz_info (210: found or not, and its packs) or
        /// hierarchy_info (220: the container and its packs; a container the registry does not know is refused).</summary>
        private void Answer(Document document, XElement query, string actionId)
        {
            var sscc = (string)query.Element("sscc");
            var container = sscc == null ? null : ContainerOf(sscc);
            var packs = container?.sgtins.Select(SgtinOf).Where(s => s != null).ToList();
            XElement Pack(string name, Sgtin s) => new XElement(name, new XElement("sgtin", s.sgtin), new XElement("series_number", s.batch), new XElement("expiration_date", s.expiration_date));
            XElement answer;
            if (actionId == "210")
                answer = new XElement("kiz_info", new XAttribute("action_id", "211"),
                    new XElement("result", new XElement("found", container != null ? "true" : "false")),
                    container == null ? null : new XElement("sscc_down", packs.Select(s => new XElement("tree", new XElement("sgtin", Pack("info_sgtin", s))))));
            else if (container != null)
                answer = new XElement("hierarchy_info", new XAttribute("action_id", "221"),
                    new XElement("sscc_down", new XElement("sscc_info", new XElement("sscc", container.sscc), new XElement("childs", packs.Select(s => Pack("sgtin_info", s))))));
            else
                answer = Result(actionId, document.info.document_id, new List<(string, string)> { (sscc, "Код не найден в реестре") });
            document.info.processed_date = DateTime.Now;
            document.info.doc_status = answer.Name == "result" ? "FAILED_RESULT_READY" : "PROCESSED_DOCUMENT";
            document.ticket = Envelope(answer);
            store.Put("documents", document.info.document_id, document);
        }
    }
}
