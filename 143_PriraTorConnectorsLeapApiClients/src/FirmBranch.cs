using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Branch
    /// </summary>
    [DataContract]
    public class FirmBranch
    {
        /// <summary>
        /// Gets or Sets ClassName
        /// </summary>
        [DataMember(Name="__className", EmitDefaultValue=false)]
        public string ClassName { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="__id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets DisplayName
        /// </summary>
        [DataMember(Name="displayName", EmitDefaultValue=false)]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or Sets IsMainBranch
        /// </summary>
        [DataMember(Name="isMainBranch", EmitDefaultValue=false)]
        public bool? IsMainBranch { get; set; }

        /// <summary>
        /// Gets or Sets DeleteCode
        /// </summary>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }
    }
}
