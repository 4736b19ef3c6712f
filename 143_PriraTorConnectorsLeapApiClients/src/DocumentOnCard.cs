using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Represents a document on a Card
    /// </summary>
    [DataContract]
    public  class DocumentOnCard
    {
        /// <summary>
        /// Document ID
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// Document Name
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// Document Type (eg document, email)
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        public string Type { get; set; }

        /// <summary>
        /// Creation date
        /// </summary>
        [DataMember(Name = "created", EmitDefaultValue = false)]
        public DateTime? Created { get; set; }

        /// <summary>
        /// Date added to the Card
        /// </summary>
        [DataMember(Name = "added", EmitDefaultValue = false)]
        public DateTime? Added { get; set; }

        /// <summary>
        /// Deleted flag
        /// </summary>
        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public int? DeleteCode { get; set; }

        /// <summary>
        /// Staff Initials
        /// </summary>
        [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
        public string StaffInitials { get; set; }

    }
}
