// Missing from the shipped part (with the six wrappers beside it): how the blob-backed file system maps a
// resolved path "container/dir/name" onto a blob container and blob name. Directories are virtual: a
// container, or a name prefix ending in "/".
using System.Text.RegularExpressions;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    internal readonly record struct BlobLocation(string Container, string Name)
    {
        /// <summary>
        /// Splits a resolved path at its first separator: the container, then the blob name (empty for the
        /// container itself). Backslashes count as separators.
        /// </summary>
        public static BlobLocation Parse(string resolvedPath)
        {
            var path = (resolvedPath ?? string.Empty).Replace('\\', '/').Trim('/');
            var slash = path.IndexOf('/');
            return slash < 0 ? new BlobLocation(path, string.Empty) : new BlobLocation(path[..slash], path[(slash + 1)..]);
        }

        public string FullName => Name.Length == 0 ? Container : Container + "/" + Name;

        /// <summary>The prefix of the blobs inside this location taken as a directory.</summary>
        public string Prefix => Name.Length == 0 ? string.Empty : Name + "/";

        public BlobContainerClient ContainerClient(BlobServiceClient client) => client.GetBlobContainerClient(Container);

        public BlockBlobClient BlobClient(BlobServiceClient client) => ContainerClient(client).GetBlockBlobClient(Name);
    }

    internal static class BlobOperations
    {
        public static bool FileExists(BlobServiceClient client, BlobLocation location) =>
            location.Name.Length > 0 && location.ContainerClient(client).Exists().Value && location.BlobClient(client).Exists().Value;

        public static bool DirectoryExists(BlobServiceClient client, BlobLocation location)
        {
            var container = location.ContainerClient(client);
            if (!container.Exists().Value) return false;
            if (location.Name.Length == 0) return true;
            return container.GetBlobs(BlobTraits.None, BlobStates.None, location.Prefix, default).Any();
        }

        /// <summary>
        /// Creates the container; a directory below it needs nothing (it exists once a blob is written in it).
        /// </summary>
        public static void CreateDirectory(BlobServiceClient client, BlobLocation location) =>
            location.ContainerClient(client).CreateIfNotExists();

        /// <summary>
        /// The blobs directly in a directory (not in the directories below it) whose name matches the pattern.
        /// </summary>
        public static IEnumerable<BlobLocation> ListFiles(BlobServiceClient client, BlobLocation location, string searchPattern)
        {
            var container = location.ContainerClient(client);
            if (!container.Exists().Value) return [];
            var regex = new Regex("^" + Regex.Escape(string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern)
                .Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
            return container.GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, "/", location.Prefix, default)
                .Where(item => item.IsBlob)
                .Select(item => new BlobLocation(location.Container, item.Blob.Name))
                .Where(blob => regex.IsMatch(blob.Name[location.Prefix.Length..]))
                .ToArray();
        }

        public static Stream OpenRead(BlobServiceClient client, BlobLocation location)
        {
            if (!FileExists(client, location))
                throw new FileNotFoundException("Blob not found", location.FullName);
            return location.BlobClient(client).OpenRead();
        }

        /// <summary>
        /// A stream that writes the whole blob when it is disposed. CreateNew refuses an existing blob,
        /// Open/Truncate/Append need one; Create and OpenOrCreate replace it.
        /// </summary>
        public static Stream OpenWrite(BlobServiceClient client, BlobLocation location, FileMode mode)
        {
            var exists = FileExists(client, location);
            if (mode == FileMode.CreateNew && exists)
                throw new IOException($"The file '{location.FullName}' already exists.");
            if ((mode == FileMode.Open || mode == FileMode.Truncate) && !exists)
                throw new FileNotFoundException("Blob not found", location.FullName);
            if (mode == FileMode.Append)
                throw new NotSupportedException("Appending to a blob is not supported");

            location.ContainerClient(client).CreateIfNotExists();
            return location.BlobClient(client).OpenWrite(true);
        }

        public static void Delete(BlobServiceClient client, BlobLocation location) =>
            location.BlobClient(client).DeleteIfExists();
    }
}
