/*
 * Reads interleaved three-component samples of 4, 8 or 16 bits each and writes four bytes per
 * pixel: the three components as bytes followed by an alpha. Each span read first fills
 * colorBuffer with three 8-bit values per pixel, then applies the chroma key. Alpha is 0 only when
 * all three components fall inside their (min, max) mask pairs, and 255 otherwise.
 */
using PixelProvider = Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Rendering.Core.PixelProviders;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class Server : PixelProvider
    {
		internal Server(PdfVisualImage image)
			: base(image)
		{ }

		internal override void ReadPixel(int x, int y, byte[] result, int offset)
		{
			this.ReadSpan(x, y, 1, result, 0);
		}

		internal override void ReadSpan(int x, int y, int width, byte[] result, int offset)
		{
			byte[] colorBuffer = new byte[3 * width];
			int colorlength = 0;
			if (image.BitsPerComponent == 16 )
			{
					byte[] buffer = new byte[6*width];
					// Each 16-bit pixel takes six bytes, and dividing each big-endian value by 256
					// keeps its high byte.
					colorlength = (y * image.Width + x) * 6;
					image.ImageStream.Position = colorlength;
					int byteRead = image.ImageStream.Read(buffer, 0, 6 * width);

					for (int i = 0; i < colorBuffer.Length; i++)
					{
						colorBuffer[i] = (byte)(((buffer[2 * i] * 256 + buffer[2 * i + 1]) / 256));
					}
			}
			else if ( image.BitsPerComponent == 8)
			{
				colorlength = (y * image.Width + x) * 3;
				image.ImageStream.Position = colorlength;
				int byteRead = image.ImageStream.Read(colorBuffer, 0, 3 * width);
			}
			else if (image.BitsPerComponent == 4)
			{
				int pcomp = image.BitsPerComponent * 3;
				int rowStride = (image.Width * pcomp + 7) / 8;
				// At 4 bits a pixel is 12 bits wide, so column x starts at byte x * 3 / 2. For odd
				// x it begins in the low nibble, so index starts at -1 to read and then drop the
				// high nibble of that byte.
				int offset1 = x * 3 / 2;
				int n = (y * rowStride + offset1);
				image.ImageStream.Position = n;
				bool flag = true;
				int shift1 = 4;
				int c = 0;
				int index = 0;
				if (x % 2 == 1)
				{
					index = -1;
				}
				else
				{
					index = 0;
				}
				while (index < colorBuffer.Length)
				{
					if (flag)
					{
						c = image.ImageStream.ReadByte();
						shift1 = 4;
					}
					if (index >= 0)
					{
						// Nibbles scale by 255 / 15, so 15 gives 255 and 8 gives 136.
						colorBuffer[index] = (byte)((((c >> shift1) & 15) * 255) / 15);
					}
					flag = !flag;
					shift1 = 0;
					index++;
				}
			}

			byte alpha = 255;
			int[] ckm  = image.ChromaKeyMask;

            for (int px = 0; px < width; px++)
            {
				alpha = 255;
				if ((ckm != null ))
				{
					if ((ckm.Length >= 6) )
					{
						if( ( colorBuffer[3 * px] >= ckm[0]) &&
							( colorBuffer[3 * px] <= ckm[1]) &&
							(colorBuffer[3 * px + 1] >= ckm[2]) &&
							(colorBuffer[3 * px + 1] <= ckm[3]) &&
							(colorBuffer[3 * px + 2] >= ckm[4]) &&
							(colorBuffer[3 * px + 2] <= ckm[5]))

							alpha = 0;
							
					}
				}
				result[offset + px * 4] = colorBuffer[3 * px];
				result[offset + (px * 4) + 1] = colorBuffer[3 * px + 1];
				result[offset + (px * 4) + 2] = colorBuffer[3 * px + 2];
				result[offset + (px * 4) + 3] = alpha;
            }
		}
	}
}
