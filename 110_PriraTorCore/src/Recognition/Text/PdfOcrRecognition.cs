/*
 * Recognises one PDF page by rasterising it into memory, loading the raster into a new imaging
 * instance, running the supplied optimiser on it, and then passing it to the OCR scope. The page
 * size is reported in points, derived from the raster's pixel size and resolution. This class owns
 * the OcrServiceScope and disposes it; the rasteriser and the optimiser are not disposed here.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Ocr;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Text;

internal class PdfOcrRecognition : IDisposable
{
    private readonly ILogger _logger;
    private readonly OcrServiceScope _ocrServiceScope;
    private readonly RasterisePdfPageToTiffForOcr _pdfPageRasterise;
    private readonly IOcrImageOptimiser _imageOptimiser;
    
    public PdfOcrRecognition(ILogger logger, OcrServiceScope ocr_service_scope, RasterisePdfPageToTiffForOcr pdf_page_rasteriser,
        IOcrImageOptimiser image_optimiser)
    {
        _logger = logger;
        _ocrServiceScope = ocr_service_scope;
        _pdfPageRasterise = pdf_page_rasteriser;
        _imageOptimiser = image_optimiser;
    }

    public PdfPageRecognitionResult RecoginisePage(IFilePageReference page, PdfPage pdf_page, OcrRecognitionOptions recognition_options)
    {
        _logger.LogDebug($"Loading recognition page from page {page.PageNumber} of '{page.Path}'");

        using (MemoryStream recognition_page = new MemoryStream())
        {
            RasterPageDetails raster_details = _pdfPageRasterise.Rasterise(page,pdf_page, recognition_page);
            // The stream is rewound after rasterising, otherwise loading would start reading at
            // its end.
            recognition_page.Position = 0;

            // A new imaging instance is created for each page and disposed with the image once the
            // result is built.
            using (var imagx = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
            using (var image = ImageX.FromStream(imagx, recognition_page))
            {
                _imageOptimiser.Optimise(imagx, image);

                var recognition_words = _ocrServiceScope.RecogniseText(image, recognition_options);
                double resolution = raster_details.Resolution;

                // Size in points is pixels / resolution * 72: 2550 px at 300 gives 8.5 in, which
                // is 612 points.
                return new PdfPageRecognitionResult
                {
                    Words = recognition_words,
                    Resolution = raster_details.Resolution,
                    Width = UnitConverter.InchesToPoints(raster_details.PixelWidth / resolution),
                    Height = UnitConverter.InchesToPoints(raster_details.PixelHeight / resolution)
                };
            }
        }
    }

    /// <summary>
    /// The _isDisposed flag makes repeated Dispose calls do nothing; the scope is released only
    /// when disposing is true.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _ocrServiceScope.Dispose();
            }
            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region Private Data

    private bool _isDisposed;

    #endregion
}
