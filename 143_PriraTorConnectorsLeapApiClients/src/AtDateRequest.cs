using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Request specifying the date at which the API is requested to generate file or balance.
    /// </summary>
    [DataContract]
    public class AtDateRequest {                /// <summary>
        /// Gets or Sets AtDate
        /// </summary>
        [DataMember(Name="AtDate", EmitDefaultValue=false)]
        public DateTime? AtDate { get; set; }

    }
}
