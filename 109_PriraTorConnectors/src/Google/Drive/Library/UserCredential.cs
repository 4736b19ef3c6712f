/*
 * Attaches the session's OAuth token to requests made by a Google API HTTP client and reacts to
 * 401 responses. Initialize registers the instance both as an execute interceptor and as an
 * unsuccessful-response handler on the client's message handler, which is how both methods below
 * get called.
 */
using Google.Apis.Http;

namespace PriraTor.Connectors.Google.Drive.Library
{
    /// <summary>
    /// OAuth client 
    /// </summary>
    internal class UserCredential : IConfigurableHttpClientInitializer, IHttpExecuteInterceptor, IHttpUnsuccessfulResponseHandler
    {
        private readonly ISession _session;

        public UserCredential(ISession session)
        {
            _session = session;
        }

        public void Initialize(ConfigurableHttpClient http_client)
        {
            http_client.MessageHandler.AddExecuteInterceptor(this);
            http_client.MessageHandler.AddUnsuccessfulResponseHandler(this);
        }

        /// <summary>
        /// On a 401 with an invalidatable session, it drops the token and returns true, asking the
        /// Google client to retry; InterceptAsync then fetches a fresh token for the retry. A
        /// session that cannot be invalidated raises DriveClientException, and any other status
        /// returns false, leaving the failure unhandled.
        /// </summary>
        public async Task<bool> HandleResponseAsync(HandleUnsuccessfulResponseArgs args)
        {
            if (args.Response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                if (_session.CanBeInvalidated)
                {
                    await _session.InvalidateAsync().ConfigureAwait(false);
                    return true;
                }
                else
                {
                    throw new DriveClientException("Unauthorised", System.Net.HttpStatusCode.Unauthorized, null, null);
                }
            }

            return false;
        }

        public async Task InterceptAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            // Runs before each request attempt, including retries, so a token renewed after
            // invalidation is the one sent.
            var token = await _session.GetAccessTokenAsync(cancellation_token).ConfigureAwait(false);

            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
        }
    }
}
