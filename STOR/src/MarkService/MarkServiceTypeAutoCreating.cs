// STOR.MarkServiceTypeAutoCreating, root and incoming part: the register's XML "documents" root (XmlSerializer, XSD-generated shape), the documents STOR receives (notifications, tickets, kiz_info, hierarchy_info) and the shared choice enums.
using System;
using System.Xml.Serialization;

namespace STOR.MarkServiceTypeAutoCreating
{
    /// <summary>
    /// The root of every register document: one operation in Item, whose element name tells its
    /// type.
    /// </summary>
    [Serializable]
    [XmlRoot("documents", Namespace = "", IsNullable = false)]
    public class documents
    {
        [XmlElement("accept", typeof(accept))]
        [XmlElement("destruction", typeof(destruction))]
        [XmlElement("health_care", typeof(health_care))]
        [XmlElement("hierarchy_info", typeof(hierarchy_info))]
        [XmlElement("kiz_info", typeof(kiz_info))]
        [XmlElement("move_destruction", typeof(move_destruction))]
        [XmlElement("move_order", typeof(move_order))]
        [XmlElement("move_order_notification", typeof(move_order_notification))]
        [XmlElement("move_place", typeof(move_place))]
        [XmlElement("move_return", typeof(move_return))]
        [XmlElement("move_state_dispatch", typeof(move_state_dispatch))]
        [XmlElement("move_unregistered_order", typeof(move_unregistered_order))]
        [XmlElement("posting", typeof(posting))]
        [XmlElement("query_hierarchy_info", typeof(query_hierarchy_info))]
        [XmlElement("query_kiz_info", typeof(query_kiz_info))]
        [XmlElement("recall", typeof(recall))]
        [XmlElement("receive_order", typeof(receive_order))]
        [XmlElement("receive_order_notification", typeof(receive_order_notification))]
        [XmlElement("receive_unregistered_order", typeof(receive_unregistered_order))]
        [XmlElement("recipe", typeof(recipe))]
        [XmlElement("refusal_receiver", typeof(refusal_receiver))]
        [XmlElement("refusal_sender", typeof(refusal_sender))]
        [XmlElement("result", typeof(result))]
        [XmlElement("return_to_circulation", typeof(return_to_circulation))]
        [XmlElement("skzkm_code_error_healthcare", typeof(skzkm_code_error_healthcare))]
        [XmlElement("skzkm_code_error_recipe", typeof(skzkm_code_error_recipe))]
        [XmlElement("skzkm_health_care", typeof(skzkm_health_care))]
        [XmlElement("skzkm_recipe", typeof(skzkm_recipe))]
        [XmlElement("state_dispatch", typeof(state_dispatch))]
        [XmlElement("state_dispatch_notification", typeof(state_dispatch_notification))]
        [XmlElement("unit_unpack", typeof(unit_unpack))]
        [XmlElement("withdrawal", typeof(withdrawal))]
        public object Item { get; set; }

        [XmlAttribute]
        public string version { get; set; }

        [XmlAttribute]
        public string session_ui { get; set; }
    }

    #region Tickets and register information

    /// <summary>The ticket of a processed document: its outcome.</summary>
    [Serializable]
    public class result
    {
        public operation_result_type_enum operation_result { get; set; }
    }

    [Serializable]
    public enum operation_result_type_enum
    {
        Completed,
        Rejected
    }

    /// <summary>Reply to query_kiz_info: whether the code was found and, for an SSCC, the tree of what it holds.</summary>
    [Serializable]
    public class kiz_info
    {
        public kiz_infoResult result { get; set; }

        [XmlElement("sscc_down", typeof(kiz_infoSscc_down))]
        public object Item { get; set; }
    }

    [Serializable]
    public class kiz_infoResult
    {
        public bool found { get; set; }
    }

    [Serializable]
    public class kiz_infoSscc_down
    {
        [XmlElement("tree")]
        public kiz_infoSscc_downTree[] tree { get; set; }
    }

    /// <summary>One node of the tree: an SGTIN with its data, or a nested SSCC.</summary>
    [Serializable]
    public class kiz_infoSscc_downTree
    {
        [XmlElement("sgtin", typeof(kiz_infoSscc_downTreeSgtin))]
        [XmlElement("sscc", typeof(string))]
        public object Item { get; set; }
    }

    [Serializable]
    public class kiz_infoSscc_downTreeSgtin
    {
        public kiz_infoSscc_downTreeSgtinInfo_sgtin info_sgtin { get; set; }
    }

    [Serializable]
    public class kiz_infoSscc_downTreeSgtinInfo_sgtin
    {
        public string sgtin { get; set; }
        public string series_number { get; set; }
        public string expiration_date { get; set; }
    }

    /// <summary>Reply to query_hierarchy_info: the SSCC and, below it, what it holds.</summary>
    [Serializable]
    public class hierarchy_info
    {
        public hierarchy_infoSscc_down sscc_down { get; set; }
    }

    [Serializable]
    public class hierarchy_infoSscc_down
    {
        public hierarchy_sscc_info sscc_info { get; set; }
    }

    /// <summary>An SSCC of the hierarchy and its children.</summary>
    [Serializable]
    public class hierarchy_sscc_info
    {
        public string sscc { get; set; }

