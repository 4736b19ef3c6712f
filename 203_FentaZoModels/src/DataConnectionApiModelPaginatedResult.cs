using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// DataConnectionApiModelPaginatedResult
    /// </summary>
    public class DataConnectionApiModelPaginatedResult
    {
        /// <summary>
        /// Gets or Sets Items
        /// </summary>
        [JsonProperty(PropertyName = "items", NullValueHandling = NullValueHandling.Ignore)]
        public List<DataConnectionApiModel> Items { get; set; }

        /// <summary>
        /// Gets or Sets TotalItems
        /// </summary>
        [JsonProperty(PropertyName = "totalItems", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public int TotalItems { get; set; }

        /// <summary>
        /// Gets or Sets TotalPages
        /// </summary>
        [JsonProperty(PropertyName = "totalPages", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public int TotalPages { get; set; }

    }

}
