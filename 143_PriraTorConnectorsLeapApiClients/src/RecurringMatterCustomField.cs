/*
 * Holds one custom field of a recurring matter as a data contract: a field id with its stored
 * value, a user value and a display position.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterCustomField
{
    /// <summary>
    /// The id is a Guid here, while RecurringMatterField carries its field id as a string.
    /// </summary>
    [DataMember(Name = "fieldId", EmitDefaultValue = false)]
    public Guid? FieldId { get; set; }

    [DataMember(Name = "value", EmitDefaultValue = false)]
    public string? Value { get; set; }

    [DataMember(Name = "userValue", EmitDefaultValue = false)]
    public string? UserValue { get; set; }

    [DataMember(Name = "displaySequence", EmitDefaultValue = false)]
    public int? DisplaySequence { get; set; }
}
