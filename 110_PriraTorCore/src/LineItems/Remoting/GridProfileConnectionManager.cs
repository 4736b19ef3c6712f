/*
 * Wraps the line-items client calls for one grid profile in blocking methods. Each public method
 * hands a lambda to ExecuteRequest, which builds a fresh client for that single call, runs the
 * async request on the thread pool and waits for it. The method then checks ApiResult.Success,
 * sends a warning naming the document and the server's error if it failed, and returns the result
 * unchanged. The Offline flag is the state shared across calls: every request clears it and only
 * an AuthorityServerOfflineException sets it, so it reflects the latest call.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.AuthorityServer.Http.Resilience;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.Primitives.Results;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridProfileConnectionManager
    {
        /// <summary>
        /// Maps a client to its pending async call, so ExecuteRequest can create and dispose the
        /// client while each caller supplies only the endpoint and its arguments.
        /// </summary>
        private delegate Task<TResult> ClientRequest<TResult>(ILineItemsClient client);

        /// <summary>
        /// Every request sends this id, so one manager instance only ever touches documents of one
        /// profile.
        /// </summary>
        private readonly Guid _profileId;
        private readonly ILogger _logger;
        private readonly ILineItemsClientFactory _clientFactory;
        private readonly IServerOfflineHandler _offlineHandler;
        private readonly IGridProfileWarningHandler _warningHandler;
        
        private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(30);

        /// <summary>
        /// True only after the most recent request failed with AuthorityServerOfflineException; any
        /// other exception leaves it false.
        /// </summary>
        public bool Offline { get; private set; }

        public GridProfileConnectionManager(Guid profile_id, ILogger logger, ILineItemsClientFactory client_factory,
            IServerOfflineHandler offline_handler, IGridProfileWarningHandler warning_handler)
        {
            _profileId = profile_id;
            _logger = logger;
            _clientFactory = client_factory;
            _offlineHandler = offline_handler;
            _warningHandler = warning_handler;
        }

        private TResult ExecuteRequest<TResult>(ClientRequest<TResult> request)
        {
            // Cleared up front so that a success, or a failure that is not an offline failure,
            // does not leave an earlier offline state behind.
            Offline = false;

            using ILineItemsClient line_items_client = _clientFactory.CreateLineItemsClient(options =>
            {
                // This is a reference comparison with the shared no-retry instance. When that
                // handler is in use, no retry strategy is attached; otherwise a retry strategy is
                // built around the handler given to the constructor.
                if (_offlineHandler != ServerOfflineNoRetryHandler.Instance)
                {
                    options.RetryStrategy = new ServerOfflineRetryStrategy(_offlineHandler);
                }
            });

            try
            {
                // Task.Run runs the async call on the thread pool, away from the caller's
                // synchronization context, and the caller then blocks on it.
                // GetAwaiter().GetResult() rethrows the original exception rather than an
                // AggregateException, which is what lets the catch below match.
                var task = Task.Run(() => request(line_items_client));
                return task.GetAwaiter().GetResult();
            }
            catch (AuthorityServerOfflineException)
            {
                // Set before rethrowing so callers that catch the exception can read Offline; the
                // using declaration still disposes the client.
                Offline = true;
                throw;
            }
        }

        /// <summary>
        /// A failure is reported twice, as a warning through the handler and in the returned
        /// result. Exceptions thrown out of ExecuteRequest skip the warning entirely.
        /// </summary>
        public ApiResult<InputDocument> CreateInputDocument(InputDocument input_document)
        {
            var result = ExecuteRequest<ApiResult<InputDocument>>(client =>
            {
                return client.CreateInputDocumentAsync(_profileId, input_document);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Create input document '{input_document.Name}' failed. Error = {result.ErrorMessage}");
            }

            return result;
        }

        public ApiResult<OutputDocument> CreateOutputDocument(OutputDocument output_document)
        {
            var result = ExecuteRequest<ApiResult<OutputDocument>>(client =>
            {
                return client.CreateOutputDocumentAsync(_profileId, output_document);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Create output document '{output_document.Name}' failed. Error = {result.ErrorMessage}");
            }

            return result;
        }

        public ApiResult<InputDocument> DeleteInputDocument(InputDocument input_document)
        {
            var result = ExecuteRequest<ApiResult<InputDocument>>(client =>
            {
                return client.DeleteInputDocumentAsync(_profileId, input_document);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Delete input document '{input_document.Name}' failed. Error = {result.ErrorMessage}");
            }

            return result;
        }

        public ApiResult<OutputDocument> DeleteOutputDocument(OutputDocument output_document)
        {
            var result = ExecuteRequest<ApiResult<OutputDocument>>(client =>
            {
                return client.DeleteOutputDocumentAsync(_profileId, output_document);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Delete output document '{output_document.Name}' failed. Error = {result.ErrorMessage}");
            }

            return result;
        }

        /// <summary>
        /// Both filters are optional and forwarded as given; when omitted they reach the client
        /// call as null.
        /// </summary>
        public ApiResult<IEnumerable<InputDocument>> GetInputDocuments(DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null)
        {
            var result = ExecuteRequest<ApiResult<IEnumerable<InputDocument>>>(client =>
            {
                return client.GetInputDocumentsAsync(_profileId, created_after, modified_after);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Fetch input documents failed. Error = {result.ErrorMessage}");
            }

            return result;
        }

        public ApiResult<IEnumerable<OutputDocument>> GetOutputDocuments(DateTimeOffset? created_after = null, DateTimeOffset? modified_after = null)
        {
            var result = ExecuteRequest<ApiResult<IEnumerable<OutputDocument>>>(client =>
            {
                return client.GetOutputDocumentsAsync(_profileId, created_after, modified_after);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Fetch output documents failed. Error = {result.ErrorMessage}");
            }

            return result;
        }

        public ApiResult<InputDocument> UpdateInputDocument(InputDocument input_document)
        {
            var result = ExecuteRequest<ApiResult<InputDocument>>(client =>
            {
                return client.UpdateInputDocumentAsync(_profileId, input_document);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Update input document '{input_document.Name}' failed. Error = {result.ErrorMessage}");
            }

            return result;
        }

        public ApiResult<OutputDocument> UpdateOutputDocument(OutputDocument output_document)
        {
            var result = ExecuteRequest<ApiResult<OutputDocument>>(client =>
            {
                return client.UpdateOutputDocumentAsync(_profileId, output_document);
            });

            if (!result.Success)
            {
                _warningHandler.DisplayWarning($"Update output document '{output_document.Name}' failed. Error = {result.ErrorMessage}");
            }

            return result;
        }
    }
}
