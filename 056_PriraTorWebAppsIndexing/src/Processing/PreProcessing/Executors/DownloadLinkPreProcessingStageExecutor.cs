/*
 * Pre-processing stage that collects URLs and downloads each one as a new attachment on the stored
 * file. The URLs come either from link annotations in the item's PDF subject (or a generated
 * artefact when the subject isn't a PDF), or from a placeholder expression evaluated against the
 * file's metadata. Links are de-duplicated and optionally filtered by a domain whitelist before
 * any download is tried. A link counts as failed when its request throws, returns a non-success
 * status or has no Content-Disposition file name. Failures can be reported as a low-priority note
 * on the item and as a semicolon-joined metadata value, and storage is committed after downloads
 * and again after that metadata write.
 */
using Aspose.Pdf;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class DownloadLinkPreProcessingStageExecutor : PreProcessorStageExecutorBase<Administration.Pages.Indexing.PreProcessing.DownloadLinkStage>
{
    private readonly IStageResolverHelper _stageLocator;
    private readonly ILogger<DownloadLinkPreProcessingStageExecutor> _logger;
    private readonly SettingsModel _settingsModel;
    private readonly IFileStorageRepository _fileStorage;
    private readonly IMediator _mediator;

    public DownloadLinkPreProcessingStageExecutor(IStageResolverHelper stageLocator, ILogger<DownloadLinkPreProcessingStageExecutor> logger, SettingsModel settingsModel, IFileStorageRepository fileStorage, IMediator mediator)
    {
        _stageLocator = stageLocator;
        _logger = logger;
        _settingsModel = settingsModel;
        _fileStorage = fileStorage;
        _mediator = mediator;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, Administration.Pages.Indexing.PreProcessing.DownloadLinkStage configuration, CancellationToken cancellationToken)
    {
        // The same stored file object is used for parsing, for receiving attachments and for the
        // failed-link metadata, so the commits below persist all of those changes.
        var file = _fileStorage.Get(context.FileId);
        var downloadLinks = new List<string>();
        try
        {
            // Parsing exceptions are logged and rethrown, so the stage fails before any download;
            // an unknown action type reaches the same path as NotImplementedException, while the
            // subject path logs its own errors and returns whatever it found.
            switch(configuration.Action)
            {
                case DownloadLinkType.Subject:
                    downloadLinks = await parseSubject(file);
                    break;
                case DownloadLinkType.Placeholder:
                    downloadLinks = await parsePlaceholder(context, configuration);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
        catch(Exception exception)
        {
            _logger.LogError(exception, "An error occured while parsing download links");
            throw;
        }

        // Duplicates are removed before downloading, so three annotations pointing at one URL give
        // a single download and at most one failed entry.
        downloadLinks = downloadLinks.Distinct().ToList();

        // A null or empty whitelist keeps every link; otherwise a link survives when any single
        // entry matches it.
        if(configuration.DomainWhitelist != null && configuration.DomainWhitelist.Any())
        {
            downloadLinks = downloadLinks.Where(y => configuration.DomainWhitelist.Any(d => isWhitelisted(y, d))).ToList();
        }

        var failedUrls = new List<string>();

        var hasNewAttachment = false;


        foreach(var downloadLink in downloadLinks)
        {
            // Each link is tried on its own: an exception is logged and treated like a false
            // result, so one bad link doesn't stop the rest.
            var downloadResult = false;
            try
            {
                downloadResult = await downloadAndSave(downloadLink, file);
            }
            catch(Exception exception)
            {
                _logger.LogError(exception, "Unable to download file");
            }

            if(downloadResult)
            {
                hasNewAttachment = true;
            }
            else
            {
                failedUrls.Add(downloadLink);
            }
        }

        // Storage is committed only when at least one attachment was written.
        if(hasNewAttachment)
        {
            await _fileStorage.Commit();
        }

        // The note is created only when the option is on and at least one link failed.
        if(configuration.CreateNoteForFailedLinks && failedUrls.Any())
        {
            await createNote(failedUrls, context);
        }

        if(!string.IsNullOrEmpty(configuration.FailedLinkMetadataTarget) && failedUrls.Any())
        {
            // Spaces are stripped from the configured target to form the metadata key, and any
            // existing value under that key is replaced; for example, two failed links a and b are
            // stored as "a;b", tagged with the stage name and this executor's type name.
            var name = configuration.FailedLinkMetadataTarget.RemoveSpaces();
            file.Metadata[name] = new SingleMetadataItem(name, string.Join(";", failedUrls), null).AddAttribute("source", configuration.Name).AddAttribute("sourceType", nameof(DownloadLinkPreProcessingStageExecutor));

            await _fileStorage.Commit();
        }

        return successResult(context);
    }

    /// <summary>
    /// A link matches only if it starts with the entry text (ignoring case) and its host equals the
    /// entry's host; an entry that isn't an absolute URI is compared as a bare host name, but it
    /// still has to pass the prefix test, which a link carrying a scheme won't.
    /// </summary>
    private static bool isWhitelisted(string link, string entry)
    {
        if(!link.StartsWith(entry, StringComparison.InvariantCultureIgnoreCase))
        {
            return false;
        }

        // Relative or malformed links are rejected even when the prefix matched.
        if(!Uri.TryCreate(link, UriKind.Absolute, out var linkUri))
        {
            return false;
        }

        var entryHost = Uri.TryCreate(entry, UriKind.Absolute, out var entryUri) ? entryUri.Host : entry;

        return string.Equals(linkUri.Host, entryHost, StringComparison.OrdinalIgnoreCase);
    }

    private async Task createNote(List<string> links, PreProcessorStageContext context)
    {
        var noteContent = new NoteContent
        {
            Title = "Unable to download attachments",
            Type = null,
            Icon = "circle-info",
            Message = $"The following links weren't able to be downloaded: {string.Join(Environment.NewLine, links)}",
            Priority = NotePriority.Low
        };

        _logger.LogInformation("Adding Note to item");

        var command = new AddNoteToItemCommand(context.ItemId, noteContent);

        await _mediator.Send(command);
    }

    /// <summary>
    /// A non-success status throws from EnsureSuccessStatusCode and is caught by the caller; a
    /// missing Content-Disposition file name returns false without saving. Quotes are stripped from
    /// the header's file name before it names the attachment.
    /// </summary>
    private async Task<bool> downloadAndSave(string link, IFile file)
    {
        using var client = new HttpClient();

        using var response = await client.GetAsync(link);

        response.EnsureSuccessStatusCode();

        string? fileName = response.Content.Headers?.ContentDisposition?.FileName?.Replace("\"", "");

        if(string.IsNullOrEmpty(fileName))
        {
            _logger.LogWarning("Unable to get filename from url: {0}", link);
            return false;
        }

        using var stream = await response.Content.ReadAsStreamAsync();

        // The attachment is created only after both the status check and the file name check have
        // passed.
        using var fileStream = file.Attachments.Create(fileName).Open();

        stream.CopyTo(fileStream);

        return true;
    }

    /// <summary>
    /// Evaluates the configured placeholder against the file's metadata and the global
    /// placeholders, then splits the text on ';', so a result of "u1;u2" gives two links.
    /// </summary>
    private async Task<List<string>> parsePlaceholder(PreProcessorStageContext context, Administration.Pages.Indexing.PreProcessing.DownloadLinkStage configuration)
    {
        var filterContext = buildContext(context);

        var filterResult = await filterContext.Process(configuration.DownloadLinkPlaceholder);

        _logger.LogInformation("Placeholder result: {0}", filterResult);

        return filterResult.ToString().Split(";").ToList();
    }

    /// <summary>
    /// Opens the subject (or the fallback artefact) as a PDF and gathers, page by page, the URI of
    /// every link annotation whose action is a URI action; other link actions are ignored. Any
    /// exception is logged and the links found so far are returned, so this method doesn't throw.
    /// </summary>
    private async Task<List<string>> parseSubject(IFile file)
    {
        _logger.LogInformation("Getting subject file links");

        Stream? stream = null;
        var downloadLinks = new List<string>();

        try
        {
            stream = getFileStream(file);

            var pdf = new Document(stream);

            foreach(Page page in pdf.Pages)
            {
                // The selector is seeded with a link annotation prototype, so page.Accept collects
                // only the link annotations on that page.
                var selector = new Aspose.Pdf.Annotations.AnnotationSelector(new Aspose.Pdf.Annotations.LinkAnnotation(page, Rectangle.Trivial));
                page.Accept(selector);
                foreach(Aspose.Pdf.Annotations.LinkAnnotation annotation in selector.Selected)
                {
                    if(annotation.Action is Aspose.Pdf.Annotations.GoToURIAction uriAction)
                    {
                        downloadLinks.Add(uriAction.URI);
                    }
                }
            }
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, "Unable to extract links from subject");
        }
        finally
        {
            // The stream is disposed whether extraction succeeded or not.
            stream?.Dispose();
        }

        return downloadLinks;
    }

    /// <summary>
    /// Uses the subject itself when its name ends in .pdf (ignoring case). Otherwise it picks the
    /// first artefact generated directly from this file that isn't of the thumbnail type, and
    /// returns null when no such artefact exists.
    /// </summary>
    private Stream? getFileStream(IFile file)
    {
        var extension = Path.GetExtension(file.Subject.File.Info.Name);

        Bundle.IArtefact? attachment = null;

        if(!string.Equals(extension, ".pdf", StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported subject file");

            attachment = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();

            if(attachment == null)
            {
                _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");
                return null;
            }
        }

        Stream? stream = null;

        if(attachment != null)
        {
            stream = attachment.Open();
        }
        else
        {
            stream = file.Subject.Open();
        }

        _logger.LogInformation("subject found for extraction");
        return stream;
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context);
    }

    /// <summary>
    /// The success result clears every flag and carries the next stage resolved from the context.
    /// </summary>
    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false,
        };
    }

    /// <summary>
    /// Derives the parent from the artefact's '/'-separated name: a name with no slash belongs
    /// directly to the file; otherwise the prefix before the last segment is looked up by name
    /// among the attachments and its id is parsed as a Guid. For example, "a/b/c" looks for an
    /// attachment named "a/b", and the result is null if none exists.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, Bundle.IArtefact attachment)
    {
        var split = attachment.Info.Name.Split('/').ToList();

        if(split.Count == 1)
        {
            return file.Id;
        }

        var parentName = string.Join('/', split.Take(split.Count - 1));

        var parentId = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;

        if(parentId != null)
        {
            return Guid.Parse(parentId);
        }

        return null;
    }

    /// <summary>
    /// Placeholders can resolve against the file's metadata, registered both as file metadata and
    /// as general metadata, and against the global settings.
    /// </summary>
    private FilterHelper buildContext(PreProcessorStageContext context)
    {
        var file = _fileStorage.Get(context.FileId);

        var builder = new FilterContextBuilderFactory().Default()
            .AddFileMetadata(file.Metadata)
            .AddMetadata(file.Metadata)
            .AddGlobalPlaceholders(_settingsModel);

        return new FilterHelper(builder.Build());
    }
}
