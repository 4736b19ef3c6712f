/*
 * Describes one pending precedent of a recurring matter, identified by record id, with its
 * precedent id and name, target entity and table position, instance, creator, creation time,
 * delete code and type.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterPendingPrecedent
{
    [DataMember(Name = "recordId", EmitDefaultValue = false)]
    public Guid? RecordId { get; set; }

    [DataMember(Name = "precedentId", EmitDefaultValue = false)]
    public string? PrecedentId { get; set; }

    [DataMember(Name = "precedentName", EmitDefaultValue = false)]
    public string? PrecedentName { get; set; }

    [DataMember(Name = "entity", EmitDefaultValue = false)]
    public string? Entity { get; set; }

    /// <summary>
    /// TableId and TableOrder together give the table and its position, and Instance separates
    /// repeats of the same precedent; none of them is checked for range here.
    /// </summary>
    [DataMember(Name = "tableId", EmitDefaultValue = false)]
    public string? TableId { get; set; }

    [DataMember(Name = "tableOrder", EmitDefaultValue = false)]
    public int? TableOrder { get; set; }

    [DataMember(Name = "instance", EmitDefaultValue = false)]
    public int? Instance { get; set; }

    [DataMember(Name = "userId", EmitDefaultValue = false)]
    public Guid? UserId { get; set; }

    [DataMember(Name = "created", EmitDefaultValue = false)]
    public DateTime? Created { get; set; }

    /// <summary>
    /// DeleteCode is nullable, so 0 is still sent and only an unset code is left out.
    /// </summary>
    [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
    public int? DeleteCode { get; set; }

    [DataMember(Name = "precedentType", EmitDefaultValue = false)]
    public string? PrecedentType { get; set; }
}
