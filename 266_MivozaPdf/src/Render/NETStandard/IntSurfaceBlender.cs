/*
 * Blends coverage-weighted colors into a surface of one int per pixel through the inherited
 * pixelBlender.Blend32BitRow, turning surface coordinates into bitmap indices with Bounds and with
 * childWindow as the row stride. A solid color is packed once and repeated in colorRow, so solid
 * scanlines and per-pixel color spans go through the same call. BlendSurface copies rows from
 * another int surface, weighted by a gray mask or by full coverage.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;
namespace Mivoza.Pdf.Render.NetStandard
{
	internal class IntSurfaceBlender : ScanlineBlender
	{
		private PdfIntRenderingSurface surface;
		private int color;
		/// <summary>
		/// 16384 copies of the packed color, read from index 0 for each span of a solid fill.
		/// </summary>
		private int[] colorRow;
		private const int ColorRowLength = 16384;
		internal IntSurfaceBlender(PdfIntRenderingSurface surface, byte[] color)
		{
			this.surface = surface;
			if (color != null)
			{
				// Byte 3 goes to the top 8 bits, followed by bytes 0, 1 and 2; bytes 10,20,30,255
				// give 0xFF0A141E.
				this.color = (color[3] << 24) + (color[0] << 16) + (color[1] << 8) + color[2];
				this.colorRow = new int[ColorRowLength];
				for (int i = 0; i < ColorRowLength; i++)
				{
					this.colorRow[i] = this.color;
				}
			}
		}
		internal override void BlendScanline(Scanline scanline)
		{
			int y = scanline.GetY();
			// Scanline spans are 1-based, so i runs from 1 to count.
			for (int count = scanline.GetSpanCount(), i = 1; i <= count; i++)
			{
				CoverageSpan span = scanline.spans[i];
				// The destination index is (y - Y1) * childWindow + (x - X1); with Y1=20, X1=10
				// and childWindow=100, a span at 15,22 starts at 205.
				this.pixelBlender.Blend32BitRow(this.surface.Bitmap, (y - this.surface.Bounds.Y1) * this.surface.childWindow + (span.x - this.surface.Bounds.X1), span.length, this.colorRow, 0, scanline.coverage, span.offset);
			}
		}
		internal override void BlendSpan(int x, int y, int length, int[] colors, int colorOffset, byte[] coverage, int coverageOffset)
		{
			this.pixelBlender.Blend32BitRow(this.surface.Bitmap, (y - this.surface.Bounds.Y1) * this.surface.childWindow + (x - this.surface.Bounds.X1), length, colors, colorOffset, coverage, coverageOffset);
		}
		internal override void BlendSurface(PdfRenderingSurface source, int sourceX, int sourceY, int width, int height, int x, int y, IMaskRenderingSurface mask, int maskOffset)
		{
			int[] sourcePixels = (source as PdfIntRenderingSurface).Bitmap;
			int maskX = sourceX;
			int maskStride = source.childWindow;
			byte[] maskPixels;
			if (mask == null)
			{
				// Without a mask a single row of 255 is built, and stride 0 makes every row reuse
				// it, so source pixels blend at full weight.
				maskX = 0;
				maskStride = 0;
				maskPixels = new byte[source.childWindow];
				for (int i = 0; i < source.childWindow; i++)
				{
					maskPixels[i] = byte.MaxValue;
				}
			}
			else
			{
				maskPixels = (mask as PdfGray8RenderingSurface).Bitmap;
			}
			for (int row = 0; row < height; row++)
			{
				this.pixelBlender.Blend32BitRow(this.surface.Bitmap, (row + y - this.surface.Bounds.Y1) * this.surface.childWindow + (x - this.surface.Bounds.X1), width, sourcePixels, (row + sourceY - source.Bounds.Y1) * source.childWindow + sourceX, maskPixels, row * maskStride + maskX);
			}
		}
	}
}
