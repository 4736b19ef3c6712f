namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>Where an item is located.</summary>
public class LocationsModel
{
    public List<Principal>? Cabinets { get; set; }

    public List<Principal>? Repositories { get; set; }
}
