using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Costs agreement settings for the matter. Both members are nullable, so "not set" is omitted
    /// from the JSON and is distinct from false. When Required is true and Received is left null,
    /// the member is dropped rather than sent empty.
    /// </summary>
    [DataContract]
    public class MattersWriteCostAgreement {
        /// <summary>
        /// If true, indicates that a costs agreement is required from the client before proceeding with the matter.
        /// </summary>
        /// <value>If true, indicates that a costs agreement is required from the client before proceeding with the matter.</value>
        [DataMember(Name="required", EmitDefaultValue=false)]
        public bool? Required { get; set; }

        /// <summary>
        /// The timestamp indicating when a costs agreement is received from the client, if applicable. If a timestamp is provided, and the matter is not a Template Matter (NoFileCreated &#x3D;&#x3D; false), the costs agreement will be represented as having been &#39;Signed&#39; within the Legal Cost card. If required is set to true but this field is omitted, the costs agreement will be represented as &#39;Pending&#39;.
        /// </summary>
        /// <value>The timestamp indicating when a costs agreement is received from the client, if applicable. If a timestamp is provided, and the matter is not a Template Matter (NoFileCreated &#x3D;&#x3D; false), the costs agreement will be represented as having been &#39;Signed&#39; within the Legal Cost card. If required is set to true but this field is omitted, the costs agreement will be represented as &#39;Pending&#39;.</value>
        [DataMember(Name="received", EmitDefaultValue=false)]
        public DateTime? Received { get; set; }
    }
}
