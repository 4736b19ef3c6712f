/*
 * Holds an image as a byte array of four bytes per pixel stored in A,R,G,B order, while its pixel,
 * span and export methods take and return R,G,B,A. Every constructor reaches SetBounds, which
 * sizes the buffer and fixes the format fields. Stream reads go through BitmapProvider, which does
 * the same reorder one byte at a time. IncreaseControl rotates each pixel's bytes one place to the
 * right, and ConnectConfig swaps in a caller's array without changing w or h.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class ContextTable : PdfByteRenderingSurface
	{
		#region Constructors

		internal ContextTable(int width, int height)
			: this(0, 0, width, height)
		{
		}

		internal ContextTable()
		{
			SetBounds(0, 0, 0, 0);
		}

		internal ContextTable(int x, int y, int width, int height)
		{
			SetBounds(x, y, width, height);
		}

		#endregion

		#region .  Methods  .

		/// <summary>
		/// Replaces the buffer with a zeroed one of width*height*4 bytes, so earlier pixels are
		/// lost; Bounds runs from (x, y) to (x+w, y+h).
		/// </summary>
		internal override void SetBounds(int x, int y, int width, int height)
		{
			hasAlphaChannel = true;
			w = width;
			h = height;
			bitmap = new Byte[width*height*4];
			channelCount = 4;
			colorSpace = new PdfRgbColorSpace();
			type = PdfRenderingSurfaceType.ArgbByte;
			Bounds = new BoundingBox(x, y, x + w, y + h);
		}

		internal override PdfRenderingSurface DisableEmulator()
		{
			// The copy is built at 0×0 bounds and then given this same array, so both objects
			// share pixel storage.
			return new ContextTable {bitmap = bitmap};
		}

		internal override void IncreaseControl()
		{
			unsafe
			{
				Byte temp;
				// Rotates each 4-byte group right by one place, so [R,G,B,A] becomes [A,R,G,B].
				for (var c = 0; c < bitmap.Length; c += 4)
				{
					temp = bitmap[c + 3];
					bitmap[c + 3] = bitmap[c + 2];
					bitmap[c + 2] = bitmap[c + 1];
					bitmap[c + 1] = bitmap[c + 0];
					bitmap[c + 0] = temp;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(Int32 x, Int32 y, Int32 width, Int32 height,
			Boolean copyData)
		{
			var surface = new ContextTable(x, y, width, height);
			if (copyData)
			{
				for (var i = 0; i < height; i++)
				{
					// Source rows are addressed relative to this surface's origin: with Bounds.X1
					// = 0, Bounds.Y1 = 0 and w = 100, copying from (10, 5) starts row i at byte
					// ((5+i)*100+10)*4.
					Array.Copy(bitmap, (((y - Bounds.Y1) + i)*w + x - Bounds.X1)*4, surface.bitmap, i*width*4, width*4);
				}
			}
			return surface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(Byte r, Byte g, Byte b, Byte a)
		{
			// Alpha goes first to match the stored A,R,G,B layout.
			for (var i = 0; i < bitmap.Length; i += 4)
			{
				bitmap[i + 0] = a;
				bitmap[i + 1] = r;
				bitmap[i + 2] = g;
				bitmap[i + 3] = b;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Int32 GetPixel(Int32 x, Int32 y, Byte[] color, Int32 colorOffset)
		{
			// Stored byte 0 is alpha, so it goes out last; the caller's color is R,G,B,A.
			var i = 4*(y*w + x);
			color[colorOffset + 0] = bitmap[i + 1];
			color[colorOffset + 1] = bitmap[i + 2];
			color[colorOffset + 2] = bitmap[i + 3];
			color[colorOffset + 3] = bitmap[i + 0];
			return channelCount;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(Int32 x, Int32 y, Byte[] color, Int32 colorOffset)
		{
			// Inverse of GetPixel: the caller's fourth byte, alpha, lands in stored byte 0.
			var i = 4*(y*w + x);
			bitmap[i + 0] = color[colorOffset + 3];
			bitmap[i + 1] = color[colorOffset + 0];
			bitmap[i + 2] = color[colorOffset + 1];
			bitmap[i + 3] = color[colorOffset + 2];
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(Int32 x, Int32 y, Int32 width, Byte[] span, Int32 spanOffset)
		{
			var i = 4*(y*w + x);
			for (var co = 0; co < width; co++)
			{
				span[spanOffset + 0] = bitmap[i + 1];
				span[spanOffset + 1] = bitmap[i + 2];
				span[spanOffset + 2] = bitmap[i + 3];
				span[spanOffset + 3] = bitmap[i + 0];
				spanOffset += 4;
				i += 4;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(Int32 x, Int32 y, Int32 width, Byte[] span, Int32 spanOffset)
		{
			var i = 4*(y*w + x);
			while (width-- > 0)
			{
				bitmap[i + 0] = span[spanOffset + 3];
				bitmap[i + 1] = span[spanOffset + 0];
				bitmap[i + 2] = span[spanOffset + 1];
				bitmap[i + 3] = span[spanOffset + 2];
				spanOffset += 4;
				i += 4;
			}
		}

		internal override void AttachContext(Stream destination)
		{
			var srcOffset = 0;
			var buffer = new Byte[4*w];
			int i;
			for (var row = 0; row < h; row++)
			{
				srcOffset = 4*row*w;
				for (i = 0; i < w; i++)
				{
					// Each row is reordered to R,G,B,A in a one-row buffer and written as soon as
					// it is done, so extra memory stays at one row.
					buffer[4*i + 0] = bitmap[srcOffset + 1];
					buffer[4*i + 1] = bitmap[srcOffset + 2];
					buffer[4*i + 2] = bitmap[srcOffset + 3];
					buffer[4*i + 3] = bitmap[srcOffset + 0];
					srcOffset += 4;
				}

				destination.Write(buffer, 0, buffer.Length);
			}
		}

		internal override DockingPaneInvoker TestContext()
		{
			return new BitmapProvider(this);
		}

		internal override StoreTree ChangeBookmark()
		{
			return new BitmapProvider(this);
		}

		internal override Boolean ReduceEmulator(int width, int height)
		{
			// True when the current buffer already holds width×height pixels at four bytes each;
			// e.g. 4000 bytes fits 30×30 (3600) but not 40×40 (6400).
			return (width*height*4 <= bitmap.Length);
		}

		internal override void ConnectConfig(object image)
		{
			// Only the array is replaced; w, h and Bounds keep their values.
			bitmap = (byte[]) image;
		}

		#endregion
	}
}
