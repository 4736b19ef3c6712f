using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments
{
    /// <summary>
    /// The payment provider instance to act on.
    /// </summary>
    public class DisableInstanceRequest : IRequest
    {
        public DisableInstanceRequest(System.Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public System.Guid InstanceId { get; }
    }
}
