/*
 * Carries the same four OData query options as the purchase order totals request, here for invoice
 * queries. Each is a plain string or nullable int, and nothing validates its syntax.
 */
using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataRequestBaseOfInvoiceData 
    {
        /// <summary>
        /// Filter and Orderby are sent as raw OData expression strings. Any quoting or escaping has
        /// to be done by whoever sets them.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("$filter", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Filter { get; set; }

        [global::Newtonsoft.Json.JsonProperty("$orderby", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Orderby { get; set; }

        [global::Newtonsoft.Json.JsonProperty("$top", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Top { get; set; }

        [global::Newtonsoft.Json.JsonProperty("$skip", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Skip { get; set; }
    }
}
