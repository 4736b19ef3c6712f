/*
 * Entry point for SmartZone OCR: it keeps the engine factory and the ImagXpress factory and passes
 * them to each scope it creates, where recognition happens. Each CreateScope call returns a new
 * scope that owns its own OCR engine wrapper, and the caller must dispose it. QueryLimits returns
 * the same fixed limits object every time.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using PriraTor.Recognition.Text;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;
// using static PriraTor.Images.Drarivan.ImageXFactory; -- that class stands nowhere and nothing here calls it

namespace PriraTor.Recognition.SmartZone.Ocr;

public class SmartZoneOcrProvider : IOcrProvider
{
    private readonly ILogger _logger;
    private readonly ISmartZoneOcrEngineFactory _ocrEngineFactory;
    private readonly ImagXpressFactory _imagXpressFactory;
    private readonly IOcrRecognitionLimits _recognitionLimits;

    public SmartZoneOcrProvider(ILogger logger, ISmartZoneOcrEngineFactory ocr_engine_factory, ImagXpressFactory imagxpress_factory)
    {
        _logger = logger;
        _ocrEngineFactory = ocr_engine_factory;
        _imagXpressFactory = imagxpress_factory;
        _recognitionLimits = new SmartZoneRecognitionLimits();
    }

    public IOcrProviderScope CreateScope(OcrProviderScopeOptions options)
    {
        return new SmartZoneOcrProviderScope(_logger, _ocrEngineFactory, _imagXpressFactory);
    }

    public IOcrRecognitionLimits QueryLimits()
    {
        return _recognitionLimits;
    }
}
