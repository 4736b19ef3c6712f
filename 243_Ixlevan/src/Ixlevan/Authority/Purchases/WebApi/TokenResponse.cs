using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// The access token a login answers with (written for the build: the generated model was not shipped; its members are those the purchases connector (247) reads).
    /// </summary>
    public class TokenResponse
    {
        [global::Newtonsoft.Json.JsonProperty("accessToken", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AccessToken { get; set; }

        [global::Newtonsoft.Json.JsonProperty("tokenType", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TokenType { get; set; }

        [global::Newtonsoft.Json.JsonProperty("expiresIn", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ExpiresIn { get; set; }

        [global::Newtonsoft.Json.JsonProperty("expiryDateUtc", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? ExpiryDateUtc { get; set; }
    }
}
