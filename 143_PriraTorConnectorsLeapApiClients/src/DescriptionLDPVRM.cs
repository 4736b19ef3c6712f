/*
 * Three strings, first, firstLong and second, mapped to camelCase wire names; any left null is
 * omitted from the output.
 */
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class DescriptionLDPVRM
    {
        [DataMember(Name = "first", EmitDefaultValue = false)]
        public string First { get; set; }

        [DataMember(Name = "firstLong", EmitDefaultValue = false)]
        public string FirstLong { get; set; }

        [DataMember(Name = "second", EmitDefaultValue = false)]
        public string Second { get; set; }
    }
}
