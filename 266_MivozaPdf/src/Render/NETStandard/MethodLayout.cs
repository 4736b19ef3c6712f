/*
 * Streams a BGR surface as RGB at three bytes per pixel: a block copy brings in the raw bytes,
 * then the first and third byte of each pixel are swapped in the output.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class MethodLayout : ToolboxTable
	{
		#region  Constructor  .

		internal MethodLayout(PdfBgrRenderingSurface surface)
			: base(surface)
		{
			// Three bytes per pixel with no row padding.
			length = surface.w*surface.h*3;
		}

		#endregion

		#region .  Methods  .

		public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		{
			if (length == 0 || lastPosition == length)
			{
				return 0;
			}

			var cnt = (int) Math.Min(length - lastPosition, count);

			Array.Copy((innerStream as PdfBgrRenderingSurface).Bitmap, (int) lastPosition, buffer, offset, cnt);

			//switch to RGB
			// Channels are placed by absolute position, so reads may start and end mid-pixel.
			var source = (innerStream as PdfBgrRenderingSurface).Bitmap;
			for (var i = 0; i < cnt; i++)
			{
				var p = (int) lastPosition + i;
				// Position 3 is pixel 1's first byte and takes source[5]; position 5 takes
				// source[3]; middle bytes stay as copied.
				if (p % 3 == 0)
				{
					buffer[offset + i] = source[p + 2];
				}
				else if (p % 3 == 2)
				{
					buffer[offset + i] = source[p - 2];
				}
			}
			lastPosition += cnt;
			return cnt;
		}

		#endregion
	}
}
