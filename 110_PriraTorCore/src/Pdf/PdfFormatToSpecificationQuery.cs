/*
 * Translates a configured output format into the PDF version and conformance level that the
 * toolkit needs.
 */
using PriraTor.Pdf;
using AnnotationPdfFormats = PriraTor.Configuration.Models.PdfFormats;
using PdfFormats = PriraTor.Pdf.PdfFormats;

namespace PriraTor.Core.Pdf;

class PdfFormatToSpecificationQuery
{
    private readonly AnnotationPdfFormats _format;

    public PdfFormatToSpecificationQuery(AnnotationPdfFormats format)
    {
        _format = format;
    }

    public (PdfVersions SpecVersion, PdfFormats SpecFormat) Query()
    {
        switch (_format)
        {
            case AnnotationPdfFormats.Pdf13:
                return (PdfVersions.V1_3, PdfFormats.None);
            case AnnotationPdfFormats.Pdf15:
                return (PdfVersions.V1_5, PdfFormats.None);
            case AnnotationPdfFormats.Pdf17:
                return (PdfVersions.V1_7, PdfFormats.None);
            // PdfA1b and PdfA2b are paired with version 1.5, while PdfA3b uses 1.7; for example,
            // PdfA2b gives (V1_5, PdfA2B).
            case AnnotationPdfFormats.PdfA1b:
                return (PdfVersions.V1_5, PdfFormats.PdfA1B);
            case AnnotationPdfFormats.PdfA2b:
                return (PdfVersions.V1_5, PdfFormats.PdfA2B);
            case AnnotationPdfFormats.PdfA3b:
                return (PdfVersions.V1_7, PdfFormats.PdfA3B);
            // Any value not listed above throws NotSupportedException instead of falling back to
            // some version.
            default:
                throw new System.NotSupportedException($"PDF format {_format} is not supported");
        }
    }
}
