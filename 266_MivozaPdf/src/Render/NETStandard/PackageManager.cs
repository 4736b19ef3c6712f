/*
 * Base for read-only streams over a rendering surface's pixel data: derived classes set the length
 * and implement Read, while this class keeps the position between 0 and Length. Writing does
 * nothing, and the single-byte reads report end of stream.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Read-only stream view over a surface. streamLength holds the length and streamPosition the
    /// position.
    /// </summary>
    internal abstract class PackageManager : PdfStream
    {
        protected PdfRenderingSurface surface;
        /// <summary>
        /// Left at 0 here; derived constructors set it from the surface size, and until then
        /// Position assignments are ignored.
        /// </summary>
        protected long streamLength;
        protected long streamPosition;

        internal PackageManager(PdfRenderingSurface surface)
        {
            this.surface = surface;
            this.streamPosition = 0;
        }
        
        internal PdfRenderingSurface Surface
        {
            get { return this.surface; }
        }

        public override long Length
        {
            get { return this.streamLength; }
        }

        public override long Position
        {
            get { return this.streamPosition; }
            // Values past the end are clamped to Length, and assignments made while the length is
            // 0 leave the position unchanged.
            set
            {
                if (this.streamLength > 0)
                {
                    this.streamPosition = (value > this.streamLength) ? this.streamLength : value;
                }
            }
        }

        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }

        public override int ReadByte()
        {
            // Returns -1, the end-of-stream value, at any position; byte data is read only through
            // the derived classes' Read.
            return -1;
        }

        /// <summary>
        /// Does nothing, matching CanWrite being false; Write, WriteByte, SetLength and Flush all
        /// leave the stream unchanged.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            
        }

        public override void WriteByte(byte value)
        {
            
        }

        public override void SetLength(long value)
        {
            
        }

        public override void Flush()
        {
            
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    this.streamPosition = offset;
                    break;

                case SeekOrigin.Current:
                    this.streamPosition += offset;
                    break;

                case SeekOrigin.End:
                    // SeekOrigin.End adds the offset to the end, so a negative offset moves back,
                    // and the result is clamped to the range 0 to Length.
                    this.streamPosition = this.streamLength + offset;
                    break;
            }

            // Example with Length 100: Seek(-10, End) gives 90, then Seek(50, Current) gives 140,
            // which is clamped to 100.
            if (this.streamPosition < 0)
            {
                this.streamPosition = 0;
            }

            if (this.streamPosition > this.streamLength)
            {
                this.streamPosition = this.streamLength;
            }

            return this.streamPosition;
        }

        /// <summary>
        /// Returns -1, the same as ReadByte.
        /// </summary>
        public override int Peek()
        {
            return -1;
        }
    }
}
