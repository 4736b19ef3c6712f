/*
 * One render step: takes a source page and its context and returns a PageRenderResult.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers;

public interface IPageRenderStep
{
    PageRenderResult Render(IFilePageReference source_page, IPageRenderContext render_context);
}
