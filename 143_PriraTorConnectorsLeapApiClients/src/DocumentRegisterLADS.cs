using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a Document Register entry
    /// </summary>
    [DataContract]
    public class DocumentRegisterLADS
    {
        /// <summary>
        /// Packet number
        /// </summary>
        [DataMember(Name = "PacketNumber", EmitDefaultValue = false)]
        public string PacketNumber { get; set; }

        /// <summary>
        /// Document Type name
        /// </summary>
        [DataMember(Name = "DocumentTypeName", EmitDefaultValue = false)]
        public string DocumentTypeName { get; set; }

        /// <summary>
        /// Document Type ID
        /// </summary>
        [DataMember(Name = "DocumentTypeId", EmitDefaultValue = false)]
        public Guid? DocumentTypeId { get; set; }

        /// <summary>
        /// Date stored
        /// </summary>
        [DataMember(Name = "StoredDate", EmitDefaultValue = false)]
        public DateTime? StoredDate { get; set; }

        /// <summary>
        /// Removed ID
        /// </summary>
        [DataMember(Name = "RemovedID", EmitDefaultValue = false)]
        public int? RemovedID { get; set; }

        /// <summary>
        /// Removed date
        /// </summary>
        [DataMember(Name = "RemovedDate", EmitDefaultValue = false)]
        public DateTime? RemovedDate { get; set; }

        /// <summary>
        /// Removed Staff ID
        /// </summary>
        [DataMember(Name = "RemovedStaffGUID", EmitDefaultValue = false)]
        public Guid? RemovedStaffGUID { get; set; }

        /// <summary>
        /// Document register ID
        /// </summary>
        [DataMember(Name = "DocumentRegisterGUID", EmitDefaultValue = false)]
        public Guid? DocumentRegisterGUID { get; set; }

        /// <summary>
        /// Document description
        /// </summary>
        [DataMember(Name = "DocumentDescription", EmitDefaultValue = false)]
        public string DocumentDescription { get; set; }

        /// <summary>
        /// Flags whether the document has been deleted
        /// </summary>
        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Matter ID
        /// </summary>
        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        /// <summary>
        /// Card ID
        /// </summary>
        [DataMember(Name = "CardGUID", EmitDefaultValue = false)]
        public Guid? CardGUID { get; set; }

        /// <summary>
        /// Document number
        /// </summary>
        [DataMember(Name = "DocumentNumber", EmitDefaultValue = false)]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Row Version ID
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public Int64? RowVersion { get; set; }

        /// <summary>
        /// Card short name
        /// </summary>
        [DataMember(Name = "CardShortName", EmitDefaultValue = false)]
        public string CardShortName { get; set; }

        /// <summary>
        /// Matter file number
        /// </summary>
        [DataMember(Name = "MatterFileNo", EmitDefaultValue = false)]
        public string MatterFileNo { get; set; }

        /// <summary>
        /// Staff initials for the person who removed the document
        /// </summary>
        [DataMember(Name = "RemovedStaffInitials", EmitDefaultValue = false)]
        public string RemovedStaffInitials { get; set; }

        /// <summary>
        /// Removed status
        /// </summary>
        [DataMember(Name = "RemovedStatus", EmitDefaultValue = false)]
        public string RemovedStatus { get; set; }
    }
}
