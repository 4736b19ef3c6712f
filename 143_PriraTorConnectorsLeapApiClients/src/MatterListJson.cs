/*
 * Wraps a set of matter listing rows with a 64-bit lastRowVer and an int total; an absent data key
 * leaves Data null rather than an empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterListJson 
    {
        [DataMember(Name = "data", EmitDefaultValue = false)]
        public List<MatterListEntryJson>? Data { get; set; }

        [DataMember(Name = "lastRowVer", EmitDefaultValue = false)]
        public long? LastRowVer { get; set; }

        [DataMember(Name = "total", EmitDefaultValue = false)]
        public int? Total { get; set; }
    }
}
