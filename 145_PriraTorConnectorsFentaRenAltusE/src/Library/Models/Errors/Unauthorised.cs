/*
 * Error body with snake_case error and error_description keys, both optional and skipped when
 * null.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Errors
{
    using Newtonsoft.Json;

    public class Unauthorised
    {
        [JsonProperty( "error", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
        public string? Error { get; set; }

        [JsonProperty( "error_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
        public string? ErrorDescription { get; set; }
    }
}
