// Missing from the shipped part: written for the build from its callers. The stream a PDF is
// written to: it passes bytes to the target stream, counts the position (the cross-reference
// offsets are taken from it), and writes tokens (text, integers and numbers, each number followed
// by a space) as the object writers ask.
using System;
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{
    internal sealed class PdfOutputStream : Stream
    {
        private readonly Stream target;
        private readonly long start;
        private long written;

        internal PdfOutputStream(Stream target)
        {
            this.target = target ?? throw new ArgumentNullException(nameof(target));
            start = target.CanSeek ? target.Position : 0;
        }

        internal Stream Target => target;

        internal void WriteText(string text) => BookmarkHelper.WriteText(this, text);

        internal void WriteIntegers(params long[] values) => BookmarkHelper.WriteIntegers(this, values);

        internal void WriteNumbers(params double[] values) => BookmarkHelper.WriteNumbers(this, values);

        public override bool CanRead => false;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => start + written;

        /// <summary>The offset in the target stream where the next byte goes.</summary>
        public override long Position
        {
            get => start + written;
            set => throw new NotSupportedException();
        }

        public override void Flush() => target.Flush();

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count)
        {
            target.Write(buffer, offset, count);
            written += count;
        }

        public override void WriteByte(byte value)
        {
            target.WriteByte(value);
            written++;
        }
    }
}
