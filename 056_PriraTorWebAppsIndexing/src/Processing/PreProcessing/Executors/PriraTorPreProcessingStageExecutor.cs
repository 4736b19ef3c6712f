/*
 * Sends a file's subject and an XML metadata sidecar to a PriraTor server. getFiles creates a
 * fresh temporary directory and copies the subject there as "<JobId>.<ext>". It then writes the
 * exported metadata, extended with item, stage, page and job details, as "<JobId>.xml".
 * sendToServer uploads every file in that directory through the upload facade, and cleanUp deletes
 * the directory whether or not the upload succeeded. The configured ReturnType decides whether the
 * file counts as indexed here or continues as an external, possibly splitting, job.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Integrations.PriraTor;
using Microsoft.Extensions.Logging;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class PriraTorPreProcessingStageExecutor : PreProcessorStageExecutorBase<PriraTorServerStage>
{
    private readonly IFileStorageRepository _fileRepository;
    private readonly IFileSystem _filesystem;
    private readonly IBundleMetadataStrategy _metadataExportStrategy;
    private readonly SettingsManager _settingsManager;
    private readonly IStageResolverHelper _stageResolver;
    private readonly IPriraTorServerUploadFacade _uploadFacade;
    private readonly ILogger<PriraTorPreProcessingStageExecutor> _logger;

    public PriraTorPreProcessingStageExecutor(IFileStorageRepository fileRepository, IBundleMetadataStrategy metadataExportStrategy, IStageResolverHelper stageResolver, IFileSystem filesystem, SettingsManager settingsManager, IPriraTorServerUploadFacade uploadFacade, ILogger<PriraTorPreProcessingStageExecutor> logger)
    {
        _fileRepository = fileRepository;
        _metadataExportStrategy = metadataExportStrategy;
        _stageResolver = stageResolver;
        _filesystem = filesystem;
        _settingsManager = settingsManager;
        _uploadFacade = uploadFacade;
        _logger = logger;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, PriraTorServerStage configuration, CancellationToken cancellationToken)
    {
        // Runs outside the try, so a failure while writing the files propagates to the caller
        // rather than producing an error result.
        var files = await getFiles(context);

        try
        {
            // CancellationToken.None is passed, so the token given to Execute does not cancel the
            // upload.
            await sendToServer(configuration, files, CancellationToken.None);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to upload to PriraTor server");
            // On failure there is no next stage, but External and Splits still reflect the
            // configured ReturnType.
            return new PreProcessorStageExecutionResult(context.StageId)
            {
                NextStage = null,
                External = configuration.ReturnType != PriraTorServerStage.ReturnTypes.None,
                Splits = configuration.ReturnType == PriraTorServerStage.ReturnTypes.Multiple,
                IsError = true
            };
        }
        finally
        {
            // Runs after both the success path and the error return.
            await cleanUp(files);
        }

        // With ReturnType None the file is marked indexed and the pipeline stops. Any other value
        // marks it external and resolves the next stage, and Multiple additionally sets Splits.
        return new PreProcessorStageExecutionResult(context.StageId)
        {
            NextStage = configuration.ReturnType != PriraTorServerStage.ReturnTypes.None ? _stageResolver.GetNextStage(context, false) : null,
            External = configuration.ReturnType != PriraTorServerStage.ReturnTypes.None,
            IsIndexed = configuration.ReturnType == PriraTorServerStage.ReturnTypes.None,
            Splits = configuration.ReturnType == PriraTorServerStage.ReturnTypes.Multiple,
            IsError = false
        };
    }

    /// <summary>
    /// Deletes the directory recursively. Errors are logged and swallowed so a cleanup failure
    /// cannot change the stage result. The work is synchronous and returns a completed task.
    /// </summary>
    private Task cleanUp(IDirectoryInfo files)
    {
        try
        {
            _logger.LogDebug("Cleaning up temporary directory {path}", files.FullName);
            files.Delete(true);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to clean up files");
        }

        return Task.CompletedTask;
    }

    private async Task sendToServer(PriraTorServerStage context, IDirectoryInfo files, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Uploading to PriraTor Server");

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        try
        {
            // A missing RouteId falls back to its default value. GetFiles lists only the
            // directory's top-level files, which are the subject and its XML.
            await _uploadFacade.Upload(context.TargetId, new TargetRoute { Id = context.RouteId.GetValueOrDefault(), Name = context.RouteName },
                files.GetFiles(), cancellationToken);
        }
        catch (Exception e)
        {
            // The elapsed time is logged for failed uploads too before rethrowing, so Execute
            // still builds its error result.
            stopwatch.Stop();
            
            _logger.LogWarning(e, "PriraTor Server upload failed in {time}", stopwatch.Elapsed.ToString("c"));
            throw;
        }

        stopwatch.Stop();
        
        _logger.LogDebug("Successfully uploaded file and XML. Took {time}", stopwatch.Elapsed.ToString("c"));
    }

    private async Task<IDirectoryInfo> getFiles(PreProcessorStageContext context)
    {
        var dir = createTemporaryDirectory();
        _logger.LogDebug("Created temporary directory {path}", dir.FullName);

        _logger.LogDebug("Getting file {fileId}", context.FileId);
        var file = _fileRepository.Get(context.FileId);

        // Must run before writeMetadata, because the XML file name is derived from the subject's
        // output name.
        var outputName = await writeSubject(context, file, dir);

        await writeMetadata(dir, outputName, file, context);

        _logger.LogDebug("Output done!");

        return dir;
    }

    private async Task writeMetadata(IDirectoryInfo dir, string outputName, IFile file, PreProcessorStageContext context)
    {
        _logger.LogDebug("Writing output metadata");

        XDocument doc;
        // The metadata is exported into memory and reloaded as an XDocument so pipeline elements
        // can be appended before saving to disk.
        await using (var stream = new MemoryStream())
        {
            _metadataExportStrategy.Write(file, stream, null);
            stream.Position = 0;

            doc = XDocument.Load(stream);
            // Throws if the exported XML has no NORVETRA-Document/File element, since the selection
            // result is used without a null check.
            doc.XPathSelectElement("//NORVETRA-Document/File")
                .Add(new XElement("ItemId", context.ItemId));

            var stage = new XElement("Stage",
                new XElement("ShortName", context.Stage.ShortName),
                new XElement("Id", context.Stage.Id),
                new XElement("Worker", context.Stage.Worker)
            );

            var page = new XElement("Page",
                new XElement("Id", context.Page.Id),
                new XElement("Name", context.Page.Name)
            );

            // If any settings link in the chain is null, NorvetraUrl is written as an empty
            // element. The JobId uses the hyphenated "D" format.
            doc.Root.Add(new XElement("Indexing-Pipeline",
                new XElement("JobId", context.JobId.ToString("D")),
                new XElement("NorvetraUrl", _settingsManager?.Cached?.NotificationSettings?.EmailUrl),
                new XElement(stage),
                new XElement(page)
            ));
        }

        // Swaps the subject's extension, so "<JobId>.msg" gets a sidecar named "<JobId>.xml" in
        // the same directory.
        string xmlPath = _filesystem.Path.Combine(dir.FullName, _filesystem.Path.ChangeExtension(outputName, "xml"));
        // CreateNew fails if a file already exists at the path.
        using (var writer = _filesystem.FileStream.Create(xmlPath, FileMode.CreateNew))
        {
            doc.Save(writer);

            _logger.LogDebug("Path: {path}", xmlPath);
        }
    }

    private async Task<string> writeSubject(PreProcessorStageContext context, IFile file, IDirectoryInfo dir)
    {
        _logger.LogDebug("Writing output subject");

        // A Guid string contains no dot, so this just appends the subject's extension: a job id
        // plus "report.pdf" gives "<JobId>.pdf".
        var outputName = _filesystem.Path.ChangeExtension(context.JobId.ToString(), _filesystem.Path.GetExtension(file.Subject.Name));

        _logger.LogDebug("Path: {path}", outputName);

        var filePath = _filesystem.Path.Combine(dir.FullName, outputName);
        using (var fileStream = _filesystem.FileStream.Create(filePath, FileMode.CreateNew))
        using (var subjectStream = file.Subject.Open())
        {
            await subjectStream.CopyToAsync(fileStream);
        }

        return outputName;
    }

    private IDirectoryInfo createTemporaryDirectory()
    {
        _logger.LogDebug("Creating temporary directory for accumulating files for upload to PriraTor Server");

        // A new Guid per call gives every run its own directory under the system temp path.
        var tempPath = _filesystem.Path.Combine(_filesystem.Path.GetTempPath(), Guid.NewGuid().ToString("D"));
        var dir = _filesystem.DirectoryInfo.FromDirectoryName(tempPath);
        dir.Create();

        _logger.LogDebug("Created direcotory {path}", dir.FullName);
        return dir;
    }
}
