namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A cabinet or repository an item is located in.</summary>
public class Principal
{
    public string? Guid { get; set; }

    public string? Name { get; set; }
}
