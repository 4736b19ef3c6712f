/*
 * Request to update an existing connector instance, identified by Id, with a new name,
 * description, connector id and connection settings; the handler returns the resulting
 * ConnectorInstance.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class UpdateConnectorInstanceRequest : IRequest<ConnectorInstance>
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string ConnectorId{ get; init; }
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
}
