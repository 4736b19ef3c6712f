/*
 * Forms the body for creating a purchase order: header fields plus a list of
 * CreatePurchaseOrderItem lines. Every member is nullable and opt-in through DataMember, so only
 * the values a caller sets are written.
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
    public class PurchaseOrderCreate
    {
        [DataMember(Name = "PurchaseOrderGUID", EmitDefaultValue = false)]
        public Guid? PurchaseOrderGUID { get; set; }

        [DataMember(Name = "ReferenceNo", EmitDefaultValue = false)]
        public string ReferenceNo { get; set; }

        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "DeliveryDate", EmitDefaultValue = false)]
        public DateTime? DeliveryDate { get; set; }

        [DataMember(Name = "SupplierCardGUID", EmitDefaultValue = false)]
        public Guid? SupplierCardGUID { get; set; }

        [DataMember(Name = "CostRecoveryGUID", EmitDefaultValue = false)]
        public Guid? CostRecoveryGUID { get; set; }

        /// <summary>
        /// A false value is still serialized, because the default that EmitDefaultValue skips for
        /// bool? is null, not false.
        /// </summary>
        [DataMember(Name = "IncTax", EmitDefaultValue = false)]
        public bool? IncTax { get; set; }

        /// <summary>
        /// A null list is dropped from the output, while an empty list is still written as an empty
        /// array.
        /// </summary>
        [DataMember(Name = "PurchaseOrderItems", EmitDefaultValue = false)]
        public List<CreatePurchaseOrderItem> PurchaseOrderItems { get; set; }

    }
}
