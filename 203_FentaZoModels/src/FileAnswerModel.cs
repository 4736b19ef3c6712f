using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FileAnswerModel
    /// </summary>
    public class FileAnswerModel : IFileModel
    {
        /// <summary>
        /// Gets or Sets FileId
        /// </summary>
        [JsonProperty(PropertyName = "fileId", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? FileId { get; set; }

        /// <summary>
        /// Gets or Sets FileLink
        /// </summary>
        [JsonProperty(PropertyName = "fileLink", NullValueHandling = NullValueHandling.Ignore)]
        public string FileLink { get; set; }

        /// <summary>
        /// Gets or Sets FileName
        /// </summary>
        [JsonProperty(PropertyName = "fileName", NullValueHandling = NullValueHandling.Ignore)]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or Sets ScanStatus
        /// </summary>
        [JsonProperty(PropertyName = "scanStatus", NullValueHandling = NullValueHandling.Ignore)]
        public string ScanStatus { get; set; }

    }

}
