/*
 * Describes one definable table attached to a recurring matter, with its position, description,
 * record id and a list of field id and value pairs. Every member is nullable and marked to be
 * skipped when null.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[DataContract]
public class RecurringMatterDefinableTable
{
    [DataMember(Name = "definableTableId", EmitDefaultValue = false)]
    public string? DefinableTableId { get; set; }

    /// <summary>
    /// Order and DisplaySequence are separate integers, and nothing here ties one to the other.
    /// </summary>
    [DataMember(Name = "order", EmitDefaultValue = false)]
    public int? Order { get; set; }

    /// <summary>
    /// Only null counts as the default for a bool?, so an explicit false is still written out.
    /// </summary>
    [DataMember(Name = "default", EmitDefaultValue = false)]
    public bool? Default { get; set; }

    [DataMember(Name = "displaySequence", EmitDefaultValue = false)]
    public int? DisplaySequence { get; set; }

    [DataMember(Name = "description", EmitDefaultValue = false)]
    public string? Description { get; set; }

    /// <summary>
    /// A null list is left out entirely, but an empty list is not null and is sent as an empty
    /// array.
    /// </summary>
    [DataMember(Name = "fields", EmitDefaultValue = false)]
    public List<RecurringMatterField>? Fields { get; set; }

    [DataMember(Name = "recordId", EmitDefaultValue = false)]
    public Guid? RecordId { get; set; }
}
