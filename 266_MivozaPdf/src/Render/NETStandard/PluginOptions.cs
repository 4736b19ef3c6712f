using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	/// <summary>
	/// Stream over a BGRA byte surface that returns red, green, blue, alpha by swapping the first
	/// and third bytes of each pixel.
	/// </summary>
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
			// ReadByte returns raw stored bytes without the swap that Read applies.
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
				buffer[offset + 0] = iForm.Bitmap[lastPosition + 2];
				buffer[offset + 1] = iForm.Bitmap[lastPosition + 1];
				buffer[offset + 2] = iForm.Bitmap[lastPosition + 0];
				buffer[offset + 3] = iForm.Bitmap[lastPosition + 3];
				count -= 4;
				offset += 4;
				lastPosition += 4;
			}
			return cnt;
		}

		public override byte[] ToArray()
		{
			// Returns the surface's own array, not a copy.
			return iForm.Bitmap;
		}
	}
}
