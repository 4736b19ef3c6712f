/*
 * Exposes a Gray8 surface's bitmap as a readable stream of one byte per pixel, copied through
 * unchanged in chunks of at most count bytes.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class ConditionSettings : ToolboxTable
	{
		internal ConditionSettings(PdfGray8RenderingSurface surface)
			: base(surface)
		{
			// One byte per pixel, so a 10×4 surface streams 40 bytes.
			length = surface.w*surface.h;
		}

		public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		{
			if (length == 0 || lastPosition == length)
			{
				return 0;
			}

			var cnt = (int) Math.Min(length - lastPosition, count);

			Array.Copy((innerStream as PdfGray8RenderingSurface).Bitmap, (int) lastPosition, buffer, offset, cnt);
			lastPosition += cnt;
			return cnt;
		}
	}
}
