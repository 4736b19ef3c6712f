/*
 * Copies a SupplierDto's id, name, email and ABN into a Supplier model.
 */
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;

internal static class SupplierMapper
{
    public static Supplier Map(Models.SupplierDto item)
    {
        return new Supplier
        {
            ABN = item.ABN,
            Email = item.Email,
            Id = item.Id,
            Name = item.Name
        };
    }
}
