/*
 * Turns a byte string of ASCII digits into one output byte per digit pair for DataMatrix Numeric
 * encoding, overriding AllocatePath from ProjectContext. Null input returns null.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard
{
    internal class ResourceSerializer : ProjectContext
    {
        internal ResourceSerializer()
            : base()
        {
        }

        internal override byte[] AllocatePath(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            byte[] digits = data;
            // Odd-length input gets a leading '0' (48) so the digits pair up, turning "123" into
            // "0123".
            if (digits.Length % 2 == 1)
            {
                digits = new byte[data.Length + 1];
                digits[0] = 48;
                Array.Copy(data, 0, digits, 1, data.Length);
            }
            byte[] result = new byte[digits.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                // Any byte outside '0' to '9' throws, and the reported position is the index in
                // the padded array.
                if (digits[2 * i] < 48 || digits[2 * i] > 57)
                {
                    throw new PdfBarcodeException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (2 * i).ToString());
                }
                if (digits[2 * i + 1] < 48 || digits[2 * i + 1] > 57)
                {
                    throw new PdfBarcodeException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (2 * i + 1).ToString());
                }
                // Each pair becomes tens * 10 + units + 130, so "42" gives 172 and "00" gives 130.
                result[i] = (byte)((digits[2 * i] - 48) * 10 + (digits[2 * i + 1] - 48) + 130);
            }
            return result;
        }
    }
}
