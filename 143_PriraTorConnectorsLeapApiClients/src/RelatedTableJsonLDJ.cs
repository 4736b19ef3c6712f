/*
 * Carries a single table identifier, read from and written to the double-underscore key
 * "__tableId".
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class RelatedTableJsonLDJ
{
    [DataMember(Name = "__tableId", EmitDefaultValue = false)]
    public string? TableId { get; set; }
}
