using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// ButtonsLabelsText
    /// </summary>
    public class ButtonsLabelsText
    {
        /// <summary>
        /// Gets or Sets FileUpload
        /// </summary>
        [JsonProperty(PropertyName = "fileUpload", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public FileUploadLabelSet FileUpload { get; set; }

        /// <summary>
        /// Gets or Sets General
        /// </summary>
        [JsonProperty(PropertyName = "general", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public GeneralLabelSet General { get; set; }

        /// <summary>
        /// Gets or Sets Payment
        /// </summary>
        [JsonProperty(PropertyName = "payment", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public PaymentLabelSet Payment { get; set; }

        /// <summary>
        /// Gets or Sets SaveProgress
        /// </summary>
        [JsonProperty(PropertyName = "saveProgress", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public SaveProgressLabelSet SaveProgress { get; set; }

        /// <summary>
        /// Gets or Sets Signature
        /// </summary>
        [JsonProperty(PropertyName = "signature", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public SignatureLabelSet Signature { get; set; }

    }

}
