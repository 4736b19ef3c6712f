/*
 * Immutable id and value pair for one connector connection setting.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

public class ConnectorSetting
{
    public required string Id { get; init; }
    public required string Value { get; init; }
}
