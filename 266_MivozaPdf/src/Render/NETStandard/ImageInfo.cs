/*
 * Fills count bytes of buffer, starting at offset, with one value.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
	class ImageInfo
	{
		public ImageInfo ()
		{
		}

		internal static void AllocatePath(byte[] buffer, int offset, byte value, int count)
		{
			for (int i = 0; i < count; i++)
				buffer[offset + i] = value;
		}
	}
}
