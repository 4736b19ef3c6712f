using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// A message the API answers an action with (written for the build: the generated model was not shipped; its members are those the purchases connector (247) reads).
    /// </summary>
    public class MessageResponse
    {
        [global::Newtonsoft.Json.JsonProperty("message", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Message { get; set; }
    }
}
