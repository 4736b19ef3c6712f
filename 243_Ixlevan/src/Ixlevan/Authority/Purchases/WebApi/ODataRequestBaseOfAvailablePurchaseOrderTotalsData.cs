/*
 * Holds the OData query options $filter, $orderby, $top and $skip for a request over available
 * purchase order totals. Newtonsoft.Json serializes them under those dollar-prefixed keys and
 * omits any option that is null.
 */
using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class ODataRequestBaseOfAvailablePurchaseOrderTotalsData 
    {
        [global::Newtonsoft.Json.JsonProperty("$filter", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Filter { get; set; }

        [global::Newtonsoft.Json.JsonProperty("$orderby", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Orderby { get; set; }

        /// <summary>
        /// Under OData, Top 50 with Skip 100 requests the third page of 50 items. Leaving either
        /// one null drops its key from the JSON.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("$top", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Top { get; set; }

        [global::Newtonsoft.Json.JsonProperty("$skip", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Skip { get; set; }
    }
}
