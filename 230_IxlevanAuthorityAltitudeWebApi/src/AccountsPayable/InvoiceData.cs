// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// An invoice as returned by a lookup. Every field is nullable, unlike the posting models,
    /// where the same values are required.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class InvoiceData 
    {
        [global::Newtonsoft.Json.JsonProperty("creditorId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CreditorId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("categoryCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CategoryCode { get; set; }

        [global::Newtonsoft.Json.JsonProperty("siteNumber", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? SiteNumber { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceReference", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceReference { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? InvoiceDate { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceDescription", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceDescription { get; set; }

        /// <summary>
        /// Money is held as double, so sums of many values can pick up rounding error. For example,
        /// 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceValue", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? InvoiceValue { get; set; }

        /// <summary>
        /// Kept apart from InvoiceValue; nothing here says whether InvoiceValue includes it.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("gstValue", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? GstValue { get; set; }
    }
}
