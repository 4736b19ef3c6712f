/*
 * Pairs a PDF page with its zero-based index and one-based number.
 */
using Mivoza.Pdf;

namespace PriraTor.WebApps.Pdf;

internal record SourcePageReference(PdfPage Page, int Index)
{
    /// <summary>
    /// Index 0 yields Number 1.
    /// </summary>
    public int Number => Index + 1;
}
