using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Document type
    /// </summary>
    [DataContract]
    public class DocumentTypeLADSDI
    {
        /// <summary>
        /// Document Type Id
        /// </summary>
        [DataMember(Name = "DocumentTypeId", EmitDefaultValue = false)]
        public Guid? DocumentTypeId { get; set; }

        /// <summary>
        /// Document Type Name
        /// </summary>
        [DataMember(Name = "DocumentTypeName", EmitDefaultValue = false)]
        public string DocumentTypeName { get; set; }
    }
}
