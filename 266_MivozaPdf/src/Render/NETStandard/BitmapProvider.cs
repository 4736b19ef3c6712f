using System;

namespace Mivoza.Pdf.Render.NetStandard
{
	/// <summary>
	/// Stream over a ContextTable that returns stored alpha-first pixels as red, green, blue,
	/// alpha.
	/// </summary>
	internal partial class BitmapProvider : DockingPaneInvoker
	{
		internal BitmapProvider(ContextTable stream)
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

			ContextTable stream = innerStream as ContextTable;

			// Moves four bytes per step, so count and lastPosition are taken to be multiples of
			// four; otherwise the loop writes past cnt.
			while (count > 0)
			{
				buffer[offset + 0] = stream.Bitmap[lastPosition + 1];
				buffer[offset + 1] = stream.Bitmap[lastPosition + 2];
				buffer[offset + 2] = stream.Bitmap[lastPosition + 3];
				buffer[offset + 3] = stream.Bitmap[lastPosition + 0];

				count -= 4;
				offset += 4;
				lastPosition += 4;
			}

			return cnt;
		}
	}
}
