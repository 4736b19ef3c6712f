/*
 * Carries the short read form of a recurring matter: its Guid id, name, deleted flag, matter type
 * id and state.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterRead
{
    [DataMember(Name = "recurringMatterId", EmitDefaultValue = false)]
    public Guid? RecurringMatterId { get; set; }

    [DataMember(Name = "name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    /// <summary>
    /// Only null is treated as the default for a bool?, so Deleted set to false is still written,
    /// while an unset value is omitted.
    /// </summary>
    [DataMember(Name = "deleted", EmitDefaultValue = false)]
    public bool? Deleted { get; set; }

    [DataMember(Name = "matterTypeId", EmitDefaultValue = false)]
    public string? MatterTypeId { get; set; }

    [DataMember(Name = "state", EmitDefaultValue = false)]
    public string? State { get; set; }
}
