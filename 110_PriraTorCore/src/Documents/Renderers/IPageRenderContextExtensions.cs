/*
 * Convenience overloads on a page render context. Each wraps an output file path in a page
 * reference and passes it on through RenderSuccess, or builds a temp path from the context's
 * document options.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers
{
    public static class IPageRenderContextExtensions
    {
        /// <summary>
        /// The output page number is fixed at 1 here; the next overload takes it explicitly.
        /// </summary>
        public static PageRenderResult RenderSuccess(this IPageRenderContext render_context, string output_page_path)
        {
            var output_page = new FilePageReference { Path = output_page_path, PageNumber = 1 };
            return render_context.RenderSuccess(output_page);
        }
        public static PageRenderResult RenderSuccess(this IPageRenderContext render_context, string output_page_path, int page_number)
        {
            var output_page = new FilePageReference { Path = output_page_path, PageNumber = page_number };
            return render_context.RenderSuccess(output_page);
        }

        /// <summary>
        /// The path lies in the document options' temp build folder.
        /// </summary>
        public static string GenerateTempFilePath(this IPageRenderContext render_context, string extension) => render_context.DocumentRenderOptions.GenerateTempFilePath(extension);
    }
}
