/*
 * Describes one anticipated disbursement line as a data contract of nullable members. Each
 * DataMember Name is the exact, case-sensitive key used on the wire. Any member left null is
 * omitted when serialized.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    /// <summary>
    /// Only members marked DataMember take part in serialization, so a new property without the
    /// attribute is silently neither written nor read.
    /// </summary>
    [DataContract]
    public class InitialisationAnticipatedDisbursement {
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        [DataMember(Name="SupplierCardGUID", EmitDefaultValue=false)]
        public Guid? SupplierCardGUID { get; set; }
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }
        /// <summary>
        /// The wire key is plural here, while the office variant uses a singular key, so copying
        /// this attribute into that class would not match.
        /// </summary>
        [DataMember(Name="AnticipatedDisbursementsGUID", EmitDefaultValue=false)]
        public Guid? AnticipatedDisbursementsGUID { get; set; }
        /// <summary>
        /// The billing and payment modes are raw integers, and no enum or range check sits between
        /// the caller and the output.
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        [DataMember(Name="PaymentMode", EmitDefaultValue=false)]
        public int? PaymentMode { get; set; }
        /// <summary>
        /// As a bool?, false is still written and only null is dropped, so leave it null rather
        /// than false when nothing is meant.
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }
        /// <summary>
        /// The key here is "RowVersion", while sibling classes use "RowVers", and the two do not
        /// interchange on the wire.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        [DataMember(Name="DeletedDate", EmitDefaultValue=false)]
        public DateTime? DeletedDate { get; set; }
        [DataMember(Name="InvoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }
        [DataMember(Name="BalanceDue", EmitDefaultValue=false)]
        public double? BalanceDue { get; set; }
        [DataMember(Name="PayTo", EmitDefaultValue=false)]
        public string PayTo { get; set; }
        [DataMember(Name="InvoiceNumber", EmitDefaultValue=false)]
        public string InvoiceNumber { get; set; }
        [DataMember(Name="OfficePaymentNumber", EmitDefaultValue=false)]
        public string OfficePaymentNumber { get; set; }
        [DataMember(Name="OfficePaymentGUID", EmitDefaultValue=false)]
        public Guid? OfficePaymentGUID { get; set; }
        [DataMember(Name="PayToAddressee", EmitDefaultValue=false)]
        public string PayToAddressee { get; set; }
        [DataMember(Name="PayToName", EmitDefaultValue=false)]
        public string PayToName { get; set; }
    }
}
