// Missing from the shipped part: the blob file system over a storage account the caller connects to (the
// upload, form and mail outputs pass the account of their external connection and their own path resolver).
using System.IO.Abstractions;
using Azure.Storage.Blobs;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    public class ManualAzureBlobFilesystem : IFileSystem
    {
        private readonly FileSystem _nativeFileSystem = new();

        public ManualAzureBlobFilesystem(IPathResolverHelper resolver, BlobServiceClient account)
        {
            File = new AzureBlobFileWrapperBase(this, account, resolver);
            Directory = new AzureBlobDirectoryBase(this, account, resolver, _nativeFileSystem);
            FileInfo = new AzureBlobFileInfoFactory(this, account, resolver, _nativeFileSystem);
            DirectoryInfo = new AzureBlobDirectoryInfoFactory(this, account, resolver, _nativeFileSystem);
            FileStream = new AzureBlobFileStream(_nativeFileSystem, resolver, account);
            Path = new AzureBlobPathWrapper(_nativeFileSystem, resolver);
        }

        public IFile File { get; }
        public IDirectory Directory { get; }
        public IFileInfoFactory FileInfo { get; }
        public IFileStreamFactory FileStream { get; }
        public IPath Path { get; }
        public IDirectoryInfoFactory DirectoryInfo { get; }
        public IDriveInfoFactory DriveInfo => _nativeFileSystem.DriveInfo;
        public IFileSystemWatcherFactory FileSystemWatcher { get; }
    }
}
