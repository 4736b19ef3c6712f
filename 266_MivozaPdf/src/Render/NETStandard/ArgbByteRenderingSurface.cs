namespace Mivoza.Pdf.Render.NETStandard
{
	using System.ComponentModel;
	using System.IO;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Rendering.RenderingSurfaces;

	// The rendering surface for 32-bit ARGB images stored as bytes.
	internal class ArgbByteRenderingSurface : PdfByteRenderingSurface
	{
		// Initializes a new instance of the ArgbByteRenderingSurface class.
		internal ArgbByteRenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
		}
		// Initializes a new instance of the ArgbByteRenderingSurface class.
		internal ArgbByteRenderingSurface()
		{
			Allocate(0, 0, 0, 0);
		}
		// Initializes a new instance of the ArgbByteRenderingSurface class.
		internal ArgbByteRenderingSurface(int x, int y, int width, int height)
		{
			Allocate(x, y, width, height);
		}
	 
		// Initializes the surface members for the specified position and size.
		internal override void Allocate(int x, int y, int width, int height)
		{
			// set base class members
			hasAlphaChannel = true;
			// The surface width is kept in surfaceWidth and the height in surfaceHeight; every row
			// offset in this class is computed from them.
			surfaceWidth = width;
			surfaceHeight = height;
			// Four bytes per pixel, so a 10 by 2 surface allocates 80 bytes; a zero width or
			// height gives an empty bitmap.
			bitmap = new byte[width * height * 4];
			channelCount = 4;
			colorSpace = new PdfRgbColorSpace();
			type = PdfRenderingSurfaceType.ArgbByte;
			// set new members
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
		}
		 
		 
		// Creates a copy of the rendering surface.
		internal override PdfRenderingSurface ShallowCloneCore()
		{
			// The copy shares the same bitmap array rather than duplicating it, so writes through
			// either surface are seen by both.
			return new ArgbByteRenderingSurface(0, 0) { bitmap = bitmap };
		}
		// Moves the alpha component in front of the color components.
		internal override void PostRenderBitmap()
		{
			// First pass rotates each pixel from RGBA byte order to ARGB; the blending pass below
			// relies on alpha already sitting at the first byte.
			byte temp;
			int i = 0;

			// rotate RGBA to ARGB
			for (int idx = 0; idx < bitmap.Length; idx += 4)
			{
				// save alpha byte
				temp = bitmap[idx + 3];
				// move blue color component value
				bitmap[idx + 3] = bitmap[idx + 2];
				// move green color component value
				bitmap[idx + 2] = bitmap[idx + 1];
				// move red color component value
				bitmap[idx + 1] = bitmap[idx];
				// write alpha as first byte
				bitmap[idx] = temp;
			}

			// blend transparent pixels onto white
			if (BlendOntoWhite)
			{
				byte cg, cb, cr, alpha;
				int alp;

				// The counter i starts at zero because it was declared outside the rotation loop,
				// which used its own index.
				for (; i < bitmap.Length; i += 4)
				{
					alpha = bitmap[i];
					if (alpha < 255)
					{
						if (alpha == 0)
						{
							// Fully transparent pixels become opaque white outright, skipping the
							// blend arithmetic.
							bitmap[i] = bitmap[i + 1] = bitmap[i + 2] = bitmap[i + 3] = 255;
						}
						else
						{
							cg = bitmap[i + 1];
							cb = bitmap[i + 2];
							cr = bitmap[i + 3];
							// This is the white contribution scaled by 255; with alpha 128 and a
							// colour of 0 the result is (128*0 + 128*255) >> 8 = 127.
							alp = ((256 - alpha) * 255);
							cg = (byte)((alpha * cg + alp) >> 8);
							cb = (byte)((alpha * cb + alp) >> 8);
							cr = (byte)((alpha * cr + alp) >> 8);
							bitmap[i] = 255;
							bitmap[i + 1] = cg;
							bitmap[i + 2] = cb;
							bitmap[i + 3] = cr;
						}

					}

				}
			}
		}
		 
		 
		// Creates a compatible rendering surface.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			var compatibleSurface = new ArgbByteRenderingSurface(x, y, width, height);
			if (copyData)
			{
				for (int i = 0; i < height; i++)
				{
					// The source offset is relative to this surface's origin, so the requested
					// area must lie inside Bounds or the copy reads outside the row.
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
				bitmap[idx] = r;
				bitmap[idx + 1] = g;
				bitmap[idx + 2] = b;
				bitmap[idx + 3] = a;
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
					// Output reorders stored ARGB bytes back to RGBA, one row buffer at a time, so
					// memory stays at one row of pixels.
					ibmp[4 * s] = bitmap[pixelOffset + 1];
					ibmp[(4 * s) + 1] = bitmap[pixelOffset + 2];
					ibmp[(4 * s) + 2] = bitmap[pixelOffset + 3];
					ibmp[(4 * s) + 3] = bitmap[pixelOffset];
					pixelOffset += 4;
				}
				stream.Write(ibmp, 0, ibmp.Length);
			}
		}
		// Checks whether the bitmap can hold a surface of the specified size.
		internal override bool CanHold(int width, int height)
		{
			// Only the pixel count is checked against the existing array, which may be larger than
			// needed.
			return width * height * 4 <= bitmap.Length;
		}
		internal override void SetBitmap(object data)
		{
			bitmap = (byte[])data;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			// Rows are assumed tightly packed with no padding, so row y starts at y * width * 4
			// bytes.
			int lineLength = Bounds.Width * 4;

			// copy line data to surface buffer
			System.Buffer.BlockCopy(Bitmap, y * lineLength, buffer, offset, lineLength);

			// rotate ARGB to RGBA
			for (int i = offset; i < lineLength + offset; i += 4)
			{
				byte temp = buffer[i];
				buffer[i] = buffer[i + 1];
				buffer[i + 1] = buffer[i + 2];
				buffer[i + 2] = buffer[i + 3];
				buffer[i + 3] = temp;
			}
		}
    }
}
