/*
 * Finds indexed items whose file record has no Cached value, in pages of 100, loads those files
 * from storage by id and hands them to the read projector. It repeats until a page comes back
 * empty, then waits one second and returns.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using NodaTime;
using Microsoft.EntityFrameworkCore;
using System.Threading;

namespace PriraTor.WebApps.Indexing.ReadModel
{
    public class CachedFilesUpdater
    {
        private readonly IReadProjector _projector;
        private readonly IndexingReadContext _readContext;
        private readonly IFileStorageRepository _storage;

        public CachedFilesUpdater(IndexingReadContext readContext, IFileStorageRepository storage, IReadProjector projector)
        {
            _readContext = readContext;
            _storage = storage;
            _projector = projector;
        }

        public async Task Run(CancellationToken cancellationToken)
        {
            // Keep fetching a long time as long as we have changes.
            var skip = 0;
            
            while (true)
            {
                // The query does not track its results and reads only the File of each item,
                // dropping items that have no file; skip moves the window past rows that stay
                // unmatched.
                var update = await _readContext.Items.AsNoTracking().Include(dto => dto.File)
                    .Select(dto => dto.File)
                    .Where(dto => dto != null && dto.Cached == null)
                    .Skip(skip)
                    .Take(100)
                    .ToListAsync(cancellationToken);

                if (!update.Any())
                {
                    skip = 0;
                    await Task.Delay(1000);
                    break;
                }

                var updatedFiles = await _storage.Get(update.Select(dto => dto.Id).ToArray(), FileDetailInclusions.None, cancellationToken);
                var updateCount = updatedFiles.Count();
                
                await _projector.UpdateFiles(updatedFiles, cancellationToken);

                // If storage returned none of the page's ids, nothing was projected and the same
                // rows would come back at this offset, so skip moves past them (0 becomes 100 for
                // a full page). Any returned file restarts the query from the first page.
                if (updateCount == 0)
                    skip += update.Count;
                else
                    skip = 0;
            }
        }
    }
}
