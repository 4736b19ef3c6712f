/*
 * Imports files from an Azure Blob Storage container into indexing queues. Execute builds the
 * container client and keeps it in a field that the download, cleanup and delete helpers all use,
 * so they only work after Execute has set it. It then lists the blobs, groups them with
 * AccessDelayFileGrouper and filters the groups by extension. For each group it picks a queue from
 * the group's first blob, downloads the group to a temporary directory and runs the file importer.
 * When the importer returns a file, it cleans up the source blobs and sends a CreateItemCommand to
 * put that file on the chosen queue.
 */
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using MediatR;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Common.Util.Filesystem;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Commands;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using PriraTor.WebApps.Indexing.Services.Grouper;
using System.Text.RegularExpressions;
using IFileGrouper = PriraTor.WebApps.Indexing.Services.Grouper.IFileGrouper;
using AccessDelayFileGrouper = PriraTor.WebApps.Indexing.Services.Grouper.AccessDelayFileGrouper;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.Import.Executors;

/// <summary>
/// A single import pass handles a group only after a queue is found and the importer returns a
/// file; any other outcome skips that group and moves on to the next one.
/// </summary>
public class AzureBlobImportExecutor(SettingsManager settingsManager,
    AzureStorageConnectionFactory azureStorageConnectionFactory,
    IndexingReadContext indexingReadModel,
    IMediator mediator,
    IQueueLocator queueLocator,
    DefaultFileImporter.Create importerFactory,
        ILogger<AzureBlobImportExecutor> logger) : IndexingImportExecutorBase<AzureBlobImport>
{
    private readonly ILogger<AzureBlobImportExecutor> _logger = logger;
    private readonly IndexingReadContext _indexingReadModel = indexingReadModel;
    private readonly IMediator _mediator = mediator;
    private readonly DefaultFileImporter.Create _importerFactory = importerFactory;
    private readonly FilterContextBuilderFactory _filterBuilder = new();
    /// <summary>
    /// Decides which blobs belong together as one imported file, and through CanImport whether a
    /// group is ready to be imported yet.
    /// </summary>
    private readonly IFileGrouper _grouper = new AccessDelayFileGrouper();
    /// <summary>
    /// Set at the start of each Execute and read by createFile and handleCleanup, which have no
    /// client parameter of their own.
    /// </summary>
    private BlobContainerClient? _blobContainerClient;
    /// <summary>
    /// Matched against a blob's parent directory name to choose between personal and shared queue
    /// types in simple mode.
    /// </summary>
    private readonly string EmailRegex = "^(?i)(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";
    private async Task<BlobContainerClient?> buildClient(AzureBlobImport configuration)
    {
        // An empty connection id stops the whole run with an exception before any blob is listed,
        // rather than skipping a single group.
        if (configuration.ExternalConnectionId == Guid.Empty)
        {
            _logger.LogWarning("External connection is hasn't been configured on this import");
            throw new Exception("External connection is hasn't been configured on this import");
        }

        var containerClient = await azureStorageConnectionFactory.GetBlobContainerClient(configuration.ExternalConnectionId, configuration.Container);

        return containerClient;
    }

    public override async Task Execute(IIndexingPage page, AzureBlobImport importConfig, CancellationToken cancellationToken)
    {
        _blobContainerClient = await buildClient(importConfig);
        _logger.LogDebug("Scanning for page {pageId} - {pageName}", page.Id, page.Name);

        cancellationToken.ThrowIfCancellationRequested();

        List<BlobItem> directoryBlobs = [];

        switch (importConfig.Depth)
        {
            case AzureDepthMode.Directory:
                // The hierarchical listing with a "/" delimiter returns virtual folder prefixes as
                // well as blobs; only the blob entries are kept, so blobs nested deeper than the
                // prefix's own level are left out.
                directoryBlobs = _blobContainerClient
                    .GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, prefix: importConfig.Directory, delimiter: "/", cancellationToken: cancellationToken)
                       .Where(y => y.IsBlob).Select(y => y.Blob).ToList();
                break;
            case AzureDepthMode.TopLevel:
            default:
                // The flat listing returns every blob whose name starts with the prefix, however
                // deeply it is nested.
                directoryBlobs = _blobContainerClient
                    .GetBlobs(BlobTraits.None, BlobStates.None, prefix: importConfig.Directory, cancellationToken: cancellationToken)
                    .ToList();
                break;
        }
       
        _logger.LogDebug($"Found {directoryBlobs.Count()} blobs in the import directory");

        //The blob name is the full path of the file, so separate them into an groups
        var sortedDirectories = _grouper.GetBlobGroups(directoryBlobs)
            .Where(a => a.CanImport)
            .ToList();


        //Clean up the blobs, only want the allowed types to be uplaoded
        if (importConfig.FileExtensions?.Any() == true)
        {
            foreach (var group in sortedDirectories)
            {
                // Matching ignores case and drops the dot, so "in/a.PDF" gives ".PDF", then "PDF",
                // which matches a configured "pdf"; a blob with no extension gives "" and matches
                // only an empty entry.
                group.Blobs = group
                    .Blobs
                    .Where(y => importConfig.FileExtensions.Any(ext => string.Equals(ext, Path.GetExtension(y.Name).Replace(".", ""), StringComparison.InvariantCultureIgnoreCase)))
                    .ToList();
            }

            // Groups left empty by the extension filter are dropped here, so an import where every
            // file is filtered out does no work for that group.
            sortedDirectories = sortedDirectories.Where(y => y.Blobs.Any()).ToList();
        }

        _logger.LogDebug($"Blobs sorted into {sortedDirectories.Count()} groups for import");

        foreach (var blobGroup in sortedDirectories)
        {
            // When no extension filter is configured, groups reach this point exactly as the
            // grouper returned them.
            if (!blobGroup.Blobs.Any())
            {
                _logger.LogInformation("No allowed files found. Continuing");
                continue;
            }

            _logger.LogDebug("Processing blob group with name " + blobGroup.Name);

            // The queue is resolved from the first blob only, so every blob in a group goes to the
            // same queue.
            var firstBlob = blobGroup.Blobs.FirstOrDefault();
            if (firstBlob == null)
            {
                _logger.LogError("Unable to find the blobs in the group, something has gone wrong.");
                continue;
            }

            Guid? targetQueueId;

            //Use the advanced target configuration - should be the expected behaviour in new imports
            if (importConfig.TargetConfiguration?.AdvancedMode ?? false)
            {
                targetQueueId = await getQueueIdAdvanced(firstBlob, importConfig.TargetConfiguration, page, cancellationToken);
            }
            else
            {
                targetQueueId = await getQueueIdSimple(firstBlob, page, cancellationToken);
            }

            if (!targetQueueId.HasValue)
            {
                _logger.LogError("Unable to determine the destination queue to upload files into.");
                continue;
            }

            // The blobs are downloaded and cleaned up inside createFile, so by this point the
            // source blobs may already be deleted or moved.
            var file = await createFile(blobGroup.Blobs, importConfig);

            if (file is null)
            {
                continue;
            }

            // The item takes its name and length from the imported file's Subject, not from the
            // blob.
            await enqueueFile(file.Id, targetQueueId.Value, file.Subject.Name, file.Subject.Length, cancellationToken);
        }
    }

    private async Task<Guid?> getQueueIdAdvanced(BlobItem firstBlob, TargetConfiguration targetConfig, IIndexingPage page, CancellationToken cancellationToken)
    {
        // The filter context holds the blob's full path, the cached global settings and the page,
        // and these feed the target expression that is evaluated next.
        var filter = getFilter(page, firstBlob);
        var queueLookup = await targetConfig.Target.ApplyFilter(filter);

        try
        {
            // A null or Guid.Empty result and any exception thrown by the locator all end the same
            // way, with null, which makes Execute skip the group.
            var queueId = await queueLocator.Locate(queueLookup, targetConfig.CreateQueues);
            if (queueId is null || queueId == Guid.Empty)
            {
                return null;
            }

            return queueId.Value;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to find queue");
            return null;
        }
    }
    private async Task<Guid?> getQueueIdSimple(BlobItem firstBlob, IIndexingPage page, CancellationToken cancellationToken)
    {
        // For "inbox/user/doc.pdf" this gives "user", and that name drives both the queue type
        // choice and the queue name lookup.
        var directoryName = getBlobParentDirectory(firstBlob);
        if (directoryName.IsNullOrEmpty())
        {
            _logger.LogError("Unable to find directory for given file");
            return null;
        }
        _logger.LogInformation($"Using simple import mode to try find corresponding queue for directory name {directoryName}");

        IQueueType? queueType = null;

        //If the folder is an email address, assume it's a personal queue
        if (isPersonalQueue(directoryName))
        {
            _logger.LogDebug($"Personal queue type detected");
            // Any non-deleted personal queue type on the page is accepted, so the directory name
            // is not compared with the type name here.
            queueType = page
                .QueueTypes.Where(y => y is PersonalQueueType && !y.Deleted)
                .FirstOrDefault();
        }
        else
        {
            //Find a shared queue type first, if is not found default to the default type
            _logger.LogDebug($"Shared queue type detected");
            // The shared type must have a name exactly equal to the directory name; a type that
            // matches under this rule is later used through its "default" queue.
            queueType = page
                .QueueTypes
                .Where(y => (y as SharedQueueType) is not null && !y.Deleted && y.Name == directoryName)
                .FirstOrDefault();
        }

        if (queueType is null)
        {
            _logger.LogError($"Unable to find queue type for directory {directoryName}");
            return null;
        }

        var personalType = queueType as PersonalQueueType;
        if(personalType is not null)
        {
            var queue = await _indexingReadModel.Queues.Where(q =>
                  q.TypeId == personalType.Id
                  && (int)q.Status != 1 //Closed
                  && q.Name.ToLower() == directoryName.ToLower()).FirstOrDefaultAsync(cancellationToken);

            if (queue is null)
            {
                _logger.LogInformation($"Personal queue not found for {directoryName}, creating new queue");

                // When no queue matches, a new personal queue named after the directory is
                // created, and the id returned by the command becomes the target.
                var createQueue = new CreateQueueCommand(new OpenPersonalQueueConfiguration(queueType, directoryName));

                return await _mediator.Send(createQueue, cancellationToken);
            }

            // A suspended queue is found but not used: returning null makes Execute skip the whole
            // group, with no new queue created.
            if (queue.Status == QueueStatus.Suspended)
            {
                _logger.LogDebug($"Queue {queue.Id} - {queue.Name} is currently in a suspended state. No files will be uploaded");
                return null;
            }

            _logger.LogDebug($"Personal queue located for {queue.Name} with queueId {queue.Id}");
            return queue.Id;

        }

        var sharedType = queueType as SharedQueueType;
        if(sharedType is not null)
        {
                // Shared types always import into the queue named exactly "default", whatever the
                // folder holds beyond the type name.
                var queue = await _indexingReadModel.Queues.Where(dto =>
                    dto.TypeId == sharedType.Id
                    && dto.Name == "default").FirstOrDefaultAsync(cancellationToken);

                //Create the default queue if it doesn't eexist
                if (queue is null)
                {
                    _logger.LogInformation($"Default queue not found for {sharedType.Id} with name {sharedType.Name}, creating");
                    // The queue configuration gets null as its second argument, unlike the
                    // personal case, which passes the directory name.
                    var createQueue = new CreateQueueCommand(new OpenSharedQueueConfiguration(sharedType, null));
                    return await _mediator.Send(createQueue, cancellationToken);
                }
                return queue.Id;
        }

        _logger.LogInformation("Unsupported queue type detected, skipping");
        // Reached when the matched type is neither personal nor shared.
        return null;
    }

    private async Task<Guid> enqueueFile(Guid fileId, Guid queueId, string name, long length, CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Enqueueing file {fileId} to {queueId}", fileId, queueId);
            // Only cancellation is caught and logged here; it is then rethrown, so it ends the
            // whole Execute run, while other failures pass up unlogged.
            return await _mediator.Send(new CreateItemCommand(null, queueId, fileId, name, length), ct);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Queue scanning cancelled");
            throw;
        }
    }

    private async Task<IFile?> createFile(List<BlobItem> blobGroup, AzureBlobImport importConfig)
    {
        _logger.LogDebug("Running file importer on file collection");
        var fileSystem = new FileSystem();
        // Builds a new importer for each group from the import's metadata settings.
        var fileImporter = _importerFactory(new DefaultFileImporterConfiguration
        {
            MetadataPath = importConfig.MetadataXPath,
            RequireMetadataFile = importConfig.RequireImportMetadata
        });

        //Download all files to the temp directory
        _logger.LogDebug($"Downloading blobs to temporary directory");
        // Each group gets its own temporary directory, so files from different groups are not
        // mixed.
        var tempDirectory = fileSystem.GetTemporaryDirectory();
        foreach (var item in blobGroup)
        {
            //Download to the temporary directory
            var blobClient = _blobContainerClient.GetBlobClient(item.Name);
            // Only the file name part of the blob path is kept, so "in/x/a.pdf" is saved as
            // "a.pdf" in the temporary directory.
            var tempPath = Path.GetFileName(item.Name);

            await blobClient.DownloadToAsync(Path.Combine(tempDirectory.FullName, tempPath));
        }

        //Get list of files in temp directory
        var files = fileSystem.DirectoryInfo.FromDirectoryName(tempDirectory.FullName).GetFiles();
        //Import processed documents

        var file = await fileImporter.Import(files);
        // When the importer returns null, cleanup is not run, so the source blobs stay in the
        // container.
        if (file is null)
        {
            _logger.LogDebug("No file returned from import");
            return null;
        }

        await handleCleanup(blobGroup, tempDirectory.FullName, importConfig, fileSystem);

        _logger.LogDebug("Imported new file {fileId}", file.Id);
        return file;
    }

    private bool isPersonalQueue(string directory)
    {
        // A folder whose name does not match is treated as a shared queue name.
        Match m = Regex.Match(directory, EmailRegex);
        return m.Success;
    }
    private async Task handleCleanup(List<BlobItem> blobGroup, string tempPath, AzureBlobImport importConfig, IFileSystem fileSystem)
    {
        // The pattern match chooses by cleanup type, and every path, default included, removes the
        // original blobs from the container.
        switch (importConfig.Cleanup)
        {
            case DeleteCleanup:
                _logger.LogInformation("Deleting blobs after import");
                foreach (var blob in blobGroup)
                {
                    var blobClient = _blobContainerClient.GetBlobClient(blob.Name);
                    await blobClient.DeleteAsync();
                }
                break;
            case MoveCleanup mvClenaup:
                var moveDirectory = mvClenaup.MoveDestination;
                _logger.LogInformation("Moving blobs after import");

                //Need to copy new files to the new destination and delete from the old
                foreach (var blob in blobGroup)
                {
                    try
                    {
                        // For destination "done" and blob "in/a.pdf" the new name is "done/a.pdf".
                        var newBlobName = Path.Combine(moveDirectory, Path.GetFileName(blob.Name));
                        _logger.LogDebug("Moving blob " + blob.Name + " to " + newBlobName);

                        //Create blob clients
                        var oldBlobClient = _blobContainerClient.GetBlobClient(blob.Name);
                        var newBlobClient = _blobContainerClient.GetBlobClient(newBlobName);

                        //Double up the names to avoid blob names conflicting
                        if (await newBlobClient.ExistsAsync())
                        {
                            _logger.LogDebug("Blob " + newBlobName + " already exists so finding unique name.");
                            var count = 1;

                            // With "done/a.pdf" taken, the loop tries "done/a_1.pdf", then
                            // "done/a_2.pdf", and so on until it finds a name that does not exist.
                            while (await newBlobClient.ExistsAsync())
                            {
                                newBlobName = Path.Combine(moveDirectory, Path.GetFileNameWithoutExtension(blob.Name) + $"_{count}" + Path.GetExtension(blob.Name));
                                newBlobClient = _blobContainerClient.GetBlobClient(newBlobName);
                                count++;
                            }

                            _logger.LogDebug("Will use unique name " + newBlobName);
                        }

                        //Move file
                        var copyOperation = await newBlobClient.StartCopyFromUriAsync(oldBlobClient.Uri);
                        // Waiting for the server-side copy to finish before the finally block runs
                        // keeps the original from being deleted while it is still being copied.
                        await copyOperation.WaitForCompletionAsync();

                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Unable to move file to cleanup location. Deleting");
                    }
                    finally
                    {
                        // This runs whether the copy succeeded or failed, so a failed move still
                        // deletes the source blob.
                        _logger.LogDebug("Removing blob " + blob.Name);
                        var blobClient = _blobContainerClient.GetBlobClient(blob.Name);
                        await blobClient.DeleteAsync();
                    }
                }
                break;
            default:
                // With no cleanup configured, the blobs are deleted just as in the delete case.
                _logger.LogInformation("No cleanup specified. Deleting file");
                foreach (var blob in blobGroup)
                {
                    var blobClient = _blobContainerClient.GetBlobClient(blob.Name);
                    await blobClient.DeleteAsync();
                }
                break;

        }

        try
        {
            _logger.LogInformation("Clearing temp directory");
            // The recursive delete removes the downloaded files along with the directory; a
            // failure here is logged and does not undo the import.
            fileSystem.Directory.Delete(tempPath, true);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to remove temp directory.");
        }

    }

    private string getBlobParentDirectory(BlobItem blob)
    {
        var parts = blob.Name.Split('/');
        // A blob at the container root, such as "doc.pdf", has no parent folder, so the empty
        // string leads to the group being skipped in simple mode.
        if(parts.Length <= 1 )
        {
            return string.Empty;
        }
        return parts[parts.Length - 2];
    }
    private FilterHelper getFilter(IIndexingPage page, BlobItem file)
    {
        var context =
            _filterBuilder
            .Default()
            .AddFilePath(file.Name)
            .AddGlobalPlaceholders(settingsManager.Cached)
             .AddPage(page)
            .Build();

        // Wraps the built context so the target expression can be evaluated against it.
        return new FilterHelper(context);
    }
}
