/*
 * Groups the two description strings of a recurring matter with a nested long form.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterDescription
{
    [DataMember(Name = "first", EmitDefaultValue = false)]
    public string? First { get; set; }

    [DataMember(Name = "second", EmitDefaultValue = false)]
    public string? Second { get; set; }

    /// <summary>
    /// Nested object; when null, the whole "firstLong" key is dropped from the output.
    /// </summary>
    [DataMember(Name = "firstLong", EmitDefaultValue = false)]
    public RecurringMatterFirstLong? FirstLong { get; set; }
}
