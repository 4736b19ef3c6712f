// Missing from the shipped part: opens blobs as streams (read for Open, write otherwise).
using System.IO.Abstractions;
using Azure.Storage.Blobs;
using Microsoft.Win32.SafeHandles;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    /// <summary>
    /// Opens blob streams from paths. Every path is resolved and parsed into a blob location first,
    /// so callers can pass the same unresolved names they give the blob info factories.
    /// </summary>
    public class AzureBlobFileStream : IFileStreamFactory
    {
        private readonly IPathResolverHelper _resolver;
        private readonly BlobServiceClient _client;

        public AzureBlobFileStream(IFileSystem nativeFileSystem, IPathResolverHelper resolver, BlobServiceClient client)
        {
            _resolver = resolver;
            _client = client;
        }

        /// <summary>
        /// Access is derived from the mode: Open gets Read and every other mode gets Write. So
        /// Create(path, FileMode.Open) reads and Create(path, FileMode.Append) writes with mode
        /// Append.
        /// </summary>
        public Stream Create(string path, FileMode mode) =>
            Create(path, mode, mode == FileMode.Open ? FileAccess.Read : FileAccess.Write);

        public Stream Create(string path, FileMode mode, FileAccess access)
        {
            var location = BlobLocation.Parse(_resolver.Resolve(path));
            // Open with any access other than Read, such as ReadWrite, goes to the write side with
            // mode Open.
            return mode == FileMode.Open && access == FileAccess.Read
                ? BlobOperations.OpenRead(_client, location)
                : BlobOperations.OpenWrite(_client, location, mode);
        }

        /// <summary>
        /// Share, buffer size, options and the async flag are dropped, so these overloads behave
        /// exactly like the three-argument Create.
        /// </summary>
        public Stream Create(string path, FileMode mode, FileAccess access, FileShare share) => Create(path, mode, access);

        public Stream Create(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize) => Create(path, mode, access);

        public Stream Create(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options) =>
            Create(path, mode, access);

        public Stream Create(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, bool useAsync) =>
            Create(path, mode, access);

        // Handles belong to files on the machine; a blob has none.
        public Stream Create(SafeFileHandle handle, FileAccess access) => throw new NotSupportedException();
        public Stream Create(SafeFileHandle handle, FileAccess access, int bufferSize) => throw new NotSupportedException();
        public Stream Create(SafeFileHandle handle, FileAccess access, int bufferSize, bool isAsync) => throw new NotSupportedException();
        public Stream Create(IntPtr handle, FileAccess access) => throw new NotSupportedException();
        public Stream Create(IntPtr handle, FileAccess access, bool ownsHandle) => throw new NotSupportedException();
        public Stream Create(IntPtr handle, FileAccess access, bool ownsHandle, int bufferSize) => throw new NotSupportedException();
        public Stream Create(IntPtr handle, FileAccess access, bool ownsHandle, int bufferSize, bool isAsync) => throw new NotSupportedException();
    }
}
