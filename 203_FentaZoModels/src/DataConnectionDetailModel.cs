using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// DataConnectionDetailModel
    /// </summary>
    public class DataConnectionDetailModel
    {
        /// <summary>
        /// Gets or Sets ApiKey
        /// </summary>
        [JsonProperty(PropertyName = "apiKey", NullValueHandling = NullValueHandling.Ignore)]
        public string ApiKey { get; set; }

        /// <summary>
        /// Gets or Sets ConnectionType
        /// </summary>
        [JsonProperty(PropertyName = "connectionType", NullValueHandling = NullValueHandling.Ignore)]
        public string ConnectionType { get; set; }

        /// <summary>
        /// Gets or Sets CustomHeaders
        /// </summary>
        [JsonProperty(PropertyName = "customHeaders", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomHeaders { get; set; }

        /// <summary>
        /// Gets or Sets ErrorManagement
        /// </summary>
        [JsonProperty(PropertyName = "errorManagement", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorManagement { get; set; }

        /// <summary>
        /// Gets or Sets ErrorMessage
        /// </summary>
        [JsonProperty(PropertyName = "errorMessage", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or Sets ReceiveFields
        /// </summary>
        [JsonProperty(PropertyName = "receiveFields", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> ReceiveFields { get; set; }

        /// <summary>
        /// Gets or Sets SendFields
        /// </summary>
        [JsonProperty(PropertyName = "sendFields", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> SendFields { get; set; }

        /// <summary>
        /// Gets or Sets Timeout
        /// </summary>
        [JsonProperty(PropertyName = "timeout", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public int Timeout { get; set; }

        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [JsonProperty(PropertyName = "url", NullValueHandling = NullValueHandling.Ignore)]
        public string Url { get; set; }

        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [JsonProperty(PropertyName = "version", NullValueHandling = NullValueHandling.Ignore)]
        public string Version { get; set; }

    }

}
