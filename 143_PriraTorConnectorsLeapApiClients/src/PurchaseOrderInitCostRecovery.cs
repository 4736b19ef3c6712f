/*
 * Holds the cost-recovery part of purchase-order initialisation data: tax code, quantity, per-unit
 * amount and three totals. The class computes nothing, so each total is stored exactly as received
 * or set. No relation among Quantity, AmountEach and the totals is enforced here.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class PurchaseOrderInitCostRecovery
    {
        [DataMember(Name = "CostRecoveryGUID", EmitDefaultValue = false)]
        public Guid? CostRecoveryGUID { get; set; }

        [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
        public Guid? TaxCodeGUID { get; set; }

        [DataMember(Name = "TaxCode", EmitDefaultValue = false)]
        public string TaxCode { get; set; }

        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        [DataMember(Name = "Quantity", EmitDefaultValue = false)]
        public int? Quantity { get; set; }

        [DataMember(Name = "AmountEach", EmitDefaultValue = false)]
        public double? AmountEach { get; set; }

        [DataMember(Name = "TotalIncTax", EmitDefaultValue = false)]
        public double? TotalIncTax { get; set; }

        [DataMember(Name = "TotalExTax", EmitDefaultValue = false)]
        public double? TotalExTax { get; set; }

        [DataMember(Name = "TotalTax", EmitDefaultValue = false)]
        public double? TotalTax { get; set; }

        [DataMember(Name = "BillingDescription", EmitDefaultValue = false)]
        public string BillingDescription { get; set; }

        [DataMember(Name = "TaskCode", EmitDefaultValue = false)]
        public string TaskCode { get; set; }

        /// <summary>
        /// Typed as int? here, unlike the bool? IncTax on PurchaseOrderCreate, so a value cannot be
        /// assigned between the two without a conversion.
        /// </summary>
        [DataMember(Name = "IncTax", EmitDefaultValue = false)]
        public int? IncTax { get; set; }

        /// <summary>
        /// Kept as a nullable long; a value of 0 is still emitted, since only null counts as the
        /// default and is skipped.
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

    }
}
