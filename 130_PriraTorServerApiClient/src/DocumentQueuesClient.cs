/*
 * Wraps the document queue REST endpoints under api/queues as typed async calls. Queues can be
 * created, listed, fetched and deleted, and items in a queue can be added with attached files,
 * listed, fetched, claimed, released, deleted and have their files downloaded. Every method gets a
 * fresh HttpClient from BaseClient's CreateHttpClient and sends one request. A typed body is read
 * with ProcessResponseAsync, or only the status is checked with ThrowIfNotSuccess when no body is
 * expected, and the client and response are disposed before the method returns. Items follow a
 * claim workflow: a claim from ClaimItemByIdAsync or ClaimNextItemAsync supplies the claim_id that
 * DeleteItemAsync and ReleaseClaimAsync take.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Server.Api.Contracts.Models;
using PriraTor.Server.Api.Contracts.Requests;
using PriraTor.Server.Api.Contracts.Responses;


namespace PriraTor.Server.Api.Client
{
    /// <summary>
    /// Inherits HTTP client creation, JSON serialisation, response handling and the _logger field
    /// from BaseClient, and adds only endpoint paths and request shapes on top.
    /// </summary>
    public class DocumentQueuesClient : BaseClient, IDocumentQueuesClient
    {
            
        /// <summary>
        /// All three arguments go straight to BaseClient. The paths used below are relative
        /// (api/queues...), so the base_address given here decides which server they reach.
        /// </summary>
        public DocumentQueuesClient(Uri base_address, HttpMessageHandler handler, ILogger logger) : base(base_address, handler, logger)
        {}


        /// <summary>
        /// Add queue to system
        /// </summary>
        public async Task<DocumentQueue> CreateQueueAsync(CreateDocumentQueueRequest request, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                // The request body is the JSON form of the CreateDocumentQueueRequest, and the
                // reply is read back as the created DocumentQueue.
                var content = SerialiseAsJsonHttpContent(request);
                using (var response = await client.PostAsync("api/queues", content, cancellation_token).ConfigureAwait(false))
                {
                    // Returning an awaited result inside the using blocks keeps the response alive
                    // until ProcessResponseAsync has finished reading it. Handing back the
                    // unawaited task would dispose the response first.
                    return await ProcessResponseAsync<DocumentQueue>(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Delete queue from system by id
        /// </summary>
        public async Task DeleteQueueAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                // A Guid in an interpolated string uses the default D format, for example
                // 1b4e28ba-2fa1-11d2-883f-0016d3cca427. Its hex digits and hyphens need no URL
                // escaping in the path.
                using (var response = await client.DeleteAsync($"api/queues/{queue_id}", cancellation_token).ConfigureAwait(false))
                {
                    // No body is expected, so only the status is checked.
                    await ThrowIfNotSuccess(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Get queue from system by id
        /// </summary>
        public async Task<DocumentQueue> GetQueueByIdAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                using (var response = await client.GetAsync($"api/queues/{queue_id}", cancellation_token).ConfigureAwait(false))
                {
                    return await ProcessResponseAsync<DocumentQueue>(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Get queue (metadata) from the system over all
        /// </summary>
        public async Task<IEnumerable<DocumentQueue>> GetQueueListAsync(CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                using (var response = await client.GetAsync($"api/queues", cancellation_token).ConfigureAwait(false))
                {
                    // The list endpoint wraps its queues in an ApiCollectionResponse envelope, and
                    // the caller receives just its Value.
                    var result = await ProcessResponseAsync<ApiCollectionResponse<DocumentQueue>>(response).ConfigureAwait(false);
                    return result.Value;
                }
            }
        }



        /// <summary>
        /// Add an item (and associated files) to the specified queue
        /// </summary>
        public async Task<DocumentQueueItem> CreateItemAsync(Guid queue_id, CreateDocumentQueueItemRequest request, IEnumerable<UploadFile> upload_files, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                _logger.LogDebug("Building multi-part content");
                // One multipart request carries both the item metadata and its files, so the item
                // and its uploads arrive in a single POST.
                var content = new MultipartFormDataContent();

                _logger.LogDebug("Adding item part");
                var item_content = SerialiseAsJsonHttpContent(request);
                // The JSON item part is added first, under the name item, ahead of any file parts.
                content.Add(item_content, "item");
                
                // Each UploadFile becomes one part named file that carries its FileName. An empty
                // sequence sends the item part alone, while a null sequence makes foreach throw
                // NullReferenceException before anything is sent.
                foreach(var file in upload_files)
                {
                    _logger.LogDebug("Adding file part: FileName='" + file.FileName + "'");
                    // StreamContent reads file.Stream from its current position only when the
                    // request body is sent. Each stream must therefore stay open and positioned at
                    // its data until PostAsync completes.
                    var file_content = new StreamContent(file.Stream);
                    // Every file is labelled application/octet-stream, whatever its actual type.
                    file_content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    content.Add(file_content, "file", file.FileName);
                }

                using (var response = await client.PostAsync($"api/queues/{queue_id}/items", content, cancellation_token).ConfigureAwait(false))
                {
                    return await ProcessResponseAsync<DocumentQueueItem>(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Delete an item from the specified queue
        /// </summary>
        public async Task DeleteItemAsync(Guid queue_id, Guid item_id, Guid claim_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                // Deletion carries the claim_id as a query parameter, so the caller supplies the
                // id of a claim, such as one returned by ClaimItemByIdAsync or ClaimNextItemAsync.
                using (var response = await client.DeleteAsync($"api/queues/{queue_id}/items/{item_id}?claim_id={claim_id}", cancellation_token).ConfigureAwait(false))
                {
                    await ThrowIfNotSuccess(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Get the queue item by its id
        /// </summary>
        public async Task<DocumentQueueItem> GetItemByIdAsync(Guid queue_id, Guid item_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                using (var response = await client.GetAsync($"api/queues/{queue_id}/items/{item_id}", cancellation_token).ConfigureAwait(false))
                {
                    return await ProcessResponseAsync<DocumentQueueItem>(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Get queue item (metadata) from the system over all
        /// </summary>
        public async Task<IEnumerable<DocumentQueueItem>> GetItemListAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                using (var response = await client.GetAsync($"api/queues/{queue_id}/items", cancellation_token).ConfigureAwait(false))
                {
                    // The items of one queue are unwrapped from the envelope the same way as in
                    // GetQueueListAsync.
                    var result = await ProcessResponseAsync<ApiCollectionResponse<DocumentQueueItem>>(response).ConfigureAwait(false);
                    return result.Value;
                }
            }
        }


        /// <summary>
        /// Returns a queue item that has been locked for the calling user, or returns NotFound if item is already locked or the queue is empty
        /// </summary>
        public async Task<DocumentQueueItemAndClaim> ClaimItemByIdAsync(Guid queue_id, Guid item_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                // A POST with null content sends no request body, so the item to claim is
                // identified only by the path.
                using (var response = await client.PostAsync($"api/queues/{queue_id}/items/{item_id}/claim", null, cancellation_token).ConfigureAwait(false))
                {
                    return await ProcessResponseAsync<DocumentQueueItemAndClaim>(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Returns a queue item that has been locked for the calling user, or returns NotFound if there aren't any items in the queue suitable for the user
        /// </summary>
        public async Task<DocumentQueueItemAndClaim> ClaimNextItemAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                // Unlike ClaimItemByIdAsync, no item id is given. Posting to the queue's claims
                // collection leaves the choice of item to the server, and the returned
                // DocumentQueueItemAndClaim carries both the item and the claim.
                using (var response = await client.PostAsync($"api/queues/{queue_id}/claims", null, cancellation_token).ConfigureAwait(false))
                {
                    return await ProcessResponseAsync<DocumentQueueItemAndClaim>(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Remove the queue item from the user's claimed set
        /// </summary>
        public async Task ReleaseClaimAsync(Guid queue_id, Guid claim_id, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                // The claim is addressed by claim_id under the queue's claims collection, the same
                // collection ClaimNextItemAsync posts to.
                using (var response = await client.DeleteAsync($"api/queues/{queue_id}/claims/{claim_id}", cancellation_token).ConfigureAwait(false))
                {
                    await ThrowIfNotSuccess(response).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Downloads the document-file (file within a queue document) specified
        /// </summary>
        public async Task DownloadFileByIdAsync(Guid queue_id, Guid item_id, Guid file_id, Stream output_stream, CancellationToken cancellation_token = default(CancellationToken))
        {
            using (var client = CreateHttpClient())
            {
                using (var response = await client.GetAsync($"api/queues/{queue_id}/items/{item_id}/files/{file_id}", cancellation_token).ConfigureAwait(false))
                {
                    // ThrowIfNotSuccess runs before the body stream is opened, ahead of any write
                    // to output_stream.
                    await ThrowIfNotSuccess(response).ConfigureAwait(false);
                    using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        _logger.LogInformation("Copying file content to output stream");
                        // Bytes are appended at output_stream's current position, and the stream
                        // is left open and not rewound. The caller owns it and must reset Position
                        // before reading back what was written.
                        await stream.CopyToAsync(output_stream).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
