using Newtonsoft.Json;
using System.Collections.Generic;

namespace PriraTor.iManageWork.RestApi.Models
{
    /// <summary>
    /// Top-level body of an error reply from the service. Every field is optional under
    /// Required.Default, so a missing field leaves its property null. Messages is declared as
    /// IEnumerable, which Newtonsoft fills with a concrete list when reading. It stays null rather
    /// than empty when the reply has no messages field, so callers must check for null before
    /// enumerating it.
    /// </summary>
    public class ErrorResponse
    {
        /// <summary>
        /// A unique code that identifies this error. The code is useful for automated programmatic responses to errors, as the text 
        /// of the message could change over time or be translated into other user languages. The DMS Core API code that generated 
        /// the code can be inferred from the numeric ID.
        /// </summary>
        [JsonProperty("code", Required = Required.Default)]
        public string Code { get; set; }

        /// <summary>
        /// A message that the client application can use to display a simple error message to the end user.
        /// </summary>
        [JsonProperty("code_message", Required = Required.Default)]
        public string CodeMessage { get; set; }

        /// <summary>
        /// An optional message that exposes internal debugging information.
        /// </summary>
        [JsonProperty("detailed_error_message", Required = Required.Default)]
        public string DetailedErrorMessage { get; set; }

        /// <summary>
        /// The version of the DMS REST API from which the error was returned. This information is useful for debugging.
        /// </summary>
        [JsonProperty("dms_version", Required = Required.Default)]
        public string DmsVersion { get; set; }

        /// <summary>
        /// The name of the function in the DMS REST API from which the error was returned.
        /// </summary>
        [JsonProperty("function", Required = Required.Default)]
        public string Function { get; set; }

        /// <summary>
        /// Structured message containing error message information.
        /// </summary>
        [JsonProperty("messages", Required = Required.Default)]
        public IEnumerable<ErrorMessage> Messages { get; set; }
    }
}
