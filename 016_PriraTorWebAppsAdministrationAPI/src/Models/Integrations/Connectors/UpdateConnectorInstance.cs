/*
 * Payload giving a connector instance's name, description, connector id and setting values. All
 * four members are required.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

public class UpdateConnectorInstance
{
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string ConnectorId { get; init; }
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
}
