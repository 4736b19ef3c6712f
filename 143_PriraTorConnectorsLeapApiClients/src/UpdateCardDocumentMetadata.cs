/*
 * Data contract with metadata for one document: id, name, created and added dates, staff initials,
 * a delete code and a document type. Unlike the trust models, its wire keys are camelCase, so the
 * DocumentId property maps to the key documentId.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class UpdateCardDocumentMetadata
    {
        [DataMember(Name = "documentId", EmitDefaultValue = false)]
        public Guid? DocumentId { get; set; }
        
        [DataMember(Name = "documentName", EmitDefaultValue = false)]
        public string DocumentName { get; set; }
        
        [DataMember(Name = "createdDate", EmitDefaultValue = false)]
        public DateTime? CreatedDate { get; set; }
        
        [DataMember(Name = "addedDate", EmitDefaultValue = false)]
        public DateTime? AddedDate { get; set; }
        
        [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
        public string StaffInitials { get; set; }
        
        /// <summary>
        /// An integer code rather than a bool; 0 is still serialized, since only null is dropped.
        /// </summary>
        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public int? DeleteCode { get; set; }
        
        [DataMember(Name = "documentType", EmitDefaultValue = false)]
        public string DocumentType { get; set; }
    }
}
