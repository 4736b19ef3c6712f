/*
 * Handles a split request by marking the processor's item as indexed. The processor itself is only
 * read to find its ItemId and is not changed.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

public class SplitPreProcessorCommandHandler : IRequestHandler<SplitPreProcessorCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public SplitPreProcessorCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(SplitPreProcessorCommand request, CancellationToken cancellationToken)
    {
        var preProcessor = _repository.Get<Domain.PreProcessor.PreProcessor>(request.ProcessorId);

        // A missing processor throws before its ItemId is used. A missing item throws the same
        // bare exception type.
        if (preProcessor == null)
        {
            throw new InvalidOperationException();
        }

        var item = _repository.Get<Domain.Item.Item>(preProcessor.ItemId);
        if (item == null)
        {
            throw new InvalidOperationException();
        }

        // Only the item is modified here, so this commit saves the item's Indexed change.
        item.Indexed(null);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
