using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FileUploadLabelSet
    /// </summary>
    public class FileUploadLabelSet
    {
        /// <summary>
        /// Gets or Sets LabelSizeRestriction
        /// </summary>
        [JsonProperty(PropertyName = "labelSizeRestriction", NullValueHandling = NullValueHandling.Ignore)]
        public string LabelSizeRestriction { get; set; }

        /// <summary>
        /// Gets or Sets LabelTypeRestriction
        /// </summary>
        [JsonProperty(PropertyName = "labelTypeRestriction", NullValueHandling = NullValueHandling.Ignore)]
        public string LabelTypeRestriction { get; set; }

        /// <summary>
        /// Gets or Sets TextInstructions
        /// </summary>
        [JsonProperty(PropertyName = "textInstructions", NullValueHandling = NullValueHandling.Ignore)]
        public string TextInstructions { get; set; }

    }

}
