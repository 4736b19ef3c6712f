/*
 * Holds the file number and other references of a matter as two optional strings.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterMatterFile
{
    [DataMember(Name = "number", EmitDefaultValue = false)]
    public string? Number { get; set; }

    [DataMember(Name = "otherRefs", EmitDefaultValue = false)]
    public string? OtherRefs { get; set; }
}
