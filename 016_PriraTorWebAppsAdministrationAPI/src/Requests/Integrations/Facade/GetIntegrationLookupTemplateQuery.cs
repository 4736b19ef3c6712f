/*
 * MediatR query naming an integration instance and one of its actions by id; its handler answers
 * with an IntegrationLookupTemplate. Both values are fixed at construction.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationLookupTemplateQuery : IRequest<IntegrationLookupTemplate>
{
    public Guid InstanceId { get; }

    public string ActionId { get; }

    public GetIntegrationLookupTemplateQuery(Guid instanceId, string actionId)
    {
        InstanceId = instanceId;
        ActionId = actionId;
    }
}
