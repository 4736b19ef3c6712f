/*
 * Polls the watch directories of enabled indexing pages and turns ready file groups in them into
 * queued items. ScanQueues walks each page's non-deleted queue types. Shared types feed the watch
 * directory itself into the queue named "default" and each subdirectory into a queue looked up by
 * its name. Personal types feed only subdirectories whose names match EmailRegex. Queues missing
 * from the read model are created through the mediator before import. Each ready group runs
 * through a fresh importer, and each resulting file becomes an item and then a pre-processor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;
using DefaultFileImporter = PriraTor.WebApps.FileManagement.DefaultFileImporter;

namespace PriraTor.WebApps.Indexing.Services;

public class QueueScanner
{
    private readonly IFileSystem _fileSystem;
    private readonly DefaultFileImporter.Create _importerFactory;
    private readonly IndexingReadContext _indexingReadModel;
    /// <summary>
    /// The logger takes QueueScanner as its source context and is not injected.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<QueueScanner>();
    private readonly IMediator _mediator;
    private readonly IPageManagementService _pageManagementService;
    /// <summary>
    /// A personal queue folder qualifies only when its whole name matches this pattern, which the
    /// inline (?i) option makes case-insensitive.
    /// </summary>
    private readonly string EmailRegex = @"^(?i)(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
    /// <summary>
    /// This grouper is not injected: every scan uses the default ten-second threshold, so a group
    /// with a file accessed in the last ten seconds waits for a later scan.
    /// </summary>
    private readonly IFileGrouper _grouper = new AccessDelayFileGrouper();

    /// <summary>
    /// All dependencies are injected except the logger and the grouper.
    /// </summary>
    public QueueScanner(
        IPageManagementService pageManagementService, 
        IMediator mediator, 
        IndexingReadContext indexingReadModel, 
        DefaultFileImporter.Create importerFactory, 
        IFileSystem fileSystem
        )
    {
        _pageManagementService = pageManagementService;
        _mediator = mediator;
        _indexingReadModel = indexingReadModel;
        _importerFactory = importerFactory;
        _fileSystem = fileSystem;
    }

    /// <summary>
    /// Any exception, including cancellation from ThrowIfCancellationRequested, stops the remaining
    /// pages and queue types and is logged rather than rethrown. The finally block logs the elapsed
    /// time either way.
    /// </summary>
    public async Task ScanQueues(CancellationToken ct)
    {
        var stopwatch = new Stopwatch();

        _logger.Information("Scanning queues");
        // GetPages is called before the try, but the type and Enabled filters are deferred and run
        // inside it when the loop starts.
        var pages = _pageManagementService.GetPages().OfType<IIndexingPage>().Where(p => p.Enabled);
        stopwatch.Start();
        try
        {
            foreach (var page in pages)
            {
                _logger.Debug("Scanning for page {pageId} - {pageName}", page.Id, page.Name);
                // Cancellation is checked before each page and each queue type, as well as inside
                // the search methods.
                ct.ThrowIfCancellationRequested();
                var queuesTypes = page.QueueTypes;
            
                foreach (var type in queuesTypes)
                {
                    _logger.Debug("Scanning for queue type {typeId} - {typeName}", type.Id, type.Name);
                    ct.ThrowIfCancellationRequested();

                    // Deleted types are skipped before the switch, so their watch directories are
                    // neither created nor scanned.
                    if(type.Deleted)
                    {
                        _logger.Debug("Queue type {queueTypeId} is deleted, and wont be scanned", type.Id);
                        continue;
                    }

                    // Types other than personal or shared match no case and are ignored; a
                    // continue inside the switch moves on to the page's next queue type.
                    switch (type)
                    {
                        case PersonalQueueType personal:
                        {
                            // A null or empty watch directory means the type is not fed from disk.
                            if (string.IsNullOrEmpty(personal.WatchDirectory)) continue;
                            await searchPersonalType(personal, ct, page);
                            break;
                        }

                        case SharedQueueType shared:
                            if (string.IsNullOrEmpty(shared.WatchDirectory)) continue;
                            await searchSharedType(shared, ct, page);
                            break;
                    }
                }
            }
        }catch(Exception ex)
        {
            _logger.Error(ex, "Scanning halted with error");
        }
        finally
        {
            stopwatch.Stop();
            _logger.Debug("Scanning completed in {elapsed}", stopwatch.Elapsed);
        }
    }

    private async Task searchSharedType(SharedQueueType shared, CancellationToken ct, IIndexingPage page)
    {
        ct.ThrowIfCancellationRequested();
        var directory = getWatchDirectory(shared);

        // Files directly in the watch directory go to the type's "default" queue; subdirectory
        // files are handled below.
        await uploadSharedRoot(directory, shared, page, ct);

        // EnumerateDirectories yields only direct children, so folders nested more than one level
        // deep are not visited.
        foreach (var subDirectory in directory.EnumerateDirectories())
        {
            await uploadSharedSubDirectory(subDirectory, shared, page, ct);
        }
    }

    private async Task uploadSharedSubDirectory(IDirectoryInfo directory, SharedQueueType shared, IIndexingPage page, CancellationToken ct)
    {
        // The lookup matches type id and exact folder name with no status filter, so a closed or
        // suspended shared queue with that name still receives files.
        var queue = await _indexingReadModel.Queues
            .FirstOrDefaultAsync(dto => dto.TypeId == shared.Id && dto.Name == directory.Name, ct);

        Guid queueId;
        if (queue == null)
        {
            _logger.Information("Shared queue not found for {sharedId}", shared.Id);
            // The new shared queue is configured with the folder name, and the id returned by the
            // create command is used for the upload straight away.
            var command = new CreateQueueCommand(new OpenSharedQueueConfiguration(shared, directory.Name));
            queueId = await _mediator.Send(command, ct);
        }else queueId = queue.Id;

        await uploadFilesInDirectory(ct, page, directory, queueId);
    }

    private async Task uploadSharedRoot(IDirectoryInfo directory, SharedQueueType shared, IIndexingPage page, CancellationToken ct)
    {
        // When no queue named "default" exists, the create command gets a null name.
        var queue = await _indexingReadModel.Queues
                .FirstOrDefaultAsync(dto => dto.TypeId == shared.Id && dto.Name == "default",ct);

        Guid queueId;
        if (queue == null)
        {
            _logger.Information("Shared queue not found for {sharedId}", shared.Id);
            var command = new CreateQueueCommand(new OpenSharedQueueConfiguration(shared, null));
            queueId = await _mediator.Send(command, ct);
        }
        else queueId = queue.Id;

        await uploadFilesInDirectory(ct, page, directory, queueId);
    }

    /// <summary>
    /// Only direct subdirectories whose names match EmailRegex become per-user queues; other
    /// folders, and files directly in the watch directory, are ignored.
    /// </summary>
    private async Task searchPersonalType(PersonalQueueType personal, CancellationToken ct, IIndexingPage page)
    {
        ct.ThrowIfCancellationRequested();
        var directory = getWatchDirectory(personal);
        // GetDirectories returns a snapshot array, so folders added during the loop wait for the
        // next scan.
        var subDirectories = directory.GetDirectories();

        for (var i = 0; i < subDirectories.Length; i++)
        {
            var subDirectory = subDirectories[i];
            _logger.Debug("Checking folder {subDirectory}", subDirectory);
            if (!isPersonalQueue(subDirectory))
            {
                _logger.Debug("{subDirectory} is not a personal queue.", subDirectory);
                continue;
            }

            // Closed queues are excluded and the folder name is lowercased before comparison, so a
            // folder name with capitals matches a stored lowercase queue name.
            var queue = await _indexingReadModel.Queues
                .Where(q => q.TypeId == personal.Id && q.Status != QueueStatus.Closed)
                .FirstOrDefaultAsync(q => q.Name == subDirectory.Name.ToLower(), ct);

            Guid queueId;

            if (queue == null)
            {
                _logger.Information("Personal queue not found for {userId}", subDirectory);
                // The queue is created with the folder name exactly as it appears on disk.
                var command = new CreateQueueCommand(new OpenPersonalQueueConfiguration(personal, subDirectory.Name));
                queueId = await _mediator.Send(command, ct);
            }
            else
            {
                // Files of a suspended queue stay on disk untouched, and the loop moves to the
                // next folder.
                if (queue.Status == QueueStatus.Suspended)
                {
                    _logger.Debug("Queue {queueId} - {queueName} is currently in a suspended state. No files will be uploaded", queue.Id, queue.Name);
                    continue;
                }
            
                _logger.Debug("Personal queue located for {userId} with queueId {queueId}", subDirectory, queue.Id);
                queueId = queue.Id;
            }

            await uploadFilesInDirectory(ct, page, subDirectory, queueId);
        }
    }

    /// <summary>
    /// Groups are imported one at a time, and exceptions from importing or enqueueing propagate up
    /// to ScanQueues.
    /// </summary>
    private async Task uploadFilesInDirectory(CancellationToken ct, IIndexingPage page, IDirectoryInfo subDirectory, Guid queueId)
    {
        _logger.Information("Uploading files in directory {subDirectory} to {queueId}", subDirectory.FullName, queueId);
        // The groups are computed lazily, so each group's readiness is judged when the loop
        // reaches it.
        var groups = _grouper.GetFileGroups(subDirectory);

        foreach (var group in groups)
        {
            if (!group.CanImport)
            {
                _logger.Debug("Group {name} is not ready to import", group.Name);
                continue;
            }

            var fileId = await createFile(group.Files, page);
            // A null id means the importer produced no file, so nothing is enqueued for this
            // group.
            if (fileId != null)
                await enqueueFile(fileId.Value, queueId, ct);
        }
    }

    /// <summary>
    /// The item is created first because CreatePreProcessorCommand is built from the item id
    /// returned by the first send.
    /// </summary>
    private async Task<Guid> enqueueFile(Guid fileId, Guid queueId, CancellationToken ct)
    {
        try
        {
            _logger.Debug("Enqueueing file {fileId} to {queueId}", fileId, queueId);
            var itemCommand = new CreateItemCommand(null, queueId, fileId);
            var itemId = await _mediator.Send(itemCommand, ct);

            var processorCommand = new CreatePreProcessorCommand(itemId);
            await _mediator.Send(processorCommand, ct);
            return itemId;
        }
        catch (OperationCanceledException)
        {
            // Cancellation is logged here and rethrown, so the catch in ScanQueues still ends the
            // scan.
            _logger.Information("Queue scanning cancelled");
            throw;
        }
    }

    /// <summary>
    /// A fresh importer is built for every group from the page's MetadataPath and
    /// RequireImportMetadata settings; no cancellation token reaches Import.
    /// </summary>
    private async Task<Guid?> createFile(List<IFileInfo> group, IIndexingPage page)
    {
        _logger.Debug("Running file importer on file collection");
        var importer = _importerFactory.Invoke(new DefaultFileImporterConfiguration()
        {
            MetadataPath = page.MetadataPath,
            RequireMetadataFile = page.RequireImportMetadata
        });

        var file = await importer.Import(group);
        if (file == null)
        {
            _logger.Debug("No file returned from import");
            return null;
        }
        
        _logger.Debug("Imported new file {fileId}", file.Id);
        return file.Id;
    }

    /// <summary>
    /// Only personal and shared queue types are handled; any other type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private IDirectoryInfo? getWatchDirectory(IQueueType queueType)
    {
        var watchDir = queueType switch
        {
            PersonalQueueType personal => personal.WatchDirectory,
            SharedQueueType shared => shared.WatchDirectory,
            _ => throw new ArgumentOutOfRangeException(nameof(queueType))
        };

        var directoryInfo = _fileSystem.DirectoryInfo.FromDirectoryName(watchDir);
        // A missing watch directory is created, so its first scan finds an empty folder instead of
        // failing.
        if (!directoryInfo.Exists)
        {
            _logger.Debug($"Watch directory '{directoryInfo}' doesn't exist, attempting to create.");
            directoryInfo.Create();
        }

        return directoryInfo;
    }

    private bool isPersonalQueue(IDirectoryInfo subDirectory)
    {
        // Exists is checked first, so a folder removed after GetDirectories is skipped without
        // running the pattern.
        return subDirectory.Exists && Regex.Match(subDirectory.Name, EmailRegex).Success;
    }
}
