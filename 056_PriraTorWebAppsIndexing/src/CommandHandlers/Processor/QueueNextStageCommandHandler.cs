/*
 * Advances a processor to the next stage of its configured action, or ends it. Handle loads the
 * processor, its item and the item's queue, finds the indexing page serving the queue's type, and
 * picks the action whose Id string equals the processor payload's ActionId. It then chooses the
 * stage after the last one the processor has run. Each path ends with exactly one commit.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Processor;

public class QueueNextStageCommandHandler : IRequestHandler<QueueNextStageCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IPageManagementService _pageManagement;

    public QueueNextStageCommandHandler(IRepository<IDomainEvent> repository, IPageManagementService pageManagement)
    {
        _repository = repository;
        _pageManagement = pageManagement;
    }

    public async Task Handle(QueueNextStageCommand request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Processor.Processor>(request.Id);

        var item = _repository.Get<Domain.Item.Item>(processor.ItemId);

        // Invalid and Failed items end processing without queuing any stage or marking the item
        // indexed.
        if (item.Status == ItemStatus.Invalid)
        {
            processor.FinishProcessing();
            await _repository.UnitOfWork.Commit(cancellationToken);
            return;
        }

        if (item.Status == ItemStatus.Failed)
        {
            processor.FinishProcessing();
            await _repository.UnitOfWork.Commit(cancellationToken);
            return;
        }

        var queue = _repository.Get<Domain.Queue.Queue>(item.QueueId);

        var page = getPage(queue.QueueType);

        var action = page.Actions.FirstOrDefault(a => a.Id.ToString() == processor.Payload.ActionId);

        IProcessorStage stageToQueue;

        if (!processor.Stages.Any())
            stageToQueue = action.Stages.FirstOrDefault();
        else
        {
            var lastStage = processor.Stages.Last();

            // Follows the action's configured order: with stages A, B, C and B as the last run,
            // SkipWhile stops at B, Skip(1) drops it and C is returned; after C, or if the last Id
            // is not in the action, the result is null.
            stageToQueue = action.Stages.SkipWhile(stage => stage.Id != lastStage.Id).Skip(1).FirstOrDefault();
        }

        // Running out of stages marks the item indexed and finishes the processor in the same
        // commit.
        if (stageToQueue == null)
        {
            item.Indexed(null);

            processor.FinishProcessing();
        }
        else
            processor.StartStage(stageToQueue.Id);

        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private IIndexingPage getPage(Guid queueType)
    {
        var page =_pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queueType));

        return page;
    }
}
