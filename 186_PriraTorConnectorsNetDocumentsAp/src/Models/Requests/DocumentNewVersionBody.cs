namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>A new version's name and description.</summary>
public class DocumentNewVersionBody : RequestParameters
{
    public string? VersionName { get; set; }

    public string? VersionDescription { get; set; }
}
