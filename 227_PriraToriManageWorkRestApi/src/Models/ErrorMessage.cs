using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models
{
    /// <summary>
    /// One entry in an error reply's message list. These properties have no NullValueHandling
    /// setting, so a null value is written as an explicit JSON null. Code is kept as a string so
    /// the value is carried exactly as the service sends it.
    /// </summary>
    public class ErrorMessage
    {
        /// <summary>
        /// An optional property that indicates the property that the message applies to.
        /// </summary>
        [JsonProperty("field", Required = Required.Default)]
        public string Field { get; set; }

        /// <summary>
        /// A unique code that identifies this message. The code is useful for automated programmatic responses to 
        /// messages, as the text of the message could change over time or be translated into other user languages. 
        /// The DMS Core API code that generated the code can be inferred from the numeric ID.
        /// </summary>
        [JsonProperty("code", Required = Required.Default)]
        public string Code { get; set; }

        /// <summary>
        /// A message that the client application can use to display a simple error message to the end user.
        /// </summary>
        [JsonProperty("code_message", Required = Required.Default)]
        public string CodeMessage { get; set; }
    }
}
