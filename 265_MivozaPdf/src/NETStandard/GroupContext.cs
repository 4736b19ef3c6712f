// Missing from the shipped part: written for the build from its callers. A little-endian binary
// reader over a stream (the layout of Windows font metric files).
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class GroupContext
    {
        internal GroupContext(Stream stream)
        {
            BaseStream = stream;
        }

        /// <summary>The underlying stream.</summary>
        internal Stream BaseStream { get; }

        /// <summary>Reads count bytes; fewer at the end of the stream.</summary>
        internal byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = BaseStream.Read(buffer, read, count - read);
                if (n <= 0)
                    break;
                read += n;
            }
            if (read < count)
                Array.Resize(ref buffer, read);
            return buffer;
        }

        private int NextByte()
        {
            int b = BaseStream.ReadByte();
            if (b < 0)
                throw new EndOfStreamException();
            return b;
        }

        /// <summary>Reads a BYTE.</summary>
        internal int ReadByte() => NextByte();

        /// <summary>Reads a little-endian WORD.</summary>
        internal ushort ReadUInt16()
        {
            int lo = NextByte();
            int hi = NextByte();
            return (ushort)(lo | (hi << 8));
        }

        /// <summary>Reads a little-endian signed 16-bit value.</summary>
        internal short ReadInt16() => (short)ReadUInt16();

        /// <summary>Reads a little-endian DWORD.</summary>
        internal uint ReadUInt32()
        {
            uint lo = ReadUInt16();
            uint hi = ReadUInt16();
            return lo | (hi << 16);
        }
    }
}
