/*
 * Marks an item as indexed and then deletes its stored file. The indexed state is committed first,
 * so it stands even when the file deletion fails. Such a failure is logged as a warning and is not
 * rethrown.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class IndexItemCommandHandler : IRequestHandler<IndexItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IFileStorageRepository _fileStorage;
    private readonly ILogger<IndexItemCommandHandler> _logger;

    public IndexItemCommandHandler(IRepository<IDomainEvent> repository, IFileStorageRepository fileStorage, ILogger<IndexItemCommandHandler> logger)
    {
        _repository = repository;
        _fileStorage = fileStorage;
        _logger = logger;
    }

    public async Task Handle(IndexItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item is null) throw new InvalidOperationException($"Item {request.ItemId} could not be found");

        // The change is applied before the commit, and if the commit throws, the file is not
        // deleted.
        item.Indexed();
        await _repository.UnitOfWork.Commit(cancellationToken);
        try
        {
            // The cancellation token reaches the delete, so a cancellation here is caught like any
            // other exception and only logged.
            await _fileStorage.Delete(item.FileId, cancellationToken);            
        }
        catch(Exception ex)
        {
            _logger.LogWarning(ex, "Could not delete file for indexed item");
        }
    }
}
