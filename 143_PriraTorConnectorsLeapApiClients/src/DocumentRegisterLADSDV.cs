using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a Document Register Entry
    /// </summary>
    [DataContract]
    public class DocumentRegisterLADSDV
    {
        /// <summary>
        /// Document register ID
        /// </summary>
        [DataMember(Name = "DocumentRegisterId", EmitDefaultValue = false)]
        public Guid? DocumentRegisterId { get; set; }

        /// <summary>
        /// Document packet ID
        /// </summary>
        [DataMember(Name = "DocumentPacketId", EmitDefaultValue = false)]
        public Guid? DocumentPacketId { get; set; }

        /// <summary>
        /// Document packet number
        /// </summary>
        [DataMember(Name = "PacketNumber", EmitDefaultValue = false)]
        public string PacketNumber { get; set; }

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
        /// Packet location
        /// </summary>
        [DataMember(Name = "PacketLocation", EmitDefaultValue = false)]
        public string PacketLocation { get; set; }

        /// <summary>
        /// Document type ID
        /// </summary>
        [DataMember(Name = "DocumentTypeId", EmitDefaultValue = false)]
        public Guid? DocumentTypeId { get; set; }

        /// <summary>
        /// Document type
        /// </summary>
        [DataMember(Name = "DocumentTypeName", EmitDefaultValue = false)]
        public string DocumentTypeName { get; set; }

        /// <summary>
        /// Document number
        /// </summary>
        [DataMember(Name = "DocumentNumber", EmitDefaultValue = false)]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Auto document number
        /// </summary>
        [DataMember(Name = "DocumentNumberAuto", EmitDefaultValue = false)]
        public int? DocumentNumberAuto { get; set; }

        /// <summary>
        /// Document Date
        /// </summary>
        [DataMember(Name = "DocumentDate", EmitDefaultValue = false)]
        public string DocumentDate { get; set; }

        /// <summary>
        /// Document description
        /// </summary>
        [DataMember(Name = "DocumentDescription", EmitDefaultValue = false)]
        public string DocumentDescription { get; set; }

        /// <summary>
        /// Date document stored
        /// </summary>
        [DataMember(Name = "DocumentStoreDate", EmitDefaultValue = false)]
        public string DocumentStoreDate { get; set; }

        /// <summary>
        /// Removed ID
        /// </summary>
        [DataMember(Name = "RemovedId", EmitDefaultValue = false)]
        public int? RemovedId { get; set; }

        /// <summary>
        /// ID of the Staff member who removed the packet
        /// </summary>
        [DataMember(Name = "RemovedByStaffId", EmitDefaultValue = false)]
        public Guid? RemovedByStaffId { get; set; }

        /// <summary>
        /// Removed reason
        /// </summary>
        [DataMember(Name = "RemovedReason", EmitDefaultValue = false)]
        public string RemovedReason { get; set; }

        /// <summary>
        /// REmoved date
        /// </summary>
        [DataMember(Name = "RemovedDate", EmitDefaultValue = false)]
        public string RemovedDate { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        [DataMember(Name = "Comments", EmitDefaultValue = false)]
        public string Comments { get; set; }

        /// <summary>
        /// File Document ID
        /// </summary>
        [DataMember(Name = "FileDocumentId", EmitDefaultValue = false)]
        public Guid? FileDocumentId { get; set; }

        /// <summary>
        /// Filename including extension
        /// </summary>
        [DataMember(Name = "FileDocumentName", EmitDefaultValue = false)]
        public string FileDocumentName { get; set; }

        /// <summary>
        /// Flags whether it has been deleted
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public int? Deleted { get; set; }

        /// <summary>
        /// Row version ID
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public Int64? RowVersion { get; set; }

        /// <summary>
        /// File Extension
        /// </summary>
        [DataMember(Name = "FileExtension", EmitDefaultValue = false)]
        public string FileExtension { get; set; }

        /// <summary>
        /// Storage type code from the service, kept as an int. Because the property is nullable,
        /// null is omitted on output, but 0 is still written since it differs from null. Note that
        /// Deleted in this class is also int? while the other register models use bool?, and the
        /// dates here (DocumentDate, DocumentStoreDate, RemovedDate) are strings rather than
        /// DateTime?. Mapping between this class and DocumentRegisterLADS therefore needs explicit
        /// conversion of those fields.
        /// </summary>
        [DataMember(Name = "FileStoredType", EmitDefaultValue = false)]
        public int? FileStoredType { get; set; }

        /// <summary>
        /// Memo of the document
        /// </summary>
        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        /// <summary>
        /// Separate from MatterId above, and both can be present in one payload. Keep both when
        /// copying or mapping records, because nothing here shows them to be equal.
        /// </summary>
        [DataMember(Name = "DocRegMatterId", EmitDefaultValue = false)]
        public Guid? DocRegMatterId { get; set; }
    }
}
