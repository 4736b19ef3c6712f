using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Staff list for one firm. Unlike FirmDetailsJson, this uses camelCase isTestFirm with no
    /// leading underscores, so the two models are not interchangeable on the wire. StaffList holds
    /// Staff objects, not id strings.
    /// </summary>
    [DataContract]
    public class FirmStaffJson
    {
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets FirmId
        /// </summary>
        [DataMember(Name="firmId", EmitDefaultValue=false)]
        public string FirmId { get; set; }

        /// <summary>
        /// Gets or Sets IsTestFirm
        /// </summary>
        [DataMember(Name="isTestFirm", EmitDefaultValue=false)]
        public bool? IsTestFirm { get; set; }

        /// <summary>
        /// Gets or Sets StaffList
        /// </summary>
        [DataMember(Name="staffList", EmitDefaultValue=false)]
        public List<Staff> StaffList { get; set; }
    }
}
