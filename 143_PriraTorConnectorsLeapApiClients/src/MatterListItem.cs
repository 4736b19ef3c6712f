/*
 * Maps one matter in a typed listing. It is the same kind of row as MatterListEntryJson, but its
 * matter and staff ids are Guid and it has a type id beside the type name. It adds deleted,
 * version, billing mode and archive date fields, and it has no card list or row version. Keys are
 * camelCase, and nulls are left out when writing.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterListItem 
    {
        /// <summary>
        /// Each matter and staff id must parse as a GUID, or the whole item fails to deserialize;
        /// an absent key just leaves null.
        /// </summary>
        [DataMember(Name = "matterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        [DataMember(Name = "fileNumber", EmitDefaultValue = false)]
        public string? FileNumber { get; set; }

        [DataMember(Name = "firstDescription", EmitDefaultValue = false)]
        public string? FirstDescription { get; set; }

        [DataMember(Name = "secondDescription", EmitDefaultValue = false)]
        public string? SecondDescription { get; set; }

        [DataMember(Name = "customDescription", EmitDefaultValue = false)]
        public string? CustomDescription { get; set; }

        /// <summary>
        /// The type name key here is matterTypeName, whereas MatterListItemWithRowVersion binds the
        /// same key to a property called MatterType.
        /// </summary>
        [DataMember(Name = "matterTypeName", EmitDefaultValue = false)]
        public string? MatterTypeName { get; set; }

        [DataMember(Name = "matterTypeId", EmitDefaultValue = false)]
        public string? MatterTypeId { get; set; }

        [DataMember(Name = "matterStatus", EmitDefaultValue = false)]
        public string? MatterStatus { get; set; }

        [DataMember(Name = "isCurrent", EmitDefaultValue = false)]
        public bool? IsCurrent { get; set; }

        [DataMember(Name = "state", EmitDefaultValue = false)]
        public string? State { get; set; }

        [DataMember(Name = "responsibleStaffId", EmitDefaultValue = false)]
        public Guid? ResponsibleStaffId { get; set; }

        [DataMember(Name = "creditStaffId", EmitDefaultValue = false)]
        public Guid? CreditStaffId { get; set; }

        [DataMember(Name = "actingStaffId", EmitDefaultValue = false)]
        public Guid? ActingStaffId { get; set; }

        [DataMember(Name = "assistingStaffId", EmitDefaultValue = false)]
        public Guid? AssistingStaffId { get; set; }

        [DataMember(Name = "isArchived", EmitDefaultValue = false)]
        public bool? IsArchived { get; set; }

        [DataMember(Name = "deleted", EmitDefaultValue = false)]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Version is a 32-bit int; this class carries no row version, which is the field
        /// MatterListItemWithRowVersion adds.
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        public int? Version { get; set; }

        [DataMember(Name = "instructionDate", EmitDefaultValue = false)]
        public DateTime? InstructionDate { get; set; }

        [DataMember(Name = "billingMode", EmitDefaultValue = false)]
        public int? BillingMode { get; set; }

        [DataMember(Name = "archiveDate", EmitDefaultValue = false)]
        public DateTime? ArchiveDate { get; set; }
    }
}
