/*
 * Copies each span's coverage bytes unchanged into a gray strip surface at one byte per pixel,
 * picking the row array by row − Bounds.Y1.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    #region VectorEditor class.

    internal class VectorEditor : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface surface;

        internal VectorEditor(Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface surface)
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
                // Copies lastColor bytes from offset filterSet of syncObjectMap to column span
                // start − Bounds.X1. The span after the last is fetched before the loop test, so
                // that entry must exist.
                System.Buffer.BlockCopy(scanline.syncObjectMap, span.filterSet, this.surface.Bitmap[row - this.surface.Bounds.Y1], span.captionHandle - this.surface.Bounds.X1, span.lastColor);
                span = scanline.childFilter[++i];
            }
        }
    }

    #endregion
}
