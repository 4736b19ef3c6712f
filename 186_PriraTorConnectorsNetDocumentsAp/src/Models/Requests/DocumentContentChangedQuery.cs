using Newtonsoft.Json;

namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>The API's DocumentContentChangedQuery parameters (sent by name; unset ones are left out).</summary>
public class DocumentContentChangedQuery : RequestParameters
{
    /// <summary>The file's extension (without its dot).</summary>
    public string? Extension { get; set; }
}
