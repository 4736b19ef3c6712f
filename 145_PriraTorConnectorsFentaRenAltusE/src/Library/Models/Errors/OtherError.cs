/*
 * Error body read from or written as JSON, with every field optional.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Errors
{
    using PriraTor.Connectors.FentaRen.AltusEcm.Library;

    using Newtonsoft.Json;

    /// <summary>
    /// Other Error class
    /// </summary>
    public class OtherError : IMessageHolder
    {
        /// <summary>
        /// Required.Default lets each key be absent or null when reading; NullValueHandling.Ignore
        /// skips null values, so a body holding only message still deserializes and unset fields
        /// are left out when writing.
        /// </summary>
        [JsonProperty( "status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
        public string? Status { get; set; }

        [JsonProperty( "code", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
        public string? Code { get; set; }

        [JsonProperty( "message", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
        public string? Message { get; set; }

        [JsonProperty( "link", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
        public string? Link { get; set; }

        [JsonProperty( "developerMessage", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
        public string? DeveloperMessage { get; set; }
    }
}
