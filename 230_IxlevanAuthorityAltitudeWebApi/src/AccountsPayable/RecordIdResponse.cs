// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// The id of a record the API created (written for the build: the generated model was not shipped; its members are those the Authority Altitude connector (202) reads).
    /// </summary>
    public class RecordIdResponse
    {
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? Id { get; set; }
    }
}
