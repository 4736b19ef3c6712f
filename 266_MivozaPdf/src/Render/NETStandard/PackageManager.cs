using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Read-only stream view over a surface. outputCache holds the length and activeSyncObject the
    /// position.
    /// </summary>
    internal abstract class PackageManager : PdfStream
    {
        protected PdfRenderingSurface rootLine;
        protected long outputCache;
        protected long activeSyncObject;

        internal PackageManager(PdfRenderingSurface surface)
        {
            this.rootLine = surface;
            this.activeSyncObject = 0;
        }
        
        internal PdfRenderingSurface ShowAddin
        {
            get { return this.rootLine; }
        }

        public override long Length
        {
            get { return this.outputCache; }
        }

        public override long Position
        {
            get { return this.activeSyncObject; }
            set
            {
                // Setting Position has no effect until a length is known; values above it are
                // clamped.
                if (this.outputCache > 0)
                {
                    this.activeSyncObject = (value > this.outputCache) ? this.outputCache : value;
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
            return -1;
        }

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
                    this.activeSyncObject = offset;
                    break;

                case SeekOrigin.Current:
                    this.activeSyncObject += offset;
                    break;

                case SeekOrigin.End:
                    // SeekOrigin.End adds the offset to the end, so a negative offset moves back,
                    // and the result is clamped to the range 0 to Length.
                    this.activeSyncObject = this.outputCache + offset;
                    break;
            }

            if (this.activeSyncObject < 0)
            {
                this.activeSyncObject = 0;
            }

            if (this.activeSyncObject > this.outputCache)
            {
                this.activeSyncObject = this.outputCache;
            }

            return this.activeSyncObject;
        }

        public override int Peek()
        {
            return -1;
        }
    }
}
