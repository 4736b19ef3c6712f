/*
 * Wraps a single ZipArchiveEntry behind IArchiveEntryProxy, forwarding every member straight to it
 * and keeping a link back to the archive proxy that created it.
 */
using System;
using System.IO.Compression;

namespace PriraTor.Abstractions.Archive
{
    internal class ArchiveEntryProxy : IArchiveEntryProxy
    {
        private readonly ZipArchiveEntry _entry;

        public ArchiveEntryProxy(ZipArchiveEntry entry, IArchiveProxy parent)
        {
            _entry = entry;
            Archive = parent;
        }

        public void Delete()
        {
            _entry.Delete();
        }

        public System.IO.Stream Open()
        {
            return _entry.Open();
        }

        public IArchiveProxy Archive { get; }

        public long CompressedLength => _entry.CompressedLength;

        public string FullName => _entry.FullName;

        public DateTimeOffset LastWriteTime
        {
            get => _entry.LastWriteTime;
            // The setter writes straight through to the zip entry, which rejects changes when the
            // archive was opened read-only.
            set => _entry.LastWriteTime = value;
        }

        public long Length => _entry.Length;

        public string Name => _entry.Name;
    }
}
