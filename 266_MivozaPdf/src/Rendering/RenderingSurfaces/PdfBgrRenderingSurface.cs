/*
 * Keeps a 24-bit image with three bytes per pixel stored in blue, green, red order, which is how
 * Clear and SetPixel write it. Pixel and span accessors exchange four-byte red, green, blue, alpha
 * data with callers: they reverse the colour order, supply 255 for alpha on reads and drop alpha
 * on writes. Allocate sets the size, the buffer, the bounds and a PluginCollection tied to the
 * surface. Everything else indexes the buffer as (y * surfaceWidth + x) * 3. Export paths swap the
 * first and third byte of each pixel, either in a row copy or across the whole buffer and back, so
 * the output is red first.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Render.NETStandard;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	public partial class PdfBgrRenderingSurface : PdfByteRenderingSurface
	{
		/// <summary>
		/// Chains to the internal constructor, which allocates first; hasAlphaChannel is set
		/// afterwards.
		/// </summary>
		public PdfBgrRenderingSurface(int width, int height) : this(0, 0, width, height)
		 => hasAlphaChannel = false;

		public PdfBgrRenderingSurface() => Allocate(0, 0, 0, 0);

		internal PdfBgrRenderingSurface(int x, int y, int width, int height) =>
			Allocate(x, y, width, height);

		internal override void Allocate(int x, int y, int width, int height)
		{
			surfaceWidth = width;
			surfaceHeight = height;
			bitmap = new byte[width * height * 3];
			channelCount = 3;
			colorSpace = new PdfRgbColorSpace();
			type = PdfRenderingSurfaceType.BgrByte;
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
			// scanlineRenderer is rebuilt on every reallocation so that it refers to the current state
			// of this surface.
			scanlineRenderer = new PluginCollection(this);
		}

		/// <summary>
		/// The clone is a zero-sized surface that shares this bitmap array rather than copying it,
		/// so writes through either surface show up in the other.
		/// </summary>
		internal override PdfRenderingSurface ShallowCloneCore()
		{
			return new PdfBgrRenderingSurface(0, 0) { bitmap = bitmap };
		}

		/// <summary>
		/// Swaps the first and third byte of every three-byte pixel across the whole array; running
		/// it twice restores the original order.
		/// </summary>
		internal override void PostRenderBitmap()
		{
			byte temp;
			for (int index = 0; index < bitmap.Length; index += 3)
			{
				temp = bitmap[index];
				bitmap[index] = bitmap[index + 2];
				bitmap[index + 2] = temp;
			}
		}

		/// <summary>
		/// Returns a four-byte-per-pixel PdfBgraByteRenderingSurface with alpha 255, copying the
		/// three colour bytes unchanged. x and y index this array directly: for x=2, y=1 and
		/// surfaceWidth=10, the first pixel is read from 3 * (1 * 10 + 2) = 36 and lands at 0.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			PdfBgraByteRenderingSurface destSurface = new PdfBgraByteRenderingSurface(x, y, width, height);
			if (copyData)
			{
				int intPixel = 0;
				int bytePixel = 0;
				for (int yIndex = 0; yIndex < height; ++yIndex)
				{
					for (int xIndex = 0; xIndex < width; ++xIndex)
					{
						bytePixel = 3 * ((yIndex + y) * surfaceWidth + (xIndex + x));
						intPixel = 4 * ((yIndex * width) + xIndex);
						destSurface.Bitmap[intPixel] = bitmap[bytePixel];
						destSurface.Bitmap[intPixel + 1] = bitmap[bytePixel + 1];
						destSurface.Bitmap[intPixel + 2] = bitmap[bytePixel + 2];
						destSurface.Bitmap[intPixel + 3] = 255;
					}
				}
			}
			return destSurface;
		}

		/// <summary>
		/// Alpha is ignored because the surface stores no alpha byte.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			for (int index = 0; index < bitmap.Length; index += 3)
			{
				bitmap[index] = b;
				bitmap[index + 1] = g;
				bitmap[index + 2] = r;
			}
		}

		/// <summary>
		/// Writes four bytes but returns channelCount, which Allocate sets to 3.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int pixelOffset = 3 * (y * surfaceWidth + x);
			color[colorOffset] = bitmap[pixelOffset + 2];
			color[colorOffset + 1] = bitmap[pixelOffset + 1];
			color[colorOffset + 2] = bitmap[pixelOffset];
			color[colorOffset + 3] = 255;
			return channelCount;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int pixelOffset = 3 * (y * surfaceWidth + x);
			bitmap[pixelOffset] = color[colorOffset + 2];
			bitmap[pixelOffset + 1] = color[colorOffset + 1];
			bitmap[pixelOffset + 2] = color[colorOffset];
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int offset = 3 * (y * surfaceWidth + x);
			for (int index = 0; index < width; ++index)
			{
				span[spanOffset] = bitmap[offset + 2];
				span[spanOffset + 1] = bitmap[offset + 1];
				span[spanOffset + 2] = bitmap[offset];
				span[spanOffset + 3] = 255;
				spanOffset += 4;
				offset += 3;
			}
		}

		/// <summary>
		/// span advances four bytes per pixel and the bitmap three, so width 2 reads eight span
		/// bytes and writes six bitmap bytes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int offset = 3 * (y * surfaceWidth + x);
			while (width-- > 0)
			{
				bitmap[offset] = span[spanOffset + 2];
				bitmap[offset + 1] = span[spanOffset + 1];
				bitmap[offset + 2] = span[spanOffset];
				spanOffset += 4;
				offset += 3;
			}
		}

		internal override void WriteRawData(Stream output)
		{
			// Writes only the image size, not the whole array, which can be larger after
			// SetBitmap supplies a different buffer.
			output.Write(bitmap, 0, surfaceWidth * surfaceHeight * 3);
		}

		/// <summary>
		/// Any size up to the current buffer length fits without reallocating; a 4 x 5 image needs
		/// 60 bytes.
		/// </summary>
		internal override bool CanHold(int width, int height)
		{
			return (width * height * 3) <= bitmap.Length;
		}

		/// <summary>
		/// Replaces only the array; dimensions and bounds stay as they were, and anything other
		/// than a byte[] throws InvalidCastException.
		/// </summary>
		internal override void SetBitmap(object data)
		{
			bitmap = (byte[])data;
		}

		/// <summary>
		/// Three bytes per pixel with no row padding, so 10 x 4 gives 120.
		/// </summary>
		internal override int GetStripByteCounts()
		{
			return Bounds.Height * Bounds.Width * 3;
		}

		/// <summary>
		/// Each row is copied to a scratch buffer and swapped there, so the stored array keeps
		/// blue-first order while the output gets red first.
		/// </summary>
		internal override void WriteUncompressedStrips(Stream output, int[] stripOffsets, int[] stripByteCounts)
		{
			int height = Bounds.Height;
			int count = Bounds.Width * 3;
			byte temp;
			var buffer = new byte[count];
			var bitmap = Bitmap;
			for (int index = 0; index < height; ++index)
			{
				Buffer.BlockCopy(bitmap, index * count, buffer, 0, count);

				for (int bufferIndex = 0; bufferIndex < buffer.Length; bufferIndex += 3)
				{
					temp = buffer[bufferIndex + 2];
					buffer[bufferIndex + 2] = buffer[bufferIndex];
					buffer[bufferIndex] = temp;
				}

				output.Write(buffer, 0, count);
			}
		}

		/// <summary>
		/// The whole array is swapped to red-first order in place, encoded, then swapped back. An
		/// exception from the encoder skips the second swap and leaves the array in red-first
		/// order.
		/// </summary>
		internal override void WriteCompressedStrips(Stream output, TiffCompression compression, int[] stripOffsets, int[] stripByteCounts)
		{
			var bitmap = Bitmap;
			byte temp;
			for (int index = 0; index < bitmap.Length; index += 3)
			{
				temp = bitmap[index];
				bitmap[index] = bitmap[index + 2];
				bitmap[index + 2] = temp;
			}

			if (compression == TiffCompression.Deflate)
			{
				// The stream position is set explicitly to just past the encoded data, using the
				// byte count that FlateEncode returns.
				var position = output.Position;
				long bytesWritten = Filter.FlateEncode(new MemoryStream(bitmap), output);
				output.Position = position + bytesWritten;
			}
			else
			{
				MemoryStream stream = new MemoryStream(bitmap);
				new LzwFilter(new PdfCosDictionary()).Encode(stream, output);
			}

			for (int index = 0; index < bitmap.Length; index += 3)
			{
				temp = bitmap[index];
				bitmap[index] = bitmap[index + 2];
				bitmap[index + 2] = temp;
			}
		}

		/// <summary>
		/// Copies row y of Bounds.Width * 3 bytes into buffer at offset and swaps it to red-first
		/// order there, matching WriteUncompressedStrips.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			int total = Bounds.Width * 3;
			Buffer.BlockCopy(Bitmap, y * total, buffer, offset, total);
			byte temp;
			for (int index = offset; index < total + offset; index += 3)
			{
				temp = buffer[index + 2];
				buffer[index + 2] = buffer[index];
				buffer[index] = temp;
			}
		}
	}
}
