using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A staff allocation. StaffGUID is a string here, not a Guid, and must match the payload.
    /// </summary>
    [DataContract]
    public class AllocationLDJ
    {

        /// <summary>
        /// Gets or Sets StaffGUID
        /// </summary>
        [DataMember(Name = "staffGUID", EmitDefaultValue = false)]
        public string StaffGUID { get; set; }

        /// <summary>
        /// Gets or Sets Percent
        /// </summary>
        [DataMember(Name = "percent", EmitDefaultValue = false)]
        public double? Percent { get; set; }

    }
}
