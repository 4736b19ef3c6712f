/*
 * Maps one row of a matter listing as it appears in MatterListJson.Data: descriptions, type,
 * status, staff, archive and delete markers, a card id list and two version counters. Ids and
 * staff references stay strings, unlike the Guid fields on MatterListItem, so no GUID parsing
 * happens when a row is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterListEntryJson 
    {
        [DataMember(Name = "matterId", EmitDefaultValue = false)]
        public string? MatterId { get; set; }

        [DataMember(Name = "fileNumber", EmitDefaultValue = false)]
        public string? FileNumber { get; set; }

        [DataMember(Name = "firstDescription", EmitDefaultValue = false)]
        public string? FirstDescription { get; set; }

        [DataMember(Name = "secondDescription", EmitDefaultValue = false)]
        public string? SecondDescription { get; set; }

        [DataMember(Name = "customDescription", EmitDefaultValue = false)]
        public string? CustomDescription { get; set; }

        [DataMember(Name = "firstDescriptionLong", EmitDefaultValue = false)]
        public string? FirstDescriptionLong { get; set; }

        [DataMember(Name = "matterType", EmitDefaultValue = false)]
        public string? MatterType { get; set; }

        [DataMember(Name = "matterStatus", EmitDefaultValue = false)]
        public string? MatterStatus { get; set; }

        /// <summary>
        /// IsCurrent, IsArchived and Accessible are bool?, so null means the key was absent; false
        /// is a real value and is still serialized, because only null is the default.
        /// </summary>
        [DataMember(Name = "isCurrent", EmitDefaultValue = false)]
        public bool? IsCurrent { get; set; }

        [DataMember(Name = "matterState", EmitDefaultValue = false)]
        public string? MatterState { get; set; }

        [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
        public string? StaffInitials { get; set; }

        [DataMember(Name = "staffResponsible", EmitDefaultValue = false)]
        public string? StaffResponsible { get; set; }

        [DataMember(Name = "staffCredit", EmitDefaultValue = false)]
        public string? StaffCredit { get; set; }

        [DataMember(Name = "staffActing", EmitDefaultValue = false)]
        public string? StaffActing { get; set; }

        [DataMember(Name = "staffAssisting", EmitDefaultValue = false)]
        public string? StaffAssisting { get; set; }

        [DataMember(Name = "isArchived", EmitDefaultValue = false)]
        public bool? IsArchived { get; set; }

        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public int? DeleteCode { get; set; }

        /// <summary>
        /// RowVersion is a 64-bit long while RecVer is a 32-bit int; they are independent fields,
        /// and neither is derived from the other here.
        /// </summary>
        [DataMember(Name = "rowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// CardIdList is null when the key is absent and empty when the payload sends an empty
        /// array, so callers should handle both.
        /// </summary>
        [DataMember(Name = "cardIdList", EmitDefaultValue = false)]
        public List<string>? CardIdList { get; set; }

        [DataMember(Name = "accessible", EmitDefaultValue = false)]
        public bool? Accessible { get; set; }

        [DataMember(Name = "recVer", EmitDefaultValue = false)]
        public int? RecVer { get; set; }

        [DataMember(Name = "instructionDate", EmitDefaultValue = false)]
        public DateTime? InstructionDate { get; set; }
    }
}
