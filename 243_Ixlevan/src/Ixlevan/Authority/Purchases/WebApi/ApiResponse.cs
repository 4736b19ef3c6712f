using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixlevan.Authority.Purchases.WebApi {
    /// <summary>
    /// The response model for an API call
    /// </summary>
    public class ApiResponse<T> {
        /// <summary>
        /// The response payload
        /// </summary>
        [JsonProperty("result", NullValueHandling = NullValueHandling.Ignore)]
        public T Result { get; set; }

        /// <summary>
        /// The count of results
        /// </summary>
        [JsonProperty("resultCount", NullValueHandling = NullValueHandling.Ignore)]
        public Int32? ResultCount { get; set; }

        /// <summary>
        /// The [status of the request](/docs/api/responses/#status)
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ApiResponseStatus? Status { get; set; }

        /// <summary>
        /// Any [errors](/docs/api/responses/#errors) that have occurred when processing the request
        /// </summary>
        [JsonProperty("errors", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Errors { get; set; }

        /// <summary>
        /// The date and time the response was sent
        /// </summary>
        [JsonProperty("timestamp", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Timestamp { get; set; }


        /// <summary>
        /// Null properties are left out of the JSON because each property ignores null values.
        /// </summary>
        public string ToJson() {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Returns null when the data is the JSON literal null; a status name with no matching enum
        /// member makes the converter throw.
        /// </summary>
        public static ApiResponse<T> FromJson(string data) {
            return JsonConvert.DeserializeObject<ApiResponse<T>>(data);
        }
    }
}
