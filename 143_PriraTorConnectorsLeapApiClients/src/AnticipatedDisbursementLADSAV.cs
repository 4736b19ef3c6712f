using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Anticipated Disbursement Entity.
    /// </summary>
    [DataContract]
    public class AnticipatedDisbursementLADSAV {
        /// <summary>
        /// Gets or Sets SupplierCardGuid
        /// </summary>
        [DataMember(Name="SupplierCardGuid", EmitDefaultValue=false)]
        public Guid? SupplierCardGuid { get; set; }

        /// <summary>
        /// MatterGuid
        /// </summary>
        [DataMember(Name="MatterGuid", EmitDefaultValue=false)]
        public Guid? MatterGuid { get; set; }

        /// <summary>
        /// TransactionDate
        /// </summary>
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// BillingDescription
        /// </summary>
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }

        /// <summary>
        /// TransactionNumber
        /// </summary>
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }

        /// <summary>
        /// TaxCode
        /// </summary>
        [DataMember(Name="TaxCode", EmitDefaultValue=false)]
        public string TaxCode { get; set; }

        /// <summary>
        /// Server generated tax code. This is a static reference data mapped based on the region.
        /// </summary>
        /// <value>Server generated tax code. This is a static reference data mapped based on the region.</value>
        [DataMember(Name="TaxCodeGuid", EmitDefaultValue=false)]
        public Guid? TaxCodeGuid { get; set; }

        /// <summary>
        /// Gets or Sets BillingMode
        /// </summary>
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }

        /// <summary>
        /// Gets or Sets PaymentMode
        /// </summary>
        [DataMember(Name="PaymentMode", EmitDefaultValue=false)]
        public int? PaymentMode { get; set; }

        /// <summary>
        /// TransactionNumberAuto
        /// </summary>
        [DataMember(Name="TransactionNumberAuto", EmitDefaultValue=false)]
        public int? TransactionNumberAuto { get; set; }

        /// <summary>
        /// Deleted
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Server generated flag indicating whether disbursement charged tax.
        /// </summary>
        /// <value>Server generated flag indicating whether disbursement charged tax.</value>
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }

        /// <summary>
        /// RowVersion
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// Gets or Sets DeletedDate
        /// </summary>
        [DataMember(Name="DeletedDate", EmitDefaultValue=false)]
        public DateTime? DeletedDate { get; set; }

        /// <summary>
        /// DueDate
        /// </summary>
        [DataMember(Name="DueDate", EmitDefaultValue=false)]
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Server calculated balance amount.
        /// </summary>
        /// <value>Server calculated balance amount.</value>
        [DataMember(Name="BalanceDue", EmitDefaultValue=false)]
        public double? BalanceDue { get; set; }

        /// <summary>
        /// Server calculated balance amount.
        /// </summary>
        /// <value>Server calculated balance amount.</value>
        [DataMember(Name="BalanceAdjustments", EmitDefaultValue=false)]
        public double? BalanceAdjustments { get; set; }

        /// <summary>
        /// Server calculated amount paid.
        /// </summary>
        /// <value>Server calculated amount paid.</value>
        [DataMember(Name="AmountPaid", EmitDefaultValue=false)]
        public double? AmountPaid { get; set; }

        /// <summary>
        /// Server calculated amount including tax.
        /// </summary>
        /// <value>Server calculated amount including tax.</value>
        [DataMember(Name="AmountIncTax", EmitDefaultValue=false)]
        public double? AmountIncTax { get; set; }

        /// <summary>
        /// Server calculated amount excluding tax.
        /// </summary>
        /// <value>Server calculated amount excluding tax.</value>
        [DataMember(Name="AmountExTax", EmitDefaultValue=false)]
        public double? AmountExTax { get; set; }

        /// <summary>
        /// Server calculated tax amount.
        /// </summary>
        /// <value>Server calculated tax amount.</value>
        [DataMember(Name="Tax", EmitDefaultValue=false)]
        public double? Tax { get; set; }

        /// <summary>
        /// Server generated field to inform of invoice transaction number.
        /// </summary>
        /// <value>Server generated field to inform of invoice transaction number.</value>
        [DataMember(Name="InvoiceTransactionNumber", EmitDefaultValue=false)]
        public string InvoiceTransactionNumber { get; set; }

        /// <summary>
        /// Server generated field to inform of invoice guid.
        /// </summary>
        /// <value>Server generated field to inform of invoice guid.</value>
        [DataMember(Name="InvoiceGuid", EmitDefaultValue=false)]
        public Guid? InvoiceGuid { get; set; }

        /// <summary>
        /// Server generated field to inform delete reason, if deleted.
        /// </summary>
        /// <value>Server generated field to inform delete reason, if deleted.</value>
        [DataMember(Name="DeleteMessage", EmitDefaultValue=false)]
        public string DeleteMessage { get; set; }

        /// <summary>
        /// Gets or Sets PayToAddressee
        /// </summary>
        [DataMember(Name="PayToAddressee", EmitDefaultValue=false)]
        public string PayToAddressee { get; set; }

        /// <summary>
        /// Gets or Sets PayToName
        /// </summary>
        [DataMember(Name="PayToName", EmitDefaultValue=false)]
        public string PayToName { get; set; }

        /// <summary>
        /// Gets or Sets CreatedByStaffId
        /// </summary>
        [DataMember(Name="CreatedByStaffId", EmitDefaultValue=false)]
        public Guid? CreatedByStaffId { get; set; }
    }
}
