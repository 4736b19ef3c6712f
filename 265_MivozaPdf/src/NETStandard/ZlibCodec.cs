// Missing from the shipped part: written for the build from its callers.
// The shipped Deflate.Writer.cs named its codec "LineFactory", which collides with the GPOS
// lookup class of that name; the codec is written here as ZlibCodec over System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Provides a zlib-style buffer interface over ZLibStream. The caller sets the input and output
    /// buffers, indices and counts, then calls Deflate or Inflate repeatedly, collecting output
    /// between calls, until the call returns 1.
    /// </summary>
    internal sealed class ZlibCodec
    {
        // zlib-style buffers: input (next_in/next_in_index/avail_in), output (next_out/next_out_index/avail_out)
        internal byte[] inputBuffer;
        /// <summary>
        /// Each call consumes all available input: nextIn advances by availableBytesIn, which then
        /// drops to 0.
        /// </summary>
        internal int nextIn;
        internal int availableBytesIn;
        internal byte[] outputBuffer;
        internal int nextOut;
        internal int availableBytesOut;
        internal DockingPaneScope strategy;

        private bool inflate;
        private MemoryStream input;          // inflate: compressed input gathered until the end
        private MemoryStream pending;        // output not yet handed out
        /// <summary>
        /// Index of the next byte in pending to hand out; pending.Length minus this value is what
        /// remains.
        /// </summary>
        private long pendingRead;
        private ZLibStream deflater;
        private bool finished;

        internal int InitializeInflate(bool expectHeader)
        {
            inflate = true;
            input = new MemoryStream();
            pending = null;
            return 0;
        }

        internal int InitializeDeflate(PageToken level, bool wantHeader)
        {
            inflate = false;
            pending = new MemoryStream();
            // Maps the level to one of three settings: 0 gives NoCompression, 1 to 3 give Fastest,
            // and anything higher gives Optimal, so level 6 gives Optimal.
            CompressionLevel l = (int)level == 0 ? CompressionLevel.NoCompression : ((int)level <= 3 ? CompressionLevel.Fastest : CompressionLevel.Optimal);
            // leaveOpen is true, so pending stays readable after the ZLibStream is disposed to
            // write its final data.
            deflater = new ZLibStream(pending, l, true);
            return 0;
        }

        /// <summary>Deflate step.</summary>
        internal int Deflate(DeviceContext flush)
        {
            if (deflater == null && !finished) InitializeDeflate(PageToken.windowCache, true);
            if (availableBytesIn > 0 && deflater != null)
            {
                deflater.Write(inputBuffer, nextIn, availableBytesIn);
                nextIn += availableBytesIn;
                availableBytesIn = 0;
            }
            // handlerLength ends the stream and addressPosition leaves data buffered inside the
            // ZLibStream; any other value flushes that data into pending.
            if (flush == DeviceContext.handlerLength && deflater != null)
            {
                deflater.Dispose();
                deflater = null;
                finished = true;
            }
            else if (flush != DeviceContext.addressPosition && deflater != null)
            {
                deflater.Flush();
            }
            Drain();
            // Returns 1 only after the stream has ended and all of pending has been copied out. A
            // small output buffer needs several calls.
            return finished && pendingRead >= pending.Length ? 1 : 0;
        }

        /// <summary>Inflate step: input is gathered and inflated once it stops coming.</summary>
        internal int Inflate(DeviceContext flush)
        {
            if (input == null && pending == null) InitializeInflate(true);
            // Input is only collected here. Unless the same call passes handlerLength, it returns
            // 0, and decompression waits for a call that brings no new input.
            if (availableBytesIn > 0)
            {
                input.Write(inputBuffer, nextIn, availableBytesIn);
                nextIn += availableBytesIn;
                availableBytesIn = 0;
                if (flush != DeviceContext.handlerLength) return 0;
            }
            if (pending == null)
            {
                pending = new MemoryStream();
                input.Position = 0;
                try
                {
                    using (ZLibStream z = new ZLibStream(input, CompressionMode.Decompress, true)) z.CopyTo(pending);
                }
                catch (InvalidDataException)
                {
                    // Keep whatever was inflated before the damage, as zlib readers do.
                }
                pendingRead = 0;
                finished = true;
            }
            Drain();
            // After the single decompression pass, later calls only drain pending.
            return pendingRead >= pending.Length ? 1 : 0;
        }

        /// <summary>
        /// Copies as many pending bytes as fit: with 100 pending and 64 free, 64 go now and 36 on
        /// the next call. GetBuffer works because pending is an expandable MemoryStream.
        /// </summary>
        private void Drain()
        {
            if (pending == null || outputBuffer == null) return;
            long available = pending.Length - pendingRead;
            int n = (int)Math.Min(available, availableBytesOut);
            if (n <= 0) return;
            Array.Copy(pending.GetBuffer(), pendingRead, outputBuffer, nextOut, n);
            pendingRead += n;
            nextOut += n;
            availableBytesOut -= n;
            // While the deflater is still open, fully drained output is discarded, so pending does
            // not keep growing across calls.
            if (inflate == false && pendingRead == pending.Length && deflater != null)
            {
                pending.SetLength(0);
                pendingRead = 0;
            }
        }

        internal int EndDeflate()
        {
            // Disposing writes the remaining compressed data into pending, but nothing here drains
            // it.
            deflater?.Dispose();
            deflater = null;
            return 0;
        }

        internal int EndInflate()
        {
            // With both streams null, a later Inflate call starts a fresh inflate.
            input = null;
            pending = null;
            return 0;
        }
    }
}
