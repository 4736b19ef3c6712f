/*
 * Supplier record bound to lowercase JSON keys; contact_name, not a separate name key, fills Name,
 * and SupplierMapper copies all four values.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

[DataContract]
internal sealed class SupplierDto
{
	[DataMember(Name = "id", EmitDefaultValue = false)]
	public string? Id { get; set; }

	[DataMember(Name = "contact_name", EmitDefaultValue = false)]
	public string? Name { get; set; }

	[DataMember(Name = "email", EmitDefaultValue = false)]
	public string? Email { get; set; }

	[DataMember(Name = "abn", EmitDefaultValue = false)]
	public string? ABN { get; set; }
}
