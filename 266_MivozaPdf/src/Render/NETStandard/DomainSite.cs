/*
 * Blends solid fills, color spans and whole surfaces into a byte surface at one byte per pixel
 * through BlendGray8Row, reducing each ARGB color to a luminance and alpha pair. SetColor works
 * out that pair once for RenderScanline, while BlendSpan converts pixel by pixel into rowBuffer.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal partial class DomainSite : EmulatorEventArgs
	{
		private int grayAlpha;
		private PdfByteRenderingSurface surface;
		private byte[] rowBuffer;
		private const int BufferPixels = 16384;

		internal DomainSite(PdfByteRenderingSurface surface)
		{
			this.surface = surface;
			// Holds 16384 pixels stored as luminance then alpha, two bytes each, so a BlendSpan
			// length must not exceed 16384.
			rowBuffer = new byte[32768];
		}

		internal override void SetColor(int color)
		{
			optionsList = color;
			byte alpha = (byte)((color >> 24) & 0xff);
			byte red = (byte)((color >> 16) & 0xff);
			byte green = (byte)((color >> 8) & 0xff);
			byte blue = (byte)((color) & 0xff);
			byte lum = (byte)((red + green + blue) / 3);
			// Alpha goes in the high byte and luminance in the low byte: 0x80FF0000 gives alpha
			// 128 and lum (255 + 0 + 0) / 3 = 85, so grayAlpha is 32853.
			grayAlpha = (alpha << 8) | lum;
		}

		internal override void RenderScanline(PageDesigner scanline)
		{
			ProcessSite runLocation;
			int lineOffset = scanline.SortAspect;
			int runCount = scanline.CleanDrive();
			int runIndex = 1;
			while (runIndex <= runCount)
			{
				runLocation = scanline.previousLog[runIndex];
				// The destination offset is not scaled, since the target holds one byte per pixel.
				pixelBlender.BlendGray8Row(surface.Bitmap, (lineOffset - surface.Bounds.Y1) * surface.surfaceWidth + (runLocation.addressPosition - surface.Bounds.X1), runLocation.activeWrapper, grayAlpha, scanline.queryCollection, runLocation.activeSyncObject);
				runIndex = runIndex + 1;
			}
		}

		internal override void BlendSpan(int x, int y, int length, int[] colors, int colorOffset, byte[] covers, int cover)
		{
			{
				byte red, green, blue, alpha, lum;
				for (int i = 0; i < length; i++)
				{
					alpha = (byte)((colors[colorOffset + i] >> 24) & 0xFF);
					red = (byte)((colors[colorOffset + i] >> 16) & 0xFF);
					green = (byte)((colors[colorOffset + i] >> 8) & 0xFF);
					blue = (byte)((colors[colorOffset + i]) & 0xFF);
					lum = (byte)((red + green + blue) / 3);
					rowBuffer[i * 2] = lum;
					rowBuffer[i * 2 + 1] = alpha;
				}
			}
			this.pixelBlender.BlendGray8Row(surface.Bitmap, (y - surface.Bounds.Y1) * surface.surfaceWidth + (x - surface.Bounds.X1), length, rowBuffer, 0, covers, cover);
		}

		internal override void BlendSurface(PdfRenderingSurface source, int srcX, int srcY, int width, int height, int dstX, int dstY, IMaskRenderingSurface mask, int maskOrigin)
		{
			byte[] srcBuf = (source as PdfByteRenderingSurface).Bitmap;
			int srcOffset = srcX;
			int maskOffset = source.surfaceWidth;
			byte[] maskBuf;
			// With no mask, one row of 255 bytes gives full coverage, and zeroing maskOrigin,
			// srcOffset and maskOffset makes every row read that row from index 0.
			if (mask == null)
			{
				maskOrigin = 0;
				srcOffset = 0;
				maskOffset = 0;
				maskBuf = new byte[source.surfaceWidth];
				for (int init = 0; init < source.surfaceWidth; init++)
				{
					maskBuf[init] = 255;
				}
			}
			else
			{
				maskBuf = (mask as PdfGray8RenderingSurface).Bitmap;
			}
			for (int y = 0; y < height; y++)
			{
				// Source pixels take two bytes each, hence the doubled source offset; the mask
				// index is maskOrigin plus the source row times maskOffset plus srcOffset.
				this.pixelBlender.BlendGray8Row(surface.Bitmap, ((y + dstY - surface.Bounds.Y1) * surface.surfaceWidth + (dstX - surface.Bounds.X1)), width, srcBuf, ((y + srcY - source.Bounds.Y1) * source.surfaceWidth + srcX) * 2, maskBuf, (maskOrigin + (y + srcY - source.Bounds.Y1) * maskOffset + srcOffset));
			}
		}
	}
}
