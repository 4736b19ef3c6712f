namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A cabinet the user can reach.</summary>
public class CabinetInformation
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? Description { get; set; }
}
