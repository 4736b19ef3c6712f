/*
 * Copies an item's file into a new item on another open queue, and returns the new item's id. The
 * source item and target queue are loaded and checked first. The source file's metadata is
 * deep-cloned and tagged with the source item's id, and the file is copied with that metadata. A
 * CreateItemCommand is then sent through the mediator to build the new item.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class DuplicateItemCommandHandler : IRequestHandler<DuplicateItemCommand, Guid>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IFileStorageRepository _fileRepository;
    private readonly IMediator _mediator;

    public DuplicateItemCommandHandler(IRepository<IDomainEvent> repository, 
        IFileStorageRepository fileRepository, IMediator mediator)
    {
        _repository = repository;
        _fileRepository = fileRepository;
        _mediator = mediator;
    }
    
    public async Task<Guid> Handle(DuplicateItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.SourceId);
        // Only items that are not yet indexed can be duplicated.
        if (item.Status is Domain.Item.ItemStatus.Indexed)
            throw new InvalidOperationException("Source item is not in a valid state");

        var targetQueue = _repository.Get<Domain.Queue.Queue>(request.TargetQueue);
        if(targetQueue is null)
            throw new InvalidOperationException("Queue could not be found");

        if(targetQueue.State != State.Open)
            throw new InvalidOperationException("Queue is not open");

        var sourceFile = _fileRepository.Get(item.FileId);
        // Cloning deeply leaves the source file's metadata unchanged when the extra entry is set
        // on the copy.
        var newMetadata = sourceFile.Metadata.CloneDeep();
        // Assigning by key overwrites any existing entry, so duplicating a duplicate records only
        // its immediate source.
        newMetadata["duplicatedFromId"] =  new SingleMetadataItem(
            "duplicatedFromId", item.Id.ToString(), null);
        
        var newFile = await _fileRepository.Copy(item.FileId, newMetadata);

        // The new item takes the source file's subject name and length. This handler commits
        // nothing itself, and the returned id is whatever the CreateItemCommand handler returns.
        return await _mediator.Send(
                new CreateItemCommand(null, targetQueue.Id, newFile.Id, sourceFile.Subject.Name, sourceFile.Subject.Length),
                cancellationToken);
    }
}
