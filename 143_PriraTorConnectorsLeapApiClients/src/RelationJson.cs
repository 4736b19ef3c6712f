/*
 * Describes a link from a parent table to a child table, with an ordering value and a singleton
 * flag; null members are left out of the output.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class RelationJson
{
    [DataMember(Name = "parentTableId", EmitDefaultValue = false)]
    public string? ParentTableId { get; set; }

    [DataMember(Name = "childTableId", EmitDefaultValue = false)]
    public string? ChildTableId { get; set; }

    [DataMember(Name = "order", EmitDefaultValue = false)]
    public int? Order { get; set; }

    /// <summary>
    /// The type is bool?, so false is still written and only null is skipped.
    /// </summary>
    [DataMember(Name = "singleton", EmitDefaultValue = false)]
    public bool? Singleton { get; set; }
}
