/*
 * Starts a processor only when its item is in the Dequeued state; otherwise it logs an error and
 * marks the processor failed with Failed(false). Either way exactly one commit follows.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Processor;

public class StartProcessorCommandHandler : IRequestHandler<StartProcessorCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<StartProcessorCommandHandler>();

    public StartProcessorCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(StartProcessorCommand request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Processor.Processor>(request.Id);

        // Any status other than Dequeued takes the failure path, and StartProcessing is not
        // called.
        if (_repository.Get<Domain.Item.Item>(processor.ItemId).Status != Domain.Item.ItemStatus.Dequeued)
        {
            _logger.Error("Failed to start processor, as item is not dequeued");

            await failProcessing(cancellationToken, processor);
            
            return;
        }
        
        processor.StartProcessing();
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    /// <summary>
    /// Commits on its own, so the caller returns right after it without reaching the start path.
    /// </summary>
    private async Task failProcessing(CancellationToken cancellationToken, Domain.Processor.Processor processor)
    {
        processor.Failed(false);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
