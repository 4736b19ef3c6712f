/*
 * Streams a ContextTable's pixel bytes in R,G,B,A order by reading each stored A,R,G,B group one
 * byte ahead and wrapping the last channel back to alpha.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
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

			while (count > 0)
			{
				var channel = (int) (lastPosition % 4);
				// Channel 3 takes the byte three back, e.g. position 7 reads bitmap[4], which is
				// pixel 1's alpha.
				buffer[offset] = stream.Bitmap[lastPosition + (channel == 3 ? -3 : 1)];

				count -= 1;
				offset += 1;
				lastPosition += 1;
			}

			return cnt;
		}
	}
}
