/*
 * Scans the existing active items of enabled indexing pages that show thumbnails, and enqueues for
 * generation every file that has no thumbnail artefact. Execute walks the pages, each page's
 * non-deleted queue types and each type's queues, then reads the queue's active items as file ids
 * in batches of 100. Each batch is loaded through the file repository with only artefacts
 * requested and handed file by file to checkThumbnail, which decides whether to call the
 * dispatcher. The job itself only reads; the dispatcher receives just file ids.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Quartz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Quartz will not start a second execution of this job key while one is still running, so two
/// scans never overlap.
/// </summary>
[DisallowConcurrentExecution]
internal class IndexingThumbnailGeneratorJob : IJob
{
    /// <summary>
    /// Artefacts are the only detail requested, because checkThumbnail looks through them for a
    /// thumbnail media type.
    /// </summary>
    private static readonly FileDetailInclusions Inclusions = new()
    {
        Artefacts = true,
        History = false,
        Metadata = false,
        Attachments = false
    };

    private readonly IndexingReadContext _readContext;
    private readonly IPageManagementService _pageManagement;
    private readonly IFileStorageRepository _fileRepository;
    private readonly ThumbnailDispatcher _dispatcher;
    private readonly ILogger<IndexingThumbnailGeneratorJob> _logger;

    public IndexingThumbnailGeneratorJob(IndexingReadContext readContext, IPageManagementService pageManagement, IFileStorageRepository fileRepository, ThumbnailDispatcher dispatcher, ILogger<IndexingThumbnailGeneratorJob> logger)
    {
        _readContext = readContext;
        _pageManagement = pageManagement;
        _fileRepository = fileRepository;
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        var cancellationToken = context.CancellationToken;

        _logger.LogInformation("Checking for existing items that require thumbnails");

        var pages = _pageManagement.GetPages().OfType<IIndexingPage>();

        // A page qualifies when it is enabled and its list view either has a thumbnail size other
        // than None or has a detail view with ShowThumbnails set. A null detail counts as not
        // showing thumbnails.
        foreach (var page in pages.Where(p => p.Enabled).Where(p => p.Display.List.Content.ThumbnailSize != ThumbnailSize.None || (p.Display.List.Detail?.ShowThumbnails ?? false)))
        {
            _logger.LogDebug("Checking page {pageId}", page.Id);

            foreach (var queueType in page.QueueTypes.Where(t => !t.Deleted))
            {
                _logger.LogDebug("Checking queueType {typeId}", queueType.Id);

                var queues = await _readContext.Queues.Where(q => q.TypeId == queueType.Id).AsNoTracking().ToListAsync(cancellationToken);

                foreach (var queue in queues)
                {
                    int batch = 0;

                    _logger.LogDebug("Checking queue {queueId}", queue.Id);

                    while (true)
                    {
                        // Cancellation is checked once per batch, so a stop request takes effect
                        // between batches of 100; the queries also receive the token.
                        cancellationToken.ThrowIfCancellationRequested();

                        // Batch n skips n*100 active items and takes the next 100 file ids. For
                        // example, with 250 items, batches 0, 1 and 2 return 100, 100 and 50 ids,
                        // and batch 3 returns none, which ends the loop.
                        var ids = await _readContext.Items.Where(i => i.Queue.Id == queue.Id).Where(i => i.Status == ItemStatus.Active)
                            .AsNoTracking().Skip(batch * 100).Take(100).Select(i => i.File.Id)
                            .ToListAsync(cancellationToken);

                        // Apart from cancellation, an empty batch is the only way out of the loop
                        // for this queue.
                        if (!ids.Any())
                            break;

                        var files = await _fileRepository.Get(ids.ToArray(), Inclusions, cancellationToken);

                        foreach (var file in files)
                        {
                            _logger.LogDebug("Checking file {fileId}", file.Id);
                            checkThumbnail(file);
                        }

                        batch++;
                    }
                }
            }
        }

        _logger.LogInformation("Finished checking for existing items that require thumbnails");
    }

    /// <summary>
    /// Files whose subject does not exist are skipped. Any other file is enqueued when none of its
    /// artefacts has the thumbnail media type, and that includes a file with no artefacts at all,
    /// since All is true on an empty sequence.
    /// </summary>
    private void checkThumbnail(IFile file)
    {
        if (!file.Subject.Exists)
        {
            _logger.LogDebug("File {fileId} has no subject. No thumbnail will be generated", file.Id);
            return;
        }

        if (file.Artefacts.All(a => a.Info.Type != PriraTor.WebApps.Bundle.Constants.MediaTypes.ThumbnailMediaType))
        {
            _logger.LogDebug("Thumbnail does not exist for {fileId}. Enqueued for generation", file.Id);
            _dispatcher.Enqueue(file.Id);
            return;
        }

        _logger.LogDebug("File {fileId} has an existing thumbnail. Skipping", file.Id);
    }
}
