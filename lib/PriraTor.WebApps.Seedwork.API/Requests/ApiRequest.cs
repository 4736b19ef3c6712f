using MediatR;

namespace PriraTor.WebApps.Seedwork.API.Requests
{
    /// <summary>
    /// Base of the API's requests that <see cref="ApiRequestHandler{TRequest, TResponse}"/> answers.
    /// </summary>
    public abstract class ApiRequest<TResponse> : IRequest<TResponse>
    {
    }
}
