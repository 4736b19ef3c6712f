/*
 * Describes one cost recovery line for invoice setup as a data contract. Every member is nullable,
 * so a caller sends only what it sets, because null members are omitted on output. The class does
 * no arithmetic and no validation, and it holds values exactly as given.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    /// <summary>
    /// Renaming a property leaves the wire key unchanged, since the key comes from the DataMember
    /// Name. Changing that Name changes what is sent and what is read back.
    /// </summary>
    [DataContract]
    public class InitialisationCostRecovery {
        [DataMember(Name="InvoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// The inclusive, exclusive and tax amounts are separate members, and nothing here keeps
        /// the exclusive amount plus the tax equal to the inclusive amount.
        /// </summary>
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }
        [DataMember(Name="AmountExTax", EmitDefaultValue=false)]
        public double? AmountExTax { get; set; }
        [DataMember(Name="AmountTax", EmitDefaultValue=false)]
        public double? AmountTax { get; set; }
        [DataMember(Name="TaxCode", EmitDefaultValue=false)]
        public string TaxCode { get; set; }
        [DataMember(Name="CostRecoveryGUID", EmitDefaultValue=false)]
        public Guid? CostRecoveryGUID { get; set; }
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }
        /// <summary>
        /// Quantity is not multiplied by AmountEach here, so with 3 and 10.0 the inclusive amount
        /// stays whatever was set.
        /// </summary>
        [DataMember(Name="Quantity", EmitDefaultValue=false)]
        public int? Quantity { get; set; }
        [DataMember(Name="AmountEach", EmitDefaultValue=false)]
        public double? AmountEach { get; set; }
        [DataMember(Name="PurchaseSupplierCardGUID", EmitDefaultValue=false)]
        public Guid? PurchaseSupplierCardGUID { get; set; }
        [DataMember(Name="TaskCodeGUID", EmitDefaultValue=false)]
        public Guid? TaskCodeGUID { get; set; }
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        /// <summary>
        /// SearchingId is an int?, so 0 is written while null is omitted.
        /// </summary>
        [DataMember(Name="SearchingId", EmitDefaultValue=false)]
        public int? SearchingId { get; set; }
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }
        [DataMember(Name="LABillingStage", EmitDefaultValue=false)]
        public int? LABillingStage { get; set; }
        [DataMember(Name="MatterBillingMode", EmitDefaultValue=false)]
        public int? MatterBillingMode { get; set; }
        /// <summary>
        /// RowVers is a long?, which holds 64-bit values, and it is passed through untouched.
        /// </summary>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }
        [DataMember(Name="AbsSeqNum", EmitDefaultValue=false)]
        public int? AbsSeqNum { get; set; }
        [DataMember(Name="LaActivityTypeCode", EmitDefaultValue=false)]
        public string LaActivityTypeCode { get; set; }
        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }
        /// <summary>
        /// ExternalJSON is a plain string, so it is written as an escaped string value and not as a
        /// nested object.
        /// </summary>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }
        [DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
        public Guid? FunctionGroupId { get; set; }
    }
}
