using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	/// <summary>
	/// Stream over a BGR surface returning RGB; length is three bytes per pixel.
	/// </summary>
	internal partial class MethodLayout : ToolboxTable
	{
		#region  Constructor  .

		internal MethodLayout(PdfBgrRenderingSurface surface)
			: base(surface)
		{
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
			Byte temp = 0;
			// Swaps within each chunk counted from offset, so lastPosition and each read must stay
			// on a three-byte pixel boundary or channels shift.
			for (var i = offset; i < offset + cnt - 2; i += 3)
			{
				temp = buffer[i];
				buffer[i] = buffer[i + 2];
				buffer[i + 2] = temp;
			}
			lastPosition += cnt;
			return cnt;
		}

		#endregion
	}
}
