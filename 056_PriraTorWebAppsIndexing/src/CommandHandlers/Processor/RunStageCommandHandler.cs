/*
 * Runs a single configured stage of a processor and records its outcome. Handle resolves the
 * processor, item and queue, then locates the page, action and stage configuration and builds a
 * ProcessorStageContext from them. It executes that context with the executor the factory supplies
 * for the stage. The result, or a Fault result when execution throws, is passed to FinishStage and
 * committed.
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
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.Queue;
using PriraTor.WebApps.Indexing.Processing.Processing;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Processor;

public class RunStageCommandHandler : IRequestHandler<RunStageCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IPageManagementService _pageManagement;
    private readonly IProcessorStageExecutorFactory _executorFactory;
    private readonly ILogger _logger = Log.ForContext<RunStageCommandHandler>();

    public RunStageCommandHandler(IRepository<IDomainEvent> repository, IPageManagementService pageManagement,
        IProcessorStageExecutorFactory executorFactory)
    {
        _repository = repository;
        _pageManagement = pageManagement;
        _executorFactory = executorFactory;
    }

    public async Task Handle(RunStageCommand request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Processor.Processor>(request.ProcessorId);

        var item = _repository.Get<Domain.Item.Item>(processor.ItemId);
        
        var queue = _repository.Get<Domain.Queue.Queue>(item.QueueId);
        
        // The item and queue are read here only for their Id and QueueType; after the rollback the
        // processor is loaded again, and that reloaded instance is the one FinishStage changes and
        // the commit saves.
        _repository.UnitOfWork.Rollback();

        processor = _repository.Get<Domain.Processor.Processor>(request.ProcessorId);
        
        // First and the two Single calls throw when no page matches, or when not exactly one
        // action or stage matches, before any stage runs.
        var page = _pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .First(p => p.QueueTypes.Any(t => t.Id == queue.QueueType));

        var action = page.Actions.Single(configuration => configuration.Id.ToString() == processor.Payload.ActionId);

        var stage = action.Stages.Single(a => a.Id == request.StageId);

        var processorStageContext = new ProcessorStageContext(
            action,
            processor,
            stage,
            item.Id,
            page.Id);

        ProcessorStageResult result;
        
        try
        {
            result = await _executorFactory.For(stage).Execute(processorStageContext, cancellationToken);
        }
        catch (Exception exception)
        {
            _logger.Warning(exception, "Failed to perform processing operation");
            
            result = new ProcessorStageResult
            {
                Id = stage.Id,
                State = StageStatus.Fault
            };
        }
        
        processor.FinishStage(result);
       
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
