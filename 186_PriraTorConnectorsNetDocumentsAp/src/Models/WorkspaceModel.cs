namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A workspace (or folder) found by a cabinet search.</summary>
public class WorkspaceModel
{
    public string? Id { get; set; }

    public string? EnvId { get; set; }

    public StandardAttributes? Attributes { get; set; }

    public List<CustomAttributeInfoModel>? CustomAttributes { get; set; }
}
