namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A document's version (and the workspaces a cabinet lists).</summary>
public class DocumentVersion
{
    public string? Id { get; set; }

    public string? EnvId { get; set; }

    public string? Name { get; set; }

    public string? Extension { get; set; }

    public int Size { get; set; }

    public string? CreatedBy { get; set; }

    public int LatestVersionNumber { get; set; }
}
