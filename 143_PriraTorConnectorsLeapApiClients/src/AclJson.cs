using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Access list. The member names are camelCase on the wire, unlike the PascalCase accounting
    /// models.
    /// </summary>
    [DataContract]
    public class AclJson
    {

        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name = "enabled", EmitDefaultValue = false)]
        public bool? Enabled { get; set; }

        /// <summary>
        /// Gets or Sets StaffList
        /// </summary>
        [DataMember(Name = "staffList", EmitDefaultValue = false)]
        public List<StaffRoleJson> StaffList { get; set; }

    }
}
