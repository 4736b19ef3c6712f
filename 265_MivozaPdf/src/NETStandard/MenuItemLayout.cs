/*
 * Computes the 32-bit FNV-1a hash over a string's UTF-16 chars, one char per step, and returns 0
 * for null.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal sealed class MenuItemLayout
	{
		internal static uint FnvHash(string text)
		{
			uint result = 0U;
			if (text != null)
			{
				result = 2166136261U;
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					// uint multiplication wraps modulo 2^32; for "A", (2166136261 ^ 65) * 16777619
					// gives 3289118412.
					result = ((uint)c ^ result) * 16777619U;
				}
			}
			return result;
		}
	}
}
