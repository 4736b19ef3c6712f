namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The workspaces a cabinet search found (v1 search).</summary>
public class CabinetWorkspaceModel
{
    public List<DocumentVersion>? Workspaces { get; set; }
}
