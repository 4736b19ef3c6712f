/*
 * Sealed MediatR query for an instance's ActionInfo list; an initializer must set InstanceId.
 */
using PriraTor.IntegrationServices.Client;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public sealed class GetIntegrationTableQueryActionsQuery : IRequest<IReadOnlyList<ActionInfo>>
{
    required public Guid InstanceId { get; init; }
}
