/*
 * MediatR query naming an integration instance and one of its actions by id; its handler answers
 * with an IntegrationSearchTemplate. Both values are fixed at construction.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationSearchTemplateQuery : IRequest<IntegrationSearchTemplate>
{
    public Guid InstanceId { get; }

    public string ActionId { get; }

    public GetIntegrationSearchTemplateQuery(Guid instanceId, string actionId)
    {
        InstanceId = instanceId;
        ActionId = actionId;
    }
}
