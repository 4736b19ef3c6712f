using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Wraps a firm's details together with its full staff and branch objects. Any list left null
    /// is left out when serialised.
    /// </summary>
    [DataContract]
    public class FirmJson
    {
        /// <summary>
        /// Gets or Sets FirmDetails
        /// </summary>
        [DataMember(Name="firmDetails", EmitDefaultValue=false)]
        public FirmDetailsJson FirmDetails { get; set; }

        /// <summary>
        /// Gets or Sets Staff
        /// </summary>
        [DataMember(Name="staff", EmitDefaultValue=false)]
        public List<StaffJson> Staff { get; set; }

        /// <summary>
        /// Gets or Sets Branches
        /// </summary>
        [DataMember(Name="branches", EmitDefaultValue=false)]
        public List<FirmBranch> Branches { get; set; }
    }
}
