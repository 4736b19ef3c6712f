/*
 * Moves an existing item into the enqueued state through the event-sourced repository and commits
 * the change. A missing item id throws InvalidOperationException before anything is written;
 * otherwise Enqueue is applied to the aggregate and the unit-of-work commit persists it.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class EnqueueProcessedItemCommandHandler : IRequestHandler<EnqueueProcessedItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger;

    public EnqueueProcessedItemCommandHandler(IRepository<IDomainEvent> repository,
        ILogger<EnqueueProcessedItemCommandHandler> logger)
    {
        _repository = repository;
        _logger = logger;
    }

    public async Task Handle(EnqueueProcessedItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item == null)
        {
            throw new InvalidOperationException("Cannot find item");
        }

        item.Enqueue();
        // Without this commit the Enqueue change exists only on the loaded aggregate.
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
