using System;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class ViewToken : StreamHelper
    {
        internal ViewToken(Rendering.RenderingSurfaces.PdfBlackWhiteRenderingSurface surface) : base(surface)
        {
            // Each row is packed at one bit per pixel and rounded up to whole bytes, for example
            // width 10 gives 2 bytes per row.
            this.outputCache = ((surface.surfaceWidth + 7)/8)*surface.surfaceHeight;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.outputCache == 0 || this.activeSyncObject == this.outputCache)
                return 0;

            int length = (int) Math.Min(this.outputCache - this.activeSyncObject, count);

            // Treats the bitmap as one contiguous array, so rows must be stored back to back.
            Array.Copy((this.rootLine as Rendering.RenderingSurfaces.PdfBlackWhiteRenderingSurface).Bitmap,
                (int)this.activeSyncObject, buffer, offset, length);

            this.activeSyncObject += length;

            return length;
        }
    }
}
