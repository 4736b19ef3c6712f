/*
 * Pulls key/value pairs out of the tables in an email's HTML rendering and merges them into the
 * stored file's metadata. Execute picks the accepted extensions. getFileStream then opens either
 * the subject file or, failing that, a root-level generated artefact. ExtractHtmlKVP loads the
 * stream as a mail message, saves it as HTML and turns every table row with at least two cells
 * into one metadata item under a unique "kvp." key. The pairs are merged into the file handle and
 * committed, and a success result carrying the resolved next stage is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Email;
using Aspose.Html;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class EmailContentExtractorPreProcessingStageExecutor : PreProcessorStageExecutorBase<EmailContentExtractorStage>

{
    private readonly IFileStorageRepository _fileRepository;
    private readonly SettingsManager _settingsManager;
    private readonly ILogger<EmailContentExtractorPreProcessingStageExecutor> _logger;
    private readonly IMediator _mediator;
    private readonly IStageResolverHelper _stageLocator;

    public EmailContentExtractorPreProcessingStageExecutor(IFileStorageRepository fileRepository, SettingsManager settingsManager, ILogger<EmailContentExtractorPreProcessingStageExecutor> logger, IMediator mediator, IStageResolverHelper stageLocator)
    {
        _fileRepository = fileRepository;
        _settingsManager = settingsManager;
        _logger = logger;
        _mediator = mediator;
        _stageLocator = stageLocator;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(
        PreProcessorStageContext context,
        EmailContentExtractorStage configuration,
        CancellationToken cancellationToken
    )
    {
        // Only the Html extraction type fills this list. With any other type it stays empty, so
        // getFileStream returns no stream and the exception below is thrown before the switch
        // runs.
        var fileTypes = new List<string>();
        if (configuration.ExtractionType is ExtractDataType.Html)
        {
            fileTypes.Add(".eml");
            fileTypes.Add(".msg");
        }

        var (stream, fileName) = getFileStream(context.FileId, fileTypes);
        if (stream == null)
        {
            _logger.LogWarning("Unable to find subject/attachment stream of file type: {0}", string.Join(", ", fileTypes));
            throw new Exception("Unable to find subject/attachment stream of file type:" + string.Join(", ", fileTypes));
        }

        IMetadataCollection results = null;
        try
        {
            switch (configuration.ExtractionType)
            {
                case ExtractDataType.Html:
                    results = await ExtractHtmlKVP(stream, configuration);
                    break;
                default:
                    throw new Exception("Unsupported extraction type");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "An error occurred during extraction");
            throw;
        }
        finally
        {
            // Runs whether extraction succeeded or threw. MailMessage.Load has already consumed
            // the stream by then.
            stream?.Dispose();
        }

        // The repository is only touched when at least one pair was found, so an email without
        // qualifying tables causes no commit.
        if (results != null && results.Any())
        {
            var fileHandle = _fileRepository.Get(context.FileId);
            fileHandle.Metadata.Merge(results);
            await _fileRepository.Commit();
        }

        return successResult(context);
    }


    private async Task<IMetadataCollection> ExtractHtmlKVP(Stream stream, EmailContentExtractorStage configuration)
    {
        var metadataCollection = new MetadataCollection(null);
        using var message = MailMessage.Load(stream);

        using var htmlStream = new MemoryStream();
        // The message is rendered to HTML in memory so its tables can be read through the HTML
        // DOM. The position must be rewound before the document parses it.
        message.Save(htmlStream, SaveOptions.DefaultHtml);

        htmlStream.Position = 0;

        using var htmlDocument = new HTMLDocument(htmlStream, string.Empty);

        // GetElementsByTagName returns all descendants, so a row inside a nested table is visited
        // once for each enclosing table. Repeated keys from that case get numeric suffixes below.
        var tables = htmlDocument.GetElementsByTagName("table");

        foreach (var table in tables)
        {
            var rows = table.GetElementsByTagName("tr");
            foreach (var row in rows)
            {
                var cells = row.GetElementsByTagName("td");

                // Rows with fewer than two td cells, such as th-only header rows, are skipped.
                // When a row has three or more cells, only the first (key) and last (value) are
                // used.
                if (cells != null && cells.Count() >= 2)
                {
                    var key = cells.First()?.TextContent;
                    var value = cells.Last()?.TextContent;

                    // get key or create unique key, the next case of adding the same key will not be the same

                    var colKey = "kvp." + sanitizeKey(key);
                    // The suffix starts at 1 and is appended directly. A second "Sender Name:"
                    // becomes "kvp.SenderName1" and a third "kvp.SenderName2". Each candidate is
                    // checked against everything already added.
                    var count = 1;
                    while (metadataCollection.Any(y => y.Id == colKey))
                    {
                        colKey = "kvp." + sanitizeKey(key) + count;
                        count++;
                    }

                    // The value is stored as raw TextContent, whitespace included. Only the key is
                    // sanitized.
                    var metaItem = new SingleMetadataItem(colKey, value, null)
                        .AddAttribute("source", configuration.Name)
                        .AddAttribute("sourceType", nameof(EmailContentExtractorPreProcessingStageExecutor));

                    metadataCollection.Add(metaItem);
                }
            }
        }
        return metadataCollection;
    }

    /// <summary>
    /// Strips every character outside ASCII letters and digits, so "Date (UTC):" becomes "DateUTC"
    /// and "Größe" becomes "Gre". A key made only of punctuation leaves just "kvp.". Regex.Replace
    /// throws on a null input.
    /// </summary>
    private string sanitizeKey(string input)
    {
        // Remove non-alphanumeric characters this will help avoid 
        // the key being cut off when parsed in excel
        var pattern = @"[^a-zA-Z0-9]";
        return Regex.Replace(input, pattern, "");
    }


    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context, false);
    }

    /// <summary>
    /// Attachment names are treated as slash-separated paths. A name with no slash belongs to the
    /// file itself. For "a/b/c.png" the parent is the attachment named exactly "a/b", whose id is
    /// parsed as a Guid. The result is null when no such attachment exists.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        var pathParts = attachment.Info.Name.Split('/').ToList();
        if (pathParts.Count == 1)
        {
            // at the root -- possibly a rasterized subject document => the file itself
            return file.Id;
        }

        var parentName = string.Join('/', pathParts.Take(pathParts.Count - 1));

        var parentId = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;
        if (parentId != null)
        {
            return Guid.Parse(parentId);
        }

        return null;
    }

    private (Stream, string) getFileStream(Guid fileId, IEnumerable<string> fileTypes)
    {
        var file = _fileRepository.Get(fileId);
        IArtefact generatedSubject = null;

        // Extensions are compared case-insensitively, so ".EML" matches ".eml".
        if (!fileTypes.Any(y => string.Equals(Path.GetExtension(file.Subject.File.Info.Name), y, StringComparison.InvariantCultureIgnoreCase)))
        {
            _logger.LogInformation("Unable to find supported subject file");
            // Candidates are artefacts whose resolved parent is the file itself, excluding
            // thumbnails. Only the first one is taken, and only its extension is checked next.
            generatedSubject = file.Artefacts.Where(y =>
                getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail"
            ).FirstOrDefault();

            if (generatedSubject == null || !fileTypes.Any(y => string.Equals(Path.GetExtension(generatedSubject.Info.Name), y, StringComparison.InvariantCultureIgnoreCase)))
            {
                _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");
                return (null, null);
            }
        }

        Stream stream = null;
        string fileName = null;
        // A generated artefact is only set when the subject's own extension did not match, so it
        // takes precedence here.
        if (generatedSubject != null)
        {
            stream = generatedSubject.Open();
            fileName = generatedSubject.Info.Name;
        }
        else
        {
            stream = file.Subject.Open();
            fileName = file.Subject.Name;
        }

        _logger.LogInformation("subject found for extraction");

        return (stream, fileName);
    }

    /// <summary>
    /// Marks the stage as done without splitting or indexing, and hands over to the next stage
    /// found by the resolver.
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
            External = false
        };
    }

    /// <summary>
    /// Builds a filter helper over the file's metadata plus global placeholders from the settings.
    /// </summary>
    private FilterHelper buildContext(PreProcessorStageContext context)
    {
        var file = _fileRepository.Get(context.FileId);
        var filterContext = new FilterContextBuilderFactory().Default()
            .AddFileMetadata(file.Metadata)
            .AddMetadata(file.Metadata)
            .AddGlobalPlaceholders(_settingsManager)
            .Build();
        return new FilterHelper(filterContext, null);
    }
}
