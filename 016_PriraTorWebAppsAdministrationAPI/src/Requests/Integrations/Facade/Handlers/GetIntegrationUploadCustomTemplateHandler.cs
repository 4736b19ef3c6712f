/*
 * Answers a request for the custom fields of one upload action on an integration instance. Handle
 * builds an authorisation from the current session, if one is found, and two filter contexts. The
 * first holds only global placeholders. The second also adds the integration credential password
 * and the connection-string passwords. All of this goes to the action provider resolved for the
 * instance, and the provider's fields, errors and status are mapped back into the response. Each
 * request builds its own session lookup and filter contexts.
 */
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.Upload;
using PriraTor.WebApps.Session;
using ISession = PriraTor.WebApps.Session.ISession;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class GetIntegrationUploadCustomTemplateHandler(
    IntegrationProviderResolver integrationProviderResolver,
    ISessionService sessionService,
    IHttpContextAccessor httpContextAccessor,
    ISessionAccessor sessionAccessor,
    SettingsModel settingsModel,
    IConnectionStringService connectionStringService) 
    : IRequestHandler<GetIntegrationUploadCustomTemplate, GetCustomUploadFieldsResponse>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver = integrationProviderResolver;
    private readonly ISessionService _sessionService = sessionService;
    private readonly IHttpContextAccessor _httpContextAccessor = httpContextAccessor;
    private readonly ISessionAccessor _sessionAccessor = sessionAccessor;
    private readonly SettingsModel _settingsModel = settingsModel;
    private readonly IConnectionStringService _connectionStringService = connectionStringService;

    public async Task<GetCustomUploadFieldsResponse> Handle(GetIntegrationUploadCustomTemplate request, CancellationToken cancellationToken)
    {
        // getSession yields null when no session matches, and the factory gets that null along
        // with the instance id.
        var authorisation = ClientAuthorisationFactory.FromSessionOrDefault(getSession(), request.InstanceId);
        var filterContext = createFilter();
        var passwordContext = createPasswordFilter();
        // The two filter contexts differ only in that the second also carries credentials and
        // passwords. The third argument is passed as null.
        var integrationOptions =
            new global::PriraTor.WebApps.Integrations.Abstractions.IntegrationOptions(filterContext, authorisation, null,
                passwordContext);
        var integration = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        // The options above are bound to this one action id.
        var provider = integration.UploadActions.CreateActionProvider(request.ActionId, integrationOptions);
        var options = new GetCustomUploadFieldsOptions
        {
            Fields = request.Fields.Select(UploadMetadataItemMapper.Map).ToArray(),
            Settings = request.Settings,
            ViewPath = request.ViewPath,
        };
        
        // Request fields are mapped into the provider's item type on the way in and mapped back on
        // the way out.
        var defaults = await provider.PopulateCustomFields(options, cancellationToken);
        // Errors, the interactive-authorisation flag and the status code pass through unchanged. A
        // null CustomFields gives null UploadFields, not an empty array.
        return new GetCustomUploadFieldsResponse()
        {
            Errors = defaults.Errors,
            InteractiveAuthorisationRequired = defaults.InteractiveAuthorisationRequired,
            StatusCode = defaults.StatusCode,
            UploadFields = defaults.CustomFields?.Select(UploadMetadataItemMapper.Map).ToArray(),
        };

    }


    /// <summary>
    /// Returns null when the request carries no usable session id (null or whitespace) or when
    /// TryGet finds no session for it.
    /// </summary>
    private ISession? getSession()
    {
        var sessionId = _httpContextAccessor.HttpContext.GetSessionId();
        if (!sessionId.IsNullOrWhitespace() && _sessionService.TryGet(sessionId, out var session, true))
        {
            return session;
        }

        return null;
    }
    
    private IFilterContext createFilter()
    {
        return new FilterContextBuilderFactory()
            .Default()
            .AddGlobalPlaceholders(_settingsModel)
            .Build();
    }

    /// <summary>
    /// The credential password comes from the session accessor, not from the session found by
    /// getSession. A missing session, credentials or password becomes an empty string.
    /// </summary>
    private IFilterContext createPasswordFilter()
    {
        return new FilterContextBuilderFactory()
            .Default()
            .AddGlobalPlaceholders(_settingsModel)
            .AddIntegrationCredentials(_sessionAccessor.Session?.Credentials?.Password ?? string.Empty)
            .AddPasswords(_connectionStringService.GetPasswords())
            .Build();
    }
}
