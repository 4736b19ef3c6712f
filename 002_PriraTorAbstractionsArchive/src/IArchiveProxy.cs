using System;
using System.Collections.ObjectModel;
using System.IO.Compression;

namespace PriraTor.Abstractions.Archive
{
    public interface IArchiveProxy : IDisposable
    {
        IArchiveEntryProxy CreateEntry(string entryName);

        IArchiveEntryProxy CreateEntry(string entryName, CompressionLevel compressionLevel);

        IArchiveEntryProxy GetEntry(string entryName);

        ReadOnlyCollection<IArchiveEntryProxy> Entries { get; }

        ZipArchiveMode Mode { get; }
    }
}
