/*
 * Two page filters decide which PDF pages to leave out. One excludes pages whose crop box is
 * larger than a configured paper size, and the other excludes pages that already have text. Each
 * logs the reason when it excludes a page.
 */
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs.PageFilters;

public class MivozaPageSizeFilter : IPdfPageFilter
{
    private readonly Drawing.PaperSizes _skipPagesLargerThan;
    private readonly ILogger _logger;

    public MivozaPageSizeFilter(Drawing.PaperSizes skip_pages_larger_than, ILogger logger)
    {
        _skipPagesLargerThan = skip_pages_larger_than;
        _logger = logger;
    }

    public bool PageShouldBeExcluded(PdfPage pdf_page)
    {
        // Unspecified turns the size check off, so every page is kept.
        if (_skipPagesLargerThan != Drawing.PaperSizes.Unspecified) {
            PageInfo page_info = pdf_page.GetInfo();
            decimal width = Convert.ToDecimal(UnitConverter.PointsToInches(page_info.CropBox.Width));
            // The crop box height is taken as an absolute value so that a negative height still
            // compares as a size; both sides are compared in inches.
            decimal height = Math.Abs(Convert.ToDecimal(UnitConverter.PointsToInches(page_info.CropBox.Height)));

            if (Drawing.PaperSizeComparison.SizeIsLargerThanPaperSize(width, height, _skipPagesLargerThan)) {
                _logger.LogInformation($"Page is larger than {_skipPagesLargerThan} with width {width:0.##} inches x height {height:0.##} inches");
                return true;
            }

            return false;
        }

        return false;
    }
}

public class MivozaPdfPageTextFilter : IPdfPageFilter
{
    private readonly ILogger _logger;

    public MivozaPdfPageTextFilter(ILogger logger)
    {
        _logger = logger;
    }

    public bool PageShouldBeExcluded(PdfPage pdf_page)
    {
        if (pdf_page.HasText()) {
            _logger.LogInformation("Existing text layer found");
            return true;
        }

        return false;
    }
}
