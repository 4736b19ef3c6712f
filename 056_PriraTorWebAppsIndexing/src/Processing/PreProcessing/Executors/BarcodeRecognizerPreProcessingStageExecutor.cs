/*
 * Reads barcodes from a stored file's PDF and records each one as a metadata item on that file.
 * Execute loads the file, picks either its PDF subject or a PDF artefact generated directly from
 * it, renders each selected page to PNG and runs the barcode reader on the image. parseBarcode
 * turns each hit into an item with type, confidence and page-relative bounding regions in inches.
 * Changes are committed only if at least one barcode was stored, and the result always names the
 * resolver's next stage.
 */
using Aspose.BarCode.BarCodeRecognition;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Imaging;
using PriraTor.WebApps.Indexing.Processing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Drawing;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

/// <summary>
/// Pre-processing stage executor configured by a BarcodeRecognizerStage, whose target metadata id,
/// barcode type and page selection drive the run.
/// </summary>
public class BarcodeRecognizerPreProcessingStageExecutor : PreProcessorStageExecutorBase<BarcodeRecognizerStage>
{
    private readonly IFileStorageRepository _fileRepository;
    private readonly IStageResolverHelper _stageResolver;
    private readonly ILogger<BarcodeRecognizerPreProcessingStageExecutor> _logger;

    public BarcodeRecognizerPreProcessingStageExecutor(IFileStorageRepository fileRepository, IStageResolverHelper stageResolver, ILogger<BarcodeRecognizerPreProcessingStageExecutor> logger)
    {
        _fileRepository = fileRepository;
        _stageResolver = stageResolver;
        _logger = logger;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
        BarcodeRecognizerStage configuration, CancellationToken cancellationToken)
    {
        var file = _fileRepository.Get(context.FileId);

        Bundle.IArtefact? imageAttachment = null;
        // When the subject is not a .pdf, an artefact stands in for it, but the later
        // Aspose.Pdf.Document load still treats that artefact's bytes as a PDF.
        if (!".pdf".Equals(Path.GetExtension(file.Subject.File.Info.Name), StringComparison.InvariantCultureIgnoreCase))
        {
            _logger.LogInformation("Unable to find supported pdf subject file");

            // Only artefacts that belong directly to this file (see getGeneratedParent) and are
            // not thumbnails qualify, and the first match wins.
            imageAttachment = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();

            if (imageAttachment == null)
            {
                _logger.LogInformation("Unable to find supported pdf subject file artefact. Skipping stage");
                return skipResult(context);
            }
        }

        var subjectStream = imageAttachment == null ? file.Subject.Open() : imageAttachment.Open();

        SingleDecodeType? decodeType = null;
        // A parse failure only logs a warning; the reader is still built with whatever decodeType
        // holds afterwards.
        if (!DecodeType.TryParse(configuration.BarcodeType, out decodeType))
        {
            _logger.LogWarning("Unable to parse barcode type: {0}", configuration.BarcodeType);
        }

        // Counts every barcode across all pages, starting at 1, so it both numbers the metadata
        // ids and, when above 1, shows that something was stored.
        var barcodeCount = 1;
        using var tempStream = new MemoryStream();
        // The source is copied into memory and disposed at once, so the PDF is read from the copy.
        await subjectStream.CopyToAsync(tempStream, cancellationToken);
        subjectStream?.Dispose();
        using var pdf = new Aspose.Pdf.Document(tempStream);

        // Determine the page range
        var pages = new List<int>();

        // Aspose page numbers are 1-based, so all pages means 1 to Count; any other option leaves
        // the list empty and no page is read.
        if(configuration.SelectedPageRange == PageRangeOptions.AllPages)
        {
            pages = Enumerable.Range(1, pdf.Pages.Count).ToList();
        }
        else if(configuration.SelectedPageRange == PageRangeOptions.CustomPages)
        {
            pages = PageParser.ParsePages(configuration.SelectedPages).ToList();
        }

        foreach (var pageNumber in pages)
        {
            _logger.LogInformation($"Processing page {pageNumber}");
            // Extract the barcode from the page
            if (pageNumber <= pdf.Pages.Count)
            {
                using var pngStream = pdf.Pages[pageNumber].ConvertToPNGMemoryStream();
                // Rewinds the rendered PNG so the image decoder starts at its first byte.
                pngStream.Position = 0;
                using var image = (Aspose.Drawing.Bitmap)Aspose.Drawing.Image.FromStream(pngStream);
                var reader = new BarCodeReader(image, decodeType);
                reader.Timeout = 10000;

                try {
                    foreach (var barcode in reader.ReadBarCodes())
                    {
                        _logger.LogInformation("Barcode type:" + barcode.CodeTypeName + ", Barcode Data:" + barcode.CodeText);

                        // Retrieve the image's horizontal and vertical resolution
                        Aspose.Drawing.SizeF dpi = new Aspose.Drawing.SizeF(image.HorizontalResolution, image.VerticalResolution);

                        var barcodeInfo = parseBarcode(barcode, dpi, configuration, pageNumber, barcodeCount);
                        // Assigning by id replaces any item with that id already on the file.
                        file.Metadata[barcodeInfo.Id] = barcodeInfo;
                        barcodeCount++;
                    }
                } catch (RecognitionAbortedException ex) {
                    _logger.LogError(ex, "Barcode recognition aborted");
                    continue;
                }
            }
        }

        if (barcodeCount > 1)
        {
            await _fileRepository.Commit();
        }

        return new PreProcessorStageExecutionResult(context.StageId)
        {
            NextStage = getNextStage(context),
            External = false,
            IsIndexed = false,
            Splits = false,
            IsError = false
        };
    }

