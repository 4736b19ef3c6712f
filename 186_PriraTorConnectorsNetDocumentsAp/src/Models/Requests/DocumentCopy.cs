using Newtonsoft.Json;

namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>The API's DocumentCopy parameters (sent by name; unset ones are left out).</summary>
public class DocumentCopy : RequestParameters
{
}
