/*
 * Keeps a gray surface with two bytes per pixel, a gray value at each even offset and an alpha at
 * the odd offset after it, while reporting the Gray8 type. Every constructor runs Allocate, which
 * sets the buffer, sizes, colour space and scanline renderer together. Clear,
 * SetColorForOpaquePixels and AdjustAlpha then walk the pixel pairs in place.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
	using System;
	using System.ComponentModel;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Rendering.RenderingSurfaces;

	internal class ProcessLayout : PdfByteRenderingSurface
	{
		internal ProcessLayout(int width, int height)
			: this(0, 0, width, height)
		{
			hasAlphaChannel = true;
		}
		internal ProcessLayout()
		{
			Allocate(0, 0, 0, 0);
		}
		internal ProcessLayout(int x, int y, int width, int height)
		{
			Allocate(x, y, width, height);
		}

		internal override void Allocate(int x, int y, int width, int height)
		{
			surfaceWidth = width;
			surfaceHeight = height;
			// Two bytes per pixel, so a 10 by 4 surface gets an 80-byte array.
			bitmap = new byte[width * height * 2];
			channelCount = 2;
			colorSpace = new PdfGrayColorSpace();
			type = PdfRenderingSurfaceType.Gray8;
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
			scanlineRenderer = new StubStack(this);
		}

		public override void SetColorForOpaquePixels(int argb)
		{
			byte r = (byte)((argb >> 16) & 0xFF);
			byte g = (byte)((argb >> 8) & 0xFF);
			byte b = (byte)(argb & 0xFF);
			// Colour is reduced to the plain mean of the three channels, so 0xFF0000 gives 255 / 3
			// = 85.
			byte gray = (byte)((r + g + b) / 3);

			for (int i = 0; i < surfaceWidth * surfaceHeight * 2; i += 2)
			{
				// Only pixels whose alpha is nonzero are recoloured, and their alpha stays as it
				// was.
				if (bitmap[i + 1] != 0)
				{
					bitmap[i] = gray;
				}
			}
		}

		internal override void PostRender()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			ProcessLayout renderingSurface = new ProcessLayout(x, y, width, height);

			if (copyData == true)
			{
				for (int i = 0; i < height; i++)
				{
					// The source offset counts pixels from this surface's origin and doubles them
					// for the two channels. With Bounds at (10,20), surfaceWidth 100, x 15 and y
					// 25, row 0 starts at ((25 - 20) * 100 + 5) * 2 = 1010.
					Array.Copy(bitmap, ((y - Bounds.Y1 + i) * surfaceWidth + (x - Bounds.X1)) * 2, renderingSurface.bitmap, i * width * 2, width * 2);
				}
			}

			return renderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			byte gray = (byte)((r + g + b) / 3);

			for (int i = 0; i < bitmap.Length; i += 2)
			{
				bitmap[i] = gray;
				bitmap[i + 1] = a;
			}
		}

		internal override PdfRenderingSurface ShallowCloneCore()
		{
			return new ProcessLayout(0, 0) { bitmap = this.bitmap };
		}

		internal override void WriteRawData(System.IO.Stream stream)
		{
			stream.Write(bitmap, 0, (surfaceWidth * surfaceHeight));
		}

		internal override bool CanHold(int width, int height)
		{
			return width * height * 2 <= bitmap.Length;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AdjustAlpha(byte alpha)
		{
			for (int i = 0; i < bitmap.Length; i += 2)
			{
				// (255 + a * alpha) >> 8 approximates a * alpha / 255 without a division. An alpha
				// byte of 255 with alpha 128 gives 32895 >> 8 = 128.
				bitmap[i + 1] = (byte)((255 + bitmap[i + 1] * alpha) >> 8);
			}
		}
	}
}
