    /*
     * Makes a PDF page PDF/A compliant in the configured flavour using the Aspose toolkit. If the
     * whole source document already complies, the page passes through. Otherwise the page is
     * copied into a new one-page document, converted and saved to a temporary PDF. A
     * PdfAConversionException is logged and becomes a fallback request for the page's image
     * render, taken from the source details map; other exceptions propagate.
     */
    using PriraTor.Documents;
using PriraTor.Core.Pdf;
using PriraTor.Documents.Abstractions;
using PriraTor.Pdf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class EnsurePageIsPdfA(FilePageReferenceDictionary<PdfRenderSourceDetails> pdf_render_source_details_map, PdfATypes pdfa_format, ILogger logger) : IPageRenderStep
{
    private readonly FilePageReferenceDictionary<PdfRenderSourceDetails> _pdfRenderSourceDetailsMap = pdf_render_source_details_map;

    private readonly PdfATypes _pdfAFormat = pdfa_format;

    private readonly ILogger _logger = logger;

    public PageRenderResult Render(IFilePageReference source_page, IPageRenderContext render_context)
    {
        // The map is keyed by the context's original source page, not by source_page, which
        // earlier steps may have replaced with a temporary file.
        return EnsurePdfA(source_page, _pdfRenderSourceDetailsMap[render_context.OriginalSourcePage], render_context);
    }

    private PageRenderResult EnsurePdfA(IFilePageReference source_page, PdfRenderSourceDetails pdf_render_source_details, IPageRenderContext render_context)
    {
        using (PriraTor.Pdf.Toolkits.Aspose.PdfDocument full_document = PdfFactory.LoadAsposeDocument(source_page.Path, _logger))
        {
            // Compliance is checked for the whole loaded document, not just the requested page.
            if (full_document.IsPdfACompliant(_pdfAFormat))
            {
                return render_context.RenderSuccess(source_page);
            }

            using (PriraTor.Pdf.Toolkits.Aspose.PdfDocument doc = new PriraTor.Pdf.Toolkits.Aspose.PdfDocument(_logger))
            {
                PriraTor.Pdf.Toolkits.Aspose.PdfPage aspose_page = full_document.Pages[source_page.PageNumber - 1];
                doc.Pages.Add(aspose_page);

                try
                {
                    doc.ConvertToPdfA(_pdfAFormat);

                    string tmp_file = render_context.GenerateTempFilePath(extension: "pdf");

                    doc.Save(tmp_file);

                    return render_context.RenderSuccess(tmp_file);
                }
                catch (PdfAConversionException ex)
                {
                    _logger.LogWarning(ex.Message);
                    // fall through to the fallback render request below
                }
            }

            _logger.LogInformation("Requesting fallback image render");

            return render_context.RenderFailureFallbackRequired(pdf_render_source_details.PageImageRender,
                "Unable to convert page to PDF/A");
        }
    }
}
