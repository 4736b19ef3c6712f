namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The workspaces and folders a cabinet container search found (v1 search).</summary>
public class WorkspaceSearchModel
{
    public List<WorkspaceModel>? Workspaces { get; set; }
}
