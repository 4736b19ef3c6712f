// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// A held invoice posted against one whole purchase order by its totals. It has no creditor or
    /// category fields, unlike the no-order post.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class HeldInvoiceBatchDataOrderTotalsPost 
    {
        [global::Newtonsoft.Json.JsonProperty("paymentSite", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PaymentSite { get; set; }

        /// <summary>
        /// Must not be null; serializing with it null throws.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceReference", Required = global::Newtonsoft.Json.Required.Always)]
        public string InvoiceReference { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? InvoiceDate { get; set; }

        [global::Newtonsoft.Json.JsonProperty("paymentDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? PaymentDate { get; set; }

        /// <summary>
        /// Non-nullable doubles are always sent, so a forgotten value goes out as 0 rather than
        /// being rejected.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceValue", Required = global::Newtonsoft.Json.Required.Always)]
        public double InvoiceValue { get; set; }

        [global::Newtonsoft.Json.JsonProperty("gstValue", Required = global::Newtonsoft.Json.Required.Always)]
        public double GstValue { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceDescription", Required = global::Newtonsoft.Json.Required.Always)]
        public string InvoiceDescription { get; set; }

        [global::Newtonsoft.Json.JsonProperty("heldStatusCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? HeldStatusCode { get; set; }

        [global::Newtonsoft.Json.JsonProperty("postedDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? PostedDate { get; set; }

        /// <summary>
        /// Always sent; an unset id is written as 0.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("purchaseOrderId", Required = global::Newtonsoft.Json.Required.Always)]
        public int PurchaseOrderId { get; set; }
    }
}
