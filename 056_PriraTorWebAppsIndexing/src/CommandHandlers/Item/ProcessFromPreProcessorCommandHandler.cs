/*
 * Moves an item from the pre-processor into processing. The item is loaded, enqueued again and
 * committed. A ProcessItemV2Command for the item and the requested action is then sent with empty
 * metadata and null for its other options.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using MediatR;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class ProcessFromPreProcessorCommandHandler : IRequestHandler<ProcessFromPreProcessorCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IMediator _mediator;

    public ProcessFromPreProcessorCommandHandler(IRepository<IDomainEvent> repository, IMediator mediator)
    {
        _repository = repository;
        _mediator = mediator;
    }
    
    public async Task Handle(ProcessFromPreProcessorCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item is null) throw new InvalidOperationException($"Unable to locate item {request.ItemId}");

        item.Enqueue();
        // Committing first means a failure in the follow-up send still leaves the item enqueued.
        await _repository.UnitOfWork.Commit(cancellationToken);

        // CancellationToken.None is passed, so cancelling the incoming request does not cancel the
        // processing send once the enqueue is stored.
        await _mediator.Send(new ProcessItemV2Command(request.ItemId, request.ActionId, null, MetadataCollection.Empty, null), cancellationToken: CancellationToken.None);
    }
}
