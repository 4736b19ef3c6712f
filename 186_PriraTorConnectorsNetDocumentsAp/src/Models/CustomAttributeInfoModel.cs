namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A custom attribute's value on a document's profile.</summary>
public class CustomAttributeInfoModel
{
    public string? Id { get; set; }

    public string? Value { get; set; }
}
