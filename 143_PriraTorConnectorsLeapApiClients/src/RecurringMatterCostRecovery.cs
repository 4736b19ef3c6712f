/*
 * Models a cost-recovery entry tied to a matter, with identifiers for the entry, matter, tax code,
 * task code and supplier card, plus the transaction date, quantities, amounts and billing
 * settings. It is a plain data contract: nothing computes the totals from Quantity and AmountEach,
 * and nothing validates the integer mode fields, so their values pass through as set. Null members
 * are omitted on write, while zero and false values are still sent.
 */
using System;
using System.Collections.Generic;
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
    public class RecurringMatterCostRecovery
    {
        [DataMember(Name = "costRecoveryGuid", EmitDefaultValue = false)]
        public Guid? CostRecoveryGuid { get; set; }

        [DataMember(Name = "matterGuid", EmitDefaultValue = false)]
        public Guid? MatterGuid { get; set; }

        [DataMember(Name = "taxCodeGuid", EmitDefaultValue = false)]
        public Guid? TaxCodeGuid { get; set; }

        [DataMember(Name = "taskCodeGuid", EmitDefaultValue = false)]
        public Guid? TaskCodeGuid { get; set; }

        [DataMember(Name = "purchaseSupplierCardGUID", EmitDefaultValue = false)]
        public Guid? PurchaseSupplierCardGUID { get; set; }

        /// <summary>
        /// PurchaseMode, LaBillingStage, MatterBillingMode, BillingMode and AppId are plain int?
        /// values with no enum or range applied in this class.
        /// </summary>
        [DataMember(Name = "purchaseMode", EmitDefaultValue = false)]
        public int? PurchaseMode { get; set; }

        [DataMember(Name = "transactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "quantity", EmitDefaultValue = false)]
        public int? Quantity { get; set; }

        [DataMember(Name = "amountEach", EmitDefaultValue = false)]
        public double? AmountEach { get; set; }

        [DataMember(Name = "totalIncTax", EmitDefaultValue = false)]
        public double? TotalIncTax { get; set; }

        [DataMember(Name = "totalExTax", EmitDefaultValue = false)]
        public double? TotalExTax { get; set; }

        [DataMember(Name = "totalTax", EmitDefaultValue = false)]
        public double? TotalTax { get; set; }

        [DataMember(Name = "laActivityTypeCode", EmitDefaultValue = false)]
        public string LaActivityTypeCode { get; set; }

        [DataMember(Name = "laBillingStage", EmitDefaultValue = false)]
        public int? LaBillingStage { get; set; }

        [DataMember(Name = "matterBillingMode", EmitDefaultValue = false)]
        public int? MatterBillingMode { get; set; }

        [DataMember(Name = "billingDescription", EmitDefaultValue = false)]
        public string BillingDescription { get; set; }

        [DataMember(Name = "billingMode", EmitDefaultValue = false)]
        public int? BillingMode { get; set; }

        /// <summary>
        /// An int? here, matching PurchaseOrderInitCostRecovery rather than the bool? on
        /// PurchaseOrderCreate.
        /// </summary>
        [DataMember(Name = "incTax", EmitDefaultValue = false)]
        public int? IncTax { get; set; }

        [DataMember(Name = "laActivityDescription", EmitDefaultValue = false)]
        public string LaActivityDescription { get; set; }

        [DataMember(Name = "laADisplayDescription", EmitDefaultValue = false)]
        public string LaADisplayDescription { get; set; }

        /// <summary>
        /// A list of nullable ints, so individual entries may be null; a null list is omitted,
        /// while an empty list is written as an empty array.
        /// </summary>
        [DataMember(Name = "warningAcknowledgments", EmitDefaultValue = false)]
        public List<int?> WarningAcknowledgments { get; set; }

        [DataMember(Name = "externalURL", EmitDefaultValue = false)]
        public string ExternalURL { get; set; }

        /// <summary>
        /// Held as a plain string, so it is serialized as an escaped string value rather than
        /// embedded as a nested JSON object.
        /// </summary>
        [DataMember(Name = "externalJson", EmitDefaultValue = false)]
        public string ExternalJson { get; set; }

        [DataMember(Name = "appId", EmitDefaultValue = false)]
        public int? AppId { get; set; }

    }
}
