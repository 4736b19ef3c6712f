/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 chars.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    sealed class DialogService
    {
        internal static uint FreeForm(string text)
        {
            uint hash = default(uint);

            // Null returns zero, while an empty string returns the offset basis unchanged.
            if (text != null)
            {
                hash = 2166136261;

                // FNV-1a hash function
                for (int index = 0; index < text.Length; index++)
                {
                    // uint multiplication wraps modulo 2^32 unless the build is checked.
                    hash = ((uint)(text[index]) ^ hash) * 16777619;
                }
            }

            return hash;
        }
    }
}
