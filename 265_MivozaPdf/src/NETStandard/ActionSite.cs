/*
 * Computes Reed–Solomon error-correction symbols over a binary Galois field whose size and
 * primitive polynomial the caller supplies. Each SortCommand overload builds log and antilog
 * tables and multiplies out the generator polynomial with roots α¹ through α^eccCount. It then
 * divides the data by that polynomial in a shift register; the byte and short overloads differ
 * only in element type.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NETStandard;

internal class ActionSite
{
    /// <summary>
    /// The class has only static members, and the protected constructor blocks direct instances.
    /// </summary>
    protected ActionSite() { }

    /// <summary>
    /// Multiplies by adding logarithms modulo fieldSize − 1, the size of the multiplicative group.
    /// Zero has no logarithm, so it returns 0 first.
    /// </summary>
    private static int Multiply(int first, int second, int[] logTable, int[] expTable, int fieldSize)
    {
        if (first == 0 || second == 0)
            return 0;

        return expTable[(logTable[first] + logTable[second]) % (fieldSize - 1)];
    }


    public static byte[] SortCommand(byte[] data, int eccCount, int fieldSize, int primitive)
    {
        return SortCommand(data, data.Length, eccCount, fieldSize, primitive);
    }

    public static byte[] SortCommand(byte[] data, int dataLength, int eccCount, int fieldSize, int primitive)
    {
        int[] logTable = new int[fieldSize];
        int[] expTable = new int[fieldSize];

        logTable[0] = 1 - fieldSize;
        expTable[0] = 1;

        int index0 = 1;

        for (; index0 < fieldSize; index0++)
        {
            // Doubling multiplies by α; a result of fieldSize or more has overflowed, so an XOR
            // with primitive reduces it. With fieldSize 8 and primitive 11, the powers are 1, 2,
            // 4, 3, 6, 7, 5, 1; the last one wraps around and sets logTable[1] to 7, which is 0
            // modulo 7.
            expTable[index0] = expTable[index0 - 1] * 2;
            if (expTable[index0] >= fieldSize)
                expTable[index0] = expTable[index0] ^ primitive;

            logTable[expTable[index0]] = index0;
        }

        int[] generator = new int[eccCount + 1];
        generator[0] = 1;

        index0 = 1;
        for (; index0 <= eccCount; index0++)
            generator[index0] = 0;

        index0 = 1;
        int index1;

        // Each pass multiplies by (x + α^i), shifting the coefficients up one degree. generator[0]
        // ends as the constant term and generator[eccCount] as the leading 1.
        for (; index0 <= eccCount; index0++)
        {
            generator[index0] = generator[index0 - 1];

            index1 = index0 - 1;
            for (; index1 >= 1; index1--)
                generator[index1] = generator[index1 - 1] ^ Multiply(generator[index1], expTable[index0], logTable, expTable, fieldSize);

            generator[0] = Multiply(generator[0], expTable[index0], logTable, expTable, fieldSize);
        }

        byte[] retVal = new byte[eccCount + 1];

        index0 = 0;
        for (; index0 < dataLength; index0++)
        {
            // feedback is the leading remainder coefficient plus the next data symbol. The
            // remainder shifts one place and adds feedback times the generator's coefficients,
            // highest non-leading one first. The never-written last entry stays 0 and is shifted
            // in at the low end.
            int feedback = retVal[0] ^ data[index0];

            index1 = 0;
            for (; index1 < eccCount; index1++)
                retVal[index1] = (byte)(retVal[index1 + 1] ^ Multiply(feedback, generator[eccCount - index1 - 1], logTable, expTable, fieldSize));
        }

        // The first eccCount entries are the check symbols, highest degree first; the final entry
        // is always 0.
        return retVal;
    }

    /// <summary>
    /// Same algorithm with short elements, for fields whose symbols do not fit in a byte.
    /// </summary>
    public static short[] SortCommand(short[] data, int dataLength, int eccCount, int fieldSize, int primitive)
    {
        int[] logTable = new int[fieldSize];
        int[] expTable = new int[fieldSize];

        logTable[0] = 1 - fieldSize;
        expTable[0] = 1;

        int index0 = 1;

        for (; index0 < fieldSize; index0++)
        {
            expTable[index0] = expTable[index0 - 1] * 2;
            if (expTable[index0] >= fieldSize)
                expTable[index0] = expTable[index0] ^ primitive;

            logTable[expTable[index0]] = index0;
        }

        int[] generator = new int[eccCount + 1];
        generator[0] = 1;

        index0 = 1;
        for (; index0 <= eccCount; index0++)
            generator[index0] = 0;

        index0 = 1;
        int index1;

        for (; index0 <= eccCount; index0++)
        {
            generator[index0] = generator[index0 - 1];

            index1 = index0 - 1;
            for (; index1 >= 1; index1--)
                generator[index1] = generator[index1 - 1] ^ Multiply(generator[index1], expTable[index0], logTable, expTable, fieldSize);

            generator[0] = Multiply(generator[0], expTable[index0], logTable, expTable, fieldSize);
        }

        short[] retVal = new short[eccCount + 1];

        index0 = 0;
        for (; index0 < dataLength; index0++)
        {
            int feedback = retVal[0] ^ data[index0];

            index1 = 0;
            for (; index1 < eccCount; index1++)
                retVal[index1] = (short)(retVal[index1 + 1] ^ Multiply(feedback, generator[eccCount - index1 - 1], logTable, expTable, fieldSize));
        }

        return retVal;
    }
}
