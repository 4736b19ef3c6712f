/*
 * Queues the first enabled stage of a processor's action. The action is resolved from the
 * command's action id. A missing action fails the processor, an action with no enabled stage
 * completes it, and an action id that differs from the processor's own fails it. The failure and
 * completion branches commit their change and return without queueing. Otherwise the first enabled
 * stage is queued on the processor and committed.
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

public class QueueFirstProcessorV2StageCommandHandler : IRequestHandler<QueueFirstProcessorV2StageCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IActionLocator _locator;
    private readonly ILogger _logger;

    public QueueFirstProcessorV2StageCommandHandler(IRepository<IDomainEvent> repository, IActionLocator locator,
        ILogger<QueueFirstProcessorV2StageCommandHandler> logger)
    {
        _repository = repository;
        _locator = locator;
        _logger = logger;
    }

    public async Task Handle(QueueFirstProcessorV2StageCommand request, CancellationToken cancellationToken)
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

        // The order of action.Stages decides which stage comes first, and disabled stages are
        // skipped; for stages [A disabled, B, C], B is queued.
        var firstStage = action.Stages.Where(s => s.Disabled == false).FirstOrDefault();
        if (firstStage == null)
        {
            _logger.LogWarning("No stages found");
            // With no enabled stage there is nothing to run, so the processor is completed, not
            // failed, with false passed to Complete.
            await completed(processorId, cancellationToken);

            return;
        }

        var processor = getProcessor(processorId);
        // This check runs after the stage check, so a mismatched action that has no enabled stages
        // ends up completed rather than failed.
        if (actionId != processor.ActionId)
        {
            _logger.LogError("Requested actionId {actionId} does not match processor ({processorAction})", actionId,
                processor.ActionId);
            await failed(processorId, cancellationToken);

            return;
        }

        _logger.LogDebug("Queueing stage {stageId} of action {actionId} for processor {processorId}", firstStage.Id,
            actionId, processorId);

        processor.QueueStage(firstStage.Id);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private async Task failed(Guid processorId, CancellationToken cancellationToken)
    {
        // The null-conditional call skips Fail when the processor cannot be loaded, but the commit
        // still runs.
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
