/*
 * Runs one API call through a caller-supplied callback and turns the outcome into a ClientResult,
 * so request builders get values instead of exceptions. The callback receives the shared
 * JsonHttpClient and returns a response envelope, and the mapper converts the Data of a successful
 * envelope.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser
{
    internal sealed class ClientRequestInvoker
    {
        private readonly JsonHttpClient _httpClient;
        private readonly ILogger _logger;

        public ClientRequestInvoker(JsonHttpClient http_client, ILogger logger)
        {
            _httpClient = http_client;
            _logger = logger;
        }

        private ClientResult<TResult> ProcessException<TResult>(Exception ex)
        {
            // Only HTTP 401 from an ApiException becomes Unauthorised. Other ApiExceptions fall
            // through to Error without being logged, while any other exception is logged first.
            if (ex is ApiException api_exception)
            {
                if (api_exception.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return ClientResult<TResult>.Unauthorised(ex.Message);
                }
            }
            else
            {
                _logger.LogError("Request failed. Error = {ex}", ex);
            }

            return ClientResult<TResult>.Error(ex.Message);
        }

        public async Task<ClientResult<TResult>> InvokeAsync<TData, TResult>(InvokeCallback<TData> callback, Func<TData, TResult> mapper)
            where TData : class, new()
            where TResult : class, new()
        {
            try
            {
                var result = await callback.Invoke(_httpClient).ConfigureAwait(false);
                // A null envelope or Success false gives Error with the envelope's Message, or
                // "Request failed" when there is none. Mapper exceptions and cancellation are
                // caught below.
                if (result?.Success == true)
                {
                    return ClientResult.Ok(mapper.Invoke(result.Data));
                }

                return ClientResult<TResult>.Error(result?.Message ?? "Request failed");
            }
            catch (Exception ex)
            {
                return ProcessException<TResult>(ex);
            }
        }

        public delegate Task<Models.ResponseDto<TResult>> InvokeCallback<TResult>(JsonHttpClient http_client) where TResult : class, new();
    }
}
