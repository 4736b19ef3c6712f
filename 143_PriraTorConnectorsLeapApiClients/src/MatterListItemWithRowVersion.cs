/*
 * Has the same fields and wire keys as MatterListItem, plus a 64-bit rowVersion, and the class
 * implements IMatter. Every member is a nullable public property, so any member IMatter declares
 * is satisfied implicitly by a property of matching name and type. Renaming or retyping one can
 * therefore stop the class from compiling.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterListItemWithRowVersion : IMatter
    {
        /// <summary>
        /// RowVersion is a long, so versions beyond 32-bit range are read without overflow. It is
        /// nullable, so a row without the key gives null rather than 0, and any comparison must
        /// handle that.
        /// </summary>
        [DataMember(Name = "rowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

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
        /// The property is MatterType but the wire key is matterTypeName, the same key
        /// MatterListItem reads into MatterTypeName; JSON is bound by the Name string, so the two
        /// classes put the same payload key into differently named properties.
        /// </summary>
        [DataMember(Name = "matterTypeName", EmitDefaultValue = false)]
        public string? MatterType { get; set; }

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
