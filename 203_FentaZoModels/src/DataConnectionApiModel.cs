using System;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// DataConnectionApiModel
    /// </summary>
    public class DataConnectionApiModel
    {
        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets Detail
        /// </summary>
        [JsonProperty(PropertyName = "detail", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public DataConnectionDetailModel Detail { get; set; }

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
        /// Gets or Sets ReferenceId
        /// </summary>
        [JsonProperty(PropertyName = "referenceId", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public Guid ReferenceId { get; set; }

    }

}
