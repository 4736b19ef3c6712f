/*
 * Parameterless MediatR query answered with an array of resource models.
 */
using PriraTor.WebApps.Administration.API.Models.Resources;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Resources;

public class GetGlobalResourcesRequest : IRequest<ResourceModel[]>
{
    public GetGlobalResourcesRequest()
    {
    }
}
