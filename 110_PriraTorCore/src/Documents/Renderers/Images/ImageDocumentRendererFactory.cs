/*
 * Decides how each source page becomes an image page and supplies the builder that assembles the
 * pages. One lazily created imaging engine, and one processor built on it, are shared by all three
 * page step factories and the builder. The engine is created only when something first needs it
 * and is disposed with this factory. Each page is routed by file extension: PDF pages go to the
 * PDF-to-image step, images already in the output format go to the existing-image step, and
 * everything else goes to image-to-image conversion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Images;

public class ImageDocumentRendererFactory : IDocumentRendererFactory, IDisposable
{
    private readonly LazyDisposable<ImagXpress> _lazyIX;
    private readonly LazyDisposable<Processor> _lazyProcessor;
    private readonly PdfToImagePageRenderStepFactory _pdfToImagePageRenderStepFactory;
    private readonly ImageToImagePageRenderStepFactory _imageToImagePageRenderStepFactory;
    private readonly ExistingImagePageRenderStepFactory _existingImagePageRenderStepFactory;
    private ImageDocumentBuilder _documentBuilder;
    private bool _isDisposed;

    public ImageDocumentRendererFactory(RenderPdfToImageOptions pdf_page_render_options,
        RenderImageToImageOptions image_page_render_options, ImageSaveOptions page_save_options, ILogger logger)
    {
        _lazyIX = new LazyDisposable<ImagXpress>(() => new ImagXpressFactory(ExternalLicensingProxy.Instance).Create());

        // The processor reads _lazyIX.Value inside its factory, so creating the processor also
        // creates the engine.
        _lazyProcessor = new LazyDisposable<Processor>(() => new Processor(_lazyIX.Value));

        _pdfToImagePageRenderStepFactory = new PdfToImagePageRenderStepFactory(_lazyIX, pdf_page_render_options, page_save_options, logger);
        _imageToImagePageRenderStepFactory = new ImageToImagePageRenderStepFactory(_lazyIX, _lazyProcessor, image_page_render_options, page_save_options, logger);
        _existingImagePageRenderStepFactory = new ExistingImagePageRenderStepFactory(_lazyIX, _lazyProcessor, image_page_render_options, page_save_options, logger);
    }

    public IDocumentBuilder GetDocumentBuilder(IRenderOptions document_render_options)
    {
        // One builder is created on the first call and reused after that; the options argument is
        // not read.
        return _documentBuilder ?? (_documentBuilder = new ImageDocumentBuilder(_lazyIX));
    }

    public IPageRenderContext GetPageRenderContext(int page_index, int page_count, IFilePageReference source_page, IRenderOptions document_render_options)
    {
        string extension = Path.GetExtension(source_page.Path)
                               .ToLowerInvariant()
                               .TrimStart('.');

        ImageDocumentRenderOptions image_render_options = (ImageDocumentRenderOptions)document_render_options;
        // This runs before the PDF check, so an output format with no listed extensions throws
        // NotImplementedException for every page, PDFs included.
        string[] accepted_extensions = ExtensionsFromImageFormat(image_render_options.DocumentFormat)
                                           .ToArray();

        // The temp name includes the page number and output page index so pages from the same
        // multi-page source, or from same-named files in different folders, don't overwrite each
        // other. The first accepted extension is used, for example "jpg" or "tif".
        string new_target_path = PathUtil.Combine(document_render_options.TempBuildFolder, $"{Path.GetFileNameWithoutExtension(source_page.Path)}_P{source_page.PageNumber}_{page_index}.{accepted_extensions.First()}");

        if (extension == "pdf")
        {
            return new PageRenderContext(page_index, page_count, _pdfToImagePageRenderStepFactory, new_target_path, document_render_options);
        }

        // With Tiff output, a source named "scan.TIFF" lowercases to "tiff", matches, and goes to
        // the existing-image step, which may still re-encode it. A ".png" source falls through to
        // the image-to-image step.
        if (accepted_extensions.Any(e => extension.Equals(e, StringComparison.OrdinalIgnoreCase)))
        {
            return new PageRenderContext(page_index, page_count, _existingImagePageRenderStepFactory, new_target_path, document_render_options);
        }

        return new PageRenderContext(page_index, page_count, _imageToImagePageRenderStepFactory, new_target_path, document_render_options);
    }

    /// <summary>
    /// The first entry of each list becomes the temp file's extension, so the order of entries
    /// matters.
    /// </summary>
    private IEnumerable<string> ExtensionsFromImageFormat(ImageXFormat image_format)
    {
        switch (image_format)
        {
            case ImageXFormat.Bmp:
                return ["bmp"];

            case ImageXFormat.Gif:
                return ["gif"];

            case ImageXFormat.Jpeg:
                return new[] { "jpg", "jpeg" };

            case ImageXFormat.Jpeg2000:
                return ["jp2"];

            case ImageXFormat.Png:
                return ["png"];

            case ImageXFormat.Tiff:
                return new[] { "tif", "tiff" };

            default:
                throw new NotImplementedException($"No extensions defined for an image_format value of '{image_format}'");
        }
    }

    /// <summary>
    /// Runs only once; later calls do nothing. The lazy wrappers are disposed only when the call
    /// comes from Dispose().
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _lazyIX?.Dispose();
                _lazyProcessor?.Dispose();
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
