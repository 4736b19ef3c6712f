// Missing from the shipped part: written for the build from its callers. The zlib codec state
// behind the library's Deflate stream: input buffer/index/count (inputBuffer, nextIn,
// availableBytesIn) and output buffer/index/space (outputBuffer, nextOut, availableBytesOut);
// Deflate deflates and Inflate inflates, returning 0 (progress), 1 (stream end) or -5 (no
// progress possible), like zlib. The compression itself is System.IO.Compression's.
using System;
using System.IO;
using System.IO.Compression;

namespace Mivoza.Pdf.NetStandard
{
    internal class DomainOptions
    {
        private MemoryStream pending = new MemoryStream();
        private long pendingRead;
        private ZLibStream compressor;
        private bool finished;
        private readonly MemoryStream inflateInput = new MemoryStream();
        private long inflatedEmitted;
        private int level = 6;

        internal byte[] inputBuffer;
        internal int nextIn;
        internal int availableBytesIn;
        internal byte[] outputBuffer;
        internal int nextOut;
        internal int availableBytesOut;

        /// <summary>The compression strategy (kept for the caller; the level decides here).</summary>
        internal int strategy;

        /// <summary>Starts inflating.</summary>
        internal int InitializeInflate(bool expectHeader)
        {
            finished = false;
            return 0;
        }

        /// <summary>Starts deflating at the level (0..9).</summary>
        internal int InitializeDeflate(System.Enum level, bool writeHeader) => InitializeDeflate(System.Convert.ToInt32(level), writeHeader);
        internal int InitializeDeflate(int level, bool writeHeader)
        {
            this.level = level;
            compressor = new ZLibStream(pending, level <= 0 ? CompressionLevel.NoCompression : level <= 3 ? CompressionLevel.Fastest : level >= 9 ? CompressionLevel.SmallestSize : CompressionLevel.Optimal, true);
            finished = false;
            return 0;
        }

        /// <summary>Deflates the input; with the finish flush the stream is ended.</summary>
        internal int Deflate(QueueLayout flush)
        {
            if (compressor == null && !finished)
                InitializeDeflate(level, true);
            if (availableBytesIn > 0 && compressor != null)
            {
                compressor.Write(inputBuffer, nextIn, availableBytesIn);
                nextIn += availableBytesIn;
                availableBytesIn = 0;
            }
            if (flush == QueueLayout.line && compressor != null)
            {
                compressor.Dispose();
                compressor = null;
                finished = true;
            }
            else if (flush != QueueLayout.captionHandle)
            {
                compressor?.Flush();
            }
            int copied = Drain();
            if (finished && pendingRead == pending.Length)
                return 1;
            return copied > 0 || flush == QueueLayout.captionHandle ? 0 : -5;
        }

        /// <summary>Inflates what has arrived so far.</summary>
        internal int Inflate(QueueLayout flush)
        {
            if (availableBytesIn > 0)
            {
                inflateInput.Write(inputBuffer, nextIn, availableBytesIn);
                nextIn += availableBytesIn;
                availableBytesIn = 0;
            }
            bool complete = false;
            var output = new MemoryStream();
            try
            {
                var input = new MemoryStream(inflateInput.GetBuffer(), 0, (int)inflateInput.Length, false);
                using (var z = new ZLibStream(input, CompressionMode.Decompress))
                    z.CopyTo(output);
                complete = true;
            }
            catch (InvalidDataException)
            {
            }
            if (output.Length > inflatedEmitted)
            {
                pending.Position = pending.Length;
                pending.Write(output.GetBuffer(), (int)inflatedEmitted, (int)(output.Length - inflatedEmitted));
                inflatedEmitted = output.Length;
            }
            int copied = Drain();
            if (complete && pendingRead == pending.Length)
                return 1;
            return copied > 0 ? 0 : -5;
        }

        private int Drain()
        {
            int available = (int)(pending.Length - pendingRead);
            int n = Math.Min(available, availableBytesOut);
            if (n > 0)
            {
                Array.Copy(pending.GetBuffer(), pendingRead, outputBuffer, nextOut, n);
                pendingRead += n;
                nextOut += n;
                availableBytesOut -= n;
            }
            return n;
        }

        /// <summary>Ends deflating.</summary>
        internal int EndDeflate()
        {
            compressor?.Dispose();
            compressor = null;
            return 0;
        }

        /// <summary>Ends inflating.</summary>
        internal int EndInflate()
        {
            inflateInput.SetLength(0);
            return 0;
        }
    }
}
