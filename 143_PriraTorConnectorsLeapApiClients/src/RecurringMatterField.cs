/*
 * Pairs a string field id with a string value for use in the fields list of a definable table.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterField
{
    [DataMember(Name = "fieldId", EmitDefaultValue = false)]
    public string? FieldId { get; set; }

    [DataMember(Name = "value", EmitDefaultValue = false)]
    public string? Value { get; set; }
}
