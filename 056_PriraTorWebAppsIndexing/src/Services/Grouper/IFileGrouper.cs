/*
 * Contract for turning a directory, a file list or a blob list into named groups that carry an
 * import flag, as the basic and access-delay groupers do.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.FileManagement.Domain.Folders.Files;
using Azure.Storage.Blobs.Models;
using Microsoft.Extensions.Logging;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using PriraTor.WebApps.Indexing.Services.Grouper.Blob;
using PriraTor.WebApps.Indexing.Services.Grouper.Files;


namespace PriraTor.WebApps.Indexing.Services.Grouper;

public interface IFileGrouper
{
    IEnumerable<IFileGroup> GetFileGroups(IDirectoryInfo subDirectory);

    IEnumerable<IFileGroup> GetFileGroups(IEnumerable<IFileInfo> files);

    IEnumerable<IBlobGroup> GetBlobGroups(IEnumerable<BlobItem> blobs);
}
