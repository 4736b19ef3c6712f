using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    /// <summary>
    /// A single search order as returned by the service. Every member is nullable and dropped from
    /// the payload when null or default, so callers must test each one before use.
    /// </summary>
    [DataContract]
    public class InfotrackSearchOrder {
        /// <summary>
        /// Gets or Sets SequenceNumber
        /// </summary>
        [DataMember(Name="sequenceNumber", EmitDefaultValue=false)]
        public string SequenceNumber { get; set; }

        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name="url", EmitDefaultValue=false)]
        public string Url { get; set; }

        /// <summary>
        /// Any comments resulting from the order.
        /// </summary>
        /// <value>Any comments resulting from the order.</value>
        [DataMember(Name="statusMessage", EmitDefaultValue=false)]
        public string StatusMessage { get; set; }
        /// <summary>
        /// The current order status.
        /// </summary>
        /// <value>The current order status.</value>
        [DataMember(Name="status", EmitDefaultValue=false)]
        public string Status { get; set; }
        /// <summary>
        /// The name of the search that was ordered.
        /// </summary>
        /// <value>The name of the search that was ordered.</value>
        [DataMember(Name="serviceName", EmitDefaultValue=false)]
        public string ServiceName { get; set; }
        /// <summary>
        /// The client reference for your search. This value will be populated either by your system during the OrderSearchInForeignSystemRef call, or by entering a value into the Client Reference field in the in Leap matter’s Infotrack Searches screen. If there is no value in that field, it will default to the Leap 7 digit matter number.
        /// </summary>
        /// <value>The client reference for your search. This value will be populated either by your system during the OrderSearchInForeignSystemRef call, or by entering a value into the Client Reference field in the in Leap matter’s Infotrack Searches screen. If there is no value in that field, it will default to the Leap 7 digit matter number.</value>
        [DataMember(Name="retailerReference", EmitDefaultValue=false)]
        public string RetailerReference { get; set; }

        /// <summary>
        /// The InfoTrack Order Number.
        /// </summary>
        /// <value>The InfoTrack Order Number.</value>
        [DataMember(Name="reference", EmitDefaultValue=false)]
        public string Reference { get; set; }
        /// <summary>
        /// The Parent Order. Relevant for Title Orders.
        /// </summary>
        /// <value>The Parent Order. Relevant for Title Orders.</value>
        [DataMember(Name="parentOrderId", EmitDefaultValue=false)]
        public int? ParentOrderId { get; set; }
        /// <summary>
        /// The person who made the order.
        /// </summary>
        /// <value>The person who made the order.</value>
        [DataMember(Name="orderedBy", EmitDefaultValue=false)]
        public string OrderedBy { get; set; }
        /// <summary>
        /// The InfoTrack Order Number.
        /// </summary>
        /// <value>The InfoTrack Order Number.</value>
        [DataMember(Name="orderId", EmitDefaultValue=false)]
        public int? OrderId { get; set; }
        /// <summary>
        /// The client reference for your search. This value will be populated either by your system during the OrderSearchInForeignSystemRef call, or by entering a value into the Client Reference field in the in Leap matter’s Infotrack Searches screen. If there is no value in that field, it will default to the Leap 7 digit matter number.
        /// </summary>
        /// <value>The client reference for your search. This value will be populated either by your system during the OrderSearchInForeignSystemRef call, or by entering a value into the Client Reference field in the in Leap matter’s Infotrack Searches screen. If there is no value in that field, it will default to the Leap 7 digit matter number.</value>
        [DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }
        /// <summary>
        /// Gets or Sets DateCompleted
        /// </summary>
        [DataMember(Name="dateCompleted", EmitDefaultValue=false)]
        public DateTime? DateCompleted { get; set; }
        /// <summary>
        /// Gets or Sets DateOrdered
        /// </summary>
        [DataMember(Name="dateOrdered", EmitDefaultValue=false)]
        public DateTime? DateOrdered { get; set; }
        /// <summary>
        /// Confirmation comments that you as the originator would see after making the order.
        /// </summary>
        /// <value>Confirmation comments that you as the originator would see after making the order.</value>
        [DataMember(Name="comments", EmitDefaultValue=false)]
        public string Comments { get; set; }
        /// <summary>
        /// The client reference for your search. This value will be populated either by your system during the OrderSearchInForeignSystemRef call, or by entering a value into the Client Reference field in the in Leap matter’s Infotrack Searches screen. If there is no value in that field, it will default to the Leap 7 digit matter number.
        /// </summary>
        /// <value>The client reference for your search. This value will be populated either by your system during the OrderSearchInForeignSystemRef call, or by entering a value into the Client Reference field in the in Leap matter’s Infotrack Searches screen. If there is no value in that field, it will default to the Leap 7 digit matter number.</value>
        [DataMember(Name="clientReference", EmitDefaultValue=false)]
        public string ClientReference { get; set; }
        /// <summary>
        /// Gets or Sets BillingTypeName
        /// </summary>
        [DataMember(Name="billingTypeName", EmitDefaultValue=false)]
        public string BillingTypeName { get; set; }
        /// <summary>
        /// Gets or Sets AvailableOnline
        /// </summary>
        [DataMember(Name="availableOnline", EmitDefaultValue=false)]
        public bool? AvailableOnline { get; set; }
        /// <summary>
        /// Gets or Sets TotalFee
        /// </summary>
        [DataMember(Name="totalFee", EmitDefaultValue=false)]
        public InfotrackFee TotalFee { get; set; }

        /// <summary>
        /// Gets or Sets SupplierFee
        /// </summary>
        [DataMember(Name="supplierFee", EmitDefaultValue=false)]
        public InfotrackFee SupplierFee { get; set; }

        /// <summary>
        /// Gets or Sets RetailerFee
        /// </summary>
        [DataMember(Name="retailerFee", EmitDefaultValue=false)]
        public InfotrackFee RetailerFee { get; set; }

        /// <summary>
        /// An array of file information objects, if available
        /// </summary>
        /// <value>An array of file information objects, if available</value>
        [DataMember(Name="files", EmitDefaultValue=false)]
        public List<InfotrackFileInfo> Files { get; set; }
    }
}
