/*
 * Exposes a grayscale byte surface as a stream of its raw bitmap bytes, one per pixel, copied in
 * chunks no longer than count or the bytes left.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class OutlineInfo : ToolboxTable
	{
		internal OutlineInfo(PdfGrayscaleByteRenderingSurface stub)
			: base(stub)
		{
			// One byte per pixel, e.g. an 8×8 surface gives 64.
			length = stub.w*stub.h;
		}

		public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		{
			if (length == 0 || lastPosition == length)
			{
				return 0;
			}

			var cnt = (int) Math.Min(length - lastPosition, count);

			Array.Copy((innerStream as PdfGrayscaleByteRenderingSurface).Bitmap, (int) lastPosition, buffer, offset,
				cnt);
			lastPosition += cnt;
			return cnt;
		}
	}
}
