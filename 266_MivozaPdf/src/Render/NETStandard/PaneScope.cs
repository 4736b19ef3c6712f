/*
 * Exposes a black-white strip surface's rows of packed bits as one continuous read-only stream,
 * stitching each read across the row arrays.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class PaneScope : StreamHelper
    {
        private int lineLength;

        /// <summary>
        /// lineLength defaults to 0 and must be set through LineLength before Read is called, or
        /// the divide below throws.
        /// </summary>
        internal PaneScope(Rendering.RenderingSurfaces.PdfBlackWhiteStripRenderingSurface surface) : base(surface)
        {
            // Each row packs 8 pixels per byte, rounded up: width 10 and height 3 give 2*3 = 6
            // bytes.
            this.streamLength = ((surface.surfaceWidth + 7)/8)*surface.surfaceHeight;
        }

        internal int LineLength
        {
            get { return this.lineLength; }
            set
            {
                this.lineLength = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.streamLength == 0 || this.streamPosition == this.streamLength)
                return 0;

            int length = (int)Math.Min(this.streamLength - this.streamPosition, count);
            var bitmap = (this.surface as Rendering.RenderingSurfaces.PdfBlackWhiteStripRenderingSurface).Bitmap;
            // Maps the stream position to a row and a byte within it using lineLength, so each row
            // array must hold at least lineLength bytes.
            var line = (int)(this.streamPosition / this.lineLength);
            var position = (int)(this.streamPosition % this.lineLength);

            // The position advances by the full amount before copying, and the loop then fills
            // buffer row by row. Example: with lineLength 10, position 25 and count 12, it copies
            // bytes 5 to 9 of row 2, then bytes 0 to 6 of row 3.
            this.streamPosition += length;

            int target, length1 = length;

            while (length1 > 0)
            {
                target = Math.Min(length1, this.lineLength - position);

                Array.Copy(bitmap[line], position, buffer, offset, target);
                length1 -= this.lineLength - position;

                line++;
                position = 0;
                offset += target;
            }

            return length;
        }
    }
}
