// Missing from the shipped part: written for the build from its callers (LzwFilter).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>Reads big-endian (most significant bit first) codes of any width from a stream.</summary>
    partial class BitStreamReader
    {
        private global::System.IO.Stream source;
        private int buffer;
        private int bitsInBuffer;

        internal void ExtractProcess(global::System.IO.Stream stream)
        {
            source = stream;
            buffer = 0;
            bitsInBuffer = 0;
            NoMoreData = false;
        }

        /// <summary>The next <paramref name="count"/> bits, or -1 when the data ends.</summary>
        internal int ReadBits(int count)
        {
            while (bitsInBuffer < count)
            {
                int b = source.ReadByte();
                if (b < 0)
                {
                    NoMoreData = true;
                    return -1;
                }
                buffer = (buffer << 8) | b;
                bitsInBuffer += 8;
            }
            int value = (buffer >> (bitsInBuffer - count)) & ((1 << count) - 1);
            bitsInBuffer -= count;
            buffer &= (1 << bitsInBuffer) - 1;
            return value;
        }

        internal bool NoMoreData { get; set; }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    partial class BitStreamReader
    {
        internal BitStreamReader() { }
        internal BitStreamReader(global::System.IO.Stream stream) { ExtractProcess(stream); }
        /// <summary>Starts reading again from the stream's current position.</summary>
        internal void Init() { buffer = 0; bitsInBuffer = 0; NoMoreData = false; }
        /// <summary>Drops the bits left in the current byte.</summary>
        internal void ByteAlign() { bitsInBuffer -= bitsInBuffer % 8; buffer &= (1 << bitsInBuffer) - 1; }
    }
}
