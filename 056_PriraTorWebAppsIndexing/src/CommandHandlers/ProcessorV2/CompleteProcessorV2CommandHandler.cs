/*
 * Completes a running ProcessorV2, releases its item's claim and requests quota consumption before
 * saving. Handle validates the processor's status and current stage, calls Complete with the
 * command's Indexed flag and loads the item. It then sends ConsumeQuotaV2Command through the
 * mediator and finally commits with the command's correlation and causation ids.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using MediatR;
using Microsoft.Extensions.Logging;
using IDomainEvent = PriraTor.WebApps.Common.Domain.IDomainEvent;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class CompleteProcessorV2CommandHandler : IRequestHandler<CompleteProcessorV2Command>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger;
    private readonly IMediator _mediator;

    public CompleteProcessorV2CommandHandler(IRepository<IDomainEvent> repository,
        ILogger<CompleteProcessorV2CommandHandler> logger, IMediator mediator)
    {
        _repository = repository;
        _logger = logger;
        _mediator = mediator;
    }

    public async Task Handle(CompleteProcessorV2Command request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(request.ProcessorId);
        if (processor == null)
            throw new InvalidOperationException($"Processor {request.ProcessorId} could not be found");

        if (processor.Status != Domain.ProcessorV2.Status.Running)
            throw new InvalidOperationException("Processor cannot be completed, as it is not currently running");

        // A processor with no current stage may complete; one whose current stage exists but is
        // not complete may not.
        if (processor.CurrentStage != null && !processor.CurrentStage.IsComplete)
            throw new InvalidOperationException("Processor cannot complete, as its state is not conductive to conclusion");

        processor.Complete(request.Indexed);

        var item = _repository.Get<Domain.Item.Item>(processor.ItemId);

        if (item == null)
            throw new InvalidOperationException($"Item {processor.ItemId} could not be found in the repository");

        // An unclaimed item is left as it is; only a claimed one is released.
        if (item.Claimed != null)
            item.Release();
        
        // The quota command is awaited before the commit, so if it throws the exception propagates
        // and Commit is not reached.
        await _mediator.Send(new ConsumeQuotaV2Command(processor.Id), cancellationToken);
        
        await _repository.UnitOfWork.Commit(cancellationToken, request.CorrelationId, request.CausationId);
    }
}
