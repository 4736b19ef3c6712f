namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A repository the user belongs to, with its cabinets.</summary>
public class RepositoryInformation
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public List<CabinetInformation>? Cabinets { get; set; }
}
