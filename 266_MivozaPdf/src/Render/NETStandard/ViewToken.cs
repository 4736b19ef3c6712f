/*
 * Exposes a black-white surface's single flat byte array of packed bits as a read-only stream.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class ViewToken : StreamHelper
    {
        internal ViewToken(Rendering.RenderingSurfaces.PdfBlackWhiteRenderingSurface surface) : base(surface)
        {
            this.streamLength = ((surface.surfaceWidth + 7)/8)*surface.surfaceHeight;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.streamLength == 0 || this.streamPosition == this.streamLength)
                return 0;

            // Bitmap is one flat array, so the stream position is used directly as its index;
            // width 20 and height 4 give 3*4 = 12 bytes in all.
            int length = (int) Math.Min(this.streamLength - this.streamPosition, count);

            Array.Copy((this.surface as Rendering.RenderingSurfaces.PdfBlackWhiteRenderingSurface).Bitmap,
                (int)this.streamPosition, buffer, offset, length);

            this.streamPosition += length;

            return length;
        }
    }
}
