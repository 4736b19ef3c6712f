// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// Open totals for one purchase order. Every field is nullable, so any total may be missing.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class AvailablePurchaseOrderTotalsData 
    {
        [global::Newtonsoft.Json.JsonProperty("orderId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("creditorId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CreditorId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("categoryCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CategoryCode { get; set; }

        /// <summary>
        /// The GST-inclusive and exclusive figures arrive as separate values and are not reconciled
        /// here. For example, an exclusive value of 100 with GST of 10 gives an inclusive value of
        /// 110 only if the service sends matching numbers.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("orderTotalGstInclusive", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OrderTotalGstInclusive { get; set; }

        [global::Newtonsoft.Json.JsonProperty("orderGst", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OrderGst { get; set; }

        /// <summary>
        /// Double arithmetic on these values may differ slightly from the service's own rounding.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("outstandingValueGstExclusive", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OutstandingValueGstExclusive { get; set; }

        [global::Newtonsoft.Json.JsonProperty("outstandingGst", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OutstandingGst { get; set; }

        [global::Newtonsoft.Json.JsonProperty("outstandingValueGstInclusive", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OutstandingValueGstInclusive { get; set; }

        [global::Newtonsoft.Json.JsonProperty("modifiedDateTime", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? ModifiedDateTime { get; set; }

        [global::Newtonsoft.Json.JsonProperty("description", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
    }
}
