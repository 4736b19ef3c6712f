namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.Core;

	// The rendering surface for 32-bit ARGB images with 8 bits per color component.
	public class PdfArgbIntRenderingSurface : PdfIntRenderingSurface
	{
		/// <summary>
		/// Creates a surface at origin (0, 0) with the given size.
		/// </summary>
		public PdfArgbIntRenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
		}
		// Initializes a new instance of the PdfArgbIntRenderingSurface class.
		public PdfArgbIntRenderingSurface()
		{
			Allocate(0, 0, 0, 0);
		}
		// Initializes a new instance of the PdfArgbIntRenderingSurface class.
		internal PdfArgbIntRenderingSurface(int x, int y, int width, int height)
		{
			Allocate(x, y, width, height);
		}
		// Initializes a new instance of the PdfArgbIntRenderingSurface class.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfArgbIntRenderingSurface(int[] bitmap, int x, int y, int width, int height)
		{
			InitializeSurface(bitmap, x, y, width, height);
		}
		// Initializes the surface members for the specified position and size.
		internal override void Allocate(int x, int y, int width, int height)
		{
			// One int per pixel, packed as alpha in the top byte followed by red, green and blue.
			InitializeSurface(new int[width * height], x, y, width, height);
		}
		// Initializes the surface members with the specified bitmap.
		internal void InitializeSurface(int[] pixels, int x, int y, int width, int height)
		{
			// set base class members
			hasAlphaChannel = true;
			surfaceWidth = width;
			surfaceHeight = height;
			bitmap = pixels;
			// A null array is replaced by a fresh one sized for the surface, so callers may pass
			// null to allocate.
			if (pixels == null)
			{
				bitmap = new int[width * height];
			}
			channelCount = 4;
			colorSpace = new PdfRgbColorSpace();
			type = PdfRenderingSurfaceType.ArgbInt;
			// set new members
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
		}

		// Creates a copy of the rendering surface.
		internal override PdfRenderingSurface ShallowCloneCore()
		{
			// The copy shares the same pixel array with this surface.
			return new PdfArgbIntRenderingSurface(0, 0) { bitmap = bitmap };
		}
		// Sets RGB color of the image for pixels with specified alhpa.
		// <param name="argb">Color in ARGB32 representation.</param>
		public override void SetColorForOpaquePixelsInNativeFormat(int argb)
		{
			for (int idx = 0; idx < (surfaceWidth * surfaceHeight); idx++)
			{
				// Only pixels with any alpha are recoloured; fully transparent pixels keep their
				// RGB bits.
				if ((bitmap[idx] & (0xff << 24)) != 0)
				{
					bitmap[idx] = (int)((bitmap[idx] & (0xff << 24)) + (argb & 0x00ffffff));
				}
			}
		}
		// Adjust the alpha by applying a specified alpha factor.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AdjustAlpha(byte alpha)
		{
			byte al = 0;
			for (int i = 0; i < bitmap.Length; i++)
			{
				al = (byte)(bitmap[i] >> 24);
				// Scales alpha by the factor using a shift by 8 instead of dividing by 255; with
				// alpha 255 and factor 255 the result is (255 + 65025) >> 8 = 254.
				al = (byte)((0xff + (al * alpha)) >> 8);
				bitmap[i] = (al << 24) + (bitmap[i] & 0x00ffffff);
			}
		}
		// Preprocess image after decoding from bgra format.
		public override void ConvertFromBgra()
		{
			PostRenderBitmap();
		}
		// Post-render task.
		internal override void PostRenderBitmap()
		{
			if (BlendOntoWhite)
			{
				byte cg, cr, cb, alpha;
				int alp;

				for (int i = 0; i < bitmap.Length; i++)
				{
					alpha = (byte)(bitmap[i] >> 24);
					if (alpha < 0xff)
					{
						if (alpha == 0)
						{
							// Fully transparent pixels become opaque white.
							bitmap[i] = unchecked((int)0xffffffff);
						}
						else
						{
							cg = (byte)(bitmap[i] >> 16);
							cb = (byte)(bitmap[i] >> 8);
							cr = (byte)(bitmap[i]);
							// Blends the colour onto white; alpha 64 with red 200 gives (64*200 +
							// 192*255) >> 8 = 241.
							alp = ((256 - alpha) * 0xff);
							cg = (byte)((alpha * cg + alp) >> 8);
							cb = (byte)((alpha * cb + alp) >> 8);
							cr = (byte)((alpha * cr + alp) >> 8);
							bitmap[i] = unchecked((int)0xff000000) + (cg << 16) + (cb << 8) + cr;
						}
					}
				}
			}
		}
		// Creates a compatible rendering surface.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			var compatibleSurface = new PdfArgbIntRenderingSurface(x, y, width, height);
			if (copyData)
			{
				// Copying is skipped entirely when this bitmap is smaller than the new one,
				// leaving the new surface cleared.
				if (bitmap.Length >= compatibleSurface.Bitmap.Length)
				{
					for (int i = 0; i < height; i++)
					{
						System.Array.Copy(bitmap, ((y - Bounds.Y1 + i) * surfaceWidth) + (x - Bounds.X1), compatibleSurface.bitmap, i * width, width);
					}
				}
			}
			return compatibleSurface;
		}
		// Clears the background with the specified color.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			int tempColor = (a << 24) + (r << 16) + (g << 8) + b;
			for (int idx = 0; idx < bitmap.Length; idx++)
			{
				bitmap[idx] = tempColor;
			}
		}
		// Gets the value of the pixel at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int tempColor = bitmap[y * surfaceWidth + x];
			color[colorOffset] = (byte)((tempColor >> 16) & 0xff);
			color[colorOffset + 1] = (byte)((tempColor >> 8) & 0xff);
			color[colorOffset + 2] = (byte)(tempColor & 0xff);
			color[colorOffset + 3] = (byte)((tempColor >> 24) & 0xff);
			return channelCount;
		}
		// Sets the value of the pixel at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
			// Incoming colours are in RGBA byte order and are packed into the native ARGB int.
			int tempColor = (color[colorOffset + 3] << 24) | (color[colorOffset] << 16) | (color[colorOffset + 1] << 8) | color[colorOffset + 2];
			bitmap[y * surfaceWidth + x] = tempColor;
		}

		// Gets a span of the specified size starting at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int pixelColor;
			for (int idx = 0; idx < width; idx++)
			{
				pixelColor = bitmap[y * surfaceWidth + x + idx];
				span[spanOffset] = (byte)((pixelColor >> 16) & 0xff);
				span[spanOffset + 1] = (byte)((pixelColor >> 8) & 0xff);
				span[spanOffset + 2] = (byte)(pixelColor & 0xff);
				span[spanOffset + 3] = (byte)((pixelColor >> 24) & 0xff);
				spanOffset += 4;
			}
		}
		// Sets a span of the specified size starting at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int tx = 0;

			while (width-- > 0)
			{
				SetPixel(x + tx, y, span, spanOffset + (tx * 4));
				tx++;
			}
		}
		// Writes the pixel data to the stream in RGBA order.
		internal override void WriteRawData(Stream stream)
		{
			// Pixels are converted in chunks of at most 8192 so the byte buffer has a fixed size
			// whatever the surface size.
			int pixelCount = Math.Min(8192, bitmap.Length);
			int pixelsToProcess = bitmap.Length;
			int offset = 0;
			int idx = 0;

			// buffer
			var buffer = new byte[4 * 8192];

			while (pixelsToProcess > 0)
			{
				idx = 0;
				for (int tx = 0; tx < pixelCount; tx++)
				{
					buffer[4 * idx] = (byte)((bitmap[offset] >> 16) & 0xff);
					buffer[4 * idx + 1] = (byte)((bitmap[offset] >> 8) & 0xff);
					buffer[4 * idx + 2] = (byte)(bitmap[offset] & 0xff);
					buffer[4 * idx + 3] = (byte)((bitmap[offset] >> 24) & 0xff);

					offset += 1;
					idx += 1;
				}

				stream.Write(buffer, 0, idx * 4);
				// The final chunk may be shorter; pixelCount shrinks to the remainder and reaches
				// zero when all pixels are written.
				pixelsToProcess -= pixelCount;
				pixelCount = Math.Min(8192, pixelsToProcess);
			}
		}
		// Checks whether the bitmap can hold a surface of the specified size.
		internal override bool CanHold(int width, int height)
		{
			return width * height <= bitmap.Length;
		}
		internal override void SetBitmap(object data)
		{
			bitmap = (int[])data;
		}
		// Creates a soft mask from opacity of the rendering surface.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IMaskRenderingSurface ConvertToSoftMask(bool luminosity)
		{
			// The mask takes this surface's position and size, so pixel i in both bitmaps is the
			// same position.
			var gray = new PdfGray8RenderingSurface(X, Y, Width, Height);

			if (luminosity)
			{
				// convert to gray using luminosity
				for (int i = 0; i < gray.Bitmap.Length; i++)
				{
					// Luminosity here is the plain average of red, green and blue, not a weighted
					// sum.
					gray.Bitmap[i] = (byte)((((bitmap[i] >> 16) & 0xff) + ((bitmap[i] >> 8) & 0xff) + (bitmap[i] & 0xff)) / 3);
				}
			}
			else
			{
				for (int i = 0; i < gray.Bitmap.Length; i++)
				{
					gray.Bitmap[i] = (byte)((bitmap[i] >> 24) & 0xff);
				}
			}

			return gray;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			// BlockCopy counts bytes, so the row offset is in bytes, four per int pixel, and the
			// copied bytes follow the machine's int byte order.
			int lineLength = Bounds.Width * 4;

			// copy line data to surface buffer
			System.Buffer.BlockCopy(Bitmap, y * lineLength, buffer, offset, lineLength);

			// swap red and blue color components
			for (int i = offset; i < lineLength + offset; i += 4)
			{
				byte temp = buffer[i + 2];
				buffer[i + 2] = buffer[i];
				buffer[i] = temp;
			}
		}
    }
}
