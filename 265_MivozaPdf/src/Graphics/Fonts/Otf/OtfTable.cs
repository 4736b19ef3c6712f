// Missing from the shipped part: written for the build from its callers. The base of every
// OpenType table: its tag, the validity flag that the readers clear on a short read, and the
// big-endian readers that the table parsers share (each one under the names its callers use).
using System.IO;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    public class OtfTable
    {
        /// <summary>The table tag as a big-endian number ('head' is 0x68656164).</summary>
        protected internal int tag;

        /// <summary>Cleared by any reader that runs out of data.</summary>
        internal bool isValid = true;

        public int Tag => tag;

        internal bool IsValid
        {
            get => isValid;
            set => isValid = value;
        }

        /// <summary>The raw bytes of a table that is kept unparsed.</summary>
        internal byte[] tableData;

        private static int ReadByteOrInvalidate(Stream stream, ref bool valid)
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                valid = false;
                return 0;
            }
            return b;
        }

        /// <summary>Reads a uint8.</summary>
        internal static byte ReadUInt8(Stream stream, ref bool valid) => (byte)ReadByteOrInvalidate(stream, ref valid);

        /// <summary>Reads a big-endian uint16.</summary>
        internal static ushort ReadUInt16(Stream stream, ref bool valid)
        {
            int hi = ReadByteOrInvalidate(stream, ref valid);
            int lo = ReadByteOrInvalidate(stream, ref valid);
            return (ushort)((hi << 8) | lo);
        }

        internal static ushort AttachDeployment(Stream stream, ref bool valid) => ReadUInt16(stream, ref valid);

        /// <summary>Reads a big-endian int16 (also FWORD).</summary>
        internal static short ReadInt16(Stream stream, ref bool valid) => (short)ReadUInt16(stream, ref valid);

        internal static short DetachStore(Stream stream, ref bool valid) => ReadInt16(stream, ref valid);

        /// <summary>Reads a big-endian uint32.</summary>
        internal static uint ReadUInt32(Stream stream, ref bool valid)
        {
            uint hi = ReadUInt16(stream, ref valid);
            uint lo = ReadUInt16(stream, ref valid);
            return (hi << 16) | lo;
        }

        internal static uint PrintDirectory(Stream stream, ref bool valid) => ReadUInt32(stream, ref valid);

        /// <summary>Reads a 16.16 fixed-point number.</summary>
        internal static double ReadFixed(Stream stream, ref bool valid) => (int)ReadUInt32(stream, ref valid) / 65536.0;

        /// <summary>Fills the array with big-endian uint16 values.</summary>
        internal static void ReadUInt16Array(Stream stream, ushort[] values, ref bool valid)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = ReadUInt16(stream, ref valid);
        }

        internal static void ReplaceAssistant(Stream stream, ushort[] values, ref bool valid) => ReadUInt16Array(stream, values, ref valid);

        /// <summary>Fills the array with big-endian uint32 values.</summary>
        internal static void ReadUInt32Array(Stream stream, uint[] values, ref bool valid)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = ReadUInt32(stream, ref valid);
        }

        /// <summary>Fills the array with bytes.</summary>
        internal static void ReadBytes(Stream stream, byte[] values, ref bool valid)
        {
            int read = 0;
            while (read < values.Length)
            {
                int n = stream.Read(values, read, values.Length - read);
                if (n <= 0)
                {
                    valid = false;
                    return;
                }
                read += n;
            }
        }
    }
}
