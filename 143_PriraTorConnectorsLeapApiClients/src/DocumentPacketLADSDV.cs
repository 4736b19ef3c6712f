using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a document packet in a file
    /// </summary>
    [DataContract]
    public class DocumentPacketLADSDV
    {
        /// <summary>
        /// Packet Number
        /// </summary>
        [DataMember(Name = "PacketNumber", EmitDefaultValue = false)]
        public string PacketNumber { get; set; }

        /// <summary>
        /// Packet Location
        /// </summary>
        [DataMember(Name = "PacketLocation", EmitDefaultValue = false)]
        public string PacketLocation { get; set; }

        /// <summary>
        /// Packet ID
        /// </summary>
        [DataMember(Name = "PacketId", EmitDefaultValue = false)]
        public Guid? PacketId { get; set; }

        /// <summary>
        /// Matter ID
        /// </summary>
        [DataMember(Name = "MatterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Card ID
        /// </summary>
        [DataMember(Name = "CardId", EmitDefaultValue = false)]
        public Guid? CardId { get; set; }

        /// <summary>
        /// Deleted Flag
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Matter number
        /// </summary>
        [DataMember(Name = "MatterNo", EmitDefaultValue = false)]
        public string MatterNo { get; set; }

        /// <summary>
        /// Client Short Name
        /// </summary>
        [DataMember(Name = "ClientShortName", EmitDefaultValue = false)]
        public string ClientShortName { get; set; }

        /// <summary>
        /// Row VersionID
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }
    }
}
