/*
 * Unpacks single-component image samples of 1, 2, 4 or 8 bits from the image stream into two bytes
 * per pixel: the raw, unscaled sample followed by an alpha of 0 or 255. The constructor works out
 * the packed byte length of one row. Each span read seeks to row y times that length plus the byte
 * holding column x, reads only the bytes that cover the span, and shifts out each sample by its
 * absolute column. Alpha is 0 when the sample falls inside the chroma key range held in the mask's
 * first two entries, and ReadPixel is simply a one-pixel span.
 */
using PixelProvider = Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Rendering.Core.PixelProviders;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class DialogManager : PixelProvider
    {
		/// <summary>
		/// Bytes in one packed row, rounded up so each row starts on a byte boundary; for example
		/// width 10 at 1 bit gives (10 + 7) / 8 = 2.
		/// </summary>
		private int imageLineLength;
		private int line;


		internal DialogManager(PdfVisualImage image)
            : base(image)
        {
            switch (image.BitsPerComponent)
            {
                case 1:
					this.imageLineLength = (image.Width + 7) / 8;
                    break;
                case 2:
					this.imageLineLength = (image.Width + 3) / 4;
                    break;
                case 4:
					this.imageLineLength = (image.Width + 1) / 2;
                    break;
                case 8:
					this.imageLineLength = image.Width;
                    break;
				case 3:
					break;
            } 
        }

		internal override void ReadPixel(int x, int y, byte[] result, int offset)
        {
			this.ReadSpan(x, y, 1, result, offset);

        }

		internal override void ReadSpan(int x, int y, int width, byte[] result, int offset)
        {
			int[] keyMask = image.ChromaKeyMask;

			// With no mask the range -1..-1 contains no byte value, so every pixel stays opaque.
			if (keyMask == null)
				keyMask = new int[] { -1, -1 };

			if (image.BitsPerComponent == 1)
			{
				// Bytes spanned, counting the bit offset of x within its first byte: x = 5 and
				// width 4 give (5 + 4 + 7) / 8 = 2, because columns 5..8 cross a byte boundary.
				int byteWidth = (x % 8 + width + 7) / 8;
				byte[] buffer = new byte[byteWidth];
				this.line = y * this.imageLineLength + x / 8;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);

				for (int px = 0; px < width; px++)
				{
					// Bits are taken most significant first: column x + px sits at bit 7 - (x +
					// px) % 8 of buffer byte (x % 8 + px) / 8.
					result[offset + px * 2] = (byte)((buffer[(x % 8 + px) / 8] >> (7 - ((x + px) % 8))) & 1);

					result[offset + (px * 2) + 1] = (byte)((result[offset + px * 2] >= keyMask[0] && result[offset + px * 2] <= keyMask[1]) ?
												 0 : 255);

				}
			}
			else if(image.BitsPerComponent == 2)
			{
				int byteWidth = (x % 4 + width + 3) / 4;
				byte[] buffer = new byte[byteWidth];
				this.line = y * this.imageLineLength + x / 4;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);
				
				for (int px = 0; px < width; px++)
				{
					result[offset + px * 2] = (byte)(((buffer[(px + x % 4)/4] >> (6 - (2 *((px + x)%4)))) & (int)3));
					result[offset + (px * 2) + 1] = (byte)((result[offset + px * 2] >= keyMask[0] && result[offset + px * 2] <= keyMask[1]) ?
													 0 : 255);

				}
			}
			else if(image.BitsPerComponent == 4)
			{
				int byteWidth = (x % 2 + width + 1) / 2;
				byte[] buffer = new byte[byteWidth];
				this.line = y * this.imageLineLength + x / 2;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);
				
				for (int px = 0; px < width; px++)
				{
					// Nibbles are chosen by the absolute column, (px + x) % 2.
					result[offset + px * 2] = (byte)((buffer[(px + x % 2) / 2] >> (4 * (1 - ((px + x) % 2)))) & (int)15);
					result[offset + (px * 2) + 1] = (byte)((result[offset + px * 2] >= keyMask[0] && result[offset + px * 2] <= keyMask[1]) ?
													 0 : 255);

				}
			}
			else if (image.BitsPerComponent == 8)
			{
				int byteWidth = width;
				byte[] buffer  = new byte[byteWidth];
				this.line = y * this.imageLineLength + x;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);

				for (int px = 0; px < width; px++)
				{
					result[offset + px * 2] = buffer[px];
					result[offset + (px * 2) + 1] =(byte)((result[offset + px * 2] >= keyMask[0] && result[offset + px * 2] <= keyMask[1]) ?
													 0 : 255);
				}
            }
        }
    }
}