        [XmlElement("childs")]
        public hierarchy_sscc_child[] childs { get; set; }
    }

    /// <summary>A child of an SSCC: the SGTINs and the SSCCs it holds.</summary>
    [Serializable]
    public class hierarchy_sscc_child
    {
        [XmlElement("sscc_info")]
        public hierarchy_sscc_info[] sscc_info { get; set; }

        [XmlElement("sgtin_info")]
        public hierarchy_sgtin_info[] sgtin_info { get; set; }
    }

    [Serializable]
    public class hierarchy_sgtin_info
    {
        public string sgtin { get; set; }
        public string series_number { get; set; }
        public string expiration_date { get; set; }
    }

    #endregion Tickets and register information

    #region Notifications

    /// <summary>Notice of goods shipped to the subject (601), from which an incoming invoice is made.</summary>
    [Serializable]
    public class move_order_notification
    {
        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public int source { get; set; }
        public int contract_type { get; set; }
        public string contract_num { get; set; }

        [XmlArrayItem("union", IsNullable = false)]
        public move_order_notificationUnion[] order_details { get; set; }
    }

    /// <summary>One line of a notice: an SGTIN (string) or an SSCC, with its cost and VAT amount.</summary>
    [Serializable]
    public class move_order_notificationUnion
    {
        [XmlElement("sgtin", typeof(string))]
        [XmlElement("sscc_detail", typeof(move_order_notificationUnionSscc_detail))]
        public object Item { get; set; }

        public decimal cost { get; set; }
        public decimal vat_value { get; set; }
    }

    [Serializable]
    public class move_order_notificationUnionSscc_detail
    {
        public string sscc { get; set; }
    }

    /// <summary>Notice that the receiver accepted goods the subject shipped (602).</summary>
    [Serializable]
    public class receive_order_notification
    {
        public string subject_id { get; set; }
        public string shipper_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public int source { get; set; }
        public int contract_type { get; set; }
        public string contract_num { get; set; }
    }

    /// <summary>Notice of a state distribution shipment to the subject (612).</summary>
    [Serializable]
    public class state_dispatch_notification
    {
        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public state_dispatch_notificationOrder_details order_details { get; set; }
    }

    /// <summary>Codes of the notice, each tagged in the parallel array ItemsElementName.</summary>
    [Serializable]
    public class state_dispatch_notificationOrder_details
    {
        [XmlElement("g", typeof(string))]
        [XmlElement("sgtin", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType30[] ItemsElementName { get; set; }
    }

    /// <summary>Disposal registrator report of a sale by prescription (10521).</summary>
    [Serializable]
    public class skzkm_recipe
    {
        public string subject_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public string doc_series { get; set; }
    }

    /// <summary>Disposal registrator report of a dispensing for medical use (10531).</summary>
    [Serializable]
    public class skzkm_health_care
    {
        public string subject_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
    }

    /// <summary>Disposal registrator report of code errors of a prescription sale (10523).</summary>
    [Serializable]
    public class skzkm_code_error_recipe
    {
        public string subject_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public string doc_series { get; set; }
    }

    /// <summary>Disposal registrator report of code errors of a dispensing for medical use (10532).</summary>
    [Serializable]
    public class skzkm_code_error_healthcare
    {
        public string subject_id { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
    }

    #endregion Notifications

    #region Choice enums

    /// <summary>Element names of query_kiz_info.Item.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType1
    {
        sscc
    }

    /// <summary>Element names of refusal_sender order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        ki_kitu_id,
        sscc
    }

    /// <summary>Element names of refusal_receiver order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        ki_kitu_id,
        sscc
    }

    /// <summary>Element names of move_return order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType15
    {
        ki_kitu_id,
        sscc
    }

    /// <summary>Element names of move_place order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType16
    {
        ki_kitu_id,
        sscc
    }

    /// <summary>Element names of receive_unregistered_order order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType17
    {
        ki_kitu_id,
        sscc
    }

    /// <summary>Element names of state_dispatch order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType18
    {
        ki_kitu_id,
        sscc
    }

    /// <summary>Element names of destruction order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType22
    {
        sgtin_detailInn
    }

    /// <summary>
    /// Element names of state_dispatch_notification order_details. The server's check takes
    /// "sgtin" entries as SGTINs, INVOICE_ITEM.FillItemFromMark takes "g" entries as SGTINs and
    /// all others as SSCCs.
    /// </summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType30
    {
        g,
        sgtin,
        sscc
    }

    /// <summary>Element names of accept order_details.</summary>
    [Serializable]
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType42
    {
        ki_kitu_id,
        sscc
    }

    #endregion Choice enums

    #region Shared types

    /// <summary>An organisation given by its address kind; STOR gives a legal entity.</summary>
    [Serializable]
    public class org_address_type
    {
        [XmlElement("ul", typeof(org_address_typeUL))]
        public object Item { get; set; }
    }

    /// <summary>A legal entity by its INN and KPP.</summary>
    [Serializable]
    public class org_address_typeUL
    {
        public string inn { get; set; }
        public string kpp { get; set; }
    }

    #endregion Shared types
}
