/*
 * Maps a configured PDF format to its PDF/A conformance type. Only PdfA1, PdfA2 and PdfA3 map; any
 * other format throws ArgumentException.
 */
using PdfAType = PriraTor.Pdf.PdfATypes;
using PdfFormat = PriraTor.Configuration.Models.PdfFormats;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal static class PdfFormatConverter
{
    public static PdfAType ToPdfAType(PdfFormat format) =>
        format switch
        {
            PdfFormat.PdfA1 => PdfAType.A1,
            PdfFormat.PdfA2 => PdfAType.A2,
            PdfFormat.PdfA3 => PdfAType.A3,
            _ => throw new ArgumentException(
                $"PDF format {format} is not a subset of PDF/A")
        };
}
