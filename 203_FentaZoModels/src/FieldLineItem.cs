using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FieldLineItem
    /// </summary>
    public class FieldLineItem
    {
        /// <summary>
        /// Gets or Sets IsSelected
        /// </summary>
        [JsonProperty(PropertyName = "isSelected", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or Sets Text
        /// </summary>
        [JsonProperty(PropertyName = "text", NullValueHandling = NullValueHandling.Ignore)]
        public string Text { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [JsonProperty(PropertyName = "value", NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }

    }

}
