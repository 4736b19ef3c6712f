/*
 * Expands a Gray8 surface into four output bytes per pixel, repeating the gray value three times
 * and adding an opaque 255 as the fourth.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class OptionsEditor : DockingPaneInvoker
	{
		internal OptionsEditor(PdfGray8RenderingSurface stream)
			: base(stream)
		{
		}

		public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		{
			if (length == 0 || lastPosition == length)
			{
				return 0;
			}

			var cnt = (int) Math.Min(length - lastPosition, count);
			count = cnt;

			PdfGray8RenderingSurface stream = innerStream as PdfGray8RenderingSurface;

			while (count > 0)
			{
				// Position 9 is channel 1 of pixel 2, so it reads Bitmap[2].
				buffer[offset] = (lastPosition % 4 == 3) ? (Byte) 255 : stream.Bitmap[lastPosition/4];
				lastPosition += 1;
				count -= 1;
				offset += 1;
			}

			return cnt;
		}
	}
}
