/*
 * Copies a supplier DTO's id, name, email and ABN into a Supplier, passing null values through
 * unchanged.
 */
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;

internal static class SupplierMapper
{
	public static Supplier Map(SupplierDto item)
	{
		return new Supplier()
		{
			ABN = item.ABN,
			Email = item.Email,
			Id = item.Id,
			Name = item.Name,
		};
	}
}
