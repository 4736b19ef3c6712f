// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// One invoice line tied to a purchase order. LineId and PurchaseOrderId are always written, as
    /// 0 if unset.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class HeldInvoiceBatchDetailDataOrderLinesPost 
    {
        [global::Newtonsoft.Json.JsonProperty("lineId", Required = global::Newtonsoft.Json.Required.Always)]
        public int LineId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("purchaseOrderId", Required = global::Newtonsoft.Json.Required.Always)]
        public int PurchaseOrderId { get; set; }

        /// <summary>
        /// Optional link to a single order line and goods receipt; when null, the key is omitted.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("purchaseOrderLineId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PurchaseOrderLineId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("goodsReceiptId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GoodsReceiptId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("description", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }

        [global::Newtonsoft.Json.JsonProperty("gstCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? GstCode { get; set; }

        /// <summary>
        /// Always written, as 0 when unset.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("gstValue", Required = global::Newtonsoft.Json.Required.Always)]
        public double GstValue { get; set; }

        [global::Newtonsoft.Json.JsonProperty("quantity", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Quantity { get; set; }

        /// <summary>
        /// Required, so it is always written. Quantity and Price are optional, and nothing here
        /// enforces Value equal to Quantity times Price, for example 3 × 2.5 = 7.5.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("value", Required = global::Newtonsoft.Json.Required.Always)]
        public double Value { get; set; }

        [global::Newtonsoft.Json.JsonProperty("price", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Price { get; set; }
    }
}
