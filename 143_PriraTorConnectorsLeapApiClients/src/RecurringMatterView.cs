/*
 * Wraps a recurring matter body with its name and deleted flag.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterView
{
    [DataMember(Name = "name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    /// <summary>
    /// Deleted set to false is still written; only null is left out.
    /// </summary>
    [DataMember(Name = "deleted", EmitDefaultValue = false)]
    public bool? Deleted { get; set; }

    [DataMember(Name = "recurringMatter", EmitDefaultValue = false)]
    public RecurringMatterRecurringMatter? RecurringMatter { get; set; }
}
