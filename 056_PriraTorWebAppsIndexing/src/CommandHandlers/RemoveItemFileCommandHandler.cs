/*
 * Removes the stored file behind an item. The item aggregate is read from the event repository
 * only to get its FileId, and that id is passed to the file storage Delete with the caller's
 * cancellation token. Debug entries are logged before and after the delete. No aggregate change or
 * unit-of-work commit happens here, and storage Commit is not called.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers
{
    /// <summary>
    /// Removes an item from the file system
    /// </summary>
    public class RemoveItemFileCommandHandler : IRequestHandler<RemoveItemFileCommand>
    {
        private readonly IFileStorageRepository _storage;
        private readonly IRepository<IDomainEvent> _repository;
        private readonly ILogger _logger = Log.ForContext<RemoveItemFileCommandHandler>();

        public RemoveItemFileCommandHandler(IFileStorageRepository storage, IRepository<IDomainEvent> repository)
        {
            _storage = storage;
            _repository = repository;
        }

        public async Task Handle(RemoveItemFileCommand request, CancellationToken cancellationToken)
        {
            var item = _repository.Get<Domain.Item.Item>(request.ItemId);
            var fileId = item.FileId;

            _logger.Debug("Removing file {fileId} for item {itemId}", fileId, request.ItemId);
            // If Delete throws or is cancelled, the second log entry is skipped, so that entry
            // appears only after a completed delete.
            await _storage.Delete(fileId, cancellationToken);
            _logger.Debug("File {fileId} successfully removed", fileId);
        }
    }
}
