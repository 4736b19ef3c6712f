/*
 * A process-wide factory that must be initialised once with a logger and an OCR service before
 * Instance is used, since Instance is null until then. Each Create call opens a new OCR scope with
 * the given DecompSingleColumnMode. The returned ImageOcrRecognition owns and disposes that scope.
 */
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text;

public class ImageOcrRecognitionFactory
{
    public static ImageOcrRecognitionFactory Instance { get; private set; } = default!;
    internal static void InitialiseInstance(ILogger logger, OcrService ocr_service) => Instance = new(logger, ocr_service);

    readonly ILogger _logger;
    readonly OcrService _ocrService;

    private ImageOcrRecognitionFactory(ILogger logger, OcrService ocr_service)
    {
        _logger = logger;
        _ocrService = ocr_service;
    }

    public ImageOcrRecognition Create(bool decomp_single_column_mode, IOcrImageOptimiser image_optimiser)
    {
        var scopeOptions = new OcrServiceScopeOptions { DecompSingleColumnMode = decomp_single_column_mode };
        OcrServiceScope ocr_scope = _ocrService.CreateScope(scopeOptions);
        return new ImageOcrRecognition(_logger, ocr_scope, image_optimiser);
    }
}
