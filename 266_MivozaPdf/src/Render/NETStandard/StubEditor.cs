using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	/// <summary>
	/// Widens each BGR pixel to RGB plus an opaque alpha of 255; stream positions count four bytes
	/// per pixel.
	/// </summary>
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

			// Output byte position 40 is pixel 10, which starts at source byte 30.
			Int32 nextElm = (int) (lastPosition/4)*3;
			while (count > 0)
			{
				buffer[offset + 0] = stream.Bitmap[nextElm + 2];
				buffer[offset + 1] = stream.Bitmap[nextElm + 1];
				buffer[offset + 2] = stream.Bitmap[nextElm + 0];
				buffer[offset + 3] = 255;
				nextElm += 3;
				count -= 4;
				offset += 4;
			}

			lastPosition += cnt;
			return cnt;
		}
	}
}
