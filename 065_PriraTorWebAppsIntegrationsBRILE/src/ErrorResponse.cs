/*
 * Maps an OAuth error body with Newtonsoft.Json; only error must be present and non-null for
 * deserialization to succeed.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Integrations.BRILELIN
{
    /// <summary>
    /// Models the error response for token and introspection requests
    /// </summary>
    internal class ErrorResponse
    {
        [JsonProperty(PropertyName = "error", Required = Required.Always)]
        public string Error { get; set; }

        /// <summary>
        /// Optional, like error_uri below, so this stays null when the body omits it.
        /// </summary>
        [JsonProperty(PropertyName = "error_description", Required = Required.Default)]
        public string ErrorDescription { get; set; }

        [JsonProperty(PropertyName = "error_uri", Required = Required.Default)]
        public string ErrorUri { get; set; }
    }
}
