using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// EmbedVideoFieldModel
    /// </summary>
    public class EmbedVideoFieldModel : Anonymous8
    {
        /// <summary>
        /// Gets or Sets VideoHtml
        /// </summary>
        [JsonProperty(PropertyName = "videoHtml", NullValueHandling = NullValueHandling.Ignore)]
        public string VideoHtml { get; set; }

        /// <summary>
        /// Gets or Sets VideoTranscript
        /// </summary>
        [JsonProperty(PropertyName = "videoTranscript", NullValueHandling = NullValueHandling.Ignore)]
        public string VideoTranscript { get; set; }

    }

}
