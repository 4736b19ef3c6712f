namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using System.ComponentModel;
	using System.IO;	 
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.Core;

	// The rendering surface for 32-bit BGRA images stored as bytes.
	public class PdfBgraByteRenderingSurface : PdfByteRenderingSurface
	{
		// Initializes a new instance of the PdfBgraByteRenderingSurface class.
		public PdfBgraByteRenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
		}
		// Initializes a new instance of the PdfBgraByteRenderingSurface class.
		public PdfBgraByteRenderingSurface()
		{
			Allocate(0, 0, 0, 0);
		}
		// Initializes a new instance of the PdfBgraByteRenderingSurface class.
		internal PdfBgraByteRenderingSurface(int x, int y, int width, int height)
		{
			Allocate(x, y, width, height);
		}
		 
		// Initializes the surface members for the specified position and size.
		internal override void Allocate(int x, int y, int width, int height)
		{
			// set base class members
			hasAlphaChannel = true;
			surfaceWidth = width;
			surfaceHeight = height;
			// Bytes are stored blue, green, red, alpha for each pixel, four bytes per pixel.
			bitmap = new byte[width * height * 4];
			channelCount = 4;
			colorSpace = new PdfRgbColorSpace();
			type = PdfRenderingSurfaceType.BgraByte;
			// set new members
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
		}
		 
		// Creates a copy of the rendering surface.
		internal override PdfRenderingSurface ShallowCloneCore()
		{
			// The copy shares the same bitmap array with this surface.
			return new PdfBgraByteRenderingSurface(0, 0) { bitmap = bitmap };
		}
		// Sets RGB color of the image for pixels with specified alhpa.
		// <param name="argb">Color in ARGB32 representation.</param>
		public override void SetColorForOpaquePixelsInNativeFormat(int argb)
		{
			// Extracts the colour as blue, green, red to match the stored byte order.
			byte[] col = new byte[3] { (byte)(argb & 0xff), (byte)((argb >> 8) & 0xff), (byte)((argb >> 16) & 0xff) };
			for (int idx = 0; idx < (surfaceWidth * surfaceHeight * 4); idx += 4)
			{
				// Only pixels with non-zero alpha are recoloured; alpha itself is left unchanged.
				if (bitmap[idx + 3] != 0)
				{
					System.Buffer.BlockCopy(col, 0, bitmap, idx, 3);
				}
			}
		}
		// Preprocess image after decoding from bgra format.
		public override void ConvertFromBgra()
		{
			if (BlendOntoWhite)
			{
				byte cg, cb, cr, alpha;
				int alp;

				// blend transparent pixels onto white
				for (int i = 0; i < bitmap.Length; i += 4)
				{
					alpha = bitmap[i + 3];
					if (alpha < 0xff)
					{
						if (alpha == 0)
						{
							// Fully transparent pixels become opaque white.
							bitmap[i] = bitmap[i + 1] = bitmap[i + 2] = bitmap[i + 3] = 0xff;
						}
						else
						{
							cr = bitmap[i];
							cb = bitmap[i + 1];
							cg = bitmap[i + 2];
							// White contribution for the blend; alpha 192 with blue 100 gives
							// (192*100 + 64*255) >> 8 = 138.
							alp = ((256 - alpha) * 0xff);
							cg = (byte)((alpha * cg + alp) >> 8);
							cb = (byte)((alpha * cb + alp) >> 8);
							cr = (byte)((alpha * cr + alp) >> 8);
							// Byte order is kept as loaded; only the values are blended.
							bitmap[i] = cr;
							bitmap[i + 1] = cb;
							bitmap[i + 2] = cg;
							bitmap[i + 3] = 0xff;
						}

					}
				}
			}
		}
		// Rearranges red and blue color components.
		internal override void PostRenderBitmap()
		{
			if (BlendOntoWhite)
			{
				byte cg, cb, cr, alpha;
				int alp;

				// blend transparent pixels onto white and swap red and blue color components
				for (int i = 0; i < bitmap.Length; i += 4)
				{
					alpha = bitmap[i + 3];
					if (alpha < 0xff)
					{
						if (alpha == 0)
						{
							bitmap[i] = bitmap[i + 1] = bitmap[i + 2] = bitmap[i + 3] = 0xff;
						}
						else
						{
							cr = bitmap[i];
							cb = bitmap[i + 1];
							cg = bitmap[i + 2];
							alp = ((256 - alpha) * 0xff);
							cg = (byte)((alpha * cg + alp) >> 8);
							cb = (byte)((alpha * cb + alp) >> 8);
							cr = (byte)((alpha * cr + alp) >> 8);
							// Unlike ConvertFromBgra, the blended pixel is also written back with
							// the first and third bytes swapped.
							bitmap[i] = cg;
							bitmap[i + 1] = cb;
							bitmap[i + 2] = cr;
							bitmap[i + 3] = 0xff;
						}
					}
					else
					{
						// Opaque pixels skip blending but still need the same byte swap so the
						// whole bitmap ends in one order.
						cg = bitmap[i];
						bitmap[i] = bitmap[i + 2];
						bitmap[i + 2] = cg;
					}
				}
			}
			else
			{
				byte temp;

				// swap red and blue color components
				for (int idx = 0; idx < bitmap.Length; idx += 4)
				{
					// save first color byte
					temp = bitmap[idx];
					// write third color byte as first
					bitmap[idx] = bitmap[idx + 2];
					// write old first color byte as third
					bitmap[idx + 2] = temp;
				}
			}
		}
		 
		 
		 
		// Creates a compatible rendering surface.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			var compatibleSurface = new PdfBgraByteRenderingSurface(x, y, width, height);
			if (copyData)
			{
				for (int i = 0; i < height; i++)
				{
					System.Array.Copy(bitmap, (((y - Bounds.Y1 + i) * surfaceWidth) + (x - Bounds.X1)) * 4, compatibleSurface.bitmap, i * width * 4, width * 4);
				}
			}
			return compatibleSurface;
		}
		// Clears the background with the specified color.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			for (int idx = 0; idx < bitmap.Length; idx += 4)
			{
				bitmap[idx] = b;
				bitmap[idx + 1] = g;
				bitmap[idx + 2] = r;
				bitmap[idx + 3] = a;
			}
		}
		// Gets the value of the pixel at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int startIndex = 4 * (y * surfaceWidth + x);
			color[colorOffset] = bitmap[startIndex + 2];
			color[colorOffset + 1] = bitmap[startIndex + 1];
			color[colorOffset + 2] = bitmap[startIndex];
			color[colorOffset + 3] = bitmap[startIndex + 3];
			return channelCount;
		}
		// Sets the value of the pixel at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
			int startIndex = 4 * (y * surfaceWidth + x);
			// The colour argument is RGBA and is stored in BGRA order.
			bitmap[startIndex] = color[colorOffset + 2];
			bitmap[startIndex + 1] = color[colorOffset + 1];
			bitmap[startIndex + 2] = color[colorOffset];
			bitmap[startIndex + 3] = color[colorOffset + 3];
		}

		// Gets a span of the specified size starting at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int startIndex = 4 * (y * surfaceWidth + x);
			for (int i = 0; i < width; i++)
			{
				span[spanOffset] = bitmap[startIndex + 2];
				span[spanOffset + 1] = bitmap[startIndex + 1];
				span[spanOffset + 2] = bitmap[startIndex];
				span[spanOffset + 3] = bitmap[startIndex + 3];
				spanOffset += 4;
				startIndex += 4;
			}
		}
		// Sets a span of the specified size starting at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			int startIndex = 4 * (y * surfaceWidth + x);
			// Each pixel is reordered from RGBA to BGRA.
			while (width-- > 0)
			{
				bitmap[startIndex] = span[spanOffset + 2];
				bitmap[startIndex + 1] = span[spanOffset + 1];
				bitmap[startIndex + 2] = span[spanOffset];
				bitmap[startIndex + 3] = span[spanOffset + 3];
				spanOffset += 4;
				startIndex += 4;
			}
		}

		// Writes the pixel data to the stream in RGBA order.
		internal override void WriteRawData(Stream stream)
		{
			int pixelOffset = 0;
			byte[] ibmp = new byte[4 * surfaceWidth];
			for (int j = 0; j < surfaceHeight; j++)
			{
				pixelOffset = 4 * j * surfaceWidth;
				for (int s = 0; s < surfaceWidth; s++)
				{
					// Output is RGBA, reordered from stored BGRA one row at a time.
					ibmp[4 * s] = bitmap[pixelOffset + 2];
					ibmp[(4 * s) + 1] = bitmap[pixelOffset + 1];
					ibmp[(4 * s) + 2] = bitmap[pixelOffset];
					ibmp[(4 * s) + 3] = bitmap[pixelOffset + 3];
					pixelOffset += 4;
				}
				stream.Write(ibmp, 0, ibmp.Length);
			}
		}
		// Creates a soft mask from opacity of the rendering surface.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IMaskRenderingSurface ConvertToSoftMask(bool luminosity)
		{
			var gray = new PdfGray8RenderingSurface(X, Y, Width, Height);

			if (luminosity)
			{
				// convert to gray using luminosity
				for (int i = 0; i < gray.Bitmap.Length; i++)
				{
					// The average uses the three colour bytes; their order does not change the
					// plain mean.
					gray.Bitmap[i] = (byte)((bitmap[4 * i] + bitmap[4 * i + 1] + bitmap[4 * i + 2]) / 3);
				}
			}
			else
			{
				for (int i = 0; i < gray.Bitmap.Length; i++)
				{
					// The alpha byte is the fourth in each pixel.
					gray.Bitmap[i] = bitmap[4 * i + 3];
				}
			}

			return gray;
		}
		// Checks whether the bitmap can hold a surface of the specified size.
		internal override bool CanHold(int width, int height)
		{
			return width * height * 4 <= bitmap.Length;
		}
		internal override void SetBitmap(object data)
		{
			bitmap = (byte[])data;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			// Rows are tightly packed, four bytes per pixel with no padding.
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
