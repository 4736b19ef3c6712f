using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments
{
    /// <summary>
    /// Request with no payload; the instance it acts on is not carried here.
    /// </summary>
    public class EnableInstanceRequest : IRequest
    {
    }
}
