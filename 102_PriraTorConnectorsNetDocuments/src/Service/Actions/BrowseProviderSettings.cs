/*
 * Five init-only flags, each false unless set; as a record, instances with matching flags compare
 * equal.
 */
namespace PriraTor.Connectors.NetDocuments.Service.Actions;

internal record BrowseProviderSettings
{
    public bool BrowseRepositories { get; init; }
    public bool BrowseCabinets { get; init; }
    public bool BrowseWorkspaces { get; init; }
    public bool BrowseFolders { get; init; }
    public bool BrowseDocuments { get; init; }
}
