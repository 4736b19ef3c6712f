namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.Core;

	// Represents a N channel rendering surface.
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class NChannelRenderingSurface : PdfByteRenderingSurface
	{
		// Initializes a new instance of the NChannelRenderingSurface class.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public NChannelRenderingSurface(int width, int height, int channelCount) : this(0, 0, width, height, channelCount)
		{
		}
		// Initializes a new instance of the NChannelRenderingSurface class.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public NChannelRenderingSurface(int x, int y, int width, int height, int channelCount)
		{
			// set base class members
			surfaceWidth = width;
			surfaceHeight = height;
			// Pixels are channelCount bytes each, stored interleaved row by row.
			bitmap = new byte[width * height * channelCount];
			this.channelCount = channelCount;
			// Five channels are treated as CMYK plus one more and two as gray plus one more; other
			// counts leave colorSpace unset.
			if (channelCount == 5)
			{
				colorSpace = new PdfCmykColorSpace();
			}
			if (channelCount == 2)
			{
				colorSpace = new PdfGrayColorSpace();
			}
			Bounds = new BoundingBox(x, y, (x + surfaceWidth), (y + surfaceHeight));
		}


		// Creates a copy of the rendering surface.
		internal override PdfRenderingSurface ShallowCloneCore()
		{
			// The copy shares the same bitmap array with this surface.
			return new NChannelRenderingSurface(0, 0, 1) { bitmap = bitmap };
		}
		// Creates a compatible rendering surface.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			var compatibleSurface = new NChannelRenderingSurface(x, y, width, height, channelCount);
			if (copyData)
			{
				for (int i = 0; i < height; i++)
				{
					System.Array.Copy(bitmap, (((y - Bounds.Y1 + i) * surfaceWidth) + (x - Bounds.X1)) * channelCount, compatibleSurface.bitmap, i * width * channelCount, width * channelCount);
				}
			}
			return compatibleSurface;
		}
		// Clears the background with the specified color.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			// Every byte of every channel gets the average of r, g and b, so the alpha argument is
			// ignored; r 30, g 60, b 90 fills with 60.
			byte col = (byte)((r + g + b) / 3);
			for (int idx = 0; idx < bitmap.Length; idx++)
			{
				bitmap[idx] = col;
			}
		}
		// Gets the value of the pixel at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int offset = (y * surfaceWidth + x) * channelCount;
			// Copies exactly channelCount bytes, so the colour buffer must hold that many from
			// colorOffset.
			System.Array.Copy(bitmap, offset, color, colorOffset, channelCount);
			return channelCount;
		}
		// Sets the value of the pixel at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int offset = (y * surfaceWidth + x) * channelCount;
			System.Array.Copy(color, colorOffset, bitmap, offset, channelCount);
		}

		// Gets a span of the specified size starting at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int offset = (y * surfaceWidth + x) * channelCount;
			// A span is one contiguous block because channels are interleaved and rows have no
			// padding.
			System.Array.Copy(bitmap, offset, span, spanOffset, width * channelCount);
		}
		// Sets a span of the specified size starting at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int offset = (y * surfaceWidth + x) * channelCount;
			System.Array.Copy(span, spanOffset, bitmap, offset, width * channelCount);
		}
		// Writes the pixel data to the stream.
		internal override void WriteRawData(Stream stream)
		{
			// Writes the raw interleaved channels with no reordering.
			stream.Write(bitmap, 0, bitmap.Length);
		}
		// Checks whether the bitmap can hold a surface of the specified size.
		internal override bool CanHold(int width, int height)
		{
			// Compares the required byte count with the current array, which may be larger than
			// needed.
			return width * height * channelCount <= bitmap.Length;
		}
		internal override void SetBitmap(object data)
		{
			bitmap = (byte[])data;
		}
    }
}
