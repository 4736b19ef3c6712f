/*
 * MediatR request that wraps a CreateInstanceModel, held in Provider, and whose handler answers
 * with an InstanceSummaryModel.
 */
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

public class CreateInstanceRequest : IRequest<InstanceSummaryModel>
{
    public CreateInstanceModel Provider { get; }
    
    
    public CreateInstanceRequest(CreateInstanceModel provider)
    {
        Provider = provider;
    }
}
