/*
 * Wraps a ZipArchive built over a caller-supplied stream and hands out its entries as
 * IArchiveEntryProxy wrappers that point back to this proxy. Disposing the proxy finalizes the zip
 * but leaves closing the stream to its owner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace PriraTor.Abstractions.Archive
{
    public class ArchiveProxy : IArchiveProxy
    {
        private readonly Stream _stream;
        private readonly ZipArchiveMode _update;
        private readonly ZipArchive _archive;

        public ArchiveProxy(Stream stream, ZipArchiveMode update)
        {
            _stream = stream;
            _update = update;
            // With leaveOpen set to true, ZipArchive.Dispose still writes pending changes but does
            // not close the stream.
            _archive = new ZipArchive(stream, update, leaveOpen: true);
        }

        public IArchiveEntryProxy CreateEntry(string entryName)
        {
            return new ArchiveEntryProxy(_archive.CreateEntry(entryName), this);
        }

        [Obsolete("Not yet implemented")]
        public IArchiveEntryProxy CreateEntry(string entryName, CompressionLevel compressionLevel)
        {
            throw new InvalidOperationException("Compression levels currently not supported");
        }

        public void Dispose()
        {
            _archive.Dispose();
        }

        public IArchiveEntryProxy GetEntry(string entryName)
        {
            var result = _archive.GetEntry(entryName);
            // A missing entry yields null rather than a wrapper around null.
            if (result != null)
            {
                return new ArchiveEntryProxy(result, this);
            }

            return null;

        }

        public ReadOnlyCollection<IArchiveEntryProxy> Entries
        {
            // Builds fresh wrappers on every read, so two reads give different wrapper objects for
            // the same entry.
            get { return _archive.Entries.Select(entry => new ArchiveEntryProxy(entry, this)).Cast<IArchiveEntryProxy>().ToList().AsReadOnly(); }
        }

        public ZipArchiveMode Mode
        {
            get { return _archive.Mode; }
        }
    }
}
