/*
 * Streams a ViewDictionary's packed ints as R,G,B,A bytes by taking each int apart in a fixed
 * shift order.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class ControlTable : DockingPaneInvoker
	{
		#region  Variables blocks  .

		private Byte[] generatedIdx;
		private Int32 genIdx;
		private Int32 nextInfo;

		#endregion

		#region  Constructor  .

		internal ControlTable(ViewDictionary stream)
			: base(stream)
		{
			genIdx = nextInfo = 0;
			// ViewDictionary packs B<<24, G<<16, R<<8 and A, so shifting by 8, 16, 24 and 0 gives
			// R, G, B, A; e.g. 0x03020104 reads as 1, 2, 3, 4.
			generatedIdx = new Byte[] {8, 16, 24, 0};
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

			ViewDictionary stream = innerStream as ViewDictionary;

			while (count > 0)
			{
				buffer[offset] = (Byte) ((stream.Bitmap[nextInfo] >> generatedIdx[genIdx]) & 0xff);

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
