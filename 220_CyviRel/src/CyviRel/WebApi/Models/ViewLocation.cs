/*
 * Data contract pairing an overlap flag with the overlapped folder's typed value.
 */
using System.Runtime.Serialization;

namespace CyviRel.WebApi.Models;

[DataContract()]
public class ViewLocation
{
    [DataMember()]
    public TypedValue OverlappedFolder { get; set; }

    [DataMember()]
    public bool Overlapping { get; set; }
}
