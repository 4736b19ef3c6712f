// Missing from the shipped part: written for the build from its callers.
// The shipped Deflate.Writer.cs named its codec "LineFactory", which collides with the GPOS
// lookup class of that name; the codec is written here as ZlibCodec over System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace Mivoza.Pdf.NETStandard
{
    internal sealed class ZlibCodec
    {
        // zlib-style buffers: input (next_in/next_in_index/avail_in), output (next_out/next_out_index/avail_out)
        internal byte[] addressPosition;
        internal int activeWrapper;
        internal int activeSyncObject;
        internal byte[] handlerLength;
        internal int outputCache;
        internal int nextColor;
        internal DockingPaneScope childHandler;

        private bool inflate;
        private MemoryStream input;          // inflate: compressed input gathered until the end
        private MemoryStream pending;        // output not yet handed out
        private long pendingRead;
        private ZLibStream deflater;
        private bool finished;

        internal int SortAspect(bool expectHeader)
        {
            inflate = true;
            input = new MemoryStream();
            pending = null;
            return 0;
        }

        internal int OrderTemplate(PageToken level, bool wantHeader)
        {
            inflate = false;
            pending = new MemoryStream();
            CompressionLevel l = (int)level == 0 ? CompressionLevel.NoCompression : ((int)level <= 3 ? CompressionLevel.Fastest : CompressionLevel.Optimal);
            deflater = new ZLibStream(pending, l, true);
            return 0;
        }

        /// <summary>Deflate step.</summary>
        internal int SortDrive(DeviceContext flush)
        {
            if (deflater == null && !finished) OrderTemplate(PageToken.windowCache, true);
            if (activeSyncObject > 0 && deflater != null)
            {
                deflater.Write(addressPosition, activeWrapper, activeSyncObject);
                activeWrapper += activeSyncObject;
                activeSyncObject = 0;
            }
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
            return finished && pendingRead >= pending.Length ? 1 : 0;
        }

        /// <summary>Inflate step: input is gathered and inflated once it stops coming.</summary>
        internal int CleanDrive(DeviceContext flush)
        {
            if (input == null && pending == null) SortAspect(true);
            if (activeSyncObject > 0)
            {
                input.Write(addressPosition, activeWrapper, activeSyncObject);
                activeWrapper += activeSyncObject;
                activeSyncObject = 0;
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
            return pendingRead >= pending.Length ? 1 : 0;
        }

        private void Drain()
        {
            if (pending == null || handlerLength == null) return;
            long available = pending.Length - pendingRead;
            int n = (int)Math.Min(available, nextColor);
            if (n <= 0) return;
            Array.Copy(pending.GetBuffer(), pendingRead, handlerLength, outputCache, n);
            pendingRead += n;
            outputCache += n;
            nextColor -= n;
            if (inflate == false && pendingRead == pending.Length && deflater != null)
            {
                pending.SetLength(0);
                pendingRead = 0;
            }
        }

        internal int OrderDockingPane()
        {
            deflater?.Dispose();
            deflater = null;
            return 0;
        }

        internal int ResolveOptions()
        {
            input = null;
            pending = null;
            return 0;
        }
    }
}
