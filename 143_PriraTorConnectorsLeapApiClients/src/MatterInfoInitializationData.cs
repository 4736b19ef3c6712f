/*
 * Holds header values for a matter: the file number and client description as ready-made strings,
 * plus two integer billing codes.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterInfoInitializationData 
    {
        [DataMember(Name = "FileNumberString", EmitDefaultValue = false)]
        public string? FileNumberString { get; set; }

        [DataMember(Name = "ClientAndDescription", EmitDefaultValue = false)]
        public string? ClientAndDescription { get; set; }

        /// <summary>
        /// The billing mode and stage arrive as raw integers; no enum or mapping is applied here,
        /// so callers interpret the codes.
        /// </summary>
        [DataMember(Name = "LABillingMode", EmitDefaultValue = false)]
        public int? LABillingMode { get; set; }

        [DataMember(Name = "LABillingStage", EmitDefaultValue = false)]
        public int? LABillingStage { get; set; }
    }
}
