/*
 * Builds the ordered steps for a PDF-to-PDF page render. Rotation is applied first on every page.
 * A text check with OCR follows only when _ensureText is set, and PDF/A conversion is added only
 * when the configured format is PDF/A. The steps are produced lazily, so the format query and
 * conversion run only when the caller enumerates the result.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition.Text;
using PriraTor.Documents;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal class PdfToPdfPageRenderStepFactory : IPageRenderStepFactory
{
    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    private readonly FilePageReferenceDictionary<PdfRenderSourceDetails> _pdfRenderSourceDetailsMap;
    private readonly IList<int> _pageRotations;
    /// <summary>
    /// Lazily created OCR recognition object, passed only to the text step.
    /// </summary>
    private readonly LazyDisposable<PriraTor.Core.Recognition.Text.PdfOcrRecognition> _lazyOcrRecognition;
    private readonly bool _ensureText;
    private readonly PriraTor.Configuration.Models.PdfFormats _pdfFormat;
    private readonly PriraTor.Core.Recognition.Text.PriraTorOcrOptions _ocrOptions;

    public PdfToPdfPageRenderStepFactory(
      Microsoft.Extensions.Logging.ILogger logger,
      FilePageReferenceDictionary<PdfRenderSourceDetails> pdf_render_source_details_map,
      IList<int> page_rotations,
      LazyDisposable<PriraTor.Core.Recognition.Text.PdfOcrRecognition> lazy_ocr_recognition,
      bool ensure_text,
      PriraTor.Configuration.Models.PdfFormats pdf_format,
      PriraTor.Core.Recognition.Text.PriraTorOcrOptions ocr_options)
    {
        _logger = logger;
        _pdfRenderSourceDetailsMap = pdf_render_source_details_map;
        _pageRotations = page_rotations;
        _lazyOcrRecognition = lazy_ocr_recognition;
        _ensureText = ensure_text;
        _pdfFormat = pdf_format;
        _ocrOptions = ocr_options;
    }

    public IEnumerable<IPageRenderStep> GetSteps(string target_path)
    {
        yield return new EnsurePageRotationApplied(_pageRotations, _logger);
        if (_ensureText)
            yield return new EnsurePageHasText(_logger, _lazyOcrRecognition, _ocrOptions);
        if (new IsPdfAFormatQuery(_pdfFormat).Query())
        {
            // ToPdfAType throws for formats that are not PDF/A, so it is reached only after the
            // query above returns true.
            var pdfAType = PdfFormatConverter.ToPdfAType(_pdfFormat);
            yield return new EnsurePageIsPdfA(_pdfRenderSourceDetailsMap, pdfAType, _logger);
        }
    }
}
