/*
 * Runs one API call through the shared JSON client and turns its outcome into a ClientResult
 * instead of an exception. The caller supplies a callback that makes the HTTP request and a mapper
 * from the envelope's data to the result type. A successful envelope is mapped. An unsuccessful
 * one becomes an error carrying the server's message. Any thrown exception is sorted by
 * ProcessException.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser
{
    internal sealed class ClientRequestInvoker
    {
        public delegate Task<ResponseDto<TResult>> InvokeCallback<TResult>(JsonHttpClient http_client) where TResult : class, new();

        private readonly JsonHttpClient _httpClient;
        private readonly ILogger _logger;

        public ClientRequestInvoker(JsonHttpClient http_client, ILogger logger)
        {
            _httpClient = http_client;
            _logger = logger;
        }

        /// <summary>
        /// A 401 ApiException becomes Unauthorised without logging. Other ApiExceptions fall
        /// through to Error without logging. Every other exception, including a cancelled request,
        /// is logged before becoming Error.
        /// </summary>
        private ClientResult<TResult> ProcessException<TResult>(Exception ex)
        {
            switch (ex)
            {
                case ApiException aex:
                {
                    if (aex.StatusCode == HttpStatusCode.Unauthorized)
                        return ClientResult<TResult>.Unauthorised(ex.Message);

                    break;
                }
                default:
                    _logger.LogError("Request failed. Error = {ex}", ex);
                    break;
            }

            return ClientResult<TResult>.Error(ex.Message);
        }

        public async Task<ClientResult<TResult>> InvokeAsync<TData, TResult>(InvokeCallback<TData> callback, Func<TData, TResult> mapper)
            where TData : class, new() where TResult : class, new()
        {
            try
            {
                var response = await callback.Invoke(_httpClient).ConfigureAwait(false);

                // Success must be exactly true; a null envelope or null message yields the
                // fallback text.
                if (response?.Success == true)
                    return ClientResult.Ok(mapper.Invoke(response.Data));

                return ClientResult<TResult>.Error(response?.Message ?? "Request failed");
            }
            catch (Exception ex)
            {
                return ProcessException<TResult>(ex);
            }
        }
    }
}
