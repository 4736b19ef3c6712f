/*
 * Index lookup for TextFileProvider that clamps the coordinates, then reads one byte per pixel
 * from the first strip of filterHeader.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class TemplateConverter : TextFileProvider
    {
        internal TemplateConverter(PdfVisualImage image, AddinOptions scanner, ControlService service, byte alpha)
            : base(image, scanner, service, image.Palette, alpha)
        {
            this.messageAvailable = 1;
        }

        internal override int SearchIcon(int x, int y)
        {
            // x is clamped to 0..sessionLength - 1 and y to 0..keywordsMap - 1, so coordinates
            // past either edge read the nearest edge byte.
            if (x < 0)
            {
                x = 0;
            }
            if (x >= sessionLength)
            {
                x = sessionLength - 1;
            }
            if (y < 0)
            {
                y = 0;
            }
            if (y >= keywordsMap)
            {
                y = keywordsMap - 1;
            }
            return ((PdfImageStream)this.filterHeader.ImageStream).Strips[0][y * this.filterHeader.Width + x];   
        }
    }
}
