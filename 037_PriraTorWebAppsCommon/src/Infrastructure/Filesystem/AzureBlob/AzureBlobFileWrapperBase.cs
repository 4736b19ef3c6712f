// Missing from the shipped part: the File and Directory faces of the blob file system, for the members that
// the web app's callers use on it; the rest are the machine's (FileWrapper/DirectoryWrapper).
using System.IO.Abstractions;
using Azure.Storage.Blobs;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    /// <summary>
    /// Resolves and parses each path exactly as the blob info factories and the stream factory do.
    /// A given path therefore reaches the same blob whichever face the caller uses.
    /// </summary>
    public class AzureBlobFileWrapperBase : FileWrapper
    {
        private readonly BlobServiceClient _client;
        private readonly IPathResolverHelper _resolver;

        public AzureBlobFileWrapperBase(IFileSystem fileSystem, BlobServiceClient client, IPathResolverHelper resolver) : base(fileSystem)
        {
            _client = client;
            _resolver = resolver;
        }

        private BlobLocation locate(string path) => BlobLocation.Parse(_resolver.Resolve(path));

        public override bool Exists(string path) => BlobOperations.FileExists(_client, locate(path));
        public override void Delete(string path) => BlobOperations.Delete(_client, locate(path));
        public override Stream OpenRead(string path) => BlobOperations.OpenRead(_client, locate(path));
        /// <summary>
        /// OpenWrite uses OpenOrCreate while Create uses Create, matching the modes the file info
        /// and the stream factory pass.
        /// </summary>
        public override Stream OpenWrite(string path) => BlobOperations.OpenWrite(_client, locate(path), FileMode.OpenOrCreate);
        public override Stream Create(string path) => BlobOperations.OpenWrite(_client, locate(path), FileMode.Create);

        /// <summary>
        /// Reads the whole blob into memory by copying the read stream into a MemoryStream and
        /// returning its array, so blob size is bounded by memory. Both streams are disposed on
        /// return or on failure.
        /// </summary>
        public override byte[] ReadAllBytes(string path)
        {
            using var source = OpenRead(path);
            using var buffer = new MemoryStream();
            source.CopyTo(buffer);
            return buffer.ToArray();
        }

        public override void WriteAllBytes(string path, byte[] bytes)
        {
            // Goes through Create, so the blob is opened with FileMode.Create. The stream is
            // opened before the bytes are touched and is disposed when the method leaves.
            using var target = Create(path);
            target.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// Blob-backed directory operations, using the same resolve-then-parse step as the file face.
    /// </summary>
    public class AzureBlobDirectoryBase : DirectoryWrapper
    {
        private readonly IFileSystem _fileSystem;
        private readonly BlobServiceClient _client;
        private readonly IPathResolverHelper _resolver;

        public AzureBlobDirectoryBase(IFileSystem fileSystem, BlobServiceClient client, IPathResolverHelper resolver, IFileSystem nativeFileSystem)
            : base(fileSystem)
        {
            _fileSystem = fileSystem;
            _client = client;
            _resolver = resolver;
        }

        private BlobLocation locate(string path) => BlobLocation.Parse(_resolver.Resolve(path));

        public override bool Exists(string path) => BlobOperations.DirectoryExists(_client, locate(path));

        /// <summary>
        /// Creates the directory through BlobOperations, then returns info for the very location it
        /// parsed. The caller's info therefore reads the blob, not the local disk.
        /// </summary>
        public override IDirectoryInfo CreateDirectory(string path)
        {
            var location = locate(path);
            BlobOperations.CreateDirectory(_client, location);
            return new AzureBlobDirectoryInfo(_fileSystem, _client, location);
        }

        public override string[] GetFiles(string path) => GetFiles(path, "*");

        /// <summary>
        /// Returns each listed blob's FullName from BlobLocation rather than the caller's
        /// unresolved path. An empty listing gives an empty array.
        /// </summary>
        public override string[] GetFiles(string path, string searchPattern) =>
            BlobOperations.ListFiles(_client, locate(path), searchPattern).Select(blob => blob.FullName).ToArray();
    }
}
