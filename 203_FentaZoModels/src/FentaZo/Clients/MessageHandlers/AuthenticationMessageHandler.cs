/*
 * Stamps each outgoing request with the stored API key header, then forwards it to the inner
 * handler and returns its response.
 */
namespace FentaZo.Clients.MessageHandlers
{
    public class AuthenticationMessageHandler : DelegatingHandler
    {
        private const string X_API_KEY = "X-API-KEY";

        public string ApiKey { get; }

        public AuthenticationMessageHandler(string api_key)
        {
            ApiKey = api_key;
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellation_token)
        {

            // Any existing key header is dropped so the request carries only this key, not two
            // values.
            if (request.Headers.Contains(X_API_KEY))
            {
                request.Headers.Remove(X_API_KEY);
            }

            request.Headers.TryAddWithoutValidation(X_API_KEY, ApiKey);

            var response = await base.SendAsync(request, cancellation_token).ConfigureAwait(false);

            return response;
        }
    }
}
