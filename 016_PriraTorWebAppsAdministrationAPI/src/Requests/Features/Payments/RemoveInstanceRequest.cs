using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

/// <summary>
/// Removes the payment provider instance with the given id.
/// </summary>
public class RemoveInstanceRequest : IRequest
{
    public RemoveInstanceRequest(Guid instanceId)
    {
        InstanceId = instanceId;
    }

    public Guid InstanceId { get; }
}
