namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>Which containers a cabinet container search finds.</summary>
public enum ContainerSearchOption
{
    Workspaces,
    Folders,
    Both,
}
