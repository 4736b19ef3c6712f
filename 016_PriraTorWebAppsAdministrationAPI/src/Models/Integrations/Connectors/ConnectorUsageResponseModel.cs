namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

/// <summary>
/// Server response containing a list of usages for a connector.
/// </summary>
public class ConnectorUsageResponseModel
{
    /// <summary>
    /// Starts as an empty list, so a response without usages never holds null.
    /// </summary>
    public List<ConnectorUsageModel> Usages { get; set; } = new List<ConnectorUsageModel>() { };
}
