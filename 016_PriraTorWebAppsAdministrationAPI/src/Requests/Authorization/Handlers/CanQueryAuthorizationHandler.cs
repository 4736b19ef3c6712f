/*
 * Answers whether the authentication service can be queried by reading its CanQuery flag. The flag
 * is returned as an already completed task, so no asynchronous work happens.
 */
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authorization.Handlers
{
    public class CanQueryAuthorizationHandler : IRequestHandler<CanQueryAuthorization, bool>
    {
        private readonly IAuthenticationService _service;

        public CanQueryAuthorizationHandler(IAuthenticationService service, IComponentContext context)
        {
            _service = service;
        }

        public Task<bool> Handle(CanQueryAuthorization request, CancellationToken cancellationToken)
        {
            return Task.FromResult(_service.CanQuery);
        }
    }
}
