using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// This includes every piece of data that must be supplied to create a new card document.
    /// </summary>
    [DataContract]
    public class CreateCardDocument {
        /// <summary>
        /// Name shown for the document. It is left out of the payload when null.
        /// </summary>
        [DataMember(Name="documentName", EmitDefaultValue=false)]
        public string DocumentName { get; set; }
        /// <summary>
        /// Both dates are DateTime with no offset, so the kind of time they carry is taken as
        /// given.
        /// </summary>
        [DataMember(Name="createdDate", EmitDefaultValue=false)]
        public DateTime? CreatedDate { get; set; }
        [DataMember(Name="addedDate", EmitDefaultValue=false)]
        public DateTime? AddedDate { get; set; }
        /// <summary>
        /// Initials of a staff member, passed as a plain string with no check here.
        /// </summary>
        [DataMember(Name="staffInitials", EmitDefaultValue=false)]
        public string StaffInitials { get; set; }
        /// <summary>
        /// Nullable, so when it is unset the member is not sent at all.
        /// </summary>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }
        /// <summary>
        /// The three-character type of document. This will confine it to just this category in searches.
        /// </summary>
        /// <value>The three-character type of document. This will confine it to just this category in searches.</value>
        [DataMember(Name="documentType", EmitDefaultValue=false)]
        public string DocumentType { get; set; }
    }

}
