using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// EmailFieldModel
    /// </summary>
    public class EmailFieldModel : Anonymous7
    {
        /// <summary>
        /// Gets or Sets DefaultValue
        /// </summary>
        [JsonProperty(PropertyName = "defaultValue", NullValueHandling = NullValueHandling.Ignore)]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or Sets HasConfirmation
        /// </summary>
        [JsonProperty(PropertyName = "hasConfirmation", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool HasConfirmation { get; set; }

        /// <summary>
        /// Gets or Sets IsRespondent
        /// </summary>
        [JsonProperty(PropertyName = "isRespondent", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsRespondent { get; set; }

        /// <summary>
        /// Gets or Sets PlaceHolderText
        /// </summary>
        [JsonProperty(PropertyName = "placeHolderText", NullValueHandling = NullValueHandling.Ignore)]
        public string PlaceHolderText { get; set; }

    }

}
