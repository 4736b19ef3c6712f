/*
 * Runs OCR recognition and orientation detection for one scope through a single SmartZoneOcr
 * instance, which is created with the scope and released when the scope is disposed. The stream
 * overloads load the requested page through a short-lived ImagXpress and ImageX, optionally
 * dispose the caller's stream, and then follow the same path as the ImageX overloads. Options are
 * mapped to engine options, the image is wrapped in a SmartZoneImage adaptor, and the results are
 * copied into arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using PriraTor.Recognition.Text;
using PriraTor.Ocr;
using Microsoft.Extensions.Logging;
// using static PriraTor.Images.Drarivan.ImageXFactory; -- that class stands nowhere and nothing here calls it

namespace PriraTor.Recognition.SmartZone.Ocr;

internal class SmartZoneOcrProviderScope : IOcrProviderScope
{
    private readonly SmartZoneOcr _instance;
    private readonly ImagXpressFactory _imagXpressFactory;
    private readonly IOcrRecognitionLimits _recognitionLimits;

    private bool _isDisposed;

    public SmartZoneOcrProviderScope(ILogger logger, ISmartZoneOcrEngineFactory ocr_engine_factory, ImagXpressFactory imagxpress_factory)
    {
        _instance = new(logger, ocr_engine_factory);
        _imagXpressFactory = imagxpress_factory;
        _recognitionLimits = new SmartZoneRecognitionLimits();
    }

    public RecognitionWord[]? RecogniseText(ImageX image, OcrRecognitionOptions options)
    {
        var ocr_options = RecognitionOptionsMapper.Map(options);
        var image_adaptor = SmartZoneImage.FromImageX(image);

        IReadOnlyList<RecognitionWord>? result = _instance.RecogniseText(image_adaptor, ocr_options);

        // A null result from the engine is returned as null, not as an empty array.
        return result?.ToArray();
    }

    public RecognitionWord[]? RecogniseText(Stream stream, int page_number, OcrRecognitionOptions options, bool leave_open = false)
    {
        var ocr_options = RecognitionOptionsMapper.Map(options);

        using ImagXpress imagxpress = _imagXpressFactory.Create();
        using ImageX imagex = ImageX.FromStream(imagxpress, stream, page_number);

        // imagxpress and imagex are declared with using, so they are disposed only when the method
        // returns, after recognition has run on this adaptor.
        var image_adaptor = SmartZoneImage.FromImageX(imagex);
        // The stream is disposed after ImageX.FromStream has been called on it, unless leave_open
        // is true.
        if (!leave_open)
        {
            stream.Dispose();
        }

        IReadOnlyList<RecognitionWord>? result = _instance.RecogniseText(image_adaptor, ocr_options);

        return result?.ToArray();
    }

    public DegreesClockwise DetectRotation(ImageX image)
    {
        using Bitmap bitmap = image.ToBitmap(true);
        // The bitmap from ToBitmap is disposed when the method returns, after orientation
        // detection has used it.
        ImageOrientation orientation = _instance.DetectOrientation(bitmap);
        return GetRotationFromImageOrientation(orientation);
    }

    public DegreesClockwise DetectRotation(Stream stream, int page_number, bool leave_open = false)
    {
        using ImagXpress imagex_pool = _imagXpressFactory.Create();
        using ImageX image = ImageX.FromStream(imagex_pool, stream, page_number);
        if (!leave_open)
        {
            stream.Dispose();
        }

        // Delegating to the ImageX overload keeps a single orientation mapping; image and its
        // ImagXpress are disposed after it returns.
        return DetectRotation(image);
    }

    /// <summary>
    /// Up gives 0, Left 90, Down 180 and Right 270 degrees clockwise. Any other value, such as an
    /// integer outside 0 to 3 cast to the enum, throws NotSupportedException.
    /// </summary>
    private static DegreesClockwise GetRotationFromImageOrientation(ImageOrientation orientation)
    {
        return orientation switch
               {
                   ImageOrientation.Down => new DegreesClockwise(180),
                   ImageOrientation.Left => new DegreesClockwise(90),
                   ImageOrientation.Right => new DegreesClockwise(270),
                   ImageOrientation.Up => new DegreesClockwise(0),
                   _ => throw new NotSupportedException($"Image orientation {orientation} is not supported"),
               };
    }

    public IOcrRecognitionLimits QueryLimits()
    {
        return _recognitionLimits;
    }

    /// <summary>
    /// The _isDisposed guard means repeated Dispose calls release the SmartZoneOcr instance only
    /// once.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _instance.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
