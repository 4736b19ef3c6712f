/*
 * Mutable holder for one optional root cabinet string, which stays null until assigned.
 */
namespace PriraTor.Connectors.NetDocuments.Service.Actions;

internal class CabinetCustomAttributesSearchSettings
{
    public string? RootCabinet { get; set; }
}
