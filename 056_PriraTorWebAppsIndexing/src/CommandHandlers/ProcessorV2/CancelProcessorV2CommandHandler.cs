/*
 * Cancels the current stage of a ProcessorV2 after checking that the processor exists and reports
 * CanCancel, then commits. Cancellation goes through CancelStage with the identifiers of the
 * processor's CurrentStage rather than through a call on the processor as a whole.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Processor;
using MediatR;
using IDomainEvent = PriraTor.WebApps.Common.Domain.IDomainEvent;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class CancelProcessorV2CommandHandler : IRequestHandler<CancelProcessorV2Command>
{
    private readonly IRepository<IDomainEvent> _repository;

    public CancelProcessorV2CommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(CancelProcessorV2Command request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(request.ProcessorId);

        // Both checks throw before any change, so a missing or non-cancellable processor leaves
        // nothing to commit.
        if (processor == null)
            throw new InvalidOperationException($"Processor {request.ProcessorId} not found");

        if (!processor.CanCancel)
            throw new InvalidOperationException("Processor is not in cancellable state");

        // When the current stage has a job its JobId is passed along with the StageId; otherwise
        // only the StageId is given to CancelStage.
        if (processor.CurrentStage.CurrentJob != null)
            processor.CancelStage(processor.CurrentStage.StageId, processor.CurrentStage.CurrentJob.JobId);
        else
            processor.CancelStage(processor.CurrentStage.StageId);
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
