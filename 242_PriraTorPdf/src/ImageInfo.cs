/*
 * Mutable holder for an image's width, height, horizontal and vertical resolution, and colour
 * type.
 */
namespace PriraTor.Pdf
{
    public class ImageInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double ResolutionX { get; set; }
        public double ResolutionY { get; set; }
        public PdfColourTypes ColourType { get; set; }
    }
}
