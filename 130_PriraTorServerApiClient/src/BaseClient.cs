// Missing from the shipped part: the base of the server API clients, written from DocumentQueuesClient's calls.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.Server.Api.Contracts.Responses;

namespace PriraTor.Server.Api.Client
{
    /// <summary>
    /// Holds the server address, the message handler shared by every request and the logger; bodies
    /// travel as JSON under the contracts' data-member names.
    /// </summary>
    public abstract class BaseClient
    {
        private readonly Uri _baseAddress;
        private readonly HttpMessageHandler _handler;
        protected readonly ILogger _logger;

        protected BaseClient(Uri base_address, HttpMessageHandler handler, ILogger logger)
        {
            _baseAddress = base_address;
            _handler = handler;
            _logger = logger;
        }

        /// <summary>
        /// The handler is not disposed with the client, since each request makes a client of its own.
        /// </summary>
        protected HttpClient CreateHttpClient()
        {
            return new HttpClient(_handler, false) { BaseAddress = _baseAddress };
        }

        protected static HttpContent SerialiseAsJsonHttpContent(object value)
        {
            return new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
        }

        protected async Task<T> ProcessResponseAsync<T>(HttpResponseMessage response)
        {
            await ThrowIfNotSuccess(response).ConfigureAwait(false);
            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// A failed request throws with the server's ApiError message where the body holds one.
        /// </summary>
        protected async Task ThrowIfNotSuccess(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var body = response.Content is null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            string message = null;
            try
            {
                message = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<ApiError>(body)?.Message;
            }
            catch (JsonException)
            {
            }

            _logger.LogWarning("Request failed: StatusCode={StatusCode} Message='{Message}'", response.StatusCode, message ?? body);
            throw new HttpRequestException(message ?? $"{(int)response.StatusCode} {response.ReasonPhrase}", null, response.StatusCode);
        }
    }
}
