// Stand-in for the SKY API client library (Blackbaud's SDK is not served by any registry here): the HTTP plumbing the
// Financial Edge NXT connectors (174, 249) use. HttpClientFactory makes an HttpClient for a session: every request
// carries the session's bearer token and the application's subscription key (header Bb-Api-Subscription-Key); a 401
// on a session that can be invalidated invalidates it and sends the request once more. The clients' base address is
// the BLACKBAUD_SKY_API_BASE_ADDRESS environment setting, else the service's public address. A non-success answer
// becomes an HttpClientException (HttpClientException<DomainErrorMessage> for a 400 carrying the API's error).
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Blackbaud.Common.Serialization;
using Microsoft.Extensions.Logging;

namespace Blackbaud.AccountsPayableApis
{
    /// <summary>The application's SKY API subscription keys.</summary>
    public class Subscription(string primary_key, string secondary_key)
    {
        public string PrimaryKey { get; } = primary_key;

        public string SecondaryKey { get; } = secondary_key;
    }

    /// <summary>Hands the access token of a signed-in session to the HTTP client.</summary>
    public interface IAuthenticationHandler
    {
        bool CanBeInvalidated { get; }

        Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

        Task InvalidateAsync(CancellationToken cancellation_token);
    }

    public class HttpClientFactory(ILogger logger, Subscription subscription)
    {
        /// <summary>The setting that points the clients at a SKY API service (its base address).</summary>
        public const string BaseAddressSetting = "BLACKBAUD_SKY_API_BASE_ADDRESS";

        public static Uri BaseAddress
        {
            get
            {
                var configured = Environment.GetEnvironmentVariable(BaseAddressSetting);
                var address = string.IsNullOrWhiteSpace(configured) ? "https://api.sky.blackbaud.com/" : configured;
                return new Uri(address.EndsWith('/') ? address : address + "/");
            }
        }

        public HttpClient Create(IAuthenticationHandler authentication_handler) =>
            new(new SessionHandler(logger, subscription, authentication_handler) { InnerHandler = new HttpClientHandler() }, true)
            {
                BaseAddress = BaseAddress
            };

        private sealed class SessionHandler(ILogger logger, Subscription subscription, IAuthenticationHandler authentication_handler) : DelegatingHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
            {
                var response = await SendWithTokenAsync(request, cancellation_token).ConfigureAwait(false);
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized && authentication_handler.CanBeInvalidated)
                {
                    logger.LogInformation("SKY API refused the token; invalidating the session and retrying");
                    await authentication_handler.InvalidateAsync(cancellation_token).ConfigureAwait(false);
                    response.Dispose();
                    response = await SendWithTokenAsync(request, cancellation_token).ConfigureAwait(false);
                }
                return response;
            }

            private async Task<HttpResponseMessage> SendWithTokenAsync(HttpRequestMessage request, CancellationToken cancellation_token)
            {
                var token = await authentication_handler.GetAccessTokenAsync(cancellation_token).ConfigureAwait(false);
                request.Headers.Authorization = string.IsNullOrEmpty(token) ? null : new AuthenticationHeaderValue("Bearer", token);
                request.Headers.Remove("Bb-Api-Subscription-Key");
                request.Headers.Add("Bb-Api-Subscription-Key", subscription.PrimaryKey);
                return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
            }
        }
    }
}

namespace Blackbaud.SkyApi
{
    public class HttpClientException(int status_code, string message, string response_body) : Exception(message)
    {
        public int StatusCode { get; } = status_code;

        public int ResponseStatusCode => StatusCode;

        public string ResponseBody { get; } = response_body;
    }

    /// <summary>A non-success answer whose body the API describes (Result).</summary>
    public class HttpClientException<TResult>(int status_code, string message, string response_body, TResult? result)
        : HttpClientException(status_code, message, response_body)
    {
        public TResult? Result { get; } = result;
    }

    /// <summary>The requests both API clients make: JSON in and out, query values escaped, nulls left out of the query.</summary>
    public abstract class ApiClientBase(HttpClient http_client)
    {
        protected HttpClient HttpClient { get; } = http_client;

        protected static string Query(string path, params (string Name, object? Value)[] values)
        {
            var parts = values.Where(value => value.Value is not null)
                              .Select(value => value.Name + "=" + Uri.EscapeDataString(value.Value switch
                              {
                                  DateTime date => date.ToString("yyyy-MM-dd"),
                                  bool flag => flag ? "true" : "false",
                                  _ => Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture)!
                              }))
                              .ToArray();
            return parts.Length == 0 ? path : path + "?" + string.Join("&", parts);
        }

        protected async Task<T> GetAsync<T>(string path, CancellationToken cancellation_token)
        {
            using var response = await HttpClient.GetAsync(path, cancellation_token).ConfigureAwait(false);
            return await ReadAsync<T>(response, cancellation_token).ConfigureAwait(false);
        }

        protected async Task<T> PostAsync<T>(string path, object body, CancellationToken cancellation_token)
        {
            using var content = JsonContent.Create(body, body.GetType(), options: SkyApiJson.Options);
            using var response = await HttpClient.PostAsync(path, content, cancellation_token).ConfigureAwait(false);
            return await ReadAsync<T>(response, cancellation_token).ConfigureAwait(false);
        }

        protected async Task<T> PostAsync<T>(string path, HttpContent content, CancellationToken cancellation_token)
        {
            using var response = await HttpClient.PostAsync(path, content, cancellation_token).ConfigureAwait(false);
            return await ReadAsync<T>(response, cancellation_token).ConfigureAwait(false);
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response, CancellationToken cancellation_token)
        {
            var body = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                int status = (int)response.StatusCode;
                string message = $"The HTTP status code of the response was not expected ({status}).";
                if (status == 400)
                {
                    AccountsPayable.DomainErrorMessage? error = null;
                    try
                    {
                        error = System.Text.Json.JsonSerializer.Deserialize<AccountsPayable.DomainErrorMessage>(body, SkyApiJson.Options);
                    }
                    catch (System.Text.Json.JsonException)
                    {
                    }
                    throw new HttpClientException<AccountsPayable.DomainErrorMessage>(status, message, body, error);
                }
                throw new HttpClientException(status, message, body);
            }
            return System.Text.Json.JsonSerializer.Deserialize<T>(body, SkyApiJson.Options)!;
        }
    }
}
