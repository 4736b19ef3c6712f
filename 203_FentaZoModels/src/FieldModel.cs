using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FieldModel
    /// </summary>
    public class FieldModel
    {
        /// <summary>
        /// Gets or Sets Detail
        /// </summary>
        [JsonProperty(PropertyName = "detail", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public FieldDetailBaseModel Detail { get; set; }

        /// <summary>
        /// Gets or Sets ElementId
        /// </summary>
        [JsonProperty(PropertyName = "elementId", NullValueHandling = NullValueHandling.Ignore)]
        public string ElementId { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [JsonProperty(PropertyName = "id", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Sequence
        /// </summary>
        [JsonProperty(PropertyName = "sequence", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public int Sequence { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonProperty(PropertyName = "type", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]public EInputType Type { get; set; }

    }

}
