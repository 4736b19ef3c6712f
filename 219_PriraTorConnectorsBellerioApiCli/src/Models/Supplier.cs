/*
 * Supplier record mapped by DataContract names, so serializers that honour these attributes use
 * the wire names shown.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.Models;

[DataContract]
public sealed class Supplier
{
    [DataMember(Name = "id", EmitDefaultValue = false)]
    public string? Id { get; set; }

    /// <summary>
    /// The wire name contact_name maps onto Name.
    /// </summary>
    [DataMember(Name = "contact_name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(Name = "email", EmitDefaultValue = false)]
    public string? Email { get; set; }

    [DataMember(Name = "abn", EmitDefaultValue = false)]
    public string? ABN { get; set; }
}
