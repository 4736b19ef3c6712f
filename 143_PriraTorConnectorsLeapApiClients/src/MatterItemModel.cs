/*
 * Describes one billable item on a matter: date, description, quantity, tax-inclusive and
 * tax-exclusive totals, delete markers, a row version, external data, and links to related cost
 * recovery and invoice items. All members are nullable and nothing is computed, so the two totals
 * are used exactly as the payload sends them.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterItemModel 
    {
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "BillingDescription", EmitDefaultValue = false)]
        public string? BillingDescription { get; set; }

        [DataMember(Name = "Quantity", EmitDefaultValue = false)]
        public int? Quantity { get; set; }

        [DataMember(Name = "BillingMode", EmitDefaultValue = false)]
        public int? BillingMode { get; set; }

        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string? TransactionNumber { get; set; }

        [DataMember(Name = "TotalIncTax", EmitDefaultValue = false)]
        public double? TotalIncTax { get; set; }

        [DataMember(Name = "TotalExTax", EmitDefaultValue = false)]
        public double? TotalExTax { get; set; }

        /// <summary>
        /// Deleted and DeletedDate are independent fields. Because the default of bool? is null, a
        /// false value is still serialized, and only an unset flag is omitted.
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        [DataMember(Name = "DeletedDate", EmitDefaultValue = false)]
        public DateTime? DeletedDate { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        [DataMember(Name = "ExternalURL", EmitDefaultValue = false)]
        public string? ExternalURL { get; set; }

        /// <summary>
        /// ExternalJSON is kept as an opaque string and is not parsed into objects here.
        /// </summary>
        [DataMember(Name = "ExternalJSON", EmitDefaultValue = false)]
        public string? ExternalJSON { get; set; }

        [DataMember(Name = "CostRecoveryId", EmitDefaultValue = false)]
        public Guid? CostRecoveryId { get; set; }

        [DataMember(Name = "InvoiceItemId", EmitDefaultValue = false)]
        public Guid? InvoiceItemId { get; set; }
    }
}
