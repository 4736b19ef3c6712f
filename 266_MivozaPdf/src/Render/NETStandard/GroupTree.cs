/*
 * Unpacks single-component samples of 1, 2, 4, 8 or 16 bits from the image stream and scales them
 * to the full 0..255 byte range. The constructor stores the packed row length and the isMask flag.
 * Each span read seeks to the byte holding column x in row y, reads the bytes covering the span,
 * and extracts samples by absolute column. When isMask is false each pixel becomes two bytes, gray
 * then an alpha of 255; when it is true each pixel becomes one byte, so the caller's buffer needs
 * either twice width or width bytes from offset.
 */
using PixelProvider = Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Rendering.Core.PixelProviders;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class GroupTree : PixelProvider
    {
		/// <summary>
		/// Bytes per packed row; at 16 bits each sample takes two bytes, so width 3 gives 6.
		/// </summary>
		private int imageLineLength;
		private int line;

		internal GroupTree(PdfVisualImage image, bool isMask) :
			base(image)
		{
		   switch(image.BitsPerComponent) 
		   { 
			   case  1:
				   this.imageLineLength = (image.Width + 7) / 8;
				   break;
			   case  2:
				   this.imageLineLength = (image.Width + 3) / 4;
				   break;
			   case  4:
				   this.imageLineLength = (image.Width + 1) / 2;
				   break;
			   case  8:
				   this.imageLineLength = image.Width;
				   break;
			   case  16:
				   this.imageLineLength = 2 * image.Width;
				   break;
			   case  3:
				   break;
		   }

		   this.isMask = isMask;
		}

		internal override void ReadPixel(int x, int y, byte[] result, int offset)
		{
			this.ReadSpan(x, y, 1, result, offset);
		}

		internal override void ReadSpan(int x, int y, int width, byte[] result, int offset)
		{
			if (image.BitsPerComponent == 1)
			{
				// The extra byte covers a span whose first column is not byte aligned: x = 6 and
				// width 4 need bits 6..9 across two bytes, and (4 + 7) / 8 + 1 = 2.
				int byteWidth = ((width + 7) / 8) + 1;
				byte[] buffer = new byte[byteWidth];
				this.line = y * this.imageLineLength + x / 8;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);
				int srcX, destX;

				if (isMask == false)
				{
					srcX = 0;
					for (destX = 0; destX < width; destX++)
					{
						result[offset + destX * 2] = (byte)(((buffer[srcX] >> (7 - x % 8))&1)*255);
						result[offset + ((destX *2) + 1)] = 255;
						// x is advanced as the current column, so srcX moves to the next buffer
						// byte each time a byte boundary is crossed.
						x++;
						if(x%8==0 && x != 0)
						  srcX++;
					}
				}
				else
				{
					srcX = 0;
					for (destX = 0; destX < width; destX++)
					{
						result[offset + destX] = (byte)(((buffer[srcX] >> (7 - x % 8))&1)*255);
						x++;
						if(x%8==0 && x != 0)
						  srcX++;
					}
				}

			}
			else if(image.BitsPerComponent == 2)
			{
				int byteWidth = ((x % 4 + width + 3) / 4);
				byte[] buffer = new byte[byteWidth];
				this.line = y * this.imageLineLength + x / 4;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);

				if (isMask == false)
				{
					for (int px = 0; px < width; px++)
					{
						// Two-bit samples 0..3 multiplied by 85 give 0, 85, 170 and 255.
						result[offset + px * 2] = (byte)(((buffer[(px + x % 4)/4] >> (6-(2*((px + x)%4)))) & (int)3) * 85);
						result[offset + (px * 2) + 1] = 255;
					}
				}
				else
				{
					for (int px = 0; px < width; px++)
					{
						result[offset + px] = (byte)(((buffer[(px + x % 4) / 4] >> (6-(2*((px + x)%4)))) & (int)3) * 85);
					}
				}
			}
			else if(image.BitsPerComponent == 4)
			{
				int byteWidth = (x % 2 + width + 1)/2;
				byte[] buffer = new byte[byteWidth];
				this.line = y * this.imageLineLength + x / 2;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);
				
				
				if (isMask == false)
				{
					for (int px = 0; px < width; px++)
					{
						result[offset + px * 2] = (byte)((buffer[(px + x % 2) / 2] >> (4*(1-((px + x)%2)))) & (int)15);
						// Adding the nibble to itself shifted left by four multiplies it by 17, so
						// 0xA becomes 0xAA and 15 becomes 255.
						result[offset + px * 2] = (byte)(result[offset + px * 2] + (result[offset + px * 2]<<4));
						result[offset + (px * 2) + 1] = 255;
					}
				}
				else
				{
					for (int px = 0; px < width; px++)
					{
						result[offset + px] = (byte)((buffer[(px + x % 2) / 2] >> (4 * (1 - ((px + x) % 2)))) & (int)15);
						result[offset + px] = (byte)(result[offset + px] + (result[offset + px]<<4));
					}
				}
			}
			else if (image.BitsPerComponent == 8)
			{
				int byteWidth = width;
				byte[] buffer  = new byte[byteWidth];
				this.line = y * this.imageLineLength + x;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);

				if (isMask == false)
				{
					for (int px = 0; px < width; px++)
					{
						result[offset + px * 2] = buffer[px];
						result[offset + (px * 2) + 1] = 255;
					}
				}
				else
				{
					for (int px = 0; px < width; px++)
					{
						result[offset + px] = buffer[px ];
					}
				}
			}
			else if (image.BitsPerComponent == 16)
			{
				int byteWidth = 2 * width;
				byte[] buffer = new byte[byteWidth];
				this.line = y * this.imageLineLength + x*2;
				image.ImageStream.Position = this.line;
				int bytesRead = image.ImageStream.Read(buffer, 0, byteWidth);

				if (isMask == false)
				{
					for (int px = 0; px < width; px++)
					{
						// Dividing the big-endian sample by 256 keeps its high byte, so bytes
						// 0x12, 0x34 give 0x12.
						result[offset + px * 2] = (byte)(((buffer[2 * px] * (int)256 + buffer[2 * px + 1]) / 256));
						result[offset + (px * 2) + 1] = 255;
					}
				}
				else
				{
					for (int px = 0; px < width; px++)
					{
						result[offset + px] = (byte)(((buffer[2 * px] * (int)256 + buffer[2 * px + 1]) / 256));
					}
				}
			}

		}
	}
}
