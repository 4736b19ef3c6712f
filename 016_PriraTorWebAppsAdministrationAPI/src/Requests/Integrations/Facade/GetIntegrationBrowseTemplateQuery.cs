/*
 * MediatR query naming an integration instance and one of its actions by id; its handler answers
 * with an IntegrationBrowseTemplate. Both values are fixed at construction.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationBrowseTemplateQuery : IRequest<IntegrationBrowseTemplate>
{
    public Guid InstanceId { get; }

    public string ActionId { get; }

    public GetIntegrationBrowseTemplateQuery(Guid instanceId, string actionId)
    {
        InstanceId = instanceId;
        ActionId = actionId;
    }
}
