/*
 * Runs a document through Azure Document Intelligence as a pre-processing stage, turning the
 * analysis into file metadata and, depending on the stage settings, writing the recognised words
 * into the PDF as a text layer. Execute checks the app credit quota for built-in connections,
 * copies the subject (or a generated PDF artefact) to a temporary source file, and passes it to
 * sendToAzure with an empty temporary target file. sendToAzure analyses the source, maps key-value
 * pairs, document fields and tables into one MetadataCollection, merges it into the file's
 * metadata, commits, and charges credits per analysed page. processPages may fill the target with
 * a rewritten PDF; only a non-empty target is copied back over the subject, and both temporary
 * files are deleted in every outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Azure;
using Azure.AI.DocumentIntelligence;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.AppCredit.Throughput;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Helpers.Ocr;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Pdf.Transforms;
using PriraTor.WebApps.Util.Filter;
using Newtonsoft.Json;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Transforms;
using DetectionArea = PriraTor.WebApps.Indexing.Imaging.DetectionArea;
using IFile = PriraTor.WebApps.FileManagement.IFile;
using Microsoft.Extensions.Logging;
using SettingsManager = PriraTor.WebApps.Administration.Infrastructure.SettingsManager;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

/// <summary>
/// All fields are set once in the constructor and are readonly, so each Execute call keeps its
/// working data in its own locals and temporary files.
/// </summary>
public class AzureFormsRecognizerPreProcessingStageExecutor : PreProcessorStageExecutorBase<AzureFormsRecognizerStage>
{
    private readonly IFileStorageRepository                              _fileRepository;
    private readonly IFileSystem                                         _fileSystem;
    private readonly Administration.Infrastructure.SettingsManager       _settingsManager;
    private readonly IStageResolverHelper                                _stageResolver;
    private readonly IEncryptionHelper                                   _encryptionHelper;
    private readonly IAppCreditQuotaFacade                               _appCreditQuotaFacade;
    private readonly ILogger<AzureFormsRecognizerPreProcessingStageExecutor> _logger;
    /// <summary>
    /// Built inline rather than injected; buildFilter uses it to create a fresh filter each time a
    /// client is requested.
    /// </summary>
    private readonly PriraTor.WebApps.Util.Filter.FilterContextBuilderFactory _filterContextBuilderFactory = new PriraTor.WebApps.Util.Filter.FilterContextBuilderFactory();

    /// <summary>
    /// Model ids billed at the middle rate in sendToAzure; the match is an exact, case-sensitive
    /// List.Contains.
    /// </summary>
    private static readonly List<string> PrebuiltExtractModels = ["prebuilt-invoice", "prebuilt-contract", "prebuilt-receipt", "prebuilt-businessCard", "prebuilt-document", "prebuilt-idDocument",];

    /// <summary>
    /// Model ids billed at the lowest rate; any id in neither list is billed at the highest rate.
    /// </summary>
    private static readonly List<string> PrebuiltReadModels = ["prebuilt-read",];

    public AzureFormsRecognizerPreProcessingStageExecutor(IFileStorageRepository fileRepository,
                                                          IStageResolverHelper   stageResolver,
                                                          IFileSystem            filesystem,
                                                          SettingsManager        settingsManager,
                                                          IEncryptionHelper      encryptionHelper,
                                                          IAppCreditQuotaFacade  appCreditQuotaFacade,
                                                          ILogger<AzureFormsRecognizerPreProcessingStageExecutor> logger)
    {
        _fileRepository       = fileRepository;
        _stageResolver        = stageResolver;
        _fileSystem           = filesystem;
        _settingsManager      = settingsManager;
        _encryptionHelper     = encryptionHelper;
        _appCreditQuotaFacade = appCreditQuotaFacade;
        _logger               = logger;
    }

    /// <summary>
    /// Returns an error result instead of throwing for quota or processing failures, but throws
    /// when the stage has no connection configured or the configured id is not in the cached
    /// settings.
    /// </summary>
    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, AzureFormsRecognizerStage configuration, CancellationToken cancellationToken)
    {
        if(configuration.ExternalConnectionId == null)
            throw new Exception("No External connection configured");

        // The same lookup is repeated later in getClient, which also checks that the connection
        // implements IAzureFormRecognizerExternalConnection.
        var externalConnection = _settingsManager.Cached.ExternalConnections.FirstOrDefault(y => y.Id == configuration.ExternalConnectionId);
        if(externalConnection == null)
        {
            throw new Exception("Unable to find external connection");
        }

        // Only the built-in connection type consumes app credits, so only it is gated here; other
        // connection types fall through the switch untouched.
        switch(externalConnection)
        {
            case AzureFormRecognizerBuiltInExternalConnection:
                // Checked before any file is copied or any call is made, so an exhausted quota
                // costs no work and yields IsError with no next stage.
                if(!await _appCreditQuotaFacade.CanProcess())
                {
                    _logger.LogWarning("App credit quota has been reached");
                    return new PreProcessorStageExecutionResult(context.StageId)
                    {
                        NextStage = null,
                        External  = false,
                        Splits    = false,
                        IsError   = true
                    };
                }

                break;
        }

        // Declared outside the try so the finally block can delete whichever temporary files were
        // created before a failure.
        IFileInfo? source = null;
        IFileInfo? target = null;
        try
        {
            var file = _fileRepository.Get(context.FileId);
            source = await createTemporarySource(context);
            target = await createTemporaryTarget();
            // CancellationToken.None is passed, so the analysis is not cut short by the
            // cancellation token given to Execute.
            await sendToAzure(context, configuration, source, target, file, externalConnection, CancellationToken.None);

            // The target is a fresh empty temp file and is only written when processPages saves a
            // changed PDF; "none", unknown modes, and runs where every word already has text leave
            // it at length 0, so the subject is left unchanged.
            if(target.Length != 0)
                await updateSubjectFile(file, target);
        }
        catch(Exception ex)
        {
            _logger.LogError(ex, "Failed to upload to Azure Document Intelligence");
            return new PreProcessorStageExecutionResult(context.StageId)
            {
                NextStage = null,
                External  = false,
                Splits    = false,
                IsError   = true
            };
        }
        finally
        {
            // Runs after both success and failure; cleanUp never throws, so it cannot hide the
            // result chosen above.
            await cleanUp(source, target);
        }

        // Success only here: the resolver picks the following stage, and IsIndexed stays false
        // because this stage only enriches the file.
        return new PreProcessorStageExecutionResult(context.StageId)
        {
            NextStage = _stageResolver.GetNextStage(context, false),
            External  = false,
            IsIndexed = false,
            Splits    = false,
            IsError   = false,
        };
    }

    /// <summary>
    /// Deletes each file in its own try so a failure on the source does not stop the target from
    /// being removed; failures are logged at debug level and swallowed.
    /// </summary>
    private Task cleanUp(IFileInfo? source, IFileInfo? target)
    {
        _logger.LogDebug("Cleaning up temporary files");

        try
        {
            if(source != null && source.Exists)
            {
                source.Delete();
            }
        }
        catch(Exception ex)
        {
            _logger.LogDebug(ex, "Failed to clean up source file {path}", source?.FullName);
        }

        try
        {
            if(target != null && target.Exists)
            {
                target.Delete();
            }
        }
        catch(Exception ex)
        {
            _logger.LogDebug(ex, "Failed to clean up target file {path}", target?.FullName);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Combines the default filter context with global placeholders and the decrypted connection
    /// passwords, so getClient can resolve an API key that refers to them.
    /// </summary>
    private PriraTor.WebApps.Util.Filter.Runtime.FilterHelper buildFilter()
    {
        var filter = _filterContextBuilderFactory.Default()
                                                 .AddGlobalPlaceholders(_settingsManager)
                                                 .AddPasswords(getPasswords())
                                                 .Build();

        var helper = new PriraTor.WebApps.Util.Filter.Runtime.FilterHelper(filter);

        return helper;
    }

    /// <summary>
    /// Connection password stores with a null or empty value are skipped; every remaining value is
    /// decrypted and exposed to the filter under its store name.
    /// </summary>
    private List<PriraTor.WebApps.Util.Filter.Data.FilterPrimitive<string>> getPasswords()
    {
        var passwords = _settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value))
                                        .Select(y =>
                                        {
                                            return new PriraTor.WebApps.Util.Filter.Data.FilterPrimitive<string>(y.Name
                                                                                                              , _encryptionHelper.Decrypt(y.Value));
                                        })
                                        .ToList();
        return passwords;
    }

    /// <summary>
    /// Looks the connection up again from the cached settings and throws KeyNotFoundException if it
    /// is gone or InvalidCastException if it is not an Azure form recogniser connection.
    /// </summary>
    private async Task<DocumentIntelligenceClient> getClient(AzureFormsRecognizerStage stage)
    {
        var connection = _settingsManager.Cached.ExternalConnections.FirstOrDefault(y => y.Id == stage.ExternalConnectionId);
        if(connection == null)
        {
            throw new KeyNotFoundException("No external connection found");
        }

        if(connection is not IAzureFormRecognizerExternalConnection azureForms)
        {
            throw new InvalidCastException("Invalid external connection");
        }

        // The stored key is encrypted; it is decrypted first and then passed through the filter,
        // and the processed string becomes the AzureKeyCredential.
        var token = _encryptionHelper.Decrypt(azureForms.ApiKey);

        token = (string)await buildFilter()
                    .Process(token, false, null);

        var endpoint = azureForms.Endpoint;
        var cred     = new AzureKeyCredential(token);

        return new DocumentIntelligenceClient(new Uri(endpoint), cred);
    }

    /// <summary>
    /// Throws on any failure after logging the elapsed time, leaving Execute to turn the exception
    /// into an error result.
    /// </summary>
    private async Task sendToAzure(PreProcessorStageContext    context,
                                   AzureFormsRecognizerStage   configuration,
                                   IFileInfo                   source,
                                   IFileInfo                   target,
                                   IFile                       file,
                                   ExternalConnection          connection,
                                   CancellationToken           cancellationToken)
    {
        _logger.LogInformation("Uploading to Azure Document Intelligence");

        var stopwatch = Stopwatch.StartNew();

        try
        {
            var client          = await getClient(configuration);
            var modelId         = configuration.ModelId;

            AnalyzeDocumentOptions options;
            // The whole source file is read into memory as BinaryData and the stream is closed
            // before the request is sent.
            await using(var sourceData = source.OpenRead())
            {
                options = new AnalyzeDocumentOptions(modelId, await BinaryData.FromStreamAsync(sourceData, cancellationToken));
            }

            if(configuration.KeyValuePairsFeatureEnabled)
            {
                options.Features.Add(DocumentAnalysisFeature.KeyValuePairs);
            }

            // Custom page selections are joined with commas, so selected pages 1 and 3 become the
            // Pages value "1,3"; other range options leave Pages unset and the service analyses
            // its default pages.
            if(configuration.SelectedPageRange == PageRangeOptions.Custom)
            {
                options.Pages = string.Join(',', configuration.SelectedPages);
            }

            // WaitUntil.Completed makes this call return only after the long-running analysis has
            // finished, so result below is complete.
            var analyzeDocument = await client.AnalyzeDocumentAsync(WaitUntil.Completed, //don't make async for now till we know how to sync back results
                                                                    options,
                                                                    cancellationToken
                                                                   );
            
            var result    = analyzeDocument.Value;
            // Captured once and used both for logging and for the credit calculation below.
            var pageCount = result.Pages.Count;

            _logger.LogInformation("Document was analyzed with model with ID: " + result.ModelId);
            _logger.LogInformation($"Number of pages analyzed: {result.Pages.Count}");

            // Key-value pairs are mapped first while this collection is still empty, so
            // getNextKeyName only has to avoid clashes among the pairs themselves; fields and
            // tables are added afterwards under afr. and table_ names.
            var mappedMetadata = new MetadataCollection();
            processKeyValuePairs(result, mappedMetadata, configuration);
            processDocuments(result, mappedMetadata, configuration);
            processTables(result, mappedMetadata, configuration);
            // Runs after the metadata mapping, so a text-layer failure throws out of this method
            // before the metadata is merged or committed.
            await processPages(source, target, result, configuration);

            //final merge
            file.Metadata.CloneDeep().Merge(mappedMetadata);
            // Merges the mapped items into the file's own metadata, which the commit below
            // persists.
            file.Metadata.Merge(mappedMetadata);
            
            // Credits are charged only after this commit succeeds, so a failed commit charges
            // nothing.
            await _fileRepository.Commit();

            switch(connection)
            {
                case AzureFormRecognizerBuiltInExternalConnection:
                    // Credits by model: prebuilt-read costs 0.3 per page, the listed prebuilt
                    // extract models 2 per page, and any other model 6 per page; for example 10
                    // pages with prebuilt-invoice give 20. A zero page count skips charging
                    // altogether.
                    if(pageCount > 0)
                    {
                        decimal consumption;
                        if(this.isPrebuiltReadModel(configuration.ModelId))
                        {
                            // The product is computed as a double and then cast, so 10 pages give
                            // 3.0 here.
                            consumption = (decimal)(pageCount * 0.3);
                        }
                        else if(this.isPrebuiltExtractModel(configuration.ModelId))
                        {
                            consumption = (decimal)(pageCount * 2);
                        } 
                        else
                        {
                            consumption = (decimal)(pageCount * 6);
                        }

                        _logger.LogInformation("Calculated App Credit consumption: {0}", consumption);
                        await incrementQuota(context, configuration, consumption);
                    }
                    else
                    {
                        _logger.LogInformation("No pages detected in payload skipping App Credit consumption");
                    }
                    break;
            }
        }
        catch(Exception e)
        {
            stopwatch.Stop();
            _logger.LogWarning(e, "Forms Recognition upload failed in {time}", stopwatch.Elapsed.ToString("c"));
            throw;
        }


        stopwatch.Stop();
        _logger.LogDebug("Successfully processed file. Took {time}", stopwatch.Elapsed.ToString("c"));
    }

    /// <summary>
    /// Records the consumption against this stage configuration's id and the page id from the
    /// context, under the fixed stage type name.
    /// </summary>
    private async Task incrementQuota(
        PreProcessorStageContext context,
        AzureFormsRecognizerStage configuration,
        decimal consumption)
    {
        _logger.LogInformation("Incrementing quota consumption: {0}", consumption);
        await _appCreditQuotaFacade.Process(
            configuration.Id,
            "AzureFormsRecognizerStage",
            consumption,
            context.Page.Id);
    }

    /// <summary>
    /// Dispatches on the configured text layer mode string; only "create", "replace" and "additive"
    /// open the target, and each opens it with FileMode.Create so earlier content is discarded.
    /// </summary>
    private async Task processPages(IFileInfo                         source,
                                    IFileInfo                         target,
                                    AnalyzeResult                     result,
                                    AzureFormsRecognizerStage         configuration)
    {
        _logger.LogInformation("TextLayerMode is currently set to [" + configuration.TextLayerMode + "]");
        
        switch(configuration.TextLayerMode)
        {
            // Leaves the target empty, so Execute will not overwrite the subject.
            case "none":
                _logger.LogInformation("Skipping processing of text layer data.");
                break;
            
            // Passes true for bypassIfExistingLayer, so pages that already yield any extracted
            // text are left untouched.
            case "create":
                await using(var sourceStream = source.OpenRead())
                {
                    await using(var targetStream = target.Open(FileMode.Create))
                    {
                        await createTextLayer(sourceStream, targetStream, result, true, configuration.TextLayerDebugEnabled);
                    }
                }
                break;
            
            // Strips the existing invisible text into a memory buffer first, then rebuilds the
            // layer from the cleaned document without skipping pages.
            case "replace":
                await using(var sourceStream = source.OpenRead())
                {
                    await using(var targetStream = target.Open(FileMode.Create))
                    {
                        await using(var normalizedStream = new MemoryStream())
                        {
                            await removeTextLayer(sourceStream, normalizedStream);

                            // removeTextLayer leaves the buffer positioned at its end after
                            // saving; rewinding is needed or the PDF reader would see no data.
                            normalizedStream.Position = 0;
                            await createTextLayer(normalizedStream, targetStream, result, false, configuration.TextLayerDebugEnabled);
                        }
                    }
                }
                break;
            
            // Keeps existing text and does not skip whole pages, but createTextLayer still skips
            // each word whose area already contains text.
            case "additive":
                await using(var sourceStream = source.OpenRead())
                {
                    await using(var targetStream = target.Open(FileMode.Create))
                    {
                        await createTextLayer(sourceStream, targetStream, result, false, configuration.TextLayerDebugEnabled);
                    }
                }
                break;
            
            default:
                _logger.LogInformation("Unsupported text layer mode.");
                break;
        }

    }

    /// <summary>
    /// Returns the subject stream when the subject file name ends in .pdf (case-insensitive);
    /// otherwise the first artefact generated directly from this file that is not of the thumbnail
    /// type, or null when no such artefact exists.
    /// </summary>
    private Stream getFileStream(Guid fileId)
    {
        var file = _fileRepository.Get(fileId);

        IArtefact? attachment = null;
        if(Path.GetExtension(file.Subject.File.Info.Name).ToLower() != ".pdf")
        {
            _logger.LogInformation("Unable to find supported subject file");
            // getGeneratedParent returns the file's own id for top-level artefact names, so this
            // picks artefacts at the root or whose parent attachment id equals the file id.
            attachment = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();
            if((attachment == null))
            {
                _logger.LogWarning("Unable to find supported subject file artefact. Skipping stage");
                // A null return makes the copy in createTemporarySource throw, which Execute
                // reports as an error result.
                return null;
            }
        }

        Stream? sourceStream = null;
        if(attachment != null)
        {
            sourceStream = attachment.Open();
        }
        else
        {
            sourceStream = file.Subject.Open();
        }

        _logger.LogInformation("subject found for extraction");

        return sourceStream;
    }

    /// <summary>
    /// Derives an artefact's parent from its slash-separated name: a name with no slash belongs to
    /// the file itself; otherwise the prefix before the last slash must match an attachment name,
    /// whose id is parsed as a Guid.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        var parts = attachment.Info.Name.Split('/').ToList();
        // For example "page.pdf" has one part and returns file.Id directly.
        if(parts.Count == 1)
        {
            return file.Id;
        }

        // For "scan/ocr/page.pdf" the parent name is "scan/ocr"; if no attachment has that name
        // the result is null, which never equals file.Id.
        var parentName = string.Join('/', parts.Take(parts.Count - 1));
        var parent     = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;
        if(parent != null)
        {
            return Guid.Parse(parent);
        }

        return null;
    }

    /// <summary>
    /// Applies the invisible-text removal transform to every page and writes the whole document to
    /// the temporary stream; nothing is awaited despite the async signature.
    /// </summary>
    private async Task removeTextLayer(
        Stream sourceStream,
        Stream tempStream)
    {
        var document = new PdfFixedDocument(sourceStream);

        foreach(var page in document.Pages)
        {
            var transformer = new PdfPageTransformer(page);
            transformer.ApplyTransform(new RemoveInvisibleTextPageTransform());
        }

        document.Save(tempStream);
    }

    /// <summary>
    /// Draws each recognised word whose box contains no extractable text into the PDF page at the
    /// word's position, sized to fit the box; the document is saved to the target only if at least
    /// one word was drawn, leaving it empty otherwise.
    /// </summary>
    private async Task createTextLayer(
        Stream sourceStream,
        Stream targetStream,
        AnalyzeResult result,
        bool bypassIfExistingLayer,
        bool debugRendering)
    {
        _logger.LogInformation("Process Pages (Text Layer)");
        var document = new PdfFixedDocument(sourceStream);

        // Stays true until a word is drawn on any page, which decides whether anything is saved at
        // the end.
        var  hasNotChanged = true;
        foreach(var page in result.Pages)
        {
            _logger.LogInformation("Page {pageNumber}:", page.PageNumber);
            _logger.LogInformation("Angle: {angle}", page.Angle);
            _logger.LogInformation("Width: {width}", page.Width);
            _logger.LogInformation("Height: {height}", page.Height);
            _logger.LogInformation("Word count: {count}", page.Words.Count);
            _logger.LogInformation("Selection Marks count: {count}", page.SelectionMarks.Count);

            // Service page numbers start at 1 while the PDF page collection is zero-based, so page
            // 1 maps to index 0.
            var doc = document.Pages[page.PageNumber - 1];

            // Any extracted text at all, even a single character, counts as an existing layer and
            // skips the whole page.
            if(bypassIfExistingLayer)
            {
                var documentTest = new PdfContentExtractionContext();
                var textTest     = new PdfContentExtractor(doc).ExtractText(documentTest);
                if(!String.IsNullOrEmpty(textTest))
                {
                    _logger.LogInformation("Page already has a text layer so skipping");
                    continue;
                }
            }

            var notFoundWords = new List<DocumentWord>();
            foreach(var word in page.Words)
            {
                // The word polygon is read as four corner points in clockwise order from top-left,
                // eight coordinates in all.
                var topLeft     = new Vector2(word.Polygon[0], word.Polygon[1]);
                var topRight    = new Vector2(word.Polygon[2], word.Polygon[3]);
                var bottomRight = new Vector2(word.Polygon[4], word.Polygon[5]);
                var bottomLeft  = new Vector2(word.Polygon[6], word.Polygon[7]);

                var bf = new PriraTor.WebApps.Indexing.Helpers.Ocr.BoundingBox(topLeft, topRight, bottomLeft, bottomRight);
                
                // Scaling by 72 applies the PDF ratio of points per inch before the box is turned
                // into an extraction rectangle.
                var rect = bf.Scale(72)
                             .ToExtents();
                
                // A new extraction pass per word limited to the word's rectangle; any text found
                // there means the word is already present on the page.
                var documentx = new PdfContentExtractionContext();   //This is a hack!!! Very slow and inefficient
                var extractor = new PdfContentExtractor(doc);
                documentx.TextExtractionOptions.VisualExtractionBounds = new PdfVisualRectangle(rect.X, rect.Y, rect.Width, rect.Height);
                var textx = extractor.ExtractText(documentx);
                
                if(!String.IsNullOrEmpty(textx))
                {
                    _logger.LogDebug("Word " + word.Content + " already exists so skipping");
                    continue;
                }
                
                _logger.LogDebug("Word " + word.Content + " does not exist so adding");
                notFoundWords.Add(word); 
            }

            // Drawing is done in a second pass so the per-word checks above all run against the
            // page before any new text is added to it.
            foreach(var word in notFoundWords)
            {
                hasNotChanged = false;
                var topLeft     = new Vector2(word.Polygon[0], word.Polygon[1]);
                var topRight    = new Vector2(word.Polygon[2], word.Polygon[3]);
                var bottomRight = new Vector2(word.Polygon[4], word.Polygon[5]);
                var bottomLeft  = new Vector2(word.Polygon[6], word.Polygon[7]);
                
                var bf = new PriraTor.WebApps.Indexing.Helpers.Ocr.BoundingBox(topLeft, topRight, bottomLeft, bottomRight);
                
                // Unlike the check above, the scaled box is kept as a rotated rectangle so its
                // upper-left corner and baseline angle can position the text.
                var rect = bf.Scale(72);
                          

                var options = new PdfStringLayoutOptions
                              {
                                  X               = rect.UpperLeft.X,
                                  Y               = rect.UpperLeft.Y,
                                  Width           = rect.Width,
                                  Height          = rect.Height,
                                  Rotation        = -OcrHelpers.GetClosest90DegreeAngle(rect.BaselineAngle),
                                  HorizontalAlign = PdfStringHorizontalAlign.Center,
                                  VerticalAlign   = PdfStringVerticalAlign.Middle
                              };

                // Each word starts from a 6 point Helvetica font and is grown to fit its box
                // below.
                var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 6);
                
                var incrementalFontSize = true;
                PdfSize measurement     = null;
                var         resizeBuffer                    = 0.9;

                // Grows the font in 0.1 steps while the text is narrower than the box and 90% of
                // its height is below the box height; the first size that reaches either limit
                // stops the loop.
                while(incrementalFontSize)
                {
                    measurement = PdfTextEngine.MeasureString(word.Content, font);
                    
                    if(((measurement.Width < options.Width) && ((measurement.Height * resizeBuffer) < options.Height)))
                    {
                        font.Size += 0.1;
                    }
                    else
                    {
                        incrementalFontSize = false;
                    }
                }

                // Backs off one step unless the last measurement matched the box exactly; for a 30
                // point wide box, a size whose text measures 30.4 wide ends 0.1 smaller. A word
                // already too large at 6 points ends at 5.9.
                if((measurement.Width != options.Width) || ((measurement.Height * resizeBuffer) != options.Height))
                {
                    font.Size -= 0.1;
                }
                
                // Debug mode draws the text in red with a red outline of its box so placement can
                // be checked visually.
                if(debugRendering)
                {
                    var textOptionsColumn = new PdfStringAppearanceOptions();
                    textOptionsColumn.Brush          = new PdfBrush();
                    textOptionsColumn.Font           = font;
                    textOptionsColumn.Brush.Color    = new PdfRgbColor(255, 0, 0);
                    doc.Graphics.DrawString(word.Content, textOptionsColumn, options);
                    
                    var gridPen = new PdfPen();
                    gridPen.Width = 0.1;
                    gridPen.Color = new PdfRgbColor(255, 0, 0);
                    doc.Graphics.DrawRectangle(gridPen, options.X, options.Y, options.Width, options.Height, options.Rotation);
                }
                else
                {
                    // Normal mode draws the same text with a brush whose colour is null instead of
                    // the red debug colour.
                    var options2 = new PdfStringAppearanceOptions();
                    options2.Font  = font;
                    options2.Brush = new PdfBrush();
                    options2.Brush.Color = null;
                    doc.Graphics.DrawString(word.Content, options2, options);
                }
            }
        }

        // Saving is skipped when nothing was drawn, which keeps the target at length 0 so the
        // subject is not rewritten.
        if(!hasNotChanged)
        {
            _logger.LogInformation("Saving PDF with updated text layer");
            document.Save(targetStream);
        }
    }

    /// <summary>
    /// Turns each table into a collection named table_1, table_2 and so on, holding one object per
    /// row whose values are keyed by column name; rows and tables without any keyed value are
    /// dropped.
    /// </summary>
    private void processTables(
        AnalyzeResult result,
        MetadataCollection mappedMetadata,
        AzureFormsRecognizerStage config) 
    {
        _logger.LogInformation("Process Tables");
        for(var i = 0; i < result.Tables.Count; i++)
        {
            _logger.LogInformation($"Table {i}:");
            var table = result.Tables[i];
            _logger.LogInformation($"Process table {i} with {table.ColumnCount} columns and {table.RowCount} rows ");

            // Default column names are col_1 to col_N, used for any column whose header cell is
            // missing or empty.
            var colNames = new string[table.ColumnCount];

            for(var ci = 0;ci < table.ColumnCount; ci ++)
            {
                colNames[ci] = $"col_{ci+1}";
            }
        
            // Table numbering starts at 1 from the table's position in the result, so empty tables
            // that are skipped still use up their number.
            var gridData = new CollectionMetadataItem($"table_{i+1}");
            var containsContent = false;

            for(var currentRow = 0;currentRow < table.RowCount; currentRow ++)
            {
                _logger.LogInformation($"Row {currentRow}");
                var rowData       = new ObjectMetadataItem($"row_{currentRow+1}");
                var containsValue = false;
                        
                // Cells are gathered by row index; header cells only rename columns for the rows
                // processed after them, so headers in row 0 apply to the whole table.
                var rows = table.Cells.Where(c => c.RowIndex == currentRow);
                _logger.LogInformation($"Cells in row {rows.Count()}");
                
                foreach(var cell in rows)
                {
                    // Header cells are never stored as values; an empty header leaves the default
                    // column name in place.
                    if(cell.Kind == DocumentTableCellKind.ColumnHeader)
                    {
                        if (StringExtensions.IsNotNullOrEmpty(cell.Content))
                            colNames[cell.ColumnIndex] = cell.Content;
                    }
                    else
                    {
                        // Keys are stripped to ASCII letters and digits, so a "Unit Price" header
                        // becomes "UnitPrice"; a header of only symbols sanitises to empty and
                        // that cell is skipped.
                        var key = sanitizeKey(colNames[cell.ColumnIndex]);
                        if(!string.IsNullOrEmpty(key))
                        {
                            var item = new SingleMetadataItem(key, cell.Content);

                            item.Attributes.Add(new MetaDataItemAttribute("BoundingRegions", JsonConvert.SerializeObject(cell.BoundingRegions)));
                            item.AddAttribute("source",     config.Name);
                            item.AddAttribute("sourceType", "AzureOpenAIPreProcessingStageExecutor");
                            
                            rowData.Add(item);

                            containsValue = true;
                        }
                    }
                }

                // A row counts only if at least one cell produced a keyed value; header-only rows
                // therefore never appear in the grid.
                if(containsValue)
                {
                    _logger.LogInformation("Row has content. Adding to grid data");
                    containsContent = true;
                    gridData.Add(rowData);
                }
                else
                {
                    _logger.LogInformation("Couldn't find any data for row. Skipping adding to grid");
                }
            }

            if(containsContent)
            {
                _logger.LogInformation("Grid has content. Adding to metadata");
                mappedMetadata.Add(gridData);
            }
            else
            {
                _logger.LogInformation("Couldn't find any data for grid. Skipping adding to metadata");
            }
           
        }
    }

    /// <summary>
    /// Maps every field of every analysed document to metadata prefixed "afr."; list fields become
    /// collections of rows built from dictionary items, and all other fields become single items
    /// holding the field's content.
    /// </summary>
    private void processDocuments(AnalyzeResult result, MetadataCollection mappedMetadata, AzureFormsRecognizerStage config) 
    {
        _logger.LogInformation("Process Documents");
        for(var i = 0; i < result.Documents.Count; i++)
        {
            _logger.LogInformation($"Document {i}:");
            var document = result.Documents[i];
            _logger.LogInformation($"Process {document.Fields.Count} Fields");
            foreach(var field in document.Fields)
            {
                var key = sanitizeKey(field.Key);
                if(!string.IsNullOrEmpty(key))
                {
                    // Field names are sanitised first, so a name made only of symbols drops the
                    // field entirely.
                    if(field.Value.FieldType == DocumentFieldType.List)
                    {
                        var list = new CollectionMetadataItem($"afr.{key}");
                        var index = 1;
                        // Only dictionary items become rows and advance the index, so a list of
                        // three dictionaries yields row_1 to row_3 and other item types are passed
                        // over.
                        foreach(var item in field.Value.ValueList)
                        {
                            var row = new ObjectMetadataItem($"row_{index}");
                            
                            // Dictionary entries are sanitised the same way; entries with empty
                            // keys are left out of the row.
                            if(item.FieldType == DocumentFieldType.Dictionary)
                            {
                                foreach(var innerResult in item.ValueDictionary)
                                {
                                    var innerKey = sanitizeKey(innerResult.Key);
                                    if(!string.IsNullOrEmpty(innerKey))
                                    {
                                        var childItem = new SingleMetadataItem(innerKey, innerResult.Value?.Content);
                                        childItem.Attributes.Add(new MetaDataItemAttribute("BoundingRegions", JsonConvert.SerializeObject(innerResult.Value?.BoundingRegions)));
                                        childItem.Attributes.Add(new MetaDataItemAttribute("Confidence",      innerResult.Value?.Confidence?.ToString()));

                                        row.Add(childItem);
                                    }
                                }
                                
                                list.Add(row);
                                index++;
                            }
                        }
                        
                        mappedMetadata.Add(list);
                    }
                    else
                    {
                        _logger.LogInformation("Key:'{key}' Content:'{content}' FieldType:{fieldType} Confidence:{confidence} Page:{page}", key, field.Value?.Content, field.Value?.FieldType, field.Value?.Confidence, field.Value?.BoundingRegions.FirstOrDefault().PageNumber);
                        // Only the content text is kept; typed values are not stored, and
                        // confidence and bounding regions go into attributes.
                        var metaItem =new SingleMetadataItem($"afr.{key}", field.Value?.Content);
                        metaItem.Attributes.Add(new MetaDataItemAttribute("Confidence",      field.Value?.Confidence.ToString()));
                        metaItem.Attributes.Add(new MetaDataItemAttribute("BoundingRegions", JsonConvert.SerializeObject(field.Value?.BoundingRegions)));
                        metaItem.AddAttribute("source",     config.Name);
                        metaItem.AddAttribute("sourceType", "AzureOpenAIPreProcessingStageExecutor");
                        mappedMetadata.Add(metaItem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps each key-value pair with a key to a single "kvp." item holding the value text, with its
    /// confidence and the first bounding region of the value as attributes.
    /// </summary>
    private void processKeyValuePairs(AnalyzeResult result, MetadataCollection mappedMetadata, AzureFormsRecognizerStage config)
    {
        _logger.LogInformation("Process {count} Key Value Pairs", result.KeyValuePairs.Count);
        foreach(var kvp in result.KeyValuePairs)
        {
            _logger.LogInformation("Key:'{key}' Content:'{content}' Confidence:{confidence} Page:{page}", kvp.Key?.Content, kvp.Value?.Content, kvp.Confidence, kvp.Value?.BoundingRegions.FirstOrDefault().PageNumber);
            if(kvp.Key != null)
            {
                var key = sanitizeKey(kvp.Key.Content);
                if(!string.IsNullOrEmpty(key))
                {
                    // Repeated keys get numbered suffixes, so three "Total" pairs become
                    // kvp.Total, kvp.Total_1 and kvp.Total_2.
                    var metadataItem = new SingleMetadataItem(getNextKeyName($"kvp.{key}", mappedMetadata), kvp.Value?.Content);
                    metadataItem.Attributes.Add(new MetaDataItemAttribute("Confidence", kvp.Confidence.ToString(CultureInfo.InvariantCulture)));
                    // Only the first bounding region of the value is kept, converted to a
                    // detection area; values without regions get no BoundingRegions attribute.
                    var boundingRegion = kvp.Value?.BoundingRegions.FirstOrDefault();
                    if(boundingRegion != null)
                    {
                        var det = new[]
                                  {
                                      this.convertBoundingRegionToDetectionArea(boundingRegion.Value),
                                  };
                        metadataItem.Attributes.Add(new MetaDataItemAttribute("BoundingRegions"
                                                                            , JsonConvert.SerializeObject(det)));
                    }
                    
                    metadataItem.AddAttribute("source",     config.Name);
                    metadataItem.AddAttribute("sourceType", "AzureOpenAIPreProcessingStageExecutor");

                    mappedMetadata.Add(metadataItem);
                }
            }
        }
    }

    /// <summary>
    /// Pairs the flat polygon coordinates into points on the region's page; for example [1, 2, 3,
    /// 4] becomes the points (1, 2) and (3, 4).
    /// </summary>
    private DetectionArea convertBoundingRegionToDetectionArea(BoundingRegion boundingRegion)
    {
        var points =  boundingRegion.Polygon.Select((value, index) => new
                                                          {
                                                              value,
                                                              index,
                                                          })
                                    .GroupBy(x => x.index / 2) // Pairs of coordinates (even = x, odd = y)
                                    .Select(g => new PointF(g.First().value, g.Last().value))
                                    .ToArray();

        return new DetectionArea(boundingRegion.PageNumber, points);
    }

    private bool isPrebuiltReadModel(string modelId)
    {
        return PrebuiltReadModels.Contains(modelId);
    }

    private bool isPrebuiltExtractModel(string modelId)
    {
        return PrebuiltExtractModels.Contains(modelId);
    }

    /// <summary>
    /// Chooses the destination the same way as getFileStream and copies the temporary target over
    /// it, then commits; if the subject is not a PDF and no matching artefact exists, nothing is
    /// written.
    /// </summary>
    private async Task updateSubjectFile(IFile file, IFileInfo target)
    {
        IArtefact? attachment = null;
        if(Path.GetExtension(file.Subject.File.Info.Name).ToLower() != ".pdf")
        {
            _logger.LogDebug("Updating subject for file {fileId} from temporary source {source}", file.Id, target.FullName);
            attachment = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();
            if((attachment == null))
            {
                return;
            }
        }

        Stream? overwriteSourceStream = null;
        if(attachment != null)
        {
            using(overwriteSourceStream = attachment.Open())
            {
                using Stream sourceStream = target.OpenRead();
                // The target was just opened for reading, so its position is already 0; setting it
                // again makes the copy start from the beginning regardless.
                sourceStream.Position = 0;
                await sourceStream.CopyToAsync(overwriteSourceStream);
            }
        }
        else
        {
            using(overwriteSourceStream = file.Subject.Open())
            {
                using Stream sourceStream = target.OpenRead();
                sourceStream.Position = 0;
                await sourceStream.CopyToAsync(overwriteSourceStream);
            }
        }

        // Persists the rewritten content; the metadata was already committed in sendToAzure.
        await _fileRepository.Commit();
        _logger.LogDebug("File {fileId} successfully updated", file.Id);
    }

    /// <summary>
    /// Copies the chosen subject or artefact stream into a new temporary file so the analysis and
    /// the text layer work read a local copy; the source stream is disposed even when the copy
    /// fails.
    /// </summary>
    private async Task<IFileInfo> createTemporarySource(PreProcessorStageContext context)
    {
        var sourceFileInfo = createTemporaryFile();
        _logger.LogDebug("Writing file to temporary file {path}", sourceFileInfo.FullName);
        
        Stream? subject = null;
        try
        {
            subject = getFileStream(context.FileId);
            
            await using(var fs = sourceFileInfo.Open(FileMode.Create))
            {
                await subject.CopyToAsync(fs);
            }
        }
        finally
        {
            subject?.Dispose();
        }

        _logger.LogDebug("Copied file to temporary source {path}", sourceFileInfo.FullName);
        return sourceFileInfo;
    }

    /// <summary>
    /// Only creates the empty temporary file; processPages decides whether anything is written to
    /// it.
    /// </summary>
    private Task<IFileInfo> createTemporaryTarget()
    {
        var target = createTemporaryFile();
        _logger.LogDebug("Using temporary target {path}", target.FullName);
        return Task.FromResult(target);
    }

    /// <summary>
    /// Appends _1, _2 and so on until the key is unused in the collection; the first candidate is
    /// the unchanged name.
    /// </summary>
    private string getNextKeyName(string keyName, MetadataCollection metadata)
    {
        var baseKeyName = keyName;
        var i           = 1;

        while(metadata.Any(k => k.Id == keyName))
        {
            keyName = $"{baseKeyName}_{i++}";
        }

        return keyName;
    }

    /// <summary>
    /// GetTempFileName creates a new empty file on disk and returns its path, so the returned file
    /// already exists with length 0.
    /// </summary>
    private IFileInfo createTemporaryFile()
    {
        var tempFlePath = _fileSystem.Path.GetTempFileName();

        var temporaryFile = _fileSystem.FileInfo.FromFileName(tempFlePath);

        return temporaryFile;
    }

    /// <summary>
    /// Removes every character outside ASCII letters and digits, so "Invoice-No." becomes
    /// "InvoiceNo" and a key of only symbols or accented letters can become empty.
    /// </summary>
    private string sanitizeKey(string input)
    {
        var pattern = "[^a-zA-Z0-9]"; // Matches any character except a-z, A-Z, and 0-9
        return Regex.Replace(input, pattern, "");
    }
}
