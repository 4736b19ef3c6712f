/*
 * Models a generic JSON reply envelope with a result, a result count, a status, an error list and
 * a timestamp, and converts it to and from JSON with Newtonsoft.Json.
 */
namespace Ixlevan.AuthorityAltitude.WebApi
{
    using Newtonsoft.Json;
    using System = global::System;

#pragma warning disable SA1300 // Keep original class naming scheme

    public class ApiResponse<T>
    {
        /// <summary>
        /// With NullValueHandling.Ignore, null properties are left out of ToJson output, and
        /// Required.Default lets a missing key deserialize to null instead of failing.
        /// </summary>
        [JsonProperty("result", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public T? Result { get; set; }

        [JsonProperty("resultCount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? ResultCount { get; set; }

        /// <summary>
        /// Status of the API response
        /// </summary>
        [JsonProperty("status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ApiResponseStatus? Status { get; set; }

        [JsonProperty("errors", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.List<string>? Errors { get; set; }

        [JsonProperty("timestamp", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTime? Timestamp { get; set; }

        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }
    
        /// <summary>
        /// Uses default serializer settings, so property names come only from the JsonProperty
        /// attributes; a data string of JSON null yields null.
        /// </summary>
        public static ApiResponse<T>? FromJson(string data)
        {
            return JsonConvert.DeserializeObject<ApiResponse<T>>(data);
        }
    }

#pragma warning restore SA1300
}
