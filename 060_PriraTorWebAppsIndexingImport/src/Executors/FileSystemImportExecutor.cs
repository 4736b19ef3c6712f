/*
 * Scans a configured import directory and turns its files into queued items for one indexing page.
 * Files are listed to the configured depth and split into groups by a grouper, and groups it marks
 * as not importable are dropped. Groups are then narrowed to the allowed extensions. For each
 * remaining group, the first file decides the target queue, either through a filter-driven queue
 * locator or through the name of its directory. The whole group is then imported into a single
 * file, sent as a create-item command through the mediator, and its source files are deleted or
 * moved. Groups with no queue or no import result are skipped and left on disk.
 */
using Autofac;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services.Grouper;
using MediatR;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Indexing.Services;
using IFileGrouper = PriraTor.WebApps.Indexing.Services.Grouper.IFileGrouper;
using AccessDelayFileGrouper = PriraTor.WebApps.Indexing.Services.Grouper.AccessDelayFileGrouper;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.Import.Executors
{
    public class FileSystemImportExecutor : IndexingImportExecutorBase<FileSystemImport>
	{
        private readonly IFileSystem _fileSystem;
        private readonly DefaultFileImporter.Create _importerFactory;
        private readonly PriraTor.WebApps.Indexing.ReadModel.IndexingReadContext _indexingReadModel;
        private readonly ILogger<FileSystemImportExecutor> _logger;
        private readonly IMediator _mediator;
        private readonly IQueueLocator _queueLocator;
        private readonly SettingsModel _settingsModel;
        /// <summary>
        /// Created per executor instance rather than injected; getFilter starts every filter from
        /// its Default() builder.
        /// </summary>
        private readonly FilterContextBuilderFactory _filterBuilder = new FilterContextBuilderFactory();
        /// <summary>
        /// Used only by isPersonalQueue: a directory name that matches this pattern selects a
        /// personal queue type in simple mode, and any other name selects a shared queue type.
        /// </summary>
        private readonly string EmailRegex = "^(?i)(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";
        /// <summary>
        /// Created here rather than injected, so every instance splits files with the same grouper;
        /// Execute keeps only the groups whose CanImport is true.
        /// </summary>
        private readonly IFileGrouper _grouper = new AccessDelayFileGrouper();

        public FileSystemImportExecutor(
            IMediator mediator, 
            PriraTor.WebApps.Indexing.ReadModel.IndexingReadContext indexingReadModel, 
            DefaultFileImporter.Create importerFactory, 
            IFileSystem fileSystem, 
            IQueueLocator queueLocator, 
            SettingsModel settingsModel,
            ILogger<FileSystemImportExecutor> logger)
        {
            _mediator = mediator;
            _indexingReadModel = indexingReadModel;
            _importerFactory = importerFactory;
            _fileSystem = fileSystem;
            _queueLocator = queueLocator;
            _settingsModel = settingsModel;
            _logger = logger;
        }

        /// <summary>
        /// The token is checked once at the start and then passed on to the queue lookups and the
        /// enqueue call. A cancellation surfacing there stops the loop, and later groups are not
        /// processed in this run.
        /// </summary>
        public override async Task Execute(IIndexingPage page, FileSystemImport importConfig, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Scanning for page {pageId} - {pageName}", page.Id, page.Name);
            cancellationToken.ThrowIfCancellationRequested();

            if (string.IsNullOrEmpty(importConfig.ImportDirectory))
            {
                _logger.LogWarning("Import configured with blank/empty directory. Skipping");
                return;
            }

            // A missing directory is created rather than treated as an error. On a first run this
            // yields an empty scan with nothing to import.
            var info = _fileSystem.DirectoryInfo.FromDirectoryName(importConfig.ImportDirectory);

            if (!info.Exists)
            {
                _logger.LogDebug($"Watch directory '{info}' doesn't exist, attempting to create.");
                info.Create();
            }

            // AllDirectories is the starting value, so a Depth other than Shallow or Deep still
            // scans recursively.
            SearchOption so = SearchOption.AllDirectories;
            switch (importConfig.Depth)
            {
                // Top level files only
                case FileSystemDepthMode.Shallow:
                    so = SearchOption.TopDirectoryOnly;
                    break;
                case FileSystemDepthMode.Deep:
                    so = SearchOption.AllDirectories;
                    break;
            }

            var filePaths = _fileSystem.Directory.GetFiles(importConfig.ImportDirectory, "*", so);
            _logger.LogDebug($"Found {filePaths.Length} files in the import directory");

            var allFiles = filePaths.Select(filePath => _fileSystem.FileInfo.FromFileName(filePath)).ToList();

            // Group the files first.
            // All we're doing here is to split the group/collection into sublists
            var groupedFiles = _grouper.GetFileGroups(allFiles).Where(a => a.CanImport).ToList();

            // Then filter the sublists in accordance with the allowed extensions list
            if (importConfig.FileExtensions?.Any() == true)
            {
                foreach (var fileGroup in groupedFiles)
                {
                    // Extensions are compared without dots and ignoring case. "Report.PDF" gives
                    // ".PDF" and then "PDF", which matches a configured "pdf". A configured ".pdf"
                    // would never match, because the comparison string has no dot.
                    fileGroup.Files = fileGroup.Files.Where(y => importConfig.FileExtensions.Any(ext =>
                        string.Equals(ext, Path.GetExtension(y.Name).Replace(".", ""), StringComparison.InvariantCultureIgnoreCase))).ToList();
                }
                // Groups left with no allowed files are removed here, so the empty-group check in
                // the loop below only matters when no extension list is configured.
                groupedFiles = groupedFiles.Where(y => y.Files.Any()).ToList();
            }

            _logger.LogDebug($"Files sorted into {groupedFiles.Count()} groups for import");

            foreach (var fileGroup in groupedFiles)
            {
                _logger.LogDebug("Processing file group with name " + fileGroup.Name);

                // If the directory doesn't have any allowed files, skip
                if (!fileGroup.Files.Any())
                {
                    _logger.LogInformation("No allowed files found. Continuing");
                    continue;
                }

                var firstFile = fileGroup.Files.FirstOrDefault();
                if (firstFile == null)
                {
                    _logger.LogError("Unable to find the files in the group, something has gone wrong.");
                    continue;
                }

                // Only the first file of the group is used to pick the queue. All files in the
                // group land in the queue chosen from that file's path or directory name.
                Guid? targetQueueId;
                if (importConfig.TargetConfiguration?.AdvancedMode == true)
                {
                    targetQueueId = await getQueueIdAdvanced(firstFile, importConfig.TargetConfiguration, page, cancellationToken);
                } 
                else
                {
                    targetQueueId = await getQueueIdSimple(firstFile, page, cancellationToken);
                }

                if (!targetQueueId.HasValue)
                {
                    _logger.LogError("Unable to determine the destination queue to upload files into.");
                    continue;
                }

                // The importer merges the whole group into one file. A null result skips both
                // enqueueing and cleanup, so the source files stay on disk.
                var fileId = await createFile(fileGroup.Files, importConfig);

                if(fileId != null)
                {
                    // The imported file's Id, Subject name and Subject length become the item's
                    // file reference, name and size.
                    await enqueueFile(fileId.Id,
                    targetQueueId.Value,
                    fileId.Subject.Name,
                    fileId.Subject.Length,
                    cancellationToken);

                    // Cleanup runs only after the file has been enqueued. If the import yields
                    // nothing, the originals stay where they are and are scanned again next time.
                    await handleCleanup(fileGroup.Files, importConfig);
                }
            }
        }

        /// <summary>
        /// Builds a filter from the first file's full path, the global settings and the page. It
        /// then lets the configured target resolve that filter into a lookup and asks the queue
        /// locator for a queue, creating one when CreateQueues allows it.
        /// </summary>
        private async Task<Guid?> getQueueIdAdvanced(IFileInfo firstFile, TargetConfiguration targetConfig, IIndexingPage page, CancellationToken cancellationToken)
        {
            var filter = getFilter(page, firstFile);
            // This call sits outside the try block, so its exceptions propagate out of Execute.
            // Only failures in Locate are logged and turned into null.
            var lookup = await targetConfig.Target.ApplyFilter(filter);

            try
            {
                var targetQueueId = await _queueLocator.Locate(lookup, targetConfig.CreateQueues);
                // A null or empty Guid from the locator counts as "no queue", and the group is
                // skipped by the caller.
                if (targetQueueId == null || targetQueueId == Guid.Empty)
                {
                    return null;
                }
                return targetQueueId.Value;
            }
            catch(Exception ex)
            {
                _logger.LogError(ex,"Unable to find queue");
                return null;
            }
        }

        private async Task<Guid?> getQueueIdSimple(IFileInfo firstFile, IIndexingPage page, CancellationToken cancellationToken)
        {
            var directoryName = firstFile.Directory?.Name;

            if (directoryName == null)
            {
                _logger.LogError("Unable to find directory for given file");
                return null;
            }

            _logger.LogInformation("Using simple import mode to try find corresponding queue for directory name " + directoryName);

            IQueueType? myQueueType = null;
            if (isPersonalQueue(directoryName))
            {
                _logger.LogDebug("Personal queue type detected");
                // The first non-deleted personal queue type is used for every matching name; the
                // type's own name is not compared.
                myQueueType = page.QueueTypes.FirstOrDefault(y => y is PersonalQueueType && y.Deleted == false);
            }
            else
            {
                _logger.LogDebug("Shared queue type detected");
                myQueueType = page.QueueTypes.FirstOrDefault(y => y is SharedQueueType && y.Deleted == false && y.Name == directoryName);
            }

            if (myQueueType == null)
            {
                _logger.LogError("Unable to find queue type for directory " + directoryName);
                return null;
            }

            if (myQueueType is PersonalQueueType myPt)
            {
                var selectedQueue = await _indexingReadModel.Queues.Where(q => q.TypeId == myPt.Id && q.Status != QueueStatus.Deleted)
                    .FirstOrDefaultAsync(q => q.Name == directoryName.ToLower(), cancellationToken);

                if (selectedQueue == null)
                {
                    _logger.LogInformation("Personal queue not found for " + directoryName + ", creating new queue");
                    var queueId = await _mediator.Send(new CreateQueueCommand(new OpenPersonalQueueConfiguration(myPt, directoryName)), cancellationToken);
                    return queueId;
                }

                // A suspended queue returns null rather than creating a new one, so the group's
                // files stay in place until the queue is reactivated.
                if (selectedQueue.Status == QueueStatus.Suspended)
                {
                    _logger.LogDebug($"Queue {selectedQueue.Id} - {selectedQueue.Name} is currently in a suspended state. No files will be uploaded");
                    return null;
                }
                _logger.LogDebug($"Personal queue located for {selectedQueue.Name} with queueId {selectedQueue.Id}");
                return selectedQueue.Id;
            }

            if (myQueueType is SharedQueueType mySt)
            {
                // Shared queue types always resolve to their queue named "default". This lookup
                // does not filter on queue status, unlike the personal branch.
                var queue = await _indexingReadModel.Queues
                    .FirstOrDefaultAsync(dto => dto.TypeId == mySt.Id && dto.Name == "default", cancellationToken);
                if (queue == null)
                {
                    _logger.LogInformation($"Default queue not found for {mySt.Id} with name {mySt.Name}, creating");
                    var queueId = await _mediator.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(mySt)), cancellationToken);
                    return queueId;
                }
                return queue.Id;
            }

            _logger.LogInformation("Unsupported queue type detected, skipping");
            return null;
        }

        private FilterHelper getFilter(IIndexingPage page, IFileInfo file)
        {
            // The null second argument and the order of the builder calls are passed through
            // unchanged; the filter carries the file path, global placeholders and page for the
            // target's ApplyFilter.
            return new FilterHelper(_filterBuilder
                .Default()
                .AddFilePath(file.FullName)
                .AddGlobalPlaceholders(_settingsModel)
                .AddPage(page)
                .Build(), null);
        }

        /// <summary>
        /// Builds a fresh importer per group with the metadata XPath and the metadata-required flag
        /// from the import config, then imports the group's files as a single collection.
        /// </summary>
        private async Task<IFile?> createFile(List<IFileInfo> files, FileSystemImport importConfig)
        {
            _logger.LogDebug("Running file importer on file collection");
            var file = await _importerFactory(new DefaultFileImporterConfiguration
            {
                MetadataPath = importConfig.MetadataXPath,
                RequireMetadataFile = importConfig.RequireImportMetadata
            }).Import(files);

            if (file == null)
            {
                _logger.LogDebug("No file returned from import");
                return null;
            }

            _logger.LogDebug("Imported new file {fileId}", file.Id);
            return file;
        }

        /// <summary>
        /// The cleanup mode is chosen by the runtime type of importConfig.Cleanup. Delete mode, a
        /// move with an empty destination, and any other value, including null, all delete the
        /// source files.
        /// </summary>
        private async Task handleCleanup(List<IFileInfo> files, FileSystemImport importConfig)
        {
            switch (importConfig.Cleanup)
            {
                case DeleteCleanup _:
                    _logger.LogInformation("Deleting files after import");
                    foreach (var fileInfo in files)
                    {
                        fileInfo.Delete();
                    }

                    break;
                case MoveCleanup moveCleanupConfig:
                    if (!string.IsNullOrEmpty(moveCleanupConfig.MoveDestination))
                    {
                        // This directory info is built after the empty-path check and is only
                        // used inside the non-empty branch.
                        var moveDestination = _fileSystem.DirectoryInfo.FromDirectoryName(moveCleanupConfig.MoveDestination);
                        // The destination directory is created on demand before any file is moved
                        // into it.
                        if (!_fileSystem.Directory.Exists(moveCleanupConfig.MoveDestination))
                        {
                            _fileSystem.Directory.CreateDirectory(moveCleanupConfig.MoveDestination);
                        }

                        foreach (IFileInfo fileToMove in files)
                        {
                            try
                            {
                                var destination = Path.Combine(moveDestination.FullName, fileToMove.Name);
                                var count = 1;
                                // The name is probed until a free one is found. If "scan.pdf"
                                // exists, "scan_1.pdf" is tried, then "scan_2.pdf", and so on; the
                                // counter restarts at 1 for each file.
                                while (_fileSystem.File.Exists(destination))
                                {
                                    destination = Path.Combine(moveDestination.FullName, Path.GetFileNameWithoutExtension(fileToMove.Name) + "_" + count + Path.GetExtension(fileToMove.Name));
                                    count++;
                                }
                                fileToMove.MoveTo(destination);
                            }
                            catch (Exception ex)
                            {
                                // A failed move falls back to deleting the source, so a file is
                                // removed in both outcomes. If this Delete also throws, the
                                // exception leaves the loop and the remaining files are not
                                // handled.
                                _logger.LogError(ex, "Unable to move file to cleanup location. Deleting");
                                fileToMove.Delete();
                            }
                        }
                    }
                    else
                    {
                        _logger.LogWarning("Invalid move directory, deleting file instead.");
                        foreach (var fileInfo in files)
                        {
                            fileInfo.Delete();
                        }
                    }

                    break;
                default:
                    _logger.LogInformation("No cleanup specified. Deleting file");

                    foreach (var fileInfo in files)
                    {
                        fileInfo.Delete();
                    }

                    break;
            }
        }

        /// <summary>
        /// Sends a create-item command with no first argument, linking the imported file to the
        /// queue; the mediator's returned Guid is passed back. Cancellation is logged and rethrown,
        /// and any other exception propagates unchanged.
        /// </summary>
        private async Task<Guid> enqueueFile(Guid fileId, Guid queueId, string name, long length, CancellationToken ct)
        {
            try
            {
                _logger.LogDebug("Enqueueing file {fileId} to {queueId}", fileId, queueId);
                var command = new CreateItemCommand(null, queueId, fileId, name, length);
                return await _mediator.Send(command, ct);
            }
            catch (OperationCanceledException)
            {
                _logger.LogInformation("Queue scanning cancelled");
                throw;
            }
        }

        private bool isPersonalQueue(string directory)
        {
            // Uses the static Regex.Match, so the pattern string is handed to the regex engine on
            // every call.
            var regexResult = Regex.Match(directory, EmailRegex);
            return regexResult.Success;
        }
    }
}
