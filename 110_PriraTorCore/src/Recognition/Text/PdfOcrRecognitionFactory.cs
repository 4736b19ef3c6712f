/*
 * A process-wide factory, set by InitialiseInstance, that builds a PdfOcrRecognition on each call.
 * Each one has a new scope from the shared OCR service, a rasteriser set up with the service's
 * limits, and the caller's optimiser.
 */
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text;

internal class PdfOcrRecognitionFactory
{
    private readonly ILogger _logger;
    private readonly OcrService _ocrService;

    public static PdfOcrRecognitionFactory Instance { get; private set; } = default!;

    public static void InitialiseInstance(ILogger logger, OcrService ocr_service)
    {
        Instance = new PdfOcrRecognitionFactory(logger, ocr_service);
    }

    private PdfOcrRecognitionFactory(ILogger logger, OcrService ocr_service)
    {
        _logger = logger;
        _ocrService = ocr_service;
    }

    public PdfOcrRecognition Create(IOcrImageOptimiser image_optimiser)
    {
        // The caller owns the returned object and must dispose it to release this scope.
        OcrServiceScope ocr_service_scope = _ocrService.CreateScope();

        var recognition_limits = _ocrService.QueryLimits();
        // The limits are queried on every Create call and passed to the rasteriser's validator
        // along with the fixed value 300.
        var page_rasteriser = new RasterisePdfPageToTiffForOcr(_logger, 300, new OcrLimitValidator(recognition_limits));

        return new PdfOcrRecognition(_logger, ocr_service_scope, page_rasteriser, image_optimiser);
    }
}
