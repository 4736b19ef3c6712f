/*
 * Expands a BGR surface into R,G,B,A bytes, four per pixel, with alpha always 255.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	partial class StubEditor : DockingPaneInvoker
	{
		internal StubEditor(PdfBgrRenderingSurface stream)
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

			PdfBgrRenderingSurface stream = innerStream as PdfBgrRenderingSurface;

			// Maps the stream position to a source pixel: position 6 is pixel 1, so nextElm is 3
			// and channel is 2, which reads source[3], that pixel's first stored byte.
			Int32 nextElm = (int) (lastPosition/4)*3;
			Int32 channel = (int) (lastPosition%4);
			while (count > 0)
			{
				buffer[offset] = channel == 3 ? (Byte) 255 : stream.Bitmap[nextElm + 2 - channel];
				channel++;
				if (channel == 4)
				{
					channel = 0;
					nextElm += 3;
				}
				count -= 1;
				offset += 1;
			}

			lastPosition += cnt;
			return cnt;
		}
	}
}
