/*
 * Message handler that sets the x-api-key header on each outgoing request to the key given at
 * construction, then passes the request on.
 */
using System.Net.Http;

namespace PriraTor.Connectors.Leap.ApiClients;

public class ApiKeyHandler : DelegatingHandler
{
    private const string X_API_KEY_HEADER = "x-api-key";

    private readonly string _apiKey;

    public ApiKeyHandler(string api_key)
    {
        _apiKey = api_key;
    }

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        // Removing first keeps a single value when the same request is sent again.
        if (request.Headers.Contains(X_API_KEY_HEADER))
        {
            request.Headers.Remove(X_API_KEY_HEADER);
        }

        request.Headers.TryAddWithoutValidation(X_API_KEY_HEADER, _apiKey);

        return base.SendAsync(request, cancellation_token);
    }
}
