/*
 * Parameterless query answered with a read-only list of connector types.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class GetConnectorTypesQuery : IRequest<IReadOnlyList<ConnectorType>>
{
}
