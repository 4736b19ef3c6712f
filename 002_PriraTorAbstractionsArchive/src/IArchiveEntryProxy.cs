using System;
using System.IO;

namespace PriraTor.Abstractions.Archive
{
    public interface IArchiveEntryProxy
    {
        void Delete();

        Stream Open();

        IArchiveProxy Archive { get; }

        long CompressedLength { get; }

        string FullName { get; }

        DateTimeOffset LastWriteTime { get; set; }

        long Length { get; }

        string Name { get; }
    }
}
