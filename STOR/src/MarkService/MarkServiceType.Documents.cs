// STOR.MarkServiceType, documents part: JSON requests and replies of the marking register's /documents API (send, list, status, ticket, download, cancel).
using System;
using System.Reflection;

namespace STOR.MarkServiceType
{
    /// <summary>
    /// One document in a document list reply. DocumentInfoWrapper packs it field by field, and it
    /// also travels as a process object (GetTicket, DownloadDocumentProcess).
    /// </summary>
    [Serializable]
    public class DocumentInfo
    {
        public string request_id { get; set; }
        public string document_id { get; set; }
        public DateTime date { get; set; }
        public DateTime processed_date { get; set; }
        public string sender { get; set; }
        public string receiver { get; set; }
        public string sys_id { get; set; }
        /// <summary>The schema code of the document (MARK_SCHEMES.Code).</summary>
        public int doc_type { get; set; }
        public string doc_status { get; set; }
        public FileUploadType file_uploadtype { get; set; }
        public string version { get; set; }
        public string doc_num { get; set; }

        /// <summary>
        /// The register's document states. The index is the code kept in MARK_MESSAGE.MarkStatus:
        /// the server takes 4 (processed) and 6 (failed, ticket ready) as final, and FillMessage
        /// only parses documents in state 4.
        /// </summary>
        private static readonly string[] DocStatuses =
        {
            "UPLOADING_DOCUMENT",
            "PROCESSING_DOCUMENT",
            "CORE_PROCESSING_DOCUMENT",
            "CORE_PROCESSED_DOCUMENT",
            "PROCESSED_DOCUMENT",
            "FAILED",
            "FAILED_RESULT_READY"
        };

        private static readonly string[] DocStatusesRu =
        {
            "Загрузка документа",
            "Первичная обработка документа",
            "Обработка документа системой",
            "Подготовка ответа",
            "Документ обработан, ответ подготовлен",
            "Ошибка обработки",
            "Ошибка обработки, ответ подготовлен"
        };

        /// <summary>
        /// DocumentsForm's status list, by its index, as codes of DocStatuses. Its second entry,
        /// "Документ включен в группу", has no state of the register and gives no filter (-1).
        /// </summary>
        private static readonly int[] StatusListCodes = { 0, -1, 1, 2, 3, 4, 5, 6 };

        /// <summary>
        /// The register's name of the state chosen in DocumentsForm's status list (the list's
        /// index), for DocFilter.doc_status; null when the index names no state.
        /// </summary>
        public static string GetDocStatusEnumEn(int index)
        {
            if (index < 0 || index >= StatusListCodes.Length || StatusListCodes[index] < 0)
                return null;
            return DocStatuses[StatusListCodes[index]];
        }

        /// <summary>
        /// The Russian text of a register state. When the state is known, its code is also written
        /// into the message's MarkStatus. The message is a STOR.Entities.MARK_MESSAGE; it is taken
        /// as object and reached by reflection, because this namespace builds with the BCL and
        /// Newtonsoft.Json alone. An unknown state is returned as it came and sets nothing.
        /// </summary>
        public static string GetDocStatusEnumRu(string docStatus, object message)
        {
            int code = Array.IndexOf(DocStatuses, docStatus);
            if (code < 0)
                return docStatus;
            if (message != null)
                SetMarkStatus(message, code);
            return DocStatusesRu[code];
        }

        private static void SetMarkStatus(object message, int code)
        {
            PropertyInfo fieldProperty = message.GetType().GetProperty("MarkStatus");
            object field = fieldProperty?.GetValue(message, null);
            if (field == null)
                return;
            // A typed field hides the untyped Value of its base, so the int one is preferred.
            PropertyInfo valueProperty = null;
            foreach (PropertyInfo candidate in field.GetType().GetProperties())
            {
                if (candidate.Name != "Value" || !candidate.CanWrite)
                    continue;
                if (candidate.PropertyType == typeof(int))
                {
                    valueProperty = candidate;
                    break;
                }
                if (candidate.PropertyType == typeof(object))
                    valueProperty = candidate;
            }
            valueProperty?.SetValue(field, code, null);
        }
    }

    /// <summary>How a document was uploaded; the register sends it as a number, and DocumentInfoWrapper stores it as Int32.</summary>
    public enum FileUploadType
    {
    }

    /// <summary>Filter of a document list request. DocFilterWrapper packs its 14 fields in this order.</summary>
    [Serializable]
    public class DocFilter
    {
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string document_id { get; set; }
        public string[] document_ids { get; set; }
        public string request_id { get; set; }
        public int? doc_type { get; set; }
        public string doc_status { get; set; }
        public int? file_uploadtype { get; set; }
        public string processed_date_from { get; set; }
        public string processed_date_to { get; set; }
        public string sender_id { get; set; }
        public string receiver_id { get; set; }
        public string skzkm_report_id { get; set; }
        public string doc_num { get; set; }
    }

    /// <summary>Body of POST /documents/{income|outcome} (and the showcase variant): one page of the list.</summary>
    [Serializable]
    public class RequestDocuments
    {
        public DocFilter filter { get; set; }
        public int start_from { get; set; }
        public int count { get; set; }
    }

    /// <summary>Reply to a document list request.</summary>
    [Serializable]
    public class ResponseDocuments
    {
        public DocumentInfo[] documents { get; set; }
        public int total { get; set; }
    }

    /// <summary>Body of POST /documents/send: the document (Base64) with its signature.</summary>
    [Serializable]
    public class RequestDocument
    {
        public string document { get; set; }
        public string sign { get; set; }
        public Guid request_id { get; set; }
    }

    /// <summary>Reply to /documents/send; also the body of /documents/send_finished.</summary>
    [Serializable]
    public class ResponseDocument
    {
        public Guid document_id { get; set; }
    }

    /// <summary>Body of POST /documents/send_large: hash and signature of a document uploaded afterwards.</summary>
    [Serializable]
    public class RequestBigDocument
    {
        public string sign { get; set; }
        public string hash_sum { get; set; }
        public Guid request_id { get; set; }
    }

    /// <summary>Reply to /documents/send_large: the document's id and the link to upload its body to.</summary>
    [Serializable]
    public class ResponseBigDocument
    {
        public Guid document_id { get; set; }
        public string link { get; set; }
    }

    /// <summary>Body of POST /documents/cancel.</summary>
    [Serializable]
    public class CancelDocument
    {
        public Guid document_id { get; set; }
        public Guid request_id { get; set; }
    }

    /// <summary>Reply of /documents/{id}/ticket and /documents/download/{id}: the link to fetch the file from.</summary>
    [Serializable]
    public class LinkTiket
    {
        public string link { get; set; }
    }

    /// <summary>Reply of GET /documents/{id}: the document's state.</summary>
    [Serializable]
    public class OutcomeDocument
    {
        public string doc_status { get; set; }
    }
}
