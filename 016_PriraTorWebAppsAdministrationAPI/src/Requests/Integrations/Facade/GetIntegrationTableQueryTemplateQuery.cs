/*
 * Sealed MediatR query for an IntegrationTableQueryTemplate; the instance id and the action id are
 * both required init-only values.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public sealed class GetIntegrationTableQueryTemplateQuery : IRequest<IntegrationTableQueryTemplate>
{
    required public Guid InstanceId { get; init; }
    
    required public string ActionId { get; init; }
}
