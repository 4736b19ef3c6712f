/*
 * Copies scanline coverage bytes straight into an 8-bit gray mask surface, one byte per pixel with
 * no blending, and exposes that same surface as the mask.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class ControlCollection : EmulatorEventArgs
	{
		private PdfGray8RenderingSurface surface;
		internal ControlCollection(PdfGray8RenderingSurface surface)
		{
			this.surface = surface;
		}

		internal override IMaskRenderingSurface GetMaskSurface()
		{
			return surface;
		}

		internal override void RenderScanline(PageDesigner scanline)
		{
			int lineOffset = scanline.SortAspect;
			int runCount = scanline.CleanDrive();
			int runIndex = 1;
			ProcessSite runLocation = scanline.previousLog[runIndex];
			while (runIndex <= runCount)
			{
				// Runs are numbered from 1 through the CleanDrive count; each copies activeWrapper
				// bytes from queryCollection at activeSyncObject to row times surfaceWidth plus
				// column, both relative to Bounds.
				Buffer.BlockCopy(scanline.queryCollection, runLocation.activeSyncObject, surface.Bitmap,
					(lineOffset - surface.Bounds.Y1) * surface.surfaceWidth + (runLocation.addressPosition - surface.Bounds.X1), runLocation.activeWrapper);
				runLocation = scanline.previousLog[++runIndex];
			}
		}
	}
}
