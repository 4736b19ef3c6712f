using Newtonsoft.Json;

namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The API's MembershipModel (the members the connector reads).</summary>
public class MembershipModel
{
    /// <summary>The repositories the user belongs to.</summary>
    public List<RepositoryInformation>? Repositories { get; set; }

    /// <summary>The cabinets the user can reach, by the id of their repository.</summary>
    public Dictionary<string, List<CabinetInformation>>? Cabinets { get; set; }
}
