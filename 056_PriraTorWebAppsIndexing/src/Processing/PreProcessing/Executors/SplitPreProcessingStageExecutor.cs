/*
 * Splits one indexing item into several by choosing page positions and passing them to the split
 * service. Execute picks one of four ways to find those pages: a fixed page count, pages carrying
 * a barcode, mostly dark separator pages (which are also deleted from the PDF), or page numbers
 * stored in a grid metadata collection. The three PDF-based modes first get a readable PDF stream
 * through guardFileType. Every mode passes its page list to splitPages, which splits from the
 * highest page down and records history on both items; each new item is then dequeued and given a
 * new preprocessor. The result sends the pipeline on to the next stage, marked as skipped in some
 * no-work cases such as no PDF being found.
 */
using Aspose.BarCode.BarCodeRecognition;
using Aspose.Imaging;
using Aspose.Pdf;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Timeout;
using Image = Aspose.Imaging.Image;
using LoadOptions = Aspose.Imaging.LoadOptions;
using Rectangle = Aspose.Imaging.Rectangle;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class SplitPreProcessingStageExecutor
    : PreProcessorStageExecutorBase<PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage>
{
    private readonly ILogger<SplitPreProcessingStageExecutor> _logger;
    private readonly IStageResolverHelper _stageLocator;
    private readonly ISplitService _splitService;
    private readonly IFileStorageRepository _fileStorage;
    private readonly IMediator _mediator;
    /// <summary>
    /// Read-side context, used only to poll an item's queue status until a dequeue has taken
    /// effect.
    /// </summary>
    private readonly IndexingReadContext _readModel;

    public SplitPreProcessingStageExecutor(
        IStageResolverHelper stageLocator,
        IFileStorageRepository fileStorage,
        ISplitService splitService,
        IMediator mediator,
        IndexingReadContext readModel,
        ILogger<SplitPreProcessingStageExecutor> logger
        
    )
    {
        _stageLocator = stageLocator;
        _fileStorage = fileStorage;
        _splitService = splitService;
        _mediator = mediator;
        _readModel = readModel;
        _logger = logger;
    }

    /// <summary>
    /// Dispatches on the configured split mode. An unrecognised mode throws NotImplementedException
    /// instead of skipping the stage.
    /// </summary>
    public override async Task<PreProcessorStageExecutionResult> Execute(
        PreProcessorStageContext context,
        PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage configuration,
        CancellationToken cancellationToken
    )
    {
        switch (configuration.SplitConfig.SplitMode)
        {
            case SplitMode.FixedPageCount:
                return await handleFixedPageCount(context, configuration);
            case SplitMode.Barcode:
                return await handleBarcode(context, configuration);
            case SplitMode.SeparatorPage:
                return await handleSeparatorPage(context, configuration);
            case SplitMode.GridList:
                return await handleGridList(context, configuration);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns an open stream for the PDF to scan, or null when none is found. The caller owns the
    /// stream and must dispose it. A subject whose extension is ".pdf" in any letter case is used
    /// directly.
    /// </summary>
    private Stream? guardFileType(Guid fileId)
    {
        var file = _fileStorage.Get(fileId);
        
        IArtefact? artefact = null;
        if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf",
                StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported pdf subject file");
            // might be a word doc, excel doc, etc. Try to find a PDF in the artefacts
            artefact = file.Artefacts
                .Where(y => getGeneratedParent(file, y) == file.Id &&
                            y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail")
                .FirstOrDefault();
            if (artefact == null)
            {
                _logger.LogWarning("Unable to find supported pdf subject file artefact. Skipping stage");
                return null;
            }
        }

        Stream? stream = null;
        if (artefact != null)
        {
            stream = artefact.Open();
        }
        else
        {
            stream = file.Subject.Open();
        }

        _logger.LogInformation("PDF file found for splitting");

        return stream;
    }

    /// <summary>
    /// Splits the item at each listed page and returns one result per split performed. The same
    /// copied metadata is attached to every split target. When numberPages is true, the highest
    /// page gets the highest SplitNumber. For example, [5,3] is numbered 2 and 1. For [5,3,1],
    /// splitCount starts at 3, so the numbers are 3 and 2 and page 1 gets none.
    /// </summary>
    private async Task<List<SplitItemResult>> splitPages(List<int> pagesToSplit, PreProcessorStageContext context,
        PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage configuration, bool numberPages = true)
    {
        var results = new List<SplitItemResult>();

        var splitCount = pagesToSplit.Count();
        var metadata = await getMetadata(context, configuration);
        // Pages are handled from the last one backwards, so each split happens beyond every page
        // that is still waiting to be split.
        foreach (var page in pagesToSplit.OrderByDescending(y => y))
        {
            // Page 1 is never a split point, because no pages come before it to stay in the
            // original item.
            if (page == 1)
            {
                continue;
            }

            var targets = new SplitTargets(new SplitTarget()
            {
                Index = page,
                Metadata = metadata
            });

            if (numberPages)
            {
                targets.Targets.First().SplitNumber = splitCount;
            }

            var result = await _splitService.Split(context.ItemId, targets, null);

            // Each split is recorded twice: on the source file with the new item's name and id,
            // and on the new file with the original item's name and id.
            await logHistoryEvent(context.FileId, getMetadataPrimary(page, result.NewItemName, result.ItemId));
            await logHistoryEvent(result.FileId,
                getMetadataSecondary(page, result.OriginalItemName, context.ItemId));

            results.Add(result);
            splitCount--;
        }

        return results;
    }

    /// <summary>
    /// Builds the metadata copied to each new item: a deep clone of the source file's metadata,
    /// plus this stage's ShortName in the "preprocessing.stages" collection. The clone keeps later
    /// changes from reaching the source file.
    /// </summary>
    private async Task<IMetadataCollection> getMetadata(PreProcessorStageContext context,
        PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage configuration)
    {
        var f = _fileStorage.Get(context.FileId);

        var stageName = configuration.ShortName;

        var metadataToCopy = f.Metadata.CloneDeep();

        if (string.IsNullOrEmpty(stageName))
        {
            // nothing to copy
            return metadataToCopy;
        }

        // add metadata item with the preprocessing stages
        var prepCollection = metadataToCopy.Where(y => y.Id == "preprocessing.stages").Cast<CollectionMetadataItem>()
            .FirstOrDefault();
        // When the collection is missing, a new one holding just this stage name is merged in.
        // When the stage is already present, the clone is returned unchanged, so repeated runs do
        // not add duplicates.
        if (prepCollection == null)
        {
            var newCollection =
                new MetadataCollection()
                {
                    new CollectionMetadataItem("preprocessing.stages", new List<IMetaDataItem>()
                    {
                        new SingleMetadataItem(stageName)
                    })
                };
            metadataToCopy.Merge(newCollection);
        }
        else if (!prepCollection.Any(y => y.Id == stageName))
        {
            prepCollection.Add(new SingleMetadataItem(stageName));
            // The changed collection is removed and added again under the same id, replacing the
            // existing entry in the clone.
            metadataToCopy.Remove("preprocessing.stages");
            metadataToCopy.Add(prepCollection);
        }

        return metadataToCopy;
    }

    /// <summary>
    /// Reads split pages from a grid stored in the file's metadata rather than from the PDF. A
    /// missing grid, or one that is not a collection, throws. Rows that can't supply a page number
    /// are skipped.
    /// </summary>
    private async Task<PreProcessorStageExecutionResult> handleGridList(PreProcessorStageContext context,
        PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage configuration)
    {
        var file = _fileStorage.Get(context.FileId);

        var metadata = file.Metadata;

        if (file.Metadata.Any(y => y.Id == configuration.SplitConfig.CollectionMetadataId) == false)
        {
            _logger.LogError("Unable to find grid with id: " + configuration.SplitConfig.CollectionMetadataId);
            throw new Exception("Unable to find grid with id: " + configuration.SplitConfig.CollectionMetadataId);
        }

        // search for metadata collections with the provided page / key
        var collection = metadata[configuration.SplitConfig.CollectionMetadataId] as CollectionMetadataItem;
        if (collection == null)
        {
            _logger.LogError("Input collection is not a collection");
            throw new Exception("Input collection is not a collection");
        }

        var pagePositions = new List<int>();
        var iteration = 1;
        // Each usable row is an object item whose page column is a single value that parses as an
        // int. For example, rows with "4", "2", "4" and "x" give 4, 2 and 4; the "x" row is logged
        // and skipped.
        foreach (var row in collection)
        {
            _logger.LogInformation("Parsing row {0}", iteration);
            iteration++;
            
            if (row is not ObjectMetadataItem rowObject)
            {
                _logger.LogWarning("Row is not an object. Skipping");
                continue;
            }

            if (rowObject.Any(y => y.Id == configuration.SplitConfig.CollectionPageMetadataId) == false)
            {
                _logger.LogWarning("Row doesn't contain the target metadata id");
                continue;
            }

            if (rowObject[configuration.SplitConfig.CollectionPageMetadataId] is not SingleMetadataItem metaItem)
            {
                _logger.LogWarning("Target column isn't a single value. Skipping");
                continue;
            }

            var parsed = int.TryParse(metaItem.Value, out var parsedInt);
            if (parsed == false)
            {
                _logger.LogWarning("Unable to parse target column as an int. Skipping");
                continue;
            }

            pagePositions.Add(parsedInt);
        }

        // No usable rows at all ends the stage as skipped rather than failed.
        if (pagePositions.Any() == false)
        {
            _logger.LogInformation("No pages to split were parsed from the collection. Skipping stage");
            return skipResult(context);
        }
        
        // Duplicates are removed, so the rows above become [4,2]. Page numbers are not checked
        // against the document's page count here.
        pagePositions = pagePositions.Distinct().OrderByDescending(y => y).ToList();

        _logger.LogInformation("Calculated following pages to be split from result: {0}",
            string.Join(", ", pagePositions));

        // split pages
        var results = await splitPages(pagePositions, context, configuration);
        if (results.Any())
        {
            await queuePreProcessors(results.Select(y => y.ItemId).ToList(), default);
        }
        return successResult(context);
    }

    /// <summary>
    /// Splits into chunks of PagesPerDocument pages. A PDF with no more pages than that is skipped
    /// untouched.
    /// </summary>
    private async Task<PreProcessorStageExecutionResult> handleFixedPageCount(PreProcessorStageContext context,
        PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage configuration)
    {
        var stream = guardFileType(context.FileId);
        if (stream == null)
        {
            return skipResult(context);
        }

        var pageCount = 1;
        var count = 0;
        try
        {
            // Only the page count is needed. The finally block disposes the source stream even on
            // the early skip return.
            using (var pdf = new Document(stream))
            {
                count = pdf.Pages.Count;
                if (count <= configuration.SplitConfig.PagesPerDocument)
                {
                    return skipResult(context);
                }
            }
        }
        finally
        {
            stream.Dispose();
        }

        var pagesToSplit = new List<int>();
        // Each split point is the first page of the next chunk. With 10 pages and 3 per document,
        // pageCount goes 1→4→7→10, giving [4,7,10] and the chunks 1-3, 4-6, 7-9 and 10. Any value
        // that passes the page count is dropped.
        while (pageCount < count)
        {
            pageCount = pageCount + configuration.SplitConfig.PagesPerDocument;
            if (pageCount <= count)
            {
                pagesToSplit.Add(pageCount);
            }
        }
        
        _logger.LogInformation("Splitting pages with page numbering: {0}", string.Join(",", pagesToSplit));
        var splitResult = await splitPages(pagesToSplit, context, configuration);
        if (splitResult.Any())
        {
            await queuePreProcessors(splitResult.Select(y => y.ItemId).ToList(), default);
        }
        return successResult(context);
    }

    /// <summary>
    /// Marks every page carrying a matching barcode as a split point. If no page qualifies, the
    /// stage still returns success.
    /// </summary>
    private async Task<PreProcessorStageExecutionResult> handleBarcode(PreProcessorStageContext context,
        PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage configuration)
    {
        SingleDecodeType decodeType = null!;
        // If the configured type does not parse and decodeType is left null, the reader below
        // falls back to all supported barcode types.
        if (!DecodeType.TryParse(configuration.SplitConfig.BarcodeType, out decodeType))
        {
            _logger.LogWarning("Unable to parse barcode type: {0}", configuration.SplitConfig.BarcodeType);
        }

        var stream = guardFileType(context.FileId);
        if (stream == null)
        {
            return skipResult(context);
        }

        var barCodeStartsWith = configuration.SplitConfig.BarcodeStartsWith;

        var pagesToSplit = new List<int>();

        // The PDF is buffered in memory, so the source stream can be disposed before any rendering
        // starts.
        using var tempStream = new MemoryStream();
        await stream.CopyToAsync(tempStream);
        stream.Dispose();
        tempStream.Position = 0;


        using var pdf = new Document(tempStream);
        foreach (var page in pdf.Pages.OrderByDescending(y => y.Number))
        {
            _logger.LogInformation("Parsing page: {0} for barcodes with type: {1}", page.Number, decodeType?.TypeName);
            // Each page is rendered to a PNG image, and barcodes are read from that image.
            using var pageMemoryStream = page.ConvertToPNGMemoryStream();
                pageMemoryStream.Position = 0;
                using var reader = new BarCodeReader(pageMemoryStream, decodeType ?? DecodeType.AllSupportedTypes);
                // Recognition on a page is limited to 10000 ms.
                reader.Timeout = 10000;

                // "Medium" and any unrecognised value both map to Normal quality. An empty setting
                // leaves the reader's default quality in place.
                if (!string.IsNullOrEmpty(configuration.SplitConfig.BarcodeQuality))
                {
                    switch (configuration.SplitConfig.BarcodeQuality)
                    {
                        case "High":
                            reader.QualitySettings.BarcodeQuality = BarcodeQualityMode.High;
                            break;
                        case "Medium":
                            reader.QualitySettings.BarcodeQuality = BarcodeQualityMode.Normal;
                            break;
                        case "Low":
                            reader.QualitySettings.BarcodeQuality = BarcodeQualityMode.Low;
                            break;
                        default:
                            reader.QualitySettings.BarcodeQuality = BarcodeQualityMode.Normal;
                            break;
                    }
                }
                
                try
                {
                    var readResults = reader.ReadBarCodes();
                    if (!readResults.Any())
                    {
                        continue;
                    }

                    // With a prefix configured, a page qualifies if any of its barcodes' text
                    // starts with the prefix, ignoring case. The break keeps a page from being
                    // added twice.
                    if (!barCodeStartsWith.IsNullOrEmpty())
                    {
                        _logger.LogDebug("Has barcode starts with set. Checking values");
                        foreach (var result in readResults)
                        {
                            if (result.CodeText?.StartsWith(barCodeStartsWith,
                                    StringComparison.InvariantCultureIgnoreCase) == true)
                            {
                                _logger.LogInformation(
                                    "Barcode found starting with: {0}, value: {1}. Adding to split list",
                                    barCodeStartsWith, result.CodeText);
                                pagesToSplit.Add(page.Number);
                                break;
                            }
                        }
                    }
                    else
                    {
                        _logger.LogInformation("Barcode found. Adding to split list");
                        pagesToSplit.Add(page.Number);
                    }
                }
                catch (RecognitionAbortedException e)
                {
                    _logger.LogError(e, "Barcode recognition aborted");
                }
        }

        _logger.LogInformation("Splitting pages with barcodes: {0}", string.Join(",", pagesToSplit));
        var splitResult = await splitPages(pagesToSplit, context, configuration);
        if (splitResult.Any())
        {
            await queuePreProcessors(splitResult.Select(y => y.ItemId).ToList(), default);
        }

        return successResult(context);
    }

    /// <summary>
    /// History details stored on the source item: the split page, plus the name and id of the item
    /// created by the split. copyMetadata is stored as the text "True".
    /// </summary>
    private IMetadataCollection getMetadataPrimary(int pageNumber, string newDocumentName, Guid splitDocumentItemId)
    {
        return new MetadataCollection()
        {
            new SingleMetadataItem("splitPageNumber", pageNumber.ToString()),
            new SingleMetadataItem("copyMetadata", true.ToString()),
            new SingleMetadataItem("newDocumentName", newDocumentName.ToString()),
            new SingleMetadataItem("splitItemId", splitDocumentItemId.ToString())
        };
    }

    /// <summary>
    /// History details stored on the new item: the split page, plus the id and name of the item it
    /// was split from.
    /// </summary>
    private IMetadataCollection getMetadataSecondary(int pageNumber, string itemName, Guid itemId)
    {
        return new MetadataCollection()
        {
            new SingleMetadataItem("splitPageNumber", pageNumber.ToString()),
            new SingleMetadataItem("copyMetadata", true.ToString()),
            new SingleMetadataItem("fromItemId", itemId.ToString()),
            new SingleMetadataItem("fromItemName", itemName)
        };
    }

    /// <summary>
    /// Appends a split event attributed to "System" and commits straight away, so every split
    /// writes two separate commits.
    /// </summary>
    private async Task logHistoryEvent(Guid fileId, IMetadataCollection metadata)
    {
        var f = _fileStorage.Get(fileId);
        f.History.Add(new IndexingItemSplitEvent("System", metadata));
        await _fileStorage.Commit();
    }

    /// <summary>
    /// Finds separator pages, deletes them from the PDF, and saves the edited PDF back into the
    /// source stream. It then splits at the pages that followed each separator, renumbered for the
    /// shorter document.
    /// </summary>
    private async Task<PreProcessorStageExecutionResult> handleSeparatorPage(PreProcessorStageContext context,
        PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage configuration)
    {
        var stream = guardFileType(context.FileId);
        if (stream == null)
        {
            return skipResult(context);
        }
        
        var pagesToSplit = new List<int>();
        try
        {    
            using (var pdfMem = new MemoryStream())
            {
                stream.CopyTo(pdfMem);
                // The source stream is rewound because the edited PDF is saved back into it later.
                // This requires the stream to be seekable and writable.
                stream.Position = 0;
                pdfMem.Position = 0;
            
                using (var pdf = new Document(pdfMem))
                {
                    foreach (var page in pdf.Pages.OrderByDescending(y => y.Number))
                    {
                        var pageSW = new System.Diagnostics.Stopwatch();
                        pageSW.Start();
                        _logger.LogInformation($"Processing page {page.Number}");
                        using (var imageMem = page.ConvertToPNGMemoryStream())
                        {
                            imageMem.Position = 0;
                            using (var img = Image.Load(imageMem, new LoadOptions()
                                       {
                                           DataRecoveryMode = DataRecoveryMode.ConsistentRecover
                                       }))
                            {
                                // Binarizing with a fixed threshold of 127 leaves only black and
                                // white pixels. Only the centred SearchPercentage region is then
                                // examined, so margins and edges have no effect.
                                var raster = (RasterCachedImage)img;
                                raster.CacheData();
                                // stencil it
                                raster.BinarizeFixed(127);
                                var crop = calculateCrop(raster, configuration.SplitConfig.SearchPercentage * .01);
                                raster.Crop(crop);

                                // WhitePercentage is a whole-number percentage, for example 20
                                // becomes 0.2. A page counts as a separator when its white share
                                // does not go above this.
                                if (isPageSeparator(raster, configuration.SplitConfig.WhitePercentage * .01))
                                {
                                    _logger.LogInformation("Found separator page");
                                    pagesToSplit.Add(page.Number);
                                }

                            }
                        }

                        pageSW.Stop();
                        _logger.LogInformation("Time taken to process page: {0} seconds", pageSW.Elapsed.TotalSeconds);
                    }

                    _logger.LogInformation("Removing separator pages: {0}", pagesToSplit.Count);
                    if (pagesToSplit.Any())
                    {
                        var repairSw = new System.Diagnostics.Stopwatch();
                        repairSw.Start();
                        var realPageNumbers = new List<int>();
                        // Deleting from the highest page down keeps the lower page numbers still
                        // to be deleted valid. Each earlier recorded number shifts down by one for
                        // every later deletion. For separators [7,3] the list goes [7], then
                        // [6,3]. So original pages 8 and 4 are now split at 6 and 3.
                        foreach (var page in pagesToSplit.OrderByDescending(y => y))
                        {
                            pdf.Pages.Delete(page);
                            // shift the page numbers already recorded down by one
                            var temp = page;
                            realPageNumbers = realPageNumbers.Select(y => y - 1).ToList();
                            realPageNumbers.Add(temp);
                        }

                        // can have duplicate numbers at this point, so distinct them
                        pagesToSplit = realPageNumbers.Distinct().ToList();

                        try
                        {
                            pdf.Save(stream);
                        }
                        catch (Exception saveException)
                        {
                            _logger.LogError(saveException.ToString(), saveException);
                            _logger.LogWarning("PDF might be corrupted. Attempting repair before retrying optimisations");
                            // On a failed save, the document is repaired and its resources
                            // optimised before one more save. If that save also fails, the
                            // exception propagates and no split happens.
                            pdf.Repair(null);
                            pdf.OptimizeResources();
                            pdf.Save(stream);
                         
                        }
                        repairSw.Stop();

                        _logger.LogInformation("Time taken to remove separator pages: {0} seconds",
                            repairSw.Elapsed.TotalSeconds);
                    }
                }
            }
        }
        finally
        {
            // The stream is disposed whether or not the rewrite succeeded. Splitting starts only
            // after this point.
            await stream.DisposeAsync();
        }
        
        _logger.LogInformation("Splitting pages with separators: {0}", string.Join(",", pagesToSplit));
        var splitStopWatch = new System.Diagnostics.Stopwatch();
        splitStopWatch.Start();
        var result = await splitPages(pagesToSplit, context, configuration);
        if (result.Any())
        {
            await queuePreProcessors(result.Select(y => y.ItemId).ToList(), default);
        }
        splitStopWatch.Stop();
        _logger.LogInformation("Time taken to split: {0} seconds", splitStopWatch.Elapsed.TotalSeconds);


        return successResult(context);
    }

    /// <summary>
    /// Queues each new item once, one after another. Callers pass default, so nothing cancels the
    /// wait in queuePreProcessor except its own timeout.
    /// </summary>
    private async Task queuePreProcessors(List<Guid> itemIds, CancellationToken cancellationToken)
    {
        foreach (var itemId in itemIds.Distinct())
        {
            _logger.LogInformation("Queuing preprocessor for {0}", itemId);
            await queuePreProcessor(itemId, cancellationToken);
        }
    }

    /// <summary>
    /// Dequeues the item, then waits until the read model reports it as Dequeued before creating a
    /// preprocessor for it.
    /// </summary>
    private async Task<bool> queuePreProcessor(Guid itemId, CancellationToken cancellationToken)
    {
        await _mediator.Send(new DequeueItemCommand(itemId), cancellationToken);

        // Optimistic timeout: the 30 s limit works only because the polling loop passes its token
        // to every query and delay. After the warning, Polly throws TimeoutRejectedException, so
        // CreatePreProcessorCommand is never sent for that item.
        await Policy.TimeoutAsync(
            TimeSpan.FromSeconds(30),
            TimeoutStrategy.Optimistic,
            (context, span, result) =>
            {
                _logger.LogWarning("Failed to wait for refresh.");
                return result;
            }
        ).ExecuteAsync(async ct =>
            {
                while (!ct.IsCancellationRequested)
                {
                    var readItem = await _readModel.Items
                        .Include(i => i.Queue)
                        .Where(dto => dto.Id == itemId)
                        .FirstOrDefaultAsync(ct);

                    if (readItem != null)
                    {
                        // The entity is reloaded because a tracked entity would otherwise keep the
                        // status it had when first loaded. Without the reload, a later change to
                        // Dequeued would never be seen.
                        await _readModel.Entry(readItem).ReloadAsync(ct);

                        if (readItem.Status == ReadModel.Enums.Status.Dequeued)
                        {
                            break;
                        }
                    }

                    // Polls every 50 ms until the item is Dequeued or the timeout cancels the
                    // token.
                    await Task.Delay(50, ct);
                }
            },
            cancellationToken
        );


        await _mediator.Send(new CreatePreProcessorCommand(itemId), cancellationToken);

        return true;
    }

    /// <summary>
    /// Counts pure white pixels and stops as soon as their share of the image goes above the
    /// threshold. With 1000 pixels and threshold 0.2, the 201st white pixel gives 0.201, so the
    /// page is not a separator.
    /// </summary>
    private bool isPageSeparator(RasterCachedImage image, double threshold)
    {
        var sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        var whitePixelCount = 0;
        // Held as a double so the ratio below is not integer division.
        double imagePixelCount = image.Height * image.Width;
        foreach (var pixel in image.LoadPixels(image.Bounds))
        {
            if (pixel.R == 255 && pixel.G == 255 && pixel.B == 255)
            {
                whitePixelCount++;
                if (((whitePixelCount) / imagePixelCount) > threshold)
                {
                    sw.Stop();
                    _logger.LogInformation("Page has over {0}% of white pixels, not a separator.", (threshold * 100));
                    _logger.LogInformation("Time taken to count pixels: {0} seconds", sw.Elapsed.TotalSeconds);
                    return false;
                }
            }
        }

        sw.Stop();

        _logger.LogInformation("Separator page found. Threshold percent: {0}, total pixels: {1}, white pixel count: {2}",
            threshold, imagePixelCount, whitePixelCount);
        _logger.LogInformation("Time taken to count pixels of separator: {0} seconds", sw.Elapsed.TotalSeconds);
        return true;
    }

    /// <summary>
    /// Returns a rectangle centred on the image, covering the given fraction of its width and
    /// height. For a 1000x800 image and 0.5, this gives X=250, Y=200, Width=500, Height=400.
    /// </summary>
    private static Rectangle calculateCrop(RasterCachedImage image, double percentage)
    {
        var middleX = image.Width / 2;
        var middleY = image.Height / 2;

        var x = image.Width * percentage;
        var y = image.Height * percentage;

        // crop the images to the middle percentage portion
        return new Rectangle()
        {
            X = (int)Math.Floor(middleX - x / 2),
            Y = (int)Math.Floor(middleY - y / 2),
            Width = (int)Math.Ceiling(x),
            Height = (int)Math.Ceiling(y),
        };
    }

    /// <summary>
    /// Resolves which item an artefact was generated from, using its '/'-separated name. A name
    /// with one segment belongs to the file itself. For "a/b", the attachment named "a" is looked
    /// up and its id is parsed as a Guid. If no such attachment exists, the result is null.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
    {
        var l = attachment.Info.Name.Split('/').ToList();
        if (l.Count == 1)
        {
            return file.Id;
        }

        var parentName = string.Join('/', l.Take(l.Count - 1));
        var parentAttachment = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName);
        if (parentAttachment?.Info.Id != null)
        {
            return Guid.Parse(parentAttachment.Info.Id);
        }

        return null;
    }

    /// <summary>
    /// Skipped outcome: the pipeline continues to the next stage, and no split is reported.
    /// </summary>
    internal PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            External = false,
            IsError = false,
            IsIndexed = false,
            IsSkip = true,
            NextStage = getNextStage(context),
            Splits = false
        };
    }
    
    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context, false);
    }
    /// <summary>
    /// Same as skipResult except IsSkip is false. Splits stays false here even when splits were
    /// made.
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
}
