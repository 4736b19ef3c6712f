using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

/// <summary>
/// Replaces the name, description and settings of a payment provider instance.
/// </summary>
public class UpdateInstanceRequest : IRequest
{
    public UpdateInstanceRequest(Guid instanceId, UpdateInstanceModel instance)
    {
        InstanceId = instanceId;
        Instance = instance;
    }

    public Guid InstanceId { get; }
    public UpdateInstanceModel Instance { get; }
}
