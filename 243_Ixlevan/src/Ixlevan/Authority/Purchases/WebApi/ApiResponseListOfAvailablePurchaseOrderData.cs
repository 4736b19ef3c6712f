/*
 * Envelope that GetAvailablePurchaseOrdersAsync deserialises, holding the purchase orders in
 * Result together with counts, a status, errors and a timestamp. All members are optional and stay
 * null when absent.
 */
using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// Response wrapper for a AvailablePurchaseOrderData list (written for the build: the generated model was not shipped; the shape of the other list wrappers).
    /// </summary>
    public class ApiResponseListOfAvailablePurchaseOrderData
    {
        /// <summary>
        /// Result is null, not an empty list, when no orders are returned.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("result", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.List<AvailablePurchaseOrderData> Result { get; set; }

        /// <summary>
        /// Both counts are nullable ints and stay null when absent.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("resultCount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ResultCount { get; set; }

        [global::Newtonsoft.Json.JsonProperty("totalCount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TotalCount { get; set; }

        /// <summary>
        /// The status is read by name through StringEnumConverter. An unknown name stops
        /// deserialisation of the whole envelope.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("status", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ApiResponseListOfAvailablePurchaseOrderDataStatus? Status { get; set; }

        [global::Newtonsoft.Json.JsonProperty("errors", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.List<string> Errors { get; set; }

        /// <summary>
        /// Timestamp is parsed into a nullable DateTime by Newtonsoft.Json.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("timestamp", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? Timestamp { get; set; }
    }
}
