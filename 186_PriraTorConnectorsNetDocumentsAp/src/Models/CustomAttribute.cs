namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>One value of a custom attribute (its key and description).</summary>
public class CustomAttribute
{
    public string? Key { get; set; }

    public string? Description { get; set; }
}
