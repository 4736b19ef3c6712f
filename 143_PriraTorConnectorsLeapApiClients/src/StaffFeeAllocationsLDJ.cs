/*
 * Wraps a list of AllocationLDJ entries under the key "allocations".
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class StaffFeeAllocationsLDJ
{
    [DataMember(Name = "allocations", EmitDefaultValue = false)]
    public List<AllocationLDJ>? Allocations { get; set; }
}
