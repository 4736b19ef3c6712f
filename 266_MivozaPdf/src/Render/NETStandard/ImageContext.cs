/*
 * Copies each span's coverage bytes straight into a one-byte-per-pixel gray surface with no colour
 * or blending, so the surface holds the coverage values themselves.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    #region ImageContext class.

    internal class ImageContext : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfGray8RenderingSurface surface;

        internal ImageContext(Rendering.RenderingSurfaces.PdfGray8RenderingSurface surface)
        {
            this.surface = surface;
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int row = scanline.CloneDevice();
            int lastSpan = scanline.QuoteOutline();

            int i = 1;
            WindowHelper span = scanline.childFilter[i];
            while (i <= lastSpan)
            {
                // Copies lastColor bytes, starting at offset filterSet of syncObjectMap, to the
                // pixel at column span start − X1 and row − Y1. BlockCopy throws if either range
                // falls outside its array.
                System.Buffer.BlockCopy(scanline.syncObjectMap, span.filterSet, this.surface.Bitmap, (row - this.surface.Bounds.Y1) * this.surface.childWindow + (span.captionHandle - this.surface.Bounds.X1), span.lastColor);
                span = scanline.childFilter[++i];
            }
        }
    }

    #endregion
}
