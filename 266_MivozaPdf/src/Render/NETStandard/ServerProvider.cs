/*
 * Holds a gray image with alpha as an array of byte rows, two bytes per pixel (gray, alpha), on
 * top of a strip surface. Clear and ClearQueue handle each row on its own. Region copies also go
 * row by row, with the x offset doubled for the pixel size.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class ServerProvider : PdfStripRenderingSurface<byte>
	{
		#region Constructors

		internal ServerProvider(int width, int height)
			: this(0, 0, width, height)
		{
		}

		internal ServerProvider()
			: this(0, 0, 0, 0)
		{
		}

		internal ServerProvider(int x, int y, int width, int height)
			: this(null, x, y, width, height)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal ServerProvider(byte[][] bitmap, int x, int y, int width, int height)
			: base(bitmap, x, y, width, height)
		{
			type = PdfRenderingSurfaceType.Gray8;
			pixelSize = 2;

			// SetBounds runs only when no row arrays are supplied; supplied rows are used as
			// given.
			if (bitmap == null)
			{
				SetBounds(x, y, width, height);
			}
			hasAlphaChannel = true;
			// channelCount is 1 although each pixel takes pixelSize = 2 bytes; the second byte is
			// alpha.
			channelCount = 1;
		}

		#endregion

		#region .  Methods  .

		internal override void SetBounds(int x, int y, int width, int height)
		{
			base.SetBounds(x, y, width, height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			var gray = (byte) ((r + g + b)/3);
			foreach (var bitmapSection in Bitmap)
			{
				// Steps by pixelSize, so each row must hold whole pixels; e.g. a 5-pixel row is 10
				// bytes.
				for (var i = 0; i < bitmapSection.Length; i += pixelSize)
				{
					bitmapSection[i + 0] = gray;
					bitmapSection[i + 1] = a;
				}
			}
		}

		internal override void ClearQueue(Int32 color)
		{
			var red = (Byte) ((color >> 16) & 0xff);
			var g = (Byte) ((color >> 8) & 0xff);
			var b = (Byte) ((color & 0xff));
			var gray = (Byte) ((red + g + b)/3);

			for (var c = 0; c < (w*h*2); c += 2)
			{
				foreach (var bitmapSection in Bitmap)
				{
					for (var i = 0; i < bitmapSection.Length; i += pixelSize)
					{
						// Only pixels with nonzero alpha get the gray, in every row.
						if (bitmapSection[i + 1] != 0)
						{
							bitmapSection[i + 0] = gray;
						}
					}
				}
			}
		}

		internal override void AttachXmlFile()
		{
		}

		internal override PaneSite RemoveFunction(byte[] bitmapData)
		{
			return new MemoryCollection(this, bitmapData);
		}

		internal override bool ReduceEmulator(int width, int height)
		{
			var bitmap = Bitmap;
			// Needs enough rows for height, and the first row must hold width pixels at pixelSize
			// bytes; other rows are not checked.
			return bitmap.Length >= height && !(bitmap[0].Length < width*pixelSize);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(Int32 x, Int32 y, Int32 width, Int32 height,
			Boolean copyData)
		{
			var surface = new ServerProvider(x, y, width, height);
			if (copyData)
			{
				var bitmap = Bitmap;
				var database = surface.Bitmap;
				for (var i = 0; i < height; i++)
				{
					// Row y - Bounds.Y1 + i of this surface supplies row i; e.g. x = 7 with
					// Bounds.X1 = 2 starts at byte 10.
					Array.Copy(bitmap[y - Bounds.Y1 + i], (x - Bounds.X1)*2, database[i], 0, width*2);
				}
			}

			return surface;
		}

		#endregion
	}
}
