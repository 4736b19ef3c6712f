// Missing from the shipped part: file and directory information over blobs. The machine's wrappers carry
// every member that a blob does not change; the blob-backed members are overridden.
using System.IO.Abstractions;
using Azure.Storage.Blobs;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    /// <summary>
    /// Builds blob-backed file info. Each name goes through the resolver and then
    /// BlobLocation.Parse, and the result shares this factory's file system and blob client.
    /// </summary>
    public class AzureBlobFileInfoFactory : IFileInfoFactory
    {
        private readonly IFileSystem _fileSystem;
        private readonly BlobServiceClient _client;
        private readonly IPathResolverHelper _resolver;

        public AzureBlobFileInfoFactory(IFileSystem fileSystem, BlobServiceClient client, IPathResolverHelper resolver, IFileSystem nativeFileSystem)
        {
            _fileSystem = fileSystem;
            _client = client;
            _resolver = resolver;
        }

        public IFileInfo FromFileName(string fileName) =>
            new AzureBlobFileInfo(_fileSystem, _client, BlobLocation.Parse(_resolver.Resolve(fileName)));
    }

    /// <summary>
    /// Follows the same steps as the file factory but yields directory info. An empty parsed
    /// location still works because the directory wrapper puts "." under its local base.
    /// </summary>
    public class AzureBlobDirectoryInfoFactory : IDirectoryInfoFactory
    {
        private readonly IFileSystem _fileSystem;
        private readonly BlobServiceClient _client;
        private readonly IPathResolverHelper _resolver;

        public AzureBlobDirectoryInfoFactory(IFileSystem fileSystem, BlobServiceClient client, IPathResolverHelper resolver, IFileSystem nativeFileSystem)
        {
            _fileSystem = fileSystem;
            _client = client;
            _resolver = resolver;
        }

        public IDirectoryInfo FromDirectoryName(string directoryName) =>
            new AzureBlobDirectoryInfo(_fileSystem, _client, BlobLocation.Parse(_resolver.Resolve(directoryName)));
    }

    internal class AzureBlobFileInfo : FileInfoWrapper
    {
        private readonly IFileSystem _fileSystem;
        private readonly BlobServiceClient _client;
        private readonly BlobLocation _location;

        /// <summary>
        /// The base wrapper gets a local FileInfo for the same path, so members not overridden
        /// below answer from the machine's disk. FileInfo rejects an empty path, so the location's
        /// FullName has to be non-empty here.
        /// </summary>
        public AzureBlobFileInfo(IFileSystem fileSystem, BlobServiceClient client, BlobLocation location)
            : base(fileSystem, new FileInfo(location.FullName))
        {
            _fileSystem = fileSystem;
            _client = client;
            _location = location;
        }

        public override bool Exists => BlobOperations.FileExists(_client, _location);
        /// <summary>
        /// Length makes two blob calls: Exists checks the blob, then GetProperties reads its
        /// ContentLength. A missing blob throws FileNotFoundException with the blob's full name
        /// rather than returning 0.
        /// </summary>
        public override long Length => Exists ? _location.BlobClient(_client).GetProperties().Value.ContentLength
            : throw new FileNotFoundException("Blob not found", _location.FullName);
        public override string FullName => _location.FullName;
        public override string Name => Path.GetFileName(_location.Name);
        public override string Extension => Path.GetExtension(_location.Name);
        /// <summary>
        /// Path.GetDirectoryName returns backslashes on Windows, so they are turned back into
        /// forward slashes. For example, "docs/a/b.txt" gives "docs\a" there and "docs/a" here, and
        /// a name with no directory part gives an empty string.
        /// </summary>
        public override string DirectoryName => Path.GetDirectoryName(_location.FullName)?.Replace('\\', '/');
        /// <summary>
        /// The parent comes from the DirectoryName string, so it is parsed again rather than
        /// derived from _location.
        /// </summary>
        public override IDirectoryInfo Directory =>
            new AzureBlobDirectoryInfo(_fileSystem, _client, BlobLocation.Parse(DirectoryName));
        public override Stream OpenRead() => BlobOperations.OpenRead(_client, _location);
        /// <summary>
        /// Only Open with Read access reads. Every other pair writes with the given mode, so both
        /// Open(FileMode.Open, FileAccess.ReadWrite) and Open(FileMode.Append, FileAccess.Write) go
        /// to OpenWrite.
        /// </summary>
        public override Stream Open(FileMode mode, FileAccess access) => mode == FileMode.Open && access == FileAccess.Read
            ? BlobOperations.OpenRead(_client, _location)
            : BlobOperations.OpenWrite(_client, _location, mode);
        /// <summary>
        /// OpenWrite and Create differ only in the mode BlobOperations receives: OpenOrCreate here,
        /// Create below.
        /// </summary>
        public override Stream OpenWrite() => BlobOperations.OpenWrite(_client, _location, FileMode.OpenOrCreate);
        public override Stream Create() => BlobOperations.OpenWrite(_client, _location, FileMode.Create);
        public override void Delete() => BlobOperations.Delete(_client, _location);
        public override string ToString() => FullName;
    }

    internal class AzureBlobDirectoryInfo : DirectoryInfoWrapper
    {
        private readonly IFileSystem _fileSystem;
        private readonly BlobServiceClient _client;
        private readonly BlobLocation _location;

        public AzureBlobDirectoryInfo(IFileSystem fileSystem, BlobServiceClient client, BlobLocation location)
            : base(fileSystem, new DirectoryInfo(location.FullName.Length == 0 ? "." : location.FullName))
        {
            _fileSystem = fileSystem;
            _client = client;
            _location = location;
        }

        public override bool Exists => BlobOperations.DirectoryExists(_client, _location);
        public override string FullName => _location.FullName;
        /// <summary>
        /// Name is the last segment of the full name: "docs/reports" gives "reports", while a
        /// trailing separator gives an empty string.
        /// </summary>
        public override string Name => Path.GetFileName(_location.FullName);
        public override void Create() => BlobOperations.CreateDirectory(_client, _location);
        public override IFileInfo[] GetFiles() => GetFiles("*");
        /// <summary>
        /// Each listed location becomes a blob file info over the same client. ToArray runs the
        /// listing once, when the method is called.
        /// </summary>
        public override IFileInfo[] GetFiles(string searchPattern) =>
            BlobOperations.ListFiles(_client, _location, searchPattern)
                .Select(blob => (IFileInfo)new AzureBlobFileInfo(_fileSystem, _client, blob)).ToArray();
        public override string ToString() => FullName;
    }
}
