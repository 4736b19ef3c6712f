/*
 * Holds an image as one int per pixel, packed with blue in the top byte, then green, red, and
 * alpha in the low byte. Its pixel, span and export methods take and return R,G,B,A bytes.
 * SetArgbIntBounds is the one place that sets size, format fields and storage, either adopting a
 * given array or allocating a zeroed one. Stream reads go through ControlTable, which unpacks the
 * same layout, and CloneDevice reverses the byte order of every int in place.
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
	internal partial class ViewDictionary : PdfIntRenderingSurface
	{
		#region Constructors

		internal ViewDictionary(int width, int height)
			: this(0, 0, width, height)
		{
		}

		internal ViewDictionary()
		{
			SetBounds(0, 0, 0, 0);
		}

		internal ViewDictionary(int x, int y, int width, int height)
		{
			SetBounds(x, y, width, height);
		}

		internal ViewDictionary(Int32[] imageData, int x, int y, int width, int height)
		{
			SetArgbIntBounds(imageData, x, y, width, height);
		}

		#endregion

		#region .  Methods  .

		internal override void SetBounds(int x, int y, int width, int height)
		{
			SetArgbIntBounds(null, x, y, width, height);
		}

		internal void SetArgbIntBounds(Int32[] fixdataarray, int x, int y, int width, int height)
		{
			hasAlphaChannel = true;
			w = width;
			h = height;
			// A supplied array is taken as is and not checked against width*height.
			bitmap = fixdataarray;
			if (fixdataarray == null)
			{
				bitmap = new Int32[width*height];
			}
			channelCount = 4;
			colorSpace = new PdfRgbColorSpace();
			type = PdfRenderingSurfaceType.BgraInt;
			Bounds = new BoundingBox(x, y, x + w, y + h);
		}

		internal override PdfRenderingSurface DisableEmulator()
		{
			// The new object starts at 0×0 and shares this int array.
			return new ViewDictionary {bitmap = bitmap};
		}

		internal override void CloneDevice()
		{
			unsafe
			{
				Byte a, r, g, b;
				// Full byte reversal of each int: 0x11223344 becomes 0x44332211.
				for (var c = 0; c < bitmap.Length; c++)
				{
					b = (Byte) ((bitmap[c] >> 24) & 0xff);
					r = (Byte) ((bitmap[c] >> 16) & 0xff);
					g = (Byte) ((bitmap[c] >> 8) & 0xff);
					a = (Byte) ((bitmap[c] & 0xff));

					bitmap[c] = (a << 24) + (g << 16) + (r << 8) + (b);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(Int32 x, Int32 y, Int32 width, Int32 height,
			Boolean copyData)
		{
			var surface = new ViewDictionary(x, y, width, height);
			if (copyData)
			{
				for (var i = 0; i < height; i++)
				{
					// Source index is origin-relative in pixels; with Bounds at (0, 0) and w =
					// 100, row i copied from (10, 5) starts at (5+i)*100+10.
					Array.Copy(bitmap, ((y - Bounds.Y1) + i)*w + x - Bounds.X1, surface.bitmap, i*width, width);
				}
			}
			return surface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(Byte r, Byte g, Byte b, Byte a)
		{
			// e.g. r = 1, g = 2, b = 3, a = 4 packs to 0x03020104.
			var data = (b << 24) + (g << 16) + (r << 8) + a;
			for (var i = 0; i < bitmap.Length; i++)
			{
				bitmap[i] = data;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Int32 GetPixel(Int32 x, Int32 y, Byte[] color, Int32 colorOffset)
		{
			var pixel = bitmap[y*w + x];
			// Unpacks in R,G,B,A order, so 0x03020104 gives 1, 2, 3, 4.
			color[colorOffset + 0] = (Byte) ((pixel >> 8) & 0xff);
			color[colorOffset + 1] = (Byte) ((pixel >> 16) & 0xff);
			color[colorOffset + 2] = (Byte) ((pixel >> 24) & 0xff);
			color[colorOffset + 3] = (Byte) (pixel & 0xff);
			return channelCount;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(Int32 x, Int32 y, Byte[] color, Int32 colorOffset)
		{
			// Inverse of GetPixel; color is R,G,B,A.
			var pixel = (color[colorOffset + 2] << 24) + (color[colorOffset + 1] << 16) + (color[colorOffset + 0] << 8) +
			            (color[colorOffset + 3]);
			bitmap[y*w + x] = pixel;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(Int32 x, Int32 y, Int32 width, Byte[] span, Int32 spanOffset)
		{
			for (var c = 0; c < width; c++)
			{
				// Each pixel fills the next four bytes of span.
				var color = GetPixel(x + c, y, span, spanOffset);
				spanOffset += 4;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(Int32 x, Int32 y, Int32 width, Byte[] span, Int32 spanOffset)
		{
			var xOffset = 0;
			while (width-- > 0)
			{
				SetPixel(x + xOffset, y, span, spanOffset + xOffset*4);
				xOffset++;
			}
		}

		internal override void AttachContext(Stream destination)
		{
			// Converts at most 8192 pixels per pass, which at four bytes each fills the 32768-byte
			// buffer; e.g. 10000 pixels go out as 8192 then 1808, and an empty bitmap writes
			// nothing.
			var blockSize = Math.Min(8192,
				bitmap.Length);
			var remainePixels = bitmap.Length;

			var srcOffset = 0;
			var i = 0;
			var buffer = new Byte[32768];
			while (remainePixels > 0)
			{
				i = 0;
				for (var bp = 0; bp < blockSize; bp++)
				{
					buffer[4*i + 0] = (Byte) ((bitmap[srcOffset] >> 8) & 0xff);
					buffer[4*i + 1] = (Byte) ((bitmap[srcOffset] >> 16) & 0xff);
					buffer[4*i + 2] = (Byte) ((bitmap[srcOffset] >> 24) & 0xff);
					buffer[4*i + 3] = (Byte) (bitmap[srcOffset] & 0xff);
					srcOffset++;
					i++;
				}

				destination.Write(buffer, 0, i*4);
				remainePixels -= blockSize;
				blockSize = Math.Min(8192,
					remainePixels);
			}
		}

		internal override DockingPaneInvoker TestContext()
		{
			return new ControlTable(this);
		}

		internal override StoreTree ChangeBookmark()
		{
			return new ControlTable(this);
		}

		internal override Boolean ReduceEmulator(int width, int height)
		{
			// Capacity check in pixels, at one int each.
			return (width*height <= bitmap.Length);
		}

		internal override void ConnectConfig(object image)
		{
			// Replaces only the array; w, h and Bounds keep their values.
			bitmap = (Int32[]) image;
		}

		#endregion
	}
}
