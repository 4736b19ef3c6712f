/*
 * Hands the current stage of a started preprocessor to the stage execution coordinator. Nothing is
 * committed here: the handler only reads the processor and notifies the coordinator with the
 * processor id and the stage id.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using MediatR;
using Serilog;

public class EnqueueNextStageCommandHandler : IRequestHandler<EnqueueNextStageCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IStageExecutionCoordinator _executionCoordinator;
    private readonly ILogger _logger = Log.ForContext<EnqueueNextStageCommandHandler>();

    public EnqueueNextStageCommandHandler(IRepository<IDomainEvent> repository, IStageExecutionCoordinator executionCoordinator)
    {
        _repository = repository;
        _executionCoordinator = executionCoordinator;
    }

    public async Task Handle(EnqueueNextStageCommand request, CancellationToken cancellationToken)
    {
        var preProcessor = _repository.Get<PreProcessor>(request.ProcessorId);
        if (preProcessor == null)
        {
            throw new InvalidOperationException("PreProcessor does not exist");
        }

        // A processor in any status other than Started is ignored without error, unlike a missing
        // processor, which throws.
        if (preProcessor.Status != PreProcessorStatus.Started)
        {
            return;
        }

        // getNextStage returns the processor's CurrentStage unchanged and does not advance to
        // another stage.
        var stageId = getNextStage(preProcessor);

        await _executionCoordinator.Notify(request.ProcessorId, stageId);
    }

    private Guid getNextStage(PreProcessor preProcessor)
    {
        // A processor that is started but has no current stage is treated as an error rather than
        // skipped.
        if (preProcessor.CurrentStage == null)
        {
            throw new InvalidOperationException("No stage is required to run");
        }

        return preProcessor.CurrentStage.Value;
    }
}
