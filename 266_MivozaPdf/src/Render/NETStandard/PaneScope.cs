using System;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class PaneScope : StreamHelper
    {
        private int lineLength;

        /// <summary>
        /// lineLength defaults to 0 and must be set through OrderTemplate before Read is called, or
        /// the divide below throws.
        /// </summary>
        internal PaneScope(Rendering.RenderingSurfaces.PdfBlackWhiteStripRenderingSurface surface) : base(surface)
        {
            this.outputCache = ((surface.surfaceWidth + 7)/8)*surface.surfaceHeight;
        }

        internal int OrderTemplate
        {
            get { return this.lineLength; }
            set
            {
                this.lineLength = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.outputCache == 0 || this.activeSyncObject == this.outputCache)
                return 0;

            int length = (int)Math.Min(this.outputCache - this.activeSyncObject, count);
            var bitmap = (this.rootLine as Rendering.RenderingSurfaces.PdfBlackWhiteStripRenderingSurface).Bitmap;
            // Turns the linear position into a row and an offset within that row, for example
            // position 25 with lineLength 10 gives row 2, offset 5.
            var line = (int)(this.activeSyncObject / this.lineLength);
            var position = (int)(this.activeSyncObject % this.lineLength);

            // Position moves ahead by the full amount before the rows are copied.
            this.activeSyncObject += length;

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
