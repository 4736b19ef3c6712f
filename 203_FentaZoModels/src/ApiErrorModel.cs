using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// An error object returned from the API
    /// </summary>
    public class ApiErrorModel
    {
        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [JsonProperty(PropertyName = "data", NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string, Object> Data { get; set; }

        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [JsonProperty(PropertyName = "error", NullValueHandling = NullValueHandling.Ignore)]
        public string Error { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets StatusCode
        /// </summary>
        [JsonProperty(PropertyName = "statusCode", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public int StatusCode { get; set; }

        /// <summary>
        /// Gets or Sets Success
        /// </summary>
        [JsonProperty(PropertyName = "success", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool Success { get; set; }

    }

}
