/*
 * Prepares interactive authorisation for one integration instance on behalf of the current user.
 * Handle finds the request's session or starts a new one, and resets that integration's stored
 * authentication state. It then builds two filter contexts from the user's profile and asks the
 * resolved integration provider for its interactive authentication options. It stores those
 * options on the session and turns them into a response. For OAuth the response carries a full
 * authorisation URL whose state value encodes the session token and integration id. Any other
 * authentication type yields an Unknown response with no URL.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using MediatR;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using IntegrationAuthentication = PriraTor.WebApps.Integrations.Authentication;
using OAuth2GrantTypes = PriraTor.WebApps.Integrations.Authentication.OAuth.OAuth2GrantTypes;
using ISession = PriraTor.WebApps.Session.ISession;
using PriraTor.WebApps.Integrations.Authentication.OAuth;

namespace PriraTor.WebApps.Web.API.Request.Integrations.Handlers;

public class GetAuthParametersRequestHandler : IRequestHandler<GetAuthParametersRequest, GetAuthorisationParamsResponse>
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly ISessionService _sessionService;
    private readonly System.Security.Principal.IPrincipal _user;
    private readonly IProfileService _profileService;
    private readonly IConnectionStringService _connectionStringService;
    private readonly SettingsModel _settingsModel;

    public GetAuthParametersRequestHandler(ISessionService sessionService, IHttpContextAccessor httpContextAccessor, 
        IntegrationProviderResolver integrationProviderResolver, System.Security.Principal.IPrincipal user, IProfileService profileService, 
        IConnectionStringService connectionStringService, SettingsModel settingsModel)
    {
        _sessionService = sessionService;
        _httpContextAccessor = httpContextAccessor;
        _integrationProviderResolver = integrationProviderResolver;
        _user = user;
        _profileService = profileService;
        _connectionStringService = connectionStringService;
        _settingsModel = settingsModel;
    }

    public async Task<GetAuthorisationParamsResponse> Handle(GetAuthParametersRequest request, CancellationToken cancellationToken)
    {
        var instanceId = request.IntegrationId;

        var session = getSession();

        var sessionIntegration = getOrCreateIntegrationSession(session, instanceId);
        // Both values are cleared before the provider call, so if that call throws, the session
        // holds null instead of options or authorisation left over from an earlier attempt.
        sessionIntegration.AuthenticationOptions = null;
        sessionIntegration.ClientAuthorisation = null;

        IProfile profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_user));
        IFilterContext filterContext = getFilter(profile);
        // Only this second context carries the session's integration password and the
        // connection-string passwords; the general context built just before it holds the user and
        // global placeholders alone.
        IFilterContext passwordFilterContext = getPasswordFilter(session, profile);
        var authParameters = await getAuthParameters(instanceId, filterContext, cancellationToken, passwordFilterContext);
        sessionIntegration.AuthenticationOptions = authParameters;

        // The options are stored before buildModel runs, so if buildModel throws on an unsupported
        // grant type, the session still keeps the new options.
        return buildModel(authParameters, session, instanceId);
    }

    private async Task<IntegrationAuthentication.InteractiveAuthenticationOptions> getAuthParameters(Guid instanceId,
        IFilterContext filterContext, CancellationToken cancellationToken, IFilterContext passwordFilterContext)
    {
        var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);

        // build an integration options object using the given filter context 
        var options = new IntegrationOptions(filterContext, (IntegrationAuthentication.ClientAuthorisation)null, (System.Collections.Generic.IDictionary<string, string>)null, passwordFilterContext);
        
        // get the auth parameters by calling the integration provider
        var authParameters = await integration.GetInteractiveAuthorisationParameters(options, cancellationToken);
        return authParameters;
    }

    private GetAuthorisationParamsResponse buildModel(IntegrationAuthentication.InteractiveAuthenticationOptions authParameters, ISession session, Guid instanceId)
    {
        // Only OAuth yields an authorisation URL; every other type falls through to the Unknown
        // response below.
        if (authParameters.Type == IntegrationAuthentication.InteractiveAuthenticationTypes.OAuth)
        {
            var state = new Models.Integrations.OAuthCallbackContext
            {
                SessionId = session.Token,
                IntegrationId = instanceId,
            };
            // The state is JSON serialised and then Base64 encoded from UTF-8, so the callback can
            // decode the session token and integration id from it. Base64 characters such as '+',
            // '/' and '=' are percent-escaped later, when the query string is built.
            var stateString = JsonConvert.SerializeObject(state);
            stateString = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(stateString));

            var oAuthParameters = new System.Collections.Generic.Dictionary<string, string>
            {
                {"client_id", authParameters.OAuth.ClientId},
                {"redirect_uri", authParameters.OAuth.RedirectUri?.ToString()},
                {"response_type", oAuthResponseTypeFromGrantType(authParameters.OAuth.GrantType)},
                {"scope", string.Join(' ', authParameters.OAuth.Scope ?? Array.Empty<string>())},
                {"state", stateString},
            };

            if (authParameters.OAuth.AuthorizationEndpointAdditionalParameters != null)
            {
                foreach (var kvp in authParameters.OAuth.AuthorizationEndpointAdditionalParameters)
                {
                    // The standard parameters are added first and win: an additional parameter
                    // whose key is already present is skipped, not overwritten.
                    if(!oAuthParameters.ContainsKey(kvp.Key))
                    {
                        oAuthParameters.Add(kvp.Key, kvp.Value);
                    }
                }
            }

            UriBuilder builder = new UriBuilder(authParameters.OAuth.AuthorizationEndpointUri);
            // Only the values are escaped, not the keys, and a null value such as a missing
            // redirect_uri is sent as an empty value.
            var urlencoded = oAuthParameters.Select(kvp => kvp.Key + "=" + Uri.EscapeDataString(kvp.Value ?? ""));
            // Assigning Query replaces any query string that the endpoint URI already had with the
            // parameters built above.
            builder.Query = string.Join("&", urlencoded);

            return new GetAuthorisationParamsResponse
            {
                Type = InteractiveAuthorisationTypes.OAuth,
                AuthorisationUrl = builder.ToString(),
                RedirectUrl = authParameters.OAuth.RedirectUri?.ToString()
            };
        }

        return new GetAuthorisationParamsResponse
        {
            Type = InteractiveAuthorisationTypes.Unknown,
        };
    }

    /// <summary>
    /// Implicit maps to "token", following the OAuth 2.0 implicit flow, which returns the token
    /// directly from the authorisation endpoint.
    /// </summary>
    private static string oAuthResponseTypeFromGrantType(OAuth2GrantTypes grantType) =>
        grantType switch {
            OAuth2GrantTypes.AuthorisationCode => "code",
            OAuth2GrantTypes.Implicit => "token",
            _ => throw new ArgumentException($"OAuth Grant Type {grantType} is not valid", nameof(grantType)),
        };

    private IFilterContext getFilter(IProfile profile)
    {
        var builder = new FilterContextBuilderFactory().Default();
        builder.AddUser(profile);
        builder.AddGlobalPlaceholders(_settingsModel);
        return builder.Build();
    }

    private IFilterContext getPasswordFilter(ISession session, IProfile profile)
    {
        var builder = new FilterContextBuilderFactory().Default();
        builder.AddUser(profile);
        // A null session or null credentials fall back to an empty password instead of failing.
        builder.AddIntegrationCredentials(session?.Credentials?.Password ?? string.Empty);
        builder.AddGlobalPlaceholders(_settingsModel);
        builder.AddPasswords(_connectionStringService.GetPasswords());

        return builder.Build();
    }

    private SessionIntegration getOrCreateIntegrationSession(ISession session, Guid integrationId) 
    {
        // getSession can return whatever TryGet or Initiate produce; a null session is reported to
        // the caller as 400 Bad Request.
        if (session == null)
        {
            throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, "Session Id not provided");
        }
    
        return session.GetOrCreateIntegration(integrationId);
    }

    private ISession getSession() 
    {
        // The session id is read from the current HTTP context. A blank id, or one the session
        // service does not recognise, leads to a new session.
        var token = _httpContextAccessor.HttpContext.GetSessionId();

        // If we match the existing session then we do not need to create a new session
        if (!token.IsNullOrWhitespace() && _sessionService.TryGet(token, out var session))
        {
            return session;
        }

        // The new session belongs to the current user, and its id is written back to the HTTP
        // context so the response and the OAuth state refer to the same session.
        session = _sessionService.Initiate(_user);
        _httpContextAccessor.HttpContext.SetSessionId(session);
        return session;
    }
}
