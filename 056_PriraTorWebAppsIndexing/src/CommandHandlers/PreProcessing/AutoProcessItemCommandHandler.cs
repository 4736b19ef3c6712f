/*
 * Marks the item behind a preprocessor as indexed. The processor is loaded by id, its ItemId leads
 * to the item, and Indexed(null) is called before committing.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessing;

using System.Threading;
using System.Threading.Tasks;
using Domain.Commands.PreProcessor;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using MediatR;

public class AutoProcessItemCommandHandler : IRequestHandler<AutoProcessItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public AutoProcessItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(AutoProcessItemCommand request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.PreProcessor.PreProcessor>(request.ProcessorId);
        // The item is reached only through the processor's ItemId, because the command carries no
        // item id of its own.
        var item = _repository.Get<Domain.Item.Item>(processor.ItemId);
        item.Indexed(null);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
