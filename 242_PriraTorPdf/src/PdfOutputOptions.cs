/*
 * Settings for the output PDF. Optimization decides whether resources are optimised, and
 * ImageQuality is applied only when ImageCompression is also on.
 */
namespace PriraTor.Pdf
{
    public class PdfOutputOptions
    {
        public bool Optimization { get; set; }

        public bool ImageCompression { get; set; }

        public int ImageQuality { get; set; }
    }
}
