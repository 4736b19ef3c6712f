using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FileUploadFieldModel
    /// </summary>
    public class FileUploadFieldModel : Anonymous9
    {
        /// <summary>
        /// Gets or Sets FileTypes
        /// </summary>
        [JsonProperty(PropertyName = "fileTypes", NullValueHandling = NullValueHandling.Ignore)]
        public string FileTypes { get; set; }

        /// <summary>
        /// Gets or Sets MaxFileCount
        /// </summary>
        [JsonProperty(PropertyName = "maxFileCount", NullValueHandling = NullValueHandling.Ignore)]
        public int? MaxFileCount { get; set; }

        /// <summary>
        /// Gets or Sets MaxFileSize
        /// </summary>
        [JsonProperty(PropertyName = "maxFileSize", NullValueHandling = NullValueHandling.Ignore)]
        public double? MaxFileSize { get; set; }

    }

}
