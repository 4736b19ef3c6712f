/*
 * Abstract base for surfaces that keep pixels as one array of T per row, with a shared Allocate
 * that sizes rows by the subclass's pixelSize. It supplies alpha adjustment, a one-row-per-strip
 * TIFF layout and raw output for both byte and int rows.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    public abstract partial class PdfStripRenderingSurface<T> : PdfRenderingSurface where T : struct
    {
        protected int pixelSize;
        /// <summary>
        /// Holds the T[][] row arrays; Bitmap casts it back and gives null until Allocate runs or a
        /// buffer is supplied.
        /// </summary>
        protected dynamic bitmap; // T[][] rows (the decompiled field type was object)

        public PdfStripRenderingSurface(int width, int height) : this(0,0,width,height)
        {
        }

        public PdfStripRenderingSurface() : this(0,0,0,0)
        {
        }

        internal PdfStripRenderingSurface(int x, int y, int width, int height) : this(null, x, y, width, height)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal PdfStripRenderingSurface(T[][] buffer, int x, int y, int width, int height)
        {
            // Only records size and bounds; rows are allocated later by Allocate, or supplied
            // as buffer.
            this.surfaceWidth = width;
            this.surfaceHeight = height;
            this.colorSpace = new PdfRgbColorSpace();
            this.Bounds = new BoundingBox(x, y, x + this.surfaceWidth, y + this.surfaceHeight);
            this.bitmap = buffer;
        }

        public T[][] Bitmap
        {
            get
            {
                return this.bitmap as T[][];
            }
        } 

        /// <summary>
        /// Resets size, color space and bounds, then allocates height rows of width*pixelSize
        /// elements. pixelSize must already be set; 100 pixels at pixelSize 4 give 400-byte rows.
        /// </summary>
        internal override void Allocate(int x, int y, int width, int height)
        {
            this.surfaceWidth = width;
            this.surfaceHeight = height;
            this.colorSpace = new PdfRgbColorSpace();
            // Bounds run from x, y to x+width, y+height: x 5 and y 5 at 100 by 50 give 5, 5, 105,
            // 55.
            this.Bounds = new BoundingBox(x, y, x + this.surfaceWidth, y + this.surfaceHeight);

            var bitmap = new T[height][];

            for (int i = 0; i < height; i++)
            {
                bitmap[i] = new T[width*this.pixelSize];
            }

            this.bitmap = bitmap;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AdjustAlpha(byte alpha)
        {
            // Byte rows are read as 4 bytes per pixel with alpha last, and the new alpha is (255 +
            // old*alpha) >> 8. Old 255 at alpha 128 gives 128, and alpha 255 keeps 255.
            if (typeof(T) == typeof(byte))
            {
                var data = this.bitmap as byte[][];

                for (int i = 0; i < this.surfaceHeight; i++)
                {
                    for (int j = 0; j < this.surfaceWidth; j++)
                    {
                        data[i][4 * j + 3] = (byte)((255 + (data[i][4*j + 3]*alpha)) >> 8);
                    }
                }
            }
            else
            {
                var data = this.bitmap as int[][];
                byte a;

                for (int i = 0; i < this.surfaceHeight; i++)
                {
                    for (int j = 0; j < this.surfaceWidth; j++)
                    {
                        // Int pixels keep alpha in the top byte, and only that byte changes.
                        a = (byte) (data[i][j] >> 24);
                        a = (byte) ((255 + (a*alpha)) >> 8);

                        data[i][j] = a << 24 | (data[i][j] & 0xFFFFFF);
                    }
                }
            }
        }

        internal override IMaskRenderingSurface CreateMaskSurface(int x, int y, int width, int height)
        {
            return new PdfGray8StripRenderingSurface(x, y, width, height);
        }

        internal override PdfRenderingSurface CreateArgbSurface(int x, int y, int width, int height)
        {
            return new PdfArgbStripRenderingSurface<int>(x, y, width, height);
        }

        internal override int GetRowsPerStrip()
        {
            // One row per TIFF strip, matching the writers, which record one offset and one length
            // per row.
            return 1;
        }

        internal override void WriteRawData(Stream stream)
        {
            if (typeof (T) == typeof (byte))
            {
                var line = this.bitmap as byte[][];

                for (int i = 0; i < this.surfaceHeight; i++)
                {
                    stream.Write(line[i], 0, line[i].Length);
                }
            }
            else
            {
                // Int rows are written in their in-memory byte order, 4 bytes per pixel, with no
                // channel reordering.
                var line = this.bitmap as int[][];
                var buffer = new byte[this.surfaceWidth*4];

                for (int i = 0; i < this.surfaceHeight; i++)
                {
                    Buffer.BlockCopy(line[i], 0, buffer, 0, buffer.Length);
                    stream.Write(buffer, 0, buffer.Length);
                }
            }
        }
    }
}
