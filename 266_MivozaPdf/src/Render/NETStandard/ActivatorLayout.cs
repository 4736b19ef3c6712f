/*
 * Plugs a rendering surface into the TIFF encoder: rows per strip and strip byte counts come from
 * the surface, and the surface writes its own strips. After the strip data is written, the method
 * seeks back to header positions to fill in strip offsets, byte counts and the next-directory
 * pointer. It then returns to the end of the strip data so later output follows it.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class ActivatorLayout : TiffEncoder
    {
        private PdfRenderingSurface surface;

        internal ActivatorLayout(PdfRenderingSurface surface) : base(surface.surfaceWidth, surface.surfaceHeight, null)
        {
            this.surface = surface;
        }

        protected override int GetRowsPerStrip()
        {
            return this.surface.GetRowsPerStrip();
        }

        protected override int GetStripByteCounts()
        {
            return this.surface.GetStripByteCounts();
        }

        protected void WriteUncompressedStrips(Stream stream, int[] offsets, int[] lengths)
        {
            this.surface.WriteUncompressedStrips(stream, offsets, lengths);
        }

        protected void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] offsets, int[] lengths)
        {
            this.surface.WriteCompressedStrips(stream, compression, offsets, lengths);
        }

        /// <summary>
        /// offsets and lengths get one entry per strip. The shown strip surfaces fill one entry per
        /// row, so stripCount must cover the surface height.
        /// </summary>
        protected override void WriteImageDataAndOffsets(BinaryWriter tw, TiffCompression tiffCompression, int stripOffsets, int offsetToStripByteCount, int offsetToNextIFD, int stripCount)
        {
            long currentOffset;
            
            var bitwiseSet = new byte[stripCount*4*2];
            var offsets = new int[stripCount];
            var lengths = new int[stripCount];

            currentOffset = tw.BaseStream.Position;

            //save strip data
            if (tiffCompression == TiffCompression.None)
            {
                this.WriteUncompressedStrips(tw.BaseStream, offsets, lengths);
            }
            else
            {
                this.WriteCompressedStrips(tw.BaseStream, tiffCompression, offsets, lengths);
            }

            // Total bytes of strip data just written; only the single-strip branch uses it, as
            // that strip's byte count.
            var calculateVariance = tw.BaseStream.Position - currentOffset;
            // Position right after the strip data, taken before any seek below; it becomes both
            // the next-directory offset and the final position.
            currentOffset = tw.BaseStream.Position;

            //save strip data pointers
            if (stripCount > 1)
            {
                tw.Seek(stripOffsets, SeekOrigin.Begin);

                // Copies the ints' in-memory bytes, so offsets fill the first stripCount*4 bytes
                // and lengths the next block; with 3 strips, 24 bytes are written from
                // stripOffsets on.
                Buffer.BlockCopy(offsets, 0, bitwiseSet, 0, (stripCount*4));
                Buffer.BlockCopy(lengths, 0, bitwiseSet, (stripCount*4), (stripCount*4));
                tw.Write(bitwiseSet);
            }
            else
            {
                // The byte-count entry is rewritten only for black-white surfaces or compressed
                // output.
                if ((this.surface is PdfBlackWhiteRenderingSurface) || tiffCompression != TiffCompression.None)
                {
                    tw.Seek(offsetToStripByteCount, SeekOrigin.Begin);
                    WriteIFDEntry(tw, (short)TiffIFD.StripByteCounts, (short)TiffType.Long, (int)calculateVariance);
                }
            }

            //write next offset
            if (offsetToNextIFD > 0)
            {
                tw.Seek(offsetToNextIFD, SeekOrigin.Begin);
                tw.Write((int)currentOffset);
            }

            tw.BaseStream.Seek((long)currentOffset, SeekOrigin.Begin);
        }
    }
}
