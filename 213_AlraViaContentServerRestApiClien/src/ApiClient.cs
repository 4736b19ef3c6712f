using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Otds;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>
    /// Class providing methods to logon and authenticate with the Content Server API.
    /// </summary>
    public class CredentialsAuthenticationClient
    {
        /// <summary>
        /// The JSON client is held without being disposed here, so its lifetime is left to whoever
        /// created it.
        /// </summary>
        private readonly JsonHttpClient _jsonClient;
        private readonly CredentialAuthenticationOptions _options;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialsAuthenticationClient"/> class.
        /// </summary>
        /// <param name="json_client">The http client.</param>
        /// <param name="options">The client options.</param>
        public CredentialsAuthenticationClient(JsonHttpClient json_client, CredentialAuthenticationOptions options)
        {
            _jsonClient = json_client;
            _options = options;
        }

        /// <summary>
        /// Logon to the Content Server.
        /// </summary>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>The authentication information have been obtains upon successful logon.</returns>
        /// <exception cref="ApiException">Thrown when a server returns a code which is not within the 200 OK range.</exception>
        /// <exception cref="TaskCanceledException">Thrown when the request times out.</exception>
        /// <exception cref="OperationCanceledException">Thrown when the request is cancelled.</exception>
        public async Task<AuthAuthenticationInfo> AuthenticateAsync(CancellationToken cancellation_token = default)
        {
            // The credentials go out as a form-urlencoded body to "v1/auth", not as JSON.
            var request = new AuthenticateRequest
            {
                Username = _options.UserName,
                Password = _options.Password,
                Domain = _options.Domain,
            };
            return await _jsonClient.PostWithFormUrlBodyAsync<AuthenticateRequest, AuthAuthenticationInfo>(
                "v1/auth", request, cancellation_token);
        }
    }

    /// <summary>
    /// Generic API client with default exception handling wrapper methods.
    /// </summary>
    public class ApiClient: IDisposable
    {
        private readonly ILogger _logger;
        private readonly JsonHttpClient _jsonClient;
        private bool _isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiClient"/> class.
        /// </summary>
        /// <param name="logger">The logger object.</param>
        /// <param name="json_client">The http client to use.</param>
        internal ApiClient(ILogger logger, JsonHttpClient json_client)
        {
            _jsonClient = json_client;
            _logger = logger;
        }

        /// <summary>
        /// Maps any exception from a request into an untyped result. Only the fall-through case is
        /// logged; cancellations and server error responses are returned silently.
        /// </summary>
        private ClientResult ProcessException(Exception ex)
        {
            switch (ex)
            {
                // This case must stay before the others. TaskCanceledException derives from
                // OperationCanceledException, so timeouts are reported as Cancelled rather than
                // Error.
                case OperationCanceledException oce:
                    return ClientResult.Cancel(oce.Message);
                // A 401 becomes Unauthorised and every other status becomes Error.
                case ApiException client_ex:
                    // The server's Error text is preferred; Message, which includes the numeric
                    // status and reason phrase, is used only when Error is null.
                    return client_ex.StatusCode switch
                    {
                        HttpStatusCode.Unauthorized => ClientResult.Unauthorised(client_ex.Error ?? client_ex.Message),
                        _ => ClientResult.Error(client_ex.Error ?? client_ex.Message),
                    };
                default:
                    // The whole exception, including its stack and inner exceptions, is logged,
                    // while the caller receives only the chained messages.
                    _logger.LogWarning(ex, ex.ToString());
                    return ClientResult.Error(GenerateErrorMessage(ex));
            }
        }

        /// <summary>
        /// Joins the message of the exception and each inner exception in order. For example, outer
        /// "A", inner "B" and innermost "C" give "A ---&gt; B ---&gt; C".
        /// </summary>
        private string GenerateErrorMessage(Exception ex)
        {
            var messages = ex.Message;
            while (ex.InnerException != null)
            {
                messages += $" ---> {ex.InnerException.Message}";
                ex = ex.InnerException;
            }
            return messages;
        }

        #region Get

        /// <summary>
        /// Sends a GET request to the server, reading the contents directly into an object using the <c>Json.Net</c> library.
        /// </summary>
        /// <typeparam name="TResponse">The type of the response object, to be read directly into.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<TResponse>> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
        {
            // Every exception is caught, so callers must inspect Status rather than rely on
            // try/catch.
            try
            {
                return ClientResult.Ok(
                    await _jsonClient.GetAsync<TResponse>(path, cancellation_token).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                // The cast goes through the implicit operator on ClientResult<T>, which copies
                // Status and ErrorMessage and leaves Value at its default.
                return (ClientResult<TResponse>)ProcessException(ex);
            }
        }


        /// <summary>
        /// Sends a GET request to the server.
        /// </summary>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult> GetWithoutResultAsync(string path, CancellationToken cancellation_token = default)
        {
            try
            {
                await _jsonClient.GetWithoutResultAsync(path, cancellation_token).ConfigureAwait(false);
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }


        /// <summary>
        /// Sends a GET request to the server, reading the contents directly into a <see cref="Stream"/>.
        /// </summary>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<Stream>> GetStreamAsync(string path, CancellationToken cancellation_token = default)
        {
            try
            {
                return ClientResult.Ok(
                    await _jsonClient.GetStreamAsync(path, cancellation_token).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                return (ClientResult<Stream>)ProcessException(ex);
            }
        }

        #endregion


        #region Post

        /// <summary>
        /// Sends a POST request to the server, serialising the request object, and reading the response object directly using the <c>Json.Net</c> library.
        /// </summary>
        /// <typeparam name="TRequest">The type of the object to be serialised in the request.</typeparam>
        /// <typeparam name="TResponse">The type of the response object, to be read directly into.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="request">The request object to serialise as JSON in the request.</param>
        /// <param name="content_type">How the content should be serialized.</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<TResponse>> PostAsync<TRequest, TResponse>(string path, TRequest request, ContentType content_type = ContentType.Body, CancellationToken cancellation_token = default)
        {
            try
            {
                // An unknown content_type throws inside the try, so it comes back as an Error
                // result and is logged as a warning, not thrown to the caller.
                var response = content_type switch
                {
                    ContentType.Body => await _jsonClient.PostWithNormalBodyAsync<TRequest, TResponse>(
                        path, request, cancellation_token).ConfigureAwait(false),
                    ContentType.FormUrlEncoded => await _jsonClient.PostWithFormUrlBodyAsync<TRequest, TResponse>(
                        path, request, cancellation_token).ConfigureAwait(false),
                    _ => throw new ArgumentOutOfRangeException(nameof(content_type), content_type, null)
                };
                return ClientResult.Ok(response);
            }
            catch (Exception ex)
            {
                return (ClientResult<TResponse>)ProcessException(ex);
            }
        }

        /// <summary>
        /// Sends a POST request containing multi-part form data, to the server, serialising the request object including the uploaded file, 
        /// and reading the response object directly using the <c>Json.Net</c> library.
        /// </summary>
        /// <typeparam name="TRequest">The type of the object to be serialised in the request.</typeparam>
        /// <typeparam name="TResponse">The type of the response object, to be read directly into.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="request">The request object to serialise as JSON in the request.</param>
        /// <param name="upload_file">The file to attach to the request.  The attachment name will be taken from the request type declaration of JsonPropertyName.</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<TResponse>> PostAsync<TRequest, TResponse>(string path, TRequest request, UploadFile upload_file, CancellationToken cancellation_token = default)
        {
            // The upload overload always sends multipart form data and takes no content_type
            // choice.
            try
            {
                return ClientResult.Ok(
                    await _jsonClient.PostAsync<TRequest, TResponse>(path, request, upload_file, cancellation_token).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                return (ClientResult<TResponse>)ProcessException(ex);
            }
        }

        /// <summary>
        /// Sends a POST request to the server, reading the response object directly using the <c>Json.Net</c> library.
        /// </summary>
        /// <typeparam name="TResponse">The type of the response object, to be read directly into.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<TResponse>> PostAsync<TResponse>(string path, CancellationToken cancellation_token = default)
        {
            try
            {
                return ClientResult.Ok(
                    await _jsonClient.PostAsync<TResponse>(path, cancellation_token).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                return (ClientResult<TResponse>)ProcessException(ex);
            }
        }


        /// <summary>
        /// Sends a POST request to the server.
        /// </summary>
        /// <typeparam name="TRequest">The type of the object to be serialised in the request.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="request">The request object to serialise as JSON in the request.</param>
        /// <param name="content_type">How the content should be serialized.</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult> PostWithoutResultAsync<TRequest>(string path, TRequest request, ContentType content_type = ContentType.Body, CancellationToken cancellation_token = default)
        {
            try
            {
                switch (content_type)
                {
                    case ContentType.Body:
                        await _jsonClient.PostWithNormalBodyWithoutResultAsync(path, request, cancellation_token).ConfigureAwait(false);
                        break;
                    case ContentType.FormUrlEncoded:
                        await _jsonClient.PostWithFormUrlBodyWithoutResultAsync<TRequest>(path, request, cancellation_token).ConfigureAwait(false);
                        break;
                }
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Sends a POST request to the server.
        /// </summary>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult> PostWithoutResultAsync(string path, CancellationToken cancellation_token = default)
        {
            try
            {
                await _jsonClient.PostWithoutResultAsync(path, cancellation_token).ConfigureAwait(false);
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        #endregion


        #region Put

        /// <summary>
        /// Sends a PUT request to the server, serialising the request object, and reading the response object directly using the <c>Json.Net</c> library.
        /// </summary>
        /// <typeparam name="TRequest">The type of the object to be serialised in the request.</typeparam>
        /// <typeparam name="TResponse">The type of the response object, to be read directly into.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="request">The request object to serialise as JSON in the request.</param>
        /// <param name="content_type">How the content should be serialized.</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<TResponse>> PutAsync<TRequest, TResponse>(string path, TRequest request, ContentType content_type = ContentType.Body, CancellationToken cancellation_token = default)
        {
            try
            {
                var response = content_type switch
                {
                    ContentType.Body => await _jsonClient.PutWithNormalBodyAsync<TRequest, TResponse>(
                        path, request, cancellation_token).ConfigureAwait(false),
                    ContentType.FormUrlEncoded => await _jsonClient.PutWithFormUrlBodyAsync<TRequest, TResponse>(
                        path, request, cancellation_token).ConfigureAwait(false),
                    _ => throw new ArgumentOutOfRangeException(nameof(content_type), content_type, null)
                };
                return ClientResult.Ok(response);
            }
            catch (Exception ex)
            {
                return (ClientResult<TResponse>)ProcessException(ex);
            }
        }

        /// <summary>
        /// Sends a PUT request containing multi-part form data, to the server, serialising the request object including the uploaded file, 
        /// and reading the response object directly using the <c>Json.Net</c> library.
        /// </summary>
        /// <typeparam name="TRequest">The type of the object to be serialised in the request.</typeparam>
        /// <typeparam name="TResponse">The type of the response object, to be read directly into.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="request">The request object to serialise as JSON in the request.</param>
        /// <param name="upload_file">The file to attach to the request.  The attachment name will be taken from the request type declaration of JsonPropertyName.</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<TResponse>> PutAsync<TRequest, TResponse>(string path, TRequest request, UploadFile upload_file, CancellationToken cancellation_token = default)
        {
            try
            {
                return ClientResult.Ok(
                    await _jsonClient.PutAsync<TRequest, TResponse>(path, request, upload_file, cancellation_token).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                return (ClientResult<TResponse>)ProcessException(ex);
            }
        }

        /// <summary>
        /// Sends a PUT request to the server.
        /// </summary>
        /// <typeparam name="TRequest">The type of the object to be serialised in the request.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="request">The request object to serialise as JSON in the request.</param>
        /// <param name="content_type">How the content should be serialized.</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult> PutWithoutResultAsync<TRequest>(string path, TRequest request, ContentType content_type = ContentType.Body, CancellationToken cancellation_token = default)
        {
            try
            {
                switch (content_type)
                {
                    case ContentType.Body:
                        await _jsonClient.PutWithNormalBodyWithoutResultAsync(path, request, cancellation_token).ConfigureAwait(false);
                        break;
                    case ContentType.FormUrlEncoded:
                        await _jsonClient.PutWithFormUrlBodyWithoutResultAsync(path, request, cancellation_token).ConfigureAwait(false);
                        break;
                }
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Sends a PUT request to the server.
        /// </summary>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult> PutWithoutResultAsync(string path, CancellationToken cancellation_token = default)
        {
            try
            {
                await _jsonClient.PutWithoutResultAsync(path, cancellation_token).ConfigureAwait(false);
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        #endregion


        #region Delete

        /// <summary>
        /// Sends a DELETE request to the server, reading the response object directly using the <c>Json.Net</c> library.
        /// </summary>
        /// <typeparam name="TResponse">The type of the response object, to be read directly into.</typeparam>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult<TResponse>> DeleteAsync<TResponse>(string path, CancellationToken cancellation_token = default)
        {
            try
            {
                return ClientResult.Ok(
                    await _jsonClient.DeleteAsync<TResponse>(path, cancellation_token).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                return (ClientResult<TResponse>)ProcessException(ex);
            }
        }


        /// <summary>
        /// Sends a DELETE request to the server.
        /// </summary>
        /// <param name="path">The path under the base url the request is made against e.g. @"api/refined/books/error".</param>
        /// <param name="cancellation_token">A token to allow asynchronous cancellation.</param>
        /// <returns>A task representing the action of making a request to the server.</returns>
        internal async Task<ClientResult> DeleteWithoutResultAsync(string path, CancellationToken cancellation_token = default)
        {
            try
            {
                await _jsonClient.DeleteWithoutResultAsync(path, cancellation_token).ConfigureAwait(false);
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        #endregion


        #region Disposal

        /// <summary>
        /// Dispose of the Api Client.
        /// </summary>
        /// <param name="disposing">Flags whether the object is disposing or is being finalized.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops, so the JSON client is disposed at most
            // once.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // ApiClient owns the JSON client, so it must not be shared with another
                    // ApiClient or used after disposal.
                    _jsonClient.Dispose();
                }
                _isDisposed = true;
            }
        }

        /// <summary>
        /// Dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because Dispose has already released the owned client.
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
