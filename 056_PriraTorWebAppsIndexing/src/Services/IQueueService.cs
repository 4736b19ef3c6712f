using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Metadata;
using MediatR;
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Services;

/// <summary>
/// Both queue lookups return nullable ids, so callers must handle a page or queue type without a
/// queue. Their principal parameter is optional and defaults to null, as does the upload metadata.
/// </summary>
public interface IQueueService
{
    /// <summary>
    ///     Gets the default queue for page.
    /// </summary>
    /// <returns>The default queue for page.</returns>
    /// <param name="pageId">Page identifier.</param>
    /// <param name="ct">Cancellation token.</param>
    Task<Guid?> GetDefaultQueueForPage(string pageId, CancellationToken ct, IPrincipal principal = null);

    /// <summary>
    ///     Gets the queue for queuetype.
    /// </summary>
    /// <returns>The queue for type.</returns>
    /// <param name="typeId">Type identifier.</param>
    /// <param name="ct">Cancellation token.</param>
    Task<Guid?> GetQueueForType(Guid typeId, CancellationToken ct, IPrincipal principal = null);    

    /// <summary>
    ///     Merges the queue into the target.
    /// </summary>
    /// <returns>The queues.</returns>
    /// <param name="sourceId">Source queue.</param>
    /// <param name="targetId">Target queue.</param>
    /// <param name="ct">Cancellation Token.</param>
    Task MergeQueues(Guid sourceId, Guid targetId, CancellationToken ct);

    /// <summary>
    ///     Uploads a file to the queue
    /// </summary>
    /// <returns>File ID</returns>
    /// <param name="name">Name.</param>
    /// <param name="data">Data.</param>
    /// <param name="queueId">Queue ID.</param>
    Task<Guid> UploadFileToQueue(string name, Stream data, Guid queueId, IMetadataCollection metadata = null);
}
