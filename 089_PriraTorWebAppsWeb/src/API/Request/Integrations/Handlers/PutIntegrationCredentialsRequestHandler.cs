/*
 * Stores a username and password for one integration instance on the caller's existing session.
 * The instance must exist, otherwise the response is 404. The request must carry a known session
 * id, otherwise the response is 401. The credentials then go onto the session's entry for that
 * instance.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Session;
using MediatR;
using Microsoft.AspNetCore.Http;
using static PriraTor.WebApps.Session.SessionContextExtensions;

namespace PriraTor.WebApps.Web.API.Request.Integrations.Handlers;

public class PutIntegrationCredentialsRequestHandler : IRequestHandler<PutIntegrationCredentialsRequest>
{
    private readonly IHttpContextAccessor _contextAccessor;
    private readonly IIntegrationService _integrationService;
    private readonly ISessionService _sessionService;

    public PutIntegrationCredentialsRequestHandler(IIntegrationService integrationService, ISessionService sessionService, IHttpContextAccessor contextAccessor)
    {
        _integrationService = integrationService;
        _sessionService = sessionService;
        _contextAccessor = contextAccessor;
    }

    public async Task Handle(PutIntegrationCredentialsRequest request, CancellationToken cancellationToken)
    {
        var instanceDetail = await _integrationService.GetInstance(request.InstanceId, cancellationToken);
        
        if(instanceDetail == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound, "Could not find integration instance");
        }
        
        var token = _contextAccessor.HttpContext.GetSessionId();
        
        // Unlike GetAuthParametersRequestHandler, no session is created here, so the caller must
        // already hold a session token.
        if(!_sessionService.TryGet(token, out var session))
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to find session");
        }

        var integration = session.GetOrCreateIntegration(request.InstanceId);
        // The assignment replaces any credentials stored earlier for this instance in the session.
        integration.Credentials = new SessionIntegrationCredentials(request.Payload.Username, request.Payload.Password);
    }
}
