/*
 * Exports one indexed file to a directory on disk as a processing stage. Execute resolves the
 * file, expands placeholders in the configured path, creates the directory and then dispatches on
 * the selected output format. The formats write a packed bundle, the subject and attachments, a
 * user selection, the subject only, or metadata only. Each writer takes its output name from an
 * optional naming pattern run through a filter built by buildFilter, then passes that name to
 * getOutputFilename, which keeps it inside the output directory and either makes it unique or
 * refuses to overwrite. After a content file is written, writeMetadata may add a metadata sidecar
 * next to it, and any failure leaves Execute as an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Strategies;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.FileSystem;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

/// <summary>
/// v2 executor for the ExportFileProcessorStage.
/// </summary>
public class ExportFileProcessorStageV2Executor : StageExecutorBase<ExportFileProcessorStage>
{
    /// <summary>
    /// Placeholder name that fileTypePlaceholder uses for the kind of output being written:
    /// "subject", "attachment" or "generated".
    /// </summary>
    private const string FilterFiletype = "fileType";

    private readonly IFileStorageService _fileStorage;
    private readonly IIndexingMetadataOutputStrategy _metadataOutput;
    private readonly IFileSystem _filesystem;
    private readonly IPageManagementService _pageManagement;
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly IndexingReadContext _indexingReadModel;
    /// <summary>
    /// Created per executor instance rather than injected; its Default() starts every filter
    /// context that buildFilter assembles.
    /// </summary>
    private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new();
    private readonly SettingsModel _settingsModel;

    private readonly ILogger<ExportFileProcessorStageV2Executor> _logger;

    /// <summary>
    /// All collaborators are injected and stored as given; none are checked for null here.
    /// </summary>
    public ExportFileProcessorStageV2Executor(
        IFileStorageService fileStorage,
        IIndexingMetadataOutputStrategy metadataOutput,
        IFileSystem filesystem,
        IPageManagementService pageManagement,
        IProfileService profileService,
        IActionLocator actionLocator,
        IndexingReadContext indexingReadModel,
        SettingsModel settingsModel,
        ILogger<ExportFileProcessorStageV2Executor> logger)
    {
        _fileStorage = fileStorage;
        _metadataOutput = metadataOutput;
        _filesystem = filesystem;
        _pageManagement = pageManagement;
        _profileService = profileService;
        _actionLocator = actionLocator;
        _indexingReadModel = indexingReadModel;
        _settingsModel = settingsModel;
        _logger = logger;
    }

    /// <summary>
    /// Runs the export inside a logging scope keyed by the stage id. Any exception from exportFiles
    /// is not caught, so it leaves Execute before a result is built. Such exceptions include a
    /// missing file, unresolved placeholders, an existing target or a path outside the directory.
    /// The returned metadata is always empty, and the status depends only on configuration.Index.
    /// </summary>
    public override async Task<ProcessorStageV2Result> Execute(
        ExportFileProcessorStage configuration,
        ProcessorStageV2Context context,
        CancellationToken cancellationToken)
    {
        using var scope = _logger.BeginScope("stageId", context.StageId);

        await exportFiles(context, cancellationToken, configuration);

        _logger.LogDebug("Export successful. Returning success result");
        return new ProcessorStageV2Result
        {
            Metadata = MetadataCollection.Empty,
            Status = configuration.Index ? ResultStatus.Faulted : ResultStatus.Success
        };
    }

    /// <summary>
    /// Resolves the file, expands the output directory, makes sure it exists and then hands off to
    /// one format writer. The directory must exist before any writer calls getOutputFilename, whose
    /// uniqueness and existence checks read that directory.
    /// </summary>
    private async Task exportFiles(ProcessorStageV2Context context,
        CancellationToken cancellationToken,
        ExportFileProcessorStage configuration)
    {
        // 1. resolve file from context
        _logger.LogDebug("Exporting as per provided configuration");
        _logger.LogTrace("Configuration: {@configuration}", configuration);;
        _logger.LogDebug("Getting file {fileId}", context.FileId);
        var file = await _fileStorage.Get(context.FileId);
        // A missing file aborts the stage with an exception rather than a failed result.
        if (file is null)
        {
            _logger.LogWarning("Could not find file {fileId}", context.FileId);
            throw new InvalidOperationException($"Failed to find file {context.FileId}");
        }

        var user = await _profileService.GetSummary(context.UserId);

        _logger.LogDebug("Using file {fileId}", file.Id);

        // 2. generate output directory with placeholders
        _logger.LogDebug("Building output path");
        var outputDirectoryPath = configuration.Path;
        // Placeholders are expanded only when the configured path contains any. A plain path is
        // used as given and skips filter building entirely, so no item or profile lookups happen
        // for it.
        if (FilterHelper.ContainsFilters(outputDirectoryPath))
        {
            var filter = await buildFilter(context, file);
            var outputDirectoryPathResult = await filter.Process(outputDirectoryPath);
            // Only a successful result replaces the path. Nothing has been written yet at this
            // point, so throwing on failure leaves the disk untouched.
            if (outputDirectoryPathResult.IsSuccess)
            {
                outputDirectoryPath = outputDirectoryPathResult.Result;
            }
            else
            {
                _logger.LogError("Problem processing placeholders, aborting output");
                throw new InvalidOperationException("Unable to determine output directory");
            }
        }

        _logger.LogDebug("Using output directory {path}", outputDirectoryPath);

        // 3. ensure output directory exists
        createOutputDirectory(outputDirectoryPath);

        // 4. output in selected format
        var page = _pageManagement
            .GetPages()
            .OfType<IIndexingPage>()
            .FirstOrDefault(indexingPage => indexingPage.Id == context.PageId)!;

        // page is the indexing page whose Id equals context.PageId, picked from all pages the page
        // management service returns. It is handed only to the writers that can produce metadata;
        // the Bundle branch does not take it.
        _logger.LogDebug("running output for {format}", configuration.Selected.OutputFormat);
        // Each format has its own writer; an enum value without a case throws
        // ArgumentOutOfRangeException.
        switch (configuration.Selected.OutputFormat)
        {
            case DirectoryOutputFormat.Bundle:
                await outputBundle(file, outputDirectoryPath, context, cancellationToken, configuration);
                break;
            case DirectoryOutputFormat.All:
                await outputAll(file, outputDirectoryPath, page, context, configuration);
                break;
            case DirectoryOutputFormat.Selected:
                await outputSelectedOnly(file, outputDirectoryPath, page, context, configuration);
                break;
            case DirectoryOutputFormat.Subject:
                await outputSubject(outputDirectoryPath, file, page, context, configuration);
                break;
            case DirectoryOutputFormat.Metadata:
                await outputMetadata(outputDirectoryPath, file, page, context, configuration);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Metadata-only format: computes the name the subject would get but writes only the metadata
    /// sidecar for it, never the subject content. If configuration.IncludeMetadata is false, this
    /// format writes nothing at all. The subject's extension is forced onto the chosen name, so a
    /// pattern expanding to "report" for subject "scan.pdf" yields report.pdf. writeMetadata then
    /// swaps that extension, giving report.xml by default.
    /// </summary>
    private async Task outputMetadata(
        string outputDir,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        _logger.LogInformation("Outputting only metadata contents for {fileId} to {path}", file.Id, outputDir);

        var filter = await buildFilter(context, file, fileTypePlaceholder("subject"), file.Subject.Name);
        string? subjectName;
        if (configuration.Naming.Subject.IsNullOrWhitespace())
            subjectName = file.Subject.Name;
        else
            subjectName = (string)(await filter.Process(configuration.Naming.Subject))!;

        subjectName = _filesystem.Path.ChangeExtension(subjectName, _filesystem.Path.GetExtension(file.Subject.Name));

        // Only the path is used here; no file is created at outputFilename, only its sidecar.
        var outputFilename = getOutputFilename(outputDir, subjectName, configuration);
        var outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

        await writeMetadata(outputFile, file, page, context, configuration);

        return;
    }

    /// <summary>
    /// Builds a fresh placeholder context on every call from global settings, stage and file
    /// metadata, frontends, the action, stages, the queued item if it still exists, and the user
    /// profile. Callers pass the file type placeholder and the name to expose as the file path;
    /// without a filePath the subject name is used. Because each writer calls this once per output,
    /// one export may run the item query and profile lookup many times.
    /// </summary>
    private async Task<FilterHelper> buildFilter(
        ProcessorStageV2Context context,
        IFile file,
        FilterPrimitive<string>? additionalFilter = null,
        string? filePath = null)
    {
        _logger.LogDebug("Building filter context");
        var filterContext = _filterContextBuilderFactory.Default()
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(file.Metadata)
            .AddFrontends(context.Frontends, getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages);


        // An item that cannot be found is not an error; its placeholders are simply not added.
        var itemDto = await GetItem(context.ItemId);
        if (itemDto != null)
        {
            filterContext.AddItem(itemDto, _settingsModel);
        }

        var profile = await _profileService.GetSummary(context.UserId);
        filterContext.AddUser(profile);

        if (additionalFilter is not null)
        {
            filterContext.AddMember(additionalFilter);
        }

        // Attachment and artefact writers pass their own names here, so path placeholders describe
        // the item being written rather than the subject.
        if (filePath is not null)
        {
            filterContext.AddFilePath(filePath);
        }
        else
        {
            filterContext.AddFilePath(file.Subject.Name);
        }

        return new FilterHelper(filterContext.Build());
    }

    /// <summary>
    /// Reads the item with its queue and file loaded and without change tracking, since it is only
    /// read for placeholders. Returns null when no item has the id.
    /// </summary>
    private async Task<ItemDto?> GetItem(Guid itemId)
    {
        return await _indexingReadModel.Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);
    }

    /// <summary>
    /// Returns null when the locator yields no action, and that null is passed straight to
    /// AddFrontends.
    /// </summary>
    private IEnumerable<IFrontEnd>? getActionFrontends(ProcessorStageV2Context context)
    {
        var action = _actionLocator.For(context.ActionId);
        return action?.Frontends;
    }

    /// <summary>
    /// Creates the directory, including missing parents, when it is absent; an existing directory
    /// is left as it is.
    /// </summary>
    private void createOutputDirectory(string outputDir)
    {
        _logger.LogDebug("Checking if output directory {path} exists", outputDir);
        if (!_filesystem.Directory.Exists(outputDir))
        {
            _logger.LogTrace("Creating output directory {path}", outputDir);
            _filesystem.Directory.CreateDirectory(outputDir);
        }

        _logger.LogDebug("Output directory exists");
    }

    /// <summary>
    /// Packs the whole file into a bundle in a temporary file, then copies that file to the output.
    /// The default name is the file id in hyphenated 36-character form, and the extension is always
    /// replaced with .ewb, so a pattern expanding to "case-12.zip" becomes case-12.ewb. No metadata
    /// sidecar is written for bundles.
    /// </summary>
    private async Task outputBundle(
        IFile file,
        string outputDir,
        ProcessorStageV2Context context,
        CancellationToken cancellationToken,
        ExportFileProcessorStage configuration)
    {
        _logger.LogDebug("Outputting bundle to {path}", outputDir);
        var filter = await buildFilter(context, file, fileTypePlaceholder("subject"), file.Subject.Name);
        string bundleFilename;
        if (string.IsNullOrEmpty(configuration.Naming.Subject))
            bundleFilename = file.Id.ToString("D");
        else
            bundleFilename = (string)(await filter.Process(configuration.Naming.Subject))!;

        bundleFilename = _filesystem.Path.ChangeExtension(bundleFilename, ".ewb");
        bundleFilename = getOutputFilename(outputDir, bundleFilename, configuration);

        var outputFile = _filesystem.FileInfo.FromFileName(bundleFilename);
        // GetTempFileName creates an empty temporary file and returns its path; the finally block
        // removes it whether or not the export succeeds.
        var tempFile = _filesystem.Path.GetTempFileName();

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);
        _logger.LogTrace("Temp file: {path}", tempFile);

        try
        {
            // write to file
            _logger.LogTrace("Writing temporary bundle to {path}", tempFile);
            // The bundle has its own using block, so it is disposed and its handle on the temp
            // file released before the temp file is reopened for copying.
            using (var bundle = new FileManagement.Bundle.Indexed.IndexedBundle(tempFile))
            {
                await bundle.Import(file, cancellationToken);
            }

            // copy from file to output
            _logger.LogDebug("Copying temporary file to output");
            // OpenWrite does not truncate an existing file. When Unique is off, getOutputFilename
            // has already thrown for an existing target.
            using var fs = outputFile.OpenWrite();
            using var tempStream = _filesystem.FileStream.Create(
                tempFile,
                FileMode.Open);

            await tempStream.CopyToAsync(fs, cancellationToken);
        }
        finally
        {
            _logger.LogDebug("Removing temporary file at {path}", tempFile);
            // A failed delete is logged and swallowed. It therefore neither replaces an exception
            // from the copy nor fails an export that already succeeded.
            try
            {
                _filesystem.File.Delete(tempFile);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to remove temporary file {filePath}", tempFile);
                // ignore
            }
        }

        _logger.LogInformation("Exported file {filePath}", outputFile.FullName);
    }

    /// <summary>
    /// Writes every attachment and then the subject, each following the configured original/preview
    /// choice. Generated artefacts are not written as files of their own in this format; they serve
    /// only as preview sources.
    /// </summary>
    private async Task
        outputAll(
            IFile file,
            string outputDir,
            IIndexingPage page,
            ProcessorStageV2Context context,
            ExportFileProcessorStage configuration)
    {
        _logger.LogInformation("Outputting all contents for {fileId} to {path}", file.Id, outputDir);

        _logger.LogDebug("Iterating attachments in {fileId}", file.Id);
        foreach (var attachment in file.Attachments)
        {
            _logger.LogDebug("Outputting attachment {attachmentId} - {attachmentName} in file {fileId}",
                attachment.Info.Id, attachment.Info.Name, file.Info.Id);
            await outputAttachment(outputDir, attachment, file, page, context, configuration);
        }

        _logger.LogDebug("Calling to output subject file {fileId}", file.Id);
        await outputSubject(outputDir, file, page, context, configuration);
    }

    /// <summary>
    /// Writes only what context.FileSelection marks: artefacts by id, attachments by id as
    /// originals, and the subject as its original. An id missing from a selection dictionary, or
    /// mapped to false, is skipped, and with no selection at all nothing is written. Unlike the All
    /// format, the preview settings are not consulted here.
    /// </summary>
    private async Task
        outputSelectedOnly(
            IFile file,
            string outputDir,
            IIndexingPage page,
            ProcessorStageV2Context context,
            ExportFileProcessorStage configuration)
    {
        _logger.LogInformation("Outputting selected contents for {fileId} to {path}", file.Id, outputDir);

        _logger.LogDebug("Iterating selected artefacts in {fileId}", file.Id);
        _logger.LogTrace("Selected: {@selectedArtefacts}", context.FileSelection?.Artefacts);
        foreach (var artefact in file.Artefacts)
        {
            _logger.LogTrace("Testing {artefactId}", artefact.Info.Id);
            // TryGetValue both checks that the id is present and reads its flag. The == true
            // comparison also treats a null FileSelection as not selected.
            if (context.FileSelection?.Artefacts.TryGetValue(artefact.Info.Id, out var selected) == true)
            {
                if (selected)
                {
                    _logger.LogDebug("Outputting artefact {artefactId} - {artefactName} in file {fileId}",
                        artefact.Info.Id, artefact.Info.Name, file.Info.Id);
                    await outputArtefact(outputDir, artefact, file, page, context, configuration);
                }
            }
        }

        _logger.LogDebug("Iterating selected attachments in {fileId}", file.Id);
        _logger.LogTrace("Selected: {@selectedAttachments}", context.FileSelection?.Attachments);
        foreach (var attachment in file.Attachments)
        {
            _logger.LogTrace("Testing {attachmentId}", attachment.Info.Id);
            if (context.FileSelection?.Attachments.TryGetValue(attachment.Info.Id, out var selected) == true)
            {
                if (selected)
                {
                    _logger.LogDebug("Outputting attachment {attachmentId} - {attachmentName} in file {fileId}",
                        attachment.Info.Id, attachment.Info.Name, file.Info.Id);
                    await outputOriginalAttachment(outputDir, attachment, file, page, context, configuration);
                }
            }
        }

        _logger.LogDebug("Testing to output subject file {fileId}", file.Id);
        if (context.FileSelection?.Subject == true)
        {
            _logger.LogDebug("Outputting subject from file {fileId}", file.Id);
            await outputOriginalSubject(outputDir, file, page, context, configuration);
        }
    }

    /// <summary>
    /// Applies the subject's original and preview flags. With both set, both files are written;
    /// with preview alone, the original is written when no matching preview exists; with neither
    /// set, nothing is written. The original and preview share a base name, so their sidecar paths
    /// can coincide, and then writeMetadata skips the second one.
    /// </summary>
    private async Task outputSubject(
        string outputDir,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        if (configuration.Selected.Subject.Original)
        {
            await outputOriginalSubject(outputDir, file, page, context, configuration);
        }

        if (configuration.Selected.Subject.Preview)
        {
            var previewSubjectResult = await outputPreviewSubject(outputDir, file, page, context, configuration);
            if (!previewSubjectResult && !configuration.Selected.Subject.Original)
            {
                await outputOriginalSubject(outputDir, file, page, context, configuration);
            }
        }
    }

    /// <summary>
    /// Writes the subject's preview artefact and returns false when none exists, so the caller can
    /// fall back. A preview matches when it has the preview type and the same name without
    /// extension as the subject: subject "scan.tiff" matches artefact "scan.pdf" but not
    /// "scan-1.pdf". The output keeps the chosen subject name with the preview's extension, here
    /// scan.pdf.
    /// </summary>
    private async Task<bool> outputPreviewSubject(
        string outputDir,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        _logger.LogDebug("Outputting subject to {path}", outputDir);

        // The filter is built before the preview lookup, so its item and profile lookups run even
        // when the method returns false.
        var filter = await buildFilter(context, file, fileTypePlaceholder("subject"), file.Subject.Name);

        var preview = file.Artefacts.FirstOrDefault(a =>
            a.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/preview" &&
            Path.GetFileNameWithoutExtension(a.Info.Name) == Path.GetFileNameWithoutExtension(file.Subject.Name));

        if (preview is null)
            return false;

        string? previewName;
        if (configuration.Naming.Subject.IsNullOrWhitespace())
            previewName = file.Subject.Name;
        else
            previewName = (string)(await filter.Process(configuration.Naming.Subject))!;

        previewName = _filesystem.Path.ChangeExtension(previewName, _filesystem.Path.GetExtension(preview.Info.Name));

        var outputFilename = getOutputFilename(outputDir, previewName, configuration);
        var outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        // CreateNew makes the open throw if a file appeared at the chosen path after the name was
        // picked, instead of overwriting it.
        using (var artefactStream = preview.Open())
        using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
            _logger.LogDebug("Subject outputted to {path}", outputFile.FullName);
        }

        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);

        return true;
    }

    /// <summary>
    /// Copies the subject content unchanged. The chosen name always keeps the subject's own
    /// extension whatever the pattern produced, so a pattern giving "intake.txt" for subject
    /// "a.docx" yields intake.docx.
    /// </summary>
    private async Task outputOriginalSubject(
        string outputDir,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        _logger.LogDebug("Outputting subject to {path}", outputDir);

        var filter = await buildFilter(context, file, fileTypePlaceholder("subject"), file.Subject.Name);

        string? subjectName;
        if (configuration.Naming.Subject.IsNullOrWhitespace())
            subjectName = file.Subject.Name;
        else
            subjectName = (string)(await filter.Process(configuration.Naming.Subject))!;

        subjectName = _filesystem.Path.ChangeExtension(subjectName, _filesystem.Path.GetExtension(file.Subject.Name));

        var outputFilename = getOutputFilename(outputDir, subjectName, configuration);
        var outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        using (var artefactStream = file.Subject.Open())
        using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
            _logger.LogDebug("Subject outputted to {path}", outputFile.FullName);
        }

        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);
    }

    /// <summary>
    /// Combines the directory and the name and rejects results that escape the directory. It then
    /// either asks for a unique variant (when Unique is set) or throws when the path is already
    /// taken. The containment check is repeated because the unique name comes back from
    /// GetUniqueFile and is combined again.
    /// </summary>
    private string getOutputFilename(string outputDir,
        string name,
        ExportFileProcessorStage configuration)
    {
        _logger.LogDebug("Building unique filename for {name} in {directory}", name, outputDir);
        var basePath = _filesystem.Path.Combine(outputDir, name);
        ensureWithinDirectory(outputDir, basePath);

        if (configuration.Unique)
        {
            _logger.LogDebug("Searching for unique permutation of {path}", basePath);
            _logger.LogTrace("Strategy: increment");
            var uniqueName = _filesystem.DirectoryInfo.FromDirectoryName(outputDir).GetUniqueFile(name);
            basePath = _filesystem.Path.Combine(outputDir, uniqueName);
            ensureWithinDirectory(outputDir, basePath);
        }
        else if (_filesystem.File.Exists(basePath))
        {
            _logger.LogWarning("File {path} already exists", basePath);
            throw new IOException("File " + basePath + " already exists");
        }

        _logger.LogDebug("Unique path: {path}", basePath);
        return basePath;
    }

    /// <summary>
    /// Throws if path resolves outside outputDir after normalisation. For outputDir "/out" and name
    /// "../etc/x", the combined path resolves to "/etc/x", and its relative form "../etc/x" starts
    /// with ".." plus a separator, so it is rejected. A rooted name replaces the directory in
    /// Path.Combine, and if it lies on another root GetRelativePath returns it absolute, which the
    /// IsPathRooted test catches.
    /// </summary>
    private void ensureWithinDirectory(string outputDir, string path)
    {
        var fullDirectory = _filesystem.Path.GetFullPath(outputDir);
        var fullPath = _filesystem.Path.GetFullPath(path);
        var relative = Path.GetRelativePath(fullDirectory, fullPath);
        // Matching ".." alone or ".." followed by a separator, rather than any leading "..", still
        // accepts names such as "..report" that stay inside the directory.
        if (relative == ".." ||
            relative.StartsWith(".." + Path.DirectorySeparatorChar) ||
            relative.StartsWith(".." + Path.AltDirectorySeparatorChar) ||
            Path.IsPathRooted(relative))
        {
            _logger.LogWarning("File {path} is outside output directory {directory}", path, outputDir);
            throw new IOException("File " + path + " is outside the output directory");
        }
    }

    /// <summary>
    /// Applies to one attachment the same original/preview rules that outputSubject applies to the
    /// subject.
    /// </summary>
    private async Task outputAttachment(
        string outputDir,
        IAttachment attachment,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        if (configuration.Selected.Attachments.Original)
        {
            await outputOriginalAttachment(outputDir, attachment, file, page, context, configuration);
        }

        if (configuration.Selected.Attachments.Preview)
        {
            var previewResult = await outputPreviewAttachment(outputDir, attachment, file, page, context, configuration);
            if (!previewResult && !configuration.Selected.Attachments.Original)
            {
                await outputOriginalAttachment(outputDir, attachment, file, page, context, configuration);
            }
        }
    }

    /// <summary>
    /// Finds a preview artefact for the attachment via isPreviewFor and returns false when there is
    /// none. Otherwise it writes the preview under the attachment's last path segment, or the
    /// attachment naming pattern, with the preview's extension. Its filter exposes the type as
    /// "subject" and the last name segment as the file path, whereas outputOriginalAttachment uses
    /// "attachment" and the full name.
    /// </summary>
    private async Task<bool> outputPreviewAttachment(
        string outputDir,
        IAttachment attachment,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        _logger.LogDebug("Outputting subject to {path}", outputDir);

        var filter = await buildFilter(context, file, fileTypePlaceholder("subject"), attachment.Info.Name.Split('/').Last());

        var preview = file.Artefacts.FirstOrDefault(a =>
            a.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/preview" &&
            isPreviewFor(a, attachment));

        if (preview is null)
            return false;

        string? previewName;
        if (configuration.Naming.Attachments.IsNullOrWhitespace())
            previewName = attachment.Info.Name.Split('/').Last();
        else
            previewName = (string)(await filter.Process(configuration.Naming.Attachments))!;

        previewName = _filesystem.Path.ChangeExtension(previewName, _filesystem.Path.GetExtension(preview.Info.Name));

        var outputFilename = getOutputFilename(outputDir, previewName, configuration);
        var outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

        _logger.LogDebug("Outputting as {path}", outputFile.FullName);

        using (var artefactStream = preview.Open())
        using (var outputStream = outputFile.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
            _logger.LogDebug("Subject outputted to {path}", outputFile.FullName);
        }

        _logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
        await writeMetadata(outputFile, file, page, context, configuration);

        return true;
    }

    /// <summary>
    /// An artefact is the preview of an attachment when its name without the last '/' segment
    /// equals the attachment name. Artefact "mail/a.pdf/preview.png" gives "mail/a.pdf" and so
    /// matches attachment "mail/a.pdf". An artefact name without any '/' gives an empty string.
    /// </summary>
    private bool isPreviewFor(IArtefact artefact, IAttachment attachment)
    {
        var nameParts = artefact.Info.Name.Split('/').ToArray();
        var appFilename = string.Join('/', nameParts.Take(nameParts.Length - 1));
        return appFilename == attachment.Info.Name;
    }

    /// <summary>
    /// Writes the attachment content as it is. Without a pattern, the name is the last '/' segment
    /// of the attachment name, so "inbox/docs/a.pdf" is written as a.pdf. Unlike the subject and
    /// preview writers, no extension is forced, so the name or pattern decides it fully.
    /// </summary>
    private async Task outputOriginalAttachment(
        string outputDir,
        IAttachment attachment,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        _logger.LogDebug("Outputting attachment {attachmentId} to {path}",
            attachment.Info.Id, outputDir);

        var filter = await buildFilter(context, file, fileTypePlaceholder("attachment"), attachment.Info.Name);
        string? attachmentName;
        if (configuration.Naming.Attachments.IsNullOrWhitespace())
            attachmentName = attachment.Info.Name.Split('/').Last();
        else
            attachmentName = (string)(await filter.Process(configuration.Naming.Attachments))!;

        var filename = getOutputFilename(outputDir, attachmentName, configuration);
        var fileInfo = _filesystem.FileInfo.FromFileName(filename);

        using (var artefactStream = attachment.Open())
        using (var outputStream = fileInfo.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
            _logger.LogDebug("Attachment outputted to {path}", fileInfo.FullName);
        }
        
        _logger.LogDebug("Writing metadata for attachment {attachmentId}", attachment.Info.Id);
        await writeMetadata(fileInfo, file, page, context, configuration);
    }


    /// <summary>
    /// Writes one generated artefact using the "generated" file type placeholder and the artefact
    /// naming pattern. As with attachments, the extension comes from the name or pattern unchanged.
    /// </summary>
    private async Task outputArtefact(
        string outputDir,
        IArtefact artefact,
        IFile file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        _logger.LogDebug("Outputting attachment {artefactId} to {path}",
            artefact.Info.Id, outputDir);

        var filter = await buildFilter(context, file, fileTypePlaceholder("generated"), artefact.Info.Name);
        string? artefactName;
        if (configuration.Naming.Artefacts.IsNullOrWhitespace())
            artefactName = artefact.Info.Name.Split('/').Last();
        else
            artefactName = (string)(await filter.Process(configuration.Naming.Artefacts))!;
        
        var filename = getOutputFilename(outputDir, artefactName, configuration);
        var fileInfo = _filesystem.FileInfo.FromFileName(filename);

        using (var artefactStream = artefact.Open())
        using (var outputStream = fileInfo.Open(FileMode.CreateNew))
        {
            await artefactStream.CopyToAsync(outputStream);
            _logger.LogDebug("Artefact outputted to {path}", fileInfo.FullName);
        }

        await writeMetadata(fileInfo, file, page, context, configuration);
    }

    /// <summary>
    /// Wraps a file type value under the fileType placeholder name, so naming patterns can
    /// distinguish subject, attachment and generated outputs.
    /// </summary>
    private static FilterPrimitive<string> fileTypePlaceholder(string type)
    {
        return new FilterPrimitive<string>(FilterFiletype, type, null, null);
    }

    /// <summary>
    /// Writes a metadata sidecar beside fileInfo when IncludeMetadata is set. The sidecar path
    /// replaces the content file's extension with the configured export type, defaulting to xml:
    /// "/out/a.pdf" becomes "/out/a.xml", or "/out/a.csv" for csv. An existing sidecar is kept and
    /// writing is skipped with a warning, so outputs sharing a base name end up with one sidecar.
    /// </summary>
    private async Task writeMetadata(
        IFileInfo fileInfo,
        IBundle file,
        IIndexingPage page,
        ProcessorStageV2Context context,
        ExportFileProcessorStage configuration)
    {
        if (configuration.IncludeMetadata)
        {
            // The extension uses the type exactly as configured, while the writer choice below
            // lowercases it. Type "CSV" therefore writes CSV content to a file ending .CSV, and
            // any type other than xml or csv gets XML content under its own extension.
            var extension = configuration?.MetadataExportConfig?.MetadataExportType != null
                ? configuration.MetadataExportConfig.MetadataExportType
                : "xml";

            string metadataPath = _filesystem.Path.ChangeExtension(fileInfo.FullName, extension);
            var metadataFileInfo = _filesystem.FileInfo.FromFileName(metadataPath);

            _logger.LogDebug("Writing metadata to file {path}", metadataFileInfo);

            if (metadataFileInfo.Exists)
            {
                _logger.LogWarning("Metadata file for file {path} already exists", metadataFileInfo.FullName);
                _logger.LogDebug("File will not be written");
                return;
            }

            // CreateNew again makes the open throw, rather than overwrite, if a sidecar was
            // created between the Exists check and this call.
            await using (var outputStream = metadataFileInfo.Open(FileMode.CreateNew))
            {
                switch (configuration?.MetadataExportConfig?.MetadataExportType?.ToLower())
                {
                    case "xml":
                        await _metadataOutput.Write(
                            file, 
                            page, 
                            context, 
                            outputStream, 
                            fileInfo.Name);
                        break;
                    // The CSV writer needs a filter builder, so the file is fetched again from
                    // storage. A filter is then built without the file type placeholder, with the
                    // subject name as the file path.
                    case "csv":
                        var fileDto = await _fileStorage.Get(context.FileId);

                        var filter = await buildFilter(context, fileDto);
                        await _metadataOutput.WriteCsv(
                            file, 
                            page, 
                            context, 
                            outputStream, 
                            configuration?.MetadataExportConfig,
                            filter.ToBuilder());
                        break;
                    default:
                        await _metadataOutput.Write(
                            file, 
                            page, 
                            context, 
                            outputStream, 
                            fileInfo.Name);
                        break;
                }
            }

            _logger.LogDebug("Successfully written");
        }
    }
}
