/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 code units, returning zero for null.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	internal sealed class TreeNodeLayout
	{
		internal static uint DisconnectServer(string text)
		{
			uint num = 0U;
			if (text != null)
			{
				// An empty string returns this offset basis unchanged; each step XORs one char,
				// then multiplies with wrapping uint arithmetic.
				num = 2166136261U;
				for (int i = 0; i < text.Length; i++)
				{
					num = ((uint)text[i] ^ num) * 16777619U;
				}
			}
			return num;
		}
	}
}
