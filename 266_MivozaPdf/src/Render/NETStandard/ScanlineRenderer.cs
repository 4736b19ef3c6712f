/*
 * Drives a sweep: once PathRasterizer.BeginSweep succeeds, the scanline is sized to the cell x
 * range and each row from SweepScanline is blended, either with a solid color or with per-pixel
 * colors that a span generator writes into colorBuffer.
 */
using BitmapManager = Mivoza.Pdf.Render.NETStandard.BitmapManager;
namespace Mivoza.Pdf.Render.NetStandard
{
	internal class ScanlineRenderer
	{
		/// <summary>
		/// Reused for every span; each span's colors are written from index 0.
		/// </summary>
		private int[] colorBuffer = new int[65536];
		internal void RenderSolid(PathRasterizer rasterizer, Scanline scanline, ScanlineBlender blender, bool aliased)
		{
			if (rasterizer.BeginSweep())
			{
				scanline.Reset(rasterizer.cells.minX, rasterizer.cells.maxX);
				while (rasterizer.SweepScanline(scanline, aliased))
				{
					blender.BlendScanline(scanline);
				}
			}
		}
		internal void RenderGenerated(PathRasterizer rasterizer, Scanline scanline, ScanlineBlender blender, BitmapManager spanGenerator)
		{
			if (rasterizer.BeginSweep())
			{
				scanline.Reset(rasterizer.cells.minX, rasterizer.cells.maxX);
				spanGenerator.OpenDirectory();
				// Generated fills pass aliased as false, so they keep partial coverage.
				while (rasterizer.SweepScanline(scanline, false))
				{
					this.RenderSpans(scanline, blender, spanGenerator);
				}
			}
		}
		internal void RenderSpans(Scanline scanline, ScanlineBlender blender, BitmapManager spanGenerator)
		{
			int y = scanline.GetY();
			for (int count = scanline.GetSpanCount(), i = 1; i <= count; i++)
			{
				spanGenerator.SearchFile(this.colorBuffer, 0, scanline.spans[i].x, y, scanline.spans[i].length);
				blender.BlendSpan(scanline.spans[i].x, y, scanline.spans[i].length, this.colorBuffer, 0, scanline.coverage, scanline.spans[i].offset);
			}
		}
	}
}
