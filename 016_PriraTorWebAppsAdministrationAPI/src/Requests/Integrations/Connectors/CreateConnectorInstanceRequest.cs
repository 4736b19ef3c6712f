/*
 * MediatR request carrying the name, description, connector id and connection settings for a new
 * connector instance; every property is required and init-only, so all must be set in the
 * initializer.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class CreateConnectorInstanceRequest : IRequest<ConnectorInstance>
{
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string ConnectorId{ get; init; }
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
}
