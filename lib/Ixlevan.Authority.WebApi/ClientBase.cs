using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Ixlevan.Authority.WebApi
{
    /// <summary>
    /// Base of the API clients: each request goes to the session's API address with its bearer token, JSON in and
    /// out. The API answers in an ApiResponse envelope (status, result, errors), also with a failing HTTP status, so
    /// a body that holds one is returned whatever the status; any other failing answer is thrown as an
    /// ApiException.
    /// </summary>
    public abstract class ClientBase
    {
        protected ClientBase(ILogger logger, ISession session)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            Session = session ?? throw new ArgumentNullException(nameof(session));
        }

        protected ILogger Logger { get; }

        protected ISession Session { get; }

        protected async Task<T> SendAsync<T>(HttpMethod method, string path, object? body, CancellationToken cancellation_token)
        {
            var base_url = Session.ApiBaseUrl.AbsoluteUri.TrimEnd('/') + "/";
            using var client = new HttpClient { BaseAddress = new Uri(base_url) };
            using var request = new HttpRequestMessage(method, path);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var token = await Session.GetAccessToken(cancellation_token).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            Logger.LogDebug($"{method} {new Uri(client.BaseAddress, path)}");

            using var response = await client.SendAsync(request, cancellation_token).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync(cancellation_token).ConfigureAwait(false);

            T? result = default;
            try
            {
                result = JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException) when (!response.IsSuccessStatusCode)
            {
            }

            if (result == null)
            {
                throw new ApiException($"The HTTP status code of the response was not expected ({(int)response.StatusCode}).", (int)response.StatusCode, text);
            }

            return result;
        }
    }

    /// <summary>
    /// A response the API did not answer with its envelope.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message, int status_code, string response) : base(message)
        {
            StatusCode = status_code;
            Response = response;
        }

        public int StatusCode { get; }

        public string Response { get; }
    }
}
