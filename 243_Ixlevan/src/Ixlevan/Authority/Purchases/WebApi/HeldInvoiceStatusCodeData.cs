using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// A held-invoice status code (written for the build: the generated model was not shipped; its members are those the purchases connector (247) reads).
    /// </summary>
    public class HeldInvoiceStatusCodeData
    {
        [global::Newtonsoft.Json.JsonProperty("code", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Code { get; set; }

        [global::Newtonsoft.Json.JsonProperty("description", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
    }
}
