// Missing from the shipped part: the interface DocumentQueuesClient implements, from its public members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Server.Api.Contracts.Models;
using PriraTor.Server.Api.Contracts.Requests;

namespace PriraTor.Server.Api.Client
{
    /// <summary>
    /// Every call takes an optional cancellation token and returns a Task; claims link an item to
    /// its deletion.
    /// </summary>
    public interface IDocumentQueuesClient
    {
        Task<DocumentQueue> CreateQueueAsync(CreateDocumentQueueRequest request, CancellationToken cancellation_token = default(CancellationToken));
        Task DeleteQueueAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<DocumentQueue> GetQueueByIdAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<IEnumerable<DocumentQueue>> GetQueueListAsync(CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// Creates the item from the request and the files to upload, in a single call.
        /// </summary>
        Task<DocumentQueueItem> CreateItemAsync(Guid queue_id, CreateDocumentQueueItemRequest request, IEnumerable<UploadFile> upload_files, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// Needs claim_id as well as the item; the claim comes from the DocumentQueueItemAndClaim
        /// returned by ClaimItemByIdAsync or ClaimNextItemAsync.
        /// </summary>
        Task DeleteItemAsync(Guid queue_id, Guid item_id, Guid claim_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<DocumentQueueItem> GetItemByIdAsync(Guid queue_id, Guid item_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<IEnumerable<DocumentQueueItem>> GetItemListAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<DocumentQueueItemAndClaim> ClaimItemByIdAsync(Guid queue_id, Guid item_id, CancellationToken cancellation_token = default(CancellationToken));
        Task<DocumentQueueItemAndClaim> ClaimNextItemAsync(Guid queue_id, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// Gives up a claim by its id and queue alone, without naming the item.
        /// </summary>
        Task ReleaseClaimAsync(Guid queue_id, Guid claim_id, CancellationToken cancellation_token = default(CancellationToken));
        /// <summary>
        /// Writes the file into output_stream, which the caller supplies and keeps; the Task itself
        /// returns no data.
        /// </summary>
        Task DownloadFileByIdAsync(Guid queue_id, Guid item_id, Guid file_id, Stream output_stream, CancellationToken cancellation_token = default(CancellationToken));
    }
}
