/*
 * Builds the custom upload fields for an integration action: built-in settings from the request
 * become upload fields, the current session's client authorisation for that integration is looked
 * up, and the integration service returns default custom field values. When the service raises
 * UnauthorisedIntegrationException, the handler returns a response flagged as needing OAuth
 * instead of failing.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Http;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Session;
using ISession = PriraTor.WebApps.Session.ISession;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationUploadCustomTemplateHandler : IRequestHandler<GetIntegrationUploadCustomTemplate, GetCustomTemplateResponse>
{
    private readonly IIntegrationService _integrations;
    private readonly ISessionService _sessionService;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public GetIntegrationUploadCustomTemplateHandler(IIntegrationService integrations, ISessionService sessionService, IHttpContextAccessor httpContextAccessor)
    {
        _integrations = integrations;
        _sessionService = sessionService;
        _httpContextAccessor = httpContextAccessor;
    }

    public async Task<GetCustomTemplateResponse> Handle(GetIntegrationUploadCustomTemplate request, CancellationToken cancellationToken)
    {
        var template = new GetCustomTemplateResponse();

        IFilterContext filterContext = null; // We can't have a filter context until the file is uploaded
        // Null when there is no session or the session does not hold this integration; the service
        // call still goes ahead with null.
        var clientAuthorisation = getClientAuthorisation(request.IntegrationId);

        // Each built-in setting becomes one UploadField named by its Id; a null BuiltInSettings
        // array makes Select throw ArgumentNullException.
        var fields = request.BuiltInSettings.Select(y => new UploadField
        {
            FieldName = y.Id,
            Value = y.Value
        }).ToArray();

        try
        {
            var defaults = await _integrations.GetCustomFieldDefaults(request.IntegrationId, filterContext,
                clientAuthorisation, request.ActionId, fields, cancellationToken);
            template.UploadFields = defaults.CustomFieldDefaults.ToArray();
        }
        catch (UnauthorisedIntegrationException)
        {
            // UploadFields stays unset in this case, so the caller must check RequiresOauth first.
            template.RequiresOauth = true;
        }
        catch (Exception)
        {
            throw;
        }

        return template;
    }


    private ISession getSession()
    {
        var sessionId = _httpContextAccessor.HttpContext.GetSessionId();
        // A null or whitespace session id short-circuits before the session service is asked.
        return !sessionId.IsNullOrWhitespace() && _sessionService.TryGet(sessionId, out var session)
            ? session
            : null;
    }

    private ClientAuthorisation getClientAuthorisation(string instanceId)
    {
        var session = getSession();

        if (session == null)
        {
            return null;
        }

        // new Guid throws FormatException for an id that is not a GUID string, so a bad id fails
        // here instead of returning null.
        if (!session.TryGetIntegration(new Guid(instanceId), out var integration))
        {
            return null;
        }

        return integration.ClientAuthorisation;
    }
}
