/*
 * Carries settings for PDF output: parallelism, image encoding and quality, raster resolution and
 * PDF/A level; Default is a single shared, mutable instance.
 */
using System.Drawing;

namespace PriraTor.WebApps.Pdf
{
    public class PdfOutputOptions
    {
        public bool Optimization { get; set; }

        public bool ImageCompression { get; set; }

        public PdfATypes PdfACompliance { get; set; }

        public int MaxDegreeOfParallelism { get; set; } = 1;

        public bool IgnoreFilterExceptions { get; set; } = true;

        public int ImageQuality { get; set; } = 75;

        public Size RasterResolution = new Size(200, 200);

        public static PdfOutputOptions Default { get; } = new PdfOutputOptions();
    }
}
