/*
 * Runs one processing stage that writes a stored file's content into a new temporary directory and
 * then uploads every file in that directory through the upload facade, either to a document queue
 * or to a target route. Both upload paths follow the same order: create the directory, export,
 * upload, then delete the directory in a finally block whatever the outcome. The export loads the
 * file, looks up the matching indexing page and picks one of four output modes, each naming its
 * files from stored names or from a naming template run through a filter context. Each content
 * file gets a sibling metadata file with the same base name, so both are uploaded together.
 * Exceptions from any step become an error result instead of being thrown to the caller.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Integrations.PriraTor;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using IFile = PriraTor.WebApps.FileManagement.IFile;
// 015 holds a PriraTorServerStage in both imported namespaces; the processor stage (IProcessorStage) is meant here.
using PriraTorServerStage = PriraTor.WebApps.Administration.Pages.Indexing.PriraTorServerStage;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

using Metadata = PriraTor.WebApps.Metadata;

/// <summary>
/// Keeps only injected services and a filter-context factory in fields, so nothing carries over
/// between runs; each run works in its own temporary directory and builds its own filter contexts.
/// </summary>
public class PriraTorServerProcessorStageV2Executor: StageExecutorBase<PriraTorServerStage>
{
    private readonly IPriraTorServerUploadFacade _uploadFacade;
    private readonly IFileStorageService _fileStorage;
    private readonly IFileSystem _filesystem;
    private readonly IIndexingMetadataOutputStrategy _metadataOutput;
    private readonly IPageManagementService _pageManagement;
    private readonly IActionLocator _actionLocator;
    private readonly IndexingReadContext _indexingReadModel;
    private readonly IProfileService _profileService;
    private readonly SettingsModel _settingsModel;
    private readonly ILogger<PriraTorServerProcessorStageV2Executor> _logger;
    /// <summary>
    /// Created per executor rather than injected; buildContext starts every filter context from its
    /// Default builder.
    /// </summary>
    private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();

    public PriraTorServerProcessorStageV2Executor(
        IFileSystem filesystem,
        IPriraTorServerUploadFacade uploadFacade,
        IFileStorageService fileStorage,
        IIndexingMetadataOutputStrategy metadataOutput,
        IPageManagementService pageManagement,
        IActionLocator actionLocator,
        IndexingReadContext indexingReadModel,
        IProfileService profileService,
        SettingsModel settingsModel,
        ILogger<PriraTorServerProcessorStageV2Executor> logger)
    {
        _filesystem = filesystem;
        
        _uploadFacade = uploadFacade;
        _fileStorage = fileStorage;
        _metadataOutput = metadataOutput;
        _pageManagement = pageManagement;
        _actionLocator = actionLocator;

        _indexingReadModel = indexingReadModel;
        _profileService = profileService;
        _settingsModel = settingsModel;
        _logger = logger;
    }


    /// <summary>
    /// Only DocumentQueueUpload goes to the queue path; every other upload type value falls through
    /// to the route upload.
    /// </summary>
    public override async Task<ProcessorStageV2Result> Execute(PriraTorServerStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        switch (configuration.Type)
        {
            case PriraTorServerUploadType.DocumentQueueUpload:
                return await ExecuteDocumentQueueUpload(configuration, context, cancellationToken);
            default:
                return await ExecuteRouteUpload(configuration, context, cancellationToken);
        }
    }
    
    /// <summary>
    /// Queue upload path: on success the status is Indexed when configuration.Index is set and Ok
    /// otherwise, and the returned metadata is always the empty collection.
    /// </summary>
    public async Task<ProcessorStageV2Result> ExecuteDocumentQueueUpload(PriraTorServerStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        using (_logger.BeginScope("stageId", context.StageId))
        {
            // Declared outside the try so the finally block can reach it; it stays null if
            // createTemporaryDirectory throws, and then no delete is attempted.
            IDirectoryInfo? tempDir = null;
            try
            {
                tempDir = createTemporaryDirectory();

                // Export has to finish first, because the upload sends whatever files the
                // directory holds at that moment.
                await exportFiles(tempDir, context, cancellationToken, configuration);
                await uploadFilesDocumentQueue(tempDir, context, cancellationToken, configuration);

                _logger.LogDebug("Upload successful. Returning success result");
                return new ProcessorStageV2Result
                {
                    Metadata = Metadata.Values.MetadataCollection.Empty,
                    Status = configuration.Index ? ResultStatus.Indexed : ResultStatus.Ok,
                };
            }
            catch (Exception e)
            {
                // Any exception, including one caused by cancellation, is logged and turned into
                // an error result tagged with the stage alias, so the caller never sees it thrown.
                _logger.LogError(e, "Error encountered outputting to PriraTor Server");
                return ProcessorStageV2Result.Error(configuration.Alias, e.Message, e);
            }
            finally
            {
                _logger.LogDebug("Cleaning up temp directory");
                // Recursive delete is needed because the directory holds both the content files
                // and their metadata files.
                if (tempDir != null && tempDir.Exists)
                {
                    tempDir.Delete(recursive: true);
                }
            }
        }
    }

    /// <summary>
    /// Same sequence as the queue path, except that uploadFiles sends to a route and does not look
    /// up the item's file name.
    /// </summary>
    public async Task<ProcessorStageV2Result> ExecuteRouteUpload(PriraTorServerStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        using (_logger.BeginScope("stageId", context.StageId))
        {
            IDirectoryInfo? tempDir = null;
            try
            {
                tempDir = createTemporaryDirectory();

                await exportFiles(tempDir, context, cancellationToken, configuration);
                await uploadFiles(tempDir, cancellationToken, configuration);

                _logger.LogDebug("Upload successful. Returning success result");
                return new ProcessorStageV2Result
                {
                    Metadata = Metadata.Values.MetadataCollection.Empty,
                    Status = configuration.Index ? ResultStatus.Indexed : ResultStatus.Ok,
                };
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error encountered outputting to PriraTor Server");
                return ProcessorStageV2Result.Error(configuration.Alias, e.Message, e);
            }
            finally
            {
                _logger.LogDebug("Cleaning up temp directory");
                if (tempDir != null && tempDir.Exists)
                {
                    tempDir.Delete(recursive: true);
                }
            }
        }
    }

    private async Task exportFiles(IDirectoryInfo tempDir, ProcessorStageV2Context context, CancellationToken cancellationToken, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Exporting as per provided configuration");
        _logger.LogTrace("Configuration: {@configuration}", configuration);
                
        _logger.LogDebug("Getting file {fileId}", context.FileId);
        IFile? file = await _fileStorage.Get(context.FileId);

        // A missing file throws before anything is written; the calling Execute method turns this
        // into an error result.
        if (file == null)
        {
            _logger.LogWarning("Could not find file {fileId}", context.FileId);
            throw new InvalidOperationException($"Failed to find file {context.FileId}");
        }
                
        _logger.LogDebug("Using file {fileId}", file.Id);
        _logger.LogDebug("Using temporary output directory {path}", tempDir);

        // Null when no indexing page has context.PageId; the null is passed on to writeMetadata
        // and the metadata output strategy.
        IIndexingPage? page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(indexingPage => indexingPage.Id == context.PageId);

        _logger.LogDebug("Running output for {format}", configuration.Selected.OutputFormat);
        switch (configuration.Selected.OutputFormat)
        {
            case DirectoryOutputFormat.Bundle:
                await outputBundle(tempDir.FullName, file, page, context, configuration ,cancellationToken);
                break;
            case DirectoryOutputFormat.Everything:
                await outputAll(tempDir.FullName, file, page, context, configuration);
                break;
            case DirectoryOutputFormat.Selected:
                await outputSelectedOnly(tempDir.FullName, file, page, context, configuration);
                break;
            case DirectoryOutputFormat.Subject:
                await outputSubject(tempDir.FullName, file, page, context, configuration);
                break;
            default:
                // An unknown format throws, and the calling method reports it as a stage error.
                throw new ArgumentOutOfRangeException();
        }

    }

    /// <summary>
    /// Builds a fresh filter helper for naming templates and CSV metadata from global placeholders,
    /// stage metadata, file metadata, frontends from the context and the action, the action, the
    /// stages, the item, an optional file path and the user profile. It is called once per output
    /// file, so each template sees the name of the file it is naming, and each call queries the
    /// item and profile again.
    /// </summary>
    private async Task<FilterHelper> buildContext(ProcessorStageV2Context context, IFile file, string? filePath = null)
    {
        _logger.LogDebug("Building filter context");

        var filterContext = _filterContextBuilderFactory.Default()
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(context.Metadata)
            .AddFileMetadata((IReadOnlyMetadataCollection)file.Metadata)
            .AddFrontends(context.Frontends, getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages);
            
        // When no item matches context.ItemId, item placeholders are left out and the context is
        // still built.
        var itemDto = await GetItem(context.ItemId);
        if (itemDto != null)
        {
            filterContext.AddItem(itemDto, _settingsModel);
        }

        // The CSV metadata path calls without filePath, so its context has no file-path
        // placeholder.
        if (!string.IsNullOrEmpty(filePath))
        { 
            filterContext.AddFilePath(filePath);
        }
            
        var profile = await _profileService.GetSummary(context.UserId);
        filterContext.AddUser(profile);


        return new FilterHelper(filterContext.Build());
    }
    
    /// <summary>
    /// Returns null when the locator finds no action for the id; AddFrontends then receives that
    /// null.
    /// </summary>
    private IEnumerable<IFrontEnd>? getActionFrontends(ProcessorStageV2Context context)
    {
        return _actionLocator.For(context.ActionId)?.Frontends;
    }
    
    /// <summary>
    /// Read-only query with no change tracking; Queue and File are included so item placeholders
    /// can read them. Returns null when no item has the id.
    /// </summary>
    private async Task<ItemDto?> GetItem(Guid itemId)
    {
        return await _indexingReadModel
            .Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);
    }

    private async Task uploadFilesDocumentQueue(IDirectoryInfo tempDir, ProcessorStageV2Context context, CancellationToken cancellationToken, PriraTorServerStage configuration)
    {
        // The name of the item's file, or null when no item matches; it is passed as the last
        // argument to the queue upload.
        var metadataName = await _indexingReadModel.Items.Where(y=> y.Id == context.ItemId).Include(y => y.File).Select(y => y.File.Name).FirstOrDefaultAsync();

        _logger.LogInformation("Attempting to upload files in directory {path}", tempDir);
        // GetFiles with no search option lists only files directly in the directory, and it is
        // called twice: once for this count and once for the upload.
        _logger.LogInformation("Number of files to upload {count}", tempDir.GetFiles().Count());

        // TargetId and DocumentQueueId must be set; reading .Value on an unset nullable throws
        // InvalidOperationException, which ExecuteDocumentQueueUpload reports as an error result.
        await _uploadFacade.UploadToDocumentQueue(configuration.TargetId!.Value, configuration.DocumentQueueId!.Value, tempDir.GetFiles(), cancellationToken, metadataName);
    }

    private async Task uploadFiles(IDirectoryInfo tempDir, CancellationToken cancellationToken, PriraTorServerStage configuration)
    {
        _logger.LogInformation("Attempting to upload files in directory {path}", tempDir);
        _logger.LogInformation("Number of files to upload {count}", tempDir.GetFiles().Count());

        // TargetId must be set, while an unset RouteId becomes its type's default through
        // GetValueOrDefault instead of throwing.
        await _uploadFacade.Upload(configuration.TargetId!.Value, new TargetRoute() { Id = configuration.RouteId.GetValueOrDefault(), Name = configuration.RouteName }, tempDir.GetFiles(), cancellationToken);
    }
        
    /// <summary>
    /// Packs the whole file into a single indexed bundle. The name comes from the subject name or
    /// the subject naming template.
    /// </summary>
    private async Task outputBundle(string outputDir, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration, CancellationToken cancellationToken)
    {
        var context1 = await buildContext(context, file, file.Subject.Name);
        
        _logger.LogDebug("Starting output bundle for {fileId} to {path}", file.Id, outputDir);
        var subjectName =  configuration.Naming.Subject.IsNullOrWhitespace() 
            ? file.Subject.Name
            : (string)await context1.Process(configuration.Naming.Subject);
        
        // The extension is forced to .ewb: subject "report.pdf" becomes "report.ewb", and a
        // template result "Case 12" becomes "Case 12.ewb".
        subjectName = _filesystem.Path.ChangeExtension(subjectName, ".ewb");

        var targetFile = getOutputFilename(outputDir, subjectName);
            
        var outputFile = _filesystem.FileInfo.FromFileName(targetFile);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);
        // The using block disposes the bundle before its metadata file is written beside it.
        using (var bundle = new IndexedBundle(outputFile.FullName))
        {
            await bundle.Import(file, cancellationToken);
        }

        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        // The metadata path swaps the bundle's extension, so "report.ewb" gets "report.xml" when
        // the export type is xml.
        await writeMetadata(outputFile, file, page, context, configuration);

    }
        
    /// <summary>
    /// Writes only entries whose ids map to true in context.FileSelection, in this order:
    /// artefacts, then attachments (originals only, never previews), then the original subject when
    /// the Subject flag is set. Ids that are missing or map to false are skipped. The order decides
    /// which item keeps the plain name when two names collide.
    /// </summary>
    private async Task outputSelectedOnly(string outputDir, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogInformation("Starting output selected contents for {fileId} to {path}", file.Id, outputDir);

        _logger.LogDebug("Iterating selected artefacts in {fileId}", file.Id);
        _logger.LogTrace("Selected: {@selectedArtefacts}", context.FileSelection.Artefacts);
        foreach (var artefact in file.Artefacts)
        {
            _logger.LogTrace("Testing {artefactId}", artefact.Info.Id);
            // Both conditions must hold: the id is present in the selection map, and its value is
            // true.
            if (context.FileSelection != null && context.FileSelection.Artefacts.TryGetValue(artefact.Info.Id, out var selected))
            {
                if (selected)
                {
                    _logger.LogDebug("Outputting artefact {artefactId} - {artefactName} in file {fileId}", artefact.Info.Id, artefact.Info.Name, file.Info.Id);
                    await outputArtefact(outputDir, artefact, file, page, context, configuration);
                }
            }

        }
            
        _logger.LogDebug("Iterating selected attachments in {fileId}", file.Id);
        _logger.LogTrace("Selected: {@selectedAttachments}", context.FileSelection.Attachments);
        foreach (var attachment in file.Attachments)
        {
            _logger.LogTrace("Testing {attachmentId}", attachment.Info.Id);
            if (context.FileSelection != null && context.FileSelection.Attachments.TryGetValue(attachment.Info.Id, out var selected))
            {
                if (selected)
                {
                    _logger.LogDebug("Outputting attachment {attachmentId} - {attachmentName} in file {fileId}", attachment.Info.Id, attachment.Info.Name, file.Info.Id);
                    await outputOriginalAttachment(outputDir, attachment, file, page, context, configuration);
                }
            }
        }
            
        _logger.LogDebug("Testing to output subject file {fileId}", file.Id);
        // Unlike the two loops, this flag decides alone whether the subject is written.
        if (context.FileSelection.Subject)
        {
            _logger.LogDebug("Outputting subject from file {fileId}", file.Id);
            await outputOriginalSubject(outputDir, file, page, context, configuration);
        }
    }

    /// <summary>
    /// The Original and Preview flags are independent, so setting both writes two files, and
    /// setting neither writes nothing.
    /// </summary>
    private async Task outputSubject(string outputDir, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Starting output subject for {fileId} to {path}", file.Id, outputDir);
        if (configuration.Selected.Subject.Original)
        {
            await outputOriginalSubject(outputDir, file, page, context, configuration);
        }

        if (configuration.Selected.Subject.Preview)
        {
            // Example: Original false, Preview true and no preview artefact, so
            // outputPreviewSubject returns false and the original is written once. With both flags
            // true and no preview, only the original from the first branch is written, because the
            // inner check stops a second copy.
            if (!await outputPreviewSubject(outputDir, file, page, context, configuration))
            {
                // fallback to original for missing preview
                if (!configuration.Selected.Subject.Original)
                {
                    await outputOriginalSubject(outputDir, file, page, context, configuration);
                }
            }
        }
    }

    /// <summary>
    /// Writes every attachment, each following the attachment flags, and then the subject.
    /// Artefacts that are not used as previews are not written in this mode.
    /// </summary>
    private async Task outputAll(string outputDir, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogInformation("Starting output all contents for {fileId} to {path}", file.Id, outputDir);

        _logger.LogDebug("Iterating attachments in {fileId}", file.Id);
        foreach (var attachment in file.Attachments)
        {
            _logger.LogDebug("Outputting attachment {attachmentId} - {attachmentName} in file {fileId}", attachment.Info.Id, attachment.Info.Name, file.Info.Id);
            await outputAttachment(outputDir, attachment, file, page, context, configuration);
        }

        _logger.LogDebug("Calling to output subject file {fileId}", file.Id);
        await outputSubject(outputDir, file, page, context, configuration);
    }

    /// <summary>
    /// Follows the same flag and fallback rules as outputSubject, but reads the attachment flags.
    /// </summary>
    private async Task outputAttachment(string outputDir, IAttachment attachment, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Attempting to output attachment {attachmentId} to {path}", attachment.Info.Id, outputDir);
            
        if (configuration.Selected.Attachments.Original)
        {
            await outputOriginalAttachment(outputDir, attachment, file, page, context, configuration);
        }

        if (configuration.Selected.Attachments.Preview)
        {
            if (!await outputPreviewAttachment(outputDir, attachment, file, page, context, configuration))
            {
                // fallback to original for missing preview
                if (!configuration.Selected.Attachments.Original)
                {
                    await outputOriginalAttachment(outputDir, attachment, file, page, context, configuration);
                }
            }
        }
    }

    /// <summary>
    /// A preview matches when its type equals the preview type string and its base name without
    /// extension equals the subject's. For example, subject "letter.docx" matches preview
    /// "letter.pdf". The first match wins, and a false result tells the caller to fall back.
    /// </summary>
    private async Task<bool> outputPreviewSubject(string outputDir, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Outputting preview subject to {path}", outputDir);
        // Path.GetFileNameWithoutExtension also strips any folder part, so a preview stored as
        // "x/letter.pdf" still matches subject "letter.docx".
        var preview = file.Artefacts.FirstOrDefault(a => a.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/preview" &&
                                                         Path.GetFileNameWithoutExtension(a.Info.Name) ==
                                                         Path.GetFileNameWithoutExtension(file.Subject.Name));

        if (preview is null)
        {
            return false;
        }

        var context1 = await buildContext(context, file, preview.Info.Name);

        // Without a template, the preview keeps its full stored name here, while attachment
        // previews are cut to their last segment.
        var subjectName =  configuration.Naming.Subject.IsNullOrWhitespace() 
            ? preview.Info.Name
            : (string)await context1.Process(configuration.Naming.Subject);
        
        var targetFile = getOutputFilename(outputDir, subjectName);
            
        var outputFile = _filesystem.FileInfo.FromFileName(targetFile);
        

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        // FileMode.CreateNew throws if the file exists, so getOutputFilename picks a free name
        // first, and a failure here ends the stage with an error result.
        await using (var artefactStream = preview.Open())
        await using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
        }

        _logger.LogDebug("Subject preview output to {path}", outputFile.FullName);
            
        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);

        return true;
    }

    private async Task outputOriginalSubject(string outputDir, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Outputting original subject to {path}", outputDir);

        // The subject name is given as the file path, so a naming template can use it to build the
        // output name.
        var context1  = await buildContext(context, file, file.Subject.Name);

        var subjectName =  configuration.Naming.Subject.IsNullOrWhitespace() 
            ? file.Subject.Name
            : (string)await context1.Process(configuration.Naming.Subject);
        
        var targetFile = getOutputFilename(outputDir, subjectName);
            
        var outputFile = _filesystem.FileInfo.FromFileName(targetFile);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        await using (var artefactStream = file.Subject.Open())
        await using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
        }
            
        _logger.LogDebug("Subject original output to {path}", outputFile.FullName);
            
        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);

    }

    /// <summary>
    /// Copies the attachment's own stream. Without a template, the output name is the last '/'
    /// segment of the stored name, so "mail/attachments/invoice.pdf" is written as "invoice.pdf".
    /// The same cut name goes into the filter context.
    /// </summary>
    private async Task outputOriginalAttachment(string outputDir, IAttachment attachment, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Outputting original attachment to {attachmentId} to {path}", attachment.Info.Id, outputDir);

        var context1 = await buildContext(context, file, attachment.Info.Name.Split('/').Last());
        
        var attachmentName =  configuration.Naming.Attachments.IsNullOrWhitespace() 
            ? attachment.Info.Name.Split('/').Last()
            : (string)await context1.Process(configuration.Naming.Attachments);
        
        var targetFile = getOutputFilename(outputDir, attachmentName);
            
        var outputFile = _filesystem.FileInfo.FromFileName(targetFile);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        await using (var artefactStream = attachment.Open())
        await using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
        }

        _logger.LogDebug("Attachment original output to {path}", outputFile.FullName);
            
        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);
    }

    private async Task<bool> outputPreviewAttachment(string outputDir, IAttachment attachment, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Outputting preview attachment {attachmentId} to {path}", attachment.Info.Id, outputDir);
        // The preview is matched by type and by isPreviewFor; the first matching artefact wins.
        var preview = file.Artefacts.FirstOrDefault(a => a.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/preview" &&
                                                         isPreviewFor(a, attachment));

        if (preview == null)
        {
            // False makes outputAttachment fall back to the original when the Original flag is
            // off.
            return false;
        }

        var context1 = await buildContext(context, file, preview.Info.Name);

        // Like originals and artefacts, the unrenamed preview is cut to its last segment.
        var attachmentName =  configuration.Naming.Attachments.IsNullOrWhitespace() 
            ? preview.Info.Name.Split('/').Last()
            : (string)await context1.Process(configuration.Naming.Attachments);

        var targetFile = getOutputFilename(outputDir, attachmentName);
            
        var outputFile = _filesystem.FileInfo.FromFileName(targetFile);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        await using (var artefactStream = preview.Open())
        await using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
        }
        
        _logger.LogDebug("Attachment preview output to {path}", outputFile.FullName);

        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);

        return true;
    }

    /// <summary>
    /// Writes one selected artefact under its last '/' segment or under the artefacts naming
    /// template, followed by its metadata file.
    /// </summary>
    private async Task outputArtefact(string outputDir, IArtefact artefact, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        _logger.LogDebug("Outputting artefact {artefactId} to {path}", artefact.Info.Id, outputDir);

        var context1 = await buildContext(context, file, artefact.Info.Name.Split('/').Last());
            
        var artefactName =  configuration.Naming.Artefacts.IsNullOrWhitespace() 
            ? artefact.Info.Name.Split('/').Last()
            : (string)await context1.Process(configuration.Naming.Artefacts);
        
        var targetFile = getOutputFilename(outputDir, artefactName);
            
        var outputFile = _filesystem.FileInfo.FromFileName(targetFile);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        await using (var artefactStream = artefact.Open())
        await using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
        }

        _logger.LogDebug("Artefact output to {path}", outputFile.FullName);
            
        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);
    }

    /// <summary>
    /// The artefact name minus its last '/' segment must equal the whole attachment name. For
    /// example, artefact "mail/invoice.pdf/preview.pdf" becomes "mail/invoice.pdf" and matches the
    /// attachment of that name.
    /// </summary>
    private bool isPreviewFor(IArtefact artefact, IAttachment attachment)
    {
        var segments = artefact.Info.Name.Split('/');
        return string.Join('/', segments.Take(segments.Length - 1)) == attachment.Info.Name;
    }

    private IDirectoryInfo createTemporaryDirectory()
    {
        _logger.LogDebug("Creating temporary directory for accumulating files for upload to PriraTor Server");
        // A new GUID in "D" format (hyphenated) under the system temp path gives each run its own
        // directory, so parallel runs do not mix their files.
        var directoryName = _filesystem.Path.Combine(_filesystem.Path.GetTempPath(), Guid.NewGuid().ToString("D"));
        var dir = _filesystem.DirectoryInfo.FromDirectoryName(directoryName);
        // The directory is created here, before export, because the output methods open files
        // inside it with CreateNew.
        dir.Create();
        _logger.LogDebug("Created temporary directory {path}", dir.FullName);
        return dir;
    }

    /// <summary>
    /// The first combined path is only logged. The name actually used comes from GetUniqueFile on
    /// the directory and is then combined with the directory again.
    /// </summary>
    private string getOutputFilename(string outputDir, string name)
    {
        _logger.LogDebug("Building unique filename for {name} in {directory}", name, outputDir);
        var filename = _filesystem.Path.Combine(outputDir, name);
            
            
        _logger.LogDebug("Searching for unique permutation of {path}", filename);
        _logger.LogTrace("Strategy: increment");
            
        var uniqueFile = _filesystem.DirectoryInfo.FromDirectoryName(outputDir).GetUniqueFile(name);
            
        filename = _filesystem.Path.Combine(outputDir, uniqueFile);

        _logger.LogDebug("Unique path: {path}", filename);
        return filename;
    }
    
    /// <summary>
    /// Metadata is skipped only for document queue uploads with IncludeMetadata off. Route uploads
    /// write metadata whatever that flag says.
    /// </summary>
    private async Task writeMetadata(IFileInfo fileInfo, IFile file, IIndexingPage? page, ProcessorStageV2Context context, PriraTorServerStage configuration)
    {
        if (configuration.Type == PriraTorServerUploadType.DocumentQueueUpload &&
            !configuration.MetadataExportConfig.IncludeMetadata)
        {
            _logger.LogInformation("Skipping metadata export");
            return;
        }
        
        // The extension falls back to "xml" when the export type is null and is otherwise used as
        // configured; for example, "invoice.pdf" with type "csv" gets "invoice.csv".
        var metaExtension = configuration?.MetadataExportConfig?.MetadataExportType != null ? configuration.MetadataExportConfig.MetadataExportType : "xml";
        string metapath = _filesystem.Path.ChangeExtension(fileInfo.FullName, metaExtension);
        var metaFsFileInfo = _filesystem.FileInfo.FromFileName(metapath);
        _logger.LogDebug("Writing metadata to file {path}", metaFsFileInfo);
        // An existing metadata file is left alone. For example, "report.pdf" and "report.docx"
        // both map to "report.xml", so only the first one written gets metadata.
        if (metaFsFileInfo.Exists)
        {
            _logger.LogWarning("Metadata file for file {path} already exists", metaFsFileInfo.FullName);
            _logger.LogDebug("File will not be written");
            return;
        }

        await using (var outputFile =  metaFsFileInfo.Open(FileMode.CreateNew))
        {
            // The type is lowercased, so any casing of "csv" selects CSV output. Any other value,
            // including unknown ones, writes XML content, while the file keeps the configured
            // extension.
            switch (configuration?.MetadataExportConfig?.MetadataExportType?.ToLower())
            {
                case "xml":
                    // The content file's name is passed so the metadata can refer to the file
                    // written beside it.
                    await _metadataOutput.Write(file, page, context, outputFile, fileInfo.Name);
                    break;
                case "csv":
                    // CSV output needs a filter context for its placeholders; this one is built
                    // without a file path, and its builder is handed to WriteCsv together with the
                    // export settings.
                    var helper = await this.buildContext(context, file);
                    await _metadataOutput.WriteCsv(file, page, context, outputFile, configuration?.MetadataExportConfig,helper.ToBuilder());
                    break;
                default:
                    await _metadataOutput.Write(file, page, context, outputFile, fileInfo.Name);
                    break;
            }
        }

        _logger.LogDebug("Successfully written");
    }
}
