namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>Query parameters of a document information update.</summary>
public class DocumentInfoQueryModel : RequestParameters
{
    public bool? AllowClosed { get; set; }

    public bool? UpdateRecentAttributes { get; set; }
}
