using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a path
    /// </summary>
    [DataContract]
    public class EvaluatePathsV3
    {
        /// <summary>
        /// Execution context details
        /// </summary>
        [DataMember(Name = "executionContext", EmitDefaultValue = false)]
        public ExecutionContext ExecutionContext { get; set; }

        /// <summary>
        /// List of paths
        /// </summary>
        [DataMember(Name = "paths", EmitDefaultValue = false)]
        public List<string> Paths { get; set; }

        /// <summary>
        /// Object ID
        /// </summary>
        [DataMember(Name = "objectId", EmitDefaultValue = false)]
        public string ObjectId { get; set; }

        /// <summary>
        /// Whether default values should be included in the result
        /// </summary>
        [DataMember(Name = "includeDefaults", EmitDefaultValue = false)]
        public bool? IncludeDefaults { get; set; }

        /// <summary>
        /// Params
        /// </summary>
        [DataMember(Name = "params", EmitDefaultValue = false)]
        public object Params { get; set; }
    }
}
