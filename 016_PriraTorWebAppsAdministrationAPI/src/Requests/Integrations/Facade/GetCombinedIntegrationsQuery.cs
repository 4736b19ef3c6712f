/*
 * MediatR query that returns integration instances; the required SupportsActionTypes list is its
 * only input.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetCombinedIntegrationsQuery : IRequest<IReadOnlyList<IntegrationInstance>>
{
    required public IReadOnlyList<IntegrationActionTypes> SupportsActionTypes { get; init; }
}
