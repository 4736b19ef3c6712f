// Missing from the shipped part: written for the build from its callers. The base of the
// library's streams (memory, block, buffered, sub-streams): a seekable System.IO.Stream that can
// also peek at the next byte, copy itself out whole, and be cloned.
using System;
using System.IO;

namespace Mivoza.Pdf.Core
{
    public abstract class PdfStream : Stream
    {
        /// <summary>The next byte without moving past it, or -1 at the end.</summary>
        public virtual int Peek()
        {
            long position = Position;
            int b = ReadByte();
            if (b >= 0)
                Position = position;
            return b;
        }

        /// <summary>Writes the whole content, from the start, to the stream.</summary>
        public virtual void WriteTo(Stream stream)
        {
            long position = Position;
            Position = 0;
            CopyTo(stream);
            Position = position;
        }

        public virtual PdfStream Clone()
        {
            return new PdfMemoryStream(ToArray());
        }

        /// <summary>The whole content as an array.</summary>
        public virtual byte[] ToArray()
        {
            using (var ms = new MemoryStream())
            {
                WriteTo(ms);
                return ms.ToArray();
            }
        }
    }
}
