/*
 * Binds a supplier record. SupplierMapper copies its four strings into Supplier.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class SupplierDto
{
    [DataMember(Name = "id", EmitDefaultValue = false)]
    public string? Id { get; set; } = null!;

    /// <summary>
    /// Name binds to the contact_name key, not a name key.
    /// </summary>
    [DataMember(Name =   "contact_name", EmitDefaultValue = false)]
    public string? Name { get; set; } = null!;

    [DataMember(Name = "email", EmitDefaultValue = false)]
    public string? Email { get; set; } = null!;

    [DataMember(Name =   "abn", EmitDefaultValue = false)]
    public string? ABN { get; set; } = null!;
}
