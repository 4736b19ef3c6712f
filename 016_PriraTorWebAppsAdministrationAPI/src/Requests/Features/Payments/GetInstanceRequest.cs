/*
 * MediatR request that names one payment provider instance by its Guid and whose handler answers
 * with an InstanceConfigurationModel.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

public class GetInstanceRequest : IRequest<InstanceConfigurationModel>
{
    public Guid InstanceId { get; }
    
    
    public GetInstanceRequest(Guid instanceId)
    {
        InstanceId = instanceId;
    }
}
