/*
 * Declares grouping of files from one directory, from a file list, or from a blob list, each
 * returning named groups with an import flag.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using Azure.Storage.Blobs.Models;

namespace PriraTor.WebApps.Indexing.Services.Grouper
{
    public interface IFileGrouper
    {
        IEnumerable<IFileGroup> GetFileGroups(IDirectoryInfo subDirectory);
        IEnumerable<IFileGroup> GetFileGroups(IEnumerable<IFileInfo> files);
        IEnumerable<IBlobGroup> GetBlobGroups(IEnumerable<BlobItem> blobs);
    }
}
