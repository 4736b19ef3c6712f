/*
 * Opens a non-null stream as an archive in Update mode, which needs a readable, writable and
 * seekable stream.
 */
using System.IO;
using System.IO.Compression;

namespace PriraTor.Abstractions.Archive
{
    public class ArchiveProxyFactory : IArchiveProxyFactory
    {
        public IArchiveProxy Open(Stream stream)
        {
            return new ArchiveProxy(stream ?? throw new System.ArgumentException("stream"), ZipArchiveMode.Update);
        }
    }
}
