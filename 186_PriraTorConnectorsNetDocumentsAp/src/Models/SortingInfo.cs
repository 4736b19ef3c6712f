using Newtonsoft.Json;

namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The API's SortingInfo (the members the connector reads).</summary>
public class SortingInfo
{
}
