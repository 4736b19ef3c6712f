    /*
     * Applies an extra rotation to a PDF page when the rotation list has a non-zero value at the
     * context's page index, and writes that page alone to a temporary PDF. A null list, a list too
     * short for the index, or a zero value leaves the page unchanged.
     */
    using PriraTor.Documents.Abstractions;
using PriraTor.Core.Pdf;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class EnsurePageRotationApplied(IList<int> page_rotations, ILogger logger) : IPageRenderStep
{
    private readonly IList<int> _pageRotations = page_rotations;

    private readonly ILogger _logger = logger;

    public PageRenderResult Render(IFilePageReference source_page, IPageRenderContext render_context)
    {
        if (_pageRotations?.Count > render_context.PageIndex && _pageRotations[render_context.PageIndex] != 0)
        {
            return EnsureRotationApplied(source_page, _pageRotations[render_context.PageIndex], render_context);
        }

        return render_context.RenderSuccess(source_page);
    }

    private PageRenderResult EnsureRotationApplied(IFilePageReference source_page, int rotation, IPageRenderContext render_context)
    {
        _logger.LogInformation($"Rotating page {source_page.PageNumber} of {Path.GetFileName(source_page.Path)} (provided value {rotation})");

        using (FileStream file_stream = File.OpenRead(source_page.Path))
        {
            PdfDocument mivoza_doc = PdfFactory.LoadMivozaDocument(file_stream, _logger);

            // The value is added to the page's existing rotation rather than replacing it.
            mivoza_doc.Pages[source_page.PageNumber - 1].Rotation += rotation;

            // Pages are removed from last to first so the indices of pages not yet visited stay
            // valid. With 3 pages and page 2 wanted, index 2 and then index 0 are removed, leaving
            // the wanted page as page 1.
            for (int page_index = mivoza_doc.Pages.Count; page_index >= 1; page_index--)
            {
                if (page_index != source_page.PageNumber)
                {
                    mivoza_doc.Pages.RemoveAt(page_index - 1);
                }
            }

            string tmp_file = render_context.GenerateTempFilePath(extension: "pdf");

            mivoza_doc.Save(tmp_file);

            return render_context.RenderSuccess(new FilePageReference(1, tmp_file));
        }
    }
}
