using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a Document Register View
    /// </summary>
    [DataContract]
    public class DocumentRegisterViewLADSDV
    {
        /// <summary>
        /// Document register
        /// </summary>
        [DataMember(Name = "DocumentRegister", EmitDefaultValue = false)]
        public DocumentRegisterLADSDV DocumentRegister { get; set; }

        /// <summary>
        /// List of document types
        /// </summary>
        [DataMember(Name = "DocumentTypes", EmitDefaultValue = false)]
        public List<DocumentTypeLADSDI> DocumentTypes { get; set; }

        /// <summary>
        /// Matter info initialisation data
        /// </summary>
        [DataMember(Name = "MatterInfo", EmitDefaultValue = false)]
        public MatterInfoInitializationData MatterInfo { get; set; }
    }
}
