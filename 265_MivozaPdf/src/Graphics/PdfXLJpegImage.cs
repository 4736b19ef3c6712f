// Missing from the shipped part: written for the build from its callers (the project toolkit).
using System.IO;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>A JPEG image embedded without re-encoding (large JPEGs; same handling as PdfJpegImage).</summary>
    public class PdfXLJpegImage : PdfJpegImage
    {
        public PdfXLJpegImage(Stream stream) : base(stream) { }
        public PdfXLJpegImage(string fileName) : base(fileName) { }
    }
}
