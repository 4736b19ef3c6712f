/*
 * Blends solid fills, color spans and whole surfaces into a four-byte-per-pixel target through
 * Blend32BitRow. RenderScanline passes optionsList as the fill for every run, BlendSpan first
 * unpacks ARGB ints into rowBuffer, and BlendSurface blends a source surface row by row under an
 * optional gray mask.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Target with 4 bytes per pixel. Rows are surface.surfaceWidth pixels wide, and all destination
	/// offsets are taken relative to surface.Bounds.
	/// </summary>
	internal partial class PageInvoker : EmulatorEventArgs
	{
		private PdfByteRenderingSurface surface;
		private byte[] rowBuffer;
		private const int BufferPixels = 32768;

		internal PageInvoker(PdfByteRenderingSurface surface)
		{
			this.surface = surface;
			// Holds 32768 pixels at four bytes each, so a BlendSpan length must not exceed 32768.
			rowBuffer = new byte[32768 * 4];
		}

		internal override void RenderScanline(PageDesigner scanline)
		{
			ProcessSite runLocation;
			int lineOffset = scanline.SortAspect;
			int runCount = scanline.CleanDrive();
			int runIndex = 1;
			// Runs are numbered from 1 through the count CleanDrive returns.
			while (runIndex <= runCount)
			{
				runLocation = scanline.previousLog[runIndex];
				pixelBlender.Blend32BitRow(surface.Bitmap,
					((lineOffset - surface.Bounds.Y1) * surface.surfaceWidth + (runLocation.addressPosition - surface.Bounds.X1)) * 4,
					runLocation.activeWrapper, optionsList, scanline.queryCollection, runLocation.activeSyncObject);
				runIndex = runIndex + 1;
			}
		}

		internal override void BlendSpan(int x, int y, int length, int[] colors, int colorOffset, byte[] covers, int cover)
		{
			for (int i = 0; i < length; i++)
			{
				// Bytes are stored red, green, blue, alpha, so alpha from the top bits of the int
				// lands at index 3.
				rowBuffer[i * 4 + 3] = (byte)((colors[colorOffset + i] >> 24) & 0xFF);
				rowBuffer[i * 4] = (byte)((colors[colorOffset + i] >> 16) & 0xFF);
				rowBuffer[i * 4 + 1] = (byte)((colors[colorOffset + i] >> 8) & 0xFF);
				rowBuffer[i * 4 + 2] = (byte)((colors[colorOffset + i]) & 0xFF);
			}
			this.pixelBlender.Blend32BitRow(surface.Bitmap,
					((y - surface.Bounds.Y1) * surface.surfaceWidth + (x - surface.Bounds.X1)) * 4,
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
				// The source is four bytes per pixel too: srcX 3 on row 2 of a 100-pixel-wide
				// source with Bounds.Y1 0 starts at (2 * 100 + 3) * 4 = 812.
				this.pixelBlender.Blend32BitRow(surface.Bitmap, 
					((((y + dstY) - surface.Bounds.Y1) * surface.surfaceWidth + (dstX - surface.Bounds.X1)) * 4),
					width, srcBuf, (((y + srcY - source.Bounds.Y1) * source.surfaceWidth + srcX) * 4), maskBuf, (maskOrigin + (y + srcY - source.Bounds.Y1) * maskOffset + srcOffset));
			}
		}
	}
}
