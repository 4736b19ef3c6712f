/*
 * Describes one fee or time entry for invoice setup as a data contract. It carries amounts, tax,
 * time and units, rate, and staff references side by side as nullable members. No member is
 * derived from another, and each is sent exactly as set, with null members left out.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    /// <summary>
    /// The DataContract attribute makes membership opt-in, so only DataMember properties cross the
    /// wire. The Name strings must match the remote keys character for character, including their
    /// casing.
    /// </summary>
    [DataContract]
    public class InitialisationFee {
        [DataMember(Name="InvoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }
        [DataMember(Name="AmountExTax", EmitDefaultValue=false)]
        public double? AmountExTax { get; set; }
        [DataMember(Name="AmountTax", EmitDefaultValue=false)]
        public double? AmountTax { get; set; }
        [DataMember(Name="TaxCode", EmitDefaultValue=false)]
        public string TaxCode { get; set; }
        [DataMember(Name="FeeGUID", EmitDefaultValue=false)]
        public Guid? FeeGUID { get; set; }
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }
        [DataMember(Name="TaskCodeGUID", EmitDefaultValue=false)]
        public Guid? TaskCodeGUID { get; set; }
        /// <summary>
        /// Timed is a bool?, so false is still written and only null is omitted.
        /// </summary>
        [DataMember(Name="Timed", EmitDefaultValue=false)]
        public bool? Timed { get; set; }
        /// <summary>
        /// The elapsed seconds, hours quantity, units, seconds per unit and rate per hour are
        /// independent here. For example, 3600 elapsed seconds with 360 seconds per unit does not
        /// fill in 10 units, and the caller must set each one itself.
        /// </summary>
        [DataMember(Name="SecondsElapsed", EmitDefaultValue=false)]
        public int? SecondsElapsed { get; set; }
        [DataMember(Name="FeeHoursQuantity", EmitDefaultValue=false)]
        public double? FeeHoursQuantity { get; set; }
        [DataMember(Name="FeeUnits", EmitDefaultValue=false)]
        public int? FeeUnits { get; set; }
        [DataMember(Name="SecondsPerUnit", EmitDefaultValue=false)]
        public int? SecondsPerUnit { get; set; }
        [DataMember(Name="RatePerHour", EmitDefaultValue=false)]
        public double? RatePerHour { get; set; }
        /// <summary>
        /// The two staff GUIDs are separate members, and nothing copies one into the other when
        /// only one is set.
        /// </summary>
        [DataMember(Name="WorkDoneByStaffGUID", EmitDefaultValue=false)]
        public Guid? WorkDoneByStaffGUID { get; set; }
        [DataMember(Name="AttributeFeesToStaffGUID", EmitDefaultValue=false)]
        public Guid? AttributeFeesToStaffGUID { get; set; }
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }
        [DataMember(Name="MatterBillingMode", EmitDefaultValue=false)]
        public int? MatterBillingMode { get; set; }
        [DataMember(Name="LABillingStage", EmitDefaultValue=false)]
        public int? LABillingStage { get; set; }
        /// <summary>
        /// RowVers is a long? and is not checked or incremented here.
        /// </summary>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }
        [DataMember(Name="AbsSeqNum", EmitDefaultValue=false)]
        public int? AbsSeqNum { get; set; }
        [DataMember(Name="LaActivityTypeCode", EmitDefaultValue=false)]
        public string LaActivityTypeCode { get; set; }
        /// <summary>
        /// LaFeeJSON and ExternalJSON are strings, so embedded JSON is written as escaped text
        /// rather than as a nested object.
        /// </summary>
        [DataMember(Name="LaFeeJSON", EmitDefaultValue=false)]
        public string LaFeeJSON { get; set; }
        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }
        /// <summary>
        /// BillingMode and MatterBillingMode are distinct raw integers with separate keys, and no
        /// enum constrains either one.
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        [DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
        public Guid? FunctionGroupId { get; set; }
    }
}
