/*
 * Starts processing of an enqueued item. The item must exist and be Enqueued, and it is then
 * dequeued. A processor aggregate is created from the item id and the request payload, both
 * changes are committed together, and the processor's id is returned.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class ProcessItemCommandHandler : IRequestHandler<ProcessItemCommand, Guid>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<ProcessItemCommandHandler>();

    public ProcessItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }
    
    public async Task<Guid> Handle(ProcessItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        // A missing item and an item in any status other than Enqueued give the same error.
        if (item is null || item.Status != ItemStatus.Enqueued)
            throw new InvalidOperationException("Item is not in a valid state to process");

        item.Dequeue();
        
        _logger.Information("Processing item {itemId}", request.ItemId);
        var processor = Domain.Processor.Processor.Create(request.ItemId, request.Payload);
        _repository.Add(processor);

        await _repository.UnitOfWork.Commit(cancellationToken);

        // The returned id belongs to the processor, not to the item.
        return processor.Id;
    }
}
