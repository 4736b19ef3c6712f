/*
 * Request for one connector instance, looked up by its Guid Id.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class GetConnectorInstanceRequest : IRequest<ConnectorInstance>
{
    public required Guid Id { get; init; }
}
