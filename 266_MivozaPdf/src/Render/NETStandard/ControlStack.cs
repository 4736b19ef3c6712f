/*
 * Streams an int-per-pixel surface as bytes, splitting each int by a shift table so that bits
 * 16–23, 8–15, 0–7 and then 24–31 come out in turn.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class ControlStack : DockingPaneInvoker
	{
		#region  Variables blocks  .

		private Byte[] generatedIdx;
		private Int32 genIdx;
		private Int32 nextInfo;

		#endregion

		#region  Constructor  .

		internal ControlStack(PdfArgbIntRenderingSurface stream)
			: base(stream)
		{
			genIdx = nextInfo = 0;
			// Shift amounts in output order; e.g. 0x11223344 yields 0x22, 0x33, 0x44, 0x11.
			generatedIdx = new Byte[] {16, 8, 0, 24};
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
			count = cnt;

			var stream = innerStream as PdfArgbIntRenderingSurface;

			while (count > 0)
			{
				buffer[offset] = (Byte) ((stream.Bitmap[nextInfo] >> generatedIdx[genIdx]) & 0xff);

				// genIdx and nextInfo move only here, in step with lastPosition, so the int index
				// and the byte within it carry over between calls.
				genIdx++;
				if (genIdx == 4)
				{
					genIdx = 0;
					nextInfo++;
				}

				count -= 1;
				offset += 1;
			}
			lastPosition += cnt;
			return cnt;
		}

		#endregion
	}
}
