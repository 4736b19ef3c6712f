/*
 * Encodes bytes in Data Matrix Base 256 mode: a latch codeword 231, a one- or two-byte length
 * field, then the raw data. Every codeword after the latch is then scrambled with a position-based
 * pseudo-random value.
 */
namespace Mivoza.Pdf.NETStandard
{
    internal class DataMatrixBase256Encoder : DataMatrixEncoder
    {
        internal DataMatrixBase256Encoder()
            : base()
        {
        }

        /// <summary>
        /// Adds ((149 * (position + 1)) mod 255) + 1 and wraps results above 255 by subtracting
        /// 256. Position 1 adds 44, so 5 becomes 49 and 230 becomes 18.
        /// </summary>
        private byte Randomize(int value, int position)
        {
            int pseudoRandom = ((149 * (position + 1)) % 255) + 1;

            int result = value + pseudoRandom;

            if (result <= 255)
            {
                return (byte)result;
            }
            else
            {
                return (byte)(result - 256);
            }
        }


        internal override byte[] Encode(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            int lengthBytes = 1;

            // Lengths up to 249 fit in one byte; longer data uses two, so a length of 300 gives
            // 250 then 50.
            if (data.Length > 249)
            {
                lengthBytes++;
            }

            byte[] output = new byte[1 + lengthBytes + data.Length];

            output[0] = 231;

            if (data.Length <= 249)
            {
                output[1] = (byte)data.Length;
            }
            else
            {
                output[1] = (byte)((data.Length / 250) + 249);
                output[2] = (byte)(data.Length % 250);
            }

            System.Array.Copy(data, 0, output, 1 + lengthBytes, data.Length);

            // The index starts at 1 so the latch stays unscrambled, and the loop index is passed
            // as the position.
            for (int index = 1; index < output.Length; index++)
            {
                output[index] = Randomize(output[index], index);
            }

            return output;
        }
    }
}
