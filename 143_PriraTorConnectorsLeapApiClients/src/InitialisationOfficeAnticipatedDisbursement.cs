/*
 * Describes one office anticipated disbursement line for invoice setup as a data contract. It
 * holds amounts, tax, supplier and ordering values as nullable members that are omitted when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    [DataContract]
    public class InitialisationOfficeAnticipatedDisbursement {
        [DataMember(Name="InvoiceItemGUID", EmitDefaultValue=false)]
        public Guid? InvoiceItemGUID { get; set; }
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        /// <summary>
        /// The inclusive, exclusive and tax amounts are held separately, and no sum is checked
        /// between them.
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
        /// This wire key is singular, unlike the plural key in the other anticipated disbursement
        /// contract, so the two do not map onto each other.
        /// </summary>
        [DataMember(Name="AnticipatedDisbursementGUID", EmitDefaultValue=false)]
        public Guid? AnticipatedDisbursementGUID { get; set; }
        [DataMember(Name="TaxCodeGUID", EmitDefaultValue=false)]
        public Guid? TaxCodeGUID { get; set; }
        [DataMember(Name="SupplierCardGUID", EmitDefaultValue=false)]
        public Guid? SupplierCardGUID { get; set; }
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }
        /// <summary>
        /// RowVers and AbsSeqNum are passed through unchanged, and this class neither generates nor
        /// orders them.
        /// </summary>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }
        [DataMember(Name="AbsSeqNum", EmitDefaultValue=false)]
        public int? AbsSeqNum { get; set; }
    }
}
