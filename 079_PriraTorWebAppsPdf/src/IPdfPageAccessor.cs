/*
 * Exposes the PDF page object that callers read and change.
 */
using Mivoza.Pdf;

namespace PriraTor.WebApps.Pdf;

public interface IPdfPageAccessor
{
    PdfPage Page { get; }
}
