/*
 * Supplies the PDF rendering pipeline with a shared document builder and, for each page, a render
 * context whose step factory depends on whether the source is a PDF or an image. The constructor
 * only wires things up. ImagXpress, the Processor, the image and PDF OCR recognisers and the OCR
 * page are wrapped in lazy holders, so none of them is created until something first reads its
 * Value. The two step factories receive those holders rather than created instances. Disposing the
 * factory releases four of the lazily held imaging and OCR objects.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Recognition.Text;
using PriraTor.Documents;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using PriraTor.Documents.Abstractions;
using PriraTor.Ocr;
using Drarivan.ImagXpressSdk;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class MivozaPdfDocumentRendererFactory : IDocumentRendererFactory, IDisposable
{
    private readonly ILogger _logger;
    private readonly IMemoryServices _memoryServices;
    /// <summary>
    /// The holders are linked: the Processor and the OCR page both read _lazyImageXpress.Value, and
    /// the OCR page also reads _lazyOcrRecognition.Value.
    /// </summary>
    private readonly LazyDisposable<ImagXpress> _lazyImageXpress;
    private readonly LazyDisposable<Processor> _lazyProcessor;
    private readonly LazyDisposable<ImageOcrRecognition> _lazyOcrRecognition;
    private readonly LazyDisposable<PdfOcrRecognition> _lazyPdfOcrRecognition;
    /// <summary>
    /// This is a plain Lazy, so Dispose does not touch it; the ImagXpress and OCR recogniser it
    /// uses are released through their own holders.
    /// </summary>
    private readonly Lazy<OcrDocumentPage> _lazyOcrDocumentPage;
    private readonly ImageToPdfPageRenderStepFactory _imageToPdfPageRenderStepFactory;
    private readonly PdfToPdfPageRenderStepFactory _pdfToPdfPageRenderStepFactory;
    /// <summary>
    /// Created on the first GetDocumentBuilder call and reused after that.
    /// </summary>
    private MivozaPdfDocumentBuilder? _documentBuilder;

    private bool _isDisposed;

    public MivozaPdfDocumentRendererFactory(IManualOcrZoneSelector manual_ocr_zone_selector,
                                             IOcrWordVerifier ocr_word_verifier,
                                             PdfDocumentRenderOptions render_options,
                                             PriraTorOcrOptions ocr_options,
                                             ExtractPdfTextModes extract_pdf_text_mode,
                                             FilePageReferenceDictionary<PdfRenderSourceDetails> pdf_render_source_details_map,
                                             IList<int> page_rotations,
                                             ImageSaveOptions image_resave_options,
                                             IOcrImageOptimiser ocr_image_optimiser,
                                             IMemoryServices memory_services,
                                             ILogger logger)
    {

        _logger = logger;
        _memoryServices = memory_services;
        // Creates ImagXpress through a factory that takes the external licensing proxy, and only
        // when the value is first read.
        _lazyImageXpress = new LazyDisposable<ImagXpress>(() =>
        {
            var imagxpress_factory = new ImagXpressFactory(ExternalLicensingProxy.Instance);
            return imagxpress_factory.Create();
        });

        _lazyProcessor = new LazyDisposable<Processor>(() =>
        {
            return new Processor(_lazyImageXpress.Value);
        });

        _lazyOcrRecognition = new LazyDisposable<ImageOcrRecognition>(() =>
        {
            return ImageOcrRecognitionFactory.Instance.Create(true, ocr_image_optimiser);
        });

        _lazyPdfOcrRecognition = new LazyDisposable<PdfOcrRecognition>(() =>
        {
            return PdfOcrRecognitionFactory.Instance.Create(ocr_image_optimiser);
        });

        _lazyOcrDocumentPage = new Lazy<OcrDocumentPage>(() =>
        {
            return new OcrDocumentPage(_lazyImageXpress.Value,
                                       _lazyOcrRecognition.Value,
                                       ocr_options,
                                       extract_pdf_text_mode,
                                       manual_ocr_zone_selector,
                                       ocr_word_verifier,
                                       memory_services,
                                       logger);
        });

        // The image step factory gets ImagXpress, the Processor and the OCR page. The PDF step
        // factory gets the PDF OCR recogniser, page_rotations and the output format. Both get the
        // TextSearchable flag, the OCR options and the same source details map.
        _imageToPdfPageRenderStepFactory = new ImageToPdfPageRenderStepFactory(_logger,
                                                                               _lazyImageXpress,
                                                                               _lazyProcessor,
                                                                               _lazyOcrDocumentPage,
                                                                               pdf_render_source_details_map,
                                                                               image_resave_options,
                                                                               ocr_options,
                                                                               render_options.PageRenderOptions.TextSearchable);

        _pdfToPdfPageRenderStepFactory = new PdfToPdfPageRenderStepFactory(_logger,
                                                                           pdf_render_source_details_map,
                                                                           page_rotations,
                                                                           _lazyPdfOcrRecognition,
                                                                           render_options.PageRenderOptions.TextSearchable,
                                                                           render_options.PageRenderOptions.Format,
                                                                           ocr_options);
    }

    /// <summary>
    /// document_render_options is not used; every call returns the same builder, which shares this
    /// factory's memory services and logger.
    /// </summary>
    public IDocumentBuilder GetDocumentBuilder(IRenderOptions document_render_options)
    {
        return _documentBuilder ?? (_documentBuilder = new MivozaPdfDocumentBuilder(_memoryServices,
                                                                                     _logger));
    }

    public IPageRenderContext GetPageRenderContext(int page_index,
                                                   int page_count,
                                                   IFilePageReference source_page,
                                                   IRenderOptions document_render_options)
    {
        // Lowercasing and trimming the dot let "Scan.PDF" and "scan.pdf" both match "pdf". A path
        // with no extension gives an empty string and takes the image route.
        var ext = Path.GetExtension(source_page.Path).ToLowerInvariant().TrimStart('.');

        // The temporary page file name combines the source file name, page number and output page
        // index, so pages with the same file name from different folders get separate paths.
        string pdf_path = PathUtil.Combine(document_render_options.TempBuildFolder,
                                           $"{Path.GetFileNameWithoutExtension(source_page.Path)}_P{source_page.PageNumber}_{page_index}.pdf");

        if (ext == "pdf")
        {
            return new PageRenderContext(page_index, page_count, _pdfToPdfPageRenderStepFactory, pdf_path, document_render_options);
        }

        // Any extension other than pdf is treated as an image source.
        return new PageRenderContext(page_index, page_count, _imageToPdfPageRenderStepFactory, pdf_path, document_render_options);
    }

    /// <summary>
    /// _isDisposed makes repeated calls do nothing. The Processor is released before the ImagXpress
    /// it was built from. When disposing is false, only the flag is set.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _lazyProcessor.Dispose();
                _lazyImageXpress.Dispose();
                _lazyOcrRecognition.Dispose();
                _lazyPdfOcrRecognition.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
    }
}
