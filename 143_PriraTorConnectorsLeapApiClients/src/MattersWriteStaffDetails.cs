using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A staff assignment. Access is nullable, so leaving it null omits the member, whereas setting
    /// false sends it explicitly.
    /// </summary>
    [DataContract]
    public class MattersWriteStaffDetails {
        /// <summary>
        /// System item identifier for the staff member.
        /// </summary>
        /// <value>System item identifier for the staff member.</value>
        [DataMember(Name="staffId", EmitDefaultValue=false)]
        public Guid? StaffId { get; set; }

        /// <summary>
        /// If true, indicates that the staff member has view only access.
        /// </summary>
        /// <value>If true, indicates that the staff member has view only access.</value>
        [DataMember(Name="access", EmitDefaultValue=false)]
        public bool? Access { get; set; }
    }
}
