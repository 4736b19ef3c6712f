/*
 * Stores a 24-bit page image as one packed byte array, with three bytes per pixel, no alpha and no
 * row padding. Pixel and span accessors exchange four-byte values with callers, adding alpha 255
 * on reads and dropping the fourth byte on writes. The same array is written out as raw bytes, as
 * a single uncompressed strip, or through Deflate or LZW compression.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Render.NETStandard;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	/// <summary>
	/// Represents 24 bpp rendering surface
	/// </summary>
	public partial class PdfRgbRenderingSurface : PdfByteRenderingSurface
	{
		/// <summary>
		/// Initializes new instance of PdfRgbRenderingSurface class with specified size.
		/// </summary>
		/// <param name="width">Page width</param>
		/// <param name="height">Page height</param>
		public PdfRgbRenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
			// Runs after the chained constructor has allocated, and marks the surface as having no
			// alpha channel.
			m_hasAlphaChannel = false;
		}

		/// <summary>
		/// Initializes new instance of PdfRgbRenderingSurface class. Surface width and height are 0.
		/// </summary>
		public PdfRgbRenderingSurface()
		{
			Allocate(0, 0, 0, 0);
		}

		internal PdfRgbRenderingSurface(int x, int y, int width, int height)
		{
			Allocate(x, y, width, height);
		}

		internal override void Allocate(int x, int y, int width, int height)
		{
			m_width = width;
			m_height = height;
			// The array holds exactly width * height * 3 bytes, so a 100 x 50 surface takes 15000.
			// Bounds places the image at (x, y), and every allocation creates a new plugin
			// collection.
			m_bitmap = new byte[width * height * 3];
			m_pixelSize = 3;
			m_colorSpace = new PdfRgbColorSpace();
			m_type = PdfRenderingSurfaceType.RgbByte;

			Bounds = new BoundingBox(x, y, x + m_width, y + m_height);
			m_plugins = new PluginCollection(this);
		}

		internal override PdfRenderingSurface ShallowCloneCore()
		{
			// The clone shares this pixel array, so writes through either surface show in both.
			return new PdfRgbRenderingSurface(0, 0) { m_bitmap = m_bitmap, m_width = m_width, m_height = m_height };
		}

		internal override int GetStripByteCounts()
		{
			// The whole image forms a single strip.
			return Bounds.Height * Bounds.Width * 3;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			// Returns an RGBA byte surface, so each copied pixel gains alpha 255.
			PdfRgbaByteRenderingSurface compatibleSurface = new PdfRgbaByteRenderingSurface(x, y, width, height);

			if (copyData)
			{
				int p = 0;
				int sp = 0;
				for (int row = 0; row < height; row++)
				{
					for (int col = 0; col < width; col++)
					{
						// Uses x and y directly with this buffer's width as stride. With m_width =
						// 200, x = 10 and y = 5, the first pixel is read from 3 * (5 * 200 + 10) =
						// 3030.
						sp = 3 * ((row + y) * m_width + col + x);
						p = (4 * (row * width + col));

						compatibleSurface.Bitmap[p] = m_bitmap[sp];
						compatibleSurface.Bitmap[p + 1] = m_bitmap[sp + 1];
						compatibleSurface.Bitmap[p + 2] = m_bitmap[sp + 2];
						compatibleSurface.Bitmap[p + 3] = 255;
					}
				}
			}

			return compatibleSurface;
		}

		#region Drawing operations
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			// Ignores alpha and sets only the three color bytes of each pixel.
			int bitmapLength = m_bitmap.Length;
			for (int offset = 0; offset < bitmapLength; offset += 3)
			{
				m_bitmap[offset] = r;
				m_bitmap[offset + 1] = g;
				m_bitmap[offset + 2] = b;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			// color needs four bytes from colorOffset: three are copied and the fourth is set to
			// 255, while the method returns m_pixelSize, which is 3.
			int offset = 3 * (y * m_width + x);
			Array.Copy(m_bitmap, offset, color, colorOffset, 3);
			color[colorOffset + 3] = 255;
			return m_pixelSize;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int offset = 3 * (y * m_width + x);
			Array.Copy(color, colorOffset, m_bitmap, offset, 3);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			// Steps 3 bytes per pixel in the bitmap and 4 in span.
			int offset = 3 * (y * m_width + x);

			for (int i = 0; i < width; i++)
			{
				Array.Copy(m_bitmap, offset, span, spanOffset, 3);
				span[spanOffset + 3] = 255;
				offset += 3;
				spanOffset += 4;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			// Skips the fourth byte of each span pixel.
			int offset = 3 * (y * m_width + x);

			for (int i = 0; i < width; i++)
			{
				Array.Copy(span, spanOffset, m_bitmap, offset, 3);
				spanOffset += 4;
				offset += 3;
			}
		}
		#endregion

		internal override void WriteRawData(Stream stream)
		{
			//save bitmap
			stream.Write(m_bitmap, 0, m_width * m_height * 3);
		}

		internal override bool CanHold(int width, int height)
		{
			// Compares total bytes only, so any shape with an equal or smaller area fits, such as
			// 300 x 100 in a 100 x 300 buffer.
			return width * height * 3 <= m_bitmap.Length;
		}

		internal override void SetBitmap(object obj)
		{
			// Replaces the array but leaves width, height and Bounds unchanged; any object that is
			// not a byte[] throws InvalidCastException.
			m_bitmap = (byte[])obj;
		}

		internal override void WriteUncompressedStrips(Stream stream, int[] rowOffsets, int[] rowLengths)
		{
			int rowBytes = Bounds.Width * 3;
			int height = Bounds.Height;
			byte[] byteBitmap = this.Bitmap;
			// Writes the whole image in one call and leaves rowOffsets and rowLengths unchanged.
			stream.Write(byteBitmap, 0, rowBytes * height);
		}

		internal override void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] stripOffsets, int[] stripByteCounts)
		{
			int width = Bounds.Width;
			int height = Bounds.Height;
			byte[] byteBitmap = this.Bitmap;

			if (compression == TiffCompression.Deflate)
			{
				// After encoding, moves the stream to the start position plus the value
				// FlateEncode returns. Any compression other than Deflate goes through LZW.
				long beforePosition = stream.Position;
				long byteCount = Filter.FlateEncode(new MemoryStream(byteBitmap), stream);
				stream.Position = beforePosition + byteCount;
			}
			else
			{
				MemoryStream imageStream = new MemoryStream(byteBitmap);
				LzwFilter filter = new LzwFilter(new PdfCosDictionary());
				filter.Encode(imageStream, stream);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			byte[] bitmap = this.Bitmap;
			int rowBytes = Bounds.Width * 3;
			// Copies row y starting at y * Width * 3; count is not used.
			Buffer.BlockCopy(bitmap, y * rowBytes, buffer, offset, rowBytes);
		}
	}
}
