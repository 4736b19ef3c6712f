/*
 * Translates between the program's PDF/A level enum and the PDF library's format enum, and gives
 * each supported format a display name. Only eight PDF/A variants are mapped, and any other value
 * throws ArgumentOutOfRangeException in either direction. Round-trip example: PdfA2B becomes
 * PDF_A_2B, whose name is "PDF/A-2b".
 */
using System;
using AsposePdfFormat = Aspose.Pdf.PdfFormat;

namespace PriraTor.WebApps.Pdf
{
    internal static class PdfFormatConverter
    {
        public static AsposePdfFormat FromPdfAType(PdfATypes type)
        {
            switch (type)
            {
                case PdfATypes.PdfA1A:
                    return AsposePdfFormat.PDF_A_1A;
                case PdfATypes.PdfA1B:
                    return AsposePdfFormat.PDF_A_1B;
                case PdfATypes.PdfA2A:
                    return AsposePdfFormat.PDF_A_2A;
                case PdfATypes.PdfA2B:
                    return AsposePdfFormat.PDF_A_2B;
                case PdfATypes.PdfA2U:
                    return AsposePdfFormat.PDF_A_2U;
                case PdfATypes.PdfA3A:
                    return AsposePdfFormat.PDF_A_3A;
                case PdfATypes.PdfA3B:
                    return AsposePdfFormat.PDF_A_3B;
                case PdfATypes.PdfA3U:
                    return AsposePdfFormat.PDF_A_3U;
                // No 1u case is mapped, so part 1 covers only the a and b levels.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        public static string ToName(AsposePdfFormat format)
        {
            switch (format)
            {
                case AsposePdfFormat.PDF_A_1A:
                    return "PDF/A-1a";
                case AsposePdfFormat.PDF_A_1B:
                    return "PDF/A-1b";
                case AsposePdfFormat.PDF_A_2A:
                    return "PDF/A-2a";
                case AsposePdfFormat.PDF_A_2B:
                    return "PDF/A-2b";
                case AsposePdfFormat.PDF_A_2U:
                    return "PDF/A-2u";
                case AsposePdfFormat.PDF_A_3A:
                    return "PDF/A-3a";
                case AsposePdfFormat.PDF_A_3B:
                    return "PDF/A-3b";
                case AsposePdfFormat.PDF_A_3U:
                    return "PDF/A-3u";
                // Formats outside the eight PDF/A cases, non-archival ones included, land here and
                // throw.
                default:
                    throw new ArgumentOutOfRangeException(nameof(format));
            }
        }
    }
}
