// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// A memo to add to a held invoice (written for the build: the generated model was not shipped; its members are those the Authority Altitude connector (202) reads).
    /// </summary>
    public class MemoRequestData
    {
        [global::Newtonsoft.Json.JsonProperty("type", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Type { get; set; }

        [global::Newtonsoft.Json.JsonProperty("number", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Number { get; set; }

        [global::Newtonsoft.Json.JsonProperty("text", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Text { get; set; }
    }
}
