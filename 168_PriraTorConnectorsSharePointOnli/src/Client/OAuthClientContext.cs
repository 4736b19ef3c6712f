/*
 * Authenticates each web request with a bearer token from the OAuth handler, with form digest
 * handling off and CSOM's own authentication set to anonymous. If a query still fails with 401
 * after the base retry logic, the handler's token is invalidated and the same request context runs
 * once more. A second 401 propagates to the caller.
 */
using System.Net;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client;

internal class OAuthClientContext : DefaultClientContext
{
    private IOAuthAuthenticationHandler _authenticationHandler;

    public OAuthClientContext(Uri web_uri, ILogger logger, IOAuthAuthenticationHandler authentication_handler) : base(web_uri, logger)
    {
        FormDigestHandlingEnabled = false;
        AuthenticationMode = ClientAuthenticationMode.Anonymous;

        _authenticationHandler = authentication_handler;
    }

    protected override void OnExecutingWebRequest(WebRequestEventArgs args)
    {
        // Blocks on the async token call because this CSOM hook is synchronous; the call runs for
        // every outgoing request.
        var access_token = _authenticationHandler.GetAccessTokenAsync().GetAwaiter().GetResult();

        var request_headers = args.WebRequestExecutor.RequestHeaders;
        request_headers["Authorization"] = $"Bearer {access_token}";

        base.OnExecutingWebRequest(args);
    }

    public override void ExecuteQuery()
    {
        var request_context = new ClientRequestContext();

        try
        {
            ExecuteWithRetry(request_context);
        }
        catch (WebException we) when (we.Status == WebExceptionStatus.ProtocolError)
        {
            if (we.Response is HttpWebResponse { StatusCode: HttpStatusCode.Unauthorized })
            {
                _authenticationHandler.InvalidateAsync().GetAwaiter().GetResult();

                // Reusing request_context replays the captured ClientRequest when one was saved,
                // rather than rebuilding the query.
                ExecuteWithRetry(request_context);
            }
            else
                throw;
        }
    }
}
