// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// A purchase order line still open for invoicing (written for the build: the generated model was not shipped; its members are those the Authority Altitude connector (202) reads).
    /// </summary>
    public class AvailablePurchaseOrderData
    {
        /// <summary>
        /// All integer members are nullable. A member that is missing or null in the JSON leaves
        /// the property null, and a null property is omitted when written. Every member of this
        /// type follows the same attribute pattern.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("orderId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderId { get; set; }

        /// <summary>
        /// Mapped from the camelCase JSON name "orderLineId". The other properties also use
        /// camelCase JSON names.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("orderLineId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderLineId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("creditorId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CreditorId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("categoryCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CategoryCode { get; set; }

        /// <summary>
        /// A string without a nullable annotation. It is still null when the JSON has no
        /// deliveryDocket.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("deliveryDocket", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeliveryDocket { get; set; }

        [global::Newtonsoft.Json.JsonProperty("description", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }

        /// <summary>
        /// Read as an int. A JSON value with a fraction or outside the int range fails
        /// deserialization.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("gstCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GstCode { get; set; }

        /// <summary>
        /// Numeric JSON values, whole or fractional, are read into double.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("gstValue", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? GstValue { get; set; }

        /// <summary>
        /// Null means the member was absent, which is different from a zero quantity.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("outstandingQuantity", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OutstandingQuantity { get; set; }

        [global::Newtonsoft.Json.JsonProperty("price", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Price { get; set; }

        /// <summary>
        /// The two outstanding values are read independently. Nothing here derives one from the
        /// other or from Price, so each stays null when its own member is missing.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("outstandingValueGstExclusive", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OutstandingValueGstExclusive { get; set; }

        [global::Newtonsoft.Json.JsonProperty("outstandingValueGstInclusive", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? OutstandingValueGstInclusive { get; set; }
    }
}
