/*
 * Resolves which queue a user gets for an indexing page or queue type, merges one queue into
 * another, and adds uploaded files to queues as new items. Pages and their queue types come from
 * the page management service. Queue and item rows are read from the indexing read model, and
 * changes go out as mediator commands. A lookup goes from a page or type id through
 * getQueueForType, which handles personal and shared types separately and queries by queue name
 * over queuesForType. GetDefaultQueueForPage then checks the result for view permission.
 * GetQueueName is a static helper that builds a display name from a queue and its type.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using Microsoft.Extensions.Logging;
using System.Security.Claims;
using System.Security.Principal;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Services
{
    public class QueueService : IQueueService
    {
        private readonly IFileCreationFacade _filesystemFacade;
        private readonly ItemService _itemService;
        private readonly ILogger _logger;
        private readonly IMediator _mediator;
        private readonly IPageManagementService _pageManagement;
        private readonly IndexingReadContext _readModel;
        private readonly IPermissionsService _permissions;

        public QueueService(IndexingReadContext readModel,
                            IPageManagementService pageManagement,
                            ItemService itemService,
                            IFileStorageRepository fileStorage,
                            IMediator mediator,
                            ILogger<QueueService> logger,
                            IPermissionsService permissions,
                            IFileCreationFacade filesystemFacade)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
            _itemService = itemService;
            _mediator = mediator;
            _logger = logger;
            _permissions = permissions;
            _filesystemFacade = filesystemFacade;
        }

        /// <summary>
        /// Picks the page's default queue type and resolves its queue, falling back to non-default
        /// types when that queue is missing or the principal may not view it. Throws
        /// ArgumentNullException when pageId is null or matches no indexing page, and returns null
        /// when the page has no queue types.
        /// </summary>
        public async Task<Guid?> GetDefaultQueueForPage(string pageId, CancellationToken ct, IPrincipal? principal = null)
        {
            var page = getPage(pageId) ?? throw new ArgumentNullException(nameof(pageId), "Page does not exist");
            // Prefers the first type marked Default and not Deleted, otherwise the first type in
            // the list whatever its flags. For types [A (default, deleted), B] the first clause
            // finds nothing, so A is chosen by the second.
            var type = page.QueueTypes.FirstOrDefault(q => q.Default && !q.Deleted) ?? page.QueueTypes.FirstOrDefault();

            if (type == null)
            {
                _logger.LogWarning("No queues configured for page");
                return null;
            }

            var queue = await getQueueForType(type, ct, principal);

            // if the queue for the type doesn't exist, or the user doesn't have permission to view the queue, try
            // looking for another queue of a type which the user does have permission to view
            if (!queue.HasValue || 
                !_permissions.Authorize(principal, 
                                        IndexingResource.ForQueue(queue.Value),
                                        "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            {
                // Tries the non-default types in page order and stops at the first that yields a
                // queue the principal may view; deleted types are not skipped here. If none
                // qualifies, the value found for the chosen type is returned unchanged.
                foreach (var qType in page.QueueTypes.Where(q => !q.Default))
                {
                    // A personal type with a null principal yields null here, while a type that is
                    // neither personal nor shared throws out of this loop.
                    var q = await getQueueForType(qType, ct, principal);
                    if (q.HasValue &&
                        _permissions.Authorize(principal,
                            IndexingResource.ForQueue(q.Value),
                            "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
                    {
                        // Exit the loop if a suitable queue if found
                        queue = q; break;
                    }
                }
            }

            _logger.LogDebug("Best default found. Returning queue for type {@type}", type);
            return queue;
        }

        /// <summary>
        /// Searches the queue types of every indexing page, so the first page holding the id wins.
        /// An unknown id logs a warning and completes with null instead of throwing.
        /// </summary>
        public Task<Guid?> GetQueueForType(Guid typeId,
                                           CancellationToken ct = default,
                                           IPrincipal? principal = null)
        {
            var type = _pageManagement.GetPages().OfType<IIndexingPage>()
                                      .SelectMany(t => t.QueueTypes).FirstOrDefault(t => t.Id == typeId);
            if (type != null)
            {
                // getQueueForType checks to see whether the user has permission to view the queue,
                // so this method returns null if the user does not have suitable permission
                return getQueueForType(type, ct, principal);
            }

            _logger.LogWarning("Failed to find queue type for provided id {typeId}", typeId);
            return Task.FromResult<Guid?>(null);
        }

        /// <summary>
        /// Closes the source queue unless it is already closed, then moves its items to the target
        /// with ignoreState set, so the item's state does not block the move. Items are loaded into
        /// a list first, so the moves run one at a time over a fixed snapshot.
        /// </summary>
        public async Task MergeQueues(Guid sourceId, Guid targetId, CancellationToken ct)
        {
            var source = await _readModel.Queues.FirstOrDefaultAsync(q => q.Id == sourceId, ct);

            _logger.LogDebug("Closing source queue {queueId}", sourceId);
            if (source.Status != QueueStatus.Closed)
            {
                await _mediator.Send(new CloseQueueCommand(sourceId), ct);
            }
            _logger.LogDebug("Queue {queueId} closed, moving items", sourceId);

            var items = await _readModel.Items.Where(i => i.Queue.Id == sourceId).ToListAsync(ct);
            foreach (var item in items)
            {
                _logger.LogDebug("Moving item {itemId} to queue {queueId}", item.Id, targetId);
                await _itemService.MoveToQueue(item.Id, targetId, ct, ignoreState: true);
            }
        }

        /// <summary>
        /// Checks that the queue exists before storing anything, so an unknown id throws without
        /// creating a file. The file is stored first because the item command needs its id. The
        /// item size is data.Length, read after storing, so the stream must support Length.
        /// </summary>
        public async Task<Guid> UploadFileToQueue(string name, Stream data, Guid queueId, IMetadataCollection? metadata = null)
        {
            if (!await _readModel.Queues.AnyAsync(q => q.Id == queueId))
            {
                throw new InvalidOperationException($"Queue {queueId} does not exist");
            }

            var file = await _filesystemFacade.Create(data, name, metadata);

            var itemId = await _mediator.Send(new CreateItemCommand(null, queueId,
                                                                    file.Id, name, data.Length));

            _logger.LogDebug("Added file {fileId} to queue {queueId} as item {itemId}",
                             file.Id, queueId, itemId);
            return itemId;
        }

        private IQueryable<QueueDto> queuesForType(IQueueType queueType)
        {
            // Every queue of the type, whatever its name or status; callers narrow it.
            return _readModel.Queues.Where(q => q.TypeId == queueType.Id);
        } 

        private async Task<Guid?> getQueueForType(IQueueType type, CancellationToken ct, IPrincipal? principal = null)
        {

            // A personal queue name is derived from the principal, so without one this gives null
            // and never reaches getPersonalQueue's check.
            switch (type)
            {
                case PersonalQueueType personalQueueType:
                    return principal != null ? await getPersonalQueue(personalQueueType, principal, ct) : 
                                               null;
                case SharedQueueType:
                    return await getSharedQueue(type, ct, principal);
                default:
                    // You can only insert personal or shared types, so any other
                    // type is unexpected.
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        private async Task<Guid?> getSharedQueue(IQueueType type, CancellationToken ct, IPrincipal? user)
        {
            // this is shared queues, not personal. means it is checked by all users, unlike a user's personal queue.

            var defaultQuery = queuesForType(type)
                .Where(q => q.Status != QueueStatus.Closed && q.Name == "default");
            // Loads every open queue of this type named default; when several exist, the first row
            // returned is used.
            var queue = await defaultQuery
                .ToListAsync(ct);

            // When the list is empty, null is returned so other types can be tried.
            return queue.Any() ? queue.FirstOrDefault()?.Id : 
                                  null;
        }

        private async Task<Guid?> getPersonalQueue(IQueueType personalQueueType, IPrincipal? principal,
                                                   CancellationToken ct)
        {
            // Callers only pass a non-null principal, so in practice this throws for
            // unauthenticated identities.
            if ((principal == null) || !principal.Identity.IsAuthenticated)
                throw new InvalidOperationException("Unable to locate personal queue for invalid user");

            // Service accounts do not have personal queues
            if (principal.Identity is ClaimsIdentity claimsIdent && claimsIdent.HasClaim(c => c.Type == "http://norvetra.prirator.com.au/security/claims/serviceAccount"))
                return null;

            // The expected queue name comes from the principal. An exact match is tried first,
            // then a comparison of the lowercased stored name with it, both excluding closed
            // queues.
            var queueForUser = PersonalQueueType.GetQueueForUser(principal);
            var queue = await queuesForType(personalQueueType)
                        .Where(q => q.Name == queueForUser && q.Status != QueueStatus.Closed)
                        .FirstOrDefaultAsync(ct);
            if (queue == null)
            {
                queue = await queuesForType(personalQueueType)
                        .Where(q => q.Name.ToLower() == queueForUser && q.Status != QueueStatus.Closed)
                        .FirstOrDefaultAsync(ct);
            }
                       
            return queue?.Id;
        }

        private IIndexingPage getPage(string pageId)
        {
            // An unmatched id gives null, which GetDefaultQueueForPage turns into an exception.
            if (pageId == null) throw new ArgumentNullException(nameof(pageId));
            return _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.Id == pageId);
        }
        /// <summary>
        /// Personal queues show their own name. A shared queue named default shows only the type
        /// name, and other shared queues show both, so type Invoices with queue Urgent gives
        /// Invoices - Urgent.
        /// </summary>
        public static string GetQueueName(QueueDto queue, IQueueType type)
        {
            // rename default shared queue to nameless, named shared queues as type name - queue name

            switch (type)
            {
                case PersonalQueueType:
                    return queue.Name ?? "";

                case SharedQueueType shared:
                    if (queue.Name == "default")
                        return shared.Name ?? "";
                    else
                        return shared.Name + " - " + queue.Name;

                default:
                    return "Unknown Queue";
            }
        }
    }
}
