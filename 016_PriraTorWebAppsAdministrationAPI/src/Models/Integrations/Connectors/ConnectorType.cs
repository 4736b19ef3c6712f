/*
 * Connector type identifier and its display name.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

public class ConnectorType
{
    public required string Id { get; init; }
    public required string DisplayName { get; init; }
}
