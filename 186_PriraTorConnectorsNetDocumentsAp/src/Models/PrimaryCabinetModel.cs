namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The user's primary cabinet.</summary>
public class PrimaryCabinetModel
{
    public string? CabinetGuid { get; set; }
}
