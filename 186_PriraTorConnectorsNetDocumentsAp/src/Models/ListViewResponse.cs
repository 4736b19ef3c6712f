namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>One page of a list view (v2 container and cabinet listings).</summary>
public class ListViewResponse
{
    public long? TotalFound { get; set; }

    public List<DocumentModel>? Results { get; set; }

    /// <summary>Hands the next page on; sent back as it came.</summary>
    public object? SkipToken { get; set; }
}
