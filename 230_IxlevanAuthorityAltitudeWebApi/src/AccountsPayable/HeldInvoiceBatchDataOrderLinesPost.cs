// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// A held invoice matched line by line to orders. The header has no order id; each line carries
    /// its own.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class HeldInvoiceBatchDataOrderLinesPost 
    {
        [global::Newtonsoft.Json.JsonProperty("paymentSite", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PaymentSite { get; set; }

        /// <summary>
        /// Must not be null when serializing.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceReference", Required = global::Newtonsoft.Json.Required.Always)]
        public string InvoiceReference { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? InvoiceDate { get; set; }

        [global::Newtonsoft.Json.JsonProperty("paymentDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? PaymentDate { get; set; }

        /// <summary>
        /// Nothing here checks that this equals the sum of the line values; any such check lies
        /// with the service.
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
        /// Optional: when null the key is left out, while an empty list is sent as an empty array.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceLines", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.List<HeldInvoiceBatchDetailDataOrderLinesPost> InvoiceLines { get; set; }
    }
}
