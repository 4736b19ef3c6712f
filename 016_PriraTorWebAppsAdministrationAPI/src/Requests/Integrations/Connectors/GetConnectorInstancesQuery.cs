/*
 * Parameterless query whose handler returns a read-only list of ConnectorInstanceInfo entries.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class GetConnectorInstancesQuery : IRequest<IReadOnlyList<ConnectorInstanceInfo>>
{
}
