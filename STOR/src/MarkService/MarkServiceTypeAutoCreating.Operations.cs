// STOR.MarkServiceTypeAutoCreating, operations part: the XML documents STOR sends to the register (XmlSerializer, XSD-generated shape), each with its fixed action_id.
using System;
using System.Xml.Serialization;

namespace STOR.MarkServiceTypeAutoCreating
{
    #region Queries and packing

    /// <summary>Query of what an SGTIN or SSCC is (210).</summary>
    [Serializable]
    public class query_kiz_info
    {
        /// <summary>
        /// action_id is written as an attribute of the root element, so a new object carries 210
        /// unless it is overwritten. On deserialization the value in the document replaces the one
        /// set here.
        /// </summary>
        public query_kiz_info() { action_id = "210"; }

        public string subject_id { get; set; }

        /// <summary>
        /// Only an sscc element is declared for Item, so that is the only name the serializer can
        /// write it under. ItemElementName selects that name and is not itself written.
        /// </summary>
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }

        [XmlIgnore]
        public ItemChoiceType1 ItemElementName { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>Query of the hierarchy of an SSCC (220).</summary>
    [Serializable]
    public class query_hierarchy_info
    {
        public query_hierarchy_info() { action_id = "220"; }

        public string subject_id { get; set; }
        public string sscc { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>Unpacking of SSCCs (912); is_recursive is written only with is_recursiveSpecified.</summary>
    [Serializable]
    public class unit_unpack
    {
        public unit_unpack() { action_id = "912"; }

        public string subject_id { get; set; }
        public string operation_date { get; set; }

        /// <summary>
        /// Without an XmlArray wrapper each string is written as its own sscc element directly
        /// under unit_unpack. For example, two codes give two sibling sscc elements.
        /// </summary>
        [XmlElement("sscc")]
        public string[] sscc { get; set; }

        /// <summary>
        /// is_recursive is written only when is_recursiveSpecified is true. With the flag left
        /// false the element is absent even if is_recursive is true.
        /// </summary>
        public bool is_recursive { get; set; }

        [XmlIgnore]
        public bool is_recursiveSpecified { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    #endregion Queries and packing

    #region Recall and refusals

    /// <summary>Recall of an operation (250).</summary>
    [Serializable]
    public class recall
    {
        public recall() { action_id = "250"; }

        public string subject_id { get; set; }
        public string operation_date { get; set; }
        public string operation_id { get; set; }
        /// <summary>
        /// recall_action_id is a plain int with no Specified flag, so it is always written, and 0
        /// goes out when it is never set.
        /// </summary>
        public int recall_action_id { get; set; }
        public string reason { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>Refusal of the sender (251).</summary>
    [Serializable]
    public class refusal_sender
    {
        public refusal_sender() { action_id = "251"; }

        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string operation_date { get; set; }
        public string reason { get; set; }
        public refusal_senderOrder_details order_details { get; set; }
        /// <summary>
        /// confirm_paused is always written, and false goes out when it is never set.
        /// </summary>
        public bool confirm_paused { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>
    /// Lists the codes the sender refuses, each one written either as ki_kitu_id or as sscc.
    /// </summary>
    [Serializable]
    public class refusal_senderOrder_details
    {
        /// <summary>
        /// Each Items entry is written under the element name held at the same index of
        /// ItemsElementName. Both arrays must therefore have the same length and order; for
        /// example, the third code is named by the third entry.
        /// </summary>
        [XmlElement("ki_kitu_id", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        /// <summary>
        /// This array only steers element names for Items and is never written itself.
        /// </summary>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName { get; set; }
    }

    /// <summary>Refusal of the receiver (252).</summary>
    [Serializable]
    public class refusal_receiver
    {
        public refusal_receiver() { action_id = "252"; }

        public string subject_id { get; set; }
        public string shipper_id { get; set; }
        public string operation_date { get; set; }
        public string reason { get; set; }
        public refusal_receiverOrder_details order_details { get; set; }
        public bool confirm_paused { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>
    /// Same layout as the sender's refusal details, but with its own choice enum type, so the two
    /// enum arrays cannot be swapped.
    /// </summary>
    [Serializable]
    public class refusal_receiverOrder_details
    {
        [XmlElement("ki_kitu_id", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType1[] ItemsElementName { get; set; }
    }

    #endregion Recall and refusals

    #region Circulation

    /// <summary>Return to circulation (391); reason_return is written only with reason_returnSpecified.</summary>
    [Serializable]
    public class return_to_circulation
    {
        public return_to_circulation() { action_id = "391"; }

        public string subject_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        /// <summary>
        /// withdrawal_reason has no Specified flag and is always written, unlike reason_return
        /// below.
        /// </summary>
        public int withdrawal_reason { get; set; }
        public int reason_return { get; set; }

        /// <summary>
        /// reason_return is written only when this flag is true. A return with reason_return 0 and
        /// the flag false sends no reason_return element at all.
        /// </summary>
        [XmlIgnore]
        public bool reason_returnSpecified { get; set; }

        /// <summary>
        /// Written as an order_details wrapper with one sgtin element per string. A null array
        /// leaves the wrapper out.
        /// </summary>
        [XmlArrayItem("sgtin", IsNullable = false)]
        public string[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>Shipment to another subject (415).</summary>
    [Serializable]
    public class move_order
    {
        public move_order() { action_id = "415"; }

        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        /// <summary>
        /// turnover_type, source and contract_type are plain ints, so each is always written, 0
        /// included.
        /// </summary>
        public int turnover_type { get; set; }
        public int source { get; set; }
        public int contract_type { get; set; }
        public string contract_num { get; set; }

        /// <summary>
        /// Each entry becomes a union element inside the order_details wrapper.
        /// </summary>
        [XmlArrayItem("union", IsNullable = false)]
        public move_orderUnion[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>One line of a shipment: an SGTIN (string) or an SSCC, with its cost and VAT amount.</summary>
    [Serializable]
    public class move_orderUnion
    {
        /// <summary>
        /// The element name is chosen by the runtime type of Item. A string gives sgtin, and a
        /// move_orderUnionSscc_detail gives sscc_detail. Any other type is rejected by the
        /// serializer.
        /// </summary>
        [XmlElement("sgtin", typeof(string))]
        [XmlElement("sscc_detail", typeof(move_orderUnionSscc_detail))]
        public object Item { get; set; }

        /// <summary>
        /// Decimals are written with invariant formatting whatever the thread culture, so a cost of
        /// 120.5 is written as 120.5, never with a comma.
        /// </summary>
        public decimal cost { get; set; }
        public decimal vat_value { get; set; }
    }

    /// <summary>
    /// Wraps an SSCC so that a union line can tell it apart from an SGTIN string by type.
    /// </summary>
    [Serializable]
    public class move_orderUnionSscc_detail
    {
        public string sscc { get; set; }
    }

    /// <summary>Acceptance of a shipment (416).</summary>
    [Serializable]
    public class receive_order
    {
        public receive_order() { action_id = "416"; }

        public string subject_id { get; set; }
        public string shipper_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public int receive_type { get; set; }
        public int source { get; set; }
        public int contract_type { get; set; }
        public string contract_num { get; set; }

        /// <summary>
        /// Same union layout as move_order, built from the receive_order-specific types.
        /// </summary>
        [XmlArrayItem("union", IsNullable = false)]
        public receive_orderUnion[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class receive_orderUnion
    {
        /// <summary>
        /// Put a string here for an sgtin line, or a receive_orderUnionSscc_detail for an
        /// sscc_detail line.
        /// </summary>
        [XmlElement("sgtin", typeof(string))]
        [XmlElement("sscc_detail", typeof(receive_orderUnionSscc_detail))]
        public object Item { get; set; }

        public decimal cost { get; set; }
        public decimal vat_value { get; set; }
    }

    [Serializable]
    public class receive_orderUnionSscc_detail
    {
        public string sscc { get; set; }
    }

    /// <summary>Return to the supplier (417).</summary>
    [Serializable]
    public class move_return
    {
        public move_return() { action_id = "417"; }

        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public move_returnOrder_details order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>
    /// Items and ItemsElementName must be filled in step, exactly as in the refusal details.
    /// </summary>
    [Serializable]
    public class move_returnOrder_details
    {
        [XmlElement("ki_kitu_id", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType15[] ItemsElementName { get; set; }
    }

    /// <summary>Move between places of the same owner (431).</summary>
    [Serializable]
    public class move_place
    {
        public move_place() { action_id = "431"; }

        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public move_placeOrder_details order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class move_placeOrder_details
    {
        [XmlElement("ki_kitu_id", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType16[] ItemsElementName { get; set; }
    }

    /// <summary>Shipment to a receiver not registered in the register, form 1 (441).</summary>
    [Serializable]
    public class move_unregistered_order
    {
        public move_unregistered_order() { action_id = "441"; }

        public string subject_id { get; set; }
        public string operation_date { get; set; }
        /// <summary>
        /// The receiver is nested three levels deep: receiver_info holds receiver_inn, which holds
        /// ul, which carries inn and kpp.
        /// </summary>
        public move_unregistered_orderReceiver_info receiver_info { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public int contract_type { get; set; }

        [XmlArrayItem("union", IsNullable = false)]
        public move_unregistered_orderUnion[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class move_unregistered_orderReceiver_info
    {
        /// <summary>
        /// Only a move_unregistered_orderReceiver_infoReceiver_inn is accepted here, written as
        /// receiver_inn. A null Item leaves the element out.
        /// </summary>
        [XmlElement("receiver_inn", typeof(move_unregistered_orderReceiver_infoReceiver_inn))]
        public object Item { get; set; }
    }

    [Serializable]
    public class move_unregistered_orderReceiver_infoReceiver_inn
    {
        /// <summary>
        /// Only the ul type is declared, so this Item must be a
        /// move_unregistered_orderReceiver_infoReceiver_innUL or null.
        /// </summary>
        [XmlElement("ul", typeof(move_unregistered_orderReceiver_infoReceiver_innUL))]
        public object Item { get; set; }
    }

    [Serializable]
    public class move_unregistered_orderReceiver_infoReceiver_innUL
    {
        public string inn { get; set; }
        public string kpp { get; set; }
    }

    [Serializable]
    public class move_unregistered_orderUnion
    {
        /// <summary>
        /// Only an sgtin string is declared for these lines, so SSCCs cannot be sent in this
        /// operation.
        /// </summary>
        [XmlElement("sgtin", typeof(string))]
        public object Item { get; set; }

        public decimal cost { get; set; }
        public decimal vat_value { get; set; }
    }

    /// <summary>Acceptance from a sender not registered in the register, form 1 (442).</summary>
    [Serializable]
    public class receive_unregistered_order
    {
        public receive_unregistered_order() { action_id = "442"; }

        public string subject_id { get; set; }
        public string shipper_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public receive_unregistered_orderOrder_details order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class receive_unregistered_orderOrder_details
    {
        [XmlElement("ki_kitu_id", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        /// <summary>
        /// The element name for each entry of Items comes from the entry at the same index here.
        /// </summary>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType17[] ItemsElementName { get; set; }
    }

    /// <summary>State distribution shipment, form 2 (470).</summary>
    [Serializable]
    public class move_state_dispatch
    {
        public move_state_dispatch() { action_id = "470"; }

        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public int source { get; set; }
        public string contract_num { get; set; }

        [XmlArrayItem("union", IsNullable = false)]
        public move_state_dispatchUnion[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class move_state_dispatchUnion
    {
        /// <summary>
        /// A string gives sgtin, and a move_state_dispatchUnionSscc_detail gives sscc_detail.
        /// </summary>
        [XmlElement("sgtin", typeof(string))]
        [XmlElement("sscc_detail", typeof(move_state_dispatchUnionSscc_detail))]
        public object Item { get; set; }

        public decimal cost { get; set; }
        public decimal vat_value { get; set; }
    }

    [Serializable]
    public class move_state_dispatchUnionSscc_detail
    {
        public string sscc { get; set; }
    }

    /// <summary>Acceptance of a state distribution shipment, form 2 (471).</summary>
    [Serializable]
    public class state_dispatch
    {
        public state_dispatch() { action_id = "471"; }

        public string subject_id { get; set; }
        public string receiver_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public state_dispatchOrder_details order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class state_dispatchOrder_details
    {
        [XmlElement("ki_kitu_id", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType18[] ItemsElementName { get; set; }
    }

    /// <summary>Acceptance (701).</summary>
    [Serializable]
    public class accept
    {
        public accept() { action_id = "701"; }

        public string subject_id { get; set; }
        public string counterparty_id { get; set; }
        public string operation_date { get; set; }
        public acceptOrder_details order_details { get; set; }
        public bool confirm_paused { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class acceptOrder_details
    {
        /// <summary>
        /// As in the other order details, each code's element name is taken from ItemsElementName
        /// at the same index.
        /// </summary>
        [XmlElement("ki_kitu_id", typeof(string))]
        [XmlElement("sscc", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType42[] ItemsElementName { get; set; }
    }

    /// <summary>Posting of goods from a supplier outside the register (702).</summary>
    [Serializable]
    public class posting
    {
        public posting() { action_id = "702"; }

        public string subject_id { get; set; }
        /// <summary>
        /// The supplier is given by inn and kpp, not by a register subject id.
        /// </summary>
        public postingShipper_info shipper_info { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public int contract_type { get; set; }
        public int source { get; set; }
        public string contract_num { get; set; }

        [XmlArrayItem("union", IsNullable = false)]
        public postingUnion[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class postingShipper_info
    {
        public string inn { get; set; }
        public string kpp { get; set; }
    }

    [Serializable]
    public class postingUnion
    {
        /// <summary>
        /// A string gives sgtin, and a postingUnionSscc_detail gives sscc_detail. Cost and
        /// vat_value are always written for each line.
        /// </summary>
        [XmlElement("sgtin", typeof(string))]
        [XmlElement("sscc_detail", typeof(postingUnionSscc_detail))]
        public object Item { get; set; }

        public decimal cost { get; set; }
        public decimal vat_value { get; set; }
    }

    [Serializable]
    public class postingUnionSscc_detail
    {
        public string sscc { get; set; }
    }

    #endregion Circulation

    #region Withdrawal

    /// <summary>Sale by prescription (521); a part of a pack is given in sold_part.</summary>
    [Serializable]
    public class recipe
    {
        public recipe() { action_id = "521"; }

        public string subject_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public string doc_series { get; set; }

        [XmlArrayItem("union", IsNullable = false)]
        public recipeUnion[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class recipeUnion
    {
        public string sgtin { get; set; }
        /// <summary>
        /// sold_part is a string that is left out of the document when null.
        /// </summary>
        public string sold_part { get; set; }
    }

    /// <summary>Dispensing for medical use (531).</summary>
    [Serializable]
    public class health_care
    {
        public health_care() { action_id = "531"; }

        public string subject_id { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }

        [XmlArrayItem("union", IsNullable = false)]
        public health_careUnion[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class health_careUnion
    {
        public string sgtin { get; set; }
        /// <summary>
        /// As in recipe lines, sold_part is written only when it is not null.
        /// </summary>
        public string sold_part { get; set; }
    }

    /// <summary>Transfer for destruction (541).</summary>
    [Serializable]
    public class move_destruction
    {
        public move_destruction() { action_id = "541"; }

        public string subject_id { get; set; }
        public org_address_type destruction_org { get; set; }
        public string operation_date { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public string act_number { get; set; }
        public string act_date { get; set; }

        /// <summary>
        /// Each entry becomes a detail element inside order_details.
        /// </summary>
        [XmlArrayItem("detail", IsNullable = false)]
        public move_destructionDetail[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class move_destructionDetail
    {
        /// <summary>
        /// Only an sgtin string is declared for Item.
        /// </summary>
        [XmlElement("sgtin", typeof(string))]
        public object Item { get; set; }

        /// <summary>
        /// Both ints are always written, so a detail never set sends 0 for reason_for_destruction
        /// and for destruction_type.
        /// </summary>
        public int reason_for_destruction { get; set; }
        public int destruction_type { get; set; }
        public string decision { get; set; }
    }

    /// <summary>Destruction (542).</summary>
    [Serializable]
    public class destruction
    {
        public destruction() { action_id = "542"; }

        public string subject_id { get; set; }
        /// <summary>
        /// The organisation is nested as destruction_org holding a single ul element.
        /// </summary>
        public destructionDestruction_org destruction_org { get; set; }
        public string operation_date { get; set; }
        public int destruction_method { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public destructionOrder_details order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    [Serializable]
    public class destructionDestruction_org
    {
        /// <summary>
        /// Only org_address_typeUL is declared, so Item must be of that type or null.
        /// </summary>
        [XmlElement("ul", typeof(org_address_typeUL))]
        public object Item { get; set; }
    }

    [Serializable]
    public class destructionOrder_details
    {
        /// <summary>
        /// Only sgtin_detailInn is declared, and each entry's name comes from ItemsElementName at
        /// the same index.
        /// </summary>
        [XmlElement("sgtin_detailInn", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType22[] ItemsElementName { get; set; }
    }

    /// <summary>Write-off (552); export_country_code is left out when null.</summary>
    [Serializable]
    public class withdrawal
    {
        public withdrawal() { action_id = "552"; }

        public string subject_id { get; set; }
        public string operation_date { get; set; }
        /// <summary>
        /// withdrawal_type is always written, 0 included.
        /// </summary>
        public int withdrawal_type { get; set; }
        public string doc_num { get; set; }
        public string doc_date { get; set; }
        public string export_country_code { get; set; }

        /// <summary>
        /// Entries are typed object but must be withdrawalSgtin instances, each written as an sgtin
        /// element. The serializer rejects any other type.
        /// </summary>
        [XmlArrayItem("sgtin", typeof(withdrawalSgtin), IsNullable = false)]
        public object[] order_details { get; set; }

        [XmlAttribute]
        public string action_id { get; set; }
    }

    /// <summary>An SGTIN written off; a part of a pack is given in the withdrawal_part attribute.</summary>
    [Serializable]
    public class withdrawalSgtin
    {
        /// <summary>
        /// withdrawal_part becomes an attribute of the sgtin element, and it is left out when null.
        /// </summary>
        [XmlAttribute]
        public string withdrawal_part { get; set; }

        /// <summary>
        /// Value becomes the text content of the sgtin element rather than a child element.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    #endregion Withdrawal
}
