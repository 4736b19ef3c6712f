using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// A username and password login (written for the build: the generated model was not shipped; its members are those the purchases connector (247) reads).
    /// </summary>
    public class LoginRequest
    {
        [global::Newtonsoft.Json.JsonProperty("userName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string UserName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Password { get; set; }
    }
}
