/*
 * Moves an item to another open queue and records the move in two places. The item and target
 * queue are loaded and checked, any claim is released, and the routed change is committed. A
 * routed notification is then raised. Finally, the file store's history gets a routed entry that
 * names the source and target queues and the indexing pages serving their queue types.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using PriraTor.WebApps.Indexing.Notifications;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class RouteItemCommandHandler : IRequestHandler<RouteItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly INotificationsBulkhead _notifications;
    private readonly IFileStorageRepository _fileStorage;
    private readonly IPageManagementService _pageManagement;
    private readonly ILogger _logger = Log.ForContext<RouteItemCommandHandler>();

    public RouteItemCommandHandler(IRepository<IDomainEvent> repository, INotificationsBulkhead notifications, 
        IFileStorageRepository fileStorage, IPageManagementService pageManagement)
    {
        _pageManagement = pageManagement;
        _repository = repository;
        _notifications = notifications;
        _fileStorage = fileStorage;
    }

    public async Task Handle(RouteItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item is null) throw new InvalidOperationException("Item could not be found");

        var targetQueue = _repository.Get<Domain.Queue.Queue>(request.TargetQueue);
        if (targetQueue is null) throw new InvalidOperationException("Queue could not be found");
        if (targetQueue.State != State.Open) throw new InvalidOperationException("Queue is not open");

        // The source queue id is captured before Routed is applied, so the history entry can name
        // the queue the item left.
        var sourceQueue = item.QueueId;
        
        // A claimed item is released first, so the item reaches Routed without a claim.
        if (item.Claimed is not null) item.Release();
        
        item.Routed(request.TargetQueue, request.UserId, request.Comments);
        // The routed state is committed before the notification and the file history, so a failure
        // in either of those leaves the routing in place.
        await _repository.UnitOfWork.Commit(cancellationToken);

        dispatchNotification(item, request.UserId, request.Comments);

        await addFileRoutedEvent(item, request.UserId, sourceQueue, request.TargetQueue, request.Comments);
    }
    
    private async System.Threading.Tasks.Task addFileRoutedEvent(Domain.Item.Item item, string requestUserId, Guid sourceQueueId, Guid targetQueueId, string comments = null)
    {
        // The file's history gets the routed entry, naming the indexing pages whose queue types hold the source and
        // target queues (as the process managers' route handler does, with the queues' types from the domain).
        var bundle = _fileStorage.Get(item.FileId);
        // A missing file bundle only logs a warning and returns, while the routing itself is
        // already committed.
        if (bundle == null)
        {
            _logger.Warning("Failed to find file {fileId}", item.FileId);
            return;
        }

        var sourceQueue = _repository.Get<Domain.Queue.Queue>(sourceQueueId);
        var targetQueue = _repository.Get<Domain.Queue.Queue>(targetQueueId);
        // Only pages implementing IIndexingPage are searched. For each queue, the first page
        // listing a queue type id equal to that queue's type is chosen, and no match gives a null
        // page id.
        var pages = _pageManagement.GetPages().OfType<PriraTor.WebApps.Administration.Pages.Indexing.IIndexingPage>().ToList();
        var sourcePage = pages.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == sourceQueue.QueueType));
        var targetPage = pages.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == targetQueue.QueueType));

        // For example, routing from a queue of type A to one of type B, where only one page lists
        // A, records that page as the source and null as the target.
        bundle.History.Add(new PriraTor.WebApps.Indexing.Domain.History.ItemRoutedEvent(sourcePage?.Id, targetPage?.Id, sourceQueueId, targetQueueId, comments, requestUserId));

        // The history entry is stored only once this commit runs.
        await _fileStorage.Commit();
    }

    private void dispatchNotification(Domain.Item.Item item, string userId, string comments)
    {
        _logger.Debug("Requested dispatching of notification for routed item");
        _notifications.Routed(item.Id, userId, comments);
    }
}
