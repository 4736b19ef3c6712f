using Newtonsoft.Json;

namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The API's Permission (the members the connector reads).</summary>
public class Permission
{
}
