/*
 * Records that a processed item has been indexed by a user, then disposes of the item's stored
 * file. The Indexed change is committed first, so the item's new state is persisted even if the
 * file step fails afterwards. With indexing recycling enabled in settings, the file is only marked
 * for deletion. Otherwise it is deleted outright, and a failing delete is logged as a warning and
 * swallowed, so the command still succeeds.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class IndexProcessedItemCommandHandler : IRequestHandler<IndexProcessedItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger;
    private readonly IFileStorageRepository _fileStorage;
    private readonly SettingsModel _settingsModel;

    public IndexProcessedItemCommandHandler(IRepository<IDomainEvent> repository,
        ILogger<IndexProcessedItemCommandHandler> logger, IFileStorageRepository fileStorage,
        SettingsModel settingsModel)
    {
        _repository = repository;
        _logger = logger;
        _fileStorage = fileStorage;
        _settingsModel = settingsModel;
    }

    public async Task Handle(IndexProcessedItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);

        if (item == null)
        {
            throw new InvalidOperationException("Cannot find item");
        }

        item.Indexed(request.UserId);

        // Commit comes before file handling, and a missing item has already thrown, so no file is
        // touched for an unknown id.
        await _repository.UnitOfWork.Commit(cancellationToken);

        if (_settingsModel.IndexingRecyclingConfiguration.Enabled)
        {
            _logger.LogDebug("Skipped file deletion because of indexing recycling");
            await _fileStorage.MarkForDeletion(item.FileId, cancellationToken);
        }
        else
        {
            // Only the direct delete is wrapped. An exception from MarkForDeletion propagates to
            // the caller after the item state is already committed.
            try
            {
                await _fileStorage.Delete(item.FileId, cancellationToken);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Could not delete file for indexed item");
            }
        }
    }
}
