namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

/// <summary>
/// Represents a usage of a specific connector.
/// </summary>
public class ConnectorUsageModel
{
    /// <summary>
    /// Describes one place where a connector is used: the page type, the page name and the field.
    /// </summary>
    public string PageType { get; set; }
    public string PageName { get; set; }
    public string FieldName { get; set; }
}
