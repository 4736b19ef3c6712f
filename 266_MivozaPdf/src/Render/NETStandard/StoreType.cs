/*
 * Exposes a bilevel surface's packed bitmap as a stream of raw bytes, one bit per pixel, copied
 * through unchanged.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class StoreType : ToolboxTable
	{
		internal StoreType(PdfBlackWhiteRenderingSurface surface)
			: base(surface)
		{
			// Each row rounds up to whole bytes: width 10 takes (10+7)/8 = 2 bytes, so a 10×3
			// surface is 6 bytes.
			length = ((surface.w + 7)/8)*surface.h;
		}

		public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		{
			if (length == 0 || lastPosition == length)
			{
				return 0;
			}

			var cnt = (int) Math.Min(length - lastPosition, count);

			Array.Copy((innerStream as PdfBlackWhiteRenderingSurface).Bitmap, (int) lastPosition, buffer, offset, cnt);
			lastPosition += cnt;
			return cnt;
		}
	}
}
