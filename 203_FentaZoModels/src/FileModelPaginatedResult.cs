using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FileModelPaginatedResult
    /// </summary>
    public class FileModelPaginatedResult
    {
        /// <summary>
        /// Gets or Sets Items
        /// </summary>
        [JsonProperty(PropertyName = "items", NullValueHandling = NullValueHandling.Ignore)]
        public List<FileModel> Items { get; set; }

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