    private SingleMetadataItem parseBarcode(BarCodeResult barcode, Aspose.Drawing.SizeF dpi, BarcodeRecognizerStage config, int pageNumber, int barcodeCount)
    {

        // The first barcode uses the configured id as-is and later ones get a suffix, such as
        // "code", "code_2", "code_3".
        var id = config.TargetMetadataId;
        if (barcodeCount > 1)
        {
            id += "_" + barcodeCount.ToString();
        }

        // Convert pixel points to inches
        var region = barcode.Region.Points.Select(p => DetectionArea.ConvertPixelsToInches(new Point(p.X, p.Y), new SizeF(dpi.Width, dpi.Height))).ToArray();

        var detectionAreas = new[] { new DetectionArea(pageNumber, region) };

        var mi = new SingleMetadataItem(id, barcode.CodeText)
        {
            Attributes =
            {
                new MetaDataItemAttribute("barcodeType", barcode.CodeTypeName),
                new MetaDataItemAttribute("Confidence", ((int)barcode.Confidence *.01).ToString()),
                new MetaDataItemAttribute("BoundingRegions", JsonConvert.SerializeObject(detectionAreas)),
            }
        };

        return mi
            .AddAttribute("source", config.Name)
            .AddAttribute("sourceType", "BarcodeRecognizerPreProcessingStageExecutor")
            ;
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageResolver.GetNextStage(context, false);
    }

    /// <summary>
    /// Marks the stage as skipped while still handing control to the next stage.
    /// </summary>
    private PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context)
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

    /// <summary>
    /// Artefact names are '/'-separated paths, and the parent of a nested name is the attachment
    /// whose name equals everything before the last segment, such as "a.pdf" for "a.pdf/p1.png".
    /// Top-level names belong to the file itself. Null means no attachment has that name or it has
    /// no id.
    /// </summary>
    private static Guid? getGeneratedParent(IFile file, Bundle.IArtefact attachment)
    {
        var nameBits = attachment.Info.Name.Split('/').ToList();

        if (nameBits.Count == 1)
        {
            return file.Id;
        }

        var parentName = string.Join('/', nameBits.Take(nameBits.Count - 1));

        var parent = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName);
        if (parent?.Info.Id != null)
        {
            // Guid.Parse throws if the attachment id is not a GUID.
            return Guid.Parse(parent.Info.Id);
        }

        return null;
    }
}
