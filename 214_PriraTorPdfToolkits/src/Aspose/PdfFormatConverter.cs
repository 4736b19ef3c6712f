/*
 * Maps the toolkit's PDF/A conformance enum to Aspose's PdfFormat values, and those formats to
 * display names. Eight levels are covered in both directions. Any other value throws
 * ArgumentOutOfRangeException, so a new PdfATypes member without a case here fails when it is
 * converted.
 */
using System;

namespace PriraTor.Pdf.Toolkits.Aspose;

using PdfFormat = global::Aspose.Pdf.PdfFormat;

internal static class PdfFormatConverter
{
    public static PdfFormat FromPdfAType(PdfATypes type)
    {
        switch (type)
        {
            case PdfATypes.PdfA1a:
                return PdfFormat.PDF_A_1A;
            case PdfATypes.PdfA1b:
                return PdfFormat.PDF_A_1B;
            case PdfATypes.PdfA2a:
                return PdfFormat.PDF_A_2A;
            case PdfATypes.PdfA2b:
                return PdfFormat.PDF_A_2B;
            case PdfATypes.PdfA2u:
                return PdfFormat.PDF_A_2U;
            case PdfATypes.PdfA3a:
                return PdfFormat.PDF_A_3A;
            case PdfATypes.PdfA3b:
                return PdfFormat.PDF_A_3B;
            case PdfATypes.PdfA3u:
                return PdfFormat.PDF_A_3U;
            default:
                throw new ArgumentOutOfRangeException(nameof(type));
        }
    }

    /// <summary>
    /// Gives the label used in conversion error messages, for example PDF_A_3U gives "PDF/A-3u".
    /// Formats other than the eight PDF/A levels throw rather than returning a name.
    /// </summary>
    public static string ToName(PdfFormat format)
    {
        switch (format)
        {
            case PdfFormat.PDF_A_1A:
                return "PDF/A-1a";
            case PdfFormat.PDF_A_1B:
                return "PDF/A-1b";
            case PdfFormat.PDF_A_2A:
                return "PDF/A-2a";
            case PdfFormat.PDF_A_2B:
                return "PDF/A-2b";
            case PdfFormat.PDF_A_2U:
                return "PDF/A-2u";
            case PdfFormat.PDF_A_3A:
                return "PDF/A-3a";
            case PdfFormat.PDF_A_3B:
                return "PDF/A-3b";
            case PdfFormat.PDF_A_3U:
                return "PDF/A-3u";
            default:
                throw new ArgumentOutOfRangeException(nameof(format));
        }
    }
}
