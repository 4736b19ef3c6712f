/*
 * Answers whether a configured export format is one of the PDF/A variants.
 */
using PriraTor.Configuration.Models;
using ExportPdfFormats = PriraTor.Configuration.Models.PdfFormats;

namespace PriraTor.Core.Pdf
{
    public sealed class IsPdfAFormatQuery
    {
        readonly ExportPdfFormats _format;

        public IsPdfAFormatQuery(ExportPdfFormats format)
        {
            _format = format;
        }

        public bool Query()
        {
            // Only PdfA1b, PdfA2b and PdfA3b give true; every other value falls to the default arm
            // and gives false.
            return _format switch
            {
                ExportPdfFormats.PdfA1b => true,
                ExportPdfFormats.PdfA2b => true,
                ExportPdfFormats.PdfA3b => true,
                _ => false,
            };
        }
    }
}
