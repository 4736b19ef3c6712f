/*
 * Holds a one-byte-per-pixel gray image and copies bytes directly between the buffer and callers,
 * with no reordering or channel expansion. Cropped copies, shallow clones, accessors and raw
 * writes all treat the buffer as rows of surfaceWidth bytes.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SingleChannelRenderingSurface : PdfByteRenderingSurface
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SingleChannelRenderingSurface(int width, int height) : this(0, 0, width, height)
		{ }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public SingleChannelRenderingSurface(int x, int y, int width, int height)
		{
			// surfaceWidth holds the row stride in pixels and surfaceHeight the row count; every index
			// below is computed as y * surfaceWidth + x, with one byte per pixel.
			surfaceWidth = width;
			surfaceHeight = height;
			bitmap = new byte[width * height];
			channelCount = 1;
			colorSpace = new PdfGrayColorSpace();
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
		}

		/// <summary>
		/// The zero-sized clone shares this array instead of copying it.
		/// </summary>
		internal override PdfRenderingSurface ShallowCloneCore()
		{
			return new SingleChannelRenderingSurface(0, 0) { bitmap = bitmap };
		}

		/// <summary>
		/// x and y are in surface coordinates and are shifted by the bounds origin. With Bounds at
		/// (100, 50), surfaceWidth 20 and a crop at (105, 52), the first row is copied from offset
		/// 2 * 20 + 5 = 45 to offset 0.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			SingleChannelRenderingSurface result = new SingleChannelRenderingSurface(x, y, width, height);

			if (copyData)
			{
				for (int yIndex = 0; yIndex < height; ++yIndex)
				{
					Array.Copy(bitmap, (((y - Bounds.Y1) + yIndex) * surfaceWidth) + (x - Bounds.X1), result.bitmap, yIndex * width, width);
				}
			}
			return result;
		}

		/// <summary>
		/// The gray level is the truncated mean of r, g and b, summed as int so 765 cannot wrap:
		/// (255 + 0 + 0) / 3 = 85. Alpha is ignored.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			var color = (byte)(((int)r + g + b) / 3);
			for (int index = 0; index < bitmap.Length; ++index)
			{
				bitmap[index] = color;
			}
		}

		/// <summary>
		/// Writes one byte and returns channelCount, which the constructor sets to 1.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			color[colorOffset] = bitmap[(y * surfaceWidth) + x];
			return channelCount;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
			bitmap[(y * surfaceWidth) + x] = color[colorOffset];
		}

		/// <summary>
		/// Copies width bytes from row y starting at x; here x and y index the buffer directly,
		/// without the bounds shift that CreateCompatibleSurface applies.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			Array.Copy(bitmap, (y * surfaceWidth) + x, span, spanOffset, width);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			Array.Copy(span, spanOffset, bitmap, (y * surfaceWidth) + x, width);
		}

		internal override void WriteRawData(Stream output)
		{
			output.Write(bitmap, 0, bitmap.Length);
		}

		/// <summary>
		/// Any size whose pixel count fits in the current array passes; for example, 4 x 5 needs 20
		/// bytes.
		/// </summary>
		internal override bool CanHold(int width, int height)
		{
			return width * height <= bitmap.Length;
		}

		internal override void SetBitmap(object data)
		{
			bitmap = (byte[])data;
		}
	}
}
