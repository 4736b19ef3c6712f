/*
 * Creates the per-page render context, given page index, page count, source page and options, and
 * the document builder for a set of options.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers;

public interface IDocumentRendererFactory
{
    IPageRenderContext GetPageRenderContext(int page_index, int page_count, IFilePageReference source_page, IRenderOptions document_render_options);
    IDocumentBuilder GetDocumentBuilder(IRenderOptions document_render_options);
}
