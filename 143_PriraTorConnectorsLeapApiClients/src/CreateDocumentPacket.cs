using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Request body for creating a document packet for a card or a matter. AutoNumber is a bool
    /// here, unlike the int AutoNumber in CreateAnticipatedDisbursements. PacketNumber is a string,
    /// so any leading zeros it carries are kept as written. Unset members are left out of the
    /// payload.
    /// </summary>
    [DataContract]
    public class CreateDocumentPacket {
        /// <summary>
        /// Gets or Sets PacketId
        /// </summary>
        [DataMember(Name="PacketId", EmitDefaultValue=false)]
        public Guid? PacketId { get; set; }
        /// <summary>
        /// Gets or Sets CardId
        /// </summary>
        [DataMember(Name="CardId", EmitDefaultValue=false)]
        public Guid? CardId { get; set; }
        /// <summary>
        /// Gets or Sets MatterId
        /// </summary>
        [DataMember(Name="MatterId", EmitDefaultValue=false)]
        public Guid? MatterId { get; set; }
        /// <summary>
        /// Gets or Sets AutoNumber
        /// </summary>
        [DataMember(Name="AutoNumber", EmitDefaultValue=false)]
        public bool? AutoNumber { get; set; }
        /// <summary>
        /// Gets or Sets PacketNumber
        /// </summary>
        [DataMember(Name="PacketNumber", EmitDefaultValue=false)]
        public string PacketNumber { get; set; }
        /// <summary>
        /// Gets or Sets PacketLocation
        /// </summary>
        [DataMember(Name="PacketLocation", EmitDefaultValue=false)]
        public string PacketLocation { get; set; }
        /// <summary>
        /// Gets or Sets Memo
        /// </summary>
        [DataMember(Name="Memo", EmitDefaultValue=false)]
        public string Memo { get; set; }
        /// <summary>
        /// Gets or Sets Deleted
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }
        /// <summary>
        /// Count of leading zeros for the packet number. It is left out of the payload when null.
        /// </summary>
        [DataMember(Name="LeadingZeros", EmitDefaultValue=false)]
        public int? LeadingZeros { get; set; }
    }

}
