/*
 * Feeds a surface into a TIFF encoder by passing the rows-per-strip and byte-count queries, and
 * the writing of strip data, to the surface. After the data is written, the method patches the
 * strip offset and byte-count tables, or the single byte-count entry. It then leaves the stream at
 * the end of the image data.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal class StubAttribute : TiffEncoder
	{
		private PdfRenderingSurface surface;

		internal StubAttribute(PdfRenderingSurface surface)
			: base(surface.w, surface.h, (PdfStream) null)
		{
			this.surface = surface;
		}

		protected override int GetRowsPerStrip()
		{
			return surface.UncheckStore();
		}

		protected override int GetStripByteCounts()
		{
			return surface.SearchControl();
		}

		protected void WriteUncompressedStrips(System.IO.Stream stream, int[] stripOffsets, int[] stripByteCounts)
		{
			surface.InsertDevice(stream, stripOffsets, stripByteCounts);
		}

		protected void WriteCompressedStrips(System.IO.Stream stream, TiffCompression tiffCompression, int[] stripOffsets,
			int[] stripByteCounts)
		{
			surface.OpenRegistry(stream, tiffCompression, stripOffsets, stripByteCounts);
		}

		protected override void WriteImageDataAndOffsets(BinaryWriter tw, TiffCompression tiffCompression,
			int stripOffsets, int offsetToStripByteCount, int offsetToNextIFD, int stripCount)
		{
			// Offsets and byte counts are written as raw ints, back to back: with 3 strips that is
			// 24 bytes, offsets first and counts from byte 12.
			var tableDiagram = new byte[stripCount*4*2];
			var tableAttributes = new int[stripCount];
			var bitData = new int[stripCount];
			var pos = tw.BaseStream.Position;
			if (tiffCompression != TiffCompression.NoCompression)
			{
				WriteCompressedStrips(tw.BaseStream, tiffCompression, tableAttributes, bitData);
			}
			else
			{
				WriteUncompressedStrips(tw.BaseStream, tableAttributes, bitData);
			}
			// nByte is the total size of the strip data just written.
			var nByte = tw.BaseStream.Position - pos;
			pos = tw.BaseStream.Position;
			if (stripCount > 1)
			{
				var curpos2 = tw.Seek(stripOffsets, SeekOrigin.Begin);
				// BlockCopy moves the ints in their in-memory byte order.
				System.Buffer.BlockCopy(tableAttributes, 0, tableDiagram, 0, stripCount*4);
				System.Buffer.BlockCopy(bitData, 0, tableDiagram, stripCount*4, stripCount*4);
				tw.Write(tableDiagram);
			}
			else if ((surface is PdfBlackWhiteRenderingSurface) || (tiffCompression != TiffCompression.NoCompression))
			{
				var curpos2 = tw.Seek(offsetToStripByteCount, SeekOrigin.Begin);
				// Tag 279 is the TIFF StripByteCounts entry; the single strip's size is known only
				// after writing.
				WriteIFDEntry(tw, 279, 4, (int) nByte);
			}
			if (offsetToNextIFD > 0)
			{
				tw.Seek(offsetToNextIFD, SeekOrigin.Begin);
				// Points the next-IFD link at the byte just after the image data.
				tw.Write((int) pos);
			}
			tw.BaseStream.Seek((int) pos, SeekOrigin.Begin);
		}
	}
}
