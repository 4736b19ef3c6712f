/*
 * MediatR query carrying just an integration instance id; its handler returns a read-only
 * ActionInfo list.
 */
using PriraTor.IntegrationServices.Client;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationSearchActionsQuery : IRequest<IReadOnlyList<ActionInfo>>
{
    public Guid InstanceId { get; }

    public GetIntegrationSearchActionsQuery(Guid instanceId)
    {
        InstanceId = instanceId;
    }
}
