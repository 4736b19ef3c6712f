/*
 * Reports that a page render limit was passed, carrying both the page count and the limit as
 * properties. ImportRenderer and the CAD handler let it through without wrapping, so callers
 * receive this type directly.
 */
namespace PriraTor.Core.Documents.ImportRendering;

public class PageRenderOverLimitException : Exception
{
    public int ToBeRenderedPageCount { get; }

    public int RenderPageLimit { get; }

    /// <summary>
    /// The default message names both numbers, for example a limit of 10 with 12 pages gives 'Page
    /// render limit of 10 exceeded with 12 pages provided'.
    /// </summary>
    public PageRenderOverLimitException(int to_be_rendered_page_count, int render_page_limit) :
        base(message: $"Page render limit of {render_page_limit} exceeded with {to_be_rendered_page_count} pages provided")
    {
        ToBeRenderedPageCount = to_be_rendered_page_count;
        RenderPageLimit = render_page_limit;
    }

    public PageRenderOverLimitException(int to_be_rendered_page_count, int render_page_limit, string message) : base(message)
    {
        ToBeRenderedPageCount = to_be_rendered_page_count;
        RenderPageLimit = render_page_limit;
    }

    public PageRenderOverLimitException(int to_be_rendered_page_count, int render_page_limit, string message,
        Exception inner) : base(message, inner)
    {
        ToBeRenderedPageCount = to_be_rendered_page_count;
        RenderPageLimit = render_page_limit;
    }
}
