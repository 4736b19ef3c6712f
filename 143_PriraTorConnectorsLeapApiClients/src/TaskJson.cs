/*
 * Holds a task record under camelCase wire names, unlike the PascalCase names of the neighbouring
 * models; only DataMember-marked properties travel, and null ones are dropped when written.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TaskJson {
        /// <summary>
        /// TaskId, Owner and StaffId are strings here rather than Guids, so no format is enforced
        /// when they are read.
        /// </summary>
        [DataMember(Name="taskId", EmitDefaultValue=false)]
        public string TaskId { get; set; }
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }
        /// <summary>
        /// The date fields are nullable DateTime, so an absent date stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        [DataMember(Name="createdDate", EmitDefaultValue=false)]
        public DateTime? CreatedDate { get; set; }
        [DataMember(Name="lastModifiedDate", EmitDefaultValue=false)]
        public DateTime? LastModifiedDate { get; set; }
        [DataMember(Name="startDate", EmitDefaultValue=false)]
        public DateTime? StartDate { get; set; }
        [DataMember(Name="dueDate", EmitDefaultValue=false)]
        public DateTime? DueDate { get; set; }
        [DataMember(Name="completedDate", EmitDefaultValue=false)]
        public DateTime? CompletedDate { get; set; }
        [DataMember(Name="status", EmitDefaultValue=false)]
        public string Status { get; set; }
        [DataMember(Name="subject", EmitDefaultValue=false)]
        public string Subject { get; set; }
        [DataMember(Name="owner", EmitDefaultValue=false)]
        public string Owner { get; set; }
        [DataMember(Name="staffId", EmitDefaultValue=false)]
        public string StaffId { get; set; }
    }
}
