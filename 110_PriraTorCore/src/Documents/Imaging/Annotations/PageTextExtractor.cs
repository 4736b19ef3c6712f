/*
 * Runs OCR over a rectangular area of an image. ExtractText crops a copy of the image to the area
 * and passes it to GenericOcr with the configured language, performance mode and PDF text mode,
 * then returns the recognised text. The ImagXpress and OCR engines are created lazily on first use
 * and reused across calls until Dispose releases them.
 */
using System.Drawing;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Ocr;
using PriraTor.Primitives;
using IPageTextExtraction = PriraTor.Core.Imaging.Annotations.IPageTextExtraction;

namespace PriraTor.Core.Documents.Imaging.Annotations;

public class PageTextExtractor : IPageTextExtraction, IDisposable
{
    /// <summary>
    /// Both lazy engines are also passed into GenericOcr together with the cropped image.
    /// </summary>
    private readonly LazyDisposable<ImagXpress> _lazyImagXpres;
    private readonly LazyDisposable<ImageOcrRecognition> _lazyOcrRecognition;
    private readonly IMemoryServices _memoryServices;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    private bool _isDisposed;

    public PageTextExtractor(IOcrImageOptimiser image_optimiser, IMemoryServices memory_services, Microsoft.Extensions.Logging.ILogger logger)
    {
        _lazyImagXpres = new(() => new ImagXpressFactory(ExternalLicensingProxy.Instance).Create());

        _lazyOcrRecognition = new(() => ImageOcrRecognitionFactory.Instance.Create(true, image_optimiser));

        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Must be set in an object initializer at construction; it is copied into the OCR options on
    /// every call.
    /// </summary>
    public required string OcrLanguage { get; init; }

    public RecognitionPerformanceModes OcrPerformance { get; set; }

    /// <summary>
    /// Allows the text from PDF files to be extracted instead of using OCR to extract the text.
    /// </summary>
    public ExtractPdfTextModes ExtractPdfText { get; set; }


    public string ExtractText(ImageX image, Rectangle area)
    {
        var options = PriraTorOcrOptions.Default();
        options.Performance = OcrPerformance;
        options.Language = OcrLanguage;
        
        using (var cropped_image = CopyImageArea(_lazyImagXpres.Value, image, area))
        {
            // The cropped image is disposed when this block ends, after the recognised text has
            // been read from the result.
            var result = GenericOcr.RecogniseText(cropped_image, options, false, ExtractPdfText, null, area, " ", _lazyOcrRecognition,
                _lazyImagXpres, _memoryServices, _logger);

            return result.RecognisedText;
        }
    }

    private static ImageX CopyImageArea(ImagXpress imagxpress, ImageX source_image, Rectangle copy_area)
    {
        if (source_image == null) 
            throw new ArgumentNullException(nameof(source_image));

        // The crop runs on the object returned by Copy, not on source_image itself; that object is
        // returned, and the caller then owns and disposes it.
        var copied_image = source_image.Copy();

        try
        {
            using var processor = new Processor(imagxpress, copied_image);

            var crop = new CropImageX(processor, copy_area);
            crop.Execute();

            return copied_image;
        }
        catch
        {
            // If the crop fails, the copy is disposed here, since no caller will receive it.
            copied_image?.Dispose();
            throw;
        }
    }

    /// <summary>
    /// The _isDisposed guard makes repeated calls release the engines only once; with disposing
    /// false nothing is released.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _lazyOcrRecognition.Dispose();
                _lazyImagXpres.Dispose();
            }
            
            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
