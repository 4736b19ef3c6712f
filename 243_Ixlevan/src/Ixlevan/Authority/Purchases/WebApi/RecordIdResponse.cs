using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// The id of a record the API created (written for the build: the generated model was not shipped; its members are those the purchases connector (247) reads).
    /// </summary>
    public class RecordIdResponse
    {
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? Id { get; set; }
    }
}
