/*
 * Streams a BGRA byte surface: Read swaps the first and third byte of each pixel to give R,G,B,A,
 * while ReadByte and ToArray hand back the stored bytes in stored order.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class PluginOptions : DockingPaneInvoker
	{
		private PdfBgraByteRenderingSurface iForm;

		internal PluginOptions(PdfBgraByteRenderingSurface stub)
			: base(stub)
		{
			iForm = stub;
		}

		public override Int32 ReadByte()
		{
			// Returns -1 once lastPosition reaches length, the Stream convention for end of data.
			return (this.length == 0 || this.lastPosition == this.length)
				? -1
				: (Int32) iForm.Bitmap[this.lastPosition++];
		}

		public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		{
			if (length == 0 || lastPosition == length)
			{
				return 0;
			}
			var cnt = (int) Math.Min(length - lastPosition, count);
			count = cnt;
			while (count > 0)
			{
				var channel = (int) (lastPosition % 4);
				// Channel 0 reads two ahead and channel 2 two back; e.g. position 4 reads
				// Bitmap[6].
				buffer[offset] = iForm.Bitmap[lastPosition + (channel == 0 ? 2 : channel == 2 ? -2 : 0)];
				count -= 1;
				offset += 1;
				lastPosition += 1;
			}
			return cnt;
		}

		public override byte[] ToArray()
		{
			return iForm.Bitmap;
		}
	}
}
