/*
 * Base for objects that put Scanline coverage onto a surface; here each virtual method does
 * nothing, and subclasses such as IntSurfaceBlender do the pixel work through pixelBlender.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;
namespace Mivoza.Pdf.Render.NetStandard
{
	internal class ScanlineBlender
	{
		internal ConfigManager pixelBlender;
		internal bool isActive;
		public ScanlineBlender()
		{
		}
		internal virtual void BlendScanline(Scanline scanline)
		{
		}
		internal virtual void BlendSpan(int x, int y, int length, int[] colors, int colorOffset, byte[] coverage, int coverageOffset)
		{
		}
		internal virtual void BlendSurface(PdfRenderingSurface source, int sourceX, int sourceY, int width, int height, int x, int y, IMaskRenderingSurface mask, int maskOffset)
		{
		}
	}
}
