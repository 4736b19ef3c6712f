using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a path response
    /// </summary>
    [DataContract]
    public class EvaluatePathV3Response
    {
        /// <summary>
        /// Result of evaluating the path
        /// </summary>
        [DataMember(Name = "result", EmitDefaultValue = false)]
        public string Result { get; set; }

        /// <summary>
        /// Error
        /// </summary>
        [DataMember(Name = "error", EmitDefaultValue = false)]
        public V3Error Error { get; set; }
    }
}
