/*
 * MediatR query keyed only by an integration instance id; its handler returns a read-only
 * ActionInfo list.
 */
using PriraTor.IntegrationServices.Client;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationBrowseActionsQuery : IRequest<IReadOnlyList<ActionInfo>>
{
    public Guid InstanceId { get; }

    public GetIntegrationBrowseActionsQuery(Guid instanceid)
    {
        InstanceId = instanceid;
    }
}
