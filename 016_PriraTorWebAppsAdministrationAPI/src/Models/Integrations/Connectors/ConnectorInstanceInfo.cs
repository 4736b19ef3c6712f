/*
 * Summary of a connector instance. Only ConnectorUsages is optional: it defaults to 0 and can be
 * set after creation.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

public class ConnectorInstanceInfo
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string ConnectorId { get; init; }
    public int ConnectorUsages { get; set; } = 0;
}
