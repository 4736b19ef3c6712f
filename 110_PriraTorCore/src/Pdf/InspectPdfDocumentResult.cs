/*
 * Holds the outcome of inspecting a PDF: a status, an error message and one result per page, from
 * which the pages that need OCR can be filtered.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Pdf
{
    public class InspectPdfDocumentResult
    {
        public InspectPdfResult Result { get; init; }

        public List<InspectPdfPageResult> PagesRequiringOcr()
        {
            return Pages.Where(page => page.RequiresOcr()).ToList();
        }

        public List<InspectPdfPageResult> Pages { get; } = new List<InspectPdfPageResult>();
        public string ErrorMessage { get; init; } = string.Empty;
    }
}
