/*
 * Turns rendered pixel surfaces into read-only, seekable byte streams, and blends colors and other
 * surfaces into strip surfaces. StoreTree holds the surface, the total length and the read
 * position, and it clamps seeks. Each subclass sets streamLength for its layout. Its Read maps the
 * absolute streamPosition back to a row, pixel and byte, then either copies bytes straight through
 * or converts grayscale, three-byte and packed-int pixels into four bytes. Because Read works out
 * its indices from streamPosition each time, a read can start or stop anywhere, even mid-pixel or
 * mid-row. WriteTo either loops over Read and restores Position afterwards, or writes the bitmap
 * rows directly. MenuItemQueue and MemoryCollection pass solid colors, unpacked color spans and
 * masked surface rows to pixelBlender, at four and two bytes per pixel.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Streams a PdfGrayscaleByteRenderingSurface, one byte per pixel, as four bytes per pixel: the
    /// pixel's byte three times followed by 0xFF. The length of childWindow times lineDisposed
    /// times four comes from DockingPaneInvoker.
    /// </summary>
    internal class ImageDesigner : DockingPaneInvoker
    {
        internal ImageDesigner(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfGrayscaleByteRenderingSurface surface)
            : base(surface)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // An empty surface, or a position already at the end, gives 0, the end-of-stream
            // result that callers stop on.
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            // n is the number of bytes this call returns: count cut to the bytes left, so a read
            // never runs past Length. count is then reused as the loop counter.
            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;
            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfGrayscaleByteRenderingSurface;
            long position = streamPosition;

            // Each byte is placed by its own position, so a read may start and end mid-pixel.
            while (count > 0)
            {
                // position / 4 picks the source pixel and position % 4 the byte within the output
                // pixel. For example, position 6 reads Bitmap[1] and position 7 yields 0xFF.
                buffer[offset] = (position % 4 == 3) ? (byte)0xFF : surface.Bitmap[position / 4];
                position++;
                count--;
                offset++;
            }

            // The loop works on a local copy of the position, so streamPosition moves only once,
            // by n, after all bytes are placed.
            streamPosition += n;
            return n;
        }    
    }

    /// <summary>
    /// Base for streams whose bytes are copied out in large chunks. Subclasses set streamLength in
    /// their constructors and supply Read.
    /// </summary>
    internal abstract class ToolboxTable : StoreTree
    {
        internal ToolboxTable(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface surface)
            : base(surface)
        {
        }

        public override void WriteTo(Stream stream)
        {
            // Uses 64 KiB chunks, and a read shorter than the buffer marks the end. With Length
            // 150000 and Position 0, the loop writes 65536, 65536 and 18928 bytes. When the
            // remaining length is an exact multiple of 65536, one extra read returns 0 and writes
            // nothing.
            byte[] buffer = new byte[65536];
            // Starting bytesRead at the buffer length makes the loop run at least once.
            int bytesRead = buffer.Length;
            // Copying starts at the current Position, not at 0, and the saved value is put back
            // after the loop, so WriteTo leaves the read position where it found it.
            long positionBackup = this.Position;

            while (bytesRead == buffer.Length)
            {
                bytesRead = this.Read(buffer, 0, buffer.Length);
                stream.Write(buffer, 0, bytesRead);
            }
            this.Position = positionBackup;
        }
    }

    /// <summary>
    /// Base for streams that give four bytes per pixel. Its WriteTo pulls one row's worth of bytes
    /// per Read call.
    /// </summary>
    internal abstract class DockingPaneInvoker : StoreTree
    {
        internal DockingPaneInvoker(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface surface)
            : base(surface)
        {
            // The cast to long comes before the multiplications, so the product is computed in 64
            // bits. For example, childWindow 1000 and lineDisposed 800 give 3200000 bytes.
            // SelectionSet and PathCollection replace this value after the base constructor has
            // run.
            streamLength = (long)surface.childWindow * surface.lineDisposed * 4;
        }

        public override void WriteTo(Stream stream)
        {
            // The buffer holds childWindow * 4 bytes, one output row.
            byte[] buffer = new byte[sourceSurface.childWindow * 4];
            int y = sourceSurface.lineDisposed;
            long positionBackup = this.Position;

            // Runs lineDisposed times. Each Read continues where the previous one stopped, so rows
            // come out in order starting from the current Position.
            while (y-- > 0)
            {
                int bytesRead = this.Read(buffer, 0, buffer.Length);
                stream.Write(buffer, 0, bytesRead);
            }

            // Restores the position saved before the loop, so WriteTo does not move the read
            // position.
            this.Position = positionBackup;
        }
    }

    /// <summary>
    /// Read-only, seekable stream over a rendering surface; streamLength holds the total byte length
    /// and streamPosition the current read position.
    /// </summary>
    internal abstract class StoreTree : Mivoza.Pdf.Core.PdfStream
    {
        /// <summary>
        /// The surface that every subclass casts to its own surface type inside Read and WriteTo.
        /// </summary>
        protected Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface sourceSurface;

        /// <summary>
        /// Total byte count. StoreTree leaves it at 0 and each subclass constructor sets it for its
        /// layout. While it is 0, Read returns 0 and setting Position has no effect.
        /// </summary>
        protected long streamLength;

        /// <summary>
        /// Absolute byte offset of the next Read. Subclasses work out row, pixel and byte indices
        /// from it at the start of each call.
        /// </summary>
        protected long streamPosition;

        internal StoreTree(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface surface)
        {
            sourceSurface = surface;
            streamPosition = 0;        
        }

        internal Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface Surface { get { return sourceSurface; } }

        public override long Length { get { return streamLength; } }

        public override long Position
        {
            get
            {
                return streamPosition;
            }
            set
            {
                // When Length is 0 the assignment is ignored. Otherwise values above Length are
                // cut to Length, so 500 on a 400-byte stream becomes 400. Values below 0 are
                // stored as given, whereas Seek clamps at both ends.
                if (streamLength > 0)
                {
                    streamPosition = value > streamLength ? streamLength : value;
                }
            }
        }

        public override bool CanRead { get { return true; } }

        public override bool CanWrite { get { return false  ; } }

        public override bool CanSeek { get { return true; } }

        /// <summary>
        /// Single-byte reads always report end of stream, so data comes out only through the
        /// buffered Read.
        /// </summary>
        public override int ReadByte()
        {
            return -1;
        }

        /// <summary>
        /// Writes are accepted and dropped, matching CanWrite returning false. WriteByte, SetLength
        /// and Flush below likewise do nothing.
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

        /// <summary>
        /// From End, a negative offset moves back from the end. The result is always clamped to the
        /// range 0 to Length.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            // With Length 100, Seek(-10, SeekOrigin.End) gives 90. Seek(20, SeekOrigin.Current)
            // from there gives 110, which the clamp below cuts to 100. An origin outside these
            // three cases leaves the position unchanged before clamping.
            switch (origin)
            {
                case SeekOrigin.Begin:
                    streamPosition = offset;
                    break;
                case SeekOrigin.Current:
                    streamPosition += offset;
                    break;
                case SeekOrigin.End:
                    streamPosition = streamLength + offset;
                    break;
            }

            if (streamPosition < 0)
            {
                streamPosition = 0;
            }

            if (streamPosition > streamLength)
            {
                streamPosition = streamLength;
            }

            return streamPosition;
        }

        /// <summary>
        /// Peek reports -1 on every call, like ReadByte.
        /// </summary>
        public override int Peek()
        {
            return -1;
        }
    }

    /// <summary>
    /// Streams a PdfRgbaByteRenderingSurface, whose bitmap already holds four bytes per pixel in
    /// one array, by copying bytes straight through.
    /// </summary>
    internal class ToolboxContext : DockingPaneInvoker
    {
        internal ToolboxContext(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaByteRenderingSurface surface)
            : base(surface)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;
            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaByteRenderingSurface;

            // Stream offsets and bitmap offsets match one to one, so a single Array.Copy starting
            // at streamPosition serves a read of any size.
            Array.Copy(surface.Bitmap, (int)streamPosition, buffer, offset, count);

            streamPosition += n;
            return n;
        }

        public override void WriteTo(Stream stream)
        {
            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaByteRenderingSurface;

            // Writes the whole bitmap from byte 0 in one call. It ignores Position and leaves it
            // unchanged.
            stream.Write(surface.Bitmap, 0, (int)this.Length);
        }
    }

    /// <summary>
    /// Streams a PdfRgbaIntRenderingSurface, one int per pixel, as four bytes per pixel, most
    /// significant byte first.
    /// </summary>
    internal class ProjectLoader : DockingPaneInvoker
    {
        /// <summary>
        /// Shift amounts indexed by the byte position within a pixel: 24, 16, 8, 0.
        /// </summary>
        private byte[] previousLock;

        /// <summary>
        /// Byte index within the current pixel, 0 to 3, recomputed from streamPosition at the start
        /// of each Read.
        /// </summary>
        private int generatorID;

        /// <summary>
        /// Index of the current pixel in Bitmap, also recomputed from streamPosition at the start
        /// of each Read.
        /// </summary>
        private int nextUserData;

        internal ProjectLoader(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaIntRenderingSurface surface)
            : base(surface)
        {
            // Each read takes the byte index within a pixel and the pixel index from the position,
            // so a read that ends in the middle of a pixel resumes at the next byte.
            generatorID = nextUserData = 0;
            previousLock = new byte[4] { 24, 16, 8, 0 };
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;
            Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaIntRenderingSurface surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaIntRenderingSurface;
            // For example, position 5 gives pixel 1 and byte 1, so the first byte returned is bits
            // 16 to 23 of Bitmap[1].
            nextUserData = (int)(streamPosition / 4);
            generatorID = (int)(streamPosition % 4);

            while (count > 0)
            {
                buffer[offset] = (byte)((surface.Bitmap[nextUserData] >> previousLock[generatorID]) & 0xFF);
                generatorID++;

                // After the fourth byte the index wraps to 0 and the next pixel begins.
                if (generatorID == 4)
                {
                    generatorID = 0;
                    nextUserData++;
                }

                count--;
                offset++;
            }

            streamPosition += n;
            return n;
        }
    }

    /// <summary>
    /// Streams a PdfRgbRenderingSurface's three-byte-per-pixel bitmap unchanged, and writes it out
    /// in 64 KiB chunks through ToolboxTable.WriteTo.
    /// </summary>
    internal class NodeTree : ToolboxTable
    {
        internal NodeTree(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbRenderingSurface surface)
            : base(surface)
        {
            // The length matches the bitmap's own layout of three bytes per pixel, so Read can
            // copy straight from streamPosition.
            streamLength = surface.childWindow * surface.lineDisposed * 3;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbRenderingSurface;
            // A single Array.Copy covers the whole read, because stream offsets and bitmap offsets
            // are the same.
            Array.Copy(surface.Bitmap, (int)streamPosition, buffer, offset, n);

            streamPosition += n;
            return n;
        }
    }

    /// <summary>
    /// Streams a PdfRgbRenderingSurface, three bytes per pixel, as four bytes per pixel by
    /// appending 0xFF after each pixel's three bytes. Length comes from DockingPaneInvoker.
    /// </summary>
    internal class ToolbarResolver : DockingPaneInvoker
    {
        internal ToolbarResolver(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbRenderingSurface surface)
            : base(surface)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            // realOffset is the source index of the current pixel's first byte: the output pixel
            // index, position / 4, times three source bytes.
            int realOffset = (int)(streamPosition / 4) * 3;

            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbRenderingSurface;

            // Each byte is placed by its own position, so a read may start and end mid-pixel.
            for (long position = streamPosition; count > 0; position++)
            {
                // The fourth output byte has no source byte. Emitting it also moves realOffset on
                // to the next pixel's three bytes.
                if (position % 4 == 3)
                {
                    buffer[offset] = 0xFF;
                    realOffset += 3;
                }
                else
                {
                    // For example, position 5 gives realOffset 3 and byte 1, so it reads
                    // Bitmap[4]. Position 7 yields 0xFF and moves realOffset to 6.
                    buffer[offset] = surface.Bitmap[realOffset + position % 4];
                }
                count--;
                offset++;
            }

            streamPosition += n;

            return n;
        }
    }

    /// <summary>
    /// Streams a strip surface of byte rows, four bytes per pixel, reordering the bytes within each
    /// pixel.
    /// </summary>
    internal class PathResolver : DockingPaneInvoker
    {
        internal PathResolver(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfArgbStripRenderingSurface<byte> surface)
            : base(surface)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfArgbStripRenderingSurface<byte>;
            var bitmap = surface.Bitmap;
            // lineSize is the byte length of one row. y and yOffset locate streamPosition within
            // the row arrays.
            int lineSize = surface.childWindow * 4;

            // For example, with childWindow 10, lineSize is 40 and position 85 falls on row 2,
            // byte 5.
            int y = (int)(streamPosition / lineSize);
            int yOffset = (int)(streamPosition - y * lineSize);

            // The index yOffset - yOffset % 4 + (yOffset + 1) % 4 picks the next byte of the same
            // pixel. yOffset 5 reads byte 6, and yOffset 7 reads byte 4, the first byte of that
            // pixel.
            while (count > 0)
            {
                // Each byte takes the next byte of its pixel, and the last takes the first, so
                // A,R,G,B becomes R,G,B,A even when a read starts or ends mid-pixel.
                buffer[offset++] = bitmap[y][yOffset - yOffset % 4 + (yOffset + 1) % 4];
                yOffset++;

                // At the end of a row, reading moves to byte 0 of the next row, so one read can
                // span rows.
                if (yOffset >= lineSize)
                {
                    y++;
                    yOffset = 0;
                }

                count--;
                // streamPosition moves one byte at a time here, so after the loop it has grown by
                // exactly n.
                streamPosition++;
            }

            return n;
        }
    }

    /// <summary>
    /// Streams a strip surface of int rows, one int per pixel, as four bytes per pixel taken from
    /// bits 16, 8, 0 and then 24 of each value.
    /// </summary>
    internal class PartitionAttribute : DockingPaneInvoker
    {
        private byte[] previousLock;

        /// <summary>
        /// Byte index within the current pixel, recomputed from streamPosition at the start of each
        /// Read.
        /// </summary>
        private int generatorID;

        internal PartitionAttribute(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfArgbStripRenderingSurface<int> surface)
            : base(surface)
        {
            generatorID = 0;
            // This table sets the output order. Each read takes the byte index within a pixel from
            // the position, so reads can stop mid-pixel.
            previousLock = new byte[4] { 16, 8, 0, 24 };
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfArgbStripRenderingSurface<int>;
            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow * 4;

            int y = (int)(streamPosition / lineSize);
            // Here yOffset counts pixels, not bytes: it is the byte offset within the row divided
            // by four.
            int yOffset = (int)(streamPosition - y * lineSize) / 4;
            generatorID = (int)(streamPosition % 4);

            while (count > 0)
            {
                // For example, generatorID 3 shifts by 24, so the top byte of each int comes last
                // in its pixel.
                buffer[offset] = (byte)((bitmap[y][yOffset] >> previousLock[generatorID]) & 0xFF);

                generatorID++;
                if (generatorID == 4)
                {
                    generatorID = 0;
                    yOffset++;

                    // After the last pixel of a row, reading continues with pixel 0 of the next
                    // row.
                    if (yOffset == surface.childWindow)
                    {
                        y++;
                        yOffset = 0;
                    }
                }

                count--;
                offset++;
            }

            streamPosition += n;
            return n;
        }
    }

    /// <summary>
    /// Streams a strip surface of byte rows, four bytes per pixel, exchanging the first and third
    /// byte of each pixel.
    /// </summary>
    internal class DialogSerializer : DockingPaneInvoker
    {
        internal DialogSerializer(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraStripRenderingSurface<byte> surface)
            : base(surface)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraStripRenderingSurface<byte> surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraStripRenderingSurface<byte>;
            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow * 4;

            int y = (int)(streamPosition / lineSize);
            int yOffset = (int)(streamPosition - y * lineSize);

            // yOffset + 2 - 2 * (yOffset % 4) maps byte index 0 to 2, 1 to 1 and 2 to 0 within the
            // pixel, and index 3 is read in place. For example, yOffset 4 reads byte 6 and yOffset
            // 6 reads byte 4.
            while (count > 0)
            {
                // The first and third byte of each pixel change places, byte by byte, so a read
                // may start and end mid-pixel.
                buffer[offset++] = bitmap[y][yOffset % 4 == 3 ? yOffset : yOffset + 2 - 2 * (yOffset % 4)];
                yOffset++;

                // Rows are joined end to end, so a read that crosses lineSize continues on the
                // next row.
                if (yOffset >= lineSize)
                {
                    y++;
                    yOffset = 0;
                }

                count--;
                streamPosition++;
            }
            return n;
        }
    }

    /// <summary>
    /// Streams a strip surface of int rows as four bytes per pixel, taking bits 8, 16, 24 and then
    /// 0 of each int.
    /// </summary>
    internal class SymbolInvoker : DockingPaneInvoker
    {
        private byte[] previousLock;

        private int generatorID;

        internal SymbolInvoker(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraStripRenderingSurface<int> surface)
            : base(surface)
        {
            generatorID = 0;
            // Output byte k of a pixel is (value >> previousLock[k]) & 0xFF, so the lowest byte of
            // each int comes last.
            previousLock = new byte[4] { 8, 16, 24, 0 };
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraStripRenderingSurface<int> surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraStripRenderingSurface<int>;
            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow * 4;

            int y = (int)(streamPosition / lineSize);
            // yOffset is a pixel index within row y, and generatorID is the byte index within that
            // pixel, so a read can start mid-pixel.
            int yOffset = (int)(streamPosition - y * lineSize) / 4;
            generatorID = (int)(streamPosition % 4);

            while (count > 0)
            {
                buffer[offset] = (byte)((bitmap[y][yOffset] >> previousLock[generatorID]) & 0xFF);

                generatorID++;
                if (generatorID == 4)
                {
                    generatorID = 0;
                    yOffset++;

                    if (yOffset == surface.childWindow)
                    {
                        y++;
                        yOffset = 0;
                    }
                }

                count--;
                offset++;
            }

            streamPosition += n;
            return n;
        }
    }

    /// <summary>
    /// Read turns a strip surface of three-byte pixels into four-byte groups ending in 0xFF, with
    /// the first and third byte exchanged. WriteTo emits three-byte pixels with the same exchange.
    /// </summary>
    internal class SelectionSet : DockingPaneInvoker
    {
        internal SelectionSet(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgrStripRenderingSurface surface)
            : base(surface)
        {
            // Replaces the four-byte length from DockingPaneInvoker with three bytes per pixel,
            // the size of the source rows.
            streamLength = (long)surface.childWindow * surface.lineDisposed * 3;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgrStripRenderingSurface surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgrStripRenderingSurface;

            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow * 3;

            // byteCount counts source bytes taken since the last inserted 0xFF. It starts at 0 on
            // each call, so groups of three are counted from the start of each read.
            int byteCount = 0;

            int y = (int)(streamPosition / lineSize);
            int yOffset = (int)(streamPosition - y * lineSize);

            while (count > 0)
            {
                buffer[offset++] = bitmap[y][yOffset++];

                if (yOffset >= lineSize)
                {
                    y++;
                    yOffset = 0;
                }

                byteCount++;
                // After every third source byte a 0xFF is written and count drops by one extra, so
                // the inserted byte uses up part of the requested count. streamPosition advances
                // only for source bytes.
                if (byteCount == 3)
                {
                    byteCount = 0;
                    buffer[offset++] = 0xFF;
                    count--;
                }

                count--;
                streamPosition++;
            }

            yOffset = 0;

            // Walks buffer in four-byte steps from index 0, exchanging bytes 0 and 2 of each
            // group.
            for (; yOffset < buffer.Length; yOffset += 4)
            {
                byte a = buffer[yOffset];

                buffer[yOffset] = buffer[yOffset + 2];
                buffer[yOffset + 2] = a;
            }

            return n;
        }

        public override void WriteTo(Stream stream)
        {
            var surface = (sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgrStripRenderingSurface);

            var bitmap = surface.Bitmap;

            // Holds one row of childWindow * 3 bytes. Each row is copied into it first, so the
            // exchange never changes the surface bitmap.
            byte[] buffer = new byte[surface.childWindow * 3];

            // Writes every row of the bitmap from row 0, regardless of Position. Swapping the
            // first and third byte of each three-byte pixel reverses its byte order.
            for (int i = 0; i < bitmap.Length; i++)
            {
                System.Buffer.BlockCopy(bitmap[i], 0, buffer, 0, buffer.Length);

                for (int j = 0; j < buffer.Length; j += 3)
                {
                    byte tmp = buffer[j];
                    buffer[j] = buffer[j + 2];
                    buffer[j + 2] = tmp;
                }
                stream.Write(buffer, 0, buffer.Length);
            }
        }
    }

    /// <summary>
    /// Streams a PdfBlackWhiteStripRenderingSurface, whose rows are byte arrays, by copying row
    /// slices in order.
    /// </summary>
    internal class BookmarkStream : ToolboxTable
    {
        /// <summary>
        /// Row stride in bytes that Read uses, exposed as SearchControl. It must be nonzero before
        /// Read is called, since Read divides by it.
        /// </summary>
        private int currentCategory;

        internal BookmarkStream(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBlackWhiteStripRenderingSurface surface)
            : base(surface)
        {
            // Each row counts childWindow bits rounded up to whole bytes. For example, childWindow
            // 10 gives 2 bytes per row, and 2 * lineDisposed bytes in all.
            streamLength = ((surface.childWindow + 7) / 8) * surface.lineDisposed;
        }

        internal int SearchControl { get { return currentCategory; } set { currentCategory = value; } }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;
            var bitmap = (sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBlackWhiteStripRenderingSurface).Bitmap;

            // For example, with SearchControl 2, position 5 falls on row 2, byte 1.
            int y = (int)(streamPosition / currentCategory);
            int yOffset = (int)(streamPosition % currentCategory);

            // The position moves by n before copying, since the loop works only from y and
            // yOffset.
            streamPosition += n;

            int bytesToRead;

            while (count > 0)
            {
                // Each pass copies the rest of one row, or less if the request ends first. Only
                // the first pass can start mid-row.
                bytesToRead = Math.Min(count, currentCategory - yOffset);

                Array.Copy(bitmap[y], yOffset, buffer, offset, bytesToRead);

                // count drops by the whole remainder of the row, so on the last pass it reaches
                // zero or below and the loop ends.
                count -= currentCategory - yOffset;
                y++;
                yOffset = 0;

                offset += bytesToRead;
            }

            return n;
        }
    }

    /// <summary>
    /// Streams a PdfGray8StripRenderingSurface, one byte per pixel in row arrays, by copying row
    /// slices.
    /// </summary>
    internal class StreamSet : ToolboxTable
    {
        internal StreamSet(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface surface)
            : base(surface)
        {
            // One byte per pixel, so the length is childWindow times lineDisposed.
            streamLength = surface.childWindow * surface.lineDisposed;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            var surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface;
            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow;

            int y = (int)(streamPosition / lineSize);
            int yOffset = (int)(streamPosition % lineSize);

            streamPosition += n;

            int bytesToRead;

            // Uses the same row-slice loop as BookmarkStream, with childWindow as the row size.
            // For childWindow 100, a 250-byte read from position 50 copies 50, 100 and 100 bytes
            // from rows 0, 1 and 2.
            while (count > 0)
            {
                bytesToRead = Math.Min(count, lineSize - yOffset);

                Array.Copy(bitmap[y], yOffset, buffer, offset, bytesToRead);

                count -= lineSize - yOffset;
                y++;
                yOffset = 0;

                offset += bytesToRead;
            }

            return n;
        }
    }

    /// <summary>
    /// Streams a strip surface of byte rows, four bytes per pixel, unchanged, with the rows joined
    /// end to end.
    /// </summary>
    internal class FunctionSerializer : DockingPaneInvoker
    {
        internal FunctionSerializer(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaStripRenderingSurface<byte> surface)
            : base(surface)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaStripRenderingSurface<byte> surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaStripRenderingSurface<byte>;
            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow * 4;

            int y = (int)(streamPosition / lineSize);
            int yOffset = (int)(streamPosition - y * lineSize);

            while (count > 0)
            {
                // Bytes are copied one at a time, so a read may begin and end anywhere in a row.
                buffer[offset++] = bitmap[y][yOffset++];

                if (yOffset >= lineSize)
                {
                    y++;
                    yOffset = 0;
                }

                count--;
                streamPosition++;
            }

            return n;
        }
    }

    /// <summary>
    /// Streams a strip surface of int rows as four bytes per pixel, most significant byte first.
    /// </summary>
    internal class ComponentOptions : DockingPaneInvoker
    {
        private byte[] previousLock;

        private int generatorID;

        internal ComponentOptions(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaStripRenderingSurface<int> surface)
            : base(surface)
        {
            generatorID = 0;
            previousLock = new byte[4] { 24, 16, 8, 0 };
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaStripRenderingSurface<int> surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaStripRenderingSurface<int>;
            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow * 4;

            int y = (int)(streamPosition / lineSize);
            // For example, with childWindow 10, position 47 gives row 1, pixel 1 and byte 3, whose
            // value is bits 0 to 7 of that int.
            int yOffset = (int)(streamPosition - y * lineSize) / 4;
            generatorID = (int)(streamPosition % 4);

            while (count > 0)
            {
                buffer[offset] = (byte)((bitmap[y][yOffset] >> previousLock[generatorID]) & 0xFF);

                generatorID++;
                if (generatorID == 4)
                {
                    generatorID = 0;
                    yOffset++;

                    if (yOffset == surface.childWindow)
                    {
                        y++;
                        yOffset = 0;
                    }
                }

                count--;
                offset++;
            }

            streamPosition += n;
            return n;
        }
    }

    /// <summary>
    /// Streams a strip surface of three-byte pixels. Read inserts 0xFF after each group of three
    /// bytes, while WriteTo sends the rows unchanged.
    /// </summary>
    internal class PathCollection : DockingPaneInvoker
    {
        internal PathCollection(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbStripRenderingSurface surface)
            : base(surface)
        {
            // Replaces the four-byte length from DockingPaneInvoker with three bytes per pixel.
            streamLength = (long)surface.childWindow * surface.lineDisposed * 3;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (streamLength == 0 || streamPosition == streamLength)
            {
                return 0;
            }

            int n = (int)Math.Min(streamLength - streamPosition, count);
            count = n;

            Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbStripRenderingSurface surface = sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbStripRenderingSurface;
            var bitmap = surface.Bitmap;
            int lineSize = surface.childWindow * 3;

            int byteCount = 0;

            int y = (int)(streamPosition / lineSize);
            int yOffset = (int)(streamPosition - y * lineSize);

            while (count > 0)
            {
                buffer[offset++] = bitmap[y][yOffset++];

                if (yOffset >= lineSize)
                {
                    y++;
                    yOffset = 0;
                }

                byteCount++;
                // Every third source byte is followed by 0xFF, and count falls by two for that
                // step. A request for 8 bytes at position 0 yields three bytes, 0xFF, three bytes,
                // 0xFF, and moves streamPosition by 6.
                if (byteCount == 3)
                {
                    byteCount = 0;
                    buffer[offset++] = 0xFF;
                    count--;
                }

                count--;
                streamPosition++;
            }

            return n;
        }

        public override void WriteTo(Stream stream)
        {
            var surface = (sourceSurface as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbStripRenderingSurface);

            var bitmap = surface.Bitmap;

            var lineSize = surface.childWindow * 3;

            for (int i = 0; i < bitmap.Length; i++)
            {
                // Writes lineSize bytes of every row in order from row 0, ignoring Position.
                stream.Write(bitmap[i], 0, lineSize);
            }
        }
    }

    internal partial class MenuItemQueue : PaneSite
    {
        /// <summary>
        /// The target strip surface. Every blend writes into its row y - Bounds.Y1, at byte offset
        /// (x - Bounds.X1) * 4.
        /// </summary>
        private Mivoza.Pdf.Rendering.RenderingSurfaces.PdfStripRenderingSurface<byte> surface;

        /// <summary>
        /// Scratch color source of 65536 four-byte pixels, matching BufferPixelCount. BlendScanline
        /// and BlendSpan both pass it to pixelBlender.
        /// </summary>
        private byte[] colorBuffer;

        private const int BufferPixelCount = 65536;

        internal MenuItemQueue(Mivoza.Pdf.Rendering.RenderingSurfaces.PdfStripRenderingSurface<byte> surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[262144];

            // When a color is given, each of the 65536 slots gets a copy of its first four bytes,
            // so BlendScanline can blend a solid run from offset 0. When color is null, the buffer
            // stays zero.
            if (color != null)
            {
                for (int i = 0; i < BufferPixelCount; i++)
                {
                    System.Buffer.BlockCopy(color, 0, this.colorBuffer, i * 4, 4);
                }
            }
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int y = scanline.CloneDevice();
            int numItems = scanline.QuoteOutline();

            // Items are read from index 1 through numItems inclusive, so index 0 of childFilter is
            // not used here.
            for (int i = 1; i <= numItems; i++)
            {
                var item = scanline.childFilter[i];

                // Passes item.lastColor where BlendSpan passes its pixel count, and
                // scanline.syncObjectMap with item.filterSet where BlendSpan passes mask and
                // maskOffset.
                pixelBlender.Blend32BitRow(this.surface.Bitmap[y - this.surface.Bounds.Y1], (item.captionHandle - this.surface.Bounds.X1) * 4, item.lastColor, colorBuffer, 0, scanline.syncObjectMap, item.filterSet);
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            // Unpacks each int into bytes ordered red, green, blue, alpha. For example, 0x80FF8000
            // becomes 255, 128, 0, 128.
            for (int j = 0; j < count; j++)
            {
                this.colorBuffer[4 * j + 3] = (byte)((colors[colorsOffset + j] >> 24) & 0xFF); // alpha
                this.colorBuffer[4 * j + 0] = (byte)((colors[colorsOffset + j] >> 16) & 0xFF); // red
                this.colorBuffer[4 * j + 1] = (byte)((colors[colorsOffset + j] >> 8) & 0xFF); // green
                this.colorBuffer[4 * j + 2] = (byte)(colors[colorsOffset + j] & 0xFF); // blue 
            }

            this.pixelBlender.Blend32BitRow(this.surface.Bitmap[y - this.surface.Bounds.Y1], (x - this.surface.Bounds.X1) * 4, count, this.colorBuffer, colorsOffset * 4, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height, int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            var bitmap = (source as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfStripRenderingSurface<byte>).Bitmap;

            // startYmask is passed to the blender as the mask offset. With a mask it follows
            // sourceX.
            int startYmask = sourceX;
            int step = 0;
            byte[][] maskBitmap;
            // Without a mask, one row of 0xFF bytes is built at the source's childWindow length.
            // step 0 then makes maskBitmap[y * step] pick that row for every y, starting at column
            // 0.
            if (mask == null)
            {
                maskOffset = 0;
                startYmask = 0;
                maskBitmap = new byte[1][];
                maskBitmap[0] = new byte[source.childWindow];
                for (int i = 0; i < source.childWindow; i++)
                {
                    maskBitmap[0][i] = 0xFF;
                }
            }
            else
            {
                // With a mask, step 1 pairs mask row y with source row y, read from column
                // sourceX.
                step = 1;
                maskBitmap = (mask as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface).Bitmap;
            }

            // Each source row y + sourceY is blended onto target row y + destinationY, both
            // counted from the surface's own top bound.
            for (int y = 0; y < height; y++)
            {
                this.pixelBlender.Blend32BitRow(this.surface.Bitmap[y + destinationY - this.surface.Bounds.Y1], (destinationX - this.surface.Bounds.X1) * 4, width, bitmap[y + sourceY - source.Bounds.Y1], sourceX * 4, maskBitmap[y * step], startYmask);
            }
        }
    }

    internal partial class MemoryCollection : PaneSite
    {
        /// <summary>
        /// Target surface with two bytes per pixel, as the * 2 offsets in every blend show.
        /// </summary>
        private ServerProvider surface;

        /// <summary>
        /// Holds 65536 two-byte pixels, 131072 bytes, shared by BlendScanline and BlendSpan.
        /// </summary>
        private byte[] colorBuffer;

        private const int BufferPixelCount = 65536;

        internal MemoryCollection(ServerProvider surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[131072];

            if (color != null)
            {
                // The first byte is the integer mean of color[0] to color[2], and the second is
                // color[3]. For example, 30, 60 and 91 give 181 / 3 = 60.
                byte v = (byte)((color[0] + color[1] + color[2]) / 3);

                for (int i = 0; i < BufferPixelCount; i++)
                {
                    this.colorBuffer[2 * i] = v;
                    this.colorBuffer[2 * i + 1] = color[3];
                }
            }
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int y = scanline.CloneDevice();
            int num_items = scanline.QuoteOutline();

            // Walks items from index 1 through num_items, the same range MenuItemQueue uses.
            int i = 1;

            var item = scanline.childFilter[i];

            var bitmap = this.surface.Bitmap;

            while (i <= num_items)
            {
                pixelBlender.BlendGrayAlphaRow(bitmap[y - this.surface.Bounds.Y1], (item.captionHandle - this.surface.Bounds.X1) * 2, item.lastColor, colorBuffer, 0, scanline.syncObjectMap, item.filterSet);

                item = scanline.childFilter[++i];
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            byte a, b, c, d;

            for (int j = 0; j < count; j++)
            {
                d = (byte)((colors[colorsOffset + j] >> 24) & 0xFF); // alpha
                a = (byte)((colors[colorsOffset + j] >> 16) & 0xFF); // red
                b = (byte)((colors[colorsOffset + j] >> 8) & 0xFF); // green
                c = (byte)(colors[colorsOffset + j] & 0xFF); ; // blue  

                // Each pixel becomes the integer mean of red, green and blue, followed by alpha.
                // For example, 0x7F336699 gives (51 + 102 + 153) / 3 = 102, with alpha 127.
                this.colorBuffer[2 * j] = (byte)((a + b + c) / 3); // color
                this.colorBuffer[2 * j + 1] = (byte)(d); // alpha
            }

            var bitmap = this.surface.Bitmap;

            this.pixelBlender.BlendGrayAlphaRow(bitmap[y - this.surface.Bounds.Y1], (x - this.surface.Bounds.X1) * 2, count, this.colorBuffer, colorsOffset * 2, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height, int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            var bitmap = (source as ServerProvider).Bitmap;

            int startYmask = sourceX;
            int step = 0;

            byte[][] maskBitmap;

            // Handles the mask as MenuItemQueue.ClearQueue does: a single all-0xFF row reused
            // through step 0, or the mask's row y with step 1.
            if (mask == null)
            {
                maskOffset = 0;
                startYmask = 0;
                maskBitmap = new byte[1][];
                maskBitmap[0] = new byte[source.childWindow];
                for (int i = 0; i < source.childWindow; i++)
                {
                    maskBitmap[0][i] = 0xFF;
                }
            }
            else
            {
                step = 1;
                maskBitmap = (mask as Mivoza.Pdf.Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface).Bitmap;
            }

            {
                var targetBitmap = this.surface.Bitmap;

                for (int y = 0; y < height; y++)
                {
                    // Columns are addressed in two-byte pixels, so destinationX - Bounds.X1 and
                    // sourceX are both doubled, while rows follow the same bound-relative indexing
                    // as MenuItemQueue.
                    this.pixelBlender.BlendGrayAlphaRow(targetBitmap[y + destinationY - this.surface.Bounds.Y1], (destinationX - this.surface.Bounds.X1) * 2, width, bitmap[y + sourceY - source.Bounds.Y1], sourceX * 2, maskBitmap[y * step], startYmask);
                }
            }
        }
    }
}
