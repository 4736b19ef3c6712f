/*
 * Queues a specific stage, named by the command, on a processor for its action. The action is
 * resolved first, then the processor's own action id is compared with the command's, and finally
 * the stage id is looked up among the action's stages. If any of these checks fails, the processor
 * is failed and the change committed. The stage is found by id only, so its Disabled flag is not
 * consulted, unlike in the first-stage handler. When all checks pass, the stage is queued and
 * committed.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class QueueNextProcessorStageV2CommandHandler : IRequestHandler<QueueNextProcessorV2StageCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IActionLocator _locator;
    private readonly ILogger _logger;

    public
        QueueNextProcessorStageV2CommandHandler(IActionLocator locator,
            IRepository<IDomainEvent> repository,
            ILogger<QueueNextProcessorStageV2CommandHandler> logger)
    {
        _locator = locator;
        _repository = repository;
        _logger = logger;
    }

    public async Task Handle(QueueNextProcessorV2StageCommand request, CancellationToken cancellationToken)
    {
        var actionId = request.ActionId;
        var processorId = request.ProcessorId;
        var action = _locator.For(actionId);
        if (action == null)
        {
            _logger.LogError("No action found for {actionId}", actionId);
            await failed(processorId, cancellationToken);

            return;
        }

        var processor = getProcessor(processorId);
        // A processor whose action differs from the command's is failed, so it is never queued on
        // a stage of another action.
        if (actionId != processor.ActionId)
        {
            _logger.LogError("Requested actionId {actionId} does not match processor ({processorAction})", actionId,
                processor.ActionId);
            await failed(processorId, cancellationToken);

            return;
        }

        // Stage ids are matched only within this action's stages, so an id that belongs to another
        // action counts as not found and fails the processor.
        var stage = action.Stages.FirstOrDefault(s => s.Id == request.StageId);
        if (stage == null)
        {
            _logger.LogWarning("Stage not found");
            await failed(processorId, cancellationToken);

            return;
        }

        _logger.LogDebug("Queueing stage {stageId} of action {actionId} for processor {processorId}", stage.Id, actionId,
            processorId);

        // QueueStage records the stage on the aggregate, and the commit below persists it.
        processor.QueueStage(stage.Id);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private async Task failed(Guid processorId, CancellationToken cancellationToken)
    {
        // Fail is skipped when the processor cannot be loaded; the commit runs either way.
        getProcessor(processorId)?.Fail();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private Domain.Aggregates.ProcessorV2.ProcessorV2 getProcessor(Guid processorId)
    {
        return _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(processorId);
    }

    private async Task completed(Guid processorId, CancellationToken cancellationToken)
    {
        _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(processorId)?.Complete(false);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
