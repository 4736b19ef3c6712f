/*
 * Manages stored files that have been marked for deletion. It deletes or restores one file on
 * request, and purges those whose mark is older than a configured retention period. File rows come
 * from the file storage context, and the actual delete and restore go through the storage
 * repository. The purge also looks up related items in the indexing read model, and a restore
 * first reactivates the item through a mediator command. Settings decide whether purging runs and
 * how many days marked files are kept.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.Indexing.Services
{
    public class RecyclingService : IRecyclingService
    {
        private static readonly ILogger Logger = Log.ForContext<RecyclingService>();

        private readonly SettingsModel _settingsModel;
        private readonly FileStorageContext _fileContext;
        private readonly IFileStorageRepository _fileStorageRepository;
        private readonly IMediator _mediator;
        private readonly IndexingReadContext _indexingReadContext;

        public RecyclingService(SettingsModel settingsModel, FileStorageContext fileContext, IFileStorageRepository fileStorageRepository, IMediator mediator, IndexingReadContext indexingReadContext)
        {
            _settingsModel = settingsModel;
            _fileContext = fileContext;
            _fileStorageRepository = fileStorageRepository;
            _mediator = mediator;
            _indexingReadContext = indexingReadContext;
        }

        /// <summary>
        /// Throws InvalidOperationException for files that are already deleted or not marked, while
        /// an unknown id only logs a warning. A failure in the repository delete is logged and
        /// swallowed, so callers see the call complete normally.
        /// </summary>
        public async Task DeleteFile(Guid fileId, CancellationToken cancellation = default)
        {
            var file = await _fileContext.Files
                .Where(y => y.Id == fileId)
                .FirstOrDefaultAsync();

            if (file is null)
            {
                Logger.Warning($"Unable to find file with file id {fileId}");
                return;
            }

            if (file.Deleted)
            {
                throw new InvalidOperationException("Unable to delete an already deleted item");
            }

            if (!file.MarkedForDeletion.HasValue)
            {
                throw new InvalidOperationException("Unable to delete a file which hasnt been marked for deletion");
            }

            try
            {
                await _fileStorageRepository.Delete(file.Id, cancellation);
            }
            catch (Exception e)
            {
                Logger.Error(e, "An error occured when deleting files marked for deletion");
            }
        }

        /// <summary>
        /// Uses the same guards as DeleteFile. The item is reactivated before the file is restored,
        /// so if reactivation throws the file stays marked; any failure is logged and rethrown.
        /// </summary>
        public async Task RestoreFile(Guid fileId, Guid itemId, string userId, CancellationToken cancellation = default)
        {
            var file = await _fileContext.Files
                .Where(y => y.Id == fileId)
                .FirstOrDefaultAsync();

            if (file is null)
            {
                Logger.Warning($"Unable to find file with file id {fileId}");
                return;
            }

            if (file.Deleted)
            {
                throw new InvalidOperationException("Unable to restore an already deleted item");
            }

            if (!file.MarkedForDeletion.HasValue)
            {
                throw new InvalidOperationException("Unable to restore a file which hasn't been marked for deletion");
            }

            // We attempt to reactivate the item first. 
            // This ensures that the file gets restored once the item is successfully restored
            try
            {
                var restoreCommand = new ReactivateItemCommand(itemId, userId);
                await _mediator.Send(restoreCommand, cancellation);
                await _fileStorageRepository.Restore(fileId, cancellation);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to reactivate item");
                throw;
            }
        }

        /// <summary>
        /// Does nothing when recycling is disabled or KeepForXDays is zero or negative.
        /// </summary>
        public async Task RemoveOldFiles(CancellationToken cancellationToken = default)
        {
            if (!_settingsModel.IndexingRecyclingConfiguration.Enabled)
            {
                return;
            }

            if (_settingsModel.IndexingRecyclingConfiguration.KeepForXDays <= 0)
            {
                return;
            }

            var lowerDeletionDate = CalculateDate();

            // Selects undeleted files whose mark falls strictly before the cutoff from
            // CalculateDate.
            var files = await _fileContext.Files
                .Where(y => !y.Deleted
                            && y.MarkedForDeletion != null
                            && y.MarkedForDeletion < lowerDeletionDate)
                .ToListAsync(cancellationToken);

            Logger.Debug($"{files.Count} files marked for deletion");

            var fileIdsToDelete = files.Select(a => a.Id).ToArray();

            // This is a deferred query, so each FirstOrDefault below runs its own database lookup
            // for one file.
            var relatedItems = _indexingReadContext.Items.Where(i => fileIdsToDelete.Contains(i.File.Id));

            foreach (var file in files)
            {
                // There are three outcomes per file. If the item is Indexed, the item stays and
                // only the file is removed. An item in any other status clears the mark and saves,
                // so the file is kept and is not picked again unless marked anew. With no item,
                // the file is removed.
                var itemDto = relatedItems.FirstOrDefault(i => i.File.Id == file.Id);
                
                if (itemDto is not null)
                {
                    if (itemDto.Status == Status.Indexed)
                    {
                        Logger.Debug($"File with id: {file.Id} is still marked as Indexed.");

                        // We only remove the file, not the item, because the item will stay indexed
                        await removeFile(file, cancellationToken);

                        continue;
                    }

                    // The item can still be active because it's already deleted but 
                    // its indexing dto is recovered or still in a processing state (mass delete use case)
                    Logger.Warning($"File with id: {file.Id} is still in use with status: {itemDto.Status}, clearing deletion flag.");

                    file.MarkedForDeletion = null;
                    await _fileContext.SaveChangesAsync(cancellationToken);

                    continue;
                }
                
                await removeFile(file, cancellationToken);
            }

            Logger.Debug("File deletion completed");
        }

        /// <summary>
        /// Errors are logged and swallowed so that one failed delete does not stop the loop over
        /// the remaining files.
        /// </summary>
        private async Task removeFile(StoredFileDto file, CancellationToken cancellationToken)
        {
            Logger.Debug($"Removing file with id: {file.Id}");
            
            try
            {
                await _fileStorageRepository.Delete(file.Id, cancellationToken);
            }
            catch (Exception e)
            {
                Logger.Error(e, "An error occured when deleting files marked for deletion");
            }
        }

        /// <summary>
        /// The cutoff is local midnight today minus KeepForXDays. With 30, a file marked 31 days
        /// ago is purged and one marked 29 days ago is kept.
        /// </summary>
        private DateTimeOffset CalculateDate()
        {
            return DateTimeOffset.Now.Date.AddDays(_settingsModel.IndexingRecyclingConfiguration.KeepForXDays * -1);
        }
    }
}
