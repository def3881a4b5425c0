// STOR.MarkServiceType, registry part: JSON requests and replies of the marking register's /reestr calls (SSCC check, SGTIN lists, public SGTIN info).
using System;
using System.Collections.Generic;

namespace STOR.MarkServiceType
{
    /// <summary>Body of POST /reestr/sscc/sscc_check.</summary>
    [Serializable]
    public class RequestExistsSscc
    {
        public List<string> sscc { get; set; }
    }

    /// <summary>Reply of /reestr/sscc/sscc_check. ResponseExistsSsccWrapper packs it.</summary>
    [Serializable]
    public class ResponseExistsSscc
    {
        public List<SsccShortInfo> entries { get; set; }
        public List<FailedSSCC> failed_entries { get; set; }
        public int total { get; set; }
        public int failed { get; set; }
    }

    /// <summary>A found SSCC of the check. SsccShortInfoWrapper packs it.</summary>
    [Serializable]
    public class SsccShortInfo
    {
        public string sscc { get; set; }
        public string owner_id { get; set; }
        public DateTime status_date { get; set; }
        public DateTime last_tracing_op_date { get; set; }
        public string status { get; set; }
        public int count { get; set; }
        public string parent_sscc { get; set; }
    }

    /// <summary>An SSCC the check could not find. FailedSSCCWrapper packs it.</summary>
    [Serializable]
    public class FailedSSCC
    {
        public string sscc { get; set; }
        public int error_code { get; set; }
        public string error_desc { get; set; }
    }

    /// <summary>Body of POST /reestr/sgtin/filter: one page of a place's SGTINs.</summary>
    [Serializable]
    public class RequestSgtin
    {
        public SgtinFilter filter { get; set; }
        public int start_from { get; set; }
        public int count { get; set; }
    }

    /// <summary>Filter of /reestr/sgtin/filter: the place of activity.</summary>
    [Serializable]
    public class SgtinFilter
    {
        public string sys_id { get; set; }
    }

    /// <summary>Reply of /reestr/sgtin/filter.</summary>
    [Serializable]
    public class ResponseSgtin
    {
        public SgtinExtended[] entries { get; set; }
        public int total { get; set; }
    }

    /// <summary>An SGTIN of the /reestr/sgtin/filter reply; also stored whole as JSON on UNRECOGNIZED_KIZ.</summary>
    [Serializable]
    public class SgtinExtended
    {
        public string sgtin { get; set; }
        public string status { get; set; }
        public int? withdrawal_type { get; set; }
        public string sell_name { get; set; }
    }

    /// <summary>Body of POST /reestr/sgtin/public/sgtins-by-list (and its archive variant).</summary>
    [Serializable]
    public class RequestPublikInfoSGTINByFilter
    {
        public SgtinsFilter filter { get; set; }
    }

    /// <summary>The SGTINs asked for, at most 500 a request.</summary>
    [Serializable]
    public class SgtinsFilter
    {
        public string[] sgtins { get; set; }
    }

    /// <summary>Reply of /reestr/sgtin/public/sgtins-by-list: the SGTINs found and the codes not found.</summary>
    [Serializable]
    public class ResponsePublicRegistryKIZ
    {
        public PublicSgtin[] entries { get; set; }
        public string[] failed_entries { get; set; }
    }

    /// <summary>Public register data of one SGTIN; also stored whole as JSON on MDLP_INVENTORY_ELEMENTS.</summary>
    [Serializable]
    public class PublicSgtin
    {
        public string sgtin { get; set; }
        public string status { get; set; }
        public string branch_id { get; set; }
        /// <summary>The withdrawn part as the register writes it; "1" means fully withdrawn.</summary>
        public string total_sold_part { get; set; }
        public string drug_code { get; set; }
        public DateTime expiration_date { get; set; }
        public string batch { get; set; }
        public string prod_name { get; set; }
        public string sell_name { get; set; }
        public string prod_form_name { get; set; }
        public string prod_d_name { get; set; }
        public string reg_holder { get; set; }
    }
}
