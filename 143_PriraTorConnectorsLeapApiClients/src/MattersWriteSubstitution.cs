using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Replacement strings for the matter title. The _Client property serialises as "client",
    /// because the DataMember name decides the JSON key. Any member left null is omitted, so the
    /// service keeps its own value for that slot.
    /// </summary>
    [DataContract]
    public class MattersWriteSubstitution {
        /// <summary>
        /// If specified, the provided value will be used as the substituted value for &#39;Client&#39; within the matter title.
        /// </summary>
        /// <value>If specified, the provided value will be used as the substituted value for &#39;Client&#39; within the matter title.</value>
        [DataMember(Name="client", EmitDefaultValue=false)]
        public string _Client { get; set; }

        /// <summary>
        /// If specified, the provided value will be used as the substituted value for &#39;OtherSide&#39; within the matter title.
        /// </summary>
        /// <value>If specified, the provided value will be used as the substituted value for &#39;OtherSide&#39; within the matter title.</value>
        [DataMember(Name="otherSide", EmitDefaultValue=false)]
        public string OtherSide { get; set; }

        /// <summary>
        /// If specified, the provided value will be used as the substituted value for &#39;OtherSideSolicitor&#39; within the matter title.
        /// </summary>
        /// <value>If specified, the provided value will be used as the substituted value for &#39;OtherSideSolicitor&#39; within the matter title.</value>
        [DataMember(Name="otherSideSolicitor", EmitDefaultValue=false)]
        public string OtherSideSolicitor { get; set; }

        /// <summary>
        /// If specified, the provided value will be used as the substituted value for &#39;OtherSideInsurer&#39; within the matter title.
        /// </summary>
        /// <value>If specified, the provided value will be used as the substituted value for &#39;OtherSideInsurer&#39; within the matter title.</value>
        [DataMember(Name="otherSideInsurer", EmitDefaultValue=false)]
        public string OtherSideInsurer { get; set; }
    }
}
