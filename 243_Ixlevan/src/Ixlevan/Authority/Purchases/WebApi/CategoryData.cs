using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// A creditor category (written for the build: the generated model was not shipped; its members are those the purchases connector (247) reads).
    /// </summary>
    public class CategoryData
    {
        [global::Newtonsoft.Json.JsonProperty("categoryCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CategoryCode { get; set; }

        [global::Newtonsoft.Json.JsonProperty("description", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
    }
}
