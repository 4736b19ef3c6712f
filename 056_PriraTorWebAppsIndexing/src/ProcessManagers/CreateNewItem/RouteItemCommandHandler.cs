/*
 * Routes an item into another queue and records the move. Handle loads the item and the target
 * queue from the event repository, refuses a missing item, a missing queue or a queue that is not
 * open, then releases any claim, moves and enqueues the item, and commits. Only after that commit
 * does it send a routed notification and append a history entry to the item's file bundle. The
 * history step reads the read model and the page list to find the page for each queue. A failure
 * after the commit leaves the move itself saved.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.History;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using PriraTor.WebApps.Indexing.Notifications;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem
{
    internal class RouteItemCommandHandler : IRequestHandler<RouteItemCommand>
    {
        private readonly ILogger _logger = Log.ForContext<RouteItemCommandHandler>();
        private readonly IRepository<IDomainEvent> _repository;
        private readonly INotificationsBulkhead _notifications;
        private readonly IFileStorageRepository _fileStorage;
        private readonly IPageManagementService _pageManagement;
        private readonly IndexingReadContext _readModel;

        public RouteItemCommandHandler(IRepository<IDomainEvent> repository, INotificationsBulkhead notifications, IFileStorageRepository fileStorage, IPageManagementService pageManagement, IndexingReadContext readModel)
        {
            _pageManagement = pageManagement;
            _repository = repository;
            _notifications = notifications;
            _fileStorage = fileStorage;
            _readModel = readModel;
        }
        
        /// <summary>
        /// Each check throws InvalidOperationException before the item is changed, so a rejected
        /// request commits nothing.
        /// </summary>
        public async Task Handle(RouteItemCommand request, CancellationToken cancellationToken)
        {
            var item = _repository.Get<Item>(request.ItemId);

            if (item == null)
            {
                throw new System.InvalidOperationException("Item could not be found");
            }

            var targetQueue = _repository.Get<Queue>(request.TargetQueue);

            if (targetQueue == null)
            {
                throw new System.InvalidOperationException("Queue could not be found");
            }

            if (targetQueue.State != State.Open)
            {
                throw new System.InvalidOperationException("Queue is not open");
            }

            // Read before Move runs, so the history entry can name the queue the item was routed
            // from.
            var sourceQueue = item.QueueId;

            // Release Claim
            if (item.Claimed != null)
            {
                item.Release();
            }

            item.Move(request.TargetQueue);
            item.Enqueue();

            // Release, Move and Enqueue are persisted together in this single commit; the
            // notification and history below only run if it succeeds.
            await _repository.UnitOfWork.Commit(cancellationToken);

            dispatchNotification(item, request.UserId, request.Comments);

            await addFileRoutedEvent(item, request.UserId, sourceQueue, request.TargetQueue, request.Comments);

            return;
        }

        /// <summary>
        /// Resolves a page for the source and target queues and appends an ItemRoutedEvent to the
        /// file bundle's history, committed through the file store separately from the item
        /// repository. If no bundle exists for the item's file, it logs a warning and records
        /// nothing. Either page id may be null.
        /// </summary>
        private async Task addFileRoutedEvent(Item item, string requestUserId, Guid sourceQueueId, Guid targetQueueId, string comments = null)
        {
            var fileId = item.FileId;

            var bundle = _fileStorage.Get(fileId);

            if (bundle == null)
            {
                _logger.Warning("Failed to find file {fileId}", fileId);
                return;
            }

            // FirstOrDefault can return null here; a missing queue matches no page below.
            var sourceQueue = _readModel.Queues.Where(q => q.Id == sourceQueueId)
                .FirstOrDefault();

            var targetQueue = _readModel.Queues.Where(q => q.Id == targetQueueId)
                .FirstOrDefault();

            // find appropriate pages
            var pages = _pageManagement.GetPages();

            // Takes the first indexing page that lists the queue's type; if none does, the page id
            // in the history entry is null.
            var sourcePage = pages
                .OfType<IIndexingPage>()
                .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == sourceQueue?.TypeId));

            var targetPage = pages
                .OfType<IIndexingPage>()
                .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == targetQueue?.TypeId));

            bundle.History.Add(new ItemRoutedEvent(
                sourcePage?.Id,
                targetPage?.Id,
                sourceQueueId, 
                targetQueueId,
                comments, requestUserId));

            await _fileStorage.Commit();
        }
        
        /// <summary>
        /// Hands the notification to the bulkhead service with the item id, user and comments;
        /// nothing here waits for or checks delivery.
        /// </summary>
        private void dispatchNotification(Item item, string userId, string? comments)
        {
            _logger.Debug("Requested dispatching of notification for routed item");

            _notifications.Routed(item.Id, userId, comments);
        }
    }
}
