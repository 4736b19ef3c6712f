/*
 * Completes an OAuth sign-in when the provider redirects back. The state query value is decoded to
 * find the session and integration instance that GetAuthParametersRequestHandler prepared. An
 * access token is then taken either straight from the query or by exchanging an authorisation code
 * at the token endpoint, and it is stored on that session integration as its client authorisation.
 * Malformed callbacks become 400 responses, while decode and token-exchange failures raise plain
 * exceptions.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Integrations.Authentication.OAuth;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Session;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using ClientAuthorisation = PriraTor.WebApps.Integrations.Authentication.ClientAuthorisation;
using IntegrationAuthentication = PriraTor.WebApps.Integrations.Authentication;

namespace PriraTor.WebApps.Web.API.Request.Integrations.Handlers;

using Session = PriraTor.WebApps.Session;
public class OAuthCallbackRequestHandler : IRequestHandler<OAuthCallbackRequest>
{
    private readonly IHttpContextAccessor _accessor;
    private readonly ILogger _logger;
    private readonly TokenHttpClientFactory _clientFactory;
    private readonly ISessionService _sessionService;

    public OAuthCallbackRequestHandler(
        IHttpContextAccessor accessor,
        ISessionService sessionService,
        ILogger<OAuthCallbackRequestHandler> logger,
        TokenHttpClientFactory clientFactory)
    {
        _accessor = accessor;
        _sessionService = sessionService;
        _logger = logger;
        _clientFactory = clientFactory;
    }

    /// <summary>
    /// Each step throws on failure, so the authorisation is stored only when every earlier step
    /// succeeded.
    /// </summary>
    public async Task Handle(OAuthCallbackRequest request, CancellationToken cancellationToken)
    {
        var httpContext = _accessor.HttpContext;
        var callback = getCallbackContext(httpContext);
        var sessionIntegration = getSessionIntegration(callback);
        var accessToken = await getAccessToken(httpContext, sessionIntegration);
        storeAuthorisation(accessToken, sessionIntegration);
    }

    /// <summary>
    /// Replaces any earlier authorisation; ExpiresAt.Value requires the token to carry an expiry,
    /// which the access_token path always sets.
    /// </summary>
    private void storeAuthorisation(Token accessToken, Session.SessionIntegration sessionIntegration)
    {
        var authorisation = new ClientAuthorisation
        {
            Type = IntegrationAuthentication.InteractiveAuthenticationTypes.OAuth,
            OAuth = new OAuth2ClientAuthorisation
            {
                AccessToken = accessToken.AccessToken,
                ExpiresAt = accessToken.ExpiresAt.Value,
                AdditionalProperties = accessToken.AdditionalProperties,
            }
        };

        sessionIntegration.ClientAuthorisation = authorisation;
    }

    private Session.SessionIntegration getSessionIntegration(Models.Integrations.OAuthCallbackContext callback)
    {
        // A session id that is not found, or a session with no entry for the instance, is answered
        // with 400 Bad Request.
        if(!_sessionService.TryGet(callback.SessionId, out var session, false))
        {
            throw BadRequest("Session id does not exist: " + callback.SessionId);
        }

        if(!session.TryGetIntegration(callback.IntegrationId, out var sessionIntegration))
        {
            throw BadRequest($"Integration session id does not exist: {callback.IntegrationId}");
        }

        return sessionIntegration;
    }

    private async Task<Token> getAccessToken(HttpContext httpContext, Session.SessionIntegration sessionIntegration)
    {
        var query = httpContext.Request.Query;
        // An access_token in the query is taken as is, with its lifetime read from expires_in in
        // seconds: expires_in=3600 gives an expiry one hour after the server's local DateTime.Now.
        if(query.ContainsKey("access_token"))
        {
            var token = query["access_token"];
            // A missing or non-integer expires_in fails int.TryParse and is rejected rather than
            // guessed.
            if(!int.TryParse(query["expires_in"], out var expiresIn))
            {
                throw BadRequest("OAuth callback 'expires_in' parameter is missing or invalid");
            }
            var expires = DateTime.Now.AddSeconds(expiresIn);
            return new Token
            {
                AccessToken = token,
                ExpiresAt = expires,
            };
        }

        if(query.ContainsKey("code"))
        {
            // The code path needs the OAuth options stored by GetAuthParametersRequestHandler;
            // because that handler clears them first, only the latest attempt for the instance can
            // be completed.
            if(sessionIntegration?.AuthenticationOptions is not IntegrationAuthentication.InteractiveAuthenticationOptions opt
                || opt.Type != IntegrationAuthentication.InteractiveAuthenticationTypes.OAuth)
            {
                throw BadRequest("Integration session has not been setup for OAuth sign-in");
            }

            // Any remaining percent-encoding in the code is undone before the code is sent to the
            // token endpoint.
            string code = Uri.UnescapeDataString(query["code"]);

            var oauthParameters = opt.OAuth;
            var client = new OAuthClient{
                ClientId = oauthParameters.ClientId,
                ClientSecret = oauthParameters.ClientSecret,
                RedirectUri = oauthParameters.RedirectUri,
                Scope = oauthParameters.Scope,
            };

            // A separate token-request redirect URI, when configured, replaces the authorisation
            // redirect URI for the exchange only.
            if(oauthParameters.AccessTokenRequestRedirectUri != null)
            {
                client.RedirectUri = oauthParameters.AccessTokenRequestRedirectUri;
            }

            var flow = new AuthorisationCodeFlow(_clientFactory)
            {
                ClientAuthenticationMethod = oauthParameters.ClientAuthenticationMethod,
                TokenEndpointUri = oauthParameters.TokenEndpointUri,
                TokenEndpointAdditionalParameters = oauthParameters.TokenEndpointAdditionalParameters,
                IgnoreSslCertificateErrors = oauthParameters.IgnoreSslCertificateErrors
            };
            var token = await flow.GetTokenFromCodeAsync(client, code).ConfigureAwait(false);
            // A response with an error code is logged as a warning and turned into a generic
            // Exception, not an HttpResponseException, so it carries no 400 status.
            if(!string.IsNullOrEmpty(token.ErrorCode))
            {
                _logger.LogWarning($"Get OAuth token failed: ErrorCode='{token.ErrorCode}' ErrorDescription='{token.ErrorDescription}'");
                throw new Exception($"Get OAuth token failed: ErrorCode='{token.ErrorCode}' ErrorDescription='{token.ErrorDescription}'.");
            }

            return token;
        }
        
        // Reached when neither access_token nor code is present, for example a redirect that
        // carries only error parameters.
        throw BadRequest("Unable to determine OAuth Callback response type from query parameters");
    }

    private Exception BadRequest(string message) => new HttpResponseException(HttpStatusCode.BadRequest, message);
    
    private static Models.Integrations.OAuthCallbackContext getCallbackContext(HttpContext httpContext)
    {
        // A missing state and an empty state are separate 400 errors, so the message tells which
        // case occurred.
        if(!httpContext.Request.Query.TryGetValue("state", out StringValues value))
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, "OAuth callback 'state' parameter is missing");
        }

        if(string.IsNullOrEmpty(value))
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, "OAuth callback 'state' parameter is empty");
        }

        string stateJson;
        try
        {
            // The state is percent-unescaped, Base64-decoded and read as UTF-8, reversing the
            // encoding in GetAuthParametersRequestHandler.buildModel; invalid Base64 throws
            // FormatException, which is wrapped here.
            var state = Uri.UnescapeDataString(value);
            stateJson = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(state));
        }
        catch (Exception ex)
        {
            throw new Exception("Unable to decode OAuth Callback 'state' parameter", ex);
        }

        try
        {
            // JSON that does not fit OAuthCallbackContext is wrapped in the same way; the property
            // names SessionId and IntegrationId must match those written by the encoder.
            return JsonConvert.DeserializeObject<Models.Integrations.OAuthCallbackContext>(stateJson);
        }
        catch (Exception ex)
        {
            throw new Exception("Unable to deserialize OAuth Callback 'state' parameter", ex);
        }
    }
}
