/*
 * Produces text output by reusing a PDF renderer factory. Page render contexts come straight from
 * the PDF factory. The document builder wraps the PDF factory's builder in
 * AsposeTextDocumentBuilder. In both cases the PDF options given at construction are used instead
 * of the options passed in.
 */
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Documents.Abstractions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Text
{
    public sealed class AsposeTextDocumentRendererFactory : IDocumentRendererFactory
    {
        private readonly ILogger _logger;
        private readonly MivozaPdfDocumentRendererFactory _pdfDocumentRendererFactory;
        /// <summary>
        /// Built on the first request and reused for every later call, so all builds share one
        /// instance.
        /// </summary>
        private AsposeTextDocumentBuilder _documentBuilder;

        private readonly PdfDocumentRenderOptions _pdfDocumentRenderOptions;

        public AsposeTextDocumentRendererFactory(ILogger logger, MivozaPdfDocumentRendererFactory pdf_document_renderer_factory, PdfDocumentRenderOptions pdf_document_render_options)
        {
            _logger = logger;
            _pdfDocumentRenderOptions = pdf_document_render_options;
            _pdfDocumentRendererFactory = pdf_document_renderer_factory;
        }

        public IDocumentBuilder GetDocumentBuilder(IRenderOptions document_render_options)
        {
            if (_documentBuilder is null)
            {
                // The inner builder is requested with the stored PDF options;
                // document_render_options is not consulted.
                var pdf_document_builder = _pdfDocumentRendererFactory.GetDocumentBuilder(_pdfDocumentRenderOptions);
                _documentBuilder = new AsposeTextDocumentBuilder(_logger, pdf_document_builder, _pdfDocumentRenderOptions);
            }
            return _documentBuilder;
        }

        public IPageRenderContext GetPageRenderContext(int page_index, int page_count, IFilePageReference source_page, IRenderOptions document_render_options)
        {
            // document_render_options is ignored, so pages always render as they would for PDF
            // output with the stored options.
            return _pdfDocumentRendererFactory.GetPageRenderContext(page_index, page_count, source_page, _pdfDocumentRenderOptions);
        }
    }
}
