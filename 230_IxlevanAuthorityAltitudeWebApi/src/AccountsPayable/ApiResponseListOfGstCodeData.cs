// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// Response wrapper for a GstCodeData list (written for the build: the generated model was not shipped; the shape of the other list wrappers).
    /// </summary>
    public class ApiResponseListOfGstCodeData
    {
        [global::Newtonsoft.Json.JsonProperty("result", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.List<GstCodeData> Result { get; set; }

        [global::Newtonsoft.Json.JsonProperty("resultCount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ResultCount { get; set; }

        [global::Newtonsoft.Json.JsonProperty("totalCount", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TotalCount { get; set; }

        [global::Newtonsoft.Json.JsonProperty("status", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public ApiResponseListOfGstCodeDataStatus? Status { get; set; }

        [global::Newtonsoft.Json.JsonProperty("errors", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.Collections.Generic.List<string> Errors { get; set; }

        [global::Newtonsoft.Json.JsonProperty("timestamp", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? Timestamp { get; set; }
    }
}
