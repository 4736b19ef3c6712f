/*
 * Decides for each PDF page whether it is excluded; true means exclude it.
 */
using PriraTor.Pdf.Toolkits.Mivoza;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public interface IPdfPageFilter
{
    bool PageShouldBeExcluded(PdfPage pdf_page);
}
