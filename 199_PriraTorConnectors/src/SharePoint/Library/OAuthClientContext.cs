/*
 * Client context that authenticates with a bearer token from the injected handler instead of CSOM
 * credentials. After a 401 response it invalidates the token through the handler and runs the
 * query once more.
 */
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using System.Net;
using System.Threading;

namespace PriraTor.Connectors.SharePoint.Library
{
    class OAuthClientContext : DefaultClientContext
    {
        private IOAuthAuthenticationHandler _authenticationHandler;

        public OAuthClientContext(System.Uri web_uri, ILogger logger, IOAuthAuthenticationHandler authentication_handler) : base(web_uri, logger)
        {
             // Form digest handling is turned off and the mode is anonymous, so the Authorization
             // header added to each request is the only authentication.
             this.FormDigestHandlingEnabled = false;
             this.AuthenticationMode = ClientAuthenticationMode.Anonymous;
            _authenticationHandler = authentication_handler;
        }

        protected override void OnExecutingWebRequest(WebRequestEventArgs args)
        {
            // The token is fetched synchronously before every request and blocks the calling
            // thread. After InvalidateAsync, the retried request asks the handler again.
            var access_token = _authenticationHandler.GetAccessTokenAsync(System.Threading.CancellationToken.None).GetAwaiter().GetResult();
            args.WebRequestExecutor.RequestHeaders["Authorization"] = "Bearer " + access_token;
            base.OnExecutingWebRequest(args);
        }

        public override void ExecuteQuery() {
            try
            {
                base.ExecuteQuery();
            }
            catch(WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError)
            {
                // Only an HTTP 401 triggers the single retry. A failure during the retry
                // propagates out of the catch block, and any other protocol error is rethrown.
                if (ex.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _authenticationHandler.InvalidateAsync(CancellationToken.None).GetAwaiter().GetResult();
                    // Retry the query with a new access token
                    base.ExecuteQuery();
                    return;
                }
                throw ex;
            }

        }
    }

}
