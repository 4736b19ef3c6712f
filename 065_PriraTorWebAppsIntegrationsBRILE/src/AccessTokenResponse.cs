/*
 * Maps a token endpoint's JSON success body with Newtonsoft.Json; a body missing access_token or
 * token_type, or with either null, fails to deserialize.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PriraTor.WebApps.Integrations.BRILELIN
{
    internal class AccessTokenResponse
    {
        [JsonProperty(PropertyName = "access_token", Required = Required.Always)]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "token_type", Required = Required.Always)]
        public string TokenType { get; set; }

        /// <summary>
        /// Nullable so a body without expires_in leaves null here rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in", Required = Required.Default)]
        public int? ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "refresh_token", Required = Required.Default)]
        public string RefreshToken { get; set; }

        [JsonProperty(PropertyName = "scope", Required = Required.Default)]
        public string Scope { get; set; }

        /// <summary>
        /// Any JSON member without a matching property above is kept here under its own name.
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, object> AdditionalProperties { get; set; }
    }
}
