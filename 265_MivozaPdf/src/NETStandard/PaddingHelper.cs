/*
 * Pads a fixed-size byte buffer and reads the padding back, where each padding byte holds the
 * padding count.
 */
namespace Mivoza.Pdf.NETStandard
{
    internal class PaddingHelper
    {
        /// <summary>
        /// Fills bytes from passwordLength to the end with their count. Example: a 16-byte buffer
        /// with 13 used gets three bytes of 3.
        /// </summary>
        internal int ApplyPadding(byte[] passwordBytes, int passwordLength)
        {
            byte paddingValue = (byte)(passwordBytes.Length - passwordLength);

            for (int i = passwordLength; i < passwordBytes.Length; i++)
            {
                passwordBytes[i] = paddingValue;
            }

            return paddingValue;
        }

        /// <summary>
        /// Reads the last byte as the count; a count not below the length yields the full length,
        /// and a mismatching byte inside the run replaces the count with the length minus its
        /// distance from the end.
        /// </summary>
        internal int DetectPaddingLength(byte[] passwordBytes)
        {
            int pad = passwordBytes[passwordBytes.Length - 1] & 0xff;

            if (pad < passwordBytes.Length)
            {
                for (int i = 1; i <= pad; i++)
                {
                    if (passwordBytes[passwordBytes.Length - i] != pad)
                    {
                        pad = passwordBytes.Length - i;
                    }
                }
            }
            else
            {
                pad = passwordBytes.Length;
            }

            return pad;
        }
    }
}
