// STOR.MarkServiceType, disposal registrator ("РВ") part: JSON tasks sent to the registrator and the status replies read back.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace STOR.MarkServiceType
{
    /// <summary>A request to the registrator: the id it is tracked by, and its task in the subclass.</summary>
    [Serializable]
    public class RequestToRV
    {
        public string rvRequestId { get; set; }
    }

    /// <summary>A disposal report request (message type 2).</summary>
    [Serializable]
    public class RequestToRVDisposalReport : RequestToRV
    {
        public TaskRegistrationDisposalReport request { get; set; }
    }

    /// <summary>A marking code check request (message type 1).</summary>
    [Serializable]
    public class RequestToRVCheckMarkingCode : RequestToRV
    {
        public TaskCheckMarkingCode request { get; set; }
    }

    /// <summary>A registrator task: its type name and the marks, keyed 1, 2, 3… in item order.</summary>
    [Serializable]
    public class Task
    {
        public string type { get; set; }
        public Dictionary<int, Mark> marks { get; set; }
    }

    /// <summary>Task "registerMarksByRequisites": withdrawal of the marks by a document.</summary>
    [Serializable]
    public class TaskRegistrationDisposalReport : Task
    {
        public DisposalReport documentOut { get; set; }
    }

    /// <summary>Task "checkMarks": check of the marks.</summary>
    [Serializable]
    public class TaskCheckMarkingCode : Task
    {
        public bool localCheck { get; set; }
    }

    /// <summary>One mark of a task: the scanned code in Base64 and, for a part of a pack, the part sold.</summary>
    [Serializable]
    public class Mark
    {
        public string mark { get; set; }
        public string soldPart { get; set; }
    }

    /// <summary>The document a disposal report withdraws the marks by.</summary>
    [Serializable]
    public class DisposalReport
    {
        public DisposalReport_Type_Enum type { get; set; }
        public string codeName { get; set; }
        /// <summary>"yyyy-MM-ddTHH:mm:ssZ".</summary>
        public string date { get; set; }
        public string series { get; set; }
        public string number { get; set; }
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DisposalReport_Type_Enum
    {
        RECEIPT,
        REQUISITION
    }

    /// <summary>Reply of GET /v1/requests/{id} for a registrator operation request.</summary>
    [Serializable]
    public class RegistrationRVStatusRequest
    {
        public RVRequestStatus results { get; set; }
    }

    /// <summary>Reply of GET /v1/requests/{id} for a marking code check.</summary>
    [Serializable]
    public class CheckMarkingCodeStatusRequest
    {
        public RVTaskStatus results { get; set; }
    }

    /// <summary>Reply of GET /v1/requests/{id} for a disposal report.</summary>
    [Serializable]
    public class DisposalReportStatusRequest
    {
        public RVTaskStatus results { get; set; }
    }

    /// <summary>The state of a registrator request.</summary>
    [Serializable]
    public class RVRequestStatus
    {
        public Task_Status_Enum status { get; set; }
    }

    /// <summary>The state of a registrator task, with its result once it has one.</summary>
    [Serializable]
    public class RVTaskStatus : RVRequestStatus
    {
        public RVTaskResult result { get; set; }
    }

    /// <summary>A task's result: each mark's outcome, and the id of the register request it made.</summary>
    [Serializable]
    public class RVTaskResult
    {
        public Dictionary<string, RVMarkResult> marks { get; set; }
        public string mdlpRequestId { get; set; }
    }

    /// <summary>
    /// One mark's outcome in a task's result. A missing error reads as its NOT_ERROR value (0); the
    /// online check status is nullable so that a missing one is not taken for STOLEN.
    /// </summary>
    [Serializable]
    public class RVMarkResult
    {
        public DeviceError deviceError { get; set; }
        public FlcError flcError { get; set; }
        public OnlineCheckStatus? onlineCheckStatus { get; set; }
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Task_Status_Enum
    {
        ERROR,
        SUCCESS,
        /// <summary>Not done yet: the message stays waiting for processing.</summary>
        IN_PROGRESS
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceError
    {
        NGD_NOT_ERROR
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum FlcError
    {
        NFLC_NOT_ERROR
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum OnlineCheckStatus
    {
        STOLEN
    }
}
