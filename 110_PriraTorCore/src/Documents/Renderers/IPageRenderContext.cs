/*
 * Carries one page's render state, its index, page count, document options, original source page
 * and target path, and produces PageRenderResult values: Render for a source page, RenderSuccess
 * for an output page, three RenderFailure overloads taking an exception, readable text or both,
 * and a fallback-required result carrying an output page and a reason.
 */
using System;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers;

public interface IPageRenderContext
{
    public int PageIndex { get; }
    public int PageCount { get; }
    public IRenderOptions DocumentRenderOptions { get; }
    public IFilePageReference OriginalSourcePage { get; }

    string TargetPath { get; }
    PageRenderResult Render(IFilePageReference source_page);
    PageRenderResult RenderSuccess(IFilePageReference output_page);
    PageRenderResult RenderFailure(Exception exception);
    PageRenderResult RenderFailure(string human_readable_exception);
    PageRenderResult RenderFailure(Exception exception, string human_readable_exception);
    PageRenderResult RenderFailureFallbackRequired(IFilePageReference output_page, string reason);
}
