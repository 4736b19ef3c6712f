/*
 * Exports an item's file together with its metadata to a server target. Execute checks the stage
 * type, loads the item and calls uploadFiles, which has getFiles fill a new temporary directory
 * with the file's content and an XML metadata file, uploads every file in that directory to the
 * stage's target and route, and then deletes the directory. Execute stores the stage in the Stage
 * property before uploading because uploadFiles reads the target and route from it. A missing
 * item, file or page throws InvalidOperationException.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Processing.Processor;
using PriraTor.WebApps.Integrations.PriraTor;
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;

namespace PriraTor.WebApps.Indexing.Processing.Processing;

[Obsolete("Replaced with Processing V2")]
internal class PriraTorServerStageExecutor : IProcessorStageExecutor<PriraTorServerStage>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IPriraTorServerUploadFacade _uploadFacade;
    private readonly IFileStorageRepository _fileManagement;
    private readonly ILogger _logger;
    /// <summary>
    /// Writes a file's metadata for a page into a stream; here it produces the .xml file that is
    /// uploaded next to the content.
    /// </summary>
    private readonly IIndexingMetadataOutputStrategy _metadataExportStrategy;
    private readonly IFileSystem _filesystem;
    private readonly IPageManagementService _pageManagement;

    public PriraTorServerStageExecutor(
        IRepository<IDomainEvent> repository,
        IFileStorageRepository fileManagement,
        IIndexingMetadataOutputStrategy metadataExportStrategy,
        IFileSystem filesystem,
        IPageManagementService pageManagement,
        IPriraTorServerUploadFacade uploadFacade,
        ILogger<PriraTorServerStageExecutor> logger
    )
    {
        _repository = repository;
        _fileManagement = fileManagement;
        _metadataExportStrategy = metadataExportStrategy;
        _filesystem = filesystem;
        _pageManagement = pageManagement;
        _uploadFacade = uploadFacade;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task<ProcessorStageResult> Execute(
        ProcessorStageContext context,
        CancellationToken ct
    )
    {
        // Every log entry made during this call, including those from the helper methods using the
        // same logger, carries the stage id from this scope.
        using (_logger.BeginScope("Processing stage {stageId}", context.Stage.Id))
        {
            if (context.Stage is not PriraTorServerStage stage)
            {
                throw new InvalidOperationException("Provided stage configuration is not of a valid type");
            }

            Stage = stage;

            var item = _repository.Get<Item>(context.ItemId);
            // An unknown item id is logged and then thrown, before any temporary directory is
            // created.
            if (item is null)
            {
                _logger.LogWarning("Could not find item {itemId} for execution", context.ItemId);
                throw new InvalidOperationException($"Item {context.ItemId} could not be found");
            }

            await uploadFiles(item, context, ct);

            _logger.LogDebug("Export successful. Returning success result");
            return new ProcessorStageResult { Id = context.Stage.Id, State = StageStatus.Success};
        }
    }

    private async Task uploadFiles(Item item, ProcessorStageContext context, CancellationToken ct)
    {
        _logger.LogDebug("Uploading as per provided configuration");
        _logger.LogTrace("Configuration: {@configuration}", context.Payload);

        // Declared outside the try so the finally block can reach the directory that getFiles
        // returned.
        IDirectoryInfo? tempDir = null;
        try
        {
            tempDir = await getFiles(item, context);
            // TargetId must be set, since .Value throws on null; a missing RouteId becomes the
            // default Guid, and the route name is passed as it is.
            await _uploadFacade.Upload(Stage.TargetId!.Value, new TargetRoute { Id = Stage.RouteId ?? default, Name = Stage.RouteName }, tempDir.GetFiles(), ct);
        }
        finally
        {
            _logger.LogDebug("Cleaning up temp directory");
            // Runs whether the upload succeeded or threw; the recursive delete removes the written
            // files along with the directory.
            if (tempDir is not null && tempDir.Exists)
            {
                tempDir.Delete(recursive: true);
            }
        }
    }

    /// <summary>
    /// Set by Execute on each call and read by uploadFiles for the target id, route id and route
    /// name.
    /// </summary>
    public PriraTorServerStage Stage { get; private set; } = default!;

    private async Task<IDirectoryInfo> getFiles(
        Item item,
        ProcessorStageContext context
    )
    {
        var dir = createTemporaryDirectory();
        _logger.LogDebug("Getting file {fileId}", item.FileId);
        var file = _fileManagement.Get(item.FileId);
        if (file is null)
        {
            _logger.LogWarning("Could not find file {fileId}", item.FileId);
            throw new InvalidOperationException($"Failed to find file {item.FileId}");
        }

        _logger.LogDebug("Using file {fileId}", file.Id);

        _logger.LogDebug("Outputting file to temp directory");
        // The content is written under the subject's own name; FileMode.CreateNew throws if a file
        // with that name already exists in the directory.
        using (var fileStream = _filesystem.FileStream.Create(_filesystem.Path.Combine(dir.FullName, file.Subject.Name), FileMode.CreateNew))
        {
            using var subjectStream = file.Subject.Open();
            await subjectStream.CopyToAsync(fileStream);
        }

        // The metadata writer needs the indexing page whose id equals the context's PageId.
        var page = _pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .FirstOrDefault(indexingPage => indexingPage.Id == context.PageId);

        if (page is null)
        {
            _logger.LogWarning("Could not find page {PageId}", context.PageId);
            throw new InvalidOperationException($"Failed to find page {context.PageId}");
        }

        _logger.LogDebug("Outputting metadata to temp directory");
        // The metadata file takes the subject's name with its extension swapped, so invoice.pdf
        // becomes invoice.xml and both files sit side by side in the upload.
        using (var fileStream = _filesystem.FileStream.Create(_filesystem.Path.Combine(dir.FullName, _filesystem.Path.ChangeExtension(file.Subject.Name, "xml")), FileMode.CreateNew))
        {
            await _metadataExportStrategy.Write(file, page, context, fileStream, default);
        }


        return dir;
    }

    private IDirectoryInfo createTemporaryDirectory()
    {
        _logger.LogDebug("Creating temporary directory for accumulating files for upload to PriraTor Server");

        // A new GUID in "D" format (32 hex digits in hyphen-separated groups) under the system
        // temp path gives each run its own directory.
        var directoryName = _filesystem.Path.Combine(_filesystem.Path.GetTempPath(), Guid.NewGuid().ToString("D"));
        var fsDirInfo = _filesystem.DirectoryInfo.FromDirectoryName(directoryName);
        fsDirInfo.Create();

        _logger.LogDebug("Created direcotory {path}", fsDirInfo.FullName);

        return fsDirInfo;
    }

    /// <inheritdoc />
    public bool Rollback(ProcessorStageContext context)
    {
        //No rollback function for this
        return true;
    }

}
