/*
 * Reads single-component image samples for rendering. ReadPixel converts one 8-bit sample to color
 * through the image's color space, while ReadSpan copies 1-bit or 8-bit samples as gray and alpha
 * byte pairs. Both seek straight into the image stream by row and column, taking rows of 8-bit
 * data as exactly Width bytes and rounding 1-bit rows up to whole bytes.
 */
using PixelProvider = Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Rendering.Core.PixelProviders;
using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class PaneSerializer : PixelProvider
    {
		private Dictionary<byte, int> byteLookup;
		private double[] convertedValue;

		internal PaneSerializer(PdfVisualImage image) :
			base(image)
		{
			this.byteLookup = new Dictionary<byte, int>();
			this.convertedValue = new double[1];
		}

		internal override void ReadPixel(int x, int y, byte[] result, int offset)
		{
			int pixelPos = y * image.Width + x;
			image.ImageStream.Position = pixelPos;
			byte value = (byte)image.ImageStream.ReadByte();
			// The byte is scaled to 0..1 for the color space, so 51 becomes 0.2; alpha is written
			// at offset + 3, so the result needs four bytes from offset.
			convertedValue[0] = ((double)value / (double)255);
			image.ColorSpace.ConvertToRgb(convertedValue, 0, result, offset);
			result[offset + 3] = 255;
		}

		internal override void ReadSpan(int x, int y, int width, byte[] result, int offset)
		{
			byte[] buffer=null;
			switch (image.BitsPerComponent)
			{
				case 1:
					buffer = new byte[((x % 8) + width + 7) / 8];
					int byteWidth = (image.Width + 7) / 8;
					image.ImageStream.Position = y * byteWidth + x / 8;
					image.ImageStream.Read(buffer, 0, buffer.Length);

					for (int px = 0; px < width; px++)
					{
						// The bit index follows the absolute column x + px within the row.
						result[offset] = (byte)(((buffer[((x % 8) + px) / 8] >> (7 - (((x % 8) + px) % 8))) & 1) * 255);
						result[offset + 1] = 255;
						offset += 2;
					}
					break;
				case 8:
					buffer = new byte[width];
					image.ImageStream.Position = y * image.Width + x;
					int byteRead = image.ImageStream.Read(buffer, 0, buffer.Length);

					for (int px = 0; px < width; px++)
					{
						result[offset] = buffer[px];
						result[offset + 1] = 255;
						offset += 2;
					}
					break;
			}
		}
	}
}
