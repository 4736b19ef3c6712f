using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FileModel
    /// </summary>
    public class FileModel : IFileModel
    {
        /// <summary>
        /// Gets or Sets FileId
        /// </summary>
        [JsonProperty(PropertyName = "fileId", NullValueHandling = NullValueHandling.Ignore)]
        public string FileId { get; set; }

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
        /// Gets or Sets MimeType
        /// </summary>
        [JsonProperty(PropertyName = "mimeType", NullValueHandling = NullValueHandling.Ignore)]
        public string MimeType { get; set; }

        /// <summary>
        /// Gets or Sets ScanStatus
        /// </summary>
        [JsonProperty(PropertyName = "scanStatus", NullValueHandling = NullValueHandling.Ignore)]
        public string ScanStatus { get; set; }

        /// <summary>
        /// Gets or Sets Size
        /// </summary>
        [JsonProperty(PropertyName = "size", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public long Size { get; set; }

        /// <summary>
        /// Gets or Sets UploadDate
        /// </summary>
        [JsonProperty(PropertyName = "uploadDate", NullValueHandling = NullValueHandling.Ignore)]
        public string UploadDate { get; set; }

    }

}
