/*
 * Describes one office disbursement journal item for invoice setup as a data contract of nullable
 * members, each omitted when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    [DataContract]
    public class InitialisationOfficeDisbJournItem {
        /// <summary>
        /// The item, invoice item and tax code GUIDs are independent members, and none is filled in
        /// from another.
        /// </summary>
        [DataMember(Name="OfficeDJItemGUID", EmitDefaultValue=false)]
        public Guid? OfficeDJItemGUID { get; set; }
        [DataMember(Name="InvoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// The three amounts are stored as given, so 110, 100 and 10 are not checked to add up.
        /// </summary>
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }
        [DataMember(Name="AmountExTax", EmitDefaultValue=false)]
        public double? AmountExTax { get; set; }
        [DataMember(Name="AmountTax", EmitDefaultValue=false)]
        public double? AmountTax { get; set; }
        [DataMember(Name="TaxCode", EmitDefaultValue=false)]
        public string TaxCode { get; set; }
        /// <summary>
        /// RowVers, AbsSeqNum and SeqNum are separate keys, and AbsSeqNum is never copied into
        /// SeqNum here.
        /// </summary>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }
        [DataMember(Name="AbsSeqNum", EmitDefaultValue=false)]
        public int? AbsSeqNum { get; set; }
        [DataMember(Name="SeqNum", EmitDefaultValue=false)]
        public int? SeqNum { get; set; }
    }
}
