/*
 * Turns bytes into Data Matrix ASCII-mode codewords. Adjacent digit pairs share one codeword,
 * other bytes below 127 become their value plus one, and all other bytes go out as an upper-shift
 * codeword followed by the byte minus 127. Null input returns null.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal class DataMatrixAsciiEncoder : DataMatrixEncoder
    {
        internal DataMatrixAsciiEncoder()
            : base()
        {
        }

        internal override byte[] Encode(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            MemoryStream output = new MemoryStream();
            

            for (int index = 0; index < data.Length; index++)
            {
                if (data[index] < 127)
                {
                    bool encoded = false;

                    
                    // Two consecutive digits pack into 130 plus their two-digit value, so '4' '2'
                    // gives 172; index then skips the second digit.
                    if ((data[index] >= 0x30) && (data[index] <= 0x39) && ((index + 1) < data.Length) && (data[index + 1] >= 0x30) && (data[index + 1] <= 0x39))
                    {
                        byte digitPair = (byte)(130 + (data[index] - 0x30) * 10 + (data[index + 1] - 0x30));
                        output.WriteByte(digitPair);

                        index++;

                        encoded = true;
                    }

                    if (!encoded)
                    {
                        output.WriteByte((byte)(data[index] + 1));
                    }
                }
                else
                {
                    // Upper shift 235 comes before the byte minus 128 plus one, so 200 becomes
                    // 235, 73.
                    output.WriteByte(235);
                    output.WriteByte((byte)((data[index] - 128) + 1));
                }
            }

            return output.ToArray();

        }
    }
}
