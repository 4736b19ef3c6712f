/*
 * Blends into a three-byte-per-pixel surface through BlendRgb24Row while colors arrive in
 * four-byte form. RenderScanline passes optionsList for each run, BlendSpan unpacks ARGB ints into
 * rowBuffer, and BlendSurface reads a four-byte-per-pixel source under an optional gray mask.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal partial class PluginCollection : EmulatorEventArgs
	{
		private PdfByteRenderingSurface surface;
		private byte[] rowBuffer;
		private const int BufferPixels = 16384;

		internal PluginCollection(PdfByteRenderingSurface surface)
		{
			this.surface = surface;
			// Room for 16384 pixels of 4 bytes each. length in BlendSpan must stay within
			// that.
			rowBuffer = new byte[16384 * 4];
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
				// Destination offsets are scaled by 3 bytes per pixel.
				pixelBlender.BlendRgb24Row(surface.Bitmap,
					((lineOffset - surface.Bounds.Y1) * surface.surfaceWidth + (runLocation.addressPosition - surface.Bounds.X1)) * 3,
					runLocation.activeWrapper, optionsList, scanline.queryCollection, runLocation.activeSyncObject);
				runIndex = runIndex + 1;
			}
		}

		internal override void BlendSpan(int x, int y, int length, int[] colors, int colorOffset, byte[] covers, int cover)
		{
			for (int i = 0; i < length; i++)
			{
				// rowBuffer keeps four bytes per pixel in red, green, blue, alpha order even
				// though the target stores three.
				rowBuffer[i * 4 + 3] = (byte)((colors[colorOffset + i] >> 24) & 0xFF);
				rowBuffer[i * 4] = (byte)((colors[colorOffset + i] >> 16) & 0xFF);
				rowBuffer[i * 4 + 1] = (byte)((colors[colorOffset + i] >> 8) & 0xFF);
				rowBuffer[i * 4 + 2] = (byte)((colors[colorOffset + i]) & 0xFF);
			}
			this.pixelBlender.BlendRgb24Row(surface.Bitmap,
					((y - surface.Bounds.Y1) * surface.surfaceWidth + (x - surface.Bounds.X1)) * 3,
					length, rowBuffer, 0, covers, cover);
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
				// The destination steps 3 bytes per pixel but the source steps 4, so the two
				// offsets are scaled differently; the mask index stays at one byte per pixel.
				this.pixelBlender.BlendRgb24Row(surface.Bitmap,
					((((y + dstY) - surface.Bounds.Y1) * surface.surfaceWidth + (dstX - surface.Bounds.X1)) * 3),
					width, srcBuf, (((y + srcY - source.Bounds.Y1) * source.surfaceWidth + srcX) * 4), maskBuf, (maskOrigin + (y + srcY - source.Bounds.Y1) * maskOffset + srcOffset));
			}
		}
	}
}
