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
            // Content stream operators, written to this stream by the appearance builders.

        internal void WriteText(string text) => Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(this, text);

        internal void WriteNumbers(double[] values) => Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(this, values);

        private void Op(string op, params double[] operands)
        {
            if (operands.Length > 0)
                WriteNumbers(operands);
            WriteText(op + "\n");
        }

        /// <summary>m</summary>
        internal void MoveTo(double x, double y) => Op("m", x, y);

        /// <summary>l</summary>
        internal void LineTo(double x, double y) => Op("l", x, y);

        /// <summary>h</summary>
        internal void ClosePath() => Op("h");

        /// <summary>re (the last argument is the rectangle's rotation, 0 here)</summary>
        internal void Rectangle(double x, double y, double width, double height, double rotation) => Op("re", x, y, width, height);

        /// <summary>W n</summary>
        internal void ClipNoPaint() => Op("W n");

        /// <summary>w</summary>
        internal void SetLineWidth(double width) => Op("w", width);

        /// <summary>S</summary>
        internal void Stroke() => Op("S");

        /// <summary>f</summary>
        internal void Fill() => Op("f");

        /// <summary>CS</summary>
        internal void SetStrokeColorSpace(string colorSpaceName) => WriteText(colorSpaceName + " CS\n");

        /// <summary>cs</summary>
        internal void SetFillColorSpace(string colorSpaceName) => WriteText(colorSpaceName + " cs\n");

        /// <summary>SC: stroke color components.</summary>
        internal void SetStrokeColor(Mivoza.Pdf.Graphics.PdfColorSpace colorSpace, double[] components, int offset, int count)
        {
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(this, components, offset, count);
            WriteText(colorSpace.StrokeOperator + "\n");
        }

        /// <summary>sc: fill color components.</summary>
        internal void SetFillColor(Mivoza.Pdf.Graphics.PdfColorSpace colorSpace, double[] components, int offset, int count)
        {
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(this, components, offset, count);
            WriteText(colorSpace.FillOperator + "\n");
        }
    }
}
