namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A page of a custom attribute's values (v1 attributes).</summary>
public class CustomAttributesResponse
{
    public List<CustomAttribute>? Items { get; set; }
}
