using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.Seedwork.API.Requests
{
    /// <summary>
    /// Base of request handlers that answer refusals with an HTTP status.
    /// </summary>
    public abstract class ApiRequestHandler<TRequest, TResponse> : IRequestHandler<TRequest, TResponse>
        where TRequest : IRequest<TResponse>
    {
        public abstract Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken);

        protected void Forbidden()
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden);
        }
    }
}
